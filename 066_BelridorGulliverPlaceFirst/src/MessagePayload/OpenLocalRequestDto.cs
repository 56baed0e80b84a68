/*
 * Request to open a local package by path; it always validates.
 */
using Belridor.Gulliver.TelsaTra;

namespace Belridor.Gulliver.PlaceFirst.MessagePayload
{
    [PlaceFirstMessageType(PlaceFirstMessageTypeEnum.OpenLocalRequest)]
    public class OpenLocalRequestDto : IPlaceFirstMessagePayload
    {
        public string? PackagePath { get; set; }

        public bool Validate()
        {   
            return true;
        }
    }
}
