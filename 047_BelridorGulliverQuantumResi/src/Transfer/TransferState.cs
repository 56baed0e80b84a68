/*
 * Every state a transfer or publish can report, from start through validation, compiling, sending
 * files and component transfer to success or failure. Members with an I18N attribute carry a
 * display string and the rest do not, so only the former can be shown by label.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Transfer
{
    public enum TransferState
    {
        /// <summary>
        /// No member has an explicit value, so inserting one mid-list shifts the number of every
        /// later member; stored or compared numbers change with it.
        /// </summary>
        NotStarted,
        [I18NInformation(11273)]
        Start,
        [I18NInformation(11274)]
        Cancel,
        Finish,
        [I18NInformation(11275)]
        SuccessfulOnline,
        [I18NInformation(22465)]
        SuccessfulOffline,
        Fail,
        /// <summary>
        /// PCFailure, PCSystemFailure and SystemDevicesFailure share one display string, so the
        /// label alone cannot tell them apart.
        /// </summary>
        [I18NInformation(7144)]
        PCFailure,
        [I18NInformation(7144)]
        PCSystemFailure,
        [I18NInformation(7144)]
        SystemDevicesFailure,
        [I18NInformation(11264)]
        ProcessorValidation,
        [I18NInformation(11265)]
        OSUpdate,
        [I18NInformation(11266)]
        PreCompile,
        [I18NInformation(11267)]
        Compile,
        [I18NInformation(11268)]
        CleanMem,
        [I18NInformation(11269)]
        SendFiles,
        /// <summary>
        /// PostTransferOffline and PostTransferOnline also share one display string.
        /// </summary>
        [I18NInformation(11270)]
        PostTransferOffline,
        [I18NInformation(11270)]
        PostTransferOnline,
        [I18NInformation(2751)]
        ComponentTransfer,
        StartComponentTransfer,
        ComponentTransferFinished,
        RetryComponentTransfer,
        ComponentTransferFail,
        StartFilePublishing,
        FilePublishingFinished,
        FilePublishingFail,
        [I18NInformation(14244)]
        FinishWithNoComponentToTransfer,
        TransferStopped,
        ExtractPersistentObject,
        [I18NInformation(32523)]
        PrepareForTransfer,
        [I18NInformation(32598)]
        CompleteDatabaseTransfer,
        WriteFile,
        TweakAndSync,
        // members named by 047, written here; numbers not in the first commit
        PowerUp = 36,
        Ok = 37,
    }
}
