/*
 * Carries the upload address and tracker code returned when requesting a support-file upload.
 */
namespace Belridor.Gulliver.TelsaTra.Dto.UploadSupportFile
{
    public class IoTSupportFileUploadDto
    {
        public string UploadUrl { get; set; }
        public string TrackerCode { get; set; }
    }
}
