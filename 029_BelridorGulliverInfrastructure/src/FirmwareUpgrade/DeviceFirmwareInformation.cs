/*
 * Manifest entry for one device class, read from JSON: the raw class string, which
 * DeviceFirmwarePackageInformation masks into a key, plus the app, boot and external firmware
 * images.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;

namespace Belridor.Gulliver.Infrastructure.FirmwareUpgrade
{
    [BelridorLogging]
    public class DeviceFirmwareInformation
    {
        public string DeviceClass { get; set; }

        public FirmwareInformation App { get; set; }

        public FirmwareInformation Boot { get; set; }

        public List<FirmwareInformation> External { get; set; }

        private static ILogger<DeviceFirmwareInformation> Log => BelridorLogging<DeviceFirmwareInformation>.Log;
    }
}
