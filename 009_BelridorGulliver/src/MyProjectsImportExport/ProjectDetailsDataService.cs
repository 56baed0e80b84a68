/*
 * Builds the project-details payload for an export and writes the service's replies back onto the
 * current project's export details. GetProjectDetailsDto reads the passed project for name and
 * location. It reads the globally fetched project for the revision name and the current user for
 * the account fields. The two Update methods only change Project.Fetch().MyProjectDetails.
 */
using System;
using System.ComponentModel;
using Autofac;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Services.myProjects;
using Belridor.Gulliver.MyProjectsImport.MyProjectsFetcher.DTO;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.MyProjectsImportExport
{
    public class ProjectDetailsDataService : IProjectDetailsDataService
    {
        /// <summary>
        /// Sent unchanged with every export, whatever the project's own description or state.
        /// </summary>
        public const string ProjectDefaultDescription = "Sent from Residential System";
        public const string ProjectDefaultStatus = "Design";

        public MyProjectExportProjectDetailsDto GetProjectDetailsDto(Project project, string existingProjectNumber)
        {
            var projectDetailsDto = new MyProjectExportProjectDetailsDto();
            projectDetailsDto.Name = project.ExportedMyProjectName;
            // A null, empty or whitespace-only exported name is replaced by the product type's
            // project message.
            if (string.IsNullOrWhiteSpace(projectDetailsDto.Name))
            {
                projectDetailsDto.Name = GulliverConfiguration.Instance.ProductType.GetProjectMessage();
            }
            // Without an existing project number, both the display id and the project number stay
            // unset.
            if (!string.IsNullOrWhiteSpace(existingProjectNumber))
            {
                projectDetailsDto.ProjectDisplayId = existingProjectNumber;
                projectDetailsDto.ProjectNumber = existingProjectNumber;
            }
            projectDetailsDto.Description = ProjectDefaultDescription;
            projectDetailsDto.ProjectStatus = ProjectDefaultStatus;
            // Taken from the globally fetched project, not from the project argument.
            projectDetailsDto.RevisionName = Project.Fetch().MyProjectDetails.RevisionName;

            // With no current user, the user id and both account fields stay unset. With a user
            // but no accounts, only the username is sent.
            var user = UserManager.Instance.GetCurrentUser();
            if (user != null)
            {
                projectDetailsDto.AssignedToUserMyBelridorId = user.Username;
                if (user.Accounts != null)
                {
                    projectDetailsDto.ShipToNumber = user.Accounts.ShipToNumber;
                    projectDetailsDto.BelridorSellingCompany = user.Accounts.BelridorSellingCompany;
                }
            }

            projectDetailsDto.Location = GetLocationInfo(project);
            return projectDetailsDto;
        }

        public void UpdateMyProjectRequestDetails(string requestId)
        {
            // Stores the request id on the globally fetched project without marking it for saving.
            Project.Fetch().MyProjectDetails.MyProjectRequestId = requestId;
        }

        public void UpdateMyProjectDetails(SolutionOptionDto solutionOptionDto, string projectDisplayId)
        {
            // A null solution option leaves the project details untouched.
            if (solutionOptionDto != null)
            {
                MyProjectDetails myProjectDetails = Project.Fetch().MyProjectDetails;
                if (solutionOptionDto.ParentUid != null)
                {
                    // new Guid throws FormatException when the uid string is not in a GUID format.
                    myProjectDetails.MyProjectUid = new Guid(solutionOptionDto.ParentUid);
                }
                if (solutionOptionDto.UID != null)
                {
                    myProjectDetails.SolutionOptionGuid = new Guid(solutionOptionDto.UID);
                }
                // For example, name "Option A" and number 2 give "Option A 2".
                myProjectDetails.RevisionName = $"{solutionOptionDto.Name} {solutionOptionDto.Number}";
                myProjectDetails.MyProjectDisplayId = projectDisplayId;
                // Both timestamps get the same string, formatted by DateTime.ToString with the
                // current culture.
                myProjectDetails.MyProjectsModifiedAtTimeStamp = myProjectDetails.ExportTimeStamp = DateTime.UtcNow.ToString();
                myProjectDetails.MyProjectsOperationType = MyProjectsOperationType.Export;
                myProjectDetails.NeedSave = true;
            }
        }


        private LocationDto GetLocationInfo(Project project)
        {
            // Needs LocationCityInfo and its state info to be non-null, since both are
            // dereferenced.
            return new LocationDto()
            {
                City = project.SelectedCityName,
                StateCode = project.LocationCityInfo.LocationStateInfo.ISOName,
                CountryCode = project.CountryISOName
            };
        }
    }
}
