/*
 * Holds the decoded contents of a profiler list as plain fields. ProfilerListData carries the
 * message version, a time, an invalid-list byte, and two lists of ProfilerData, one for frames and
 * one for tasks. Each ProfilerData is one set of tick figures: a sample count, the current,
 * minimum and maximum ticks, and sums of ticks and of squared ticks.
 */
using System.Collections.Generic;

namespace QuataTro.Automation
{
    /// <summary>
    /// The data of a profiler list: its time, and the samples of each frame and task.
    /// </summary>
    public class ProfilerListData
    {
        protected ushort m_MsgVersion;
        /// <summary>
        /// Time and both lists are created with the object and have no setters, so callers fill
        /// them in place rather than replacing them.
        /// </summary>
        protected TimeSpec m_Time = new TimeSpec();
        protected byte m_InvalidList;
        protected List<ProfilerData> m_FrameData = new List<ProfilerData>();
        protected List<ProfilerData> m_TaskData = new List<ProfilerData>();

        public ushort MsgVersion
        {
            get { return m_MsgVersion; }
            set { m_MsgVersion = value; }
        }

        public TimeSpec Time
        {
            get { return m_Time; }
        }

        public byte InvalidList
        {
            get { return m_InvalidList; }
            set { m_InvalidList = value; }
        }

        public List<ProfilerData> FrameData
        {
            get { return m_FrameData; }
        }

        public List<ProfilerData> TaskData
        {
            get { return m_TaskData; }
        }
    }

    /// <summary>
    /// The samples of one profiled frame or task, in ticks.
    /// </summary>
    public class ProfilerData
    {
        protected uint m_NumSamples;
        protected float m_CurTicks;
        protected float m_MinTicks;
        protected float m_MaxTicks;
        /// <summary>
        /// The two sums are unsigned 64-bit integers, unlike the float per-sample fields, so they
        /// hold whole ticks only.
        /// </summary>
        protected ulong m_SumTicks;
        protected ulong m_SumSqTicks;

        public uint NumSamples
        {
            get { return m_NumSamples; }
            set { m_NumSamples = value; }
        }

        public float CurTicks
        {
            get { return m_CurTicks; }
            set { m_CurTicks = value; }
        }

        public float MinTicks
        {
            get { return m_MinTicks; }
            set { m_MinTicks = value; }
        }

        public float MaxTicks
        {
            get { return m_MaxTicks; }
            set { m_MaxTicks = value; }
        }

        public ulong SumTicks
        {
            get { return m_SumTicks; }
            set { m_SumTicks = value; }
        }

        public ulong SumSqTicks
        {
            get { return m_SumSqTicks; }
            set { m_SumSqTicks = value; }
        }
    }
}
