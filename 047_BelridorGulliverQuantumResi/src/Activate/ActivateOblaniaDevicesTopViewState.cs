/*
 * Three view states; UnKnown = 0 is the default value.
 */
namespace Belridor.Gulliver.QuantumResi.Activate
{
    public enum ActivateOblaniaDevicesTopViewState
    {
        UnKnown = 0,
        AppBasedActivation = 1,
        LinkByLinkActivation = 2,
        // members named by 047, written here; numbers not in the first commit
        DeviceByDeviceActivation = 3,
    }
}
