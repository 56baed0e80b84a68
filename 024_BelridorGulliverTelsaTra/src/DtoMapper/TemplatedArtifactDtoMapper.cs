/*
 * Maps TemplatedArtifactDto onto table tblArtifact, matching properties to columns by name.
 */
using DapperExtensions.Mapper;

namespace Belridor.Gulliver.TelsaTra.DtoMapper;

internal class TemplatedArtifactDtoMapper : ClassMapper<TemplatedArtifactDto>
{
    public TemplatedArtifactDtoMapper()
    {
        Table("tblArtifact");
        AutoMap();
    }
}
