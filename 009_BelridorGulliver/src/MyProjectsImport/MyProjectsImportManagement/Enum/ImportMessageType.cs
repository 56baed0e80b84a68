/*
 * Message kinds sent to the UI after a project import, covering the overall outcome and progress
 * reporting for areas, devices and an added processor.
 */
namespace Belridor.Gulliver.MyProjectsImport.MyProjectsImportManagement.Enum
{
    /// <summary>
    /// ImportMessageType is an enum that represents the type of message that can be returned to the UI after importing a MyProject.
    /// </summary>
    public enum ImportMessageType
    {
        /// <summary>
        /// Ok message type is used to indicate that the import was successful and no issues were encountered.
        /// </summary>
        Ok,
        Warning,
        Failure,
        /// <summary>
        /// Areas and devices each have a count kind, then success and failure kinds.
        /// </summary>
        AreasToImportCount,
        AreaImportSuccess,
        AreaImportFailure,
        DevicesToImportCount,
        DeviceImportSuccess,
        DeviceImportFailure,
        JanusProcessorAdded,
    }
}
