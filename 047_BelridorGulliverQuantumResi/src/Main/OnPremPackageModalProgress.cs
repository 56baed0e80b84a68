/*
 * The steps of the on-premises package modal: create the package, upload it, and where it stopped
 * (written from its callers; the first commit lacks it).
 */
namespace Belridor.Gulliver.QuantumResi.Main
{
    public enum OnPremPackageModalProgress
    {
        NotStarted = 0,
        CreatingPackage,
        UploadingPackage,
        ErrorCreatingPackage,
        ErrorUploadingPackage,
        FinishedCreatingAndUploading,
    }
}
