/*
 * Builds the cloud request data that describes the currently open project when its artifact is
 * saved: the place, the design option, the system cluster and the artifact.
 * ConstructPlaceFirstIntegrationDetailsDto assembles these from the project's
 * PlaceIntegrationDetails, and the project is fetched again on every access. The cluster is built
 * before the artifact because the artifact is named after the cluster. Most builders catch and log
 * their own exceptions and return a partly filled object, so callers always get a non-null result.
 * Building the cluster also writes the cluster name back into the project.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using AddressDetails = Belridor.Gulliver.TelsaTra.AddressDetails;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.BelteVan.Utilities;
using Belridor.Gulliver.PlaceFirst.MessagePayload;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.PlaceFirst.Services {
	/// <summary>
	/// Defines the <see cref="DataPreparationServiceForPlaces" />.
	/// </summary>
	[BelridorLogging]
	public static class DataPreparationServiceForPlaces {
		private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
		private class LogT { }

		#region private and public fields
		private const string geometryType = "Point";
		public const string IntendedSystemTypeProperty = "IntendedSystemType";
		#endregion

		#region private properties
		/// <summary>
		/// Every read calls Project.Fetch() again; nothing is cached in this class.
		/// </summary>
		private static Project project { get { return Project.Fetch(); } }
		#endregion

		#region Public mehods, excluding properties
		/// <summary>
		/// A method to construct dto data for save artifact request for connectSyncService
		/// </summary>
		/// <returns>An instantiated SaveArtifactRequestDto object</returns>
		public static SaveArtifactRequestDto PrepareDataForConnectSyncServiceToSaveArtifact(string filePath) {
			// Created outside the try so the caller always receives an object; fields after a
			// failing step are left unset.
			var dto = new SaveArtifactRequestDto();
			try {
				dto.LocalFilePath = filePath;
				dto.GuiGuid = Project.Fetch().Guid.ToString();
				dto.PlaceFirstIntegrationDetails = ConstructPlaceFirstIntegrationDetailsDto();
			} catch (Exception e) {
				Log.LogError(e, "An error occurred while constructing SaveArtifactRequestDTO");
			}
			return dto;
		}

		/// <summary>
		/// This function builds/returns placefirst integration details object.
		/// </summary>
		/// <returns></returns>
		public static PlaceFirstIntegrationDetails ConstructPlaceFirstIntegrationDetailsDto() {
			// Unlike the other builders, this method has no catch, so a failure here propagates to
			// the caller (or to the catch in PrepareDataForConnectSyncServiceToSaveArtifact).
			var integrationDetails = project.PlaceIntegrationDetails;

			PlaceFirstIntegrationDetails placeFirstIntegrationDetails = new PlaceFirstIntegrationDetails {
				ProjectPhaseType = GetProjectPhaseType(),
				Place = GetPlaceDetails(integrationDetails, false),
				DesignOption = GetDesignOptionDetails(integrationDetails),
				SystemCluster = GetSystemClusterDetails(integrationDetails),
			};

			// Works even when the cluster builder failed, because that builder still returns an
			// object; its Name may then be null.
			placeFirstIntegrationDetails.Artifact = GetArtifactDetails(integrationDetails, placeFirstIntegrationDetails.SystemCluster.Name, false);
			return placeFirstIntegrationDetails;
		}

		public static PlaceDto GetPlaceDetails(PlaceIntegrationDetails placeIntegrationDetails, bool isTemplateProduct) {
			var place = new PlaceDto();
			try {
				// A place that already exists in the cloud is referenced by Id alone. A new place
				// instead carries the intended system type and the GUI project id.
				if (placeIntegrationDetails.PlaceId != null) {
					place.Id = placeIntegrationDetails.PlaceId.Value;
				} else {
					string systemType = ProductTypeToArtifactProjectTypeConverter.GetCurrentSystemType(GulliverConfiguration.Instance.ProductType, isTemplateProduct);

					// An empty or null system type produces a null value under IntendedSystemType
					// rather than an empty list.
					List<string> intendedSystemType = !string.IsNullOrEmpty(systemType) ? new List<string>() { systemType } : null;

					place.ApplicationData = new Dictionary<string, object>() {
							{IntendedSystemTypeProperty, intendedSystemType}
					};
					place.MetaData = new PlaceDtoMetaData() { GUIProjectIds = [placeIntegrationDetails.GUIProjectId] };
				}
				place.Name = placeIntegrationDetails.ProjectName;
				// Latitude and longitude become null when the project has no LocationCityInfo; the
				// geometry type is always "Point".
				place.Location = new Location() {
					Address = new AddressDetails() {
						City = placeIntegrationDetails.CityName,
						State = placeIntegrationDetails.StateName,
						Country = project.CountryISOName,
					},
					Geometry = new GeometryDetails() {
						Type = geometryType,
						Coordinate = new CoordinateDetails() {
							Latitude = project.LocationCityInfo?.Latitude.ToString(),
							Longitude = project.LocationCityInfo?.Longitude.ToString()
						}
					}
				};
				
				place.TimeZone = project.TimeZoneString;
			} catch (Exception e) {
				Log.LogError(e, "An error occurred while constructing SaveArtifactRequestDTO: GetPlaceDetails");
			}
			return place;
		}

		private static DesignOptionDto GetDesignOptionDetails(PlaceIntegrationDetails placeIntegrationDetails) {
			var designOption = new DesignOptionDto();
			designOption.Id = placeIntegrationDetails.DesignOptionId;
			designOption.Name = placeIntegrationDetails.ProjectName;
			// A project with no place yet gets Guid.Empty instead of a null place reference.
			designOption.Place = placeIntegrationDetails.PlaceId == null ? Guid.Empty : placeIntegrationDetails.PlaceId.Value;
			return designOption;
		}

		private static string GetProjectPhaseType() {
			ProjectPhaseType projectPhaseType = ProjectPhaseType.Design;
			// One activated processor in any processor system is enough to mark the whole project
			// as Activated; otherwise it stays Design.
			if (project.AllProcessorSystems.Any(processorSystem => processorSystem.IsAnyProcessorActivated())) {
				projectPhaseType = ProjectPhaseType.Activated;
			}
			return projectPhaseType.ToString();
		}
		private static SystemClusterDTO GetSystemClusterDetails(PlaceIntegrationDetails placeIntegrationDetails) {
			var systemCluster = new SystemClusterDTO();
			try {
				// The first processor system is taken as the primary; its cloud id comes from its
				// CloudSyncableObjectDetails, when one exists.
				var primaryProcessor = project.AllProcessorSystems.FirstOrDefault();
				if (primaryProcessor != null) {
					systemCluster.ClientSystemClusterId = primaryProcessor.ClientSystemId;
					var clientObjectDetails = CloudSyncableObjectDetails.Fetch(primaryProcessor.Id);
					if (clientObjectDetails != null) {
						if (clientObjectDetails.CloudObjectId != null) {
							systemCluster.Id = clientObjectDetails.CloudObjectId.Value;
						}
					}
				}

				// if project is activated, check if System cluster id is null, then log an error as this should be available by then.
				if (GetProjectPhaseType() == ProjectPhaseType.Activated.ToString()) {
					if (systemCluster.Id == null) {
						Log.LogError("An error occurred while getting system cluster data: System Cluster ID cannot be null for an Activated project");
					}
				}

				systemCluster.Name = SystemClusterHelper.GetSystemClusterName();
				if (!string.IsNullOrEmpty(systemCluster.Name)) {
					// Overwrites the project's stored system name, but only when a non-empty name
					// was produced.
					project.PlaceFirstSystemName = systemCluster.Name;
				}
				if (placeIntegrationDetails.PlaceId != null) {
					systemCluster.PlaceId = placeIntegrationDetails.PlaceId.Value;
				}
				systemCluster.DesignOptionId = placeIntegrationDetails.DesignOptionId;
			} catch (Exception e) {
				Log.LogError(e, "An error occurred while constructing SaveArtifactRequestDTO: GetSystemClusterDetails");
			}
			return systemCluster;
		}

		private static ArtifactDto GetArtifactDetails(PlaceIntegrationDetails placeIntegrationDetails, string systemName, bool isTemplateProduct) {
			var artifact = new ArtifactDto();
			try {
				if (placeIntegrationDetails.ArtifactId != null) {
					artifact.Id = placeIntegrationDetails.ArtifactId.Value;
				}
				artifact.GuiGuid = placeIntegrationDetails.GUIProjectId;
				artifact.Name = systemName;
				// Stored as the enum member's name, "DesignOption", rather than its number.
				artifact.ArtifactType = Enum.GetName(typeof(ArtifactType), ArtifactType.DesignOption);
				artifact.ArtifactProjectType = ProductTypeToArtifactProjectTypeConverter.GetCurrentSystemType(GulliverConfiguration.Instance.ProductType, isTemplateProduct);
				// The voltages become null when the project has no LocationCityInfo.
				artifact.AdditionalAttributes = new ArtifactAdditionalAttributes {
					PrimaryVoltage = project.LocationCityInfo?.IntlVoltGuide.ToString(),
					SecondaryVoltage = project.LocationCityInfo?.SecondVoltage.ToString()
				};
				if (placeIntegrationDetails.PlaceId != null) {
					artifact.PlaceId = placeIntegrationDetails.PlaceId.Value;
				}
				// Records the current user as the modifier, in the form "api/users/" followed by
				// the user's GUID.
				artifact.ArtifactTags = new Dictionary<string, string> { { "ModifiedBy", "api/users/" + Infrastructure.myBelridorService.UserManager.Instance.GetCurrentUser().UserGuid } };
			} catch (Exception e) {
				Log.LogError(e, "An error occurred while constructing SaveArtifactRequestDTO: GetArtifactDetails");
			}
			return artifact;
		}
		#endregion
	}
}
