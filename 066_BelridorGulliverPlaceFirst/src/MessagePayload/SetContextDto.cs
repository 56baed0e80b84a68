/*
 * Payload that sets the session context: an auth token, tool name and version, offline flag,
 * capability list, language, a display flag and user identifiers. Newtonsoft attributes give each
 * property an explicit camel-case JSON name, so renaming a C# property leaves the wire format
 * unchanged.
 */
using Belridor.Gulliver.TelsaTra;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Belridor.Gulliver.PlaceFirst.MessagePayload
{
    [PlaceFirstMessageType(PlaceFirstMessageTypeEnum.SetContext)]
    public class SetContextDto : IPlaceFirstMessagePayload
    {

        [JsonProperty("token")]
        public string? Token { get; set; }

        [JsonProperty("tool")]
        public string? Tool { get; set; }

        [JsonProperty("version")]
        public string? Version { get; set; }

        [JsonProperty("isOffline")]
        public bool IsOffline { get; set; }

        [JsonProperty("capabilities")]
        public List<string>? Capabilities { get; set; }

        [JsonProperty("language")]
        public string? Language { get; set; }

        [JsonProperty("controlsAlwaysVisible")]
        public bool ControlsAlwaysVisible { get; set; }

        [JsonProperty("userGUID")]
        public string? UserGuid { get; set; }

        [JsonProperty("userReferenceId")]
        public string? UserReferenceId { get; set; }

        /// <summary>
        /// Always succeeds, so no field, not even Token, is required before the payload is used.
        /// </summary>
        public bool Validate()
        {
            return true;
        }
    }
}
