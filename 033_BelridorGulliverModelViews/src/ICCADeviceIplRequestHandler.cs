/*
 * Drives device addressing on a link through a processor. It can enter and leave addressing mode,
 * check whether a serial number is present, address a device at a link address and interface
 * address, and unaddress it. Each call reports success as a bool and takes the display that
 * receives the command results.
 */
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Services.Core.LAPFramework;

namespace Belridor.Gulliver.ModelViews
{
    public interface ICCADeviceIplRequestHandler
    {
        bool EnterAddressingModeOnLink(ProcessorModelView processor, LinkNodeModelView qsLink, ILeapCommandReceiver callingDisplay, bool isRFLink);

        bool ExitAddressingModeOnLink(ProcessorModelView processor, LinkNodeModelView qsLink, ILeapCommandReceiver callingDisplay, bool isRFLink);

        bool RequestDevicePresentStatus(ProcessorModelView processor, LinkNodeModelView link, uint serialNumber, ILeapCommandReceiver callingDisplay);

        bool AddressDevice(ProcessorModelView processor, LinkNodeModelView link, uint serialNumber, DeviceModelViewBase deviceModelView, byte linkAddress, byte interfaceAddress, ILeapCommandReceiver callingDisplay);

        bool UnaddressQSDevice(LinkNodeModelView link, uint serialNumber, DeviceModelViewBase deviceModelView, byte interfaceAddressForWiredDimmer, ILeapCommandReceiver callingDisplay, ProcessorModelView processor);
    }
}
