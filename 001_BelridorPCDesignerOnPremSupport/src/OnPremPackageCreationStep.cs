/*
 * Names the package-creation stages passed to the progress callback; Unknown, being zero, is the
 * enum's default.
 */
namespace Belridor.PCDesigner.OnPremSupport
{
    public enum OnPremPackageCreationStep
    {
        Unknown,
        FetchApiUrl,
        ValidateProcessorStatus,
        ExportJsonData,
        ExportProjectDatabase,
        ExportFloorPlanImages,
        ZipExportedData,
        UploadPackage,
        RebootProcessors,
        // members named by 047, written here; numbers not in the first commit
        CreateFullPackage = 9,
        LocalPackageFilesCreation = 11,
        PackageFilesUpload = 12,
        ProcessorReboot = 13,
        RoomOpen = 14
    }
}
