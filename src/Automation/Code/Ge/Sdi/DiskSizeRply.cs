/*
 * Carries a flash file-system size reply made of a 2-byte status followed by free and total byte
 * counts, each a 4-byte unsigned value. Write puts the header and then these three fields in
 * order, and Read takes them back in the same order, so the two methods must change together. The
 * constructors either copy UserContext from a DiskSizeRqst or take every value directly.
 */
using System;
using QuataTro.Util;
using QuataTro.Automation;
using message_log = QuataTro.Automation.MessageLog;
using msglog = QuataTro.Automation.GelogMsgLog;
namespace QuataTro.Sdi.Classic
{
    /// <summary>
    /// Used by the SDI to tell the front end the bytes in the Flash file system.
    /// </summary>
    public class DiskSizeRply : SdiMessage
    {
        /// <summary>
        /// The unique ID for DiskSizeRply
        /// </summary>
        public static SdiMsgType MsgType = SdiMsgType.DiskSize;

        public DiskSizeRply()
          : base(0, true)
        {
        }

        /// <summary>
        /// 10 matches the payload Write emits after the header: 2 bytes for Status plus 4 each for
        /// FreeSpace and TotalSpace.
        /// </summary>
        public DiskSizeRply(DiskSizeRqst rqst)
            : base(10, true)
        {
            Hdr.MsgTypeClassic = MsgType;
            Hdr.UserContext = rqst.Hdr.UserContext;
        }

        public DiskSizeRply(uint userContext, ushort status, uint freeSpace, uint totalSpace)
            : base(10, true)
        {
            Hdr.MsgTypeClassic = MsgType;
            Hdr.UserContext = userContext;
            Status = status;
            FreeSpace = freeSpace;
            TotalSpace = totalSpace;
        }

        public override void Write(IBinaryWriter writer, bool isRetry)
        {
            // Marshall header
            if (HasSdiHeader)
                Hdr.Write(writer, isRetry);

            writer.Write(Status);
            writer.Write(FreeSpace);
            writer.Write(TotalSpace);
        }

        /// <summary>
        /// The field order here must mirror Write: UInt16, then UInt32, then UInt32, 10 bytes in
        /// all.
        /// </summary>
        public override void Read(IBinaryReader reader)
        {
            Status = reader.ReadUInt16();
            FreeSpace = reader.ReadUInt32();
            TotalSpace = reader.ReadUInt32();
        }

        /// <summary>
        /// Running status of the process.
        /// </summary>
        protected UInt16 m_Status;
        /// <summary>
        /// Status is stored as received; nothing in this class interprets its value.
        /// </summary>
        public UInt16 Status
        {
            get { return m_Status; }
            set { m_Status = value; }
        }


        protected UInt32 m_FreeSpace;
        public UInt32 FreeSpace
        {
            get { return m_FreeSpace; }
            set { m_FreeSpace = value; }
        }

        protected UInt32 m_TotalSpace;
        public UInt32 TotalSpace
        {
            get { return m_TotalSpace; }
            set { m_TotalSpace = value; }
        }

    }
}
