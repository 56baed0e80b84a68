/*
 * Builds the create request that tells a device's command processor to address a device by serial
 * number and device class. The constructor assembles the whole message at once. The header points
 * at /device/{id}/commandprocessor and carries activation metadata for processor logging. The
 * body's command nests the parameters, the device class parameters and the hexadecimal encoding.
 * DeviceClassParameters always reports the overwrite action, so callers cannot set it.
 */
using Belridor.Services.Core.LAPFramework.Common;
using Belridor.Services.Core.LAPFramework.Common.Helper;
using Belridor.Services.Core.LAPFramework.LeapRequests;

namespace Belridor.Services.Core.LAPFramework.RequestResponseParameters
{
    /// <summary>
    /// Request to address a device
    /// </summary>
    public class AddressDeviceRequest : LeapCommandRequest
    {
        /// <summary>
        /// Constructor for Address device Request.
        /// </summary>
        /// <param name="serialNumber">Serial number of device.</param>
        /// <param name="deviceid">Device Id of device.</param>
        /// <param name="hexadecimalEncoding">device class specification</param>
        public AddressDeviceRequest(uint serialNumber, uint deviceid, string hexadecimalEncoding)
        {
            CommuniqueType = CommuniqueTypes.CreateRequest;
            // The plain header is wrapped together with metadata from the helper; deviceid fills
            // the URL, so deviceid 5 gives /device/5/commandprocessor.
            Header = new LeapCommandRequestHeaderWithMetaData((new LeapCommandRequestHeader
            {
                Url = string.Format("/device/{0}/commandprocessor", deviceid)
            }), ActivationMetadataHelper.GetActivationMetaDataForProcessorLogging());
            // serialNumber and hexadecimalEncoding are copied in as given, with no validation.
            Body = new LeapCommandRequestBody()
            {
                Command = new AddressDeviceCommand
                {
                    CommandType = LeapCommandRequestTypes.AddressDevice,
                    AddressDeviceParameters = new AddressDeviceParameters
                    {
                        SerialNumber = serialNumber,
                        DeviceClassParameters = new DeviceClassParameters
                        {
                            DeviceClass = new DeviceHeardClass
                            {
                                HexadecimalEncoding = hexadecimalEncoding
                            }
                        }
                    }
                }
            };
        }
    }

    /// <summary>
    /// Address device LEAP Command
    /// </summary>
    public class AddressDeviceCommand : LeapCommand
    {
        /// <summary>
        /// Address device LEAP Command parameters
        /// </summary>
        public AddressDeviceParameters AddressDeviceParameters { get; set; }
    }

    /// <summary>
    /// Use to address a device.
    /// </summary>
    public class AddressDeviceParameters
    {
        /// <summary>
        /// Serial Number of the device
        /// </summary>
        public uint SerialNumber { get; set; }

        /// <summary>
        /// Device class parameter.
        /// </summary>
        public DeviceClassParameters DeviceClassParameters { get; set; }
    }

    /// <summary>
    /// Device class of the device to address, with an overwrite action.
    /// </summary>
    public class DeviceClassParameters
    {
        /// <summary>
        /// Device class of type DeviceHeardClass.
        /// </summary>
        public DeviceHeardClass DeviceClass { get; set; }

        /// <summary>
        /// Overwrite action used to address the device.
        /// </summary>
        public string Action
        {
            // Getter only, so the value is written on serialization and any incoming value is
            // ignored on deserialization.
            get
            {
                return LeapCommandRequestTypes.Overwrite;
            }
        }
    }
}
