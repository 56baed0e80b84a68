/*
 * An export line item: the inherited line item fields plus a UID and the request area it belongs
 * to.
 */
using Belridor.Gulliver.Infrastructure.Services.myProjects;

namespace Belridor.Gulliver.MyProjectsImportExport
{    
    public class MyProjectExportLineItemDto : LineItemDto
    {
        public string UID{ get; set; }
        public MyProjectExportRequestAreaDto Area { get; set; }
    }
}
