/*
 * Describes a place in the cloud service. It carries identity and href, metadata stored in Tags,
 * location, time zone, flags for the dashboard, alerts and data summaries, and free-form
 * application data.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Belridor.Gulliver.TelsaTra
{
    public class PlaceDto : CloudHrefDto, IPlaceFirstMessagePayload

    {
        /// <summary>
        /// The id, name and href keys are fixed in lower case by JsonProperty.
        /// </summary>
        [JsonProperty("id")]
        public Guid? Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("href")]
        public string Href { get; set; }

        /// <summary>
        /// This metadata travels under the JSON key "Tags" and passes through
        /// SingleItemToStringListJsonConverter.
        /// </summary>
        [JsonProperty("Tags")]
        [JsonConverter(typeof(SingleItemToStringListJsonConverter<PlaceDtoMetaData>))]
        public PlaceDtoMetaData MetaData { get; set; }

        /// <summary>
        /// Properties from here down without JsonProperty use their C# names as JSON keys.
        /// </summary>
        public Location Location { get; set; }
        public string CreationPrincipalOverride { get; set; }

        public string Tag { get; set; }

        public bool EnabledForDashboard { get; set; }

        public bool HasDeployedSystems { get; set; }

        public bool EnabledForAlert { get; set; }

        public bool EnabledForDataSummaries { get; set; }

        public string TimeZone { get; set; }

        /// <summary>
        /// Free-form values keyed by name. Nested JSON objects arrive as Newtonsoft.Json token
        /// objects, not as typed classes.
        /// </summary>
        [JsonProperty("applicationData")]
        public Dictionary<string, object> ApplicationData { get; set; }

        public bool Validate()
        {
            return true;
        }
    }
}
