// Stand-in for the UPD protection device client (the maker's hardware key service).
// It always refuses: no device is present.
namespace QuataTro.UPDUtil
{
    /// <summary>
    /// Stand-in for the protection device client: no device is ever present.
    /// </summary>
    public static class UPDCSClient
    {
        /// <summary>
        /// Always false, with a non-zero status.
        /// </summary>
        public static bool UPDPresent(out int updStatus)
        {
            updStatus = -1;
            return false;
        }
    }
}
