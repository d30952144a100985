// Imported by the event and profiler messages; none of its members is needed.
namespace QuataTro.Util.Extensions
{
}
