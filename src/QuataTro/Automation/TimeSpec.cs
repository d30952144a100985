using System;

namespace QuataTro.Automation
{
    /// <summary>
    /// A time as seconds since 1970-01-01 UTC and nanoseconds; 8 bytes on the wire.
    /// </summary>
    public class TimeSpec
    {
        public const int NumBytes = 8;

        private static readonly DateTime m_Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        protected uint m_Seconds;
        protected int m_Nanoseconds;

        public TimeSpec()
        {
        }

        public TimeSpec(uint seconds, int nanoseconds)
        {
            m_Seconds = seconds;
            m_Nanoseconds = nanoseconds;
        }

        /// <summary>
        /// A Local time is turned to UTC; any other is taken as UTC.
        /// </summary>
        public TimeSpec(DateTime time)
        {
            if (time.Kind == DateTimeKind.Local)
            {
                time = time.ToUniversalTime();
            }
            long ticks = time.Ticks - m_Epoch.Ticks;
            m_Seconds = (uint)(ticks / TimeSpan.TicksPerSecond);
            m_Nanoseconds = (int)(ticks % TimeSpan.TicksPerSecond) * 100;
        }

        public uint Seconds
        {
            get { return m_Seconds; }
            set { m_Seconds = value; }
        }

        public int Nanoseconds
        {
            get { return m_Nanoseconds; }
            set { m_Nanoseconds = value; }
        }

        public DateTime ToUTCDateTime()
        {
            return m_Epoch.AddTicks(m_Seconds * TimeSpan.TicksPerSecond + m_Nanoseconds / 100);
        }

        /// <summary>
        /// Reads the seconds and the nanoseconds from 8 bytes at offset.
        /// </summary>
        public void CopyFrom(byte[] bytes, int offset)
        {
            m_Seconds = BitConverter.ToUInt32(bytes, offset);
            m_Nanoseconds = BitConverter.ToInt32(bytes, offset + 4);
        }

        /// <summary>
        /// Writes the seconds and the nanoseconds to 8 bytes at offset.
        /// </summary>
        public void CopyTo(byte[] bytes, int offset)
        {
            BitConverter.GetBytes(m_Seconds).CopyTo(bytes, offset);
            BitConverter.GetBytes(m_Nanoseconds).CopyTo(bytes, offset + 4);
        }
    }
}
