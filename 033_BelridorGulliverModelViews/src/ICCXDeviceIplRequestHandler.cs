/*
 * Unaddresses a device on a link by serial number and interface address, and reports success as a
 * bool.
 */
using Belridor.Gulliver.Infrastructure.GuiFramework;

namespace Belridor.Gulliver.ModelViews
{
    public interface ICCXDeviceIplRequestHandler
    {
        bool UnaddressDevice(ProcessorModelView processor, LinkNodeModelView link, uint serialNumber, IActivatableObjectModelView deviceModelView, byte interfaceAddress, ICommandReceiver callingDisplay);
    }
}
