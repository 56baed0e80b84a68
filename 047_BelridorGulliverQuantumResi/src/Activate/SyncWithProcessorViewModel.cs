/*
 * Drives the processor sync step by tracking two flags: whether a transfer is running, which locks
 * the sync and move-on commands, and whether the processor still needs a transfer. Transfer state
 * events, a sync-button status event from the details view, tab changes and activate-action
 * changes all feed these flags through event subscriptions. Starting a sync only publishes a
 * request; the running flag is set when a Start state or a status event comes back. Each status
 * event also runs a notification detector, which checks object state when a sync starts and shows
 * notifications when it ends.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.QuantumResi.Transfer;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.Notifications;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    public class SyncWithProcessorViewModel : ViewModelBase
    {
        private IProjectNotificationDetector notificationDetector;
        public IProjectNotificationDetector NotificationDetector
        {
            get
            {
                // The detector is created and initialized on first read, so the getter never
                // returns null. Setting null makes the next read build a fresh default detector.
                if (notificationDetector == null)
                {
                    notificationDetector = new LinkAssignedOmnikeetControllerFirmwareNotificationDetector();
                    this.notificationDetector.Initialize();
                }
                return notificationDetector;
            }

            set
            {
                if (notificationDetector != value)
                {
                    notificationDetector = value;
                    RaisePropertyChangedEvent("NotificationDetector");
                }
            }
        }
        #region Private

        private bool isTransferInProgress;
        #endregion

        /// <summary>
        /// Starts true: a transfer is assumed to be needed until a transfer finishes or a BLE sync
        /// is requested.
        /// </summary>
        private bool isTransferRequired = true;
        internal bool IsTransferInProgress
        {
            get
            {
                return this.isTransferInProgress;
            }
            // Raises CanExecuteChanged on both commands instead of a property event, so the
            // buttons re-query their enabled state. The commands must already exist from
            // ConfigureCommands before this setter runs with a changed value.
            private set
            {
                if (this.isTransferInProgress != value)
                {
                    this.isTransferInProgress = value;
                    ((DelegateCommand<object>)this.SyncWithSystemCommand).RaiseCanExecuteChanged();
                    ((DelegateCommand<object>)this.MoveToAppSyncViewCommand).RaiseCanExecuteChanged();
                }
            }
        }

        public bool IsTransferRequired
        {
            get
            {
                return this.isTransferRequired;
            }
            private set
            {
                if (this.isTransferRequired != value)
                {
                    this.isTransferRequired = value;
                    RaisePropertyChangedEvent("IsTransferRequired");
                }
            }
        }

        public bool IsNewCcaCcxDeviceActivationScreenEnabled
        {
            get
            {
                return FeatureFlagType.NewCcaCcxDeviceActivationScreen.IsFeatureFlagEnabled();
            }
        }

        #region Commands

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            this.OpenAppDowloadViewCommand = new DelegateCommand<object>(OpenAppDowloadView);
            // Both step commands share the same guard and are disabled while a transfer is in
            // progress. The app download command has no guard.
            this.MoveToAppSyncViewCommand = new DelegateCommand<object>(MoveToAppSyncView, CanMoveToAppSyncView);
            this.SyncWithSystemCommand = new DelegateCommand<object>(SyncWithSystem, CanSyncWithSystem);
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            // Transfer events are taken only for the Transfer context and with a TransferState or
            // list payload, which OnTransferStateEvent unpacks.
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(OnTransferStateEvent, QuantumResiUICommunicationType.TransferEvents,
                (args) => { return args.UIContext == UIContext.Transfer && (args.Data is TransferState || args.Data is List<object>);});
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(OnTabChangeRequested, QuantumResiUICommunicationType.ApplicationTabChageRequested,
                (args) => { return args.UIContext == UIContext.Application; });
            this.SubscribeToEvent<ActionSelectorChangedEvent<ActivateAction>, UIEventArgs<ActivateAction>>(OnActivateActionChanged);

            // Status updates from the details view carry a bool that means a sync is running;
            // ToggleSyncButtonState handles them.
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(ToggleSyncButtonState, QuantumResiUICommunicationType.UpdateSyncButtonStatusOnActivation,
               (args) => { return args.UIContext == QuantumResiUIContext.ActivateOblaniaDevicesDetailsView; });
        }

        public ICommand OpenAppDowloadViewCommand { get; private set; }

        public ICommand MoveToAppSyncViewCommand { get; private set; }

        public ICommand SyncWithSystemCommand { get; private set; }

        private void OpenAppDowloadView(object obj)
        {
            var dialogHandle = this.PrepareDialog("DownloadActivationAppView");

            this.ShowViewAsModalDialog(dialogHandle, ViewModelBase.languageManager.GetString(I18NStringKey.AC214_AppDevicesActivaionCanceledMessage));
        }

        private void MoveToAppSyncView(object obj)
        {
            UICommunicationEventArgs args = new UICommunicationEventArgs(QuantumResiUIContext.ActivateOblaniaDevices, QuantumResiUICommunicationType.ActivationEvents, BLEActivateTask.ClaimDataSync);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
        }

        private void SyncWithSystem(object obj)
        {

            // A bool parameter requests a sync, with true meaning a BLE sync. Any other parameter,
            // including null, only releases the in-progress lock.
            if (obj is bool)
            {
                bool isBleSync = (bool)obj;
                var args = new UICommunicationEventArgs(this.UIContext, QuantumResiUICommunicationType.StartActivationDataSync, isBleSync);
                EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
                // A BLE sync clears the transfer-required flag at once. A USB request leaves it
                // set until a Finish state arrives.
                if (isBleSync)
                {
                    this.IsTransferRequired = false;
                }
            }
            else
            {
                this.IsTransferInProgress = false;
            }
        }

        /// <summary>
        /// Last event publised before navigation away from this view.
        /// </summary>
        /// <param name="args"></param>
        protected void OnActivateActionChanged(UIEventArgs<ActivateAction> args)
        {
            // Leaving for any other activate action marks the transfer as needed again, so
            // returning to this step starts from the required state.
            if (args != null && args.Data != null && !args.Data.Equals(ActivateAction.ActivateOblaniaDevices))
            {
                this.IsTransferRequired = true;
            }
        }

        private void OnTabChangeRequested(UICommunicationEventArgs args)
        {
            var tabParams = args.Data as object[];
            // Expects an object array whose second entry is the target tab. A cancelled request,
            // or any other shape, leaves the flag unchanged.
            if (!args.Cancel && tabParams != null && tabParams.Length > 1 && tabParams[1] is ApplicationMainTab)
            {
                this.IsTransferRequired = true;
            }
        }

        private bool CanSyncWithSystem(object parameter)
        {
            return !this.IsTransferInProgress;
        }

        private bool CanMoveToAppSyncView(object parameter)
        {
            return !this.IsTransferInProgress;
        }

        private void OnTransferStateEvent(UICommunicationEventArgs args)
        {
            TransferState state;
            // A list payload must carry the TransferState as its first element; otherwise the data
            // itself is the state.
            if (args.Data is List<object>)
            {
                state = (TransferState)((List<object>)args.Data)[0];
            }
            else
            {
                state = (TransferState)args.Data;
            }

            // A cancelled event always unlocks the commands, whatever state it carries.
            if (args.Cancel)
            {
                this.IsTransferInProgress = false;
            }
            else
            {
                switch (state)
                {
                    case TransferState.Start:
                        this.IsTransferInProgress = true;
                        break;
                    // Both finish states mean the data reached the processor, so the step no
                    // longer asks for a transfer.
                    case TransferState.Finish:
                    case TransferState.FinishWithNoComponentToTransfer:
                        this.IsTransferInProgress = false;
                        this.IsTransferRequired = false;
                        break;
                    // Unsuccessful ends only unlock the commands and keep IsTransferRequired as it
                    // was. States that are not listed change nothing.
                    case TransferState.Cancel:
                    case TransferState.Fail:
                    case TransferState.TransferStopped:
                        this.IsTransferInProgress = false;
                        break;
                }
            }
        }
        #endregion

        /// <summary>
        /// Toggle Sync Button state based on sync status.
        /// </summary>
        /// <param name="args"></param>
        public void ToggleSyncButtonState(UICommunicationEventArgs args)
        {
            if (args != null && args.Data is bool)
            {
                // Set before the detector runs because RunNotificationDetector branches on it. For
                // example, true first snapshots object state, and a later false shows any
                // resulting notifications. The detector runs even when the value did not change.
                IsTransferInProgress = (bool)args.Data;
                RunNotificationDetector();
            }
        }

        /// <summary>
        /// Run Notification Detector
        /// Check Domain Object state on sync start and show notification on sync end for notification detector.
        ///</summary>
        private void RunNotificationDetector()
        {
            // Reading NotificationDetector here creates the detector on first use.
            if (IsTransferInProgress)
            {
                this.NotificationDetector.CheckDomainObjectStateOnUIEvent();
            }
            else
            {
                this.NotificationDetector.ShowNotificationOnUIEventIfNecessary();
            }
        }
    }
}
