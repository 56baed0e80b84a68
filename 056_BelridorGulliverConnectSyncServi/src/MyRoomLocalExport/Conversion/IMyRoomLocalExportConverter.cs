/*
 * Contract for converting a local export into the place cache database given at resolution,
 * returning a boolean from ConvertIfNeeded.
 */
namespace Belridor.Gulliver.ConnectSyncService.MyRoomLocalExport.Conversion
{
    public interface IMyRoomLocalExportConverter
    {
        bool ConvertIfNeeded();
    }
}
