namespace QuataTro.Sdi
{
    using QuataTro;
    using QuataTro.Util;

   
    public class AcfgFileCleanUpRqst : SdiMessage
    {
        /// <summary>
        /// Request and reply share this message type, and the reply is matched to its request
        /// through UserContext.
        /// </summary>
        public static SdiMsgType MsgType = SdiMsgType.AcfgFileCleanUp;
        private const ushort m_MsgMajorRev = 1;
        private ushort m_MsgMinorRev = 0;
        /// <summary>
        /// Constructor.  This is used by the sender to construct messages being sent
        /// </summary>
        public AcfgFileCleanUpRqst()
            : base(0, true)
        {
            Hdr.MsgType = MsgType;
        }

        /// <summary>
        /// Constructor.  This is used by the receiver to (possibly) parse sdi headers
        /// </summary>
        /// <param name="hdr"></param>
        public AcfgFileCleanUpRqst(SdiHeader hdr)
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
                    // The 4 bytes are the two 16-bit revision fields written below. They are added
                    // only on the first send; a retry resends the size already in the header.
                    Hdr.MsgSize += 4;
                }

                Hdr.Write(writer, isRetry);
            }

            // The major and minor revision lead every request payload in this file, in that order.
            writer.Write(m_MsgMajorRev);
            writer.Write(m_MsgMinorRev);
        }

        /// <summary>
        /// This is used to convert the from binary format into actual data members
        /// </summary>
        /// <param name="reader"></param>
        public override void Read(QuataTro.Util.IBinaryReader reader)
        {
            /*this is the receiving side function of this message and need not be filled*/
        }

    }

    public class AcfgFileCleanUpRply : SdiMessage
    {
        public static SdiMsgType MsgType = SdiMsgType.AcfgFileCleanUp;
               
        /// <summary>
        /// Constructor.  This is used by the receiver to parse sdi headers
        /// </summary>
        /// <param name="hdr"></param>
        public AcfgFileCleanUpRply(SdiHeader hdr)
            : base(hdr)
        {
        }

        /// <summary>
        /// Constructor.  This is used by the reciever to construct messages being replied to
        /// </summary>
        public AcfgFileCleanUpRply(AcfgFileCleanUpRqst rqst) : base(0, true)
        {
            Hdr.MsgType = MsgType;
            // Copying UserContext ties this reply to the request it answers.
            Hdr.UserContext = rqst.Hdr.UserContext;
        }
        /// <summary>
        /// This is used to write the message to the network socket
        /// </summary>
        /// <param name="writer"></param>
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
            // The revision fields are read only to advance the stream; their values are not kept.
            ushort majorRev = reader.ReadUInt16();
            ushort minorRev = reader.ReadUInt16();
        }
    }


    public class AcfgGetCleanUpStatusRqst : SdiMessage
    {
        /// <summary>
        /// The status request reuses the same layout as the clean-up request: a header plus two
        /// 16-bit revisions.
        /// </summary>
        public static SdiMsgType MsgType = SdiMsgType.AcfgGetCleanupStatus;
        private const ushort m_MsgMajorRev = 1;
        private ushort m_MsgMinorRev = 0;
        /// <summary>
        /// Constructor.  This is used by the sender to construct messages being sent
        /// </summary>
        public AcfgGetCleanUpStatusRqst()
            : base(0, true)
        {
            Hdr.MsgType = MsgType;
        }

        /// <summary>
        /// Constructor.  This is used by the receiver to (possibly) parse sdi headers
        /// </summary>
        /// <param name="hdr"></param>
        public AcfgGetCleanUpStatusRqst(SdiHeader hdr)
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
                    // The size is added only when not retrying. A repeated non-retry Write would
                    // add it again.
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
        /// <param name="reader"></param>
        public override void Read(QuataTro.Util.IBinaryReader reader)
        {
            /*this is the receiving side function of this message and need not be filled*/
        }

    }

    public class AcfgGetCleanUpStatusRply : SdiMessage
    {
        public static SdiMsgType MsgType = SdiMsgType.AcfgGetCleanupStatus;
        private int m_Status;
        /// <summary>
        /// Constructor.  This is used by the receiver to parse sdi headers
        /// </summary>
        /// <param name="hdr"></param>
        public AcfgGetCleanUpStatusRply(SdiHeader hdr)
            : base(hdr)
        {
        }

        /// <summary>
        /// Constructor.  This is used by the reciever to construct messages being replied to
        /// </summary>
        public AcfgGetCleanUpStatusRply(AcfgGetCleanUpStatusRqst rqst) : base(0, true)
        {
            Hdr.MsgType = MsgType;
            Hdr.UserContext = rqst.Hdr.UserContext;
        }
        /// <summary>
        /// This is used to write the message to the network socket
        /// </summary>
        /// <param name="writer"></param>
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
            // The revisions come before the status and must be consumed first, or the status would
            // be read from the wrong offset.
            ushort majorRev = reader.ReadUInt16();
            ushort minorRev = reader.ReadUInt16();
          
            /* Message Data Members */
            m_Status = reader.ReadInt32();
        }

        public bool Completed
        {
            // Only a status of exactly 1 counts as completed. Every other value, zero included,
            // reads as not completed.
            get { return m_Status == 1; }
        }
    }
}
