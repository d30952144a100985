// Imported by AcfgUtils/Messages/PackInfo.cs; none of its members is needed.
namespace QuataTro.Log
{
}
