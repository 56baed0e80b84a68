/*
 * Runs the shared flow of the activation screen: before link activation it offers a save-and-sync
 * choice, saves through a published event, pings the processor, offers an OS upgrade, and may hand
 * off to a project transfer whose end state later resumes or cancels activation. Processor replies
 * arrive through ICommandReceiver and are queued onto the dispatcher before the abstract handlers
 * run. Two wait handles follow IsInAddressingMode and IsWaitingForResponse, so background waits
 * block until addressing mode ends or a response arrives. Leaving the tab, closing the project or
 * changing the system runs the exit prompts. Unfinished tasks started through StartTask block
 * closing.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure.CommunicationFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.ProjectSyncManager;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Legacy.UIInfrastructure.WpfUtility;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.QuantumResi.Transfer;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;



namespace Belridor.Gulliver.QuantumResi.Activate;

[BelridorLogging]
public abstract class ActivationViewModelBase : ProcessorCommunicationBase, ICommandReceiver, ISynchronizeInvoke
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }

    #region Incoming Command Parameters

    /// <summary>
    /// Short aliases for the keys that derived classes use to read status, component number or
    /// processor address, and error code from incoming command parameters.
    /// </summary>
    protected const ParameterTypeInIncomingCommandParametersDictionary incomingCommandStatus = ParameterTypeInIncomingCommandParametersDictionary.Status;
    protected const ParameterTypeInIncomingCommandParametersDictionary incomingCommandComponentNumber = ParameterTypeInIncomingCommandParametersDictionary.ComponentNumberOrProcessorAddress;
    protected const ParameterTypeInIncomingCommandParametersDictionary incomingCommandError = ParameterTypeInIncomingCommandParametersDictionary.ErrorCode;

    #endregion

    #region Private Data Members

    /// <summary>
    /// Mirrors IsWaitingForResponse; change it only through the property so the wait handle and
    /// command states stay in step.
    /// </summary>
    private bool isWaitingForResponse;
    private bool isInAddressingMode;
    private bool showUnactivatedDevicesOrBallasts;
    /// <summary>
    /// Created lazily by AddressingModeWaitTimer and set back to null on dispose, so the next read
    /// builds a fresh timer.
    /// </summary>
    private Timer addressingModeWaitTimer;
    private readonly CountDownTimer countDownTimer = new CountDownTimer();
    /// <summary>
    /// While true, SaveAndTransferProject and SaveAndTransferQuantumOrMyRoomProject show the
    /// save-and-sync dialog even when the project has no unsaved changes.
    /// </summary>
    internal bool isEnteringActivationForTheFirstTime = true;
    private bool isOSUpgradeDoneSuccessfully;
    /// <summary>
    /// Passed to LocalizedResources.Get together with the device name in IsProcessorActivated.
    /// </summary>
    protected const int ProcessorNotCommunicatingErrorStringId = 15507;

    /// <summary>
    /// A constant string representing a bullet point (•) used for formatted text
    /// in user interface elements such as lists or selectable options.
    /// </summary>
    private const string BulletPointConst = "•";
    /// <summary>
    /// Marks a transfer started by SyncActivationData, so HandleTransferCompletion shows the app
    /// download dialog instead of resuming activation.
    /// </summary>
    private bool isTransferStartedForActivationDataSync;
    protected bool isOSUpgradeRequired;
    protected ActivationProgressData activationProgressData;
    /// <summary>
    /// Static, so the flag is shared by every activation view model; ExitLinkActivation reads it to
    /// warn once that activation was abandoned after a transfer.
    /// </summary>
    private static bool isDatabaseTransferredWithinThisTab = false;
    protected bool isEnterAddressinModeFailedDueToIdleState;

    /// <summary>
    /// ConcurrentDictionary to track and manage running tasks
    /// </summary>
    private readonly ConcurrentDictionary<Task, System.Threading.CancellationTokenSource> runningTasks =
        new ConcurrentDictionary<Task, System.Threading.CancellationTokenSource>();

    /// <summary>
    /// Represents a cancellation token source used to signal and respond to a request
    /// for the cancellation of an operation within the activation view model base.
    /// </summary>
    protected readonly CancellationTokenSource cancellationToken = new CancellationTokenSource();
    /// <summary>
    /// Set by TransferProject so OnTransferStateEvent reacts only to transfers this screen asked
    /// for; cleared on any terminal transfer state.
    /// </summary>
    internal bool isTransferRequestedFromActivateDevices;

    /// <summary>
    /// AutoResetEvent: a Set releases one WaitOne and then resets itself, so a signal given while
    /// nobody waits is used up by the next waiter.
    /// </summary>
    private readonly AutoResetEvent addressingModeWaitEvent = new AutoResetEvent(false);
    /// <summary>
    /// ManualResetEvent: it stays signaled while no response is pending and is reset while one is
    /// awaited, so any number of waiters pass together.
    /// </summary>
    private readonly ManualResetEvent responseWaitEvent = new ManualResetEvent(false);

    #endregion Private Data Members

    private AutoResetEvent addressingModeWaitHandler
    {
        get { return addressingModeWaitEvent; }
    }

    protected ManualResetEvent responseWaitHandler
    {
        get { return responseWaitEvent; }
    }

    /// <summary>
    /// The setter acts only on a change and keeps isEnteringActivationForTheFirstTime as its
    /// inverse. For example, false after a failed upgrade makes the flag true, so the next
    /// activation attempt shows the save-and-sync dialog again.
    /// </summary>
    protected bool IsOSUpgradeDoneSuccessfully
    {
        get { return isOSUpgradeDoneSuccessfully; }
        set
        {
            if (isOSUpgradeDoneSuccessfully != value)
            {
                isOSUpgradeDoneSuccessfully = value;
                //If the SWU failed every time, the
                //smartswu should try programming again if user tries to enter link activation
                isEnteringActivationForTheFirstTime = !isOSUpgradeDoneSuccessfully;
            }
        }
    }

    /// <summary>
    /// Built with only a callback, this System.Threading.Timer stays idle until Change is called on
    /// it, and its callback AddressingModeTimeOut then runs on a thread-pool thread.
    /// </summary>
    protected Timer AddressingModeWaitTimer
    {
        get
        {
            if (addressingModeWaitTimer == null)
            {
                addressingModeWaitTimer = new Timer(AddressingModeTimeOut);
            }

            return addressingModeWaitTimer;
        }
    }

    public bool ShowUnactivatedDevicesOrBallasts
    {
        get { return showUnactivatedDevicesOrBallasts; }
        set
        {
            if (showUnactivatedDevicesOrBallasts != value)
            {
                showUnactivatedDevicesOrBallasts = value;
                RaisePropertyChangedEvent("ShowUnactivatedDevicesOrBallasts");
            }
        }
    }

    /// <summary>
    /// Entering addressing mode disables the Design, Program, Transfer and Diagnostics tabs and
    /// resets the addressing wait handle; leaving re-enables them and sets the handle, which
    /// releases WaitTillInAddressingMode. HideActionColumn is notified as well because it follows
    /// this value.
    /// </summary>
    public bool IsInAddressingMode
    {
        get { return isInAddressingMode; }
        set
        {
            if (isInAddressingMode != value)
            {
                isInAddressingMode = value;
                EnableDisableAllTabsExceptActivation(!isInAddressingMode);
                UpdateAddressingModeWaitHandler();
                RaisePropertyChangedEvent("IsInAddressingMode");
                RaisePropertyChangedEvent("HideActionColumn");
            }
        }
    }

    /// <summary>
    /// Pushes the value to activationProgressData when present, lets subclasses recompute command
    /// availability, then resets or sets responseWaitHandler before notifying bindings.
    /// </summary>
    public bool IsWaitingForResponse
    {
        get { return isWaitingForResponse; }
        set
        {
            if (isWaitingForResponse != value)
            {
                isWaitingForResponse = value;
                if (activationProgressData != null)
                {
                    activationProgressData.IsWaitingForResponse = value;
                }

                RecalculateCommandsExecutionState();
                UpdateResponseWaitHandler();
                RaisePropertyChangedEvent("IsWaitingForResponse");
            }
        }
    }

    protected bool ProjectNeedsSave
    {
        get { return ProjectModelView.GetInstance.NeedsSave; }
    }

    public CountDownTimer CountDownTimer
    {
        get { return countDownTimer; }
    }

    /// <summary>
    /// Compares the configured mode with the Offline enum name using current-culture,
    /// case-insensitive rules; any other mode string reads as not offline.
    /// </summary>
    public bool IsCommunicationModeOffline
    {
        get
        {
            return string.Compare(GulliverConfiguration.Instance.CommunicationMode, TransferMode.Offline.ToString(),
                StringComparison.OrdinalIgnoreCase) == 0;
        }
    }

    internal bool IsTransferStartedForActivationDataSync
    {
        get { return isTransferStartedForActivationDataSync; }
    }

    #region ICommandReceiver Members

    /// <summary>
    /// Each ICommandReceiver callback returns at once and queues its handler on the dispatcher at
    /// Background priority, so the abstract handlers always run later on the UI thread.
    /// </summary>
    public void CommandReceived(IncomingCommandValue command, object sender = null)
    {
        Dispatcher.BeginInvoke(DispatcherPriority.Background, new SendOrPostCallback(param =>
        {
            HandleReceivedCommand(command);
        }), null);
    }

    public void CommandTimeoutExpired(object sender = null)
    {
        Dispatcher.BeginInvoke(DispatcherPriority.Background, new SendOrPostCallback(param =>
        {
            HandleCommandTimeout();
        }), null);
    }

    public void CommunicationFailed(object sender = null)
    {
        Dispatcher.BeginInvoke(DispatcherPriority.Background, new SendOrPostCallback(param =>
        {
            HandleProcessorNotCommunicating();
        }), null);
    }

    #endregion ICommandReceiver Members

    #region ISynchronizeInvoke Members

    public IAsyncResult BeginInvoke(Delegate method, object[] args)
    {
        return (IAsyncResult)method.DynamicInvoke(args);
    }

    public object EndInvoke(IAsyncResult result)
    {
        return result.AsyncState;
    }

    /// <summary>
    /// Runs the delegate right away on the calling thread and returns its result.
    /// </summary>
    public object Invoke(Delegate method, object[] args)
    {
        return method.DynamicInvoke(args);
    }

    //Changing this to return true, fixes the issue we were having while transferring a page 1 sized project, for some reason the Wait ("Updating Device Operation Data") dialog wasn't closing.
    public bool InvokeRequired
    {
        get { return true; }
    }

    #endregion ISynchronizeInvoke Members

    /// <summary>
    /// Firmware upgrade events count only from the Activate context with Cancel or Fail data;
    /// transfer events count only from the Transfer context carrying a TransferState or a list
    /// whose first item is one. Close project and communication mode events count only from the
    /// Application context.
    /// </summary>
    protected override void ConfigureEventSubscriptions()
    {
        base.ConfigureEventSubscriptions();

        SubscribeToUICommunicationEvent<UICommunicationEvent>(OnOSUpgradeFail,
            QuantumResiUICommunicationType.ProcessorFirmwareUpgrade,
            args =>
                args.UIContext == UIContext.Activate && args.Data is ActivityState &&
                ((ActivityState)args.Data == ActivityState.Cancel || (ActivityState)args.Data == ActivityState.Fail));

        SubscribeToUICommunicationEvent<UICommunicationEvent>(OnTransferStateEvent,
            QuantumResiUICommunicationType.TransferEvents,
            args => args.UIContext == UIContext.Transfer && (args.Data is TransferState || args.Data is List<object>));

        SubscribeToUICommunicationEvent<UICommunicationEvent>(OnProcessorSystemChanging,
            QuantumResiUICommunicationType.BeforeProcessorSystemChange);

        SubscribeToEvent<CloseProjectEvent, CloseProjectEventArgs>(OnCloseProject,
            args => args.UIContext == UIContext.Application);

        SubscribeToUICommunicationEvent<UICommunicationEvent>(OnCommunicationModeChange,
            QuantumResiUICommunicationType.CommunicationModePropertyChanged,
            args => args.UIContext == UIContext.Application);
    }

    /// <summary>
    /// Choosing any main tab except Activate resets the first-entry flag through
    /// OnTabOtherThanActivateSelected.
    /// </summary>
    protected override void OnObjectSelected(UIEventArgs eventArguments)
    {
        base.OnObjectSelected(eventArguments);

        if (eventArguments.UIContext == UIContext.Application)
        {
            var tabSelected = eventArguments.Data as ApplicationMainTab;
            if (tabSelected != null && tabSelected != ApplicationMainTab.Activate)
            {
                OnTabOtherThanActivateSelected(eventArguments);
            }
        }
    }

    /// <summary>
    /// When the Activate tab is deselected, the exit prompts are queued onto the UI thread rather
    /// than run inside this handler.
    /// </summary>
    protected override void OnObjectDeSelected(UIEventArgs eventArguments)
    {
        base.OnObjectDeSelected(eventArguments);

        if (eventArguments.UIContext == UIContext.Application)
        {
            var tabSelected = eventArguments.Data as ApplicationMainTab;
            if (tabSelected != null && tabSelected == ApplicationMainTab.Activate)
            {
                RunOnUIThreadAsync(() => { OnActivateTabDeSelected(eventArguments); });
            }
        }
    }

    /// <summary>
    /// Clears the waiting state first, so responseWaitHandler is set, then disposes the timer and
    /// nulls the field so AddressingModeWaitTimer creates a new one.
    /// </summary>
    protected virtual void DisposeTimerAndStopWaitingForResponse()
    {
        IsWaitingForResponse = false;
        if (addressingModeWaitTimer != null)
        {
            addressingModeWaitTimer.Dispose();
            addressingModeWaitTimer = null;
        }
    }

    /// <summary>
    /// In addressing mode the user is asked as if leaving mid-activation. Cancel in that prompt
    /// cancels the close; otherwise SaveRequired is cleared because saving was already decided in
    /// the prompt. Running tasks are checked only if the close is still going ahead.
    /// </summary>
    protected virtual void OnCloseProject(UICommunicationEventArgs args)
    {
        var closeProjectArgs = (CloseProjectEventArgs)args;

        if (IsInAddressingMode)
        {
            if (!SaveAndExitLinkActivation(false))
            {
                closeProjectArgs.Cancel = true;
            }
            else
            {
                closeProjectArgs.SaveRequired = false;
            }
        }

        if (!args.Cancel)
        {
            CheckForRunningTasksAndCancelClose(args);
        }
    }

    /// <summary>
    /// Requests cancellation of every unfinished task not yet cancelled, then checks again.
    /// Cancellation is cooperative, so a task still running at that moment keeps the screen open
    /// with an information message. Completed tasks are skipped by both IsCompleted checks.
    /// </summary>
    protected void CheckForRunningTasksAndCancelClose(UICommunicationEventArgs args)
    {
        runningTasks
            .Where(kv => !kv.Key.IsCompleted && !kv.Value.Token.IsCancellationRequested)
            .ForEach(kv => { kv.Value.Cancel(); });
        if (runningTasks.Keys.Any(t => !t.IsCompleted))
        {
            MessageDialogService.ShowInformation(LocalizedResources.Get(LocalizedResourceID.Unable_To_Exit_Screen),
                null);
            args.Cancel = true;
        }
    }

    /// <summary>
    /// The action runs before the add, so the task is already started; the result is false only
    /// when that same Task instance is already a key.
    /// </summary>
    protected bool StartTask(Func<Task> action, CancellationTokenSource cancellationToken)
    {
        return runningTasks.TryAdd(action(), cancellationToken);
    }

    /// <summary>
    /// Runs on the timer's thread-pool thread: stop waiting and drop the timer, let the subclass
    /// handle the timeout, then queue EnableUI on the dispatcher so the UI is re-enabled on its own
    /// thread.
    /// </summary>
    protected virtual void AddressingModeTimeOut(object stateObject)
    {
        DisposeTimerAndStopWaitingForResponse();
        AddressingModeTimeOutHandler(stateObject);
        //this call is needed because dispatcher event handler
        //blow up when the activate view and this thread try and modify
        //the same buffer.  Now the dispatcher shall queue up the event
        //and execute this code when the worker thread is finished.
        Dispatcher.BeginInvoke(new DispatcherOperationCallback(param =>
        {
            EnableUI();
            return null;
        }), DispatcherPriority.Normal, new object[] { new object() });
    }

    protected virtual void RecalculateCommandsExecutionState()
    {
    }

    /// <summary>
    /// Reset while waiting so responseWaitHandler blocks, and Set otherwise so waiters pass.
    /// </summary>
    protected virtual void UpdateResponseWaitHandler()
    {
        if (IsWaitingForResponse)
        {
            responseWaitHandler.Reset();
        }
        else
        {
            responseWaitHandler.Set();
        }
    }

    /// <summary>
    /// Reset on entering addressing mode so WaitTillInAddressingMode blocks, and Set on leaving it
    /// so the waiter is released.
    /// </summary>
    protected void UpdateAddressingModeWaitHandler()
    {
        if (IsInAddressingMode)
        {
            addressingModeWaitHandler.Reset();
            Log.LogInformation("ActivateViewModelBase => UpdateAddressingModeWaitHandler addressingModeWaitHandler.Reset()");
        }
        else
        {
            addressingModeWaitHandler.Set();
            Log.LogInformation("ActivateViewModelBase => UpdateAddressingModeWaitHandler addressingModeWaitHandler.Set()");
        }
    }

    private void OnOSUpgradeFail(UIEventArgs args)
    {
        IsOSUpgradeDoneSuccessfully = false;
    }

    /// <summary>
    /// An exact CloseProjectEventArgs (not a subclass) suppresses the abandoned-activation message.
    /// If the user cancels the exit prompt, the event is marked cancelled.
    /// </summary>
    protected virtual void OnActivateTabDeSelected(UIEventArgs args)
    {
        var showMessage = true;
        if (args != null && (args.GetType() == typeof(CloseProjectEventArgs)))
        {
            showMessage = false;
        }

        if (!ExitLinkActivation(false, showMessage))
        {
            args.Cancel = true;
        }
    }

    private void OnTabOtherThanActivateSelected(UIEventArgs args)
    {
        //This is needed because even if we exit the activate tab without saving, the project doesn't turn dirty
        //And hence in the tab where they went to and came to, will not ask to save again and they are lost
        //This flag helps with that bug, so that user is asked to save again after going back to that tab
        isEnteringActivationForTheFirstTime = true;
    }

    /// <summary>
    /// A change of activate action while in addressing mode goes through the exit prompt and can be
    /// cancelled by the user.
    /// </summary>
    protected virtual void OnActivateActionChanged(UIEventArgs<ActivateAction> args)
    {
        if (IsInAddressingMode)
        {
            AskBeforeExitingActivation(args);
        }
    }

    /// <summary>
    /// The Transfer tab stays disabled until OnTransferStateEvent sees a terminal state for this
    /// request.
    /// </summary>
    protected void TransferProject()
    {
        ApplicationMainTab.Transfer.IsEnabled = false;
        isTransferRequestedFromActivateDevices = true;

        // we need to use some kind of event stream for the transfer so the module implementation was to publish
        // an event that was sent to the transfer view model which would then start the transfer
        RaiseTransferProjectEvent();
    }

    /// <summary>
    /// Publishes TransferState.Start under this view model's UIContext; derived classes can
    /// override how the transfer is started.
    /// </summary>
    protected virtual void RaiseTransferProjectEvent()
    {
        var args = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.TransferEvents,
            TransferState.Start);
        EventMessenger.PublishUICommunicationEvent(args);
    }

    /// <summary>
    /// Both addresses are zero-based; PingAndUpgradeOSIfNeeded converts from the one-based model
    /// values.
    /// </summary>
    protected bool IsProcessorResponding(byte addressOfProcessorInSystemZeroBased,
        ushort addressOfSystemInDomainZeroBased)
    {
        return CommunicationManager.Instance.Topology.IsProcessorResponding(addressOfProcessorInSystemZeroBased,
            addressOfSystemInDomainZeroBased);
    }

    /// <summary>
    /// Returns false only when the user picks Cancel. When leaving mid-activation, a Yes/No/Cancel
    /// prompt asks about saving: Yes saves, No leaves without saving. When leaving correctly, a
    /// Yes/No prompt appears only if the project needs a save, and the exit always goes ahead.
    /// </summary>
    private bool CanExitActivationMode(bool isLeavingCorrectly, ref bool saveProject)
    {
        if (!isLeavingCorrectly)
        {
            var messageBoxResult = MessageDialogService.ShowYesNoCancel(
                LocalizedResources.Get(LocalizedResourceID.PROJECT_SAVE_FINALIZE_DATA), CustomDialogIcons.Question);
            if (messageBoxResult == CustomDialogResults.Yes)
            {
                saveProject = true;
            }
            else if (messageBoxResult == CustomDialogResults.Cancel)
            {
                return false;
            }
        }
        else
        {
            if (ProjectNeedsSave &&
                MessageDialogService.ShowYesNo(
                        LocalizedResources.Get(LocalizedResourceID.DESIGN_AND_ACTIVATION_EDITS_FINALIZE),
                        CustomDialogIcons.Question, null, true) ==
                    CustomDialogResults.Yes)
            {
                saveProject = true;
            }
        }

        return true;
    }

    private void EnableDisableAllTabsExceptActivation(bool enableAllTabs)
    {
        ApplicationMainTab.Design.IsEnabled = enableAllTabs;
        ApplicationMainTab.Program.IsEnabled = enableAllTabs;
        ApplicationMainTab.Transfer.IsEnabled = enableAllTabs;
        ApplicationMainTab.Diagnostics.IsEnabled = enableAllTabs;
    }

    /// <summary>
    /// The state comes either from a list's first item or from Data itself. Non-terminal states
    /// such as Start are ignored, and transfers not requested from this screen are never handled
    /// here.
    /// </summary>
    private void OnTransferStateEvent(UICommunicationEventArgs args)
    {
        TransferState state;
        if (args.Data is List<object>)
        {
            var dataList = (List<object>)args.Data;
            state = (TransferState)dataList[0];
        }
        else
        {
            state = (TransferState)args.Data;
        }

        if (isTransferRequestedFromActivateDevices)
        {
            if (args.Cancel || state == TransferState.Finish ||
                state == TransferState.Fail ||
                state == TransferState.Cancel ||
                state == TransferState.TransferStopped ||
                state == TransferState.FinishWithNoComponentToTransfer)
            {
                isTransferRequestedFromActivateDevices = false;
                ApplicationMainTab.Transfer.IsEnabled = true;
                HandleTransferCompletion(state);
            }
        }
    }

    /// <summary>
    /// After an activation data sync, the UI is re-enabled and the download dialog is shown only on
    /// success. After a pre-activation transfer, success records the transfer and resumes
    /// activation, while any other state cancels it.
    /// </summary>
    private void HandleTransferCompletion(TransferState transferState)
    {
        if (isTransferStartedForActivationDataSync)
        {
            isTransferStartedForActivationDataSync = false;
            EnableUI();
            if (transferState == TransferState.Finish || transferState == TransferState.FinishWithNoComponentToTransfer)
            {
                var dialogHandle = PrepareDialog("DownloadActivationAppView");
                EventMessenger.PublishUICommunicationEvent(
                    new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.UpdateSyncSuccessDisplayStatusForAppDownload, true));
                ShowViewAsModalDialog(dialogHandle,
                    LocalizedResources.Get(LocalizedResourceID.ActivationAppDownload_DownloadSuccessMessage));
            }
        }
        else
        {
            if (transferState == TransferState.Finish || transferState == TransferState.FinishWithNoComponentToTransfer)
            {
                isDatabaseTransferredWithinThisTab = true;
                //even though we may have multiple screens to choose from for activate, going straight to device activation screen for now
                ProceedWithActivation();
            }
            else
            {
                isDatabaseTransferredWithinThisTab = false;
                //something wrong happened during the transfer, go back to the choose activate command once again
                CancelActivation();
            }
        }
    }

    protected virtual void OnProcessorSystemChanging(UIEventArgs args)
    {
        AskBeforeExitingActivation(args);
    }

    /// <summary>
    /// Preloading the Transfer tab and preparing the OS upgrade dialog ahead of time lets
    /// TransferProject and PingAndUpgradeOSIfNeeded use them without waiting.
    /// </summary>
    protected void EnsureTransferTabLoaded()
    {
        //we want to make sure the Transfer tab is loaded so we publish an event
        EventMessenger.PublishEvent<TabPreloadRequestEvent<ApplicationMainTab>, UIEventArgs<ApplicationMainTab>>(
            new UIEventArgs<ApplicationMainTab>(UIContext, ApplicationMainTab.Transfer));
        //showing just in case the dialog can take a bit of time to load if it was not loaded
        PrepareDialog("ProcessorsOSUpgradeKey");
    }

    /// <summary>
    /// The save prompt runs only in addressing mode. The abandoned-activation warning needs the
    /// exit allowed, a transfer in this tab, an incorrect exit and showMessage. For example,
    /// transferring and then switching tabs shows it once, because the static flag is cleared.
    /// </summary>
    protected bool ExitLinkActivation(bool isLeavingCorrectly, bool showMessage)
    {
        var exitResult = true;
        if (IsInAddressingMode)
        {
            exitResult = SaveAndExitLinkActivation(isLeavingCorrectly);
        }

        if ((exitResult && isDatabaseTransferredWithinThisTab && !isLeavingCorrectly) && showMessage)
        {
            isDatabaseTransferredWithinThisTab = false;
            MessageDialogService.ShowInformation(
                LocalizedResources.Get(LocalizedResourceID.PROGRAM_LEAVING_AND_ABANDON_CHANGES),
                LocalizedResources.Get(LocalizedResourceID.ACTIVATION_ABANDONED), true);
        }

        return exitResult;
    }

    /// <summary>
    /// Calls ExitLinkActivation with no message, so the static transfer flag is left as it is.
    /// </summary>
    protected void AskBeforeExitingActivation<T>(UIEventArgs<T> args)
    {
        //if coming here with the args, it means there is a message or mode to leave and
        //this needs to saved if project is dirty.
        if (args.Data != null && !ExitLinkActivation(false, false))
        {
            args.Cancel = true;
        }
    }

    protected void CancelActivation()
    {
        UpdateDisplayOnAddressingModeError();
        //Set this variable to true because the user intends to activate a project 
        //and we want to ask him to transfer project. The user can leave and enter
        //the activation screen without transfer and proceed to activate a project
        isEnteringActivationForTheFirstTime = true;
    }

    /// <summary>
    /// Only a case-insensitive "Online" passes; any other mode shows the switch-to-online warning
    /// and the addressing-mode error display.
    /// </summary>
    protected bool IsCommunicationModeOnline()
    {
        var returnValue = true;
        if (!string.Equals(GulliverConfiguration.Instance.CommunicationMode, ONLINE_MODE,
                StringComparison.OrdinalIgnoreCase))
        {
            MessageDialogService.ShowInformation(
                LocalizedResources.Get(LocalizedResourceID.Warning_Server_Unreachable_Switch_To_Online), null);
            UpdateDisplayOnAddressingModeError();
            returnValue = false;
        }

        return returnValue;
    }

    private const string ONLINE_MODE = "Online";

    /// <summary>
    /// Re-raises IsCommunicationModeOffline so bindings read the mode again from configuration.
    /// </summary>
    protected void OnCommunicationModeChange(UIEventArgs args)
    {
        if (args != null)
        {
            RaisePropertyChangedEvent(propertyName: "IsCommunicationModeOffline");
        }
    }

    /// <summary>
    /// A null processor returns false with no message; an unactivated one shows the
    /// not-communicating text with its device name and updates the error display.
    /// </summary>
    protected bool IsProcessorActivated(ProcessorModelView processorModelView)
    {
        var returnValue = true;
        if (processorModelView == null)
        {
            returnValue = false;
        }
        else if (!processorModelView.IsActivated)
        {
            MessageDialogService.ShowInformation(
                LocalizedResources.Get(ProcessorNotCommunicatingErrorStringId, processorModelView.DeviceName));
            UpdateDisplayOnAddressingModeError();
            returnValue = false;
        }

        return returnValue;
    }

    protected virtual void UpdateDisplayOnAddressingModeError()
    {
    }

    /// <summary>
    /// Called on the UI thread through the dispatcher by the ICommandReceiver members.
    /// </summary>
    protected abstract void HandleReceivedCommand(IncomingCommandValue command);
    protected abstract void HandleCommandTimeout();
    protected abstract void HandleProcessorNotCommunicating();
    /// <summary>
    /// The default simply starts activation; HandleTransferCompletion calls this after a successful
    /// pre-activation transfer.
    /// </summary>
    protected virtual void ProceedWithActivation()
    {
        StartActivation();
    }

    protected abstract void StartActivation();
    protected abstract void ExitActivation();
    protected abstract void SendCommandToDeActivate(object addressableEntity);
    protected abstract void SendCommandToActivate(object addressableEntity, uint serialNumberOrComponentNumber);
    /// <summary>
    /// Called from AddressingModeTimeOut on the timer's thread-pool thread, not the UI thread.
    /// </summary>
    protected abstract void AddressingModeTimeOutHandler(object stateObject);

    /// <summary>
    /// Converts one-based model addresses to zero-based: processor 1 in system 3 becomes (0, 2). It
    /// returns true whenever the ping passes, even if the error dialog was shown, so callers check
    /// IsOSUpgradeDoneSuccessfully. Setting that property to true and then false also flips
    /// isEnteringActivationForTheFirstTime through its setter. A failed ping lists the silent
    /// processors and cancels activation.
    /// </summary>
    protected virtual bool PingAndUpgradeOSIfNeeded(ProcessorModelView processorModelView)
    {
        var processorsResponse = PingSystems(processorModelView);
        var processorAddress = (byte)(processorModelView.AddressOfProcessorInSystemOneBased - 1);
        var systemAddress = (ushort)(processorModelView.AssignedProcessorSystemModelView.AddressOfSystemInDomainOneBased - 1);
        if (processorsResponse.ProcessorResponseStateEnum != DeviceResponseStateEnum.NoSiblingsAvailable &&
            IsProcessorResponding(processorAddress, systemAddress))
        {
            isOSUpgradeRequired = IsOSUpgradeAvailable;
            var message = selectedProcessorResponding;
            IsOSUpgradeDoneSuccessfully = true;
            if (!message)
            {
                // The error text depends on whether the system uses a TCP connection or a port.
                if (processorModelView.AssignedProcessorSystemModelView.UseTcpConnection)
                {
                    MessageDialogService.ShowError(
                        LocalizedResources.Get(LocalizedResourceID.PROCESSOR_NOT_COMMUNICATING));
                }
                else
                {
                    MessageDialogService.ShowError(
                        LocalizedResources.Get(LocalizedResourceID.PROCESSOR_NOT_COMMUNICATING_WITH_PORT));
                }

                IsOSUpgradeDoneSuccessfully = false;
            }
            else if (isOSUpgradeRequired)
            {
                var processorsOSUpgradeDialogHandle = PrepareDialog("ProcessorsOSUpgradeKey");
                ShowViewAsModalDialog(processorsOSUpgradeDialogHandle,
                    LocalizedResources.Get(LocalizedResourceID.PROCESSOR_OS_NEEDS_UPGRADE));
            }

            return true;
        }
        NotifyAndCancelActivation(processorModelView);
        return false;
    }

    protected void NotifyAndCancelActivation(ProcessorModelView processorModelView)
    {
        // Lists activated processors in the system that have no communication client.
        var procNames = PrepareNotRespondingProcNamesInSystem(processorModelView.AssignedProcessorSystemModelView);
        MessageDialogService.ShowInformation($"{LocalizedResources.Get(LocalizedResourceID.PROCESSOR_NOT_COMMUNICATING_ACTIVATE)} {Environment.NewLine} {procNames}");
        CancelActivation();
    }

    /// <summary>
    /// Prepare a list of processors that are not responding. This will be displayed in the error message.
    /// </summary>
    /// <returns>The names of the not communicating processors, each on its own line.</returns>
    private string PrepareNotRespondingProcNamesInSystem(ProcessorSystemModelView processorSystem)
    {
        var notRespondingProcs = new StringBuilder();
        processorSystem.ProcessorModelViewCollection.
            Where(proc => proc.IsActivated && !proc.DoesCommunicationClientExist)
            .ForEach(p =>
            {
                // Each name is prefixed with a new line, so a non-empty result starts on its own
                // line and an empty result leaves only the header.
                notRespondingProcs.Append($"{Environment.NewLine}{p.DeviceName}");
            });
        return notRespondingProcs.ToString();
    }

    /// <summary>
    /// Returns true only when the caller should start activation now; false means either cancelled
    /// or a transfer was started, which resumes activation when it finishes. With a dirty project,
    /// Button1 saves and syncs, Button2 saves and pings, and anything else cancels. A clean project
    /// on first entry shows the dialog once, and Button1 with a good OS check transfers. Later
    /// entries only ping.
    /// </summary>
    protected virtual bool SaveAndTransferProject(ProcessorModelView processorModelView)
    {
        EnsureTransferTabLoaded();
        DisableUI();
        if (ProjectNeedsSave)
        {
            var dialogResult = GetSaveSyncDialogResult();
            if (dialogResult == TriStateDialogResult.Button1)
            {
                return SaveAndSync(processorModelView);
            }

            if (dialogResult == TriStateDialogResult.Button2)
            {
                if (!SaveProject() || !PingAndUpgradeOSIfNeeded(processorModelView))
                {
                    CancelActivation();
                    return false;
                }
            }
            else
            {
                CancelActivation();
                return false;
            }
        }
        else if (isEnteringActivationForTheFirstTime)
        {
            isEnteringActivationForTheFirstTime = false;
            var dialogResult = GetSaveSyncDialogResult();

            if (dialogResult == TriStateDialogResult.Button3)
            {
                CancelActivation();
                return false;
            }

            if (PingAndUpgradeOSIfNeeded(processorModelView))
            {
                if (dialogResult == TriStateDialogResult.Button1 && IsOSUpgradeDoneSuccessfully)
                {
                    TransferProject();
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        else
        {
            if (!PingAndUpgradeOSIfNeeded(processorModelView))
            {
                return false;
            }
        }

        return true;
    }
    /// <summary>
    /// Same dialog without a ping on the Button2 path. Setting IsOSUpgradeDoneSuccessfully to true
    /// first also clears isEnteringActivationForTheFirstTime through the setter when the property
    /// was false, before the check below. On Button2, SaveProject runs even when the project is
    /// clean.
    /// </summary>
    protected bool SaveAndTransferQuantumOrMyRoomProject(ProcessorModelView processorModelView)
    {
        EnsureTransferTabLoaded();
        IsOSUpgradeDoneSuccessfully = true;
        var saveSucceeded = true;
        if (ProjectNeedsSave || isEnteringActivationForTheFirstTime)
        {
            isEnteringActivationForTheFirstTime = false;
            var dialogResult = GetSaveSyncDialogResult();
            if (dialogResult == TriStateDialogResult.Button1)
            {
                return SaveAndSync(processorModelView);
            }

            if (dialogResult == TriStateDialogResult.Button3 || !SaveProject())
            {
                Log.LogInformation("Attempting to cancel activation as user pressed not save or save failed");
                CancelActivation();
                saveSucceeded = false;
            }
        }

        return saveSucceeded;
    }

    /// <summary>
    /// Builds a header, four bulleted option lines and a selection prompt, then shows a
    /// three-button dialog whose result callers compare with Button1 (sync and activate),
    /// Button2 (save and activate) and Button3 (no).
    /// </summary>
    private TriStateDialogResult GetSaveSyncDialogResult()
    {
        var message = new StringBuilder(LocalizedResources.Get(LocalizedResourceID.ACTIVATE_SYNC_OPTION_HEADER));
        message.AppendLine($" {BulletPointConst} {LocalizedResources.Get(LocalizedResourceID.ACTIVATE_SYNC_OPTION_ONE)}");
        message.AppendLine($" {BulletPointConst} {LocalizedResources.Get(LocalizedResourceID.ACTIVATE_SYNC_OPTION_TWO)}");
        message.AppendLine($" {BulletPointConst} {LocalizedResources.Get(LocalizedResourceID.ACTIVATE_SYNC_OPTION_THREE)}");
        message.AppendLine($" {BulletPointConst} {LocalizedResources.Get(LocalizedResourceID.ACTIVATE_SYNC_OPTION_FOUR)}");
        message.Append($"\n{LocalizedResources.Get(LocalizedResourceID.ACTIVATE_SYNC_OPTION_SELECTION)}");

        return MessageDialogService.ShowTriStateMessageBoxWithGrayButton(message.ToString(),
            LocalizedResources.Get(LocalizedResourceID.ACTIVATE_SYNC_DIALOG_TITLE),
            LocalizedResources.Get(LocalizedResourceID.SYNC_AND_ACTIVATE),
            LocalizedResources.Get(LocalizedResourceID.SAVE_AND_ACTIVATE),
            LocalizedResources.Get(LocalizedResourceID.YESNO_No),
            CustomDialogIcons.Question);
    }

    /// <summary>
    /// Leaving addressing mode first re-enables the other tabs and releases
    /// WaitTillInAddressingMode before the response event is published.
    /// </summary>
    protected void PublishCommandResponseEvent()
    {
        IsInAddressingMode = false;
        var commandResponseReceivedEventArgs = new UICommunicationEventArgs(UIContext,
            QuantumResiUICommunicationType.ActivationEvents, ActivationState.AddressingCommandResponseReceived);
        EventMessenger.PublishUICommunicationEvent(commandResponseReceivedEventArgs);
    }

    /// <summary>
    /// Returns false when a transfer was started, since the transfer resumes activation, or when
    /// the ping fails. In every other case it returns true and the caller goes on.
    /// </summary>
    private bool SaveAndSync(ProcessorModelView processorModelView)
    {
        if (SaveProject())
        {
            if (PingAndUpgradeOSIfNeeded(processorModelView))
            {
                if (IsOSUpgradeDoneSuccessfully)
                {
                    DisableUI();
                    TransferProject();
                    return false; // we do not want to continue with the activation process as the transfer will do that for us
                }
            }
            else
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// response to the close project, if in addressing mode
    /// </summary>
    /// <returns>if the close request can be processed</returns>
    protected bool SaveAndExitLinkActivation(bool isLeavingCorrectly)
    {
        var saveProject = false;

        var canLeaveActivationMode = CanExitActivationMode(isLeavingCorrectly, ref saveProject);

        if (canLeaveActivationMode)
        {
            countDownTimer.Stop();
            if (saveProject)
            {
                SaveProject();
            }

            ExitActivation();

            WaitTillInAddressingMode();
        }

        return canLeaveActivationMode;
    }

    /// <summary>
    /// The result is read from args.Cancel right after publishing, so it reflects whatever handlers
    /// set before PublishUICommunicationEvent returns. The wait cursor is set and the UI stays
    /// disabled afterwards; callers re-enable it.
    /// </summary>
    protected bool SaveProject()
    {
        Log.LogInformation("SaveProject method invoked. Publish event and wait.");
        var args = new UICommunicationEventArgs(UICommunicationType.SaveProject);
        EventMessenger.PublishUICommunicationEvent(args);

        Dispatcher.Invoke(DispatcherPriority.Normal, UtilityFunctions.SetWaitCursor);
        DisableUI();
        Log.LogInformation("Re-Disabling UI as it was enabled during save method completion and returning the inverse of the SaveProject method cancel status: {InverseCancelStatus}", !args.Cancel);
        return !args.Cancel;
    }

    /// <summary>
    /// Blocks a thread-pool thread until the addressing wait handle is set, which happens when
    /// IsInAddressingMode turns false, then restores the default cursor on the UI thread.
    /// </summary>
    protected async Task WaitTillInAddressingMode()
    {
        await Task.Run(() =>
        {
            Log.LogInformation("ActivateViewModelBase => WaitTillInAddressingMode Waiting on addressingModeWaitHandler.WaitOne()");
            addressingModeWaitHandler.WaitOne();
            Log.LogInformation("ActivateViewModelBase => WaitTillInAddressingMode Done");
        });

        Dispatcher.Invoke(DispatcherPriority.Normal, UtilityFunctions.SetDefaultCursor);
    }

    /// <summary>
    /// Data must be a bool or the call is ignored. It also needs online mode and at least one
    /// activated processor. True saves if needed and runs a transfer marked as a data sync; false
    /// starts the app-edit sync without awaiting it.
    /// </summary>
    protected void SyncActivationData(UICommunicationEventArgs obj)
    {
        if (!(obj.Data is bool isTransferRequested)) return;
        if (!IsCommunicationModeOnline())
        {
            return;
        }

        if (!(ProjectModelView.GetInstance.ProcessorSystemsCollection.Any(system =>
            system.ProcessorModelViewCollection.Any(processor => processor.IsActivated))))
        {
            MessageDialogService.ShowError(
                LocalizedResources.Get(LocalizedResourceID.NO_PROCESSORS_ARE_ACTIVATED_UNABLE_TO_SYNC),
                false, null);
            return;
        }
        if (isTransferRequested)
        {
            EnsureTransferTabLoaded();

            DisableUI();
            if (!ProjectNeedsSave || SaveProject())
            {
                isTransferStartedForActivationDataSync = true;
                TransferProject();
            }
        }
        else
        {
            StartSyncAppEditsInternal();
        }
    }

    /// <summary>
    /// Does nothing when the configuration is not online. The sync button status is set to true
    /// before the worker runs, and the finally block sets it back to false even if the sync throws.
    /// </summary>
    protected async Task StartSyncAppEditsInternal()
    {
        if (GulliverConfiguration.Instance.IsCommunicationModeOnline)
        {
            Log.LogInformation("ActivateOblaniaDevicesDetailsViewModel : StartSyncAppEditsInternal  called and communication mode is online");

            EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs(UIContext,
                QuantumResiUICommunicationType.UpdateSyncButtonStatusOnActivation, true));
            await Task.Run(() =>
            {
                try
                {
                    ProjectSyncHelper.Instance.StartSyncForActivation();
                    HandleSyncCompletion();
                }
                finally
                {
                    EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs(UIContext,
                        QuantumResiUICommunicationType.UpdateSyncButtonStatusOnActivation, false));
                }
            });
        }
    }

    /// <summary>
    /// Runs on the worker thread, so the success dialog is marshaled to the dispatcher. Only a
    /// successful status saves, re-enables the UI and restores the cursor.
    /// </summary>
    private void HandleSyncCompletion()
    {
        Log.LogInformation("ActivateViewModelBase: HandleSyncCompletion called and project sync status is: {ProjectSyncStatus}", ProjectSyncHelper.Instance.ProjectSyncStatus);
        if (ProjectSyncHelper.Instance.ProjectSyncStatus.IsCompletedSuccessfully())
        {
            Dispatcher.Invoke(() =>
            {
                var dialogHandle = PrepareDialog("DownloadActivationAppView");
                EventMessenger.PublishUICommunicationEvent(
                    new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.UpdateSyncSuccessDisplayStatusForAppDownload, true));
                ShowViewAsModalDialog(dialogHandle,
                    LocalizedResources.Get(LocalizedResourceID.APPLICATION_SYNC_SUCCESS));
            }, DispatcherPriority.Normal);
            SaveProject();
            EnableUI();
            Dispatcher.Invoke(DispatcherPriority.Normal, UtilityFunctions.SetDefaultCursor);
            Log.LogInformation("ActivateViewModelBase: HandleSyncCompletion completed");
        }
    }
}
