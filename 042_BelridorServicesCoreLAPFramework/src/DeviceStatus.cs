/*
 * Status of one device as the processor reports it: availability, failed transfers and the
 * last device it heard; the expanded form adds the device definition and its link node statuses.
 */
using System.Collections.Generic;
using Belridor.Services.Core.LAPFramework.RequestResponseParameters.CCX;

namespace Belridor.Services.Core.LAPFramework
{
    public class DeviceStatus
    {
        public string href { get; set; }
        public HyperReference Device { get; set; }
        public string Availability { get; set; }
        public List<HyperReference> FailedTransfers { get; set; }
        public DeviceHeard DeviceHeard { get; set; }
        public DeviceFirmwareUpdateStatus FirmwareUpdateStatus { get; set; }
    }

    public class DeviceExpandedStatus
    {
        public DeviceDefinition Device { get; set; }
        public DeviceStatus DeviceStatus { get; set; }
        public List<LinkNodeStatus> LinkNodeStatuses { get; set; }
    }

    /// <summary>
    /// A device heard on a link during discovery.
    /// </summary>
    public class DeviceHeard
    {
        public uint SerialNumber { get; set; }
        public string DiscoveryMechanism { get; set; }
        public DeviceHeardClass DeviceClass { get; set; }

        /// <summary>
        /// The link the device was heard on (047's identify tree compares its href with the selected link).
        /// </summary>
        public LinkParam Link { get; set; }
    }

    /// <summary>
    /// Device class as the hexadecimal code the processor uses.
    /// </summary>
    public class DeviceHeardClass
    {
        public string HexadecimalEncoding { get; set; }
    }

    public class DeviceHeardResponse : LeapCommandResponse
    {
        public override LeapResponseType ResponseType => LeapResponseType.DeviceHeardSubscribeResponse;

        public DeviceHeardResponseBody Body { get; set; }
    }

    public class DeviceHeardResponseBody : LeapCommandResponseBody
    {
        public DeviceStatus DeviceStatus { get; set; }
    }
}
