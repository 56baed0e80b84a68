/*
 * Export project details extend the shared details with extra text fields.
 * ProjectDetailsDataService fills only ProjectNumber and RevisionName among them.
 */
using Belridor.Gulliver.Infrastructure.Services.myProjects;

namespace Belridor.Gulliver.MyProjectsImportExport
{    
    public class MyProjectExportProjectDetailsDto : ProjectDetailsDto
    {
        public string ProjectNumber { get; set; }
        public string SpaceName { get; set; }
        public string PrimaryBelridorInfluencer { get; set; }
        public string EstimatedCloseDate { get; set; }
        public string UnitSystem { get; set; }
        public string RevisionName { get; set; }
    }
}
