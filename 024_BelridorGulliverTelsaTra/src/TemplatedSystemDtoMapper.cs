/*
 * Maps TemplatedSystemDTO onto tblTemplatedSystem. Both artifact reference properties are marked
 * ignored before AutoMap runs, so they are not stored as columns.
 */
using DapperExtensions.Mapper;

namespace Belridor.Gulliver.TelsaTra
{
    public class TemplatedSystemDtoMapper : ClassMapper<TemplatedSystemDTO>
    {
        public TemplatedSystemDtoMapper()
        {
            Table("tblTemplatedSystem");
            Map(x => x.ProjectDatabaseArtifactReference).Ignore();
            Map(x => x.SystemProgrammingArtifactReference).Ignore();
            AutoMap();
        }
    }
}
