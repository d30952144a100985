using System.Text;
using QuataTro.Util;

namespace QuataTro.Sdi
{
    /// <summary>
    /// The reply a peer sends in place of the reply to a request it could not serve:
    /// the error code, the type of that request and a debug text.
    /// </summary>
    public class ErrorRply : SdiMessage
    {
        public static SdiMsgType MsgType = SdiMsgType.Error;

        protected SdiErrorCode m_ErrorCode;
        protected SdiMsgType m_RequestMessageType = SdiMsgType.NotAMessageDoNotUse;
        protected string m_DebugMessage = string.Empty;

        /// <summary>
        /// Receiver side.
        /// </summary>
        public ErrorRply(SdiHeader hdr)
            : base(hdr)
        {
        }

        /// <summary>
        /// Sender side: the error reply to the request whose header is given (null when unknown).
        /// </summary>
        public ErrorRply(SdiHeader hdr, SdiErrorCode errorCode)
            : base(0, true)
        {
            Hdr.MsgType = MsgType;
            m_ErrorCode = errorCode;
            if (hdr != null)
            {
                Hdr.UserContext = hdr.UserContext;
                m_RequestMessageType = hdr.MsgType;
            }
        }

        public SdiErrorCode ErrorCode
        {
            get { return m_ErrorCode; }
        }

        public SdiMsgType RequestMessageType
        {
            get { return m_RequestMessageType; }
        }

        public string DebugMessage
        {
            get { return m_DebugMessage; }
            set { m_DebugMessage = value != null ? value : string.Empty; }
        }

        public override void Write(IBinaryWriter writer, bool isRetry)
        {
            Hdr.MsgSize = SdiHeader.SizeOf + 4 + 4 + LpStrLen + (uint)Encoding.UTF8.GetByteCount(m_DebugMessage);
            Hdr.Write(writer, isRetry);
            writer.Write((int)m_ErrorCode);
            writer.Write((int)m_RequestMessageType);
            writer.WriteLpString(m_DebugMessage);
        }

        public override void Read(IBinaryReader reader)
        {
            m_ErrorCode = (SdiErrorCode)reader.ReadInt32();
            m_RequestMessageType = (SdiMsgType)reader.ReadInt32();
            m_DebugMessage = reader.ReadLpString();
        }
    }
}
