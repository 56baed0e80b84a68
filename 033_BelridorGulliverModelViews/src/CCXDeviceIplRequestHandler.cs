/*
 * Deactivates a device by handing the processor, link number, serial number and activatable device
 * to the shared AddressCommunicationsProcessorManager instance, rather than sending a LEAP
 * request.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure.GuiFramework;

namespace Belridor.Gulliver.ModelViews;

/// <summary>
/// Ipl Request handler to Deactivate a device
/// </summary>
public class CCXDeviceIplRequestHandler : ICCXDeviceIplRequestHandler
{
    /// <summary>
    /// Sends the Device IPL
    /// </summary>
    /// <param name="processor"> The Processor Model View.</param>
    /// <param name="link"> The Link Node Model View.</param>
    /// <param name="serialNumber">Serial Number.</param>
    /// <param name="deviceModelView">Device Model View.</param>
    /// <param name="interfaceAddress">Zonable model view address.</param>
    /// <param name="callingDisplay">Display HMI client.</param>
    /// <returns>True on unassociated device deactivation from device uninstall push button else false.</returns>
    public bool UnaddressDevice(ProcessorModelView processor, LinkNodeModelView link, uint serialNumber, IActivatableObjectModelView deviceModelView, byte interfaceAddress, ICommandReceiver callingDisplay)
    {
        // The model views are unwrapped to their domain objects, and the bool from
        // DeactivateDevice is passed through unchanged.
        return Singleton<AddressCommunicationsProcessorManager>.Instance.DeactivateDevice(processor.Processor, link.LinkNumber, serialNumber, deviceModelView.ActivatableDevice, callingDisplay);
    }
}
