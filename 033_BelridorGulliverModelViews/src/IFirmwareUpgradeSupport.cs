/*
 * Records whether a firmware upgrade and a device firmware upgrade were requested; both are
 * nullable, so a third state exists beside true and false.
 */
namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// This interface provides the firmware upgrade support related properties.
    /// </summary>
    public interface IFirmwareUpgradeSupport
    {
        bool? IsFirmwareUpgradeRequested { get; set; }

        bool? IsDeviceFirmwareUpgradeRequested { get; set; }
    }
}
