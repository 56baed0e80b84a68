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
        RebootProcessors
    }
}
