/*
 * Moves system programming files between the tool and cloud storage. Upload finds or creates the
 * place's SYSTEM_PROGRAMMING artifact, or for a templated system creates a new artifact version,
 * pushes the file to the returned storage reference, then asks the deploy service to prepare a
 * deployment database for the processor system using the artifact or version href. Download looks
 * up the processor's cached MQTT thing name, asks the deploy service for a download reference and
 * saves the file locally. The private constructor fetches every cloud service once from the
 * integration containers and holds them in settable properties that all calls share.
 */
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.BelteVan.Utilities;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
 
namespace Belridor.Gulliver.ModelViews
{
	[BelridorLogging]
	public class CloudFileTransferHelper : Singleton<CloudFileTransferHelper>
	{
		/// <summary>
		/// This is 120000 ms, that is two minutes, and it is passed as the upload timeout for
		/// templated-system artifact versions only.
		/// </summary>
		internal const int uploadTimeoutInMilliseconds = 120000;
		private static ILogger<CloudFileTransferHelper> Log => BelridorLogging<CloudFileTransferHelper>.Log;
		internal IArtifactApiService ArtifactApiService { get; set; }
		internal ISystemDeployApiService SystemDeployAPIService { get; set; }
		internal IFileDownloadService FileDownloadService { get; set; }
		internal IFileUploadService FileUploadService { get; set; }

		internal ISystemClusterAPIService SystemClusterAPIService { get; set; }
		internal ITemplatedSystemApiService TemplatedSystemApiService { get; set; }
		internal ITemplatedArtifactVersionApiService TemplatedArtifactVersionAPIService { get; set; }

		private CloudFileTransferHelper()
		{
			ArtifactApiService = TelsaTraContainer.GetArtifactApiService();
			SystemDeployAPIService = TelsaTraContainer.GetSystemDeployAPIService();
			FileDownloadService = CommonServicesContainer.GetFileDownloadService();
			FileUploadService = CommonServicesContainer.GetFileUploadService();
			SystemClusterAPIService = TelsaTraContainer.GetSystemClusterAPIService();
			TemplatedSystemApiService = TelsaTraContainer.GetTemplatedSystemApiService();
			TemplatedArtifactVersionAPIService = TelsaTraContainer.GetTemplatedArtifactVersionAPIService();
		}

		/// <summary>
		/// Returns null when no artifact href is obtained or when any step throws; exceptions are
		/// logged rather than rethrown. A non-empty templatedSystemId selects the templated path,
		/// otherwise the place-level artifact is used.
		/// </summary>
		public async Task<PrepareDeploymentDatabaseResponseDto> Upload(uint systemId, string path, Guid templatedSystemId)
		{
			PrepareDeploymentDatabaseResponseDto databaseDeploymentDetailsDto = null;
			try
			{
				string transferArtifactBlobStorageReference = null;
				string artifactOrVersionHref;
				if (templatedSystemId != Guid.Empty)
				{
					// Awaits the templated upload and takes its href only when the upload is confirmed;
					// a templated system that cannot be fetched yields a null href and so no deployment preparation.
					var templatedResult = await GetTransferArtifactHrefForTemplatedSystemAndUpload(templatedSystemId, path);
					artifactOrVersionHref = templatedResult.Item2 ? templatedResult.Item1 : null;
				}
				else
				{
					var transferArtifactDto = await GetTransferArtifact();
					transferArtifactBlobStorageReference = transferArtifactDto?.ArtifactBlobReference;
					artifactOrVersionHref = transferArtifactDto?.Href;
					// Without a blob reference no upload happens, but a non-null href still goes
					// on to deployment preparation.
					if (!string.IsNullOrEmpty(transferArtifactBlobStorageReference))
					{
						Log.LogInformation("System programming artifact upload started");
						await FileUploadService.UploadFileAsync(transferArtifactBlobStorageReference, path, CancellationToken.None);
						Log.LogInformation("System programming artifact upload finished");
					}
				}

				Log.LogInformation("Artifact href recevied {ArtifactHref}", artifactOrVersionHref);
				if (artifactOrVersionHref != null)
				{
					var databaseDeploymentDetail = new PrepareDeploymentDatabaseRequestDto
					{
						ArtifactHref = artifactOrVersionHref
					};

					Log.LogInformation("Prepare deployment database for proc, artifact href: {ArtifactHref}", artifactOrVersionHref);
					// The deploy call is keyed by the cloud object id of the processor system
					// fetched by systemId.
					databaseDeploymentDetailsDto = await SystemDeployAPIService.PrepareDeploymentDatabaseAsync(ProcessorSystem.Fetch(systemId).GetCloudSyncableObjectDetails().CloudObjectId.ToString(), databaseDeploymentDetail, CancellationToken.None);
					Log.LogInformation("Finish deployment database for proc, artifact href: {ArtifactHref}", artifactOrVersionHref);
				}
			}
			catch (Exception ex)
			{
				Log.LogError(ex, "Exception while uploading SQLite file to artifact bucket for system: {SystemId}", systemId);
			}

			return databaseDeploymentDetailsDto;
		}

