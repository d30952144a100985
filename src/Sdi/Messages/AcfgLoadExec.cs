using QuataTro;
using QuataTro.Util;

namespace QuataTro.Sdi
{
    /// <summary>
    /// Execute request for the Acfg load: a header plus the two revision fields, with no data
    /// members.
    /// </summary>
    public class AcfgLoadExecRqst : SdiMessage
    {
        #region INTERNAL

        public static SdiMsgType MsgType = SdiMsgType.AcfgLoadExec;
        private const ushort m_MsgMajorRev = 1;
        private ushort m_MsgMinorRev = 0;
        #endregion

        #region CONSTRUCTORS

        /// <summary>
        /// Constructor.  This is used by the sender to construct messages being sent
        /// </summary>
        public AcfgLoadExecRqst()
            : base(0, true)
        {
            Hdr.MsgType = MsgType;
        }

        /// <summary>
        /// Constructor.  This is used by the receiver to (possibly) parse sdi headers
        /// </summary>
        /// <param name="hdr"></param>
        public AcfgLoadExecRqst(SdiHeader hdr)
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
                    // 4 bytes for the two 16-bit revisions; on a retry the header size is left as
                    // first computed.
                    Hdr.MsgSize += 4;
                }

                Hdr.Write(writer, isRetry);
            }

            writer.Write(m_MsgMajorRev);
            writer.Write(m_MsgMinorRev);
        }

        /// <summary>
        /// This is used to convert the from binary format into actual data members
        /// </summary>
        public override void Read(QuataTro.Util.IBinaryReader reader)
        {
            /*this is the receiving side function of this message and need not be filled*/
        }

        #endregion
    }

    public class AcfgLoadExecRply : SdiMessage
    {
        
        #region INTERNAL

        public static SdiMsgType MsgType = SdiMsgType.AcfgLoadExec;
        private bool m_AcfgDownloadSucceed;

        
        /// <summary>
        /// This methode will be return the acfgdownload 
        /// status once get the status from gateway
        /// </summary>
        /// <returns>Server is acfgDwonload successfull </returns>

        public bool DoesAcfgDownloadSuccessfull
        {
            get { return m_AcfgDownloadSucceed; }
        }      
        #endregion

        #region CONSTRUCTORS

        /// <summary>
        /// Constructor.  This is used by the receiver to parse sdi headers
        /// </summary>
        /// <param name="hdr"></param>
        public AcfgLoadExecRply(SdiHeader hdr)
            : base(hdr)
        {
        }

        /// <summary>
        /// Constructor.  This is used by the reciever to construct messages being replied to
        /// </summary>
        public AcfgLoadExecRply(AcfgLoadExecRqst rqst)
            : base(0, true)
        {
            Hdr.MsgType = MsgType;
            // UserContext is carried over so the reply matches its request.
            Hdr.UserContext = rqst.Hdr.UserContext;
        }

        public override void Write(QuataTro.Util.IBinaryWriter writer, bool isRetry)
        {
            if (HasSdiHeader)
            {
                Hdr.Write(writer, isRetry);
            }
        }

        /// <summary>
        /// This is used to convert the from binary format into actual data members
        /// </summary>
        /// <param name="reader"></param>
        public override void Read(QuataTro.Util.IBinaryReader reader)
        {
            // Both revisions must be consumed before the status field.
            ushort majorRev = reader.ReadUInt16();
            ushort minorRev = reader.ReadUInt16();

            /* Message Data Members */
            m_AcfgDownloadSucceed = reader.ReadInt16() == 0 ? true : false;

        }
        #endregion
    }
}
