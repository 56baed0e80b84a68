/*
 * Singleton that talks to the cloud place and system cluster services during project upload.
 * SyncPlaceAsync either creates a place from the project's integration details, storing the
 * returned id and passcode on the project, or fetches the existing place with the stored access
 * code. GetAllPlaces walks every page of places, and UpdatePlaceDetails reads a place, overwrites
 * its name and location and writes it back. SyncSystemClusterFromCloud returns the first cluster
 * of a design option or, when asked, creates one, while the two certificate methods hand the
 * processor system's href to SystemEscalationService. Reset drops a created instance so the next
 * Instance access builds a new one.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.BelteVan.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.PlaceFirst;
using System.Threading;

namespace Belridor.Gulliver.QuantumResi.ProjectUploadToCloud
{
    /// <summary>
    /// Helper class for syncing the project to the cloud.
    /// </summary>
    [BelridorLogging]
    public class ProjectUploadToCloudHelper : IProjectUploadToCloudHelper
    {
        #region Singleton

        /// <summary>
        /// Not readonly so Reset can replace it; Lazy's default mode builds the helper once, on the
        /// first Instance access, even if several threads ask at the same time.
        /// </summary>
        private static Lazy<IProjectUploadToCloudHelper> lazyIntance = new(() => new ProjectUploadToCloudHelper());

        /// <summary>
        /// Instance
        /// </summary>
        public static IProjectUploadToCloudHelper Instance
        {
            get
            {
                return lazyIntance.Value;
            }
        }

        /// <summary>
        /// Protected.
        /// </summary>
        protected ProjectUploadToCloudHelper()
        {
        }
        #endregion

        #region Logging

        private static Microsoft.Extensions.Logging.ILogger<ProjectUploadToCloudHelper> Log => BelridorLogging<ProjectUploadToCloudHelper>.Log;

        #endregion

        #region LAP-Sync.

        #region Demo-2022

        /// <summary>
        /// Sync Place.
        /// </summary>
        public async Task<ShareableDto<PlaceDto>> SyncPlaceAsync(CancellationToken cancellationToken)
        {
            Project project = Project.Fetch();
            PlaceIntegrationDetails placeIntegrationDetails = project.PlaceIntegrationDetails;
            ShareableDto<PlaceDto> placeShareableDTO = null;

            //Create new place if it is not available.
            if (placeIntegrationDetails.PlaceId == null)
            {
                Log.LogInformation("Started creating Place.");

                IPlaceApiService apiService = TelsaTraContainer.GetPlaceApiService();
                // A null result leaves PlaceId null, so the fetch below is skipped as well and the
                // method returns null.
                placeShareableDTO = await apiService.CreateNewPlaceAsync(GetPlaceRequestDto(placeIntegrationDetails), cancellationToken);
                if (placeShareableDTO != null)
                {
                    placeIntegrationDetails.PlaceId = placeShareableDTO.Dto.Id;
                    // The passcode is stored on the project so later GetPlaceAsync calls can send
                    // it as the access code.
                    project.GetCloudSyncableObjectDetails().AccessCode = new ShareClaimCodeDTO { Passcode = placeShareableDTO.PassCode.Passcode };

                    Log.LogInformation("Place has been created with Id:{PlaceId}.", placeShareableDTO.Dto.Id);
                }
            }

            // True only when the place existed before this call: a place created just above
            // already has its DTO and is returned without a second request.
            if (placeIntegrationDetails.PlaceId != null && placeShareableDTO == null)
            {
                IPlaceApiService apiService = TelsaTraContainer.GetPlaceApiService();

                Guid placeId = placeIntegrationDetails.PlaceId.Value;
                // The ?. sends a null access code when the project has no cloud-syncable details.
                placeShareableDTO = await apiService.GetPlaceAsync(placeId, project.GetCloudSyncableObjectDetails()?.AccessCode, cancellationToken);
            }

            return placeShareableDTO;
        }

        /// <summary>
        /// Method supports paginated request, fetches all the places.
        /// </summary>
        public async Task<List<PlaceDto>> GetAllPlaces(CancellationToken cancellationToken)
        {
            List<PlaceDto> placeSummaryDTOs = new List<PlaceDto>();
            IPlaceApiService apiService = TelsaTraContainer.GetPlaceApiService();

            // Supports pagination, so repeat until ContinuationToken is empty
            string continuationToken = null;
            do
            {
                // The first request sends a null token and each response's token feeds the next.
                // Example: tokens "a", "b", then blank mean three requests, with items appended in
                // page order.
                PagedDTO<PlaceDto> pagedPlaceSummaryDTO = await apiService.GetPlacesWithPaginationAsync(continuationToken, cancellationToken);
                continuationToken = pagedPlaceSummaryDTO.ContinuationToken;
                placeSummaryDTOs.AddRange(pagedPlaceSummaryDTO.Items);
            } while (!String.IsNullOrWhiteSpace(continuationToken));

            return placeSummaryDTOs;
        }

        /// <summary>
        /// Update Place details meta data.
        /// </summary>
        public async Task UpdatePlaceDetails(Guid placeID, ShareClaimCodeDTO shareCode, ProjectInfo projectInfo, CancellationToken cancellationToken)
        {
            IPlaceApiService apiService = TelsaTraContainer.GetPlaceApiService();

            var shareableDto = await apiService.GetPlaceAsync(placeID, shareCode, cancellationToken);
            // The place name is taken from the root area name, not from the project name.
            shareableDto.Dto.Name = projectInfo.RootAreaName;

            // The location's child objects may be missing, so create them before they are updated.
            if (shareableDto.Dto.Location?.Address == null || shareableDto.Dto.Location?.Geometry?.Coordinate == null)
            {
                // If either the address or the coordinate is missing, the whole location is
                // replaced, so address fields not set below are lost even when only the coordinate
                // was absent.
                shareableDto.Dto.Location = new Location
                {
                    Address = new AddressDetails(),
                    Geometry = new GeometryDetails
                    {
                        Coordinate = new CoordinateDetails()
                    }
                };
            }
            shareableDto.Dto.Location.Address.City = projectInfo.CityName;
            shareableDto.Dto.Location.Address.State = projectInfo.StateName;
            shareableDto.Dto.Location.Address.Country = projectInfo.CountryName;
            shareableDto.Dto.Location.Geometry.Coordinate.Latitude = projectInfo.Latitiude.ToString();
            shareableDto.Dto.Location.Geometry.Coordinate.Longitude = projectInfo.Longitude.ToString();

            // The whole DTO read above is sent back, so fields not touched here keep their fetched
            // values.
            await apiService.UpdatePlaceAsync(shareableDto.Dto, cancellationToken);
        }

        /// <summary>
        /// Sync SystemCluster.
        /// </summary>
        ///<returns>SystemCluster</returns>
        public async Task<SystemClusterDTO> SyncSystemClusterFromCloud(Guid designOptionId, string clientSystemClusterId, bool createNew, CancellationToken cancellationToken)
        {
            ISystemClusterAPIService apiService = TelsaTraContainer.GetSystemClusterAPIService();
            List<SystemClusterDTO> systemClusterSummaryDTOs = await SystemClusterHelper.GetSystemCluster(designOptionId);

            SystemClusterDTO systemClusterSummaryDTO;

            // Creation needs both a null or empty list and createNew; with createNew false an
            // empty list yields null, and with several clusters only the first is returned.
            if ((systemClusterSummaryDTOs == null || systemClusterSummaryDTOs.Count == 0) && createNew)
            {
                Log.LogInformation("Started creating SystemCluster.");

                SystemClusterDTO systemClusterRequestDto = GetSystemClusterRequestDTO(clientSystemClusterId);
                systemClusterSummaryDTO = await apiService.CreateNewSystemClusterAsync(designOptionId, systemClusterRequestDto, cancellationToken);

                Log.LogInformation("SystemCluster has been created with Id:{SystemClusterId}", systemClusterSummaryDTO.Id);

                // Always use Project system name as the source of truth while syncing
                if (!String.IsNullOrEmpty(systemClusterRequestDto.Name))
                {
                    // The generated cluster name becomes the project's place-first system name; an
                    // empty name leaves the stored one unchanged.
                    Log.LogInformation("Place-first | Saving SystemCluster name: {SystemClusterName} to DB.", systemClusterRequestDto.Name);

                    Project.Fetch().PlaceFirstSystemName = systemClusterRequestDto.Name;
                }
            }
            else
            {
                systemClusterSummaryDTO = systemClusterSummaryDTOs?.FirstOrDefault();
            }

            return systemClusterSummaryDTO;
        }

        /// <summary>
        /// Sync system cluster certificate.
        /// </summary>
        public async Task SyncSystemClusterCertificate(ProcessorSystemModelView processorSystemMV, CancellationToken cancellationToken)
        {
            // The processor system's href identifies it to the escalation service; this helper
            // adds no logic beyond reading it.
            await SystemEscalationService.PerformSystemEscalation(processorSystemMV, processorSystemMV.ProcessorSystem.GetCloudSyncableObjectDetails().Href, cancellationToken);
        }

        /// <summary>
        /// Sync system cluster certificate via the ABPA flow.
        /// </summary>
        public async Task ABPAFlowSyncSystemClusterCertificate(ProcessorSystemModelView processorSystemMV, CancellationToken cancellationToken)
        {
            await SystemEscalationService.ABPAFlowPerformSystemEscalation(processorSystemMV, processorSystemMV.ProcessorSystem.GetCloudSyncableObjectDetails().Href, cancellationToken);
        }

        private static SystemClusterDTO GetSystemClusterRequestDTO(string clientSystemClusterId)
        {
            // Only the client id and a name from SystemClusterHelper are set; the same request's
            // name is later saved to the project.
            return new SystemClusterDTO
            {
                ClientSystemClusterId = clientSystemClusterId,
                Name = SystemClusterHelper.GetSystemClusterName()
            };
        }

        #endregion

        #endregion
        /// <summary>
        /// GetPlaceRequestDto.
        /// </summary>
        private static PlaceDto GetPlaceRequestDto(IBackupProjectDetails placeIntegrationDetails)
        {
            // Name and location metadata come from the integration details, the time zone from the
            // current project, and the GUI project id list holds a single entry.
            PlaceDto placeDto = new PlaceDto();
            placeDto.MetaData = new PlaceDtoMetaData
            {
                PlaceDtoLocationMetaData = new PlaceDtoLocationMetaData
                {
                    CountryName = placeIntegrationDetails.CountryName,
                    StateName = placeIntegrationDetails.StateName,
                    CityName = placeIntegrationDetails.CityName,
                },
                GUIProjectIds = new List<Guid>()
            };

            placeDto.Name = placeIntegrationDetails.ProjectName;
            placeDto.TimeZone = Project.Instance.TimeZone.TimeZoneString;
            placeDto.MetaData.GUIProjectIds.Add(placeIntegrationDetails.GUIProjectId);
            return placeDto;
        }

        internal static void Reset()
        {
            // An uncreated Lazy is replaced only once it holds a value; references already taken
            // from Instance keep pointing at the old helper.
            if (lazyIntance.IsValueCreated)
            {
                lazyIntance = new Lazy<IProjectUploadToCloudHelper>(() => new ProjectUploadToCloudHelper());
            }
        }
    }
}
