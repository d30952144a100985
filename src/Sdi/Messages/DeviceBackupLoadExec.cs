using QuataTro;
using QuataTro.Util;

namespace QuataTro.Sdi
{
    public class DeviceBackupLoadExecRqst : SdiMessage
    {
        public static SdiMsgType MsgType = SdiMsgType.DeviceBackupLoadExec;
        private const ushort m_MsgMajorRev = 1;
        private ushort m_MsgMinorRev = 0;

        /// <summary>
        /// Constructor.  This is used by the sender to construct messages being sent
        /// </summary>
        public DeviceBackupLoadExecRqst() : base(0, true)
        {
            Hdr.MsgType = DeviceBackupLoadExecRqst.MsgType;
        }

        /// <summary>
        /// Constructor.  This is used by the receiver to (possibly) parse sdi headers
        /// </summary>
        public DeviceBackupLoadExecRqst(SdiHeader hdr)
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
                    // 4 bytes for the two 16-bit revisions, added only on the first send.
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
    }

    public class DeviceBackupLoadExecRply : SdiMessage
    {
        public static SdiMsgType MsgType = SdiMsgType.DeviceBackupLoadExec;
        
        #region PROTECTED
        /// <summary>
        /// Holds the return status.
        /// </summary>
        protected int m_LoadStatus;
        #endregion

        /// <summary>
        /// Constructor.  This is used by the receiver to parse sdi headers
        /// </summary>
        public DeviceBackupLoadExecRply(SdiHeader hdr): base(hdr){}

        /// <summary>
        /// Constructor.  This is used by the reciever to construct messages being replied to
        /// </summary>
        public DeviceBackupLoadExecRply(DeviceBackupLoadExecRqst rqst)
            : base(4, true)
        {
            Hdr.MsgType = DeviceBackupLoadExecRply.MsgType;
            Hdr.UserContext = rqst.Hdr.UserContext;
        }

        /// <summary>
        /// This methode will be return the status
        /// </summary>
        public int LoadStatus
        {
            set { m_LoadStatus = value; }
            get { return m_LoadStatus; }
        }

        /// <summary>
        /// This is used to write the messages to the network socket
        /// </summary>
        public override void Write(IBinaryWriter writer, bool isRetry)
        {
            if (HasSdiHeader)
            {
                Hdr.Write(writer, isRetry);
            }
            // This reply's payload is just the status, with no revision fields in front, and Read
            // expects the same layout.
            writer.Write(m_LoadStatus);
        }

        /// <summary>
        /// This is used to convert the from binary format into actual data members
        /// </summary>
        public override void Read(IBinaryReader reader)
        {
            // The status is read directly after the header, so no revision fields are skipped
            // here.
            m_LoadStatus = reader.ReadInt32();
        }
    }
}
