/*
 * Drives the advanced ballast addressing and diagnostics popups for one DALI loop, and also serves
 * as the addressing callback for that loop's communicator. A session is a chain of asynchronous
 * steps: a firmware check, an enter-addressing request, an initialize request, a reply carrying
 * bitmaps of addressed, unaddressed and missing ballasts, and then one status query per listed
 * ballast. Each step is answered through a Process method that moves the work onto the UI thread.
 * Every outgoing request first arms the shared one-shot wait timer and each reply disposes it, so
 * a reply that never comes ends in the timeout handler. The fetched ballasts live in one
 * observable collection whose default view is refreshed whenever the status filter selection
 * changes. Subclasses supply unaddressed ballasts, default filters and screen-specific behavior
 * through the virtual hooks.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Activate;
using Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.Common;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using I18NData = Belridor.Gulliver.Infrastructure.I18N.I18NStringKey;
using ParameterType = Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.ParameterTypeInIncomingCommandParametersDictionary;
using static Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType.DevOrLinkInitializeCommand;
using static Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType.DeviceOrLinkCommandStatusCommand;
using static Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType.DuplicateBallastAddressResponseCommand;
using CommandType = Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType;

namespace Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.AdvanceAddressingOptions
{
    public class AdvanceBallastDiagnosticViewModelBase : ActivateBallastsViewModelBase, IBallastAdvanceAddressingCallback
    {
        private LinkNodeModelView selectedLoop;
        private ObservableCollection<BallastInfo> ballastInfoFetchedFromSpace;
        private BallastActivationState activationState;
        private int totalBallastsSelected;
        private int totalBallastsUpdated;
        /// <summary>
        /// Static, so the mode chosen when any window opens is seen by every instance of this
        /// view-model and its subclasses. OnWindowOpening sets it, DisplayBasicBallastScreen resets
        /// it to UnKnown, and ClosePopup picks the view to close from it.
        /// </summary>
        private static BallastAddressingMode selectedBallastAddressingMode;

        /// <summary>
        /// Due times handed to AddressingModeWaitTimer.Change: 12*1000*10 is 120000 for entering or
        /// exiting, 30*1000*10 is 300000 for initialization and 72*1000*10 is 720000 for
        /// finalization. The protected update window equals the enter/exit one at 120000, while
        /// each single status query uses a much shorter 8*1000 = 8000.
        /// </summary>
        private const int timeoutForEnterOrExitAddressing = 12 * 1000 * 10;
        private const int timeoutForBallastInitialization = 30 * 1000 * 10;
        private const int timeoutForBallastAddressingFinalization = 72 * 1000 * 10;
        protected const int timeoutForBallastUpdation = 12 * 1000 * 10;

        private BallastInfo currentlyFlashingBallast;
        /// <summary>
        /// Position in BallastInfoFetchedFromSpace of the ballast whose status query is
        /// outstanding. ResetActivationState sets it to 0, and QueryBallastStatus and
        /// ProcessQueryBallastResponse advance it, so the collection must not be reordered or
        /// replaced while a query walk is running.
        /// </summary>
        private int ballastIndexBeingQueried;

        public static List<DaliBallastStatus> BadBallastStatuses
        {
            get
            {
                // Built lazily on first read and kept in a static field, so every instance reads
                // the same four-entry list. AreAllBallastStatusesSelected and
                // SelectAllBallastStatus treat it, together with Good, as the complete filter set.
                if (badBallastStatuses == null)
                {
                    badBallastStatuses = new List<DaliBallastStatus>() { DaliBallastStatus.ControlFailure, DaliBallastStatus.LampFailure, DaliBallastStatus.MIA, DaliBallastStatus.PowerFailure };
                }
                return badBallastStatuses;
            }
        }

        /// <summary>
        /// Reset to false on every window opening in OnWindowOpening; nothing in this class sets it
        /// to true.
        /// </summary>
        protected bool isAddressingNewBallastMode = false;

        private string message;

        private static List<DaliBallastStatus> badBallastStatuses;
        private List<DaliBallastStatus> selectedBallastStatuses;

        public string Message
        {
            get
            {
                return message;
            }
            set
            {
                // Notifies only when the text actually differs, so assigning the same message
                // twice does not re-notify bindings; ResetActivationState clears it to null.
                if (message != value)
                {
                    message = value;
                    OnPropertyChanged(nameof(Message));
                }
            }
        }

        public BallastInfo CurrentlyFlashingBallast
        {
            get
            {
                return currentlyFlashingBallast;
            }
            set
            {
                // Compared by reference, so reassigning the same BallastInfo raises nothing.
                // FlashSelectedBallast relies on this reference to tell a second click on the
                // flashing ballast from a click on another one.
                if (value != currentlyFlashingBallast)
                {
                    currentlyFlashingBallast = value;
                    this.RaisePropertyChangedEvent(nameof(CurrentlyFlashingBallast));
                }
            }
        }

        /// <summary>
        /// Read-only access to the processor that OnObjectSelected assigns. Every flash, query,
        /// finalize and exit command in this class is sent through it.
        /// </summary>
        public ProcessorModelView ProcessorModelView
        {
            get { return processorModelView; }
        }

        /// <summary>
        /// Contains the link node
        /// </summary>
        public override LinkNodeModelView SelectedLoop
        {
            get
            {
                return selectedLoop;
            }
            set
            {
                if (selectedLoop != value)
                {
                    selectedLoop = value;
                    this.RaisePropertyChangedEvent(nameof(SelectedLoop));
                }
            }
        }

        /// <summary>
        /// Moves through EnteringAddressingMode, FetchingBallastStatus, BallastStatusFetched and
        /// Finalized on success, or to CommunicationFailure from the error path, and back to
        /// Unknown on reset. It is assigned from worker tasks as well as from the UI thread.
        /// </summary>
        public BallastActivationState ActivationState
        {
            get
            {
                return this.activationState;
            }
            set
            {
                if (value != this.activationState)
                {
                    this.activationState = value;
                    this.RaisePropertyChangedEvent(nameof(ActivationState));
                }
            }
        }

        /// <summary>
        /// Notifies only on a different value; ResetActivationState puts both counters back to 0 at
        /// the start of each session.
        /// </summary>
        public int TotalBallastsSelected
        {
            get { return totalBallastsSelected; }
            set
            {
                if (value != totalBallastsSelected)
                {
                    totalBallastsSelected = value;
                    RaisePropertyChangedEvent(nameof(TotalBallastsSelected));
                }
            }
        }

        public int TotalBallastsUpdated
        {
            get { return totalBallastsUpdated; }
            set
            {
                if (value != totalBallastsUpdated)
                {
                    totalBallastsUpdated = value;
                    RaisePropertyChangedEvent(nameof(TotalBallastsUpdated));
                }
            }
        }

        /// <summary>
        /// Of the commands set up here, only the exit command has a can-execute test (it reads
        /// IsWaitingForResponse), so this re-evaluates just that one.
        /// </summary>
        protected override void RecalculateCommandsExecutionState()
        {
            RaiseCanExecuteChanged<object>(ExitAddressingModeCommand);
        }

        public ICommand SelectDeselectBallastStatusCommand { get; protected set; }

        public ICommand SelectAllBallastStatusCommand { get; protected set; }

        public ICommand FlashSelectedBallastCommand { get; private set; }
        /// <summary>
        /// Always stops any flashing on the loop first, so at most one ballast flashes at a time.
        /// Clicking the ballast that is already flashing leaves the loop dark and clears
        /// CurrentlyFlashingBallast, which makes the command a toggle. Clicking a different ballast
        /// starts it flashing by its zero-based address and records it.
        /// </summary>
        private void FlashSelectedBallast(object commmandParameter)
        {
            StopBallastFlashing();
            BallastInfo ballastSelected = commmandParameter as BallastInfo;
            if (ballastSelected == CurrentlyFlashingBallast)
            {
                CurrentlyFlashingBallast = null;
            }
            else if (ballastSelected != null)
            {
                processorModelView.BallastStartFlashing(SelectedLoop, ballastSelected.ZeroBasedAddress);
                CurrentlyFlashingBallast = ballastSelected;
            }
        }

        /// <summary>
        /// Retargets flashing to currentlyFlashingBallastIndex, where -1 means no ballast. The
        /// index is cast to UInt16 before it is sent as a zero-based address.
        /// </summary>
        private void FlashBallastAtSelectedIndex()
        {
            StopBallastFlashing();
            if (currentlyFlashingBallastIndex != -1)
            {
                processorModelView.BallastStartFlashing(SelectedLoop, (UInt16)currentlyFlashingBallastIndex);
            }
        }

        public ICommand ExitAddressingModeCommand { get; private set; }

        /// <summary>
        /// Initialize state sent with the initialize request once entering addressing succeeds;
        /// subclasses override it. The enter request in EnterActivationMode always passes
        /// BallastAddressingNeeded, whatever this property returns.
        /// </summary>
        internal virtual InitializeState InitializeState
        {
            get { return InitializeState.BallastAddressingNeeded; }
        }

        public string SelectedBallastStatusesDisplayText
        {
            get
            {
                // Shows the localized word for all when Good and every bad status are selected.
                // Otherwise it joins the selected statuses in ascending enum-value order, each
                // followed by ", ", and trims the last two characters, so two statuses give "A, B,
                // " and then "A, B". An empty selection gives an empty string, and the emptiness
                // check keeps Remove from being called with a negative start index.
                string statusesSelectedDisplayText = string.Empty;

                if (AreAllBallastStatusesSelected)
                {
                    statusesSelectedDisplayText = languageManager.GetString(I18NData.I18N_ALL);
                }
                else
                {
                    foreach (DaliBallastStatus ballastStatus in SelectedBallastStatuses.OrderBy(x => (int)x))
                    {
                        statusesSelectedDisplayText = statusesSelectedDisplayText + ballastStatus.GetValueString() + ", ";
                    }

                    if (statusesSelectedDisplayText != string.Empty)
                    {
                        statusesSelectedDisplayText = statusesSelectedDisplayText.Remove(statusesSelectedDisplayText.Length - 2);
                    }
                }

                return statusesSelectedDisplayText;
            }
        }

        public bool AreAllBallastStatusesSelected
        {
            get
            {
                // True only when Good and all four bad statuses are present; only membership is
                // tested, so extra or duplicate entries do not matter.
                return SelectedBallastStatuses.Contains(DaliBallastStatus.Good) && BadBallastStatuses.All(status => SelectedBallastStatuses.Contains(status));
            }
        }

        public List<DaliBallastStatus> SelectedBallastStatuses
        {
            get
            {
                // Created on first read and then passed to the InitializeStatusFilters hook. The
                // field is assigned before the hook runs, so a subclass hook can add defaults
                // through this property without re-entering the creation branch. The base hook
                // adds nothing, which leaves the selection empty.
                if (selectedBallastStatuses == null)
                {
                    selectedBallastStatuses = new List<DaliBallastStatus>();
                    InitializeStatusFilters();
                }
                return selectedBallastStatuses;
            }
        }

        public BallastAddressingMode SelectedBallastAddressingMode
        {
            // Instance wrapper over the static field, so setting it on one view-model changes the
            // mode for all of them; the setter raises no change notification.
            get
            {
                return selectedBallastAddressingMode;
            }
            set
            {
                selectedBallastAddressingMode = value;
            }
        }

        public ObservableCollection<BallastInfo> BallastInfoFetchedFromSpace
        {
            get
            {
                // Created lazily so callers such as ResetActivationState can clear it before any
                // fetch. The setter notifies only on a new instance, which is how bindings and the
                // default collection view move to the sorted copy swapped in by
                // PopulateMIABallasts.
                if (ballastInfoFetchedFromSpace == null)
                {
                    ballastInfoFetchedFromSpace = new ObservableCollection<BallastInfo>();
                }
                return ballastInfoFetchedFromSpace;
            }
            set
            {
                if (ballastInfoFetchedFromSpace != value)
                {
                    ballastInfoFetchedFromSpace = value;
                    this.OnPropertyChanged(nameof(BallastInfoFetchedFromSpace));
                }
            }
        }

        protected override void AddressingModeTimeOut(object stateObject)
        {
            // Timer callback; forwards to the overridable handler so subclasses can change how a
            // missed reply is treated.
            AddressingModeTimeOutHandler(stateObject);
        }

        protected override void AddressingModeTimeOutHandler(object stateObject)
        {
            // First has the loop's communicator reset its expected-response parameters, then runs
            // the same error path that an explicit failure reply takes.
            BallastAddressingCommunicationsManager.Instance.GetBallastAddressingCommunicator(SelectedLoop?.LinkNode).ReSetExpectancyParametersAsNeeded();
            UpdateDisplayOnAddressingModeError();
        }

        protected void StartTimerAndWaitForResponse(int waitTime)
        {
            // Raises the waiting flag before arming the timer; the exit command's can-execute test
            // reads this flag. An infinite period makes the timer fire once, and calling this
            // again replaces the earlier due time instead of adding a second one.
            IsWaitingForResponse = true;
            AddressingModeWaitTimer.Change(waitTime, Timeout.Infinite);
        }

        protected void FinalizeBallastAddressing()
        {
            // Runs on a worker task so the UI thread is not held while the command is sent. The
            // timer is armed before the finalize command goes out because
            // HandleFinalizeAddressingResponse disposes it; if the reply came first, arming
            // afterwards would leave a stale timeout pending.
            Task.Factory.StartNew(() =>
            {
                // Start the timer
                StartTimerAndWaitForResponse(timeoutForBallastAddressingFinalization);
                // Command to finalize
                processorModelView.FinalizeAddressingModeCommand(SelectedLoop);
            });
        }

        protected void UpdateStatusOfLastActivity(ActivityTaskStatus status)
        {
            // Marks only the newest activity message; with no messages it does nothing.
            if (ActivityMessageCollection.Count > 0)
            {
                ActivityMessageCollection.Last().TaskStatus = status;
            }
        }

        protected override void UpdateDisplayOnAddressingModeError()
        {
            // Shared failure path for timeouts and error replies. It stops the wait and clears the
            // waiting flag first, which releases the exit command. If the communicator was
            // exiting, a dialog is queued on the dispatcher and the exit is still completed
            // through HandleExitAddressingResponse, which returns to the basic screen. Any other
            // failure leaves the popup in the CommunicationFailure state with the last activity
            // marked failed.
            DisposeTimerAndStopWaitingForResponse();
            IsWaitingForResponse = false;
            if (BallastAddressingCommunicationsManager.Instance.GetBallastAddressingCommunicator(SelectedLoop?.LinkNode).CurrentAddressingCommandMode == CurrentAddressingCommandMode.ExitingAddressingMode)
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    MessageDialogService.ShowInformation(languageManager.GetString(ConnectionToProcessorFailedErrorStringId));
                }));
                HandleExitAddressingResponse();
            }
            else
            {
                ActivationState = BallastActivationState.CommunicationFailure;
                UpdateStatusOfLastActivity(ActivityTaskStatus.Failed);
            }
        }

        protected override void OnObjectSelected(UIEventArgs eventArguments)
        {
            base.OnObjectSelected(eventArguments);
            // Reacts only to selections in the activate-ballasts context whose data is a
            // ballast-type link node; other selections stop after the base handling. The processor
            // is taken from the device behind the controlling link node of ESNForSelectedLoop, and
            // later flash, query and exit commands are sent to it.
            if (eventArguments.UIContext == QuantumResiUIContext.ActivateBallasts && eventArguments.Data is LinkNodeModelView)
            {
                LinkNodeModelView linkNode = eventArguments.Data as LinkNodeModelView;
                if (linkNode?.IsLinkTypeBallast == true)
                {
                    SelectedLoop = linkNode;
                    processorModelView = (ProcessorModelView)ESNForSelectedLoop.LinkNodeOnControllingProcessor.DeviceModelView;
                }
            }
        }

        /// <summary>
        /// Handles the ActivateBallastsWindowOpening event.
        /// </summary>
        /// <param name="args"></param>
        private void OnWindowOpening(UICommunicationEventArgs args)
        {
            RaiseCanExecuteChangedForCommand();
            // The cast cannot fail, because OnAdvanceBallastAddressing forwards only events whose
            // data is a BallastAddressingMode. It writes the static mode field, so every instance
            // sees the new mode.
            selectedBallastAddressingMode = (BallastAddressingMode)args.Data;
            this.isAddressingNewBallastMode = false;

            // Start activation activity only if the current window has focus. This is to prevent multiple activity messages when multiple usc windows are open.
            if (IsCurrentViewActive())
            {
                StartActivation();
            }
        }

        /// <summary>
        /// Check if the addressing mode should be entered on this space controller and starts the activation.
        /// </summary>
        protected override void StartActivation()
        {
            // IsCurrentViewActive returns false in this class, so a session starts only in a
            // subclass that reports its view as active.
            if (IsCurrentViewActive())
            {
                ResetActivationState();
                EnterActivationMode();
            }
        }

        protected virtual void ResetActivationState()
        {
            // Clears all per-session state before entering addressing, so nothing survives from a
            // previous loop or run. Resetting ballastIndexBeingQueried to 0 makes the next status
            // walk start at the first ballast.
            this.ActivationState = BallastActivationState.Unknown;
            this.ActivityMessageCollection.Clear();
            this.BallastInfoFetchedFromSpace.Clear();
            this.TotalBallastsUpdated = 0;
            this.TotalBallastsSelected = 0;
            ballastIndexBeingQueried = 0;

            Message = null;
        }

        private void ClosePopup(object commandParameters)
        {
            // Bound to ExitAddressingModeCommand. It stops flashing, then closes the popup view
            // named for the current static mode. Remapping shows an informational dialog before
            // closing, and an UnKnown mode closes nothing.
            this.StopBallastFlashing();
            switch (SelectedBallastAddressingMode)
            {
                case BallastAddressingMode.RemapBallastAddress:
                    this.MessageDialogService.ShowInformation(languageManager.GetString(I18NData.I18N_PSCD_BALLAST_ADV_ADD_DESCRIPTION));
                    this.ClosePopupView("RemapBallastAddressView");
                    break;
                case BallastAddressingMode.ResolveDuplicateAddress:
                    this.ClosePopupView("ResolveDuplicateAddressView");
                    break;
                case BallastAddressingMode.UnAddressBallast:
                    this.ClosePopupView("UnaddressBallastView");
                    break;
            }
        }

        protected void SelectDeselectBallastStatus(object commandParameters)
        {
            // Toggles one status in the filter selection; parameters of any other type are
            // ignored. After the change, the view is refreshed and the three dependent properties
            // are announced again.
            if (commandParameters is DaliBallastStatus)
            {
                DaliBallastStatus status = (DaliBallastStatus)commandParameters;

                if (SelectedBallastStatuses.Contains(status))
                {
                    SelectedBallastStatuses.Remove(status);
                }
                else
                {
                    SelectedBallastStatuses.Add(status);
                }

                RefreshBallastsOnFilterCriteriaChanged();
            }
        }

        private void RefreshBallastsOnFilterCriteriaChanged()
        {
            // The collection view is refreshed before the properties are announced.
            // SelectedBallastStatuses keeps the same list instance, so announcing it is what
            // prompts bindings to read its contents again.
            ApplyStatusFiltersToBallasts();

            this.OnPropertyChanged(nameof(SelectedBallastStatusesDisplayText));
            this.OnPropertyChanged(nameof(SelectedBallastStatuses));
            this.OnPropertyChanged(nameof(AreAllBallastStatusesSelected));
        }

        protected virtual void ApplyStatusFiltersToBallasts()
        {
            // Refreshing the default view makes it re-evaluate any filter it carries against the
            // current SelectedBallastStatuses; without a view there is nothing to refresh.
            ICollectionView ballastsView = CollectionViewSource.GetDefaultView(BallastInfoFetchedFromSpace);
            if (ballastsView != null)
            {
                ballastsView.Refresh();
            }
        }

        protected virtual void InitializeStatusFilters()
        {
        }

        protected void SelectAllBallastStatus(object commandParameters)
        {
            // Toggles between the full set and bad-only. If every status was selected, the list is
            // cleared and only the four bad statuses are added back, so Good drops out. Otherwise
            // Good and the four bad statuses are added to the emptied list. Clearing first keeps
            // entries unique: a selection of Good and MIA becomes all five statuses, and a full
            // selection becomes the four bad ones.
            bool original = AreAllBallastStatusesSelected;
            SelectedBallastStatuses.Clear();
            if (!original)
            {
                SelectedBallastStatuses.Add(DaliBallastStatus.Good);
            }

            foreach (DaliBallastStatus status in BadBallastStatuses)
            {
                SelectedBallastStatuses.Add(status);
            }

            RefreshBallastsOnFilterCriteriaChanged();
        }

        private void ExitAddressingMode()
        {
            // Stops flashing before exit is sent, so no ballast is left flashing once addressing
            // mode ends.
            this.StopBallastFlashing();
            ExitActivationForCurrentLoop();
        }

        protected virtual void RaiseCanExecuteChangedForCommand()
        {

        }

        private async void EnterActivationMode()
        {
            // Runs the entering hook and moves to EnteringAddressingMode before the firmware
            // revision of the loop's enclosure device is fetched. The session then either is
            // refused or sends the enter request on a worker task.
            OnEnteringActivationMode();
            ActivationState = BallastActivationState.EnteringAddressingMode;

            EnclosureDeviceModelView daliDevice = SelectedLoop?.DeviceModelView as EnclosureDeviceModelView;

            //Check if the Connected Dali device has valid firmware version for advance address-ing
            Task<string> fetchFirmwareRevOnDaliDevice = BallastCommunicationHelper.FetchFirmwareRevOnDaliDevice(daliDevice);
            await fetchFirmwareRevOnDaliDevice;
            // The awaited task has already completed at this point, so Result returns without
            // blocking.
            string firmwareRev = fetchFirmwareRevOnDaliDevice.Result;
            // Only a non-empty revision that compares below "0.10.2" blocks the session; an empty
            // or null revision skips the check and goes on to enter addressing. On refusal, the
            // error path runs with no request outstanding.
            if (!string.IsNullOrEmpty(firmwareRev) && FirmwareRevStatus.CompareFirmwareRevs(firmwareRev, "0.10.2") == -1)
            {
                this.MessageDialogService.ShowInformation(languageManager.GetString(I18NData.PSCD_A_BALLASTS_VERSION_SMALLER_THAN_0_10_2_MSG, daliDevice?.FullPathWithoutAreaWithAngleSeparator));
                UpdateDisplayOnAddressingModeError();
            }
            else
            {
                // The timer is armed before the request, as on the other request paths. This
                // view-model is passed as the IBallastAdvanceAddressingCallback that receives the
                // reply through ProcessEnterAddressingModeResponse.
                await Task.Factory.StartNew(() =>
                {
                    // Start wait timer
                    StartTimerAndWaitForResponse(timeoutForEnterOrExitAddressing);
                    // Request to enter initialzie addrsssing
                    BallastAddressingCommunicationsManager.Instance.GetBallastAddressingCommunicator(SelectedLoop?.LinkNode).EnterAddressingMode(InitializeState.BallastAddressingNeeded, this);
                });
            }
        }

        protected override void ConfigureCommands()
        {
            // The exit command is disabled while a reply is awaited, so the popup cannot be closed
            // mid-request; flashing has no can-execute test.
            ExitAddressingModeCommand = new DelegateCommand<object>(ClosePopup, (parameters) => !IsWaitingForResponse);
            FlashSelectedBallastCommand = new DelegateCommand<object>(FlashSelectedBallast);
        }

        /// <summary>
        /// Configures the event subscriptions.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // Adds a subscription only to AdvanceBallastAddressing events from the
            // activate-ballasts context, on top of the base subscriptions.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnAdvanceBallastAddressing, QuantumResiUICommunicationType.AdvanceBallastAddressing, (args) => args.UIContext == QuantumResiUIContext.ActivateBallasts, false);
        }

        protected virtual void OnAdvanceBallastAddressing(UICommunicationEventArgs args)
        {
            // Events whose data is not a BallastAddressingMode are dropped, which is what lets
            // OnWindowOpening cast without a check.
            if (args.Data is BallastAddressingMode)
            {
                OnWindowOpening(args);
            }
        }

        /// <summary>
        /// Handles the event ActivateOrDeActivateBallastAddressable
        /// </summary>
        /// <param name="obj"></param>
        protected virtual void OnExitingActivationMode(object obj)
        {
            // Only the active view reacts, so with several windows open only one sends exit. The
            // UI stays disabled until HandleExitAddressingResponse enables it again.
            if (IsCurrentViewActive())
            {
                DisableUI();
                ExitAddressingMode();
            }
        }

        /// <summary>
        /// Activation is completely successfull deactivate all and publish
        /// </summary>
        protected void DisplayBasicBallastScreen()
        {
            // Queued at Background priority, so it runs after higher-priority dispatcher work. It
            // leaves addressing mode locally and resets the static mode to UnKnown. It then
            // publishes two activation events in order: first the switch to the basic activation
            // screen, then addressing mode exited.
            Dispatcher.BeginInvoke(new DispatcherOperationCallback((param) =>
            {
                IsInAddressingMode = false;
                this.SelectedBallastAddressingMode = BallastAddressingMode.UnKnown;
                UICommunicationEventArgs args = new UICommunicationEventArgs(QuantumResiUIContext.ActivateBallasts, QuantumResiUICommunicationType.ActivationEvents, BallastActivationMode.Basic);
                EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
                args = new UICommunicationEventArgs(QuantumResiUIContext.ActivateBallasts, QuantumResiUICommunicationType.ActivationEvents, Belridor.Gulliver.QuantumResi.Activate.ActivationState.AddressingModeExited);
                EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
                return null;
            }), DispatcherPriority.Background, new object());
        }

        /// <summary>
        /// Performs operations required when entering activation mode.
        /// </summary>
        protected virtual void OnEnteringActivationMode()
        {

        }

        /// <summary>
        /// Stops the ballast flashing if any going on.
        /// </summary>
        protected void StopBallastFlashing()
        {
            // Sent for the whole loop even when nothing is flashing, so SelectedLoop and the
            // processor have to be set before any caller reaches it.
            this.processorModelView.BallastStopFlashing(this.SelectedLoop);
        }

        /// <summary>
        /// Part of the callback contract; this class takes no action on lists of addressed or
        /// failed ballasts.
        /// </summary>
        public void ProcessAddressedBallastsReponse(List<EnclosureDevice> addressedBallasts)
        {
        }

        public void ProcessFailedBallastsResponse(List<EnclosureDevice> failedBallasts)
        {
        }

        protected virtual void OnBallastsFetched()
        {
        }

        /// <summary>
        /// Processes the response of unaddressed ballasts.
        /// Request command to query LLI for ballast status of the unaddressed ballasts
        /// </summary>
        /// <param name="unaddressedBallastsMap"></param>
        public virtual void ProcessUnaddressedBallastsResponse(Dictionary<LinkNode, List<bool>> unaddressedBallastsMap)
        {
            // Stops the pending wait first; the status walk that follows arms it again for each
            // query.
            DisposeTimerAndStopWaitingForResponse();

            // Runs synchronously on the UI thread because it fills the bound collection. The three
            // ballast maps and the total are copied from the loop's communicator, and then
            // addressed, MIA and subclass-supplied unaddressed ballasts are added in that order
            // before the status walk starts. PopulateMIABallasts sorts and replaces the
            // collection, so addressed and MIA entries end up ordered by address, while entries
            // from PopulateUnaddressedBallasts are appended after them.
            this.Dispatcher.Invoke(new Action(() =>
            {
                //Retrieving ballast map 
                addressedBallasts = BallastAddressingCommunicationsManager.Instance.GetBallastAddressingCommunicator(SelectedLoop?.LinkNode).AddressedBallasts;

                unaddressedBallasts = BallastAddressingCommunicationsManager.Instance.GetBallastAddressingCommunicator(SelectedLoop?.LinkNode).UnaddressedBallasts;

                totalBallastsOnLoop = BallastAddressingCommunicationsManager.Instance.GetBallastAddressingCommunicator(SelectedLoop?.LinkNode).TotalBallastsOnLoop;

                // Populate the data
                this.PopulateBallasts();

                this.PopulateMIABallasts();

                this.PopulateUnaddressedBallasts();

                QueryBallastStatus();
            }));
        }

        private void PopulateMIABallasts()
        {
            if (SelectedLoop != null)
            {
                // Bit i of the MIA bitmap marks zero-based address i. Each set bit is matched to a
                // non-owner link node with that zero-based address and listed with a one-based
                // Address and MIA status, so bit 4 becomes Address 5. Set bits with no matching
                // link node are skipped.
                List<bool> miaBallastsBitMap = BallastAddressingCommunicationsManager.Instance.GetBallastAddressingCommunicator(SelectedLoop.LinkNode).MIABallasts;

                (from index in Enumerable.Range(0, miaBallastsBitMap.Count)
                 where miaBallastsBitMap[index]
                 select index).ToList().ForEach((ballastAddress) =>
                 {
                     LinkNodeModelView miaBallastLinkNode = SelectedLoop.LinkAssignedTo.LinkNodeModelViewCollection.FirstOrDefault(linkNode => !linkNode.LinkNodeInfo.IsLinkOwner && (linkNode.AddressOnLinkZeroBased == ballastAddress));
                     if (miaBallastLinkNode != null)
                     {
                         var ballastInfo = CreateNewBallastInfo();
                         ballastInfo.Address = ballastAddress + 1;
                         ballastInfo.OwnerZonable = miaBallastLinkNode.AssignedLoadModelView;
                         ballastInfo.Status = DaliBallastStatus.MIA;
                         ballastInfo.IsSelected = false;
                         BallastInfoFetchedFromSpace.Add(ballastInfo);
                     }
                 });

                // Replacing the collection with a sorted copy places MIA entries among the
                // addressed ones by Address. OrderBy is stable, so entries with equal addresses
                // keep their insertion order, addressed before MIA.
                BallastInfoFetchedFromSpace = new ObservableCollection<BallastInfo>(BallastInfoFetchedFromSpace.OrderBy(ballastInfo => ballastInfo.Address));
            }
        }

        protected virtual BallastInfo CreateNewBallastInfo()
        {
            // Factory hook used for MIA entries so subclasses can supply a derived BallastInfo;
            // PopulateBallasts creates addressed entries directly as BallastInfo.
            return new BallastInfo();
        }

        /// <summary>
        /// Requests the single ballast status.
        /// </summary>
        private void QueryBallastStatus()
        {
            // Walks the collection one ballast per reply. MIA entries are skipped without a query
            // and keep their MIA status, and each consecutive one adds a recursive call. Every
            // other entry gets an 8000 wait and a status-only query, and
            // ProcessQueryBallastResponse then advances the index and calls back here.
            if (BallastInfoFetchedFromSpace.Count > ballastIndexBeingQueried)
            {
                if (BallastInfoFetchedFromSpace[ballastIndexBeingQueried].Status == DaliBallastStatus.MIA)
                {
                    ballastIndexBeingQueried++;
                    QueryBallastStatus();
                }
                else
                {
                    StartTimerAndWaitForResponse(8 * 1000);
                    processorModelView.QueryBallastProperty(this.SelectedLoop, BallastInfoFetchedFromSpace[ballastIndexBeingQueried].ZeroBasedAddress, BallastCommandType.QueryStatus);
                }
            }
            else
            {
                // Reached once the index passes the last entry, and straight away for an empty
                // list. On the UI thread, the last activity is marked succeeded, the fetched hook
                // runs, the state becomes BallastStatusFetched, and then the after-fetch hook
                // runs.
                base.RunOnUIThread(new Action(() =>
                {
                    UpdateStatusOfLastActivity(ActivityTaskStatus.Succeeded);
                    OnBallastsFetched();
                    this.ActivationState = BallastActivationState.BallastStatusFetched;
                    AfterBallastFetched();
                }));
            }
        }

        protected virtual void AfterBallastFetched()
        {
        }

        /// <summary>
        /// Populates the ballasts.
        /// </summary>
        protected virtual void PopulateBallasts()
        {
            // Bit i of the addressed bitmap means one-based address i+1, so a bitmap of false,
            // true, true gives addresses 2 and 3, already in ascending order. Each address is
            // matched against non-owner link nodes by one-based AddressOnLink, and only matches
            // are listed. Their Status stays unset until the status walk fills it in.
            List<int> ballasts = (
                from index in Enumerable.Range(0, addressedBallasts.Count)
                where addressedBallasts[index]
                select index + 1).ToList();

            ballasts.Sort();

            ballasts.ForEach((ballastAddress) =>
            {
                LinkNodeModelView loadLinkNode = this.SelectedLoop?.LinkAssignedTo.LinkNodeModelViewCollection.FirstOrDefault(linkNode => !linkNode.LinkNodeInfo.IsLinkOwner && (linkNode.AddressOnLink == ballastAddress));
                if (this.SelectedLoop != null && loadLinkNode != null)
                {
                    this.BallastInfoFetchedFromSpace.Add(new BallastInfo { Address = ballastAddress, OwnerZonable = this.SelectedLoop.LinkAssignedTo.LinkNodeModelViewCollection.First(linkNode => !linkNode.LinkNodeInfo.IsLinkOwner && (linkNode.AddressOnLink == ballastAddress)).AssignedLoadModelView, IsSelected = false });
                }
            });

            // Raise Execute Status
            RaiseCanExecuteChangedForCommand();
        }

        protected virtual void PopulateUnaddressedBallasts() { }

        protected virtual bool IsCurrentViewActive()
        {
            // Returns false here, so this class on its own never starts a session or reacts to
            // exit and flash events; subclasses override it to report whether their view is the
            // active one.
            return false;
        }

        public void ProcessEnterAddressingModeResponse(Dictionary<LinkNode, IncomingCommandValue> commandStatus)
        {
            // Hands the reply to the UI thread asynchronously, so the caller is not blocked while
            // dialogs are shown.
            RunOnUIThreadAsync(() => HandleEnterAddressingModeResponse(commandStatus));
        }

        public void HandleEnterAddressingModeResponse(Dictionary<LinkNode, IncomingCommandValue> commandStatus)
        {
            if (SelectedLoop != null)
            {
                string errorMessage;
                // If no response was received from processor mark it as failure
                if (commandStatus[SelectedLoop.LinkNode] == null)
                {
                    errorMessage = Environment.NewLine + languageManager.GetString(ProcessorNotCommunicatingErrorStringId, processorModelView.DeviceName);
                    MessageDialogService.ShowInformation(languageManager.GetString(I18NData.I18N_QDESIGNER_DF_ADDRESSEXTRACTION_TIMEOUT) + errorMessage);
                    UpdateDisplayOnAddressingModeError();
                }
                else
                {
                    Status status = (Status)Convert.ToUInt32(commandStatus[SelectedLoop.LinkNode].GetParameterValue(ParameterType.DeviceOrLinkCommandStatus));
                    string status_error_msg = Convert.ToString(commandStatus[SelectedLoop.LinkNode].GetParameterValue(ParameterType.ErrorMessageText));
                    DisposeTimerAndStopWaitingForResponse();

                    // Any real reply stops the wait before its status is acted on. Complete moves
                    // on to initialization on a worker task, arming the 300000 wait before sending
                    // the request with the overridable InitializeState. Failed and
                    // CompleteWithErrors show the processor's text under an extraction-error
                    // heading, Timeout shows it under a timeout heading, and then both take the
                    // error path. Any other status only stops the wait.
                    switch (status)
                    {
                        case Status.Complete:
                            Task.Factory.StartNew(() =>
                            {
                                this.ActivationState = BallastActivationState.FetchingBallastStatus;
                                // Start timer
                                StartTimerAndWaitForResponse(timeoutForBallastInitialization);
                                // Request initialize
                                BallastAddressingCommunicationsManager.Instance.GetBallastAddressingCommunicator(SelectedLoop.LinkNode).RequestInitializeAddressingModeCommand(InitializeState);
                            });
                            break;
                        case Status.Failed:
                        case Status.CompleteWithErrors:
                            errorMessage = Environment.NewLine + Environment.NewLine + status_error_msg;
                            MessageDialogService.ShowInformation(languageManager.GetString(I18NData.I18N_QDESIGNER_DF_ADDRESSEXTRACTIONERROR) + errorMessage);
                            UpdateDisplayOnAddressingModeError();
                            break;
                        case Status.Timeout:
                            byte failedParameter = (byte)commandStatus[SelectedLoop.LinkNode].GetParameterValue(ParameterType.FailedCommandParameter);
                            errorMessage = Environment.NewLine + Environment.NewLine + status_error_msg;
                            MessageDialogService.ShowInformation(languageManager.GetString(I18NData.I18N_QDESIGNER_DF_ADDRESSEXTRACTION_TIMEOUT) + errorMessage);
                            UpdateDisplayOnAddressingModeError();
                            break;
                    }
                }
            }
        }

        public void ProcessFinalizeAddressingResponse(Dictionary<LinkNode, IncomingCommandValue> commandStatus)
        {
            // Queued with BeginInvoke so the caller returns at once, and the reply is handled on
            // the UI thread.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                HandleFinalizeAddressingResponse(commandStatus);
            }));
        }

        protected virtual void OnAddressingResponseFinalized()
        {
            // Hook for a successful finalize: the state becomes Finalized and the last activity is
            // marked succeeded; subclasses extend it.
            ActivationState = BallastActivationState.Finalized;
            UpdateStatusOfLastActivity(ActivityTaskStatus.Succeeded);
        }

        private void HandleFinalizeAddressingResponse(Dictionary<LinkNode, IncomingCommandValue> commandStatus)
        {
            // If the processor failed to communicate
            if (SelectedLoop != null && commandStatus[SelectedLoop.LinkNode] == null)
            {
                string errorMessage = Environment.NewLine + languageManager.GetString(ProcessorNotCommunicatingErrorStringId, processorModelView.DeviceName);
                MessageDialogService.ShowInformation(languageManager.GetString(I18NData.I18N_QDESIGNER_DF_ADDRESSEXTRACTION_TIMEOUT) + errorMessage);
                UpdateDisplayOnAddressingModeError();
                return;
            }

            DisposeTimerAndStopWaitingForResponse();

            if (SelectedLoop != null)
            {
                Status status = (Status)Convert.ToUInt32(commandStatus[SelectedLoop.LinkNode].GetParameterValue(ParameterType.DeviceOrLinkCommandStatus));
                string errorText = Convert.ToString(commandStatus[SelectedLoop.LinkNode].GetParameterValue(ParameterType.ErrorMessageText));
                string errorMessage;

                // Complete finishes through the OnAddressingResponseFinalized hook. The two
                // failure kinds and Timeout show the processor's text under their headings and
                // then take the error path.
                switch (status)
                {
                    case Status.Complete:
                        OnAddressingResponseFinalized();
                        return;
                    case Status.Failed:
                    case Status.CompleteWithErrors:
                        errorMessage = Environment.NewLine + Environment.NewLine + errorText;
                        MessageDialogService.ShowInformation(languageManager.GetString(I18NData.I18N_QDESIGNER_DF_ADDRESSEXTRACTIONERROR) + errorMessage); UpdateDisplayOnAddressingModeError();
                        return;
                    case Status.Timeout:
                        errorMessage = Environment.NewLine + Environment.NewLine + errorText;
                        MessageDialogService.ShowInformation(languageManager.GetString(I18NData.I18N_QDESIGNER_DF_ADDRESSEXTRACTION_TIMEOUT) + errorMessage);
                        UpdateDisplayOnAddressingModeError();
                        byte failedParameter = (byte)commandStatus[SelectedLoop.LinkNode].GetParameterValue(ParameterType.FailedCommandParameter);
                        return;
                }
            }
        }
        protected void PublishZeroInactivatedBallastsCount()
        {
            // Publishes an activation event whose data is 0.
            UICommunicationEventArgs args = new UICommunicationEventArgs(QuantumResiUIContext.ActivateBallasts, QuantumResiUICommunicationType.ActivationEvents, 0);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
        }

        protected void FlashTheBallasts(UICommunicationEventArgs eventArgs)
        {
            // Only the active view responds. The light level is set to Flash before the base
            // flashing handler runs. Afterwards, the ballast whose zero-based address equals
            // currentlyFlashingBallastIndex is looked up, giving null when none matches, as with
            // -1.
            if (IsCurrentViewActive())
            {
                selectedBallastLightLevel = BallastAddressingLightLevel.Flash;
                this.OnFlashingBallast(eventArgs);
                CurrentlyFlashingBallast = BallastInfoFetchedFromSpace.FirstOrDefault(b => b.ZeroBasedAddress == currentlyFlashingBallastIndex);
            }
        }

        protected void ExitActivationForCurrentLoop()
        {
            // The exit wait is armed before sending. If the send reports failure, a dialog is
            // shown but the timer stays armed, so the timeout handler runs the error path later.
            StartTimerAndWaitForResponse(timeoutForEnterOrExitAddressing);

            if (!processorModelView.ExitAddressingModeCommandForESN(SelectedLoop, this))
            {
                MessageDialogService.ShowInformation(languageManager.GetString(ProcessorNotCommunicatingErrorStringId, processorModelView.DeviceName));
            }
        }

        public void ProcessInitializeAddressingResponse(Dictionary<LinkNode, IncomingCommandValue> commandStatus)
        {
            RunOnUIThread(() => HandleInitializeAddressingResponse(commandStatus));
        }

        private void HandleInitializeAddressingResponse(Dictionary<LinkNode, IncomingCommandValue> commandStatus)
        {
            // Only failure replies are acted on: Failed, CompleteWithErrors and Timeout build an
            // error text, and a non-empty text is shown and sends the flow to the error path.
            // Complete leaves the wait armed, and ProcessUnaddressedBallastsResponse is the next
            // method here that stops it. A null reply shows the not-communicating text and takes
            // the error path before returning.
            string errorMessage = string.Empty;
            if (SelectedLoop != null)
            {
                // If no response was received from processor mark it as failure
                if (commandStatus[SelectedLoop.LinkNode] == null)
                {
                    errorMessage = Environment.NewLine + languageManager.GetString(ProcessorNotCommunicatingErrorStringId, ProcessorModelView.DeviceName);
                    MessageDialogService.ShowInformation(languageManager.GetString(I18NData.I18N_QDESIGNER_DF_ADDRESSEXTRACTION_TIMEOUT) + errorMessage);
                    UpdateDisplayOnAddressingModeError();
                    return;
                }
                else
                {
                    Status status = (Status)Convert.ToUInt32(commandStatus[SelectedLoop.LinkNode].GetParameterValue(ParameterType.DeviceOrLinkCommandStatus));
                    string status_error_msg = Convert.ToString(commandStatus[SelectedLoop.LinkNode].GetParameterValue(ParameterType.ErrorMessageText));

                    switch (status)
                    {
                        case Status.Failed:
                        case Status.CompleteWithErrors:
                            errorMessage = languageManager.GetString(I18NData.I18N_QDESIGNER_DF_ADDRESSEXTRACTIONERROR) + Environment.NewLine + Environment.NewLine + status_error_msg;
                            break;

                        case Status.Timeout:
                            errorMessage = languageManager.GetString(I18NData.I18N_QDESIGNER_DF_ADDRESSEXTRACTION_TIMEOUT) + Environment.NewLine + Environment.NewLine + status_error_msg;
                            break;
                    }
                }

                if (!string.IsNullOrEmpty(errorMessage))
                {
                    MessageDialogService.ShowInformation(errorMessage);
                    UpdateDisplayOnAddressingModeError();
                }
            }
        }

        public void ProcessExitAddressingResponse(Dictionary<LinkNode, IncomingCommandValue> commandStatus)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                HandleExitAddressingResponse();
            }));
        }

        protected virtual void HandleExitAddressingResponse()
        {
            // The exit reply's status is not examined. Any reply stops the wait, re-enables the UI
            // disabled in OnExitingActivationMode, and returns to the basic screen.
            DisposeTimerAndStopWaitingForResponse();
            IsWaitingForResponse = false;
            EnableUI();
            DisplayBasicBallastScreen();
        }

        /// <summary>
        /// Empty here; subclasses that change component numbers override it.
        /// </summary>
        public virtual void ProcessChangingComponentNumberResponse(Dictionary<LinkNode, IncomingCommandValue> commandStatus)
        {

        }

        public void ProcessUnassignComponentNumberResponse(Dictionary<LinkNode, IncomingCommandValue> commandStatus)
        {
            // Queued on the dispatcher so that the overridable handler below runs on the UI
            // thread.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                HandleUnassignComponentNumberResponse(commandStatus);
            }));
        }

        public virtual void HandleUnassignComponentNumberResponse(Dictionary<LinkNode, IncomingCommandValue> commandStatus)
        {
        }

        public void ProcessAreasAffectedByFailedBallastsResponse(List<UInt32> areasAffected)
        {
        }

        /// <summary>
        /// Left empty: this class reacts to replies through its callback methods and to silence
        /// through AddressingModeTimeOut.
        /// </summary>
        protected override void HandleReceivedCommand(IncomingCommandValue command)
        {

        }

        protected override void HandleCommandTimeout()
        {

        }
        protected override void HandleProcessorNotCommunicating()
        {

        }

        /// <summary>
        /// The base activation, activation-command and deactivation entry points are empty here;
        /// leaving addressing goes through ExitAddressingMode and ExitActivationForCurrentLoop.
        /// </summary>
        protected override void ExitActivation()
        {
        }

        protected override void SendCommandToDeActivate(object addressableEntity)
        {
        }

        protected override void SendCommandToActivate(object addressableEntity, UInt32 serialNumberOrComponentNumber)
        {
        }

        /// <summary>
        /// Processes the response of querying the ballast status.
        /// </summary>
        /// <param name="data">The data.</param>
        public void ProcessQueryBallastResponse(UInt16 data)
        {
            // Stops the query's wait and stores the 16-bit reply, cast to DaliBallastStatus, on
            // the ballast at ballastIndexBeingQueried. It then advances the index and queries the
            // next ballast, so the index must still point at the ballast that was queried.
            DisposeTimerAndStopWaitingForResponse();
            //Update the status info
            BallastInfoFetchedFromSpace[ballastIndexBeingQueried].Status = (DaliBallastStatus)data;
            //Increment the index to be queried
            ballastIndexBeingQueried++;
            //Query the ballast status
            QueryBallastStatus();
        }

        /// <summary>
        /// Empty here; subclasses that resolve duplicate addresses override it.
        /// </summary>
        public virtual void ProcessResolveDuplicateAddressesResponse(uint longAddress, UInt16 shortAddress, CommandStatus status)
        {
            
        }
    }
}
