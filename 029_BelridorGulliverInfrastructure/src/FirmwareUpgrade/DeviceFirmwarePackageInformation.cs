/*
 * Root of the device firmware manifest, deserialized from JSON. It holds the package version, the
 * list of per-device-class firmware entries, and a lookup from masked DeviceClass to entry that is
 * built from that list on first read.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;

namespace Belridor.Gulliver.Infrastructure.FirmwareUpgrade
{
    [BelridorLogging]
    public class DeviceFirmwarePackageInformation
    {
        /// <summary>
        /// Cache for the lookup; it stays null until the property is first read.
        /// </summary>
        private Dictionary<DeviceClass, DeviceFirmwareInformation> deviceClassToDeviceFirmwareInformationMap;

        public string FirmwarePackageVersion { get; set; }

        public List<DeviceFirmwareInformation> DeviceFirmwareList { get; set; }

        public Dictionary<DeviceClass, DeviceFirmwareInformation> DeviceClassToDeviceFirmwareInformationMap
        {
            get
            {
                // Built only once, so later changes to DeviceFirmwareList are not reflected, and a
                // null list throws when the map is first read.
                if (deviceClassToDeviceFirmwareInformationMap == null)
                {
                    deviceClassToDeviceFirmwareInformationMap = new Dictionary<DeviceClass, DeviceFirmwareInformation>();
                    foreach (DeviceFirmwareInformation deviceFirmwareInformation in DeviceFirmwareList)
                    {
                        // Masking reduces the raw class string to a DeviceClass value, so
                        // different raw strings can land on the same key.
                        DeviceClass deviceClass = DeviceClassUtility.GetMaskedDeviceClassType(deviceFirmwareInformation
                            .DeviceClass);
                        // Entries whose class masks to Unknown are logged and left out of the map.
                        if (deviceClass == DeviceClass.Unknown)
                        {
                            Log.LogInformation("Device class {DeviceClass} in the device firmware manifest resulted in Unknown Device Class Type.",
                                deviceFirmwareInformation.DeviceClass);
                        }
                        else if (!deviceClassToDeviceFirmwareInformationMap.ContainsKey(deviceClass))
                        {
                            // The first entry for a class wins; any later entry with the same
                            // masked class is only logged.
                            deviceClassToDeviceFirmwareInformationMap.Add(deviceClass, deviceFirmwareInformation);
                            Log.LogInformation(
                                "Device class {FirmwareDeviceClass} added to deviceClassToDeviceFirmwareInformationMap.",
                                deviceClass);
                        }
                        else
                        {
                            Log.LogInformation(
                                "Duplicate Device Class found in device firmware manifest. Device Class Type: {FirmwareDeviceClass} Device Class: {DeviceClass}",
                                deviceClass.ToString(), deviceFirmwareInformation.DeviceClass);
                        }
                    }                    
                }
                return deviceClassToDeviceFirmwareInformationMap;
            }
        }

        private static ILogger<DeviceFirmwarePackageInformation> Log => BelridorLogging<DeviceFirmwarePackageInformation>.Log;
    }
}