		/// <summary>
		/// Returns true only after the file has been written to filePath; missing cached MQTT
		/// parameters, a missing download reference or any exception give false.
		/// </summary>
		public async Task<bool> Download(uint processorId, string filePath)
		{
			bool isDownloaded = false;
			try
			{
				var mqttConnectionParameters = Singleton<MqttConnectionParametersCacheManager>.Instance.GetMQTTConnectionParameters(processorId);
				if (mqttConnectionParameters != null)
				{
					var dto = await SystemDeployAPIService.GetFileDownloadUrlAsync(mqttConnectionParameters.ThingName, CancellationToken.None);

					if (dto != null && !string.IsNullOrEmpty(dto.DownloadBlobReference))
					{
						await FileDownloadService.DownloadFileAsync(dto.DownloadBlobReference, filePath, CancellationToken.None);
						isDownloaded = true;
					}
				}
			}
			catch (Exception ex)
			{
				Log.LogError(ex, "Error while downloading file from cloud for Processor ID: {ProcessorId}", processorId);
			}

			return isDownloaded;
		}

		/// <summary>
		/// Reuses the place's first SYSTEM_PROGRAMMING artifact by updating it and creates one only
		/// when none exists; the update or create response supplies the blob reference and href
		/// that Upload needs.
		/// </summary>
		private async Task<ArtifactDto> GetTransferArtifact()
		{
			ArtifactDto artifactResponseDto = null;
			// This throws if the project has no place id, and Upload's catch turns that into a
			// null result.
			Guid placeId = ProjectModelView.Project.PlaceIntegrationDetails.PlaceId.Value;

			var transferArtifactDto = (await ArtifactApiService.GetAllArtifactsOfPlace(placeId, CancellationToken.None)).FirstOrDefault(artifact => artifact.ArtifactType == ArtifactType.SYSTEM_PROGRAMMING.ToString());
			if (transferArtifactDto != null)
			{
				artifactResponseDto = await ArtifactApiService.UpdateArtifactAsync(transferArtifactDto, CancellationToken.None);
			}
			else
			{
				var artifactRequestDto = new ArtifactDto
				{
					PlaceId = placeId,
					ArtifactType = ArtifactType.SYSTEM_PROGRAMMING.ToString()
				};
				// The Papa product type creates the artifact directly under the place; other
				// product types attach it to a system cluster of the project's design option.
				if (GulliverConfiguration.Instance.ProductType == ProductType.Papa)
				{
					artifactResponseDto = await ArtifactApiService.CreateNewArtifactAsync(artifactRequestDto, CancellationToken.None);
				}
				else
				{
					var placeIntegrationDetails = ProjectModelView.Project.PlaceIntegrationDetails;

					// A null design option skips the lookup and is treated like an empty result.
					var systemClusters = (placeIntegrationDetails.DesignOptionId == null) ? null : await SystemClusterHelper.GetSystemCluster(placeIntegrationDetails.DesignOptionId.Value);
					if (systemClusters == null || systemClusters.Count == 0)
					{
						Log.LogInformation("Started creating new SystemCluster.");

						var project = Project.Fetch();
						var projectPlaceIntegrationDetails = project.PlaceIntegrationDetails;
						// The new cluster takes its client id from the project's first processor
						// system, and First throws if the project has none.
						var processorSystem = project.AllProcessorSystems.First();

						var systemClusterRequestDTO = new SystemClusterDTO
						{
							ClientSystemClusterId = processorSystem.ClientSystemId,
							Name = Belridor.Gulliver.BelteVan.Utilities.SystemClusterHelper.GetSystemClusterName(),
						};

						systemClusters = new List<SystemClusterDTO>
						{
							await SystemClusterAPIService.CreateNewSystemClusterAsync (projectPlaceIntegrationDetails.DesignOptionId.Value, systemClusterRequestDTO, CancellationToken.None)
						};
						// The generated cluster name is stored on the project as its place-first
						// system name.
						if (!string.IsNullOrEmpty(systemClusterRequestDTO.Name))
						{
							Log.LogInformation("Place-first | Saving System cluster name to DB {SystemClusterName}", systemClusterRequestDTO.Name);
							project.PlaceFirstSystemName = systemClusterRequestDTO.Name;
						}
						Log.LogInformation("SystemCluster has been created with Id:{SystemClusterId}", systemClusters.First().Id);
					}

					// The first cluster, whether found or newly created, owns the artifact.
					artifactResponseDto = await ArtifactApiService.CreateNewArtifactUsingSystemClusterAsync(artifactRequestDto, placeIntegrationDetails.DesignOptionId.Value, systemClusters.First().Id.Value, CancellationToken.None);
				}
			}

			return artifactResponseDto;
		}

