/*
 * Maps TemplateArtifactVersionResponseDto onto tblTemplateArtifactVersion, with every property
 * except VersionHref matched to a column.
 */
using DapperExtensions.Mapper;

namespace Belridor.Gulliver.TelsaTra.DtoMapper;

public class TemplateArtifactVersionResponseDtoMapper : ClassMapper<TemplateArtifactVersionResponseDto>
{
    public TemplateArtifactVersionResponseDtoMapper()
    {
        Table("tblTemplateArtifactVersion");
        // The ignore must come before AutoMap, or AutoMap would map VersionHref to a column of the
        // same name.
        Map(f => f.VersionHref).Ignore();
        AutoMap();
    }
}
