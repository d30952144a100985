/*
 * Defines the base for event messages and parses plain boolean event and diagnostic messages into
 * cells. SdiEventMessage.Read consumes a leading boolean flag, and each derived message calls it
 * first so the remaining fields line up. A message then reads its own fields and a count and
 * builds cells that each read a fixed run of bytes from the shared reader. Diagnostic cells also
 * receive the producer id, channel and name, which are read once at message level. Diagnostic text
 * is not in the stream and stays null until assigned.
 */
using System;
using QuataTro.Automation;
using QuataTro.Util;
using QuataTro.Util.Extensions;

namespace QuataTro.Sdi
{
    /// <summary>
    /// Derived messages that override Read must call base.Read before reading their own fields,
    /// since the flag is the first field of every such body.
    /// </summary>
    public abstract class SdiEventMessage : SdiMessage
    {
        protected bool m_UDHCommunicator;
        protected SdiEventMessage(SdiHeader hdr) : base(hdr) { }
        public override void Read(IBinaryReader reader)
        {
            m_UDHCommunicator = reader.ReadBoolean();
        }
    }

    /// <summary>
    /// Each event cell is 14 bytes: a 4-byte id, a 2-byte value, and an 8-byte seconds and
    /// nanoseconds timestamp. Any nonzero value reads as true, and Variable starts null until a
    /// caller sets it.
    /// </summary>
    public class EventCell : IEvent
    {
        protected UInt32 m_EventID;
        protected UInt16 m_Value;
        protected DateTime m_TimeStamp;
        protected IVariable m_Variable;

        public EventCell(IBinaryReader reader)
        {
            m_EventID = reader.ReadUInt32();
            m_Value = reader.ReadUInt16();

            TimeSpec timeSpec = new TimeSpec(0, 0);
            timeSpec.Seconds = reader.ReadUInt32();
            timeSpec.Nanoseconds = reader.ReadInt32();
            m_TimeStamp = timeSpec.ToUTCDateTime();
            m_Variable = null;
        }

        #region IEvent Members

        public UInt32 ID
        {
            get { return m_EventID; }
        }

        public object Value
        {
            get { return m_Value != 0; }
        }

        public DateTime Time
        {
            get { return m_TimeStamp; }
        }

        public virtual EventType Type
        {
            get { return EventType.BooleanEvent; }
        }

        public IVariable Variable
        {
            get { return m_Variable; }
            set { m_Variable = value; }
        }

        public Enum Status
        {
            get { return BooleanEventStatus.Occurred; }
        }

        #endregion
    }

    public class EventMsg : SdiEventMessage
    {
        protected EventCell[] m_Events;
        public static SdiMsgType MsgType = SdiMsgType.EventMsg;

        public EventMsg(SdiHeader hdr) : base(hdr) { }

        #region SdiMessage

        public override void Write(IBinaryWriter writer, bool isRetry)
        {
        }


        public override void Read(IBinaryReader reader)
        {
            base.Read(reader);
            // No producer fields precede the count in this message, and a count of 0 gives an
            // empty array.
            UInt16 numEvents = reader.ReadUInt16();

            m_Events = new EventCell[numEvents];

            for (UInt16 i = 0; i < numEvents; i++)
                m_Events[i] = new EventCell(reader);
        }

        #endregion

        #region Public Members

        public EventCell[] Events
        {
            get { return m_Events; }
        }
        #endregion
    }

    /// <summary>
    /// Each diagnostic cell reads 34 bytes: 4-byte id, 4-byte message number, four 4-byte floats, a
    /// 2-byte value, and the 8-byte timestamp.
    /// </summary>
    public class DiagnosticCell : IDiagnosticEvent
    {
        protected UInt32 m_EventID;
        protected UInt32 m_MessageNumber;
        protected string m_Message;
        protected string m_AltMessage;
        protected UInt16 m_Value;
        protected DateTime m_TimeStamp;
        protected float m_Parameter1;
        protected float m_Parameter2;
        protected float m_Parameter3;
        protected float m_Parameter4;
        protected string m_ProducerName;
        protected UInt32 m_ProducerID;
        protected UInt16 m_ProducerChannel;

