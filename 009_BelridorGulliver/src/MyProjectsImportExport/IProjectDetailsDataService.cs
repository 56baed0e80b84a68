/*
 * Builds a project's export details DTO from an existing project number, and records back a
 * submission request ID and returned solution option details with a display ID.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.MyProjectsImport.MyProjectsFetcher.DTO;

namespace Belridor.Gulliver.MyProjectsImportExport
{
    public interface IProjectDetailsDataService
    {
        MyProjectExportProjectDetailsDto GetProjectDetailsDto(Project project, string existingProjectNumber);
        void UpdateMyProjectRequestDetails(string requestId);
        void UpdateMyProjectDetails(SolutionOptionDto solutionOptionDto, string projectDisplayId);
    }
}
