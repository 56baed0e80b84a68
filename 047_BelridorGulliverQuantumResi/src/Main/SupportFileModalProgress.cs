/*
 * The steps of the support-file modal: create the file, upload it, and where it stopped (written
 * from its callers; the first commit lacks it).
 */
namespace Belridor.Gulliver.QuantumResi.Main
{
    public enum SupportFileModalProgress
    {
        NotStarted = 0,
        CreatingFile,
        UploadingFile,
        ErrorCreatingFile,
        ErrorUploadingFile,
        FinishedCreatingAndUploading,
    }
}
