/*
 * One firmware image entry in the device firmware manifest, deserialized from JSON as the App,
 * Boot or External images of a DeviceFirmwareInformation.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.Infrastructure.FirmwareUpgrade
{
    [BelridorLogging]
    public class FirmwareInformation
    {
        public string DisplayRevision { get; set; }

        public int EstimatedFastUploadTimeInSeconds { get; set; }

        public string TargetLocationName { get; set; }

        public ImageType ImageType { get; set; }

        private static ILogger<FirmwareInformation> Log => BelridorLogging<FirmwareInformation>.Log;
    }
}
