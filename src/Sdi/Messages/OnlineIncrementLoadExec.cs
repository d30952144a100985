using System;
using QuataTro.Util;
using QuataTro.Automation;

namespace QuataTro.Sdi
{
    public class OnlineIncrementalLoadExecRqst : SdiMessage
    {
        public static SdiMsgType MsgType = SdiMsgType.OnlineIncrementalLoadExec;

        #region PROTECTED

        /// <summary>
        /// Holds the OnlineLoad flags to be set during Online Incremental load.
        /// </summary> 
        protected SdiOnlineLoadExecInitFlags m_InitFlags;

        #endregion 

        /// <summary>
        /// Constructor
        /// </summary>
        public OnlineIncrementalLoadExecRqst()
            : base(0, true)
        {
            Hdr.MsgType = MsgType;
            // The size is set outright to the header plus the one flag byte, not accumulated.
            // Repeated or retried writes keep the same value.
            Hdr.MsgSize = SdiHeader.SizeOf + 1;
        }

        /// <summary>
        /// Constructor.  This is used by the receiver to (possibly) parse sdi headers
        /// </summary>
        public OnlineIncrementalLoadExecRqst(SdiHeader hdr) : base(hdr) { }

        /// <summary>
        /// Get and Set OnlineLoad Flags
        /// </summary>
        public SdiOnlineLoadExecInitFlags InitFlags
        {
            set { m_InitFlags = value; }
            get { return m_InitFlags; }
        }


        /// <summary>
        /// This is used to write the message to the network socket
        /// </summary>
        /// <param name="writer"></param>
        public override void Write(IBinaryWriter writer, bool isRetry)
        {
            if (HasSdiHeader)
            {
                Hdr.Write(writer, isRetry);
            }

            // The flags are sent as a single byte, so any flag bits above the low 8 are dropped.
            writer.Write((byte)m_InitFlags);
                 
        }

        /// <summary>
        /// This is used to convert the from binary format into actual data members
        /// </summary>
        /// <param name="reader"></param>
        public override void Read(IBinaryReader reader)
        {
            // This request carries no revision fields; the flag byte follows the header directly.
            m_InitFlags = (SdiOnlineLoadExecInitFlags)reader.ReadByte();
        }
    }

    public class OnlineIncrementalLoadExecRply : SdiMessage
    {
        public static SdiMsgType MsgType = SdiMsgType.OnlineIncrementalLoadExec;

        #region PROTECTED

        /// <summary>
        /// Holds the return status.
        /// </summary>
        protected int m_OnlineLoadStatus;

        #endregion
       
        /// <summary>
        /// Constructor.  This is used by the receiver to parse sdi headers
        /// </summary>
        /// <param name="hdr"></param>
        public OnlineIncrementalLoadExecRply(SdiHeader hdr) : base(hdr) { }

        /// <summary>
        /// Constructor.  This is used by the reciever to construct messages being replied to
        /// </summary>
        public OnlineIncrementalLoadExecRply(OnlineIncrementalLoadExecRqst rqst)
            : base(4, true)
        {
            Hdr.MsgType = MsgType;
            Hdr.UserContext = rqst.Hdr.UserContext;
        }

        /// <summary>
        /// This methode will be return the status
        /// </summary>
        public int OnlineLoadStatus
        {
            set { m_OnlineLoadStatus = value; }
            get { return m_OnlineLoadStatus; }
        }

        /// <summary>
        /// This is used to write the messages to the network socket
        /// </summary>
        /// <param name="writer"></param>
        public override void Write(IBinaryWriter writer, bool isRetry)
        {
            if (HasSdiHeader)
            {
                Hdr.Write(writer, isRetry);
            }
            // The status follows the header with no revision fields, mirroring Read.
            writer.Write(m_OnlineLoadStatus);    
         }

        /// <summary>
        /// This is used to convert the from binary format into actual data members
        /// </summary>
        /// <param name="reader"></param>
        public override void Read(IBinaryReader reader)
        {
            m_OnlineLoadStatus = reader.ReadInt32();
        }
    }
}
