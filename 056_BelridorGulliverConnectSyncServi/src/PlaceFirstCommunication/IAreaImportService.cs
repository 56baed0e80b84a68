/*
 * Contract taking an area import request message and returning the area information as a message.
 */
using Belridor.Gulliver.PlaceFirst;

namespace Belridor.Gulliver.ConnectSyncService.PlaceFirstCommunication
{
    public interface IAreaImportService
    {
        PlaceFirstMessageDto GetAreaInfo(PlaceFirstMessageDto importAreaRequestDto);
    }
}
