/*
 * Holds fixed exception texts; in the file read and write ones, {0} takes the file.
 */
namespace QuataTro.Util
{
    /// <summary>
    /// Messages of the common exceptions.
    /// </summary>
    public static class CommonExceptionResources
    {
        public static readonly string FileReadError = "Cannot read the file {0}.";
        public static readonly string FileWriteError = "Cannot write the file {0}.";
        public static readonly string OutOfRange = "The value is out of range.";
    }
}
