/*
 * Ordered upload stages; Unknown is zero, so an unset value reads as Unknown.
 */
namespace Belridor.Gulliver.MyProjectsImportExport
{
    public enum UploadToMyProjectProgressSteps
    {
        Unknown = 0,
        DataPrepared = 1,
        RequestSent = 2,
        DatabaseUpdated = 3
    }
}
