namespace QuataTro.Sdi
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    using QuataTro;
    using QuataTro.Util;

    public class AcfgLoadStartRqst : SdiMessage
    {
        public static SdiMsgType MsgType = SdiMsgType.AcfgLoadStart;
        private const ushort m_MsgMajorRev = 1;
        private ushort m_MsgMinorRev = 0;
        private bool m_DownloadingCommonFiles;
        private List<string> m_HostNameParamOnly;
        private List<string> m_HostNameCfgAndParam;

        /// <summary>
        /// Constructor.  This is used by the sender to construct messages being sent
        /// </summary>
        public AcfgLoadStartRqst() : base(0, true)
        {
            Hdr.MsgType = AcfgLoadStartRqst.MsgType;
            m_HostNameParamOnly = new List<string>();
            m_HostNameCfgAndParam = new List<string>();
        }

        /// <summary>
        /// Constructor.  This is used by the receiver to (possibly) parse sdi headers
        /// </summary>
        /// <param name="hdr"></param>
        public AcfgLoadStartRqst(SdiHeader hdr)
            : base(hdr)
        {        
        }

        /// <summary>
        /// This is used to write the message to the network socket
        /// </summary>
        /// <param name="writer"></param>
        public override void Write(QuataTro.Util.IBinaryWriter writer, bool isRetry)
        {
            if (HasSdiHeader)
            {
                if (!isRetry)
                {
                    // 4 bytes for the two 16-bit revisions.
                    Hdr.MsgSize += 4;

                // The flag travels as a 4-byte int (1 or 0), not as a single byte.
                Hdr.MsgSize += 4; //bool for downloading common files
                // Two Int32 counts, one per host list.
                Hdr.MsgSize += 8; //count of hosts

                for (int i = 0; i < m_HostNameParamOnly.Count; i++)
                {
                    // Each name adds its UTF-8 length plus the LpStrLen prefix. Both lists must
                    // stay unchanged until the writes below.
                    Hdr.MsgSize += (uint)Encoding.UTF8.GetByteCount(m_HostNameParamOnly[i]) + LpStrLen;
                }

                for (int i = 0; i < m_HostNameCfgAndParam.Count; i++)
                {
                    Hdr.MsgSize += (uint)Encoding.UTF8.GetByteCount(m_HostNameCfgAndParam[i]) + LpStrLen;
                }
                }

                Hdr.Write(writer, isRetry);

            }
            
            writer.Write(m_MsgMajorRev);
			writer.Write(m_MsgMinorRev);
			writer.Write(DownloadingCommonFiles ? 1 : 0);
			// Both counts come before any names. The receiver splits the following strings by
			// these counts: all param-only names first, then the config-and-param names.
			writer.Write(m_HostNameParamOnly.Count);
			writer.Write(m_HostNameCfgAndParam.Count);
			for (int i = 0; i < m_HostNameParamOnly.Count; i++)
			{
				writer.WriteLpString(m_HostNameParamOnly[i]);
			}
			for (int i = 0; i < m_HostNameCfgAndParam.Count; i++)
			{
				writer.WriteLpString(m_HostNameCfgAndParam[i]);
			}	
		}

        /// <summary>
        /// This is used to convert the from binary format into actual data members
        /// </summary>
        /// <param name="reader"></param>
        public override void Read(QuataTro.Util.IBinaryReader reader)
        {
            /*this is the receiving side function of this message and need not be filled*/
        }

        public bool DownloadingCommonFiles
        {
            get {return m_DownloadingCommonFiles; }
            set {m_DownloadingCommonFiles = value; }
        }

        /// <summary>
        /// These lists exist only on instances built with the sending constructor; the header
        /// constructor leaves them null.
        /// </summary>
        public List<string> HostNameParamOnly
        {
            get { return m_HostNameParamOnly; }
        }

        public List<string> HostNameCfgAndParam
        {
            get { return m_HostNameCfgAndParam; }
        }
    }

    public class AcfgLoadStartRply : SdiMessage
    {
        public static SdiMsgType MsgType = SdiMsgType.AcfgLoadStart;

        /// <summary>
        /// Constructor.  This is used by the receiver to parse sdi headers
        /// </summary>
        /// <param name="hdr"></param>
        public AcfgLoadStartRply(SdiHeader hdr)
            : base(hdr)
        {
        }

        /// <summary>
        /// Constructor.  This is used by the reciever to construct messages being replied to
        /// </summary>
        public AcfgLoadStartRply(AcfgLoadStartRqst rqst) : base(0, true)
        {
            Hdr.MsgType = AcfgLoadStartRply.MsgType;
            // UserContext is copied from the request so the sender can match this reply.
            Hdr.UserContext = rqst.Hdr.UserContext;     
        }
        

        public override void Read(QuataTro.Util.IBinaryReader reader)
        {
            ushort majorRev = reader.ReadUInt16();
            ushort minorRev = reader.ReadUInt16();
        }

        public override void Write(QuataTro.Util.IBinaryWriter writer, bool isRetry)
        {
            if (HasSdiHeader)
            {
                Hdr.Write(writer, isRetry);
            }
        }
    }
}
