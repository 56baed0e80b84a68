/*
 * Firmware update vocabulary: target kinds, per-operation outcomes, process stages, link command
 * states and progress task kinds. The three delegates carry the failure, stage and progress
 * events.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.FirmwareUpdate
{
    /// <summary>
    /// Byte-sized, with the values fixed at 253 and 254.
    /// </summary>
    public enum DeviceUpdateType : byte
    {
        DeviceClass = 253,
        SingleDeviceBySerialNumber = 254
    }

    public enum FirmwareOperationStatus
    {
        [I18NInformation(8499)]
        Started,
        [I18NInformation(8498)]
        Completed,
        [I18NInformation(8500)]
        Failed,
        [I18NInformation(8501)]
        ResponseTimeOut,
        [I18NInformation(8705)]
        RespondedWithDifferentVersion,
        [I18NInformation(16379)]
        Skipped
    }

    /// <summary>
    /// Event signature for reporting a failed update.
    /// </summary>
    public delegate void FirmwareUpdateFailedEvent(object sender, FirmwareUpdateFailedEventArgs eventArgs);

    public enum FirmwareUpdateProcessAction : byte
    {
        [I18NInformation(19335)]
        CompilingInformationAboutDevices,
        [I18NInformation(19337)]
        CleaningFileSystemOnProcessors,
        [I18NInformation(19369)]
        UploadingFirmwareFilesToProcessors,
        [I18NInformation(19370)]
        FoundDevicesToUpdate,
        [I18NInformation(19368)]
        UpdatingDevicesWithUploadedFirmwareFiles,
        [I18NInformation(19371)]
        FirmwareUpdateFinished,
        /// <summary>
        /// Unlike the other stages, it has no I18NInformation.
        /// </summary>
        ReadyForNextDeviceType,
        // members named by 007, written here; numbers not in the first commit
        FirmwareUpdateFailed,
        // members named by 047, written here; numbers not in the first commit
        OpeningSession = 17,
        UpdatingDevice = 19
    }

    /// <summary>
    /// Event signature for moving between FirmwareUpdateProcessAction stages.
    /// </summary>
    public delegate void FirmwareUpdateProcessProgressUpdateEventDelegate(object sender, FirmwareUpdateProcessProgressUpdateEventArgs eventArgs);

    public enum LinkCommandsStatus : byte
    {
        [I18NInformation(17249)]
        NoCommandsSent,
        [I18NInformation(17250)]
        CommandsAreInProgress,
        [I18NInformation(17251)]
        CommandsStoppedAsLastCommandTimedOut,
        [I18NInformation(17252)]
        CommandsStoppedAsLastCommandFailedWithUnknownError,
        [I18NInformation(17253)]
        CommandsStoppedAsDeviceFamilyTimedOut,
        [I18NInformation(17254)]
        CommandsStoppedAsNoDevicesWereFound,
        [I18NInformation(17255)]
        SetUpgradeModeFailed,
        [I18NInformation(17256)]
        AllCommandsSuccessfullyFinished,
        /// <summary>
        /// One of three states without an I18NInformation number, along with
        /// UpdateNeedsGuiRestartForLink.
        /// </summary>
        IsCancelRequested,
        [I18NInformation(18307)]
        UpdateAlreadyStartedOnLink,
        [I18NInformation(3472)]
        DatabaseDownloadingProgressOnLink,
        [I18NInformation(18260)]
        UploadFirmwareFileFailed,
        UpdateNeedsGuiRestartForLink
    }

    /// <summary>
    /// Event signature for progress reports, typed by TaskTypeOfProgress.
    /// </summary>
    public delegate void ProgressEventDelegate(object sender, ProgressEventArgs eventArgs);

    public enum TaskTypeOfProgress : byte
    {
        [I18NInformation(8377)]
        File,
        [I18NInformation(8378)]
        Device,
        [I18NInformation(3121)]
        Processor,
        /// <summary>
        /// The only task type without an I18NInformation number.
        /// </summary>
        DeviceClass
    }
}
