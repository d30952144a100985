/*
 * Reads and writes the leading fields of a file write request without the file contents: the name
 * in a field of WriteFileRqst.FilenameLength bytes, then the append flag and the permissions. The
 * constructor takes an SDI header that has already been read, and Read starts right after it.
 */
using QuataTro.Util;

namespace QuataTro.Sdi.Classic
{
    /// <summary>
    /// The receiving side of WriteFileRqst without the file contents:
    /// the file name, the append flag and the permissions.
    /// </summary>
    public class WriteFileRqstHeader : SdiMessage
    {
        protected string m_FileName;
        protected bool m_Append;
        protected ushort m_Permissions;

        public WriteFileRqstHeader(SdiHeader hdr)
            : base(hdr)
        {
        }

        public string FileName
        {
            get { return m_FileName; }
            set { m_FileName = value; }
        }

        public bool Append
        {
            get { return m_Append; }
            set { m_Append = value; }
        }

        public ushort Permissions
        {
            get { return m_Permissions; }
            set { m_Permissions = value; }
        }

        public override void Write(IBinaryWriter writer, bool isRetry)
        {
            // The header is written only when the message has one. Read never reads it, so the
            // caller must read the SDI header before calling Read.
            if (HasSdiHeader)
            {
                Hdr.Write(writer, isRetry);
            }
            writer.WriteZString(m_FileName, (int)WriteFileRqst.FilenameLength);
            writer.Write(m_Append);
            writer.Write(m_Permissions);
        }

        public override void Read(IBinaryReader reader)
        {
            m_FileName = reader.ReadZString((int)WriteFileRqst.FilenameLength);
            m_Append = reader.ReadBoolean();
            m_Permissions = reader.ReadUInt16();
        }
    }
}
