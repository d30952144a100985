/*
 * Builds the outgoing request that adds frames and tasks to a profiler list, plus an empty reply
 * object for it. The header size starts at the header plus the fixed body size and grows as each
 * task name is added, so names must go through AddTask before Write for the size to match the
 * body. Write emits the header, the three 16-bit settings, the task count, and each name through
 * WriteLpString. The StartFrame and NumFrames setters keep the frame range within MaxFrameNo.
 */
using System;
using System.Collections;
using QuataTro.Automation;
using QuataTro.Util;
using QuataTro.Util.Extensions;

namespace QuataTro.Sdi
{
    public class DamProfilerListAddSend : SdiMessage
    {
        public static SdiMsgType MsgType = SdiMsgType.DamProfilerListAdd;
        /// <summary>
        /// MinSize equals 2 + 2 + 2 + 4, which matches the three ushort settings and the int task
        /// count that Write emits.
        /// </summary>
        private static UInt32 MinSize = 10;         // size of message with no task names   
        private static UInt16 MaxFrameNo = 512;

        private UInt16 m_NumFrames;
        private UInt16 m_StartFrame;
        private ArrayList m_TaskNames;
        private UInt16 m_FrameRateMultiplier = 1;

        public DamProfilerListAddSend() : base(0, true)
        {
            Hdr.MsgType = MsgType;
            Hdr.MsgSize = SdiHeader.SizeOf + MinSize;             
            m_TaskNames = new ArrayList();
        }

        public UInt16 FrameRateMultiplier
        {
            get { return m_FrameRateMultiplier; }
            set { m_FrameRateMultiplier = value; }
        }
        public UInt16 StartFrame
        {
            get { return m_StartFrame; }
            // Valid start frames are 0 to 511; a value of 512 or more throws.
            set { if (value > MaxFrameNo - 1) { throw new GEException(CommonExceptionResources.OutOfRange); } 
                m_StartFrame = value; 
            }
        }

        public UInt16 NumFrames
        {
            get { return m_NumFrames; }
            set { 
                // Checked against the current StartFrame, so StartFrame must be set first. With
                // StartFrame 500, 12 frames pass (500 + 12 = 512) and 13 throw. Changing
                // StartFrame afterwards does not check this sum again.
                if (value + StartFrame > MaxFrameNo) { throw new GEException(CommonExceptionResources.OutOfRange); }
                m_NumFrames = value; 
            }
        }

        public int NumTasks
        {
            get { return m_TaskNames.Count; }            
        }
        
        public void AddTask(string taskName)
        {
            m_TaskNames.Add(taskName);
            // Adds the name's UTF-8 byte count plus LpStrLen to the header size; for example,
            // "abc" adds 3 + LpStrLen.
            Hdr.MsgSize += (UInt32)(System.Text.Encoding.UTF8.GetByteCount(taskName) + LpStrLen);
        }

        public string GetTaskName(int index)
        {
            if (index < 0 || index >= NumTasks)
                throw new GEException(CommonExceptionResources.OutOfRange);

            return (string)m_TaskNames[index];              
        }

        public string[] TaskNames
        {
            // Returns a new array on each call, so changing it does not touch the stored names.
            get { return (string[])m_TaskNames.ToArray(typeof(string)); }
        }

        #region SdiMessage

        public override void Write(IBinaryWriter writer, bool isRetry)
        {
            Hdr.Write(writer, isRetry);

            writer.Write(FrameRateMultiplier);
            writer.Write(NumFrames);
            writer.Write(StartFrame);
            writer.Write(NumTasks);

            // Names are written in the order they were added, matching the count written just
            // before.
            for (int i = 0; i < NumTasks; i++)
            {
                string taskName = GetTaskName(i);
                writer.WriteLpString(taskName);
            }
        }

        public override void Read(IBinaryReader reader)
        {
        }

        #endregion
    }


    /// <summary>
    /// The reply has no body; both Read and Write do nothing.
    /// </summary>
    public class DamProfilerListAddReply : SdiMessage
    {
        public static SdiMsgType MsgType = SdiMsgType.DamProfilerListAdd;
        public DamProfilerListAddReply(SdiHeader hdr) : base(hdr) { }
        #region SdiMessage

        public override void Write(IBinaryWriter writer, bool isRetry)
        {
        }

        public override void Read(IBinaryReader reader)
        {
        }

        #endregion
    }
}
