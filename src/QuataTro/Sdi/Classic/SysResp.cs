using QuataTro.Util;

namespace QuataTro.Sdi.Classic
{
    /// <summary>
    /// The header of a system command reply, after the SDI header: the command, its status
    /// and the size of the data that follows.
    /// </summary>
    public class SysHeader
    {
        public const uint SizeOf = 8;

        protected SdiHeader m_SdiHeader;
        protected SysCmdType m_Cmd;
        protected SysErrorCodes m_Status;
        protected uint m_DataSize;

        public SysHeader(SdiHeader hdr)
        {
            m_SdiHeader = hdr;
        }

        public SysCmdType Cmd
        {
            get { return m_Cmd; }
            set { m_Cmd = value; }
        }

        public SysErrorCodes Status
        {
            get { return m_Status; }
            set { m_Status = value; }
        }

        public uint DataSize
        {
            get { return m_DataSize; }
        }

        /// <summary>
        /// Sets the size of the data and, from it, the size of the whole message.
        /// </summary>
        public void SetMsgSize(int dataSize)
        {
            m_DataSize = (uint)dataSize;
            m_SdiHeader.MsgSize = SdiHeader.SizeOf + SizeOf + m_DataSize;
        }

        /// <summary>
        /// Writes the SDI header, then this header.
        /// </summary>
        public void Write(IBinaryWriter writer, bool isRetry)
        {
            m_SdiHeader.Write(writer, isRetry);
            writer.Write((ushort)m_Cmd);
            writer.Write((short)m_Status);
            writer.Write(m_DataSize);
        }

        public void Read(IBinaryReader reader)
        {
            m_Cmd = (SysCmdType)reader.ReadUInt16();
            m_Status = (SysErrorCodes)reader.ReadInt16();
            m_DataSize = reader.ReadUInt32();
        }
    }

    /// <summary>
    /// The base of the replies to a classic system command (message type Sys).
    /// </summary>
    public abstract class SysResp : SdiMessage
    {
        protected SysHeader m_SysHeader;

        protected SysResp()
            : base(SysHeader.SizeOf, true)
        {
            Hdr.MsgTypeClassic = SdiMsgType.Sys;
            m_SysHeader = new SysHeader(Hdr);
        }

        public SysHeader SysHdr
        {
            get { return m_SysHeader; }
        }

        protected void ReadSysHeader(IBinaryReader reader)
        {
            m_SysHeader.Read(reader);
        }

        /// <summary>
        /// True when the command succeeded and the data has the expected size;
        /// otherwise the data is skipped.
        /// </summary>
        protected bool VerifyExpectedData(int expectedSize, IBinaryReader reader)
        {
            if (m_SysHeader.Status == SysErrorCodes.SUCCESS && m_SysHeader.DataSize == expectedSize)
            {
                return true;
            }
            reader.ReadByteArray((int)m_SysHeader.DataSize);
            return false;
        }
    }
}
