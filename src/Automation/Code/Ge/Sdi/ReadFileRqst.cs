/*
 * Request naming a device file to read, sent as the header followed by a fixed 90-byte
 * zero-terminated name field. Write and Read both size the name field from FilenameLength, so the
 * two stay aligned.
 */
using System;
using QuataTro.Util;
using QuataTro.Automation;
using message_log = QuataTro.Automation.MessageLog;
using msglog = QuataTro.Automation.GelogMsgLog;
namespace QuataTro.Sdi.Classic
{
    /// <summary>
    /// Read a file from the device.
    /// </summary>
    public class ReadFileRqst : SdiMessage
    {
        /// <summary>
        /// The unique ID for ReadFileRqst
        /// </summary>
        public static SdiMsgType MsgType = SdiMsgType.ReadFile;

        /// <summary>
        /// Also passed to the base constructor as the payload size, since the name field is the
        /// whole payload; changing it alters the wire layout on both sides.
        /// </summary>
        public static UInt32 FilenameLength = 90;
        public ReadFileRqst()
            : base(FilenameLength, true)
        {
            Hdr.MsgTypeClassic = MsgType;
        }

        public ReadFileRqst(SdiHeader hdr)
            : base(hdr)
        {
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so the message type is set before
        /// UserContext and FileName.
        /// </summary>
        public ReadFileRqst(uint userContext, string fileName)
            : this()
        {
            Hdr.UserContext = userContext;
            FileName = fileName;
        }

        public override void Write(IBinaryWriter writer, bool isRetry)
        {
            // Marshal header
            if (HasSdiHeader)
                Hdr.Write(writer, isRetry);

            // Marshal filename
            writer.WriteZString(FileName, (int)FilenameLength);
        }

        public override void Read(IBinaryReader reader)
        {
            FileName = reader.ReadZString((int)FilenameLength);
        }

        /// <summary>
        /// The name of the file to read.
        /// </summary>
        protected string m_FileName;
        public string FileName
        {
            get { return m_FileName; }
            set { m_FileName = value; }
        }


    }
}
