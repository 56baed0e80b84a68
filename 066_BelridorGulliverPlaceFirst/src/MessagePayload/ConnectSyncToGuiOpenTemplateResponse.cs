/*
 * Response to opening a template in the GUI, carrying the template path, a status, a failure type
 * and optional error details.
 */
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.TelsaTra;
using System.Text.Json.Serialization;

namespace Belridor.Gulliver.PlaceFirst.MessagePayload
{
    [PlaceFirstMessageType(PlaceFirstMessageTypeEnum.MsgTypeXCAPIConnectionOpenGuiTemplate)]
    public class ConnectSyncToGuiOpenTemplateResponse : IPlaceFirstMessagePayload
    {
        public string? TemplatePath { get; set; }

        public StatusCode StatusCode { get; set; }

        public ServiceRequestFailureType ErrorType { get; set; }

        public ErrorInformation? ErrorInformation { get; set; }

        /// <summary>
        /// Passes only with a non-empty TemplatePath; StatusCode, ErrorType and ErrorInformation
        /// are not consulted.
        /// </summary>
        public bool Validate()
        {
            return !string.IsNullOrEmpty(TemplatePath);
        }
    }
}
