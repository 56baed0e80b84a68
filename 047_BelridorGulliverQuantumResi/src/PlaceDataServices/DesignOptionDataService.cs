/*
 * Builds the design option DTO that describes the current project for the cloud quote, and later
 * records the id the cloud assigns to it. CreateDesignOptionDtoAsync first syncs the place if the
 * project has no place id yet. It then builds the DTO on a worker thread: header fields from the
 * project's integration details, the running assembly version and the serialized filters, followed
 * by an area tree built from the root area with the filters applied.
 * UpdateDomainObjectAndDtoMapping is the second step, run with the returned DTO, and it copies the
 * ids back onto the project and its first area.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Container;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.Infrastructure.Container;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.ProjectUploadToCloud;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System.Reflection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.QuantumResi.PlaceDataServices
{
    [BelridorLogging]
    public class DesignOptionDataService : IDesignOptionDataService
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        public async Task<DesignOptionDto> CreateDesignOptionDtoAsync(CancellationToken cancellationToken, string designOptionDescription = "", DesignOptionQuoteFilters filterDtos = null)
        {
            try
            {
                // Without a place id, the Place and Project fields below would both fall back to
                // Guid.Empty. They still do if the sync leaves PlaceId unset.
                if (!Project.Fetch().PlaceIntegrationDetails.PlaceId.HasValue)
                {
                    // Sync place before creating option just incase place create promotion has failed.
                    await ProjectUploadToCloudHelper.Instance.SyncPlaceAsync(cancellationToken);
                }

                // The token is passed to Task.Run, so it only stops the build if cancellation
                // happens before the work starts. A build that is already running ignores it.
                var designOptionDto = await Task.Run(() => { return StartCreatingDesignOptionDto(designOptionDescription, filterDtos); }, cancellationToken);
                return designOptionDto;
            }
            catch (Exception e)
            {
                // The exception is logged here and then rethrown unchanged, so callers still see
                // the failure with its original stack trace.
                Log.LogError(e, "Exception occurred while creating design option dto.");
                throw;
            }
        }

        public void UpdateDomainObjectAndDtoMapping(DesignOptionDto designOptionDto)
        {
            // The cloud-assigned id is stored on the project so that later calls can refer to this
            // design option.
            Project.Fetch().PlaceIntegrationDetails.DesignOptionId = designOptionDto.Id;
            // Only the first area of the first tree is passed on for mapping, which assumes that
            // area has an id mapping the area service can store. If that tree has no areas, only
            // the option id is recorded.
            if (designOptionDto.DesignAreaTrees[0].DesignAreas != null && designOptionDto.DesignAreaTrees[0].DesignAreas.Any())
            {
                var areaDataService = PlaceDataServicesContainer.GetAreaDataService();
                areaDataService.UpdateDomainObjectAndDtoMapping(designOptionDto.DesignAreaTrees[0].DesignAreas[0]);
            }
        }

        private DesignOptionDto StartCreatingDesignOptionDto(string designOptionDescription, DesignOptionQuoteFilters filterDtos)
        {
            var designOption = CreateDesignOptionComponent(designOptionDescription, filterDtos);
            var tree = new DesignAreaTreeDto();
            designOption.DesignAreaTrees = new List<DesignAreaTreeDto>() { tree };
            // The shared package calculator is cleared before any area DTOs are created, so those
            // DTOs are built from an emptied calculator rather than from totals left by an earlier
            // build.
            UnifiedBomQuoteLogicContainer.Instance.GetPackageCalculator().ClearAll();
            var areaDataService = PlaceDataServicesContainer.GetAreaDataService();
            var rootArea = Belridor.Gulliver.DomainObjects.Project.Fetch().GetRootArea();
            tree.DesignAreas = new List<DesignAreaDto>();
            // The filters are handed to the area service along with the root area, so floors and
            // sheets the user excluded are left out here.
            var designAreaChildList = areaDataService.CreateAreaDtos(rootArea, filterDtos);
			// If the service returns nothing, DesignAreas stays an empty list rather than null,
			// which the Any() check in UpdateDomainObjectAndDtoMapping relies on.
			if (designAreaChildList.Any())
			{
				tree.DesignAreas.AddRange(designAreaChildList);
			}

			return designOption;
        }

        private DesignOptionDto CreateDesignOptionComponent(string designOptionDescription, DesignOptionQuoteFilters filterDtos)
        {
            var project = DomainObjects.Project.Fetch();
            var integrationComponent = project.PlaceIntegrationDetails;
            var currentVersion = Assembly.GetExecutingAssembly().GetName().Version;
            // If the version is missing, new Version() gives 0.0 for Major and Minor and -1 for
            // Build and Revision, and those values are what gets sent.
            if (currentVersion == null)
            {
                Log.LogInformation("Design option data service: Error fetching assembly version number");
                currentVersion = new Version();
            }
            var designOption = new DesignOptionDto()
            {
                MetaData = new DtoMetaData() { GUIProjectId = integrationComponent.GUIProjectId },
                Place = integrationComponent.PlaceId ?? Guid.Empty,
                Description = designOptionDescription,
                ScopeOfWork = integrationComponent.GUIProjectId,       //Quanta can have multiple design options, mapping every design option to scope of work i.e. project
                Project = integrationComponent.PlaceId ?? Guid.Empty,
                Name = ProjectModelView.GetInstance.CurrentFileName,
                OpportunityId = project.ProjectQuotationDetails.OpportunityId,
                ApplicationReferences = new List<ApplicationReferenceDto>() {new ApplicationReferenceDto()
                {
                    ApplicationKey = GulliverConfiguration.Instance.ProductTypeAsString,
                    ApplicationMajorVersion = currentVersion.Major,
                    ApplicationMinorVersion = currentVersion.Minor,
                    ApplicationBuildVersion = currentVersion.Build,
                    ApplicationRevisionVersion = currentVersion.Revision
                } },
                FilterDefinition = filterDtos != null ? JsonConvert.SerializeObject(filterDtos) : string.Empty
            };
            return designOption;
        }
    }
}
