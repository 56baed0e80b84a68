/*
 * Defines the JSON shape of a site export: a root object with one place, which holds the place's
 * settings plus lists of artifacts, spaces, scenes, areas, clusters, systems, deployed clusters
 * and plan views. With default Newtonsoft settings, properties that have no JsonProperty attribute
 * are written under their C# names, such as XID and WorkHours, while the lists use the snake_case
 * names given. Every member except EnabledForAlert starts as an empty string, list or object, so a
 * freshly built DTO serializes with empty values rather than nulls. EnabledForAlert stays null
 * until it is set. The enabled and deployed flags are strings, so they serialize as JSON strings,
 * not booleans.
 */
using Belridor.PCDesigner.OnPremSupport.OnPremExports;
using Belridor.PCDesigner.OnPremSupport.OnPremExports.OnPremExportDTOs;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Belridor.PCDesigner.OnPremSupport
{
    /// <summary>
    /// Represents the root export DTO for an on-premises export operation.
    /// </summary>
    public class OnPremExportDto
    {
        /// <summary>
        /// The lowercase property name becomes the JSON key "place". It is created eagerly, so
        /// callers can fill its fields without a null check.
        /// </summary>
        public OnPremExportPlaceDto place { get; set; } = new();
    }

    /// <summary>
    /// Represents the on-premises export DTO for a place, including its metadata, work hours, time zone, and related data collections.
    /// </summary>
    public class OnPremExportPlaceDto
    {
        /// <summary>
        /// Serialized under the key "XID" exactly as written, because it has no JsonProperty
        /// attribute. It starts as an empty string.
        /// </summary>
        public string XID { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the name associated with the object.
        /// </summary>
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the description associated with the object.
        /// </summary>
        public string Description { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets a value indicating whether data summaries are enabled.
        /// </summary>
        public string EnabledForDataSummaries { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets a value indicating whether alerts are enabled.
        /// </summary>
        public string EnabledForAlert { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the associated entity has any deployed systems.
        /// </summary>
        public string HasDeployedSystems { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets a value indicating whether the dashboard feature is enabled.
        /// </summary>
        public string EnabledForDashboard { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the work hours for the export destination.
        /// </summary>
        public WorkHoursModelOnPremDto WorkHours { get; set; } = new();

        /// <summary>
        /// Gets or sets the time zone associated with the export destination.
        /// </summary>
        public string TimeZone { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the place-specific metadata.
        /// </summary>
        public PlaceDataOnPremDto Data { get; set; } = new();

        /// <summary>
        /// Gets or sets the collection of artifacts.
        /// </summary>
        [JsonProperty("artifacts")]
        public List<ArtifactOnPremDto> Artifacts { get; set; } = new();

        /// <summary>
        /// Gets or sets the collection of rentable spaces associated with this place.
        /// </summary>
        [JsonProperty("rentable_spaces")]
        public List<RentableSpaceOnPremDto> RentableSpaces { get; set; } = new();

        /// <summary>
        /// Gets or sets the collection of shared scenes.
        /// </summary>
        [JsonProperty("shared_scenes")]
        public List<SharedSceneOnPremDto> SharedScenes { get; set; } = new();

        /// <summary>
        /// Gets or sets the list of areas associated with the export destination.
        /// </summary>
        [JsonProperty("areas")]
        public List<AreaOnPremDto> Areas { get; set; } = new();

        /// <summary>
        /// Gets or sets the collection of system clusters associated with the place.
        /// </summary>
        [JsonProperty("system_clusters")]
        public List<SystemClusterOnPremDto> SystemClusters { get; set; } = new();

        /// <summary>
        /// Gets or sets the collection of systems associated with the place.
        /// </summary>
        [JsonProperty("systems")]
        public List<SystemOnPremDto> Systems { get; set; } = new();

        /// <summary>
        /// Gets or sets the collection of clusters that have been deployed.
        /// </summary>
        [JsonProperty("deployed_clusters")]
        public List<DeployedClusterOnPremDto> DeployedClusters { get; set; } = new();

        /// <summary>
        /// Collection of PlanViews associated with the location.
        /// </summary>
        [JsonProperty("plan_views")]
        public List<PlanViewAreaOnPremDto> PlanViews { get; set; } = new();
    }
}
