/*
 * Ties identify data to its link node and to the firmware-upgradable parent device.
 */
namespace Belridor.Gulliver.ModelViews {
    public interface ILeapDeviceIdentifyData {
        LinkNodeModelView LinkNode { get; }

        IFirmwareUpgradableObject ActivatableParent { get; }
    }
}
