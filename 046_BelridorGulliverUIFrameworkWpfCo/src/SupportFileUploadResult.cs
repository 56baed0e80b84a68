/*
 * Reports whether a support file was uploaded and its tracker code.
 */
namespace Belridor.Gulliver.UIFramework.WpfCore
{
    public class SupportFileUploadResult
    {
        public bool IsUploaded { get; set; }
        public string TrackerCode { get; set; }
    }
}
