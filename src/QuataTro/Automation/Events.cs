/*
 * Declares the read-only shape of events from a controller: a common IEvent with id, value, time,
 * kind, status and a link to the caller's variable, plus one interface each for sequence-of-events
 * records, diagnostics, process alarms, holds and analog alarms. Status is typed as the base Enum,
 * so each implementer returns whichever status enum fits its event.
 */
using System;

namespace QuataTro.Automation
{
    /// <summary>An event from a controller.</summary>
    public interface IEvent
    {
        uint ID { get; }
        object Value { get; }
        DateTime Time { get; }
        EventType Type { get; }
        /// <summary>
        /// This is the one settable member, so a variable can be attached to an event after the
        /// event is built.
        /// </summary>
        IVariable Variable { get; set; }
        Enum Status { get; }
    }

    /// <summary>A sequence of events record.</summary>
    public interface ISOEEvent : IEvent
    {
        uint SOEIndex { get; }
        uint SOENumber { get; }
        string SOEText { get; }
        uint ProducerID { get; }
        string ProducerName { get; }
        ushort ProducerChannel { get; }
    }

    /// <summary>A diagnostic event.</summary>
    public interface IDiagnosticEvent : IEvent
    {
        float Parameter1 { get; }
        float Parameter2 { get; }
        float Parameter3 { get; }
        float Parameter4 { get; }
        uint MessageNumber { get; }
        string DiagnosticText { get; }
        string DiagnosticAltText { get; }
        uint ProducerID { get; }
        string ProducerName { get; }
        ushort ProducerChannel { get; }
    }

    /// <summary>A process alarm.</summary>
    public interface IProcessAlarmEvent : IEvent
    {
        AlarmReasonCode Reason { get; }
    }

    /// <summary>A hold.</summary>
    public interface IHoldEvent : IEvent
    {
        AlarmReasonCode Reason { get; }
    }

    /// <summary>An analog process alarm.</summary>
    public interface IAnalogAlarmEvent : IEvent
    {
        AlarmReasonCode Reason { get; }
    }
}
