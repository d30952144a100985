using System;
using QuataTro.Util;

namespace QuataTro.Sdi
{
    /// <summary>
    /// The 12-byte header of every SDI message: message type, size of the whole message
    /// (header included) and the user context.
    /// </summary>
    public class SdiHeader
    {
        public const uint SizeOf = 12;

        protected int m_MsgType;
        protected uint m_MsgSize;
        protected uint m_UserContext;

        public SdiHeader()
        {
        }

        public SdiHeader(SdiHeader other)
        {
            m_MsgType = other.m_MsgType;
            m_MsgSize = other.m_MsgSize;
            m_UserContext = other.m_UserContext;
        }

        public SdiMsgType MsgType
        {
            get { return (SdiMsgType)m_MsgType; }
            set { m_MsgType = (int)value; }
        }

        /// <summary>
        /// The message type seen as a classic message type.
        /// </summary>
        public QuataTro.Sdi.Classic.SdiMsgType MsgTypeClassic
        {
            get { return (QuataTro.Sdi.Classic.SdiMsgType)m_MsgType; }
            set { m_MsgType = (int)value; }
        }

        /// <summary>
        /// The message type as its number.
        /// </summary>
        public int SdiMsgTypeNumber
        {
            get { return m_MsgType; }
            set { m_MsgType = value; }
        }

        public uint MsgSize
        {
            get { return m_MsgSize; }
            set { m_MsgSize = value; }
        }

        public uint UserContext
        {
            get { return m_UserContext; }
            set { m_UserContext = value; }
        }

        public void Write(IBinaryWriter writer, bool isRetry)
        {
            writer.Write(m_MsgType);
            writer.Write(m_MsgSize);
            writer.Write(m_UserContext);
        }

        public void Read(IBinaryReader reader)
        {
            m_MsgType = reader.ReadInt32();
            m_MsgSize = reader.ReadUInt32();
            m_UserContext = reader.ReadUInt32();
        }

        /// <summary>
        /// The 12 header bytes, as Write sends them.
        /// </summary>
        public byte[] GetBytes()
        {
            byte[] bytes = new byte[SizeOf];
            BitConverter.GetBytes(m_MsgType).CopyTo(bytes, 0);
            BitConverter.GetBytes(m_MsgSize).CopyTo(bytes, 4);
            BitConverter.GetBytes(m_UserContext).CopyTo(bytes, 8);
            return bytes;
        }
    }
}
