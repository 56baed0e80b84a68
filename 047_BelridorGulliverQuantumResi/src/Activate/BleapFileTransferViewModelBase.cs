/*
 * Tracks the processor link node selected in the Oblania or CCA activate views and routes
 * activation-related UI events to abstract hooks that each Bluetooth sync step implements. Event
 * filters run before the handlers, so each handler sees only its own UI context and payload type.
 * The next and previous step commands call abstract methods, so the step logic itself lives in
 * subclasses. Switching to the Activate tab calls ResetViewState. Two helpers read project-wide
 * state: one checks for any link-assigned device, and the other resets lamp activation status on
 * the selected link.
 */
using System.Linq;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    public abstract class BleapFileTransferViewModelBase : ViewModelBase, IBleapStepViewModel
    {
        private PegasusLinkNodeModelView selectedProcessorLinkNode;

        public PegasusLinkNodeModelView SelectedProcessorLinkNode
        {
            get
            {
                return selectedProcessorLinkNode;
            }
            set
            {
                if (selectedProcessorLinkNode != value)
                {
                    selectedProcessorLinkNode = value;

                    RaisePropertyChangedEvent("SelectedProcessorLinkNode");
                }
            }
        }

        /// <summary>
        /// Always reports ClaimDataSync, whatever the current state, so this step identifies itself
        /// the same way to every consumer.
        /// </summary>
        public BLEActivateTask BLEActivateTask
        {
            get
            {
                return BLEActivateTask.ClaimDataSync;
            }
        }

        private ActivateAction currentActivationAction;
        public ActivateAction CurrentActivationAction
        {
            get
            {
                return currentActivationAction;
            }
            set
            {
                if (currentActivationAction != value)
                {
                    currentActivationAction = value;

                    RaisePropertyChangedEvent("CurrentActivationAction");
                }
            }
        }

        public ICommand OpenAppDowloadViewCommand { get; private set; }

        /// <summary>
        /// The protected setters let a subclass replace these commands after ConfigureCommands has
        /// assigned the defaults.
        /// </summary>
        public ICommand ProceedToNextStepCommand { get; protected set; }
        public ICommand ProceedToPreviousStepCommand { get; protected set; }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            OpenAppDowloadViewCommand = new DelegateCommand<object>(OpenAppDowloadView);
            ProceedToNextStepCommand = new DelegateCommand<object>(ProceedToNextStep);
            ProceedToPreviousStepCommand = new DelegateCommand<object>(ProceedToPreviousStep);
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            // Only selections in the Oblania or CCA activate contexts whose payload is a
            // PegasusLinkNodeModelView get through, which is why OnObjectSelected can cast
            // args.Data without a check.
            SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnObjectSelected, (args) => QuantumResiUIContext.IsUIContextForActivateOblaniaOrCcaDevices(args.UIContext) && args.Data is PegasusLinkNodeModelView);
            SubscribeToEvent<ObjectDeSelectedEvent, UIEventArgs>(OnObjectDeSelected, (args) => QuantumResiUIContext.IsUIContextForActivateOblaniaOrCcaDevices(args.UIContext) && args.Data is PegasusLinkNodeModelView);
            // Null Data is filtered out before IsActivateOblaniaOrActivateCcaAndCcxDevicesAction is
            // called on it.
            SubscribeToEvent<ActionSelectorChangedEvent<ActivateAction>, UIEventArgs<ActivateAction>>(OnActivateActionChanged, (args) => (args.Data != null) && ActivateAction.IsActivateOblaniaOrActivateCcaAndCcxDevicesAction(args.Data));
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnActivationEvents, (UICommunicationType)QuantumResiUICommunicationType.ActivationEvents);
            // Reacts only to tab change requests raised from the Application context.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(UIContextChanged, (UICommunicationType)QuantumResiUICommunicationType.ApplicationTabChageRequested, args => args.UIContext == UIContext.Application);
        }

        protected virtual void OnActivationEvents(UICommunicationEventArgs args)
        {
            // Dispatches on the pair of UI context and payload type, and an event matching neither
            // pair is ignored.
            if (args.UIContext == QuantumResiUIContext.ActivateCcaAndCcxDevices && args.Data is ActivationMethodForCCX)
            {
                OnActivationMethodForCcxChanged(args);
            }
            else if (args.UIContext == QuantumResiUIContext.ActivateOblaniaDevices && args.Data is BLEDataSyncChannel)
            {
                OnOblaniaDataSyncChannelChanged(args);
            }
        }

        private void UIContextChanged(UICommunicationEventArgs args)
        {
            // The payload is expected to be an object array carrying the requested tab at index 1,
            // so cancelled requests, non-array data and arrays shorter than two items are ignored.
            object[] uiContextInfo = args.Data as object[];

            if (!args.Cancel && uiContextInfo != null && uiContextInfo.Length > 1)
            {
                ApplicationMainTab appTab = uiContextInfo[1] as ApplicationMainTab;

                // View state is reset only when the Activate tab is the one being requested.
                if (appTab != null && appTab == ApplicationMainTab.Activate)
                {
                    UIContextChanged();
                }
            }
        }

        /// <summary>
        /// Virtual so a subclass can add work on a tab switch, and by default it only resets view
        /// state.
        /// </summary>
        protected virtual void UIContextChanged()
        {
            ResetViewState();
        }

        protected abstract void OnOblaniaDataSyncChannelChanged(UICommunicationEventArgs obj);
        protected abstract void OnActivationMethodForCcxChanged(UICommunicationEventArgs obj);
        protected abstract void OnActivateActionChanged(UIEventArgs<ActivateAction> args);
        protected abstract void ProceedToPreviousStep(object obj);
        protected abstract void ProceedToNextStep(object obj);
        protected abstract void ResetViewState();

        private void OnObjectSelected(UIEventArgs args)
        {
            SelectedProcessorLinkNode = (PegasusLinkNodeModelView)args.Data;
        }

        private void OnObjectDeSelected(UIEventArgs args)
        {
            // Any deselection passing the filter clears the selection, whichever node was
            // deselected.
            SelectedProcessorLinkNode = null;
        }

        private void OpenAppDowloadView(object obj)
        {
            DialogHandle dialog = PrepareDialog("DownloadActivationAppView");
            // The dialog key matches the name that DownloadActivationAppViewModel filters on when
            // the dialog is cleared.
            ShowViewAsModalDialog(dialog, languageManager.GetString(I18NStringKey.MessageBox_Needs_Smartphone_App));
        }

        protected bool IsLinkAssignedDevicePresent()
        {
            var allAreas = DomainObjects.Project.Fetch().GetRootArea().GetAllLeafAreas(false);

            // True if any leaf area has a smart lamp or a control device whose link node has
            // LinkAssignedTo set, and a lamp with no link node is skipped by the null-conditional.
            return ((allAreas.SelectMany(area => area.GetSmartLamps().OfType<DomainObjects.SmartLamp>()).Any(lamp => lamp.BleapLinkNode?.LinkAssignedTo is not null))
                || (allAreas.SelectMany(area => area.GetAllControlDevices()).Any(device => device.BleapLinkNode is not null && device.BleapLinkNode.LinkAssignedTo is not null)));
        }

        protected void ResetDeviceStatusForLamps()
        {
            // Does nothing when no link node is selected.
            if (this.SelectedProcessorLinkNode is not null)
            {
                // Each device on the filtered list is mapped to its activatable parent, and the
                // parent's status becomes AlreadyActivated if IsActivated is true, otherwise
                // NotActivatedOrManualPairingRequired.
                this.SelectedProcessorLinkNode.DeviceNodesOnAssignedLinkFiltered
                .Select(device => device.ActivatableParentModelView)
                .ForEach(device => device.DeviceStatus = device.IsActivated ? DeviceActivationStates.AlreadyActivated : DeviceActivationStates.NotActivatedOrManualPairingRequired);
            }
        }
    }
}
