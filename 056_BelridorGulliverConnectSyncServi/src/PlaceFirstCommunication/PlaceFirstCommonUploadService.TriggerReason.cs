/*
 * The artifact project types whose pending uploads IsUploadPendingForPlace is asked about, by name.
 */
namespace Belridor.Gulliver.ConnectSyncService.PlaceFirstCommunication;

public static partial class PlaceFirstCommonUploadService
{
    public enum TriggerReason
    {
        myRoomXC
    }
}