        /// <summary>
        /// The producer fields come from the message, so all cells in one DiagnosticMsg share the
        /// same producer.
        /// </summary>
        public DiagnosticCell(IBinaryReader reader, string producerName, UInt32 producerID, UInt16 producerChannel)
        {
            m_EventID = reader.ReadUInt32();
            m_MessageNumber = reader.ReadUInt32();
            m_Parameter1 = reader.ReadSingle();
            m_Parameter2 = reader.ReadSingle();
            m_Parameter3 = reader.ReadSingle();
            m_Parameter4 = reader.ReadSingle();
            m_Value = reader.ReadUInt16();

            TimeSpec timeSpec = new TimeSpec(0, 0);
            timeSpec.Seconds = reader.ReadUInt32();
            timeSpec.Nanoseconds = reader.ReadInt32();
            m_TimeStamp = timeSpec.ToUTCDateTime();

            m_ProducerChannel = producerChannel;
            m_ProducerID = producerID;
            m_ProducerName = producerName;
        }

        #region IDiagnosticEvent Members

        public UInt32 ID
        {
            get { return m_EventID; }
        }

        public object Value
        {
            get { return m_Value != 0; }
        }

        public DateTime Time
        {
            get { return m_TimeStamp; }
        }

        public virtual EventType Type
        {
            get { return EventType.DiagnosticEvent; }
        }

        /// <summary>
        /// Diagnostics carry no variable: the getter returns null and assigning throws
        /// GEFatalException. Code that attaches variables to every event must therefore skip
        /// diagnostic cells.
        /// </summary>
        public IVariable Variable
        {
            get { return null; }
            set { throw new GEFatalException("Diagnostics are not associated with variables"); }
        }

        public float Parameter1
        {
            get { return m_Parameter1; }
        }

        public float Parameter2
        {
            get { return m_Parameter2; }
        }

        public float Parameter3
        {
            get { return m_Parameter3; }
        }

        public float Parameter4
        {
            get { return m_Parameter4; }
        }

        public UInt32 MessageNumber
        {
            get { return m_MessageNumber; }
        }

        /// <summary>
        /// Not read from the stream; this text and DiagnosticAltText stay null until assigned.
        /// </summary>
        public string DiagnosticText
        {
            get { return m_Message; }
            set { m_Message = value; }
        }

        public string DiagnosticAltText
        {
            get { return m_AltMessage; }
            set { m_AltMessage = value; }
        }

        public UInt32 ProducerID
        {
            get { return m_ProducerID; }
        }

        public string ProducerName
        {
            get { return m_ProducerName; }
        }

        public UInt16 ProducerChannel
        {
            get { return m_ProducerChannel; }
        }

        public Enum Status
        {
            // Fixed to Cleared, whatever Value holds.
            get { return BooleanEventStatus.Cleared; }
        }

        #endregion

    }

    public class DiagnosticMsg : SdiEventMessage
    {
        protected DiagnosticCell[] m_Diagnostics;
        public static SdiMsgType MsgType = SdiMsgType.DiagnosticMsg;

        public DiagnosticMsg(SdiHeader hdr) : base(hdr) { }

        #region SdiMessage

        public override void Write(IBinaryWriter writer, bool isRetry)
        {
        }


        public override void Read(IBinaryReader reader)
        {
            base.Read(reader);

            // The producer id and channel come before the name. All three are read once and passed
            // to every cell.
            UInt32 producerId = reader.ReadUInt32();
            UInt16 producerChannel = reader.ReadUInt16();
            // The name sits between the channel and the event count, so the bytes ReadZString
            // consumes decide where the count starts.
            string producerName = reader.ReadZString(4);
            UInt16 numEvents = reader.ReadUInt16();

            m_Diagnostics = new DiagnosticCell[numEvents];

            for (UInt16 i = 0; i < numEvents; i++)
                m_Diagnostics[i] = new DiagnosticCell(reader, producerName, producerId, producerChannel);
        }

        #endregion

        #region Public Members

        public DiagnosticCell[] Diagnostics
        {
            get { return m_Diagnostics; }
        }

        #endregion
    }
}
