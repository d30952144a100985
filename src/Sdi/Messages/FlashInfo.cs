namespace QuataTro.Sdi
{
    using QuataTro;
    using QuataTro.Automation;
    using QuataTro.Util;

    public class FlashInfoRqst : SdiMessage
    {
        public static SdiMsgType MsgType = SdiMsgType.GetFlashInfo;
        private const ushort m_MsgMajorRev = 1;
        private ushort m_MsgMinorRev = 0;

        /// <summary>
        /// Constructor.  This is used by the sender to construct messages being sent
        /// </summary>
        public FlashInfoRqst()
            : base(0, true)
        {
            Hdr.MsgType = FlashInfoRqst.MsgType;
        }

        /// <summary>
        /// Constructor.  This is used by the receiver to (possibly) parse sdi headers
        /// </summary>
        /// <param name="hdr"></param>
        public FlashInfoRqst(SdiHeader hdr)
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
                    // 4 bytes for the two 16-bit revisions; a retry keeps the earlier size.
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

    /// <summary>
    /// This is the reply that the host sends back with the free and total flash space
    /// and the used space per storage type
    /// </summary>
    public class FlashInfoRply : SdiMessage
    {
        public static SdiMsgType MsgType = SdiMsgType.GetFlashInfo;
        private double m_FreeSpace;
        private double m_TotalSpace;
        private int m_NumOfDiskInfos;

        /// <summary>
        /// Constructor.  This is used by the receiver to parse sdi headers
        /// </summary>
        /// <param name="hdr"></param>
        public FlashInfoRply(SdiHeader hdr)
            : base(hdr)
        {
        }

        /// <summary>
        /// Constructor.  This is used by the reciever to construct messages being replied to
        /// </summary>
        public FlashInfoRply(FlashInfoRqst rqst)
            : base(0, true)
        {
            Hdr.MsgType = FlashInfoRply.MsgType;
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
            // Payload order: revisions, free space, total space, entry count, then the entries.
            // For 2 entries that is 4 + 16 + 4 + 2 × 12 = 48 bytes after the header.
            ushort majorRev = reader.ReadUInt16();
            ushort minorRev = reader.ReadUInt16();

            /* Message Data Members */
            m_FreeSpace = reader.ReadDouble();
            m_TotalSpace = reader.ReadDouble();

            // Zero gives an empty array, and a negative count makes the allocation throw
            // OverflowException.
            m_NumOfDiskInfos = reader.ReadInt32();
            m_DiskInfo = new DiskInfo[m_NumOfDiskInfos];


            for (int i = 0; i < m_NumOfDiskInfos; i++)
            {
                // Each entry consumes its own 12 bytes from the shared reader, so the entries are
                // read strictly in sequence.
                m_DiskInfo[i] = new DiskInfo(reader);
            }
        }

        /// <summary>
        /// Gets the FreeSpace
        /// </summary>
        public double FreeSpace
        {
            get { return m_FreeSpace; }
        }

        /// <summary>
        /// Gets the TotalSpace
        /// </summary>
        public double TotalSpace
        {
            get { return m_TotalSpace; }
        }
        private DiskInfo[] m_DiskInfo;
        /// <summary>
        /// Gets the DiskInfo entries
        /// </summary>
        public DiskInfo[] DiskInfo
        {
            get { return m_DiskInfo; }
        }
    }


    /// <summary>
    /// One per-storage-type usage record: an Int32 storage type followed by a double for the used
    /// space.
    /// </summary>
    public class DiskInfo : IDiskInfo
    {
        #region INTERNAL

        private StorageType m_StorageType;
        private double m_UsedSpace;

        #endregion

        #region CONSTRUCTORS

        public DiskInfo(QuataTro.Util.IBinaryReader reader)
        {
            // The value is cast without checking, so storage types outside the enum are kept as
            // raw numbers.
            m_StorageType = (StorageType)reader.ReadInt32();
            m_UsedSpace = reader.ReadDouble();
        }

        #endregion

        #region PROPERTIES

        public StorageType StorageType
        {
            get { return m_StorageType; }
        }

        public double UsedSpace
        {
            get { return m_UsedSpace; }
        }

        #endregion
    }
}
