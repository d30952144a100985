using System;
using System.Globalization;

namespace QuataTro.Automation
{
    /// <summary>
    /// A revision stamped as seconds since 1970-01-01 UTC.
    /// </summary>
    public class TimeType
    {
        protected int m_Seconds;

        public TimeType(int seconds)
        {
            m_Seconds = seconds;
        }

        /// <summary>
        /// The stamp as yyyy-MM-dd HH:mm:ss (UTC).
        /// </summary>
        public static explicit operator string(TimeType time)
        {
            DateTime utc = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(time.m_Seconds);
            return utc.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }
    }
}
