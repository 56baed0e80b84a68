/*
 * Written here from the callers: the uploader's worker threads send each file through
 * UploadFileToSystem, which FirmwareFileUploader overrides; the base names no way of sending, so the step is
 * abstract and the uploader is used through its firmware kind (the only one the program creates).
 */
namespace Belridor.Gulliver.DomainObjects.FirmwareUpdate
{
    public abstract partial class FileUploader
    {
        /// <summary>Sends one file to one system; the state is the uploader's FirmwareFileUploadCommandData.</summary>
        protected abstract void UploadFileToSystem(object state);
    }
}
