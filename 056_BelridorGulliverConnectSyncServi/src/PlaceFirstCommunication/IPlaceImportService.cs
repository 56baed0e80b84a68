/*
 * Contract returning place information as a message, built from a package path, a place id and a
 * request id.
 */
using Belridor.Gulliver.PlaceFirst;
using System;

namespace Belridor.Gulliver.ConnectSyncService.PlaceFirstCommunication
{
    public interface IPlaceImportService
    {
        PlaceFirstMessageDto GetPlaceInfo(string packagePath, Guid placeId, string requestId);
    }
}
