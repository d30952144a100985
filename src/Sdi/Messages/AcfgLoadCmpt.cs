using System;
using System.Collections.Generic;
using System.Text;

using QuataTro;
using QuataTro.Automation;
using QuataTro.Util;

namespace QuataTro.Sdi
{
    public class AcfgLoadCmptRqst : SdiMessage
    {
        public static SdiMsgType MsgType = SdiMsgType.AcgfLoadCmpt;
        private const ushort m_MsgMajorRev = 1;
        private ushort m_MsgMinorRev = 0;
        private DownloadedFileType m_DownloadedFileType;
        /// <summary>
        /// Only the sending constructor creates this list. An instance built from a header leaves
        /// it null, and Read does not fill it.
        /// </summary>
        private List<string> m_HostNames;

        /// <summary>
        /// Constructor.  This is used by the sender to construct messages being sent
        /// </summary>
        public AcfgLoadCmptRqst()
            : base(0, true)
        {
            Hdr.MsgType = MsgType;
            m_HostNames = new List<string>();
        }

        /// <summary>
        /// Constructor.  This is used by the receiver to (possibly) parse sdi headers
        /// </summary>
        public AcfgLoadCmptRqst(SdiHeader hdr)
            : base(hdr)
        {
        }

        /// <summary>
        /// This is used to write the message to the network socket
        /// </summary>
        public override void Write(QuataTro.Util.IBinaryWriter writer, bool isRetry)
        {
            if (HasSdiHeader)
            {
                if (!isRetry)
                {
                    // 4 bytes for the two 16-bit revisions.
                    Hdr.MsgSize += 4;

                // 8 bytes for the Int32 file type and the Int32 host count written below.
                Hdr.MsgSize += 8; /* Message Data Members */ 

                for (int i = 0; i < m_HostNames.Count; i++)
                {
                    // Each name costs its UTF-8 byte count plus the LpStrLen prefix. For hosts
                    // "ab" and "cde" the payload is 4 + 8 + (2 + LpStrLen) + (3 + LpStrLen).
                    Hdr.MsgSize += (uint)Encoding.UTF8.GetByteCount(m_HostNames[i].ToString()) + LpStrLen;
                }
                }

                Hdr.Write(writer, isRetry);
            }

            writer.Write(m_MsgMajorRev);
            writer.Write(m_MsgMinorRev);

            writer.Write((int)DownloadedFileType);
            // The host list must not change between the size calculation above and these writes,
            // or the header size and the payload disagree.
            writer.Write(m_HostNames.Count);

            for (int i = 0; i < m_HostNames.Count; i++)
            {
                writer.WriteLpString(m_HostNames[i]);
            }
        }

        /// <summary>
        /// This is used to convert the from binary format into actual data members
        /// </summary>
        public override void Read(QuataTro.Util.IBinaryReader reader)
        {
            /*this is the receiving side function of this message and need not be filled*/
        }

        public DownloadedFileType DownloadedFileType
        {
            get { return m_DownloadedFileType; }
            set { m_DownloadedFileType = value; }
        }

        public List<String> HostNames
        {
            get { return m_HostNames; }
        }
    }

    
    public class AcfgLoadCmptRply : SdiMessage
    {
        public static SdiMsgType MsgType = SdiMsgType.AcgfLoadCmpt;

        /// <summary>
        /// Constructor.  This is used by the receiver to parse sdi headers
        /// </summary>
        /// <param name="hdr"></param>
        public AcfgLoadCmptRply(SdiHeader hdr)
            : base(hdr)
        {
        }

        /// <summary>
        /// Constructor.  This is used by the reciever to construct messages being replied to
        /// </summary>
        public AcfgLoadCmptRply(AcfgLoadCmptRqst rqst)
            : base(0, true)
        {
            Hdr.MsgType = MsgType;
            Hdr.UserContext = rqst.Hdr.UserContext;        
        }

        public override void Write(QuataTro.Util.IBinaryWriter writer, bool isRetry)
        {
            if (HasSdiHeader)
            {
                Hdr.Write(writer, isRetry);
            }     
        }

        public override void Read(QuataTro.Util.IBinaryReader reader)
        {
            ushort majorRev = reader.ReadUInt16();
            ushort minorRev = reader.ReadUInt16();
        }
    }
}
