/*
 * Contract returning templated system information as a message for an import request message.
 */
using Belridor.Gulliver.PlaceFirst;

namespace Belridor.Gulliver.ConnectSyncService.PlaceFirstCommunication
{
    public interface ITemplatedSystemImportService
    {
        PlaceFirstMessageDto GetTemplatedSystemInfo(PlaceFirstMessageDto importDto);
    }
}
