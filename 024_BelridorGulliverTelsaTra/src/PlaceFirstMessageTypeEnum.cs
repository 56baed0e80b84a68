/*
 * Kinds of place-first messages, many of them matched Request and Response pairs, plus one-way
 * notices such as PWALoaded and UserLoggingOut.
 */
namespace Belridor.Gulliver.TelsaTra
{
    /// <summary>
    /// Values are implicit and run from 0 in declaration order, so inserting or removing a member
    /// renumbers every member after it. Any stored or transmitted numeric value would then change
    /// meaning. The order is not alphabetical throughout; for example, EnableBulkUploadInMyRoom
    /// sits after IsServerModeAvailable.
    /// </summary>
    public enum PlaceFirstMessageTypeEnum
    {
        /// <summary>
        /// None is 0 and is therefore also default(PlaceFirstMessageTypeEnum).
        /// </summary>
        None,
        AllowLiveEditForOfflineXC,
        CCXShowChannel,
        CCAShowChannel,
        ClearCacheOrPendingUpload,
        ConnectSyncToGuiOpenArtifactResponse,
        ConnectSyncToGuiOpenTemplateResponse,
        ConnectSyncToGuiOpenTemplatedSystemResponse,
        CreateArtifactRequest,
        CreateNewTemplateRequest,
        DownloadAndCacheArtifact,
        ExportPlace,
        ExportPlaceResponse,
        GetCacheContentsRequest,
        GetCacheContentsResponse,
        GetMyRoomXCLocalCachePath,
        GetNotificationsRequest,
        GetNotificationsResponse,
        GetSkeletonTemplatesRequest,
        GetSkeletonTemplatesResponse,
        GetTemplatedSystemWorkflowTypeRequest,
        GetTemplatedSystemWorkflowTypeResponse,
        ImportTemplatedAreasRequest,
        ImportTemplatedAreasResponse,
        ImportTemplateRequest,
        ImportTemplateResponse,
        ImportTemplatesRequest,
        ImportTemplatesResponse,
        ImportPlaceDetailsRequest,
        ImportPlaceDetailsResponse,
        ImportTemplatedSystemRequest,
        ImportTemplatedSystemResponse,
        IsServerModeAvailable,
        EnableBulkUploadInMyRoom,
        LocalModeReset,
        MultiSystemRemoteTransfer,
        MultiSystemQSFirmwareUpgrade,
        MultiSystemOnPremUpload,
        MultiSystemMigrateToBelridorConnect,
        OpenArtifactRequest,
        OpenLocalRequest,
        OpenLocalResponse,
        OpenSystemRequest,
        OpenTemplateRequest,
        OpenTemplateVersionHistory,
        PWALoaded,
        ReassignRoomTemplate,
        RenameMyRoomXC,
        SetContext,
        ShowCCASubnetAddress,
        TemplatedSystemEditLiveRequest,
        UnifiedOpenArtifactRequest,
        UploadOnSaveRequest,
        UploadOnSaveResponse,
        UploadTemplatedProject,
        UploadTemplatedSystem,
        UploadFailuresRequest,
        UploadFailuresResponse,
        /// <summary>
        /// New members appended after this one leave all existing numbers unchanged.
        /// </summary>
        UserLoggingOut,
    }
}
