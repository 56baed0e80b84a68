/*
 * Response to an artifact save that carries only a save status code; no field is validated.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.TelsaTra;

namespace Belridor.Gulliver.PlaceFirst.MessagePayload
{
    [PlaceFirstMessageType(PlaceFirstMessageTypeEnum.SaveArtifactResponse)]
    public class SaveArtifactResponseDto : IPlaceFirstMessagePayload
    {
        public SaveArtifactStatusCode StatusCode { get; set; }

        public bool Validate()
        {
            return true; //no validation required
        }
    }
}
