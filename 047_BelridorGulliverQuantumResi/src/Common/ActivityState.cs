/*
 * Activity monitor states: whether the activity is needed, start, cancel and outcomes, then the
 * transfer phases. Tagged members carry an I18NInformation display id.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using System.Diagnostics.CodeAnalysis;

namespace Belridor.Gulliver.QuantumResi.Common
{    
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public enum ActivityState
    {
        NotStarted,
        NotRequired,
        Required,
        RequiredOnCommunicationFaliure,
        [I18NInformation(11273)]
        Start,
        [I18NInformation(11274)]
        Cancel,
        Finish,
        /// <summary>
        /// SuccessfulOnline and SuccessfulOffline share one display id, so only the enum value
        /// tells them apart.
        /// </summary>
        [I18NInformation(11275)]
        SuccessfulOnline,
        [I18NInformation(11275)]
        SuccessfulOffline,
        Fail,
        /// <summary>
        /// All three failure kinds share a single display id.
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
        /// Both post-transfer phases share one display id as well.
        /// </summary>
        [I18NInformation(11270)]
        PostTransferOffline,
        [I18NInformation(11270)]
        PostTransferOnline,
        [I18NInformation(2751)]
        ComponentTransfer
    }
}
