/*
 * Three view states; UnKnown = 0 is the default value.
 */
namespace Belridor.Gulliver.QuantumResi.Activate
{
    public enum ActivateOblaniaDevicesTopViewState
    {
        UnKnown = 0,
        AppBasedActivation = 1,
        LinkByLinkActivation = 2
    }
}