		/// <summary>
		/// Returns the new version href together with the result of IsVersionUploaded, or (null,
		/// false) when the templated system cannot be fetched.
		/// </summary>
		public async Task<(string, bool)> GetTransferArtifactHrefForTemplatedSystemAndUpload(Guid templatedSystemId, string path)
		{
			TemplatedSystemDTO templatedSystem = await GetTemplatedSystemFromCloud(templatedSystemId);
			if (templatedSystem == null)
			{
				return (null, false);
			}
			Guid placeId = templatedSystem.PlaceId;
			// The new version is created under the templated system's existing system programming
			// artifact and is tagged with its template id.
			Guid systemProgrammingArtifactReferenceId = templatedSystem.SystemProgrammingArtifactReference.Id;
			var createTemplateArtifactVersionRequestDTO = new TemplatedSystemSystemProgrammingDatabaseArtifactVersionRequestDTO()
			{
				TemplateId = templatedSystem.TemplateId
			};

			Log.LogInformation("myRoomXC | Preparing data for creating new version of system programming artifact, Place id: {PlaceId}, system programming artifact id: {ArtifactId} and template id: {TemplateId}", placeId, systemProgrammingArtifactReferenceId, templatedSystem.TemplateId);
			CreateTemplateArtifactVersionResponseDto createTemplateArtifactVersionResponseDto = await TemplatedArtifactVersionAPIService.CreateTemplatedSystemProgrammingArtifactVersionAsync(placeId, templatedSystemId, systemProgrammingArtifactReferenceId, createTemplateArtifactVersionRequestDTO, CancellationToken.None);

			Log.LogInformation("myRoomXC | New version of system programming artifact created");
			string uploadPreSignedURL = createTemplateArtifactVersionResponseDto.FileUploadDetails?.PreSignedURL;

			Log.LogInformation("myRoomXC | System programming artifact upload started");
			// The upload goes to the pre-signed URL with the headers that the version response
			// supplies, bounded by uploadTimeoutInMilliseconds.
			await FileUploadService.UploadFileAsync(uploadPreSignedURL, createTemplateArtifactVersionResponseDto.FileUploadDetails?.Headers, path, CancellationToken.None, uploadTimeoutInMilliseconds);
			Log.LogInformation("myRoomXC | System programming artifact upload finished");

			bool uploaded = await TemplatedArtifactVersionAPIService.IsVersionUploaded(createTemplateArtifactVersionResponseDto.VersionHref, 10);
			return (createTemplateArtifactVersionResponseDto.VersionHref, uploaded);
		}

		/// <summary>
		/// Only a NOT_FOUND service failure is caught: it is logged, the user is shown the
		/// localised inactive-or-deleted message, and null is returned. Other exceptions propagate
		/// to the caller.
		/// </summary>
		private async Task<TemplatedSystemDTO> GetTemplatedSystemFromCloud(Guid templatedSystemId)
		{
			TemplatedSystemDTO templatedSystemDTO = null;
			try
			{
				templatedSystemDTO = await TemplatedSystemApiService.GetTemplatedSystemAsync(templatedSystemId, CancellationToken.None);
			}
			catch (ServiceRequestFailureException ex) when (ex.FailureType == ServiceRequestFailureType.ResourceNotFound)
			{
				Log.LogError(ex, "myRoomXC | An error occurred while getting templated system {TemplatedSystemId} from cloud {Message}", templatedSystemId, ex.Message);
				string versionSystemDeployFailureErrorMessage = VisualIdManager.GetManager().GetString(I18NStringKey.TemplatedSystemInactiveOrDeletedInCloud);
				Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(versionSystemDeployFailureErrorMessage);
			}

			return templatedSystemDTO;
		}
	}
}
