/*
 * Replies on a link: entering or leaving addressing mode, and the start of an unassociated device
 * discovery session.
 */
using System.Collections.Generic;

namespace Belridor.Services.Core.LAPFramework
{
    public class EnterOrExitAddressingModeResponse : LeapCommandResponse
    {
        public override LeapResponseType ResponseType => LeapResponseType.EnterOrExitAddressingModeResponse;

        public LinkStatusCommandResponseBody Body { get; set; }

        /// <summary>
        /// The link reports the association mode among its operating modes.
        /// </summary>
        public bool IsEnterAddressingMode => Body?.LinkStatus?.OperatingModes?.Contains(LinkStatus.Association) == true;

        /// <summary>
        /// The link reports the normal mode again.
        /// </summary>
        public bool IsExitedAddressingMode => Body?.LinkStatus?.OperatingModes?.Contains(LinkStatus.Normal) == true;
    }

    public class BeginUnassociatedDeviceDiscoveryResponse : LeapCommandResponse
    {
        public override LeapResponseType ResponseType => LeapResponseType.UnassociatedDeviceDiscoveryResponse;

        public BeginUnassociatedDeviceDiscoveryResponseBody Body { get; set; }
    }

    public class BeginUnassociatedDeviceDiscoveryResponseBody : LeapCommandResponseBody
    {
        public DeviceDiscoverySession UnassociatedDeviceDiscoverySession { get; set; }
    }

    public class DeviceDiscoverySession
    {
        public string Href { get; set; }
        public string Status { get; set; }
        public List<DeviceHeard> DevicesHeard { get; set; }
    }

    /// <summary>
    /// Reply to a zone identify command.
    /// </summary>
    public class IdentifyRequestResponse : LeapCommandResponse
    {
        public override LeapResponseType ResponseType => LeapResponseType.StartIdentifyCommandResponse;

        public LeapCommandResponseBody Body { get; set; }
    }
}
