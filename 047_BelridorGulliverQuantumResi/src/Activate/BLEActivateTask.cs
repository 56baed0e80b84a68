/*
 * Four tasks numbered 0 to 3; AppDownload = 0 is the default.
 */
namespace Belridor.Gulliver.QuantumResi.Activate
{
    public enum BLEActivateTask
    {
        AppDownload = 0,
        ClaimDataSync = 1,
        DeviceActivation = 2,
        SyncWithProcessor = 3,
    }
}
