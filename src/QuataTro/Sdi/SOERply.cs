/*
 * Parses SOE messages into cells. SOEMsg.Read first lets the base consume its leading flag, then
 * reads a producer id, channel and count, and builds one cell per event. Each cell reads 20 bytes
 * of index, number, value and timestamp, and receives the producer id and channel from the
 * message. Text, producer name and variable are not in the stream and stay null until a caller
 * sets them.
 */
using System;
using QuataTro.Automation;
using QuataTro.Util;
using QuataTro.Util.Extensions;

namespace QuataTro.Sdi
{
    public class SOECell : ISOEEvent
    {
        protected UInt32 m_SOEIndex;
        protected UInt32 m_SOENumber;
        protected string m_Message;
        protected UInt32 m_Value;
        protected DateTime m_TimeStamp;
        protected string m_ProducerName;
        protected UInt32 m_ProducerID;
        protected UInt16 m_ProducerChannel;
        protected IVariable m_Variable;

        /// <summary>
        /// The five 4-byte fields are read in the order index, number, value, seconds, nanoseconds,
        /// which must match the wire layout.
        /// </summary>
        public SOECell(IBinaryReader reader, UInt32 producerID, UInt16 producerChannel)
        {
            m_SOEIndex = reader.ReadUInt32();
            m_SOENumber = reader.ReadUInt32();
            m_Value = reader.ReadUInt32();

            TimeSpec timeSpec = new TimeSpec(0, 0);
            timeSpec.Seconds = reader.ReadUInt32();
            timeSpec.Nanoseconds = reader.ReadInt32();
            m_TimeStamp = timeSpec.ToUTCDateTime();

            // Unlike diagnostic cells, no producer name is passed in; it can only be set through
            // ProducerName.
            m_ProducerChannel = producerChannel;
            m_ProducerID = producerID;
        }
        #region ISOEEvent Members

        /// <summary>
        /// ID returns the SOE index, not the SOE number.
        /// </summary>
        public UInt32 ID
        {
            get { return m_SOEIndex; }
        }

        public object Value
        {
            // Any nonzero 32-bit value reads as true; for example, 2 gives true.
            get { return m_Value != 0; }
        }

        public DateTime Time
        {
            get { return m_TimeStamp; }
        }

        public virtual EventType Type
        {
            get { return EventType.SOEEvent; }
        }

        public IVariable Variable
        {
            get { return m_Variable; }
            set { m_Variable = value; }
        }

        public UInt32 SOEIndex
        {
            get { return m_SOEIndex; }
        }

        public UInt32 SOENumber
        {
            get { return m_SOENumber; }
        }

        public string SOEText
        {
            get { return m_Message; }
            set { m_Message = value; }
        }

        public UInt32 ProducerID
        {
            get { return m_ProducerID; }
        }

        public string ProducerName
        {
            get { return m_ProducerName; }
            set { m_ProducerName = value; }
        }

        public UInt16 ProducerChannel
        {
            get { return m_ProducerChannel; }
        }
        /// <summary>
        /// Fixed to Cleared, whatever Value holds.
        /// </summary>
        public Enum Status
        {
            get { return BooleanEventStatus.Cleared; }
        }

        #endregion
    }

    public class SOEMsg : SdiEventMessage
    {
        protected SOECell[] m_SOEs;
        public static SdiMsgType MsgType = SdiMsgType.SOEMsg;

        public SOEMsg(SdiHeader hdr) : base(hdr) { }

        #region SdiMessage

        public override void Write(IBinaryWriter writer, bool isRetry)
        {
        }


        public override void Read(IBinaryReader reader)
        {
            base.Read(reader);

            UInt32 producerId = reader.ReadUInt32();
            UInt16 producerChannel = reader.ReadUInt16();
            // No producer name precedes the count, so the cells start right after it; a count of 0
            // gives an empty array.
            UInt16 numEvents = reader.ReadUInt16();

            m_SOEs = new SOECell[numEvents];

            for (UInt16 i = 0; i < numEvents; i++)
                m_SOEs[i] = new SOECell(reader, producerId, producerChannel);
        }

        #endregion

        #region Public Members
        public SOECell[] SOEs
        {
            get { return m_SOEs; }
        }

        #endregion
    }


}
