using System;
using QuataTro.Util;
using QuataTro.Automation;
using message_log = QuataTro.Automation.MessageLog;

using msglog = QuataTro.Automation.GelogMsgLog;

namespace QuataTro.Sdi.Classic
{
    /// <summary>
    /// Reply to the request to write a file on the SDI device.
    /// See also RebootRply
    /// </summary>
    public class WriteFileRply : SdiMessage
    {
        /// <summary>
        /// The unique ID for WriteFileRply
        /// </summary>
        public static SdiMsgType MsgType = SdiMsgType.WFile;

        public WriteFileRply(SdiHeader hdr)
            : base(hdr)
        {
        }

        //So we send message unconditionally
        public WriteFileRply(WriteFileRqstHeader rqst)
            : base(0, true)
        {
            Hdr.MsgTypeClassic = MsgType;
            Hdr.UserContext = rqst.Hdr.UserContext;
        }

        public override void Write(IBinaryWriter writer, bool isRetry)
        {
            // Marshal header
            if (HasSdiHeader)
            {
                // The body is only the 2-byte Status, so the size is fixed regardless of what an
                // incoming header said.
                Hdr.MsgSize = SdiHeader.SizeOf + 2;
                Hdr.Write(writer, isRetry);
            }
            writer.Write(Status);
        }


        /// <summary>
        /// Sets the same fixed size after reading, matching Write.
        /// </summary>
        public override void Read(IBinaryReader reader)
        {
            Status = reader.ReadUInt16();
            Hdr.MsgSize = SdiHeader.SizeOf + 2;
        }

        /// <summary>
        /// Running status of the write.
        /// </summary>
        protected UInt16 m_Status;
        public UInt16 Status
        {
            get { return m_Status; }
            set { m_Status = value; }
        }
    }
}
