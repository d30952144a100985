using System;
using QuataTro.Util;
using QuataTro.Automation;
using message_log = QuataTro.Automation.MessageLog;
using msglog = QuataTro.Automation.GelogMsgLog;
namespace QuataTro.Sdi.Classic
{
    /// <summary>
    /// This is a reply to FileProgressInfoRqst.
    /// </summary>
    public class FileProgressInfoRply : SdiMessage
    {
        /// <summary>
        /// The unique ID for FileProgressInfoRply
        /// </summary>
        public static SdiMsgType MsgType = SdiMsgType.Progress;

        public FileProgressInfoRply(SdiHeader hdr)
            : base(hdr)
        {
        }

        /// <summary>
        /// The 4 is the size of the single Int32 body. The bytesWritten argument becomes
        /// BytesProcessed.
        /// </summary>
        public FileProgressInfoRply(uint userContext, int bytesWritten)
            :base(4, true)
        {
            Hdr.MsgTypeClassic = MsgType;
            Hdr.UserContext = userContext;
            BytesProcessed = bytesWritten;
        }
        
        //Integer that tells the SDI Explorer much data has been buffered
        //for a read file message.
        protected Int32 m_BytesProcessed;
        public Int32 BytesProcessed
        {
            get { return m_BytesProcessed; }
            set { m_BytesProcessed = value; }
        }

        public override void Write(IBinaryWriter writer, bool isRetry)
        {
            // Marshal header
            if (HasSdiHeader)
                Hdr.Write(writer, isRetry);

            // Marshal bytes written
            writer.Write(BytesProcessed);
        }

        /// <summary>
        /// The body is just the Int32 count, mirroring Write. It is signed, so it is read with
        /// ReadInt32.
        /// </summary>
        public override void Read(IBinaryReader reader)
        {
            BytesProcessed = reader.ReadInt32();
        }
    }
}
