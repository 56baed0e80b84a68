/*
 * Link-level CCA device activation, built on unassociated-device discovery. It covers entering and
 * exiting addressing mode on a link, presence checks by serial number, and device activation or
 * deactivation by address. Each call receives the ILeapCommandReceiver that issued it, and
 * entering addressing mode also takes a callback for its wait timeout. Device-heard subscriptions
 * are released per processor or disposed all at once.
 */
using Belridor.Gulliver.ModelViews;
using Belridor.Services.Core.LAPFramework;
using System;

namespace Belridor.Gulliver.QuantumResi.Activation
{
    public interface ICCADeviceActivationManager : IUnassociatedDeviceDiscoveryManager
    {
        bool EnterAddressingModeOnLink(LinkNodeModelView link, ILeapCommandReceiver callingDisplay, Action addressingModeWaitTimeout);

        bool ExitAddressingModeOnLink(LinkNodeModelView link, ILeapCommandReceiver callingDisplay);

        bool RequestDevicePresentStatus(LinkNodeModelView link, uint serialNumber, ILeapCommandReceiver callingDisplay);

        /// <summary>
        /// Unlike the bool-returning calls, activation and deactivation return a
        /// DeviceResponseInfo. Activation needs both the link and interface addresses, along with
        /// the hexadecimal encoding and the serial number.
        /// </summary>
        DeviceResponseInfo ActivateDeviceOnLink(LinkNodeModelView link, DeviceModelViewBase deviceModelView, byte linkAddress, byte interfaceAddress, ILeapCommandReceiver callingDisplay, string hexadecimalEncoding, uint serialNumber);

        DeviceResponseInfo DeactivateDeviceOnLink(LinkNodeModelView link, DeviceModelViewBase deviceModelView, byte interfaceAddressForWiredDimmer, ILeapCommandReceiver callingDisplay);

        void UnSubscribeDeviceHeard(ProcessorModelView processor);

        event Action ProcessorReconnectEvent;

        void DisposeSubscribeDeviceHeardHandler();
    }
}
