using System.IO;

namespace QuataTro.Util
{
    /// <summary>
    /// File helpers.
    /// </summary>
    public static class FileUtils
    {
        /// <summary>
        /// Creates a new empty temporary file and returns its path.
        /// </summary>
        public static string GetTempFileName()
        {
            return Path.GetTempFileName();
        }
    }
}
