/*
 * Routes library trace text through System.Diagnostics.Trace, with one switch that callers can
 * query to decide whether to write warnings or errors.
 */
using System.Diagnostics;

namespace QuataTro.Util
{
    /// <summary>
    /// Trace output of the library, filtered by one trace switch.
    /// </summary>
    public static class GeTrace
    {
        /// <summary>
        /// The switch starts at Warning, so TraceWarning and TraceError are true unless
        /// configuration for the switch named QuataTro changes its level.
        /// </summary>
        private static TraceSwitch m_Switch = new TraceSwitch("QuataTro", "QuataTro trace level", "Warning");

        public static bool TraceWarning
        {
            get { return m_Switch.TraceWarning; }
        }

        public static bool TraceError
        {
            get { return m_Switch.TraceError; }
        }

        public static void WriteLine(string message)
        {
            Trace.WriteLine(message);
        }

        public static void WriteLineIf(bool condition, string message)
        {
            Trace.WriteLineIf(condition, message);
        }
    }
}
