/*
 * Two contracts for making a device identify itself, each call returning a bool. An addressed
 * device is passed as its DeviceModelViewBase, and an unaddressed one as its LinkNodeModelView
 * plus a serial number. Only the start calls take an IdentifyRequestHandler.
 */
using Belridor.Gulliver.Infrastructure.GuiFramework;

namespace Belridor.Gulliver.ModelViews.ModelViews
{
    public interface IIdentifyAddressedDeviceCommand
    {
        bool StartDeviceIdentify(IdentifyRequestHandler identifyRequestHandler, DeviceModelViewBase device, ICommandReceiver callingDisplay);
        bool StopDeviceIdentify(DeviceModelViewBase device, ICommandReceiver callingDisplay);
    }

    public interface IIdentifyUnaddressedDeviceCommand
    {
        bool StartUnaddressedDeviceIdentify(IdentifyRequestHandler identifyRequestHandler, LinkNodeModelView linkNodeModelView, uint serialNumber, ICommandReceiver callingDisplay);
        bool StopUnaddressedDeviceIdentify(LinkNodeModelView linkNodeModelView, uint serialNumber, ICommandReceiver callingDisplay);
    }
}
