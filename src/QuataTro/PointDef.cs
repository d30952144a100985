// Imported by GetHistorianDataSourcesRply.cs; none of its members is needed.
namespace QuataTro.PointDef
{
}
