/*
 * Status and optional error text returned for a place export; it always validates.
 */
using Belridor.Gulliver.TelsaTra;

namespace Belridor.Gulliver.PlaceFirst.MessagePayload
{
    public class ExportPlaceResponseDto: IPlaceFirstMessagePayload
    {
        public StatusCode RequestStatus { get; set; }

        public string? ErrorMessage { get; set; }

        public bool Validate()
        {
            return true;
        }
    }
}
