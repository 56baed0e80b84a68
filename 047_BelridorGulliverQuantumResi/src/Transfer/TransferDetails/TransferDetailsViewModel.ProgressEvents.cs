/*
 * Reacts to progress events from a project transfer: it turns table, object, command and system
 * changes into progress-bar values and activity-log lines, and asks the user whether to go on when
 * steps fail. Status events may arrive on worker threads, so most handlers check the dispatcher
 * thread and either run directly or hand the work to the UI thread. UpdateStatus routes each
 * changed property to a handler. Each handler first closes out the previous major and command
 * activity lines, then logs and measures the new one. Before the component transfer, it checks
 * cloud-side tweaks, logs thermostat configuration warnings and validates processor communication.
 */
using System;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.NetworkFormatter;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Transfer.TransferDetails
{
    public partial class TransferDetailsViewModel : Belridor.Gulliver.QuantumResi.Common.OSUpgradeBase
    {
        /// <summary>
        /// Looks for project tweaks in the cloud and, if there are any or the lookup fails, shows a
        /// Continue/Cancel warning. Whatever happens, it ends by setting resetEvent1 in the finally
        /// block, so code waiting on that event is released even after an exception.
        /// </summary>
        async System.Threading.Tasks.Task CheckForTweaks(System.Threading.CancellationTokenSource cancellationTokenSource)
        {
            Belridor.Gulliver.UIFramework.WpfCore.Services.DualStateDialogResult messageDialogResult = default(Belridor.Gulliver.UIFramework.WpfCore.Services.DualStateDialogResult);
            string warningMessage = string.Empty;
            try
            {
                // The cloud request is started before the cancellation check. If cancellation was
                // already requested, the task is never awaited and no warning is shown.
                System.Threading.Tasks.Task<Belridor.Gulliver.TelsaTra.ProjectTweaksDTO> tweaksResult = Belridor.Gulliver.QuantumResi.ProjectUploadToCloud.FloorplanSyncHelper.Instance.GetProjectTweaksFromCloud();
                if (tweaksResult != null)
                {
                    if (!cancellationTokenSource.Token.IsCancellationRequested)
                    {
                        // An exception thrown while awaiting the tweaks task goes to the catch
                        // block, which replaces the tweak notice with the mapping-error message.
                        if ((await tweaksResult)!.TweaksExist)
                        {
                            warningMessage = Belridor.Gulliver.Infrastructure.I18N.VisualIdManager.GetManager().GetString(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.QuantumResi_VQC_Change_Notice_infoMessage_tweaks, Belridor.Gulliver.Infrastructure.I18N.I18NManager.CurrentUICulture);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                warningMessage = Belridor.Gulliver.Infrastructure.I18N.VisualIdManager.GetManager().GetString(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.QuantumResi_VQC_FloorplanTweaksMapping_Error, Belridor.Gulliver.Infrastructure.I18N.I18NManager.CurrentUICulture);
                Log.LogError(ex);
            }
            finally
            {
                // An empty warningMessage means there were no tweaks, the request was cancelled or
                // the task was null, so no dialog appears.
                if (!string.IsNullOrEmpty(warningMessage))
                {
                    // The result is preset to No. If the dialog result is never assigned, the
                    // transfer therefore goes on.
                    messageDialogResult = Belridor.Gulliver.UIFramework.WpfCore.Services.DualStateDialogResult.Button2;
                    this.RunOnUIThread(() =>
                    {
                        messageDialogResult = this.MessageDialogService.ShowDualStateMessageBox(warningMessage, Belridor.Gulliver.Infrastructure.I18N.VisualIdManager.GetManager().GetString(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.QuantumResi_Warning_Text_String, Belridor.Gulliver.Infrastructure.I18N.I18NManager.CurrentUICulture), Belridor.Gulliver.Infrastructure.I18N.VisualIdManager.GetManager().GetString(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.QuantumResi_Common_Continue_String, Belridor.Gulliver.Infrastructure.I18N.I18NManager.CurrentUICulture), Belridor.Gulliver.Infrastructure.I18N.VisualIdManager.GetManager().GetString(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.Quantum_Resi_TransferDetailsView_CancelButton_String, Belridor.Gulliver.Infrastructure.I18N.I18NManager.CurrentUICulture), Belridor.Gulliver.UIFramework.WpfCore.Services.CustomDialogIcons.Warning, true, null);
                    });
                    // Any dialog result other than No calls CancelTransfer.
                    if (messageDialogResult != Belridor.Gulliver.UIFramework.WpfCore.Services.DualStateDialogResult.Button2)
                    {
                        this.CancelTransfer();
                    }
                }
                this.resetEvent1.Set();
            }
        }

        /// <summary>
        /// Routes TransferStatusObject property changes to UpdateStatus. The handler marshals to
        /// the UI thread only when the dispatcher thread is alive, is a foreground thread and is
        /// not the calling thread. Otherwise it runs inline.
        /// </summary>
        void transferStatusObject_PropertyChanged(object sender, Belridor.Gulliver.DomainObjects.NetworkFormatter.TransferStatusObjectPropertyChangedEventArgs e)
        {
            if (base.Dispatcher.Thread.IsAlive == true && base.Dispatcher.Thread.IsBackground == false && base.Dispatcher.Thread.ManagedThreadId != System.Threading.Thread.CurrentThread.ManagedThreadId)
            {
                // BeginInvoke queues the update at Background priority and returns at once, so the
                // transfer thread does not wait for the UI. The sender must be a
                // TransferStatusObject, or the cast throws.
                base.Dispatcher.BeginInvoke(new Belridor.Gulliver.QuantumResi.Transfer.TransferDetails.TransferDetailsViewModel.UpdateStatusEventHandler(UpdateStatus), System.Windows.Threading.DispatcherPriority.Background, (Belridor.Gulliver.DomainObjects.NetworkFormatter.TransferStatusObject)sender, e);
                return;
            }
            UpdateStatus((Belridor.Gulliver.DomainObjects.NetworkFormatter.TransferStatusObject)sender, e);
        }
        /// <summary>
        /// Marks the current command line as failed and fills its bar to 100. Because its status is
        /// Failed, UpdateLastActivityStatus later leaves it unchanged.
        /// </summary>
        private void UpdateCurrentActivityFailed()
        {
            if (LastCommandActivityMessage != null)
            {
                LastCommandActivityMessage.TaskStatus = Belridor.Gulliver.QuantumResi.Common.ActivityTaskStatus.Failed;
                LastCommandActivityMessage.ProgressBarValue = 100;
            }
        }
        /// <summary>
        /// Uses the same thread test as transferStatusObject_PropertyChanged. The failure mark is
        /// queued asynchronously at the dispatcher's default priority.
        /// </summary>
        private void transferStatusObject_CurrentActivityFailed(object sender, System.EventArgs e)
        {
            if (base.Dispatcher.Thread.IsAlive == true && base.Dispatcher.Thread.IsBackground == false && base.Dispatcher.Thread.ManagedThreadId != System.Threading.Thread.CurrentThread.ManagedThreadId)
            {
                base.Dispatcher.BeginInvoke(new System.Action(UpdateCurrentActivityFailed));
                return;
            }
            UpdateCurrentActivityFailed();
        }
        /// <summary>
        /// Asks the user whether to go on after persistent-data extraction fails. Cancel on either
        /// the first Continue/Cancel dialog or the follow-up OK/Cancel dialog publishes a Cancel
        /// transfer event.
        /// </summary>
        void transferStatusObject_ExtractPersistentDataFailed(object sender, EventArgs e)
        {
            Belridor.Gulliver.UIFramework.WpfCore.Services.CustomDialogResults customDialogResult;
            if (base.Dispatcher.Thread.IsAlive == true && base.Dispatcher.Thread.IsBackground == false && base.Dispatcher.Thread.ManagedThreadId != System.Threading.Thread.CurrentThread.ManagedThreadId)
            {
                // Dispatcher.Invoke is synchronous, so the worker thread blocks until the user
                // answers the dialog.
                customDialogResult = base.Dispatcher.Invoke(() => this.MessageDialogService.ShowContinueCancel(Belridor.Gulliver.UIFramework.WpfCore.ViewModelBase.languageManager.GetString(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.QuantumResi_ExceptionFileDoesNotExist_Question, (System.Globalization.CultureInfo)null),   Belridor.Gulliver.UIFramework.WpfCore.ViewModelBase.languageManager.GetString(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.QuantumResi_Common_Title_Warning, (System.Globalization.CultureInfo)null), Belridor.Gulliver.UIFramework.WpfCore.Services.CustomDialogProminentButton.Cancel, Belridor.Gulliver.UIFramework.WpfCore.Services.CustomDialogIcons.Warning));
            }
            else
            {
                customDialogResult = this.MessageDialogService.ShowContinueCancel(Belridor.Gulliver.UIFramework.WpfCore.ViewModelBase.languageManager.GetString(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.QuantumResi_ExceptionFileDoesNotExist_Question, (System.Globalization.CultureInfo)null),
                    Belridor.Gulliver.UIFramework.WpfCore.ViewModelBase.languageManager.GetString(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.QuantumResi_Common_Title_Warning, (System.Globalization.CultureInfo)null),
                    Belridor.Gulliver.UIFramework.WpfCore.Services.CustomDialogProminentButton.Cancel,
                    Belridor.Gulliver.UIFramework.WpfCore.Services.CustomDialogIcons.Warning);
            }
            // Continue leads to a second confirmation. Its result overwrites customDialogResult,
            // so the Cancel check below sees the answer to the second dialog.
            if (customDialogResult == Belridor.Gulliver.UIFramework.WpfCore.Services.CustomDialogResults.Continue)
            {
                if (base.Dispatcher.Thread.IsAlive == true && base.Dispatcher.Thread.IsBackground == false && base.Dispatcher.Thread.ManagedThreadId != System.Threading.Thread.CurrentThread.ManagedThreadId)
                {
                    customDialogResult = base.Dispatcher.Invoke(() => this.MessageDialogService.ShowOkCancel(Belridor.Gulliver.UIFramework.WpfCore.ViewModelBase.languageManager.GetString(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.QuantumResi_TransferError_Message_checkFeedbackAndChange, (System.Globalization.CultureInfo)null), Belridor.Gulliver.UIFramework.WpfCore.Services.CustomDialogIcons.Warning, Belridor.Gulliver.UIFramework.WpfCore.ViewModelBase.languageManager.GetString(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.QuantumResi_Common_Title_Warning, (System.Globalization.CultureInfo)null)));
                }
                else
                {
                    customDialogResult = this.MessageDialogService.ShowOkCancel(VisualIdManager.GetManager().GetString(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.QuantumResi_TransferError_Message_checkFeedbackAndChange), Belridor.Gulliver.UIFramework.WpfCore.Services.CustomDialogIcons.Warning, Belridor.Gulliver.UIFramework.WpfCore.ViewModelBase.languageManager.GetString(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.QuantumResi_Common_Title_Warning, I18NManager.CurrentUICulture));
                }
            }
            // Both the first dialog's Cancel and the second dialog's Cancel reach this branch. OK
            // on the second dialog publishes nothing.
            if (customDialogResult == Belridor.Gulliver.UIFramework.WpfCore.Services.CustomDialogResults.Cancel)
            {
                // Dispatcher.Invoke runs the publish on the UI thread. When this handler already
                // runs on that thread, WPF executes the delegate directly.
                base.Dispatcher.Invoke(new Action(() =>
                {
                    PublishTransferEventWithPublishType(TransferState.Cancel);
                }));
            }
        }
        /// <summary>
        /// Device upload events are subscribed before the component-transfer phase begins, so that
        /// phase's first progress reports have a listener.
        /// </summary>
        void transferStatusObject_SubscribeDeviceUploadProgress(object sender, EventArgs e)
        {
            this.SubscribeToDeviceUploadEvents();
            this.OnTransferToComponentsBegin();
        }
        /// <summary>
        /// Logs a non-transfer-data warning as a completed major activity line with the Warning
        /// status, built from the localized warning template and e.Message.
        /// </summary>
        private void TransferStatusObject_NonTransferDataWarnings(object sender, Belridor.Gulliver.DomainObjects.NetworkFormatter.NonTransferDataEventArgs e)
        {
            string transferWarning = Belridor.Gulliver.UIFramework.WpfCore.ViewModelBase.languageManager.GetString(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.QuantumResi_TransferWarningMessage, e.Message);
            LogMajorActivity(transferWarning, 100, Belridor.Gulliver.QuantumResi.Common.ActivityTaskStatus.Warning);
        }
        /// <summary>
        /// Dispatches on the name of the property that changed. Names other than the four handled
        /// here are ignored.
        /// </summary>
        internal void UpdateStatus(Belridor.Gulliver.DomainObjects.NetworkFormatter.TransferStatusObject transferStatusObject, Belridor.Gulliver.DomainObjects.NetworkFormatter.TransferStatusObjectPropertyChangedEventArgs properties)
        {
            {
                string propertyName = properties.PropertyName;
                if (propertyName == "CurrentTransferTable")
                {
                    UpdateStatusForCurrentTransferTable(properties);

                }
                else if (propertyName == "CurrentTransferObject")
                {
                    UpdateStatusForCurrentTransferObject(properties);

                }
                else if (propertyName == "CurrentTransferCommand")
                {
                    // For command changes, three steps run in order: reset the support tool
                    // configuration when finalizing, log the reporting start when the command
                    // matches, then update the activity log and progress.
                    ResetLoggingEndTimeinSupportTool(properties);
                    LogDeviceTransferReportingStart(properties);
                    UpdateStatusForCurrentTransferCommand(properties);

                }
                else if (propertyName == "CurrentTransferSystem")
                {
                    UpdateStatusForCurrentTransferSystem(properties);
                }
            }
        }

        /// <summary>
        /// Publishes a ResetSupportToolConfiguration UI event, only while the transfer is in the
        /// FinallizeTransfer phase.
        /// </summary>
        private void ResetLoggingEndTimeinSupportTool(TransferStatusObjectPropertyChangedEventArgs properties)
        {
            if (properties.CurrentTransferPhase == Belridor.Gulliver.DomainObjects.NetworkFormatter.TransferStatusObject.TransferPhase.FinallizeTransfer)
            {
                var uiCommunicationEvent = new Belridor.Gulliver.UIFramework.WpfCore.Events.UICommunicationEventArgs(Belridor.Gulliver.UIFramework.WpfCore.Events.UICommunicationType.ResetSupportToolConfiguration);
                Belridor.Gulliver.UIFramework.WpfCore.Events.UIEventMessengerExtensionMethods.PublishUICommunicationEvent<Belridor.Gulliver.UIFramework.WpfCore.Events.UICommunicationEvent>(EventMessenger, uiCommunicationEvent);
            }
        }

        /// <summary>
        /// The command is matched against localized text, so this fires only when the command
        /// string equals that text exactly in the current language.
        /// </summary>
        private void LogDeviceTransferReportingStart(TransferStatusObjectPropertyChangedEventArgs properties)
        {
            if (properties.CurrentTransferCommand == GUILanguageManager.GetString(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.QuantumResi_TransferDetails_LogDeviceTransferReportingStart))
            {
                LogEventForOnlineMode("Transfer | Device Status Reporting Started");
            }
        }

        /// <summary>
        /// Closes out the previous activity lines before a new one is reported. A major line that
        /// is still open gets a full bar, the Succeeded status and its message wrapped in the
        /// success template. Lines already marked Succeeded, Warning or Failed are left as they
        /// are.
        /// </summary>
        void UpdateLastActivityStatus()
        {
            if (LastMajorActivityTransferMessage != null && LastMajorActivityTransferMessage.TaskStatus != Belridor.Gulliver.QuantumResi.Common.ActivityTaskStatus.Succeeded && LastMajorActivityTransferMessage.TaskStatus != Belridor.Gulliver.QuantumResi.Common.ActivityTaskStatus.Warning && LastMajorActivityTransferMessage.TaskStatus != Belridor.Gulliver.QuantumResi.Common.ActivityTaskStatus.Failed)
            {
                LastMajorActivityTransferMessage.ProgressBarValue = 100;
                LastMajorActivityTransferMessage.TaskStatus = Belridor.Gulliver.QuantumResi.Common.ActivityTaskStatus.Succeeded;
                LastMajorActivityTransferMessage.Message = Belridor.Gulliver.UIFramework.WpfCore.ViewModelBase.languageManager.GetString(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.QuantumResi_ActivityLog_MajorLine_PerformSmartActivity_success, LastMajorActivityTransferMessage.Message);
            }
            // The command line is closed as succeeded unless it is Failed. A Warning command line
            // is also overwritten to Succeeded.
            if (LastCommandActivityMessage != null && LastCommandActivityMessage.TaskStatus != Belridor.Gulliver.QuantumResi.Common.ActivityTaskStatus.Failed)
            {
                LastCommandActivityMessage.ProgressBarValue = 100;
                LastCommandActivityMessage.TaskStatus = Belridor.Gulliver.QuantumResi.Common.ActivityTaskStatus.Succeeded;
            }
        }

        /// <summary>
        /// Handles a move to the next processor system. Previous lines are closed first, and the
        /// major step count becomes the number of systems. For example, system 2 of 3 calls
        /// UpdateMajorProgress(2, 3).
        /// </summary>
        void UpdateStatusForCurrentTransferSystem(Belridor.Gulliver.DomainObjects.NetworkFormatter.TransferStatusObjectPropertyChangedEventArgs properties)
        {
            UpdateLastActivityStatus();
            int systemStepNumber = properties.OneBasedIndexOfCurrentTransferSystem;
            int numberOfSystems = properties.TotalNumberOfSystems;
            SetObjectTypeProgressTextPrefix(properties.CurrentTransferPhase);
            totalMajorSteps = numberOfSystems;
            UpdateMajorProgress(systemStepNumber, numberOfSystems);
        }

        /// <summary>
        /// Starts a new major activity line for each table or object type. During
        /// WriteTransferFiles the table name is shown; in other phases the object type's enum name
        /// is shown.
        /// </summary>
        void UpdateStatusForCurrentTransferTable(Belridor.Gulliver.DomainObjects.NetworkFormatter.TransferStatusObjectPropertyChangedEventArgs properties)
        {
            string transferObjectTypeName = string.Empty;
            int transferObjectTypeNumber = properties.OneBasedIndexOfCurrentTransferTable;
            int numberOfTransferObjectTypes = properties.TotalNumberOfTables;
            if (properties.CurrentTransferPhase == Belridor.Gulliver.DomainObjects.NetworkFormatter.TransferStatusObject.TransferPhase.WriteTransferFiles)
            {
                transferObjectTypeName = properties.CurrentTransferTable;
            }
            else
            {
                transferObjectTypeName = properties.CurrentTransferObjectType.ToString();
            }
            // CurrentTransferState is read here before SetObjectTypeProgressTextPrefix updates it,
            // so this test uses the state left by earlier events.
            if (CurrentTransferState == TransferState.PreCompile || CurrentTransferState == TransferState.WriteFile || CurrentTransferState == TransferState.Compile)
            {
                if (LastCommandActivityMessage != null)
                {
                    LastCommandActivityMessage.TaskStatus = Belridor.Gulliver.QuantumResi.Common.ActivityTaskStatus.Succeeded;
                    LastCommandActivityMessage.ProgressBarValue = 100;
                }
            }
            // This must run before the LogMajorActivity call below, because during
            // WriteTransferFiles it loads the template that the call formats.
            SetObjectTypeProgressTextPrefix(properties.CurrentTransferPhase);
            // Same close-out rule as UpdateLastActivityStatus, applied only to the major line.
            if (LastMajorActivityTransferMessage != null && LastMajorActivityTransferMessage.TaskStatus != Belridor.Gulliver.QuantumResi.Common.ActivityTaskStatus.Succeeded && LastMajorActivityTransferMessage.TaskStatus != Belridor.Gulliver.QuantumResi.Common.ActivityTaskStatus.Warning && LastMajorActivityTransferMessage.TaskStatus != Belridor.Gulliver.QuantumResi.Common.ActivityTaskStatus.Failed)
            {
                LastMajorActivityTransferMessage.ProgressBarValue = 100;
                LastMajorActivityTransferMessage.TaskStatus = Belridor.Gulliver.QuantumResi.Common.ActivityTaskStatus.Succeeded;
                LastMajorActivityTransferMessage.Message = Belridor.Gulliver.UIFramework.WpfCore.ViewModelBase.languageManager.GetString(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.QuantumResi_ActivityLog_MajorLine_PerformSmartActivity_success, LastMajorActivityTransferMessage.Message);
            }
            // The template is given the one-based index, the total and the type name as format
            // arguments. The new line starts at 0 percent.
            LogMajorActivity(string.Format(CurrentTransferObjectTypeProgressTextTemplate, transferObjectTypeNumber.ToString(), numberOfTransferObjectTypes.ToString(), transferObjectTypeName), 0d);
            totalMajorSteps = numberOfTransferObjectTypes;
            UpdateMajorProgress(transferObjectTypeNumber, numberOfTransferObjectTypes);
            if (LastCommandActivityMessage != null && LastCommandActivityMessage.ProgressBarValue != 100)
            {
                // Integer percentage of tables done: table 3 of 12 gives 300 / 12 = 25. A line
                // already at 100 keeps its value. TotalNumberOfTables must be nonzero, or the
                // division throws.
                LastCommandActivityMessage.ProgressBarValue = (transferObjectTypeNumber * 100) / numberOfTransferObjectTypes;
            }
        }

        /// <summary>
        /// Sets the current major line's bar to the share of objects done within the current object
        /// type. For example, object 5 of 20 gives 25. TotalNumberOfObjectsOfCurrentObjectType must
        /// be nonzero.
        /// </summary>
        void UpdateStatusForCurrentTransferObject(Belridor.Gulliver.DomainObjects.NetworkFormatter.TransferStatusObjectPropertyChangedEventArgs properties)
        {
            int currentObjectNum = properties.OneBasedIndexOfCurrentTransferObject;
            int totalObjects = properties.TotalNumberOfObjectsOfCurrentObjectType;
            if (LastMajorActivityTransferMessage != null)
            {
                LastMajorActivityTransferMessage.ProgressBarValue = (currentObjectNum * 100) / totalObjects;
            }
        }
        /// <summary>
        /// Handles a new command. The earlier lines are closed, the application progress text
        /// becomes the major text followed by the command, and the command is then classified by
        /// comparing it with localized strings.
        /// </summary>
        void UpdateStatusForCurrentTransferCommand(Belridor.Gulliver.DomainObjects.NetworkFormatter.TransferStatusObjectPropertyChangedEventArgs properties)
        {
            Microsoft.Extensions.Logging.LoggerExtensions.LogInformation(Log, "Update Status For Current TransferCommand");
            UpdateLastActivityStatus();
            UpdateApplicationProgressBarForTransfer(string.Format("{0} {1}", MajorProgressBarText, properties.CurrentTransferCommand), MajorProgressBarCurrentValue);
            if (properties.CurrentTransferCommand == Belridor.Gulliver.UIFramework.WpfCore.ViewModelBase.languageManager.GetString(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.Quantum_Resi_TransferDetails_ExecutingCommand_complete, I18NManager.CurrentUICulture))
            {
                // The completion command is logged at 100 and marked Succeeded at once.
                LogCommand(properties.CurrentTransferCommand, 100);
                LastCommandActivityMessage.TaskStatus = Belridor.Gulliver.QuantumResi.Common.ActivityTaskStatus.Succeeded;
            }
            else if (properties.CurrentTransferCommand == Belridor.Gulliver.UIFramework.WpfCore.ViewModelBase.languageManager.GetString(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.QuantumResi_TransferDetails_ExecutingCommand_complete_analyzeDatabase, I18NManager.CurrentUICulture))
            {
                // Reaching the database-analysis completion command means the post-transfer step
                // is done. The major bar jumps to stateEndValue.
                isPostTransferStepComplete = true;
                LogCommand(properties.CurrentTransferCommand, 100);
                LastCommandActivityMessage.TaskStatus = Belridor.Gulliver.QuantumResi.Common.ActivityTaskStatus.Succeeded;
                SetMajorProgressBarValueAndUpdateText(stateEndValue);
            }
            else if (properties.CurrentTransferCommand.Equals(Belridor.Gulliver.UIFramework.WpfCore.ViewModelBase.languageManager.GetString(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.QuantumResi_TransferDetails_ExtractFilesToDB, I18NManager.CurrentUICulture)))
            {
                // Extracting files into the database switches the state to SendFiles and logs it
                // as a major line rather than a command line.
                CurrentTransferState = TransferState.SendFiles;
                LogMajorActivity(Belridor.Gulliver.UIFramework.WpfCore.ViewModelBase.languageManager.GetString(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.QuantumResi_TransferDetails_ExtractFilesToDB, I18NManager.CurrentUICulture), 100);
            }
            else
            {
                // Any other command starts at 20 percent. The next command event or
                // UpdateLastActivityStatus later fills it to 100.
                LogCommand(properties.CurrentTransferCommand, 20);
            }
            // Set on every branch after the UI has recorded the command. This releases whatever
            // waits on CurrentCommandExecuteWaitHandle to run the next command.
            transferStatusObjectForListeningTranferToProc.CurrentCommandExecuteWaitHandle.Set();
            SetObjectTypeProgressTextPrefix(properties.CurrentTransferPhase);
        }

        /// <summary>
        /// Maps a transfer phase onto CurrentTransferState. Phases not listed leave the state
        /// unchanged. Only WriteTransferFiles also sets the object-type progress template.
        /// </summary>
        void SetObjectTypeProgressTextPrefix(Belridor.Gulliver.DomainObjects.NetworkFormatter.TransferStatusObject.TransferPhase transferPhase)
        {
            if (transferPhase == Belridor.Gulliver.DomainObjects.NetworkFormatter.TransferStatusObject.TransferPhase.WriteTransferFiles)
            {
                CurrentTransferState = TransferState.WriteFile;
                CurrentTransferObjectTypeProgressTextTemplate = GUILanguageManager.GetString(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.QuantumResi_TransferObject_WriteTransferFile, I18NManager.CurrentUICulture);
            }
            else if (transferPhase == Belridor.Gulliver.DomainObjects.NetworkFormatter.TransferStatusObject.TransferPhase.ExtractTransferFiles)
            {
                CurrentTransferState = TransferState.SendFiles;
            }
            else if (transferPhase == Belridor.Gulliver.DomainObjects.NetworkFormatter.TransferStatusObject.TransferPhase.FinallizeTransfer)
            {
                CurrentTransferState = TransferState.CompleteDatabaseTransfer;
            }
            else if (transferPhase == Belridor.Gulliver.DomainObjects.NetworkFormatter.TransferStatusObject.TransferPhase.ComponentTransfer)
            {
                // In online communication mode the component phase is recorded as
                // PostTransferOnline; otherwise it is recorded as ComponentTransfer.
                CurrentTransferState = (Belridor.Gulliver.Infrastructure.Configuration.GulliverConfiguration.Instance.IsCommunicationModeOnline) ? TransferState.PostTransferOnline : TransferState.ComponentTransfer;
            }
        }

        /// <summary>
        /// Runs the base handling first, then applies the tab lock, so selecting a processor system
        /// during a component transfer cannot re-enable those tabs.
        /// </summary>
        protected override void OnProcessorSystemSelected(Belridor.Gulliver.UIFramework.WpfCore.Events.UIEventArgs eventArguments)
        {
            base.OnProcessorSystemSelected(eventArguments);
            DisableActivateTabIfRequired();
        }

        /// <summary>
        /// Disables the Activate and Diagnostics tabs while components are being transferred.
        /// Nothing here enables them again.
        /// </summary>
        void DisableActivateTabIfRequired()
        {
            if (IsTransferringToComponents)
            {
                Belridor.Gulliver.QuantumResi.Main.ApplicationMainTab.Activate.IsEnabled = false;
                Belridor.Gulliver.QuantumResi.Main.ApplicationMainTab.Diagnostics.IsEnabled = false;
            }
        }

        /// <summary>
        /// Forwards each device upload report to UpdateDeviceUploadProgress with false as its
        /// second argument.
        /// </summary>
        void UpdateDeviceUploadProgressEventHandler(object sender, Belridor.Gulliver.Infrastructure.DomainObjectFramework.UpdateDeviceUploadProgressEventArgs e)
        {
            UpdateDeviceUploadProgress(e, false);
        }
        /// <summary>
        /// Integer percentage of floorplan images transformed: 3 of 8 gives 300 / 8 = 37.
        /// TotalImages must be nonzero.
        /// </summary>
        void UpdateFloorplanPublishProgressEventHandler(object sender, Belridor.Gulliver.Infrastructure.DomainObjectFramework.FloorplanPublishProgressEventArgs e)
        {
            FloorplanImagesPublishProgress = e.ImagesTransformed * 100 / e.TotalImages;
            UpdateApplicationProgressBarForTransfer(textPerformFloorplanPublishing, FloorplanImagesPublishProgress);
        }

        /// <summary>
        /// Adds warning lines to the activity log for thermostat setups that may not work after
        /// deployment. The checks run only for the product types accepted by
        /// IsQuantumResiOrRadioRa3.
        /// </summary>
        void ShowComponentTransferWarningLog()
        {
            if (Belridor.Gulliver.Infrastructure.Configuration.ProductTypeExtensionMethods.IsQuantumResiOrRadioRa3(Belridor.Gulliver.Infrastructure.Configuration.GulliverConfiguration.Instance.ProductType))
            {
                // Walks every leaf area's control stations and their devices, keeping only
                // activated devices flagged IsPalladiomThermostat.
                foreach (Belridor.Gulliver.ModelViews.DeviceModelViewBase controlStationDevice in Belridor.Gulliver.QuantumResi.Common.ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.GetAllLeafAreas().SelectMany(p => p.ControlStationModelViewCollection).SelectMany(cs => cs.DeviceModelViewCollection).Where(device => device.IsPalladiomThermostat && device.IsActivated))
                {
                    // A thermostat with at least one zone control UI that has no assigned zone
                    // gets a warning. Split-zone configurations use the partial-zone wording.
                    if (controlStationDevice.ZoneControlUIModelViewCollection.Any(zoneControlUI => zoneControlUI.AssignedZone == null))
                    {
                        Belridor.Gulliver.Infrastructure.I18N.I18NStringKey key = (controlStationDevice as Belridor.Gulliver.ModelViews.ControlStationDeviceModelView).IsConfiguredForSplitZone
                                                                    ? Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.QuantumResi_Warning_Thermostat_Deployment_Zone_Partial
                                                                    : Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.QuantumResi_Warning_Thermostat_Deployment;
                        LogMajorActivity(string.Format("{0}{1}{2}", controlStationDevice.GetFullPathWithoutRootArea(), SeperatorString, languageManager.GetString(key)), 100, Belridor.Gulliver.QuantumResi.Common.ActivityTaskStatus.Warning);
                    }
                    // Every third-party device on the thermostat's assigned Modbus link is checked
                    // for missing sensors.
                    foreach (Belridor.Gulliver.ModelViews.LinkNodeModelView thirdPartyDeviceNode in (controlStationDevice as Belridor.Gulliver.ModelViews.ControlStationDeviceModelView).ModbusLinkNode.DeviceNodesOnAssignedLink)
                    {
                        Belridor.Gulliver.ModelViews.ThirdPartyDeviceModelView thirdPartyDevice = thirdPartyDeviceNode.DeviceModelView as Belridor.Gulliver.ModelViews.ThirdPartyDeviceModelView;
                        // Only residential HVAC devices without HasSlabSensor are checked further;
                        // other node types are skipped.
                        if (thirdPartyDevice != null && (thirdPartyDevice.IsResidentialHVAC && !thirdPartyDevice.HasSlabSensor))
                        {
                            // The warning is logged only when no sensor association has a sensor.
                            // A device with no associations at all also passes All and gets the
                            // warning.
                            if (thirdPartyDevice.DeviceSensorAssociationModelViewCollection.All(dsa => dsa.AssociatedSensor == null))
                            {
                                LogMajorActivity(string.Format("{0}{1}{2}", thirdPartyDevice.GetFullPathWithoutRootArea(), SeperatorString, languageManager.GetString(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.QuantumResi_Warning_Thermostat_MissingSlabSensor)), 100, Belridor.Gulliver.QuantumResi.Common.ActivityTaskStatus.Warning);
                            }
                        }
                    }
                }
                // Project-wide check, made once after the per-device loop. The current HVAC zone
                // count is passed to the warning text.
                if (Belridor.Gulliver.ModelViews.ProjectModelView.GetInstance.DoesNumberOfHVACZoneExceedInProject)
                {
                    LogMajorActivity(languageManager.GetString(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.QuantumResi_Warning_Thermostat_Deployment_Zone_Exceeded, Belridor.Gulliver.ModelViews.ProjectModelView.GetInstance.DomainModelView.AllHVACZoneModelViewCollection.Count), 100, Belridor.Gulliver.QuantumResi.Common.ActivityTaskStatus.Warning);
                }
            }
        }

        /// <summary>
        /// Switches the view model into the component-transfer phase on the UI thread. When it is
        /// called from elsewhere, it re-queues itself through BeginInvoke. Unlike the other
        /// handlers, it does not check whether the dispatcher thread is alive.
        /// </summary>
        void OnTransferToComponentsBegin()
        {
            if (!base.Dispatcher.Thread.IsBackground && base.Dispatcher.Thread.ManagedThreadId != System.Threading.Thread.CurrentThread.ManagedThreadId)
            {
                base.Dispatcher.BeginInvoke(new TransferDetailsViewModel.NoParameterDelegate(OnTransferToComponentsBegin));
                return;
            }
            // A null TransferInputObject or a null system list adds nothing, and the state change
            // below still happens.
            foreach (Belridor.Gulliver.ModelViews.ProcessorSystemModelView processorSystem in TransferInputObject?.ProcessorSystemsToTransferTo ?? Enumerable.Empty<Belridor.Gulliver.ModelViews.ProcessorSystemModelView>())
            {
                systemsUndergoingComponentTransfer.Add(processorSystem);
            }
            CurrentTransferState = TransferState.ComponentTransfer;
            IsTransferringToComponents = true;
            // Transfer to components counts as a separate mode, so IsTransferInProgress is cleared
            // while IsTransferringToComponents is set.
            IsTransferInProgress = false;
            listOfLinksWithChunkThreeUpdate.Clear();
            this.showWaitMessage = true;
            // The state and flags are set before the event is published, so handlers of the
            // ComponentTransfer event see the new values.
            PublishTransferEvent(TransferState.ComponentTransfer);
        }

        /// <summary>
        /// Returns the processors' response status and, when they are all reached remotely, first
        /// shows the remote-transfer dialog.
        /// </summary>
        internal Belridor.Gulliver.DomainObjects.RuntimeDomainObjects.ProcessorsResponse ValidateProcessorCommunication(System.Collections.Generic.IEnumerable<Belridor.Gulliver.ModelViews.ProcessorModelView> processors)
        {
            Belridor.Gulliver.DomainObjects.RuntimeDomainObjects.ProcessorsResponse processorResponseType = GetProcessorResponseStatus(processors);
            // IsTransferringOverCloud is refreshed inside GetProcessorResponseStatus, so this test
            // reads the value for the processors just checked.
            if (IsTransferringOverCloud)
            {
                ShowRemoteTransferDialogueMessage();
            }
            return processorResponseType;
        }

        /// <summary>
        /// Asks DatabaseTransferHelper for the communication result, then records whether every
        /// responding processor is connected remotely. Callers depend on this side effect on
        /// IsTransferringOverCloud.
        /// </summary>
        private Belridor.Gulliver.DomainObjects.RuntimeDomainObjects.ProcessorsResponse GetProcessorResponseStatus(System.Collections.Generic.IEnumerable<Belridor.Gulliver.ModelViews.ProcessorModelView> processors)
        {
            Belridor.Gulliver.DomainObjects.RuntimeDomainObjects.ProcessorsResponse processorResponseType = Belridor.Gulliver.CoreInfrastructure.Singleton<Belridor.Gulliver.QuantumResi.Transfer.DatabaseTransferHelper>.Instance.ValidateProcessorCommunication(processors);
            IsTransferringOverCloud = Belridor.Gulliver.CoreInfrastructure.Singleton<Belridor.Gulliver.QuantumResi.Transfer.DatabaseTransferHelper>.Instance.IsAllRespondingProcessorsConnectedRemotely(processors);
            return processorResponseType;
        }
    }
}
