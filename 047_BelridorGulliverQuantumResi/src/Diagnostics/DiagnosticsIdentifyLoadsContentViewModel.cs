/*
 * Runs a background check of whether any activated processor in the open project answers locally,
 * and exposes the outcome as ProcessorCommunicationStatus for binding. Event handlers track two
 * pieces of shared state, whether the Diagnostics main tab is selected and which diagnostics
 * action is current, and start a check when both point at DiagnoseIndividualLoads or when the
 * communication mode stops being offline. Each start cancels the previous token source and chains
 * the new run onto the previous task, so runs execute one after another in order. Leaving the tab,
 * switching action or closing the project cancels the current token, and a finished run publishes
 * its result only if it is still the newest task.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.QuantumResi.Transfer;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    /// <summary>
    /// DiagnosticsIdentifyLoadsContentViewModel class.
    /// </summary>
    [BelridorLogging]
    [SuppressMessage("Style", "IDE0290:Use primary constructor", Justification = "Primary constructors are not supported in C# 8.")]
    public class DiagnosticsIdentifyLoadsContentViewModel : ViewModelBase
    {
        /// <summary>
        /// logger variable.
        /// </summary>
        private static ILogger<DiagnosticsIdentifyLoadsContentViewModel> Log => BelridorLogging<DiagnosticsIdentifyLoadsContentViewModel>.Log;

        /// <summary>
        /// ProcessorCommunicationStatus variable.
        /// </summary>
        private ProcessorCommunicationStatus processorCommunicationStatus;

        /// <summary>
        /// Indicates whether the diagnostics tab is selected.
        /// </summary>
        private bool isDiagnosticsTabSelected;

        /// <summary>
        /// Currently selected diagnostics action.
        /// </summary>
        private DiagnosticsAction currentDiagnosticsAction;

        /// <summary>
        /// Cancellation token source of the processor communication verification.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;

        /// <summary>
        /// Processor communication verification task.
        /// </summary>
        private Task processorCommVerificationTask;

        /// <summary>
        /// Gets current Processor Communication Status.
        /// </summary>
        public ProcessorCommunicationStatus ProcessorCommunicationStatus
        {
            get => processorCommunicationStatus;
            private set
            {
                // Equal values are skipped so bound views are notified only on a real change; this
                // setter is also called from the background verification run.
                if (value != processorCommunicationStatus)
                {
                    processorCommunicationStatus = value;
                    RaisePropertyChangedEvent(nameof(ProcessorCommunicationStatus));
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether IsCommunicationModeOffline is true or false.
        /// </summary>
        public bool IsCommunicationModeOffline => string.Compare(TransferMode.Offline.ToString(), GulliverConfiguration.Instance.CommunicationMode, StringComparison.OrdinalIgnoreCase) == 0;

        /// <inheritdoc/>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // Only selection of the Diagnostics main tab in the Application context reaches the
            // handler; selections of other tabs or from other contexts are filtered out.
            SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnDiagnosticsTabSelected, args => args.UIContext == UIContext.Application && args.Data is ApplicationMainTab && (ApplicationMainTab)args.Data == ApplicationMainTab.Diagnostics);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnCommunicationModeChange, QuantumResiUICommunicationType.CommunicationModePropertyChanged, args => args.UIContext == UIContext.Application);
            // Action changes arrive unfiltered, so currentDiagnosticsAction stays in step with the
            // selector even while the Diagnostics tab is not selected.
            SubscribeToEvent<ActionSelectorChangedEvent<DiagnosticsAction>, UIEventArgs<DiagnosticsAction>>(DiagnosticsActionChanged);
            SubscribeToEvent<ObjectDeSelectedEvent, UIEventArgs>(OnDiagnosticsTabDeSelected, args => args.UIContext == UIContext.Application && args.Data is ApplicationMainTab && (ApplicationMainTab)args.Data == ApplicationMainTab.Diagnostics);
            SubscribeToEvent<CloseProjectEvent, CloseProjectEventArgs>(OnCloseProject, args => args.UIContext == UIContext.Application);
        }

        /// <summary>
        /// OnCommunicationModeChange event.
        /// </summary>
        /// <param name="args">The event args.</param>
        private void OnCommunicationModeChange(UIEventArgs args)
        {
            // A null argument is ignored; for a real change the offline flag is re-announced first
            // so its bindings refresh, and then a check is started.
            if (args != null)
            {
                RaisePropertyChangedEvent(nameof(IsCommunicationModeOffline));
                // IsCommunicationModeOffline compares the configured mode with the Offline enum
                // name ignoring case, so "offline" counts as offline, while a null configured mode
                // compares unequal and counts as online.
                if (!IsCommunicationModeOffline)
                {
                    VerifyCommunicationWithProcessors();
                }
            }
        }

        /// <summary>
        /// OnDiagnosticsTabDeSelected event.
        /// </summary>
        /// <param name="args">The event args.</param>
        private void OnDiagnosticsTabDeSelected(UIEventArgs args)
        {
            isDiagnosticsTabSelected = false;
            // Only the individual loads page has a check to stop; the action itself is kept, so
            // selecting the tab again restarts the check.
            if (currentDiagnosticsAction == DiagnosticsAction.DiagnoseIndividualLoads)
            {
                CancelToken();
            }
        }

        /// <summary>
        /// OnCloseProject Event.
        /// </summary>
        /// <param name="args">The event args.</param>
        private void OnCloseProject(UICommunicationEventArgs args)
        {
            // Both flags must hold, the same pair of conditions under which tab selection starts a
            // check.
            if (isDiagnosticsTabSelected && currentDiagnosticsAction == DiagnosticsAction.DiagnoseIndividualLoads)
            {
                CancelToken();
            }
        }

        /// <summary>
        /// OnDiagnosticsTabSelected event.
        /// </summary>
        /// <param name="args">The event args.</param>
        private void OnDiagnosticsTabSelected(UIEventArgs args)
        {
            isDiagnosticsTabSelected = true;
            // A check runs on every selection of the tab while DiagnoseIndividualLoads is current,
            // so returning to the tab refreshes the status.
            if (currentDiagnosticsAction == DiagnosticsAction.DiagnoseIndividualLoads)
            {
                VerifyCommunicationWithProcessors();
            }
        }

        /// <summary>
        /// Cancels the asynchronous processor communication verification task.
        /// </summary>
        private void CancelToken()
        {
            // The field keeps the cancelled source until VerifyCommunicationWithProcessors
            // replaces it, and the guard makes repeated calls do nothing.
            if (cancellationTokenSource != null && !cancellationTokenSource.IsCancellationRequested)
            {
                cancellationTokenSource.Cancel();
            }
        }

        /// <summary>
        /// DiagnosticsActionChanged event.
        /// </summary>
        /// <param name="eventArgs">The event args.</param>
        private void DiagnosticsActionChanged(UIEventArgs<DiagnosticsAction> eventArgs)
        {
            // The decision reads the previous currentDiagnosticsAction, which is overwritten only
            // afterwards. For example, moving from DiagnoseIndividualLoads to another action skips
            // the first branch and cancels; choosing DiagnoseIndividualLoads with the tab selected
            // starts a check; choosing it with the tab not selected only records it, unless the
            // previous action was also DiagnoseIndividualLoads, in which case it cancels.
            if (eventArgs.Data != null && eventArgs.Data == DiagnosticsAction.DiagnoseIndividualLoads && isDiagnosticsTabSelected)
            {
                VerifyCommunicationWithProcessors();
            }
            else if (currentDiagnosticsAction == DiagnosticsAction.DiagnoseIndividualLoads)
            {
                CancelToken();
            }

            currentDiagnosticsAction = eventArgs.Data;
        }

        /// <summary>
        /// Verifies the communication with processors asynchronously.
        /// </summary>
        private void VerifyCommunicationWithProcessors()
        {
            // The fetching state is shown at once on the calling thread, before the background run
            // begins.
            ProcessorCommunicationStatus = ProcessorCommunicationStatus.FetchingProcessorResponseState;

            // Cancelling the old source first stops a run still in progress, or a queued
            // continuation that has not started, before a new source takes its place.
            CancelToken();
            cancellationTokenSource = new CancellationTokenSource();

            // The first call starts the task directly; later calls chain onto the last task, so
            // each run waits for the previous one to finish. ContinueWith with default options
            // runs after any outcome of the earlier task, including cancellation, so a cancelled
            // link does not break the chain.
            if (processorCommVerificationTask == null)
            {
                processorCommVerificationTask = Task.Run(() => VerifyCommunicationWithProcessorsInternal(cancellationTokenSource.Token), cancellationTokenSource.Token);
            }
            else
            {
                // The token passed to ContinueWith is the new one, so cancelling it before the
                // previous task ends drops this continuation without running it. The lambda reads
                // cancellationTokenSource when it starts, not when it is queued, so it uses
                // whichever source is newest at that moment.
                processorCommVerificationTask = processorCommVerificationTask.ContinueWith(_ => VerifyCommunicationWithProcessorsInternal(cancellationTokenSource.Token), cancellationTokenSource.Token);
            }
        }

        /// <summary>
        /// Verifies the communication with processors synchronously.
        /// </summary>
        /// <param name="cancellationToken">Cancellation token.</param>
        private void VerifyCommunicationWithProcessorsInternal(CancellationToken cancellationToken)
        {
            Log.LogInformation("Processors communication verification started.");
            // This starting value stands when every activated processor was refreshed and none is
            // connected locally.
            ProcessorCommunicationStatus result = ProcessorCommunicationStatus.NoProcessorResponding;

            try
            {
                ProcessorCommunicationStatus = ProcessorCommunicationStatus.FetchingProcessorResponseState;

                // Every processor of every processor system in the project is flattened into one
                // list and only activated ones are kept; ToList fixes the set the loop below works
                // on.
                var allActivatedProcessors =
                    ProjectModelView.GetInstance.DomainModelView.AllProcessorSystemModelViewCollection
                    .SelectMany(system => system.ProcessorModelViewCollection,
                    (system, processor) => new { system, processor })
                    .Where(a => a.processor.IsActivated)
                    .Select(a => a.processor).ToList();

                // A cancellation requested while the list was being built ends the run here,
                // before any processor is contacted.
                cancellationToken.ThrowIfCancellationRequested();

                // A project with no activated processors gives NoActivatedProcessors without
                // refreshing anything.
                if (!allActivatedProcessors.Any())
                {
                    result = ProcessorCommunicationStatus.NoActivatedProcessors;
                }
                else
                {
                    // Processors are refreshed concurrently, all with the same token. Several
                    // bodies may set result at the same time, but they all write the same value,
                    // ProcessorResponding.
                    Parallel.ForEach(allActivatedProcessors, (proc, state) =>
                    {
                        try
                        {
                            proc.RefreshProcessorResponseState(cancellationToken);
                            // Checking cancellation before setting result keeps a processor that
                            // answered after cancellation from marking the run as responding.
                            if (proc.IsConnectedLocally)
                            {
                                cancellationToken.ThrowIfCancellationRequested();
                                result = ProcessorCommunicationStatus.ProcessorResponding;
                                // Break stops iterations at higher indices of the list from
                                // starting; iterations already running, and lower indices, still
                                // complete.
                                state.Break();
                            }
                        }
                        catch(OperationCanceledException)
                        {
                            Log.LogInformation("Processor communication verification was canceled while refreshing response state of processors");
                            // Rethrowing stops the parallel loop from starting the remaining
                            // processors; the message records that cancellation arrived during a
                            // refresh.
                            throw;
                        }
                    });
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation is logged and absorbed here, leaving result at its starting value.
                Log.LogInformation("Processor communication verification was canceled.");
            }
            catch (AggregateException ex) when (ex.Flatten().InnerExceptions.All(e => e is OperationCanceledException))
            {
                Log.LogInformation("Processor communication verification was canceled.");
            }
            catch (AggregateException ex)
            {
                Log.LogError(ex, "Processors communication verification failed.");
            }
            finally
            {
                // A result is published only while the field still holds a running task and this
                // run's token is the newest one. Example: a check is running when the tab is
                // selected again, so the field now points to a queued continuation whose status is
                // not Running yet; the older check finishes without writing, and the fetching state
                // set by the newer call stays.
                if(cancellationToken == cancellationTokenSource.Token && processorCommVerificationTask?.Status == TaskStatus.Running)
                {
                    ProcessorCommunicationStatus = result;
                }
            }
        }
    }
}
