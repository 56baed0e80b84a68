/*
 * Response to opening a local package, returning the place found in it, if any.
 */
using Belridor.Gulliver.TelsaTra;


namespace Belridor.Gulliver.PlaceFirst.MessagePayload
{
    [PlaceFirstMessageType(PlaceFirstMessageTypeEnum.OpenLocalResponse)]
    public class OpenLocalReponseDto: IPlaceFirstMessagePayload
    {
        public PlaceDto? Place { get; set; }

        public bool Validate()
        {
            return true;
        }
    }
}
