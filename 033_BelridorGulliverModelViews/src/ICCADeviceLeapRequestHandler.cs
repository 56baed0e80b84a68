/*
 * Issues addressing, device heard and discovery commands to a processor by link id or device id.
 * Mode changes and addressing return the raw command response, while status and cancellation calls
 * return bools. Entering addressing mode on a link is matched by exiting it on the same link id.
 */
using Belridor.Services.Core.LAPFramework;

namespace Belridor.Gulliver.ModelViews
{
    public interface ICCADeviceLeapRequestHandler
    {
        LeapCommandResponse EnterAddressingModeOnLink(ProcessorModelView processor, uint linkId);

        LeapCommandResponse ExitAddressingModeOnLink(ProcessorModelView processor, uint linkId);

        /// <summary>
        /// Unsubscribes from the Device Heard
        /// </summary>
        /// <param name="processor">Controlling processor</param>
        /// <returns>Returns true/false depending on unsubscribe</returns>
        bool UnSubscribeDeviceHeard(ProcessorModelView processor);

        /// <summary>
        /// Returns only a bool; the link and serial number identify the single device whose heard
        /// status is requested.
        /// </summary>
        bool RequestDeviceHeard(ProcessorModelView processor, uint linkId, uint serialNumber);

        /// <summary>
        /// Cancels unassociated device discovery.
        /// </summary>
        /// <param name="processor">Processor we are communicating with.</param>
        /// <param name="session">Obtained during BeginUnassociatedDeviceDiscovery.</param>
        /// <returns>True if cancellation was requested, false otherwise.</returns>
        bool CancelUnassociatedDeviceDiscovery(ProcessorModelView processor, string session);

        /// <summary>
        /// hexadecimalEncoding is passed through as a string, so its text must already be in the
        /// form the processor accepts.
        /// </summary>
        LeapCommandResponse AddressDeviceOnLink(ProcessorModelView processor, uint serialNumber, uint deviceId, string hexadecimalEncoding);

        LeapCommandResponse UnaddressDeviceOnLink(ProcessorModelView processor, uint deviceId);

        bool GetLinkStatusResponse(LinkNodeModelView link, ProcessorModelView processor);

        /// <summary>
        /// Nullable, so a subnet address that cannot be obtained comes back as null rather than as
        /// zero.
        /// </summary>
        ushort? GetLinkSubnetAddress(LinkModelView link, ProcessorModelView processor);
    }
}
