/*
 * Parses incoming alarm, hold and analog alarm messages into per-event cells that share a common
 * event shape. Each message first lets SdiEventMessage.Read consume its leading flag. It then
 * reads message-level fields and a count and builds one cell per entry. Every cell constructor
 * reads its own run of bytes from the same reader, so cells must be created in stream order.
 * Process alarm and hold cells carry a one-bit value and a fixed status. Analog cells read a typed
 * value whose width depends on a data type byte, and they take their reason and timestamp from the
 * message. Variables come either from the caller through the Variable setter or, for analog cells,
 * from a lookup table passed into the message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using QuataTro.Automation;
using QuataTro.Util;
using System.Diagnostics;
using QuataTro.Util.Extensions;

namespace QuataTro.Sdi
{
    /// <summary>
    /// Each cell takes 14 bytes on the wire: a 4-byte event id, a value byte, a reason byte, and an
    /// 8-byte timestamp split into 4-byte seconds and 4-byte nanoseconds.
    /// </summary>
    public class ProcessAlarmCell : IProcessAlarmEvent
    {
        protected UInt32 m_EventID;
        protected byte m_Value;
        protected AlarmReasonCode m_Reason;
        protected DateTime m_TimeStamp;
        protected IVariable m_Variable;

        public ProcessAlarmCell(IBinaryReader reader)
        {
            m_EventID = reader.ReadUInt32 ();
            m_Value = reader.ReadByte();
            m_Reason = (AlarmReasonCode)(reader.ReadByte());

            // The timestamp is rebuilt from separate seconds and nanoseconds fields and converted
            // to a UTC DateTime.
            TimeSpec timeSpec = new TimeSpec(0, 0);
            timeSpec.Seconds = reader.ReadUInt32();
            timeSpec.Nanoseconds = reader.ReadInt32();
            m_TimeStamp = timeSpec.ToUTCDateTime();
        }

        #region IAlarmEvent Members

        public UInt32 ID
        {
            get { return m_EventID; }
        }

        public object Value
        {
            // Only the low bit of the stored byte counts: 0x03 gives true and 0x02 gives false.
            get { return ((m_Value & 0x01) != 0); }
        }

        public DateTime Time
        {
            get { return m_TimeStamp; }
        }

        public virtual EventType Type
        {
            get { return EventType.ProcessAlarm; }
        }

        /// <summary>
        /// Not filled from the stream; stays null until a caller assigns the matching variable.
        /// </summary>
        public IVariable Variable
        {
            get { return m_Variable; }
            set { m_Variable = value; }
        }

        public AlarmReasonCode Reason
        {
            get { return m_Reason; }
        }

        /// <summary>
        /// Fixed to Alarm, whatever the value bit holds.
        /// </summary>
        public Enum Status
        {
            get { return BooleanEventStatus.Alarm; }
        }

        #endregion
    }

    public class ProcessAlarmMsg : SdiEventMessage
    {
        protected ProcessAlarmCell[] m_Alarms;
        public static SdiMsgType MsgType = SdiMsgType.ProcessAlarmMsg;

        public ProcessAlarmMsg(SdiHeader hdr) : base(hdr) { }

        #region SdiMessage

        public override void Write(IBinaryWriter writer, bool isRetry)
        {
        }


        public override void Read(IBinaryReader reader)
        {
            // The base read must come first because it consumes the flag that precedes the
            // producer id.
            base.Read(reader);

            // The producer id is read only to move the reader past it; the cells do not keep it.
            UInt32 producerId = reader.ReadUInt32();
            UInt16 numAlarms = reader.ReadUInt16();

            m_Alarms = new ProcessAlarmCell[numAlarms];

            // A count of 0 leaves an empty array.
            for (UInt16 i = 0; i < numAlarms; i++)
                m_Alarms[i] = new ProcessAlarmCell(reader);
        }

        #endregion

        #region Public Members

        public ProcessAlarmCell[] Alarms
        {
            get { return m_Alarms; }
        }

        #endregion

    }

    /// <summary>
    /// Uses the same 14-byte layout and low-bit value handling as ProcessAlarmCell, but reports the
    /// Hold event type and status.
    /// </summary>
    public class HoldCell : IHoldEvent
    {
        protected UInt32 m_EventID;
        protected byte m_Value;
        protected AlarmReasonCode m_Reason;
        protected DateTime m_TimeStamp;
        protected IVariable m_Variable;
        public HoldCell(IBinaryReader reader)
        {
            m_EventID = reader.ReadUInt32();
            m_Value = reader.ReadByte();
            m_Reason = (AlarmReasonCode)(reader.ReadByte());

            TimeSpec timeSpec = new TimeSpec(0, 0);
            timeSpec.Seconds = reader.ReadUInt32();
            timeSpec.Nanoseconds = reader.ReadInt32();
            m_TimeStamp = timeSpec.ToUTCDateTime();
        }

        #region IHoldEvent Members

        public UInt32 ID
        {
            get { return m_EventID; }
        }

        public object Value
        {
            get { return ((m_Value & 0x01) != 0); }
        }

        public DateTime Time
        {
            get { return m_TimeStamp; }
        }

        public virtual EventType Type
        {
            get { return EventType.Hold; }
        }

        public IVariable Variable
        {
            get { return m_Variable; }
            set { m_Variable = value; }
        }

        public AlarmReasonCode Reason
        {
            get { return m_Reason; }
        }

        public Enum Status
        {
            get { return BooleanEventStatus.Hold; }
        }

        #endregion
    }

    public class HoldMsg : SdiEventMessage
    {
        protected HoldCell[] m_Holds;
        public static SdiMsgType MsgType = SdiMsgType.HoldMsg;

        public HoldMsg(SdiHeader hdr) : base(hdr) { }

        #region SdiMessage

        public override void Write(IBinaryWriter writer, bool isRetry)
        {
        }


        public override void Read(IBinaryReader reader)
        {
            base.Read(reader);

            // As in ProcessAlarmMsg, the producer id is consumed and dropped before the 16-bit
            // count.
            UInt32 producerId = reader.ReadUInt32();
            UInt16 numHolds = reader.ReadUInt16();

            m_Holds = new HoldCell[numHolds];

            for (UInt16 i = 0; i < numHolds; i++)
                m_Holds[i] = new HoldCell(reader);
        }

        #endregion

        #region Public Members

        public HoldCell[] Holds
        {
            get { return m_Holds; }
        }

        #endregion
    }

    public class AnalogAlarmProcessAlarmMsg : SdiEventMessage
    {
        protected AnalogProcessAlarmCell[] m_Alarms;
        public static SdiMsgType MsgType = SdiMsgType.AnalogAlarmMsgProcessAlarm;
        /// <summary>
        /// Maps event ids to variables. It is supplied by the creator and may be null, in which
        /// case no cell gets a variable.
        /// </summary>
        private IDictionary<uint, IVariable> m_EventVariables;

        public AnalogAlarmProcessAlarmMsg(SdiHeader hdr, IDictionary<uint, IVariable> eventVariables) : 
            base(hdr) 
        {
            m_EventVariables = eventVariables;
        }

        #region SdiMessage
        public override void Write(IBinaryWriter writer, bool isRetry)
        {
        }


        public override void Read(IBinaryReader reader)
        {
            base.Read(reader);

            // This first count is replaced by the count read after the producer name, and only
            // that second value sizes the array.
            UInt16 numAlarms = reader.ReadUInt16();          

            // read the producer info (which we of course ignore)
            //
            UInt32 producerId = reader.ReadUInt32();
            UInt32 channelId = reader.ReadUInt32();
                        

            // read the timestamp
            //
            AlarmReasonCode reason = (AlarmReasonCode)reader.ReadByte();
            // The reason byte and timestamp are read once here and handed to every cell, so all
            // cells in one message share them.
            TimeSpec timeSpec = new TimeSpec(0, 0);
            timeSpec.Seconds = reader.ReadUInt32();
            timeSpec.Nanoseconds = reader.ReadInt32();
            DateTime timeStamp = timeSpec.ToUTCDateTime();

            // read the producer name
            //
            string producerName = reader.ReadLpString();
            numAlarms = reader.ReadUInt16();

            m_Alarms = new AnalogProcessAlarmCell[numAlarms];

            // Each cell reads a body whose length depends on its data type, so the array must be
            // filled in stream order.
            for (UInt16 i = 0; i < numAlarms; i++)
                m_Alarms[i] = new AnalogProcessAlarmCell(reader, timeStamp, m_EventVariables, reason);
        }

        #endregion

        #region Public Members

        public AnalogProcessAlarmCell[] Alarms
        {
            get { return m_Alarms; }
        }

        #endregion
    }

    /// <summary>
    /// Unlike the fixed-size cells, an analog cell's length depends on its data type byte. It has
    /// 12 bytes of leading fields (size byte, id, previous status, status, priority, type) followed
    /// by a value of 1 to 8 bytes.
    /// </summary>
    public class AnalogProcessAlarmCell : IAnalogAlarmEvent
    {
        protected UInt32 m_EventID;
        protected AnalogEventStatus m_LastStatus;
        protected AnalogEventStatus m_Status;
        protected IVariable m_Variable;
        protected DateTime m_TimeStamp;
        protected object m_Value;
        protected AlarmReasonCode m_Reason;
        protected UInt16 m_Priority;
        protected QuataTro.Automation.DataType.Types m_DataType;

        public AnalogProcessAlarmCell(IBinaryReader reader, DateTime time, IDictionary<uint, IVariable> eventVariables, AlarmReasonCode reason)
        {
            m_TimeStamp = time;
            m_Reason = reason;

            byte cellSize = reader.ReadByte();
            m_EventID = reader.ReadUInt32();

            // Look up the variable associated with this event. It is not alwyas there.
            // 
            if (eventVariables != null && eventVariables.ContainsKey(m_EventID))
                m_Variable = eventVariables[m_EventID];

            // Both the previous and current status are 16-bit values; the current one later drives
            // Type for BOOL cells.
            m_LastStatus = (AnalogEventStatus)reader.ReadUInt16();
            m_Status = (AnalogEventStatus)reader.ReadUInt16();
            m_Priority = reader.ReadUInt16();
            m_DataType = (QuataTro.Automation.DataType.Types)reader.ReadByte();

            // This check runs only in debug builds. In release builds the wire type alone decides
            // how the value is read.
            if (m_Variable != null)
                Debug.Assert(m_DataType == m_Variable.DataType.Type);

            // The data type byte chooses how many bytes the value takes. For example, INT_16 reads
            // 2 bytes and is stored boxed as a short, while FP_64 reads 8 bytes as a double.
            switch (m_DataType)
            {
                case QuataTro.Automation.DataType.Types.BOOL:
                    m_Value = reader.ReadBoolean();
                    break;
                case QuataTro.Automation.DataType.Types.FP_32:
                    m_Value = reader.ReadSingle();
                    break;
                case QuataTro.Automation.DataType.Types.INT_32:
                    m_Value = reader.ReadInt32();
                    break;
                case QuataTro.Automation.DataType.Types.INT_16:
                    m_Value = reader.ReadInt16();
                    break;
                case QuataTro.Automation.DataType.Types.UINT_16:
                    m_Value = reader.ReadUInt16();
                    break;
                case QuataTro.Automation.DataType.Types.FP_64:
                    m_Value = reader.ReadDouble();
                    break;
                case QuataTro.Automation.DataType.Types.INT_64:
                    m_Value = reader.ReadInt64();
                    break;
                case QuataTro.Automation.DataType.Types.INT_8:
                    m_Value = reader.ReadSByte();
                    break;
                case QuataTro.Automation.DataType.Types.UINT_32:
                    m_Value = reader.ReadUInt32();
                    break;
                case QuataTro.Automation.DataType.Types.UINT_64:
                    m_Value = reader.ReadUInt64();
                    break;
                case QuataTro.Automation.DataType.Types.UINT_8:
                    m_Value = reader.ReadByte();
                    break;
                // When the type is unrecognised and no variable was found, Value stays null and no
                // value bytes are read.
                default:
                    // if the variable's data type is not unknown and we haven't covered it, throw up
                    //
                    if (m_Variable != null)
                        throw new NotSupportedException("Unsupported alarm variable data type = " + m_Variable.DataType);
                    break;
            }

        }

        #region IAlarmEvent Members

        public UInt32 ID
        {
            get { return m_EventID; }
        }

        public object Value
        {
            get { return m_Value; }
        }

        public DateTime Time
        {
            get { return m_TimeStamp; }
        }

        public EventType Type
        {
            get 
            {
                // Every non-BOOL cell is reported as a process alarm, regardless of its status.
                if (m_DataType != QuataTro.Automation.DataType.Types.BOOL)
                    return EventType.ProcessAlarm;

                // For BOOL cells, the high byte of the 16-bit status selects the event kind. A
                // status of 0x0205 gives 0x02, which is then matched against the
                // BooleanEvent.State values.
                uint statusType = (((uint)m_Status) >> 0x08);
                switch (statusType)
                {
                    case (uint)BooleanEvent.State.Alarm:
                        return EventType.ProcessAlarm;
                    case (uint)BooleanEvent.State.Hold:
                        return EventType.Hold;
                    case (uint)BooleanEvent.State.Boolean:
                        return EventType.BooleanEvent;
                    // A high byte that matches none of the three states throws, so reading Type
                    // can fail for a BOOL cell.
                    default:
                        throw new NotSupportedException("unknown boolean event type " + statusType); 
                }
            }
        }

        public IVariable Variable
        {
            get { return m_Variable; }
            set { m_Variable = value; }
        }

        public AlarmReasonCode Reason
        {
            get { return m_Reason; }
        }

        /// <summary>
        /// Returns the current status as read, not the previous one.
        /// </summary>
        public Enum Status
        {
            get { return m_Status; }
        }

        #endregion
    }
}
