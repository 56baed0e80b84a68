/*
 * Runs the transfer screen's workflow: it subscribes to UI communication events, starts a transfer
 * by validating processors on a background task when online (or compiling and sending directly
 * when offline), and reports progress into the activity log and the application progress bar.
 * Validation counts the activated processors, asks them all for a combined response, refreshes
 * each processor's status on the UI thread, checks cloud sync for cloud transfers, and then
 * branches: it halts on a type mismatch or a failure, asks the user on partial success, or
 * continues into the OS upgrade check. Database and floor-plan publishing run on long-running
 * tasks and always end in OnProcessCompleted. One CancellationTokenSource is shared by every step
 * of a run, and the PDF export writes out the currently filtered log.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure.ClientServerFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.BelteVan;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.QuantumResi.Reports.Transfer;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;

using Belridor.Gulliver.Quote.Common;

#pragma warning disable IDE0130 // namespace does not match folder structure

namespace Belridor.Gulliver.QuantumResi.Transfer.TransferDetails;

// viewModel class of the Transfer view.In this class all the core functionalities of the transfer view are defined.
public partial class TransferDetailsViewModel : OSUpgradeBase
{
    /// <summary>
    /// Implementation of abstract method of ViewModelBase.
    /// </summary>
    protected override void ConfigureEventSubscriptions()
    {
        // The base subscriptions are set up first. Every filter casts the arguments to
        // UIEventArgs<object>, so events of these types are expected in that shape. Initiating or
        // aborting is accepted from the audit-results or application context, while the
        // transfer-event, input, firmware-upgrade and time-mismatch handlers listen to the
        // Transfer context or to any context.
        base.ConfigureEventSubscriptions();

        //Subscribe to below necesssary events. This related to user performed actions.
        this.SubscribeToUICommunicationEvent<UICommunicationEvent>(HandleTransfer,
            QuantumResiUICommunicationType.InitiatingOrAbortingTransfer, args => ((UIEventArgs<object>)args).UIContext == QuantumResiUIContext.AuditResults ||
            ((UIEventArgs<object>)args).UIContext == Belridor.Gulliver.UIFramework.WpfCore.UIContext.Application, false);
        //Register transfer events like start, success, fail.
        this.SubscribeToUICommunicationEvent<UICommunicationEvent>(OnTransferEvents, QuantumResiUICommunicationType.TransferEvents,
            args => ((UIEventArgs<object>)args).UIContext == Belridor.Gulliver.UIFramework.WpfCore.UIContext.Transfer, false);
        // The filter lets the input handler see only a TransferInputObject payload. The processor
        // lists read by GetProcessorsForTransfer and ValidateCommunication come from
        // TransferInputObject.
        this.SubscribeToUICommunicationEvent<UICommunicationEvent>(OnTransferInputReceived, QuantumResiUICommunicationType.SetTransferInput,
             args => ((UIEventArgs<object>)args).UIContext == Belridor.Gulliver.UIFramework.WpfCore.UIContext.Transfer
             && ((UIEventArgs<object>)args).Data is TransferInputObject, false);
        //Triggered when the user moves to different view like Transfer or design etc.
        this.SubscribeToUICommunicationEvent<UICommunicationEvent>(OnApplicationViewChanged, QuantumResiUICommunicationType.SwitchApplicationView,
                                    null, false);
        //Triggered when the FRU port is Firmware Update Ready
        this.SubscribeToUICommunicationEvent<UICommunicationEvent>(OnProcessorFirmwareUpgrade, QuantumResiUICommunicationType.ProcessorFirmwareUpgrade,
             args => ((UIEventArgs<object>)args).UIContext == Belridor.Gulliver.UIFramework.WpfCore.UIContext.Transfer, false);
        //Triggered when Publish only option is selected in Ekegin Toolbar menu
        this.SubscribeToUICommunicationEvent<UICommunicationEvent>(OnPublishStarted, QuantumResiUICommunicationType.PublishOnly, null, false);
        //Triggered when Processor Firmware Upgrade Wizard Closed
        this.SubscribeToUICommunicationEvent<UICommunicationEvent>(OnProcessorFirmwareUpgradeWizardClosed,
            QuantumResiUICommunicationType.ProcessorFirmwareUpgradeWizardClosed, null, false);
        //Triggered when a user proceed further after overriding the time mismatch warning message in the transfer View.
        this.SubscribeToUICommunicationEvent<UICommunicationEvent>(OnUserProceedsFurtherAfterTimeMismatchWarning,
            QuantumResiUICommunicationType.UserOptedToProceedFurtherAfterTimeMismatchWarningMesssage, null, false);
    }
    /// <summary>
    /// Called when the user makes a selection from the main menus.
    /// </summary>
    /// <param name="eventArguments"></param>
    protected override void OnObjectSelected(UIEventArgs eventArguments)
    {
        // Only application-context selections that carry an ApplicationMainTab are routed to the
        // tab-change handler. Every selection, including those, still reaches the base handling
        // afterwards.
        if (((UIEventArgs<object>)eventArguments).UIContext == Belridor.Gulliver.UIFramework.WpfCore.UIContext.Application
            && ((UIEventArgs<object>)eventArguments).Data is ApplicationMainTab)
            OnApplicationMainTabChanged(eventArguments);

        base.OnObjectSelected(eventArguments);
    }

    protected override void OnDispose()
    {
        base.OnDispose();
        // Device upload handlers are detached after the base disposal, so this view model stops
        // receiving device callbacks once it is disposed.
        UnSubscribeToDeviceUploadEvents();
    }

    /// <summary>
    /// Creates command objects bound to controls.
    /// </summary>
    protected override void ConfigureCommands()
    {
        // Each command wraps a private handler that takes an object argument. The handler here
        // ignores that argument except where noted.
        base.ConfigureCommands();
        //Triggered to perform print
        PrintPdfTransferReportCommand = new DelegateCommand<object>(PrintPDFTransferReport);
        RetryCommand = new DelegateCommand<object>(RetryTransfer);
        CancelCommand = new DelegateCommand<object>(CancelTransfer);
        ContinueWithTransferCommand = new DelegateCommand<object>(ContinueWithTransfer);
    }

    /// <summary>
    /// Method to validate communication with Processors before starting a transfer
    /// </summary>
    private void ValidateProcessorCommunication()
    {
        // Online mode runs validation on the thread pool and records the task in listOfTasks.
        // Offline mode skips validation entirely and runs PreCompile and CompileCleanMemAndSend on
        // the calling thread.
        if (GulliverConfiguration.Instance.IsCommunicationModeOnline)
        {
            LogMajorActivity(textStartingCommunication, 100, ActivityTaskStatus.Succeeded);
            CurrentTransferState = TransferState.ProcessorValidation;
            LogMajorActivity(languageManager.GetString(I18NStringKey.String11603, textValidatingProcessors), 100,
                ActivityTaskStatus.Succeeded);
            // This 0% entry is kept in a field so that
            // ContinuePartialTransferAfterProcessorValidation can later finish it in place as a
            // 100% warning.
            overallProcessorCommunicationMessage =
                LogMajorActivity(textValidatingProcessors, 0, string.Empty);
            //Ping processor systems on a different thread
            Log.LogInformation(message: "Ping processor systems on a different thread.");
            //Initialize CancellationTokenSource
            cancellationTokenSource = new CancellationTokenSource();
            // The lambda passes the token source into ValidateCommunication, and the same source
            // is handed on to the continuation methods. A single cancel therefore stops any step
            // from validation through compile-and-send.
            Task validationTask = Task.Run(() => ValidateCommunication(cancellationTokenSource));
            listOfTasks.Add(validationTask);
        }
        else
        {
            // These are the same two steps ContinueTransferAfterOSUpgrade runs after a successful
            // online validation. Here there are no processors to reach first.
            PreCompile();
            //Initialize CancellationTokenSource
            cancellationTokenSource = new CancellationTokenSource();
            CompileCleanMemAndSend(cancellationTokenSource);
        }
    }

    /// <summary>
    /// Method for Publishing Floorplan Images to tthe itm folder
    /// </summary>
    private void PublishFloorplan()
    {
        // The progress subscription is set up before publishing begins. The current
        // FloorplanImagesPublishProgress value seeds the progress bar.
        SubscribeToFloorplanPublishProgress();
        //Update progress bar in the GUI
        UpdateApplicationProgressBarForTransfer(textPerformFloorplanPublishing, FloorplanImagesPublishProgress);

        // When a database publish is also required, the StartFilePublishing event is left to
        // PublishFile, which always raises it. This keeps the event from being raised twice in one
        // run.
        if (!(isDatabasePublishRequired))
        {
            PublishTransferEvent(TransferState.StartFilePublishing);
        }
        // Dispatcher.Invoke is synchronous, so the 50% log entry is written at DataBind priority
        // before the publish is started.
        Dispatcher.Invoke(() => LogCommand(textPerformFloorplanPublishing, 50),
                     DispatcherPriority.DataBind);

        // The async void method returns at its first await, so this method does not wait for the
        // publish. Completion is reported only through OnProcessCompleted(FloorplanPublish).
        PublishFloorPlanAsync();
    }

    /// <summary>
    /// Method to publish the Floorplan files from the hard drive the DLL folder in the ITM folder
    /// </summary>
    private async void PublishFloorPlanAsync()
    {
        // The result starts as a failure value, so only an explicit PublishSucceded from the client
        // counts as success.
        FilePublishResult publishResult = FilePublishResult.FailedtoZipFiles;
        // LongRunning asks the scheduler for a dedicated thread for the blocking publish. After
        // the await, execution resumes on the caller's synchronization context.
        await Task.Factory.StartNew(() => { publishResult = FloorplanFileClient.Instance.PublishFile(ProjectModelView.GetInstance.ProjectSavePath, isTransformationRequired); },
            CancellationToken.None, TaskCreationOptions.LongRunning, TaskScheduler.Default);

        // Both branches reset FloorplanImagesPublishProgress to 0 and close the last command entry
        // at 100. On success the bar shows the completion text at 100; on failure, for example
        // FailedtoZipFiles, it shows that enum's display text at 70 and marks the entry Failed.
        if (publishResult == FilePublishResult.PublishSucceded)
        {
            UpdateApplicationProgressBarForTransfer(txtFloorplanPublishingComplete, 100);
            FloorplanImagesPublishProgress = 0;
            LastCommandActivityMessage!.TaskStatus = ActivityTaskStatus.Succeeded;
            LastCommandActivityMessage.ProgressBarValue = 100;
            Dispatcher.Invoke(() => LogCommand(txtFloorplanPublishingComplete, 100),
                     DispatcherPriority.DataBind);
        }
        else
        {
            // GetValueString turns the enum result into the message shown in both the progress bar
            // and the log.
            string publishingResultMessage = BelridorEnum.GetValueString(publishResult);
            UpdateApplicationProgressBarForTransfer(publishingResultMessage, 70);
            FloorplanImagesPublishProgress = 0;
            LastCommandActivityMessage!.TaskStatus = ActivityTaskStatus.Failed;
            LastCommandActivityMessage.ProgressBarValue = 100;
            Dispatcher.Invoke(() => LogCommand(publishingResultMessage, 100),
                     DispatcherPriority.DataBind);
        }

        // Completion is signalled on both outcomes, so the sequence of process steps continues
        // even after a failed floor-plan publish.
        Dispatcher.Invoke(() => OnProcessCompleted(DatabaseProcessType.FloorplanPublish), DispatcherPriority.DataBind);
    }

    /// <summary>
    /// Method to publish the files from the hard drive the DLL folder in the ITM folder
    /// </summary>
    private void PublishFile()
    {
        // Unlike PublishFloorplan, this method always raises StartFilePublishing and logs its 50%
        // step before handing the work to the async publish.
        PublishTransferEvent(TransferState.StartFilePublishing);
        LogCommand(textPerformFilePublishing, 50);
        Dispatcher.Invoke(() =>
        UpdateApplicationProgressBarForTransfer(textPerformFilePublishing, 50),
        DispatcherPriority.DataBind);

        // The async void call returns at its first await. The publish itself keeps auto save
        // disabled until it completes.
        PublishFileAsync();
    }

    /// <summary>
    /// Method to publish the files from the hard drive the DLL folder in the ITM folder
    /// </summary>
    private async void PublishFileAsync()
    {
        FilePublishResult result = FilePublishResult.FailedtoZipFiles;
        //Disable auto save to avoid ADO.Net save exception
        using var autoSaveDisableBlock = AutoSaveManager.Instance.DisableBlock();
        // The database client is cast to FileClient, and null is passed where the floor-plan
        // publish passes isTransformationRequired.
        await Task.Factory.StartNew(() => { result = ((FileClient)DatabaseFileClient.GetInstance)!.PublishFile(ProjectModelView.GetInstance.ProjectSavePath, null)!; },
            CancellationToken.None, TaskCreationOptions.LongRunning, TaskScheduler.Default);

        //Clear user mapping.
        PublishingHelper.ClearUserMappingFromDB();

        // Success also publishes CommunicationModePropertyChanged so that listeners can react to
        // the new state. Failure shows the result's display text at 70% and marks the entry
        // Failed.
        if (result == FilePublishResult.PublishSucceded)
        {
            LastCommandActivityMessage!.TaskStatus = ActivityTaskStatus.Succeeded;
            LastCommandActivityMessage.ProgressBarValue = 100;
            LogCommand(textFilePublishingComplete, 100);

            Dispatcher.Invoke(() => UpdateApplicationProgressBarForTransfer(textFilePublishingComplete, 100),
                        DispatcherPriority.DataBind);
            UICommunicationEventArgs eventArgsCommunicationMode = new(UIContext, QuantumResiUICommunicationType.CommunicationModePropertyChanged);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventArgsCommunicationMode);
        }
        else
        {
            string publishingResultMessage = BelridorEnum.GetValueString(result);
            LastCommandActivityMessage!.TaskStatus = ActivityTaskStatus.Failed;
            LastCommandActivityMessage.ProgressBarValue = 100;
            LogCommand(publishingResultMessage, 100);

            LastCommandActivityMessage.TaskStatus = ActivityTaskStatus.Failed;
            Dispatcher.Invoke(() => UpdateApplicationProgressBarForTransfer(publishingResultMessage, 70),
                        DispatcherPriority.DataBind);
        }
        // Like the floor-plan publish, this reports completion on both success and failure.
        OnProcessCompleted(DatabaseProcessType.DatabasePublish);
    }

    /// <summary>
    /// This mehtod is to get all processors for transfer.
    /// </summary>
    /// <returns></returns>
    private List<ProcessorModelView> GetProcessorsForTransfer()
    {
        // Flattens the selected processors of all systems and keeps only activated ones. For
        // example, systems with 3 and 2 selected processors, one of them inactive, give 4. If
        // nothing is activated, the list is empty.
        List<ProcessorModelView> processors = new();
        TransferInputObject.ProcessorSystemsToTransferTo.ForEach(system =>
        {
            processors.AddRange(system.SelectedProcessorsForTransfer.Where(proc => proc.IsActivated).ToList());
        });
        return processors;
    }

    /// <summary>
    /// Method to validate the communication with the Processors.
    /// </summary>
    /// <param name="cancellationTokenSource"></param>
    private void ValidateCommunication(CancellationTokenSource cancellationTokenSource)
    {
        try
        {
            // Counters, the state dictionary and the OS-upgrade flag are reset so that nothing
            // from a previous run leaks into this one.
            currentProcessorIndex = 0;
            totalNumberOfProcessors = 0;
            processorSystemToStateDictionary.Clear();
            isOsUpgradeAvailable = false;

            // The response starts as Fail. If no activated processor exists, the switch below
            // therefore takes the communication-failure path with a count of 0.
            ProcessorsResponse allProcessorsResponse = new(DeviceResponseStateEnum.Fail);

            // This list includes inactive processors at first. It is narrowed to activated ones
            // only inside the cancellation check.
            var wholeSystemTransfer = TransferInputObject.ProcessorSystemsToTransferTo.SelectMany(
                processorSystem => processorSystem.SelectedProcessorsForTransfer).ToList();

            if (!cancellationTokenSource.IsCancellationRequested)
            {
                wholeSystemTransfer = wholeSystemTransfer.Where(proc => proc.IsActivated).ToList();
                wholeSystemTransfer.ForEach(processor =>
                {
                    // Only activated processors are counted. This count becomes totalMajorSteps
                    // and the denominator for major progress; for example, 3 activated processors
                    // give 3 steps.
                    totalNumberOfProcessors++;
                    noOfRFLinks = 0;
                    foreach (var linkNode in processor.LinkNodeModelViewCollection)
                    {
                        if (linkNode.LinkAssignedTo.IsRFLink)
                        {
                            noOfRFLinks++;
                        }
                    }
                });
            }

            if (!cancellationTokenSource.IsCancellationRequested)
            {
                totalMajorSteps = totalNumberOfProcessors;

                if (wholeSystemTransfer.Any())
                {
                    // The overload that takes the processor list returns one combined response for
                    // all of them. The switch below branches on its state.
                    allProcessorsResponse = ValidateProcessorCommunication(wholeSystemTransfer);
                    Log.LogInformation(message: "{MethodName} processor status:{ProcessorStatus}", nameof(ValidateCommunication), allProcessorsResponse?.ProcessorResponseStateEnum);
                    // A cancel that arrives during the ping throws here. The catch below swallows
                    // the exception, so the run ends without any status update or message.
                    cancellationTokenSource.Token.ThrowIfCancellationRequested();

                    foreach (ProcessorModelView processor in wholeSystemTransfer)
                    {
                        // When called from this worker thread, each call is posted to the UI
                        // thread with BeginInvoke. The per-processor status updates therefore
                        // queue up and run after this loop.
                        UpdateProcessorCommunicationStatusAndMajorProgress(processor);
                    }
                }

                // Logging and publishing of the state dictionary happen even when no processor was
                // activated.
                LogProcessorCommunicationDetails(wholeSystemTransfer);
                PublishProcessorSystemToStateDictionary();
            }

            if (!cancellationTokenSource.IsCancellationRequested)
            {
                // Cloud checks run before the switch. Sync turned off (a null setting counts as
                // off) or a sync status other than Success stops the transfer even when every
                // processor responded.
                if (IsTransferringOverCloud)
                {
                    if (ProjectModelView.GetInstance.EnableCloudSync is null or false)
                    {
                        HandleValidationErrorsAndStopTransfer(GUILanguageManager.GetString(I18NStringKey.String36395, I18NManager.CurrentUICulture));
                        return;
                    }

                    if (ProjectModelView.GetInstance.CloudSyncStatus != CloudSyncStatusEnum.Success)
                    {
                        HandleValidationErrorsAndStopTransfer(BelridorEnum.GetValueString(ProjectModelView.GetInstance.CloudSyncStatus, typeof(I18NInformationAttribute), null));
                        return;
                    }
                }

                // The switch has no default case. Any other response state ends validation without
                // a further step or message.
                switch (allProcessorsResponse!.ProcessorResponseStateEnum)
                {
                    /// Handle scenario where Processor type mismatch between current physical processor and processor in the GUI. 
                    case DeviceResponseStateEnum.ProcessorTypeMisMatch:
                        // Validation is first logged as succeeded, then the failure entry names
                        // the processor type in the design and the physical processor type.
                        HandleProcessorTypeMismatchAndHaltTransfer(allProcessorsResponse);
                        break;

                    /// Handling scenario where transfer to device is not possible due to communication error.
                    case DeviceResponseStateEnum.Fail:
                        // The count passed here is taken after the activated filter. Zero selects
                        // the no-processor-activated prompt instead of the communication error.
                        HandleCommunicationFailureToProcessorsAndHaltTransfer(wholeSystemTransfer.Count);
                        break;

                    case DeviceResponseStateEnum.PartialSuccess:
                        // Both continuations marshal themselves onto the UI thread before they log
                        // anything or prompt the user.
                        ContinuePartialTransferAfterProcessorValidation(cancellationTokenSource);
                        break;

                    /// Proceed further with the Transfer when Validation was successful.
                    case DeviceResponseStateEnum.Success:
                        ContinueTransferAfterProcessorValidation(cancellationTokenSource);
                        break;
                }
            }
        }
        catch (OperationCanceledException)
        {
            //Observe exception and no need to do any operation.
        }
    }

    private void HandleProcessorTypeMismatchAndHaltTransfer(ProcessorsResponse processorsResponse)
    {
        LogProcessorValidationSuccess();
        string processorValidationMessage = languageManager.GetString(I18NStringKey.String29175,
            processorsResponse.NotMatchingGUIProcessorTypeName!,
            processorsResponse.NotMatchingPhysicalProcessorTypeName!);

        LogMajorActivity(processorValidationMessage, 100, ActivityTaskStatus.Failed);
        // The message is empty because the detailed mismatch text is already in the major activity
        // log.
        GetBackToUIThread(TransferState.Fail, String.Empty, TransferMessageType.TransferError);
    }

    private void HandleCommunicationFailureToProcessorsAndHaltTransfer(int processorsToTransferCount)
    {
        // The failure is logged before the prompt is chosen. For example, with 0 activated
        // processors the user sees textNoProcessorActivated; with 2 the user sees
        // textErrorProcessorCommunication.
        LogProcessorCommunicationFailure();

        //Showing different prompt when no processor is activated.
        string messageType = processorsToTransferCount > 0 ? textErrorProcessorCommunication : textNoProcessorActivated;

        GetBackToUIThread(TransferState.Fail, messageType, TransferMessageType.TransferError);
    }

    private void HandleValidationErrorsAndStopTransfer(string message)
    {
        LogProcessorCommunicationFailure();
        GetBackToUIThread(TransferState.Fail, message, TransferMessageType.TransferError);
    }

    private void UpdateProcessorCommunicationStatusAndMajorProgress(object sender)
    {
        // Off the UI thread, the call re-posts itself asynchronously with the same sender, so the
        // worker does not wait. If the dispatcher's thread is a background thread, the update runs
        // directly on the calling thread.
        if (!Dispatcher.Thread.IsBackground && Dispatcher.Thread.ManagedThreadId != Thread.CurrentThread.ManagedThreadId)
        {
            Dispatcher.BeginInvoke(new ProcessorRuntimePropertyChangeHandler(UpdateProcessorCommunicationStatusAndMajorProgress), sender);
        }
        else
        {
            // Back on UI thread
            UpdateProcessorCommunicationStatus(sender as ProcessorModelView);
            // Major progress is computed from currentProcessorIndex over totalNumberOfProcessors,
            // both set in ValidateCommunication.
            UpdateMajorProgress(currentProcessorIndex, totalNumberOfProcessors);
        }
    }

    private void ContinueTransferAfterProcessorValidation(CancellationTokenSource cancellationTokenSource)
    {
        // The thread IDs are compared, and on a mismatch the method re-posts itself through
        // BeginInvoke with the same token source. The full-success path then logs success and
        // moves on to the OS upgrade check.
        if (Dispatcher.Thread.ManagedThreadId != Thread.CurrentThread.ManagedThreadId)
        {
            Dispatcher.BeginInvoke(new ParameterDelegate(ContinueTransferAfterProcessorValidation), cancellationTokenSource);
        }
        else
        {
            // Back on UI thread

            LogProcessorValidationSuccess();

            PerformOSUpgradeIfRequired(cancellationTokenSource);
        }
    }
    private void ContinuePartialTransferAfterProcessorValidation(CancellationTokenSource cancellationTokenSource)
    {
        if (Dispatcher.Thread.ManagedThreadId != Thread.CurrentThread.ManagedThreadId)
        {
            // The method marshals itself the same way as the full-success continuation, because
            // the dialog below must be shown from the UI thread.
            Dispatcher.BeginInvoke(new ParameterDelegate(ContinuePartialTransferAfterProcessorValidation), cancellationTokenSource);
        }
        else
        {
            // Back on UI thread
            overallProcessorCommunicationMessage.ProgressBarValue = 100;
            // The entry that was created at 0% during validation is finished in place as a
            // timestamped warning and becomes the last major activity before the prompt.
            overallProcessorCommunicationMessage.TimeStamp = DateTime.Now.ToLongTimeString();
            overallProcessorCommunicationMessage.TaskStatus = ActivityTaskStatus.Warning;
            overallProcessorCommunicationMessage.Message = languageManager.GetString(I18NStringKey.String15325, textValidatingProcessors);
            LastMajorActivityTransferMessage = overallProcessorCommunicationMessage;

            // The modal Yes/No prompt decides the outcome. Yes continues exactly as full success
            // does; No clears IsTransferInProgress and publishes a Cancel transfer event.
            CustomDialogResults sure = MessageDialogService.ShowYesNo(textProcessorFailureConfirmation,
                Belridor.Gulliver.UIFramework.WpfCore.Services.CustomDialogIcons.Warning, null, true);

            if (sure == CustomDialogResults.Yes)
            {
                PerformOSUpgradeIfRequired(cancellationTokenSource);
            }
            else
            {
                IsTransferInProgress = false;
                PublishTransferEventWithPublishType(TransferState.Cancel);
            }
        }
    }
    private void ContinueTransferAfterOSUpgrade(CancellationTokenSource cancellationTokenSource)
    {
        if (Dispatcher.Thread.ManagedThreadId != Thread.CurrentThread.ManagedThreadId)
        {
            // The method marshals itself to the UI thread before cleaning up the
            // DatabaseTransferHelper singleton and running the same PreCompile and
            // compile-and-send pair as offline mode.
            Dispatcher.BeginInvoke(new ParameterDelegate(ContinueTransferAfterOSUpgrade), cancellationTokenSource);
        }
        else
        {
            Singleton<DatabaseTransferHelper>.Cleanup();
            PreCompile();
            CompileCleanMemAndSend(cancellationTokenSource);
        }
    }
    private bool IsAnyProcessorConnectedRemotely()
    {

        // This check filters ProcessorModelViewCollection by both IsActivated and
        // IsSelectedForTransfer, rather than reading SelectedProcessorsForTransfer as the other
        // methods do.
        return Singleton<DatabaseTransferHelper>.Instance.IsAnyProcessorConnectedRemotely(TransferInputObject.
            ProcessorSystemsToTransferTo.SelectMany(system => system.ProcessorModelViewCollection
            .Where(proc => proc.IsActivated && proc.IsSelectedForTransfer)));
    }

    /// <summary>
    /// Method that will be called when PRINT command has been triggered
    /// </summary>
    /// <param name="args"></param>
    private void PrintPDFTransferReport(object args)
    {
        // Opens a save dialog filtered to PDF and returns the chosen path.
        string pdfFileName = UtilityFunctions.GetFileNameFromFileService(
                                              pdfFilterString,
                                              languageManager.GetString(I18NStringKey.String513, (CultureInfo?)null),
                                              true,
                                              pdfFileExtension);

        string pdfActualFileName = pdfFileName;
        // An empty name, such as a cancelled dialog, or a parent folder that does not exist ends
        // the export after a log entry, with no file written.
        if (string.IsNullOrEmpty(pdfFileName) || !Directory.GetParent(pdfFileName).Exists)
        {
            Log.LogInformation(message: "File name is null or Directory does not exist.");
            return;
        }
        // The report is built from the currently filtered messages and the selected filter, so the
        // PDF matches what the log view shows.
        TransferLogReportDocument transferLogReportDocument = new(this.FilteredActivityMessageCollection, this.SelectedTransferFilter);
        IList<string> reportsToExport = transferLogReportDocument.GetReportPaginator().GetDocumentPathsForExport();
        transferLogReportDocument.PrintToPdf(reportsToExport, pdfActualFileName, true);
    }
}
