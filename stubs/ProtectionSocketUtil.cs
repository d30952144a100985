// Stand-in for the check of the maker's intranet with privilege. It always refuses.
namespace QuataTro.Util
{
    /// <summary>
    /// Stand-in for the intranet privilege check: never on the intranet.
    /// </summary>
    public static class ProtectionSocketUtil
    {
        public static bool OnGEIntranetWithPrivilege
        {
            get { return false; }
        }
    }
}
