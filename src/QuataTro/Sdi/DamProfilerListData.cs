/*
 * Parses the profiler list data message: a version, a timestamp, an invalid-list byte, then one
 * statistics record per frame followed by one per task. Read takes the frame and task counts from
 * the constructor rather than from the stream, so they must match what the sender used. The same
 * counts also set the header size. Results collect in a ProfilerListData object exposed through
 * Data.
 */
using System;
using QuataTro.Automation;
using QuataTro.Util;
using QuataTro.Util.Extensions;

namespace QuataTro.Sdi
{
    public class DamProfilerListData : SdiMessage
    {
        public static SdiMsgType MsgType = SdiMsgType.DamProfilerListData;
        public static UInt32 MinSize = 12;     // size of message with all fixed size data 
        /// <summary>
        /// Works out to 4 + 3 * 4 + 2 * 8 = 32 bytes per record, matching the six fields that
        /// ReadProfilerData reads.
        /// </summary>
        public static UInt32 ProfilerDataSize = sizeof(UInt32) + 3 * sizeof(float) + 2 * sizeof(UInt64);
 
        ProfilerListData m_ListData = new ProfilerListData();

        UInt32 m_NumTasks;
        UInt16 m_NumFrames;

        public DamProfilerListData(UInt32 numTasks, UInt16 numFrames) : base(0, true)
        {            
            m_NumFrames = numFrames;
            m_NumTasks = numTasks;

            Hdr.MsgType = MsgType;
            // With 3 frames and 2 tasks, the size is SdiHeader.SizeOf + 12 + 5 * 32 =
            // SdiHeader.SizeOf + 172.
            Hdr.MsgSize =  SdiHeader.SizeOf + MinSize + (numFrames + numTasks) * ProfilerDataSize;           
        }

        #region SdiMessage

        public override void Write(IBinaryWriter writer, bool isRetry)
        {
        }

        public override void Read(IBinaryReader reader)
        {
            m_ListData.MsgVersion = reader.ReadUInt16();

            // The timestamp arrives as raw bytes and is copied into the existing Time object.
            byte[] timeValue = reader.ReadByteArray(TimeSpec.NumBytes);
            m_ListData.Time.CopyFrom(timeValue, 0);

            m_ListData.InvalidList = reader.ReadByte();

            for (int i = 0; i < m_NumFrames; i++)
            {
                ProfilerData data = new ProfilerData();
                ReadProfilerData(data, reader);
                m_ListData.FrameData.Add(data);
            }

            // Task records follow all frame records, so this loop must run after the frame loop.
            for (int i = 0; i < m_NumTasks; i++) {
                ProfilerData data = new ProfilerData();
                ReadProfilerData(data, reader);
                m_ListData.TaskData.Add(data);
            }
        }
        #endregion

        #region Public Members

        public ProfilerListData Data
        {
            get { return m_ListData; }
        }

        #endregion

        #region Private Members

        /// <summary>
        /// The field order here must match the wire layout of one record. It fills the passed
        /// object in place rather than creating a new one.
        /// </summary>
        private void ReadProfilerData(ProfilerData data, IBinaryReader reader)
        {
            
            data.NumSamples = reader.ReadUInt32();
            data.CurTicks = reader.ReadSingle();
            data.MinTicks = reader.ReadSingle();
            data.MaxTicks = reader.ReadSingle();
            data.SumTicks = reader.ReadUInt64();
            data.SumSqTicks = reader.ReadUInt64();
        }

        #endregion
    }
}
