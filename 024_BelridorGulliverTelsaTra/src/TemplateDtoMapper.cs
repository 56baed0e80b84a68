/*
 * Maps TemplateResponseDto onto tblTemplate, ignoring ProjectDatabaseArtifact so that AutoMap
 * stores only the remaining properties as columns.
 */
using DapperExtensions.Mapper;

namespace Belridor.Gulliver.TelsaTra
{
    public class TemplateDtoMapper : ClassMapper<TemplateResponseDto>
    {
        public TemplateDtoMapper()
        {
            Table("tblTemplate");
            Map(x => x.ProjectDatabaseArtifact).Ignore();
            AutoMap();
        }
    }
}
