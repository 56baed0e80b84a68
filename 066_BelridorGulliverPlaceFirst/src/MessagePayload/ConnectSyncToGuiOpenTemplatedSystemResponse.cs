/*
 * Response that reports the outcome of opening a templated system: the resulting path, a status
 * code and a failure type.
 */
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.TelsaTra;

namespace Belridor.Gulliver.PlaceFirst.MessagePayload
{
    [PlaceFirstMessageType(PlaceFirstMessageTypeEnum.MsgTypeXCAPIConnectionOpenSync)]
    public class ConnectSyncToGuiOpenTemplatedSystemResponse : IPlaceFirstMessagePayload
    {
        public string? TemplatedSystemPath { get; set; }

        public StatusCode StatusCode { get; set; }

        public ServiceRequestFailureType ErrorType { get; set; }

        /// <summary>
        /// Judges only the path: any response without one fails, whatever StatusCode and ErrorType
        /// hold.
        /// </summary>
        public bool Validate()
        {
            return !string.IsNullOrEmpty(TemplatedSystemPath);
        }
    }
}
