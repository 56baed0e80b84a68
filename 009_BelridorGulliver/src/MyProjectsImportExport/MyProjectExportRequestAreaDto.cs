/*
 * A request area that adds a UID and a single ChildArea. Nested areas are therefore expressed as a
 * chain of children.
 */
using Belridor.Gulliver.Infrastructure.Services.myProjects;

namespace Belridor.Gulliver.MyProjectsImportExport
{
    public class MyProjectExportRequestAreaDto : AreaDto
    {
        public string UID { get; set; }
        public MyProjectExportRequestAreaDto ChildArea { get; set; }
    }
}
