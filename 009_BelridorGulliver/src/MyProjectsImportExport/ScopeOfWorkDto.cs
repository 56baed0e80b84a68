/*
 * The top-level export request body: project details plus the flat list of line items from all
 * leaf areas.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.Services.myProjects;

namespace Belridor.Gulliver.MyProjectsImportExport
{
    public class ScopeOfWorkDto
    {
        public MyProjectExportProjectDetailsDto ProjectDetails { get; set; }
        public List<MyProjectExportLineItemDto> LineItems { get; set; }
    }
}
