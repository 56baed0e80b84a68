/*
 * Names each step and keys its result. The configured step list sets the run order, and it does
 * not use SaveProject.
 */
namespace Belridor.ProcessorTransfer;

public enum TransferStepType
{
    CheckProcessorActivationStatus,
    SaveProject,
    CheckProcessorConnectionStatus,
    UpgradeProcessorFirmware,
    SyncProcessorTweak,
    PrepareBeforeTransferDBCreation,
    RunAuditRules,
    CreateTransferDatabase,
    UploadTransferDatabase,
    InformProcessorAfterDBUpload
}
