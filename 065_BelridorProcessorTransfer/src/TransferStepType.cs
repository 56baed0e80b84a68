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
    InformProcessorAfterDBUpload,
    // members named by 047, written here; numbers not in the first commit
    DataPump = 10,
    GetLinkedProcessorsOrAllHubsInSystem = 11,
    GetProcessorConnectivityInformation = 12,
    GetUpgradeInformation = 13,
    RemoteTransfer = 14,
    SearchForMissingInformation = 15
}
