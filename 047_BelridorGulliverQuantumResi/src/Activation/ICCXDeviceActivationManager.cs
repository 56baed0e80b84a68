/*
 * Deactivates one CCX device on a link, identified by serial number and interface address, and
 * returns whether it succeeded.
 */
using Belridor.Gulliver.ModelViews;
using Belridor.Services.Core.LAPFramework;

namespace Belridor.Gulliver.QuantumResi.Activation
{
    public interface ICCXDeviceActivationManager
    {
        bool DeactivateCCXDeviceOnLink(LinkNodeModelView link, uint serialNumber,IActivatableObjectModelView deviceModelView, byte interfaceAddress,ILeapCommandReceiver callingDisplay);
    }
}
