using System;
using System.Collections;

namespace QuataTro.Automation
{
    /// <summary>The running, active flash and backup flash revisions of an application.</summary>
    public interface IApplicationRevision
    {
        TimeType RunningMajorRev { get; }
        TimeType RunningMinorRev { get; }
        TimeType ActiveFlashMajorRev { get; }
        TimeType ActiveFlashMinorRev { get; }
        TimeType BackupFlashMajorRev { get; }
        TimeType BackupFlashMinorRev { get; }
    }

    /// <summary>A variable of a capture buffer.</summary>
    public interface ISdiCBufVarInfo
    {
        uint Token { get; }
        string Name { get; }
        DataType DataType { get; }
        string Description { get; }
        string Units { get; }
    }

    /// <summary>The configuration of a capture buffer.</summary>
    public interface ISdiCBufConfig
    {
        uint MajorRev { get; }
        uint MinorRev { get; }
        SdiCBuffControl BufferControl { get; }
        ushort SampleSize { get; }
        float SamplePeriod { get; }
        bool HasTimestamp { get; }
        double TriggerValue { get; }
        SdiCbuffTriggerCondition TriggerCondition { get; }
        SdiCbuffTriggerType TriggerType { get; }
        uint TriggerPreSamples { get; }
        ushort NumVars { get; }
        IList Vars { get; }
        ISdiCBufVarInfo TriggerVar { get; }
    }

    /// <summary>A disagreement between a variable's value and the median of its voters.</summary>
    public interface ISdiDisagreementInfo
    {
        DateTime TimeStamp { get; }
        uint Token { get; }
        double Value { get; }
        double Median { get; }
    }

    /// <summary>The used space of one storage type of a flash disk.</summary>
    public interface IDiskInfo
    {
        StorageType StorageType { get; }
        double UsedSpace { get; }
    }

    /// <summary>A configuration pack of a host.</summary>
    public interface IAcfgConfigPackInfo
    {
        string HostName { get; }
        uint HostAddress { get; }
        string ActiveModuleType { get; }
        uint ManifestSize { get; }
        uint ConfigCompatCode { get; }
        uint ConfigMajorRev { get; }
        uint ConfigMinorRev { get; }
        uint ConfigSize { get; }
        uint ParamRev { get; }
        uint ParamSize { get; }
        IAcfgPackPlatformInfo[] Platforms { get; }
    }

    /// <summary>The files of a configuration pack for one platform.</summary>
    public interface IAcfgPackPlatformInfo
    {
        string ModuleType { get; }
        IRevInfo[] Files { get; }
        string ProcessorType { get; }
    }

    /// <summary>A file of a configuration pack.</summary>
    public interface IRevInfo
    {
        FileType Type { get; }
        string Name { get; }
        int Size { get; }
    }

    /// <summary>A UDP packet as it was received.</summary>
    public interface IRawUdpPacket
    {
        string FromIPAddress { get; }
        long FromAddress { get; }
        byte[] MessageBytes { get; }
        DateTime ReceiveTime { get; }
        uint SizeOf();
    }

    // The interfaces below are handed in by the library's caller.

    /// <summary>Shows the progress of a file transfer.</summary>
    public interface IProgressBar
    {
        void SetRange(int minimum, int maximum, int value);
        int Minimum { get; }
        int Maximum { get; }
        int Value { get; set; }
        string LabelText { set; }
    }

    /// <summary>A variable of the caller's.</summary>
    public interface IVariable
    {
        DataType DataType { get; }
    }

    /// <summary>The status of a component of the caller's.</summary>
    public interface IComponentStatus
    {
        string Name { get; }
    }

    /// <summary>The status of a network of the caller's.</summary>
    public interface INetworkStatusEx
    {
        string NetworkName { get; }
    }
}
