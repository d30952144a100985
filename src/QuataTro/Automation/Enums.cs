namespace QuataTro.Automation
{
    /// <summary>How a client is connected to an SDI device.</summary>
    public enum SdiConnectionType
    {
        Invalid,
        Network,
        Asynchronous
    }

    /// <summary>The kind of an event from a controller.</summary>
    public enum EventType
    {
        BooleanEvent,
        SOEEvent,
        DiagnosticEvent,
        ProcessAlarm,
        Hold
    }

    /// <summary>The status of a boolean event.</summary>
    public enum BooleanEventStatus
    {
        Cleared,
        Occurred,
        Alarm,
        Hold
    }

    /// <summary>The historian a request is for.</summary>
    public enum HistorianTypes
    {
        ClientApplication
    }

    // The enums below travel as numbers; no code names their members.

    /// <summary>Capture buffer control.</summary>
    public enum SdiCBuffControl
    {
    }

    /// <summary>Capture buffer trigger condition.</summary>
    public enum SdiCbuffTriggerCondition
    {
    }

    /// <summary>Capture buffer trigger type.</summary>
    public enum SdiCbuffTriggerType
    {
    }

    /// <summary>Capture buffer status.</summary>
    public enum SdiCBufStatus
    {
    }

    /// <summary>The kind of storage of a flash disk.</summary>
    public enum StorageType
    {
    }

    /// <summary>The kind of a file in a configuration pack.</summary>
    public enum FileType
    {
    }

    /// <summary>The kind of a downloaded file.</summary>
    public enum DownloadedFileType
    {
    }

    /// <summary>Initialization flags of an online load.</summary>
    public enum SdiOnlineLoadExecInitFlags
    {
    }

    /// <summary>A workstation feature.</summary>
    public enum FeatureType
    {
    }

    /// <summary>The error level of a workstation feature.</summary>
    public enum WorkstationStErrorLevel
    {
    }

    /// <summary>An action on a workstation feature.</summary>
    public enum WorkstationStFeatureControlAction
    {
    }

    /// <summary>The quality word of a live value.</summary>
    public enum LiveQualityFlag
    {
    }

    /// <summary>The health word of a variable.</summary>
    public enum VarHealthFlag
    {
    }

    /// <summary>The reason of an alarm.</summary>
    public enum AlarmReasonCode
    {
    }

    /// <summary>The status of an analog event; its high byte holds a BooleanEvent.State.</summary>
    public enum AnalogEventStatus
    {
    }

    /// <summary>The compression of archived historian data.</summary>
    public enum CompressionTypes
    {
    }

    /// <summary>The compression extensions of archived historian data.</summary>
    public enum CompressionExtensions
    {
    }
}
