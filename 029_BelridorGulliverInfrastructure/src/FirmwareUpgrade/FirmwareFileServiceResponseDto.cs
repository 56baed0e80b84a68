/*
 * Server reply; FirmwareFileProvider downloads the firmware and the package list below its Url.
 */
namespace Belridor.Gulliver.Infrastructure.FirmwareUpgrade
{
    public class FirmwareFileServiceResponseDto
    {
        public string Status { get; set; }

        public string Url { get; set; }

        public string Message { get; set; }
    }
}
