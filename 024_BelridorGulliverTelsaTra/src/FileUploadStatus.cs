/*
 * Records whether a file was uploaded. NoFile is 0 and is the default value.
 */
namespace Belridor.Gulliver.TelsaTra
{
    public enum FileUploadStatus
    {
        NoFile,
        FileUploaded,
        // A version row that 056 writes into a local package before its file is uploaded.
        InProgress
    }
}
