/*
 * Sends a project's programming to the selected processor systems and then to their components,
 * and keeps the application progress bar, activity messages and error counts in step while
 * reacting to firmware-upgrade, stop and cancel events. StartTransferProcess resets the GUI state,
 * opens a fresh progress bar and starts processor validation. OnTransferEnded closes a normal run:
 * it stops the timers, reports the message and publishes the transfer event. For a complete run it
 * also chains saving, database publishing and floorplan publishing through OnProcessCompleted,
 * using the flags that OnPublishStarted set earlier. For server-hosted projects behind the feature
 * flag, it then builds a package in a temporary folder on a worker thread and uploads it, or opens
 * the upload dialog when no linked place is found, while OnTransferCancelled tears down tokens,
 * tasks, timers and subscriptions.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.NetworkFormatter;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.I18N;
using static Belridor.Gulliver.Infrastructure.I18N.I18NManager;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.QuantumResi.Activate;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Common.Utility;
using Belridor.Gulliver.QuantumResi.Main.OnPrem;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.PCDesigner.OnPremSupport;
using Belridor.PCDesigner.OnPremSupport.OnPremExports.OnPremServerDTOs;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace Belridor.Gulliver.QuantumResi.Transfer.TransferDetails
{
    public partial class TransferDetailsViewModel : OSUpgradeBase
    {
        #region Private Methods

        /// <summary>
        /// Repeats only the component part of a transfer. It subscribes to device upload events,
        /// refreshes processor response status, then hands the selected processor systems to the
        /// transfer helper with ComponentTransferComplete as the callback.
        /// ThrowIfCancellationRequested after each long step throws OperationCanceledException, so
        /// a cancel raised during a step stops the run before the next one begins.
        /// </summary>
        private void TransferToFailedComponentsAsynchronously(CancellationTokenSource cancellationTokenSource)
        {
            TransferStatusObject transferStatusObject = new TransferStatusObject();
            transferStatusObject.PropertyChanged -= transferStatusObject_PropertyChanged;
            transferStatusObject.PropertyChanged += transferStatusObject_PropertyChanged;

            SubscribeToDeviceUploadEvents();
            GetProcessorResponseStatus(GetProcessorsForTransfer());
            cancellationTokenSource.Token.ThrowIfCancellationRequested();

            Singleton<DatabaseTransferHelper>.Instance.TransferToDevices(TransferType.TransferToFailedDevice, TransferInputObject.ProcessorSystemsToTransferTo, ComponentTransferComplete);
            cancellationTokenSource.Token.ThrowIfCancellationRequested();

            // Remove the event after the transfer is complete. This is to avoid the event from being triggered when the transfer is not in progress.
            transferStatusObject.PropertyChanged -= transferStatusObject_PropertyChanged;
            // Once the helper returns, the last major and command activity messages are marked
            // succeeded before the component totals are read.
            SetTaskStatusOnLastMessages(ActivityTaskStatus.Succeeded);

            TransferProgressParameters transferProgressParameters = DeviceComponentMap.TransferProgressParameters;
            totalComponentsExpected = transferProgressParameters.TotalComponents;
            componentsCompleted = transferProgressParameters.TotalComponents;

            // With nothing to transfer, that is TotalComponents of 0, completion is signalled at
            // once and OnTransferToComponentsBegin is never called; any other count starts
            // component progress tracking there.
            if (totalComponentsExpected == 0)
            {
                ComponentTransferComplete();
                return;
            }

            OnTransferToComponentsBegin();
        }

        /// <summary>
        /// Any earlier bar is disposed first, so only one transfer progress bar is registered with
        /// the application view model at a time. The new bar is registered before Initialize sets
        /// its text, and its close command is guarded by CanCloseProgressBar.
        /// </summary>
        internal void InitializeApplicationProgressBar(string progressBarText)
        {
            if (ApplicationProgressBarForTransfer != null)
            {
                this.DisposeApplicationProgressBarForTransfer();
            }

            ApplicationProgressBarForTransfer = new ProgressBar();
            ApplicationViewModel.Instance.InitializeProgressBar(ApplicationProgressBarForTransfer);
            ApplicationProgressBarForTransfer.Initialize(progressBarText);
            ApplicationProgressBarForTransfer.ShowValueInStatusText = false;
            ApplicationProgressBarForTransfer.CloseProgressBarCommand = new DelegateCommand<object>(CloseProgressBar, CanCloseProgressBar);
        }

        /// <summary>
        /// Verifies if ApplicationprogressBar can be closed or not
        /// </summary>
        /// <param name="parameter">Command Parameter</param>
        /// <returns>true if true if ApplicationprogressBar can be closed, false if if not</returns>
        private bool CanCloseProgressBar(object parameter)
        {
            // Closing is allowed only when both flags are false, so the user cannot close the bar
            // while either the processor transfer or the component transfer is running.
            return IsTransferInProgress == false && IsTransferringToComponents == false;
        }

        /// <summary>
        /// Closes the progress bar in the main window
        /// </summary>
        /// <param name="parameter">Command Parameter</param>
        private void CloseProgressBar(object parameter)
        {
            // A null bar means none was created, so there is nothing to hand to the application
            // view model for disposal.
            if (ApplicationProgressBarForTransfer != null)
            {
                ApplicationViewModel.Instance.DisposeProgressBar(ApplicationProgressBarForTransfer);
            }
        }

        /// <summary>
        /// Event which gets called when Processor firmware upgrade is completed.
        /// </summary>
        /// <param name="args">Event argument</param>
        private void OnProcessorFirmwareUpgrade(UICommunicationEventArgs args)
        {
            // Data that is not an ActivityState, or any state other than Finish or Fail, is
            // ignored and leaves IsOSUpgradeInProgress unchanged.
            if (args.Data is ActivityState state)
            {
                switch (state)
                {
                    case ActivityState.Finish:
                        this.OnOSUpgradeFinished(args);
                        break;

                    case ActivityState.Fail:
                        this.OnOSUpgradeFail(args);
                        break;
                }
            }
        }

        private void OnOSUpgradeFinished(UICommunicationEventArgs args)
        {
            IsOSUpgradeInProgress = false;
            // The flag is cleared before the transfer continues, so the resumed transfer no longer
            // sees an upgrade in progress.
            ContinueTransferAfterOSUpgrade(new CancellationTokenSource());
        }

        private void OnOSUpgradeFail(UICommunicationEventArgs args)
        {
            IsOSUpgradeInProgress = false;
            // A failed upgrade ends the transfer in the Fail state, with the localized
            // firmware-upgrade failure passed to GetBackToUIThread as a transfer error.
            GetBackToUIThread(TransferState.Fail, languageManager.GetString(I18NStringKey.FirmwareUpgradeStatusFail, CurrentUICulture), TransferMessageType.TransferError);
        }

        private void StartTransferProcess(UICommunicationEventArgs args)
        {
            bool result = this.StartTransferProcess();

            // The publisher reads args.Cancel, so a false result from the start marks the request
            // as cancelled.
            args.Cancel = !result;
        }

        private bool StartTransferProcess()
        {
            //// Initialize GUI areas irrespective of whatever validations are success or failure.

            InitializeGUIForTransfer();
            // The old bar is disposed and default hybrid keypad programming is created before the
            // new bar opens, so the run starts from fresh GUI state and up-to-date programming.
            ApplicationViewModel.Instance.DisposeProgressBar(ApplicationProgressBarForTransfer);

            ProjectModelView.GetInstance.CreateDefaultProgrammingForHybridKeypad();

            this.InitializeApplicationProgressBar(this.textTransferDetails);
            // The shared DatabaseTransferHelper singleton is cleaned up before any step of the new
            // run uses it.
            Singleton<DatabaseTransferHelper>.Cleanup();

            IsTransferInProgress = true;
            IsReadyToTransfer = false;
            // Stopping the major progress timer before setting Start and starting it again
            // restarts the timer for this run even if an earlier run left it going. Processor
            // communication is validated last, after IsTransferInProgress and the state are
            // already set.
            StopMajorProgressTimer();
            CurrentTransferState = TransferState.Start;
            StartMajorProgressTimer();
            ValidateProcessorCommunication();
            return true;
        }

        /// <summary>
        /// Event which gets called when Stop is called on Transfer process
        /// </summary>
        /// <param name="args">Event arguments</param>
        private void OnTransferStopped(UICommunicationEventArgs args)
        {
            // A stop only returns the state to NotStarted and restores the default title.
            IsTransferInProgress = false;
            CurrentTransferState = TransferState.NotStarted;
            TransferDetailsTitle = textTransferDetails;
        }

        /// <summary>
        /// Event which gets calls when cancel is called on Transfer process
        /// </summary>
        private async Task OnTransferCancelled()
        {
            // Cancellation follows a fixed order. It signals the token source, stops the helper's
            // transfer if one is running, and cancels the second token. It then waits for every
            // tracked task before the list is cleared.
            if (cancellationTokenSource != null && !cancellationTokenSource.IsCancellationRequested)
            {
                cancellationTokenSource.Cancel();
            }

            if (Singleton<DatabaseTransferHelper>.Instance.IsTransferInProgress())
            {
                Singleton<DatabaseTransferHelper>.Instance.StopTransfer();
            }

            cancellationToken?.Cancel();

            // The task list is copied into an array for the wait and is cleared only after the
            // wait returns.
            await UtilityFunctions.WaitAll([.. listOfTasks], new CancellationTokenSource());

            listOfTasks.Clear();
            DisposeTimer();
            StopMajorProgressTimer();

            // Disposal of the progress bar is queued on the dispatcher at Background priority, so
            // it runs after pending UI work rather than inside this method.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new System.Threading.SendOrPostCallback((_) =>
            {
                this.DisposeApplicationProgressBarForTransfer();
            }), null);

            // The Cancel state set here makes OnTransferEnded skip LogTransferEndEvent, because
            // this method logs the cancel end event itself at its close.
            CurrentTransferState = TransferState.Cancel;
            IsTransferInProgress = false;
            if (TransferInputObject != null)
            {
                TransferInputObject.ShouldTransferToDevices = false;

            }

            // The handlers on the shared processor-transfer status object are removed so that
            // later changes no longer reach this view model.
            transferStatusObjectForListeningTranferToProc.PropertyChanged -= transferStatusObject_PropertyChanged;
            transferStatusObjectForListeningTranferToProc.AuditResults -= transferStatusObject_AuditResults;

            if (IsTransferringToComponents)
            {
                // The cancelled activity line is written at full progress of 100, and only when a
                // component transfer was running.
                LogMajorActivity(languageManager.GetString(I18NStringKey.TransferCanceledStatusMessage, CurrentUICulture), 100, ActivityTaskStatus.Cancelled);
            }

            LogTransferEndEvent(TransferState.Cancel);
        }

        /// <summary>
        /// Event which gets called when publish is about to begin
        /// </summary>
        /// <param name="args">Event arguments</param>
        private void OnPublishStarted(UICommunicationEventArgs args)
        {
            // PublishType is a flag set decoded by masking. For example, Data of PublishDatabase |
            // PublishFloorplanWithTransform sets the database, transformation and floorplan flags,
            // because a transformed floorplan also counts as a floorplan publish. The database is
            // published first here, and the floorplan follows later through OnProcessCompleted.
            // The same flags drive the post-transfer chain.
            isDatabasePublishRequired = ((PublishType)args.Data & PublishType.PublishDatabase) == PublishType.PublishDatabase;
            isTransformationRequired = ((PublishType)args.Data & PublishType.PublishFloorplanWithTransform) == PublishType.PublishFloorplanWithTransform;
            isFloorplanPublishRequired = isTransformationRequired || ((PublishType)args.Data & PublishType.PublishFloorplanWithoutTransform) == PublishType.PublishFloorplanWithoutTransform;
            if (isDatabasePublishRequired)
            {
                InitializeApplicationProgressBar(textPerformFilePublishing);
                PublishFile();
            }
            else if (isFloorplanPublishRequired)
            {
                InitializeApplicationProgressBar(textPerformFloorplanPublishing);
                PublishFloorplan();
            }
        }

        /// <summary>
        /// Initializes the Progress bar timer and starts it
        /// Timer interval is 50ms
        /// </summary>
        private void InitializeAndStartTimer()
        {
            // This System.Timers.Timer raises Elapsed on a thread-pool thread, not the UI thread,
            // every 50 ms, and each tick calls MinorProgressBarTimerElapsed.
            progressBarTimer = new System.Timers.Timer();
            progressBarTimer.Interval = 50;
            progressBarTimer.Elapsed += MinorProgressBarTimerElapsed;
            progressBarTimer.Start();
        }

        /// <summary>
        /// Disposes the progress bar timer
        /// </summary>
        private void DisposeTimer()
        {
            // The timer is stopped, disposed and set to null in that order. The null lets the
            // elapsed handler's check stop a tick that is already running from advancing progress.
            if (progressBarTimer != null)
            {
                progressBarTimer.Stop();
                progressBarTimer.Dispose();
                progressBarTimer = null;
            }
        }

        /// <summary>
        /// Called once in 50ms, to increment the progress bar value
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Event Elapsed arguments</param>
        private void MinorProgressBarTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Ticks that arrive after the timer has been stopped or set to null do nothing.
            if (progressBarTimer != null && progressBarTimer.Enabled)
            {
                // The major message is left alone during Compile and creeps forward in every other
                // state.
                if (CurrentTransferState != TransferState.Compile)
                {
                    // Each tick adds 10 while the value is below 90. From 0 it reaches 90 after
                    // nine ticks, about 450 ms, and stays there, while a value of 85 passes the
                    // check and ends at 95.
                    if (LastMajorActivityTransferMessage != null && LastMajorActivityTransferMessage.ProgressBarValue < 90)
                    {
                        LastMajorActivityTransferMessage.ProgressBarValue += 10;
                    }
                }

                // The command message follows the same rule of 10 per tick up to 90 in every
                // state, including Compile.
                if (LastCommandActivityMessage != null && LastCommandActivityMessage.ProgressBarValue < 90)
                {
                    LastCommandActivityMessage.ProgressBarValue += 10;
                }
            }
        }

        private bool CanTransferProcessStart()
        {
            // A missing input object blocks the start silently, without a dialog.
            if (TransferInputObject == null)
            {
                return false;
            }
            // This changes the input list in place by removing processor systems that have no
            // processor model views. If none remain, an error dialog is shown and the start is
            // refused.
            TransferInputObject.ProcessorSystemsToTransferTo.RemoveAll((ProcessorSystem) => !ProcessorSystem.ProcessorModelViewCollection.Any());
            if (TransferInputObject.ProcessorSystemsToTransferTo.Count == 0)
            {
                MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.TransferErrorProcessorNotSelected, CurrentUICulture));
                return false;
            }

            return true;
        }

        private bool CanTransferToComponentsStart()
        {
            // Component transfer first needs online communication mode and then
            // ShouldTransferToComponents. An offline mode shows an error, while the second refusal
            // shows an information message.
            if (!GulliverConfiguration.Instance.IsCommunicationModeOnline)
            {
                MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.OnlineTransferErrorMessageStatusMessage, CurrentUICulture));
                return false;
            }

            if (!ShouldTransferToComponents())
            {
                MessageDialogService.ShowInformation(languageManager.GetString(I18NStringKey.TransferNetworkSwitchFailureDisableComponentsMessage, CurrentUICulture));
                return false;
            }

            return true;
        }

        internal void InitializeGUIForTransfer()
        {
            // Resets every counter, flag and last-message reference used in progress and error
            // reporting, and clears the set of systems in component transfer. Counts such as
            // TransferErrorCount therefore never carry into the next run.
            TransferDetailsTitle = textTransferDetails;
            LastMajorActivityTransferMessage = null;
            LastCommandActivityMessage = null;
            MajorProgressBarCurrentValue = 0;
            stateStartValue = 0;
            stateEndValue = 0;
            totalMajorSteps = 0;
            CurrentTransferState = TransferState.NotStarted;
            systemsUndergoingComponentTransfer.Clear();
            TransferErrorCount = 0;
            TransferWarningCount = 0;
            ComponentToTransferErrorCount = 0;
            disconnectedOrUnAddressedDevicesCount = 0;
            overallProcessorCommunicationMessage = null;
            IsTransferringToComponents = false;
            ComponentTransferProgressBarCurrentValue = 0;
            IsTransferringOverCloud = false;
        }

        /// <summary>
        /// Ends a processor or component transfer. Because the method is async void, callers do not
        /// wait for the post-transfer upload, and any exception not caught inside goes to the
        /// synchronization context.
        /// </summary>
        internal async void OnTransferEnded(TransferState transferState, string message, TransferMessageType transferMessageType)
        {
            if (transferState == TransferState.Fail)
            {
                // Device upload events are unsubscribed only on Fail; all other end states keep
                // the subscription.
                UnSubscribeToDeviceUploadEvents();
            }

            DisposeTimer();
            StopMajorProgressTimer();

            // This must come before IsTransferComplete below, which reads CurrentTransferState
            // after this update together with the incoming transferState.
            SetCurrentTransferStateOnTransferEnd(transferState, transferMessageType);

            if (GulliverConfiguration.Instance.ProductType == ProductType.QuantumHub)
            {
                // To enable commit while restoring QHUB
                UpdateActivationStateOfProcessorSystem(transferState);
            }

            if (!string.IsNullOrEmpty(message))
            {
                // An error message sets the error count to 1 and shows a dialog. An
                // incompatible-database message adds one to the count and writes a failed activity
                // line instead of a dialog. A null or empty message skips this step entirely.
                switch (transferMessageType)
                {
                    case TransferMessageType.TransferError:
                        TransferErrorCount = 1;
                        MessageDialogService.ShowError(message);
                        break;
                    case TransferMessageType.TransferInformation:
                        MessageDialogService.ShowInformation(message);
                        break;
                    case TransferMessageType.TransferIncompatibleDatabaseError:
                        TransferErrorCount++;
                        LogMajorActivity(message, 100, ActivityTaskStatus.Failed);
                        break;
                }
            }

            // Other states, such as Cancel, leave the task status of the last messages unchanged.
            if (transferState == TransferState.Finish || transferState == TransferState.ComponentTransferFinished)
            {
                SetTaskStatusOnLastMessages(ActivityTaskStatus.Succeeded);
            }
            else if (transferState == TransferState.Fail)
            {
                SetTaskStatusOnLastMessages(ActivityTaskStatus.Failed);
            }

            this.IsTransferInProgress = false;
            // The ended state is published first. A ComponentTransferFail event follows as a
            // second event whenever any component error was counted.
            this.PublishTransferEvent(transferState);

            if (ComponentToTransferErrorCount > 0)
            {
                this.PublishTransferEvent(TransferState.ComponentTransferFail);
            }

            // Continue with DB Publish or Floorplan publish if Quantum Project and processor transfer is SuccessfulOnline or SystemDevicesFailure, or there was no component to transfer
            if (this.IsTransferComplete(transferState) || transferState == TransferState.FinishWithNoComponentToTransfer)
            {
                // Post-transfer work also needs isPostTransferStepComplete. Both branches lead to
                // PublishSave, and the first branch also runs the database and floorplan
                // publishing chain.
                if (isPostTransferStepComplete)
                {
                    if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct())
                    {
                        this.OnProcessCompleted(DatabaseProcessType.Transfer);
                    }
                    else
                    {
                        this.PublishSave();
                    }
                    
                    // The server package step runs only when the feature flag is on and the
                    // project is server-hosted. Its exceptions are caught and logged here, so they
                    // never leave this async void method.
                    if (FeatureFlagType.OnPremProjectUploadToBelridorCloud.IsFeatureFlagEnabled() && Project.Instance.IsOnPremProject)
                    {
                        try
                        {
                            await CreateAndUploadOnPremPackageAfterTransferAsync();
                        }
                        catch (Exception ex)
                        {
                            Log.LogError(ex, "Unhandled exception in package creation.");
                        }
                    }
                }
            }

            if (CurrentTransferState != TransferState.Cancel) // Prevent Transfer End for Cancelled transfers.
            {
                LogTransferEndEvent(transferState);
            }
        }

        private bool IsTransferComplete(TransferState transferState)
        {
            // The result is true only when the incoming state is Finish and the stored state is
            // SuccessfulOnline or SystemDevicesFailure. Finish with any other stored state does
            // not count as complete.
            return (CurrentTransferState == TransferState.SuccessfulOnline || CurrentTransferState == TransferState.SystemDevicesFailure) && transferState == TransferState.Finish;
        }


        private void PublishSave()
        {
            Log.LogInformation("Place-first | Publishing Save Project event with Save Metadata after processor transfer.");

            // The save is requested through a SaveProject UI event carrying
            // the Transferred milestone, so whichever handler subscribes to that event
            // performs it.
            UICommunicationEventArgs args = new UICommunicationEventArgs(UICommunicationType.SaveProject, VersionOperationTypes.Transferred);
            EventMessenger.PublishUICommunicationEvent(args);
        }

        /// <summary>
        /// Move to next step depending on the process that had just completed.
        /// </summary>
        /// <param name="process">Completed process</param>
        private void OnProcessCompleted(DatabaseProcessType process)
        {
            // Each finished step picks the next one. Transfer leads to a database publish, else a
            // floorplan publish, else done. DatabasePublish leads to a floorplan publish or
            // finishes, and FloorplanPublish always finishes. Finishing disposes the progress bar,
            // and after a publish it also raises FilePublishingFinished.
            switch (process)
            {
                case DatabaseProcessType.Transfer:
                    PublishSave();
                    // Transfer done, do DB/Floorplan Publishing
                    if (isDatabasePublishRequired)
                    {
                        // This is to ensure files are getting published where it clears the file list and clears the out directory.
                        this.Dispatcher.BeginInvoke(() =>
                        {
                            PublishFile();
                        }, DispatcherPriority.Loaded);
                    }
                    else if (isFloorplanPublishRequired)
                    {
                        // This is to ensure files are getting published where it clears the file list and clears the out directory.
                        this.Dispatcher.BeginInvoke(() =>
                        {
                            PublishFloorplan();
                        }, DispatcherPriority.Loaded);
                    }
                    else
                    {
                        this.DisposeApplicationProgressBarForTransfer();
                    }
                    break;
                case DatabaseProcessType.DatabasePublish:
                    if (isFloorplanPublishRequired)
                    {
                        // This is to ensure files are getting published where it clears the file list and clears the out directory.
                        this.Dispatcher.BeginInvoke(() =>
                        {
                            PublishFloorplan();
                        }, DispatcherPriority.Loaded);
                    }
                    else
                    {
                        this.DisposeApplicationProgressBarForTransfer();
                        this.PublishTransferEvent(TransferState.FilePublishingFinished);
                    }
                    break;
                case DatabaseProcessType.FloorplanPublish:
                    this.DisposeApplicationProgressBarForTransfer();
                    this.PublishTransferEvent(TransferState.FilePublishingFinished);
                    break;
            }
        }

        private async Task CreateAndUploadOnPremPackageAfterTransferAsync()
        {
            Log.LogInformation("server mode enabled - Checking server configuration before opening package upload dialog");

            // Without a valid server configuration the package step stops here with a failed
            // activity line, and nothing is uploaded and no dialog opens.
            if (!InstanceContainer.Get<IOnPremConfigurationValidator>().ValidateOnPremConfiguration())
            {
                LogMajorActivity("Cannot create and upload package: Server URL and API Key must be configured ", 100, ActivityTaskStatus.Failed);
                return;
            }

            // Update server URLs on all activated processors
            TryUpdateServerUrlsOnActivatedProcessorsAsync();

            Log.LogInformation("server mode congiguration validated - Opening server mode package upload dialog after transfer");

            // The place XID comes from the stored integration details. When Fetch returns null,
            // the XID is null and is still passed to GetLinkedOnPremPlace.
            string serverPlaceXid = OnPremIntegrationDetails.Fetch()?.PlaceXID;

            OnPremPlaceDto onPremPlace = await OnPremUtility.GetLinkedOnPremPlace(serverPlaceXid);

            // A linked place is synced, and the package is built and uploaded without any dialog;
            // with no linked place, the dialog path below takes over.
            if (onPremPlace != null)
            {
                await OnPremUtility.SyncDetailsOnUploadAsync(onPremPlace.Xid, onPremPlace.Name);
                await CreateAndUploadOnPremPackageInBackgroundAsync(serverPlaceXid);
            }
            else
            {
                // Cannot determine mode - show dialog as fallback
                LogMajorActivity("Opening Belridor Designer Server package upload dialog", 100, ActivityTaskStatus.Succeeded);
                // Ensure no stale subscriptions remain across transfers
                this.EventMessenger.UnsubscribeToUICommunicationEvent<UICommunicationEvent>(this, (UICommunicationType)QuantumResiUICommunicationType.OnPremPackageUploadCompleted);
                SubscribeToUICommunicationEvent<UICommunicationEvent>(OnPackageUploadCompleted, (UICommunicationType)QuantumResiUICommunicationType.OnPremPackageUploadCompleted);
                // The completion subscription is in place before the dialog opens, so a completion
                // raised from the dialog is received.
                OpenOnPremPackageUploadDialog();
            }
        }

        private void OpenOnPremPackageUploadDialog()
        {
            try
            {
                // The dialog handle is prepared before OpenOnPremPackageDialog is published, then
                // shown modally with the localized server mode title. Any exception is logged and
                // turned into a failed activity line instead of propagating.
                DialogHandle dialogHandle = this.PrepareDialog("OnPremPackageDialog");
                EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs(UICommunicationType.OpenOnPremPackageDialog));

                ShowViewAsModalDialog(
                    dialogHandle,
                    languageManager.GetString(I18NStringKey.ServerMode)
                );

                Log.LogInformation("OnPrem package upload dialog opened successfully");
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Error opening OnPrem package upload dialog: {Message}", ex.Message);
                LogMajorActivity("Failed to open OnPrem package upload dialog", 100, ActivityTaskStatus.Failed);
            }
        }

        /// <summary>
        /// Creates and uploads an OnPrem package in background without showing the server mode upload dialog
        /// </summary>
        private async Task CreateAndUploadOnPremPackageInBackgroundAsync(string placeXid)
        {
            Log.LogInformation("OnPrem | Starting headless package creation after transfer");

            // The callback posts the localized start message as an activity line, which happens
            // only after the health check and folder setup have passed.
            var result = await CreateAndUploadOnPremPackageAsync(placeXid, (string startMessage) =>
            {
                LogMajorActivity(startMessage, 100, ActivityTaskStatus.Succeeded);
            });

            // A null result comes from a failed or unreachable health check and takes the failure
            // branch, so FailedStep and ErrorMessage are logged as null.
            if (result != null && result.IsSuccess)
            {
                Log.LogInformation("OnPrem | Package created and uploaded successfully");
                LogMajorActivity(languageManager.GetString(I18NStringKey.PackageUploaded), 100, ActivityTaskStatus.Succeeded);
                LogMajorActivity(languageManager.GetString(I18NStringKey.TransferServerModeUploadDashboardPopulationDelayInfo), 100, ActivityTaskStatus.Succeeded);
            }
            else
            {
                Log.LogError("OnPrem | Package creation failed at {Step}: {Error}", result?.FailedStep, result?.ErrorMessage);
                LogMajorActivity(languageManager.GetString(I18NStringKey.PackageUploadFailed), 100, ActivityTaskStatus.Failed);
            }
        }

        /// <summary>
        /// Creates the package at the specified path and uploads it to the server.
        /// </summary>
        /// <param name="placeXid">The PlaceXID to associate with the package</param>
        /// <param name="onPackageCreationStarting">Callback invoked with the start message before package creation begins</param>
        /// <returns>The result containing success status and any error information</returns>
        private async Task<OnPremPackageCreateResult> CreateAndUploadOnPremPackageAsync(string placeXid, Action<string> onPackageCreationStarting = null)
        {
            // First, do a quick server health check using the main thread
            try
            {
                // The health check runs first with no cancellation. A false result or an exception
                // returns null before any folder is touched.
                bool isServerAvailable = await OnPremSupportContainer.GetService<IOnPremPlaceApiService>().CheckServerHealthAsync(CancellationToken.None);
                
                if (!isServerAvailable)
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "OnPrem | Server health check failed");
                return null;
            }

            // The package folder has a fixed name under the temp path, so it is deleted and
            // recreated to start empty. These directory calls sit outside the try blocks, so their
            // exceptions reach the caller.
            string packagePath = Path.Combine(Path.GetTempPath(), "designer_data");

            // Clean up and create directory
            if (Directory.Exists(packagePath))
            {
                Directory.Delete(packagePath, recursive: true);
            }
            Directory.CreateDirectory(packagePath);

            string startMessage = languageManager.GetString(I18NStringKey.ServerModePackageCreateUploadStartMessage);
            
            // Invoke callback with start message
            onPackageCreationStarting?.Invoke(startMessage);

            try
            {
                // Task.Run moves package creation and upload off the calling thread. The progress
                // callback only writes each message to the log, whatever its step or failure flag.
                return await Task.Run(
                    async () =>
                    {
                        var packageCreator = new OnPremPackageCreator(OnPremSupportContainer.GetService<IOnPremSupportLogger>());
                        var packageUploader = OnPremSupportContainer.GetService<IOnPremPackageUploader>();

                        return await packageCreator.CreatePackage(
                            packagePath,
                            placeXid,
                            packageUploader,
                            (step, message, isFailed) =>
                            {
                                Log.LogInformation("OnPrem | {Message}", message);
                            });
                    });
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "OnPrem | Unexpected error during package creation");
                // An exception during creation becomes a Failure result at the CreateFullPackage
                // step with the exception message, so callers get a result object rather than an
                // exception.
                return OnPremPackageCreateResult.Failure(OnPremPackageCreationStep.CreateFullPackage, ex.Message);
            }
            finally
            {
                // Clean up
                try
                {
                    // The finally block removes the folder on every path, whether success, failure
                    // or exception, and a failed delete is only logged as a warning.
                    if (Directory.Exists(packagePath))
                    {
                        Directory.Delete(packagePath, recursive: true);
                    }
                }
                catch (Exception cleanupEx)
                {
                    Log.LogWarning(cleanupEx, "OnPrem | Cleanup failed for {Path}", packagePath);
                }
            }
        }

        /// <summary>
        /// Attempts to update server URLs on all activated processors.
        /// </summary>
        private void TryUpdateServerUrlsOnActivatedProcessorsAsync()
        {
            // A failed processor URL update adds a warning activity line, but the package flow
            // that called this method still continues.
            bool result = InstanceContainer.Get<IProcessorCloudConfigurationManager>().UpdateCloudURLForActivatedProcs(ApplicationModeType.OnPremi);
            if (!result)
            {
                LogMajorActivity(languageManager.GetString(I18NStringKey.OnPremI_Connection_Failure_In_Processors), 100, ActivityTaskStatus.Warning);
            }
            else
            {
                Log.LogInformation("ServerMode | Successfully updated server URLs on activated processors.");
            }
        }

        #endregion // Private Methods
    }
}
