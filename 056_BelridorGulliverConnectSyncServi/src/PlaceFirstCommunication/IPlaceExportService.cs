/*
 * Contract for exporting a place: GetExportServices yields named child exporters, which
 * ExportPlaceAndAssociatedData then receives together with the request message.
 */
using Belridor.Gulliver.PlaceFirst;
using System.Collections.Generic;

namespace Belridor.Gulliver.ConnectSyncService.PlaceFirstCommunication
{
    public interface IPlaceExportService
    {
        PlaceFirstMessageDto ExportPlaceAndAssociatedData(PlaceFirstMessageDto messageDto, Dictionary<string, IPlaceChildExportService> exportServices);

        Dictionary<string, IPlaceChildExportService> GetExportServices();
    }
}
