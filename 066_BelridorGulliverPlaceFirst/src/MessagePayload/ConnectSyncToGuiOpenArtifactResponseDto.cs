/*
 * Response sent back to the GUI for an open-artifact request. It carries the opened local file,
 * its version and GUI id, plus a status and, on failure, an error type and details.
 */
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.TelsaTra;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;

namespace Belridor.Gulliver.PlaceFirst.MessagePayload
{
    /// <summary>
    /// The attribute combines two message-type flags with a bitwise OR, so the message is tagged as
    /// both a provider request and a response.
    /// </summary>
    [PlaceFirstMessageType((PlaceFirstMessageTypeEnum.CloudSolutionProviderRequest | PlaceFirstMessageTypeEnum.PlaceFirstResponseType))]
    public class ConnectSyncToGuiOpenArtifactResponseDto : IPlaceFirstMessagePayload
    {
        public string? LocalFilePath { get; set; }
        public string? ArtifactVersion { get; set; }
        public Guid ArtifactGuiGuid { get; set; }
        public StatusCode StatusCode { get; set; }
        public ServiceRequestFailureType ErrorType { get; set; }
        public ErrorInformation? ErrorInformation { get; set; }

        /// <summary>
        /// No field is required, so failure responses with empty paths still validate.
        /// </summary>
        public bool Validate()
        {
            return true;
        }
    }
}
