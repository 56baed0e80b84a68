/*
 * Outcome and timings, in seconds, of device-log extraction and zip creation for a support file.
 */
namespace Belridor.Gulliver.UIFramework.WpfCore
{
    public class SupportFileCreationResult
    {
        public bool? IsDeviceLogExtractionResultSuccessful { get; set; }

        public double DeviceLogExtractionTimeInSec { get; set; }

        public double ZipFileCreationTimeInSec { get; set; }
    }
}
