/*
 * BACnet network settings of a processor and the replies that carry them: the service listing that
 * points at the settings, the device listing that names the processor, and the settings read and
 * update replies.
 */
using System.Collections.Generic;

namespace Belridor.Services.Core.LAPFramework
{
    public class BACnetNetworkSettings
    {
        public string href { get; set; }
        public string EnabledState { get; set; }
        // named by 033 (ProcessorModelView reads it when EnabledState does not parse)
        public bool Enabled { get; set; }
        public ushort NetworkNumber { get; set; }
        public long DeviceInstance { get; set; }
        public string DeviceInstanceType { get; set; }
        public ushort Port { get; set; }
        public string BBMDIPAddress { get; set; }
        public uint BBMDTTL { get; set; }
        public string InstanceStrategy { get; set; }

        /// <summary>
        /// The processor echoes the settings it applied; each value sent must come back unchanged.
        /// </summary>
        public bool VerifyResponseIsValid(BACnetNetworkSettingCommandResponse response)
        {
            var applied = response?.Body?.BACnetNetworkSettings;
            return applied != null &&
                EnabledState == applied.EnabledState &&
                NetworkNumber == applied.NetworkNumber &&
                DeviceInstance == applied.DeviceInstance &&
                DeviceInstanceType == applied.DeviceInstanceType &&
                Port == applied.Port &&
                BBMDIPAddress == applied.BBMDIPAddress &&
                BBMDTTL == applied.BBMDTTL;
        }
    }

    public class BACnetNetworkSettingCommandResponse : LeapCommandResponse
    {
        public BACnetNetworkSettingResponseBody Body { get; set; }
    }

    public class BACnetNetworkSettingResponseBody : LeapCommandResponseBody
    {
        public BACnetNetworkSettings BACnetNetworkSettings { get; set; }
    }

    public class ProcNetworkSettingAndInstanceReadResponse : LeapCommandResponse
    {
        public ProcNetworkSettingAndInstanceReadResponseBody Body { get; set; }
    }

    public class ProcNetworkSettingAndInstanceReadResponseBody : LeapCommandResponseBody
    {
        public List<BACnetNetworkSettings> BACnetNetworkSettings { get; set; }
    }

    public class BACnetReadServiceCommandResponse : LeapCommandResponse
    {
        public BACnetReadServiceResponseBody Body { get; set; }
    }

    public class BACnetReadServiceResponseBody : LeapCommandResponseBody
    {
        public List<BACnetService> Services { get; set; }
    }

    public class BACnetService
    {
        public string href { get; set; }
        public string type { get; set; }
        public BACnetProperties BACnetProperties { get; set; }
    }

    public class BACnetProperties
    {
        public HyperReference NetworkSettings { get; set; }
    }

    public class DeviceResourceReadResponse : LeapCommandResponse
    {
        public DeviceResourceReadResponseBody Body { get; set; }
    }

    public class DeviceResourceReadResponseBody : LeapCommandResponseBody
    {
        public List<DeviceDefinition> Devices { get; set; }
    }
}
