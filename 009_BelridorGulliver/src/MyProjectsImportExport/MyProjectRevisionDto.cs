/*
 * One revision in the service's project response, identified by id, number, uid and solution
 * option. It also lists the areas returned for that revision.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.Services.myProjects;

namespace Belridor.Gulliver.MyProjectsImportExport
{
    public class MyProjectRevisionDto
    {
        public uint RevisionID { get; set; }
        public string Name { get; set; }
        public int RevisionNumber { get; set; }
        public int SolutionOptionId { get; set; }
        public string Uid { get; set; }
        public List<MyProjectExportResponseAreaDto> Areas { get; set; }
    }
}
