/*
 * Contract for opening templated systems and working out whether their template has an update to
 * apply. GetTemplateSystemWorkFlow prepares a workflow response. OpenTemplatedSystem can take that
 * response as an optional argument, which is null when omitted.
 */
using Belridor.Gulliver.PlaceFirst.MessagePayload;

namespace Belridor.Gulliver.PlaceFirst
{
    public interface ITemplatedSystemMessageProcessingService
    {
        /// <summary>
        /// Open Templated System from system selected in the Place.
        /// </summary>
        /// <param name="openTemplatedSystemRequestDto"></param>
        /// <returns>
        /// TemplatedSystemUpdateResult.NoUpdate- When processor is system is up to date with its Temmplate.
        /// TemplatedSystemUpdateResult.TemplateUpdateIsAvailable- When update is available for synced systems with its Template 
        /// </returns>
        OpenTemplatedSystemResult OpenTemplatedSystem(PlaceFirstMessageDto openTemplatedSystemRequestDto,
            TemplatedSystemWorkflowResponse templatedSystemWorkflowResponse = null);

        /// <summary>
        /// Ttemplate ID and update ID are fetched from the  designated LC processor system
        /// This system is then pulled from the cloud to GUI in a temporary folder named "GUIId_systemClusterId. 
        /// If there is a diff in update, it is applied to this system in the folder and then upload the update to conect Sync Service.
        /// If no update is present, we use the same designated system for the flow.
        /// </summary>
        /// <param name="openTemplatedSystemRequestDto"></param>
        TemplatedSystemWorkflowResponse GetTemplateSystemWorkFlow(PlaceFirstMessageDto openTemplatedSystemRequestDto);
    }

    /// <summary>
    /// Outcome codes for templated-system updates, covering no update, success, and export, import
    /// and conversion failures. NoUpdate is first, so it is the value 0 that an unset field holds.
    /// </summary>
    public enum TemplatedSystemUpdateResult
    {
        NoUpdate,
        ProceedToApplyUpdate,
        SystemDataExportFailed,
        SystemDataImportFailed,
        UnknownError,
        ProjectOpenedWithoutApplyingUpdate,
        UpdateSucceeded,
        CannotConvert,
        TemplateDataExportFailed,
        ActivatedProcessorRemovedFromTemplate,
        // members named by 030, written here; numbers not in the first commit
        CannotOpenTemplateDb = 10,
        TemplateUpdateWaiting = 12,
        TemplatedSystemProcessingFailure = 13,
        NoContentUpdateRequired = 15,
        FailedToApplyTemplateChanges = 16,
        // members named by 047, written here; numbers not in the first commit
        TypeNotApplicableForProject = 17
    }
}
