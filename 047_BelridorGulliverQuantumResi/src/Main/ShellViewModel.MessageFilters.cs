/*
 * Decides which incoming UI messages the shell view model reacts to, with one bool predicate per
 * message kind. Each predicate reads only the event's UIContext, its Data payload or both, and
 * touches no view model state, so they can run in any order and any number of times without side
 * effects.
 */
using System.Collections.Generic;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.QuantumResi.Activate;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Transfer;

namespace Belridor.Gulliver.QuantumResi.Main
{
    public partial class ShellViewModel : ViewModelBase, ISupportFileConsumer
    {
        #region ViewCommunication

        private bool UICommunication_ReceiveMessage_FloorPlan(UICommunicationEventArgs args)
        {
            return args.UIContext == QuantumResiUIContext.FloorPlan;
        }

        private bool UICommunication_ReceiveMessage_TransferProcessorToMyRoomUI(UICommunicationEventArgs args)
        {
            // Both conditions must hold: the Transfer context and a payload that is a
            // TransferState or exactly a List<object>. A List<string> fails, because generic class
            // types are not covariant.
            return args.UIContext == UIContext.Transfer &&
                   (args.Data is TransferState || args.Data is List<object>);
        }

        private bool UICommunication_ReceiveMessage_ActivationProgressChanged(UICommunicationEventArgs args)
        {
            // The type test runs first, so the casts after && never see any other payload type.
            // Only these five activation states pass; every other ActivationState value returns
            // false, and the context is never checked.
            return
                args.Data is ActivationState
                &&
                ((((ActivationState)args.Data) == ActivationState.AddressingModeExited) ||
                (((ActivationState)args.Data) == ActivationState.InitiateActivationVerification) ||
                (((ActivationState)args.Data) == ActivationState.ExitActivationVerification) ||
                (((ActivationState)args.Data) == ActivationState.ProcessorActivationStateChanging) ||
                ((ActivationState)args.Data) == ActivationState.ProcessorActivationStateChanged);
        }

        private bool UIEventHandlerActionExecuted_UIAction_NewProject_Open(UIEventArgs args)
        {
            return args.UIContext == UIContext.Application &&
                   args.Data is ApplicationMainTab;
        }

        /// <summary>
        /// Matches exactly the same messages as UICommunication_ActivateProject_ShowProjectWizard,
        /// since both test only for the ProjectWizard context.
        /// </summary>
        private bool UICommunication_ReceiveMessage_ProjectWizardDataComplete(UICommunicationEventArgs args)
        {
            return args.UIContext == QuantumResiUIContext.ProjectWizard;
        }

        private bool PrepareViewToEdit(UIEventArgs args)
        {
            // Context is ignored entirely; any EditOption payload matches.
            return args.Data is EditOption;
        }

        private bool UICommunication_ReceiveMessage_ActivateProgDeviceWorkflow(UICommunicationEventArgs args)
        {
            return args.UIContext == UIContext.Activate;
        }

        private bool UICommunication_ActivateProject_ShowProjectWizard(UICommunicationEventArgs args)
        {
            return args.UIContext == QuantumResiUIContext.ProjectWizard;
        }
        private bool UICommunication_data_ShowActivationStatusChanged(UICommunicationEventArgs args)
        {
            // Either of the two contexts matches, and the payload is not inspected.
            return args.UIContext == QuantumResiUIContext.ProjectProperties || args.UIContext == QuantumResiUIContext.ActivateDevices;
        }

        private bool UICommunication_ReceiveMessage_IllumiationSettingChanged(UICommunicationEventArgs args)
        {
            // Short-circuit order guards each step: the array test comes before the casts, and the
            // length check before indexing. {true, 3} matches; {true, 3L} does not, because a
            // boxed long is not an int, and a three-element array fails even when its first two
            // items fit.
            return args.Data is object[] && ((object[])args.Data).Length == 2 && ((object[])args.Data)[0] is bool && ((object[])args.Data)[1] is int;
        }

        private bool CheckSaveAsPermission(UICommunicationEventArgs args)
        {
            return args.Data is SaveAsNewDesignOptionParams;
        }

        private bool UICommunication_ReceiveMessage_ProgrammingWorkflow(UICommunicationEventArgs args)
        {
            return args.UIContext == UIContext.Programming;
        }
        #endregion ViewCommunication
    }
}
