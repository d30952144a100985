using QuataTro.Util;

namespace QuataTro.Sdi
{
    /// <summary>
    /// The base of every SDI message: its header, and the writing and reading of its bytes.
    /// </summary>
    public abstract class SdiMessage
    {
        /// <summary>
        /// Bytes of the length prefix of an LpString.
        /// </summary>
        public const uint LpStrLen = 2;

        protected SdiHeader m_SdiHeader;
        protected bool m_HasSdiHeader;

        /// <summary>
        /// Sender side: msgSize is the size of the payload.
        /// </summary>
        protected SdiMessage(uint msgSize, bool hasHeader)
        {
            m_SdiHeader = new SdiHeader();
            m_SdiHeader.MsgSize = SdiHeader.SizeOf + msgSize;
            m_HasSdiHeader = hasHeader;
        }

        /// <summary>
        /// Receiver side: keeps the header that was read.
        /// </summary>
        protected SdiMessage(SdiHeader hdr)
        {
            m_HasSdiHeader = hdr != null;
            m_SdiHeader = hdr != null ? hdr : new SdiHeader();
        }

        public SdiHeader Hdr
        {
            get { return m_SdiHeader; }
        }

        public bool HasSdiHeader
        {
            get { return m_HasSdiHeader; }
        }

        public abstract void Write(IBinaryWriter writer, bool isRetry);

        public abstract void Read(IBinaryReader reader);
    }
}
