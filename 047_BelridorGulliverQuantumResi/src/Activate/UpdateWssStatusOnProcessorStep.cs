/*
 * Decides whether secure web-socket (WSS) communication should be turned on for a processor after
 * activation, and turns it on. The decision is made once and cached in static fields that every
 * instance shares. The first Execute call to get through the semaphore looks at the system's other
 * activated processors and marks the cache Enabled if any of them already has WSS on, or if there
 * are none. Later calls reuse the cached value until ResetWSSEnableStatus sets it back to Unknown.
 * Execute also enables WSS when ProcessorInterconnectionStatus, which the caller sets beforehand,
 * is AllProcConnected. While this runs the processor's security status shows Enabling, and a
 * continuation then updates it from the task's result.
 */
namespace Belridor.Gulliver.QuantumResi.Activate;

using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;

/// <summary>
/// Post activation step: Used to verify and enable WSS (Web Socket Secure) status on the processor.
/// </summary>
[BelridorLogging]
public class UpdateWssStatusOnProcessorStep : IUpdateWssStatusProcessorStep
{
    /// <summary>
    /// Initializes a new instance of the <see cref="UpdateWssStatusOnProcessorStep"></see> class.
    /// </summary>
    public UpdateWssStatusOnProcessorStep()
    {
        
    }

    /// <summary>
    /// The wssEnableStatusSemaphore controls access to the wssEnableStatus variable. This ensures that  
    /// CanExecute returns true only once and sets processor status to success in the list view.
    /// </summary>
    private static SemaphoreSlim wssEnableStatusSemaphore = new(1, 1);

    /// <summary>
    /// Represents the current status of the WSS (Web Socket Security) enable operation.
    /// </summary>
    private static WSSEnableStatus wssEnableStatus = WSSEnableStatus.Unknown;

    /// <summary>
    /// Gets or sets the interconnection status of processors within the system.
    /// </summary>
    public ProcessorInterConnectionStatus ProcessorInterconnectionStatus { get; set; }

    /// <summary>
    /// Determines whether the WSS update step can be executed on the specified processor.
    /// </summary>
    /// <param name="processor">The processor model view.</param>
    /// <returns>
    ///   <c>true</c> if the specified processor is valid for WSS step execution; otherwise, <c>false</c>.
    /// </returns>
    public bool CanExecute(ProcessorModelView processor)
    {
        // All three must hold: the online communication mode, the feature flag and the processor's
        // IsValidForMasterDeviceListUpdate. None of them depends on the cached WSS decision, so
        // CanExecute can return true for every processor in a system.
        return GulliverConfiguration.Instance.IsCommunicationModeOnline && FeatureFlagType.QUANTUM_RESI_WSS_ENABLE.IsFeatureFlagEnabled() && processor.IsValidForMasterDeviceListUpdate;
    }

    /// <summary>
    /// Executes the WSS enable step on the specified processor.
    /// </summary>
    /// <param name="processorModelView">The processor model view.</param>
    /// <param name="cancellationTokenSource">The cancellation token source.</param>
    /// <returns>
    /// A task that represents the asynchronous operation.
    /// </returns>
    public Task<ProcessorSecurityStatus> Execute(ProcessorModelView processorModelView, CancellationTokenSource cancellationTokenSource)
    {
        // This is the value the task returns when neither enabling condition below holds.
        var status = ProcessorSecurityStatus.Ignore;
        // FromCurrentSynchronizationContext throws when the current thread has no synchronization
        // context, so one is installed first. A plain SynchronizationContext posts its callbacks
        // to the thread pool, which is where the success continuation below runs.
        SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
        var taskScheduler = TaskScheduler.FromCurrentSynchronizationContext();
        Log.LogInformation("Post Activation Steps: Updating WSS status for processorId :{ProcessorId}, {IPAddress}", processorModelView.Id, processorModelView.IPAddress);

        // The processor is set to Enabling before any check, so the status is shown while the task
        // waits on the shared semaphore in ShouldEnableWSS.
        var task = Task.Run(async () =>
        {
            processorModelView.UpdateProcessorSecurityStatus(ProcessorSecurityStatus.Enabling);
            try
            {
                // Evaluates if at least one processor in the system has WSS enabled.
                bool shouldEnableWSS = await UtilityFunctions.RunAsync(ShouldEnableWSS(processorModelView, cancellationTokenSource));
                // Each processor in the same run gets the same shouldEnableWSS value, because the
                // value comes from the shared cache.
                Log.LogInformation("Post Activation Steps: Updating WSS status for processorId :{ProcessorId} & shouldEnableWSS :{ShouldEnableWSS}", processorModelView.Id, shouldEnableWSS);

                // Either condition is enough. The interconnection path still enables WSS when the
                // cached decision is NotEnabled.
                if (shouldEnableWSS || ProcessorInterconnectionStatus == ProcessorInterConnectionStatus.AllProcConnected)
                {
                    // Condition added to make WSS enable flow work for migrated Activated projects too.
                    if (!shouldEnableWSS)
                        Log.LogInformation("Post Activation Steps: Updating WSS status for processorId :{ProcessorId} is for migarted project", processorModelView.Id);

                    // The result of EanbleWSS chooses between the two returns below. When it
                    // returns false, the processor's Leap connectivity decides between Enabled and
                    // ErrorEnablingProject. The Result call blocks this pool thread until that
                    // connectivity check finishes.
                    if (await UtilityFunctions.RunAsync(EanbleWSS(processorModelView, cancellationTokenSource)))
                    {
                        return status;
                    }
                    else
                    {
                        status = processorModelView.IsConnectedViaLeapConnection(cancellationTokenSource, null).Result ? ProcessorSecurityStatus.Enabled : ProcessorSecurityStatus.ErrorEnablingProject;
                        return status;
                    }
                }

                // Reached only when neither condition holds, so the task then returns Ignore.
                Log.LogInformation("Post Activation Steps: Cannot enable WSS of processor.");
            }
            catch (OperationCanceledException)
            {
                status = ProcessorSecurityStatus.Enabled;
                Log.LogInformation("Post Activation Steps: Operation was canceled while enabling WSS for processor {ProcessorId}, {IPAddress}", processorModelView.Id, processorModelView.IPAddress);
                processorModelView.UpdateProcessorSecurityStatus(status);
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Post Activation Steps: An exception occured while enabling WSS for processor :{ProcessorId}, {IPAddress}", processorModelView.Id, processorModelView.IPAddress);
                status = ProcessorSecurityStatus.Enabled;
                processorModelView.UpdateProcessorSecurityStatus(status);
                Log.LogError(ex);
            }

            return status;

        }, UtilityFunctions.GetCancellationToken(cancellationTokenSource));

        // Runs only when the task completes normally, and passes its result to the model view
        // through the scheduler captured above. It is skipped if the token is cancelled before it
        // starts.
        _ = task.ContinueWith(s =>
        {
            processorModelView.UpdateProcessorSecurityStatus(s.Result);
        }, UtilityFunctions.GetCancellationToken(cancellationTokenSource), TaskContinuationOptions.OnlyOnRanToCompletion, taskScheduler);

        _ = task.ContinueWith(t =>
        {
            processorModelView.UpdateProcessorSecurityStatus(status);
            Log.LogError(t.Exception);
        }, TaskContinuationOptions.OnlyOnFaulted);

        return task;
    }

    /// <summary>
    /// Determines whether to enable the Web Socket Secure (WSS) protocol based on the processor model view and system
    /// state.
    /// </summary>
    /// <remarks>This method evaluates whether WSS should be enabled at the processor system level. WSS is
    /// enabled if at least one activated processor (excluding those undergoing post-activation) is found to have WSS
    /// already enabled, or if there is no such processor. Once set, the result is
    /// cached to avoid repeated activity and ensure atomic decision-making.</remarks>
    /// <param name="processorModelView">The processor model view representing the processor to evaluate for WSS enablement status.</param>
    /// <param name="cancellationTokenSource">The cancellation token source used to cancel the asynchronous operation.</param>
    /// <returns>A task that completes with <see langword="true"/> if WSS should be enabled at the processor system level;
    /// otherwise, <see langword="false"/>.</returns>
    private Task<bool> ShouldEnableWSS(ProcessorModelView processorModelView, CancellationTokenSource cancellationTokenSource)
    {
        // The whole check runs off the caller's thread. The semaphore lets one caller in at a
        // time, so only the first caller after a reset evaluates the processors and the others
        // read the cached value.
        var task = Task.Run(async () =>
        {
            try
            {
                await wssEnableStatusSemaphore.WaitAsync();
                // Only Unknown triggers an evaluation. Enabled and NotEnabled are reused as they
                // are.
                if (wssEnableStatus == WSSEnableStatus.Unknown)
                {
                    // The status is set to NotEnabled before the check. If no checked processor
                    // has WSS on, the decision therefore stays NotEnabled and is not recomputed on
                    // the next call.
                    SetWSSEnableStatus(WSSEnableStatus.NotEnabled);
                    // Processors still in post-activation are left out, which excludes those being
                    // handled in this same run. Distinct drops repeated references to the same
                    // processor.
                    var processors = processorModelView.AssignedProcessorSystemModelView!.ProcessorModelViewCollection
                                                        .Where(proc => proc.IsActivated && !proc.ProcessingPostActivation).Distinct();
                    
                    // A cancellation here leaves the cache at NotEnabled, because that value is
                    // already set and the finally block still releases the semaphore.
                    cancellationTokenSource.Token.ThrowIfCancellationRequested();
                    
                    // Checks WSS enabled for all the Activated and not in-post-activation processors  
                    if (processors.Any())
                    {
                        // Processors are checked concurrently, and any one with WSS on sets the
                        // cache to Enabled. Break prevents iterations after the current one from
                        // starting, but checks already running still finish.
                        Parallel.ForEach(processors, (proc, state) =>
                        {
                            Log.LogInformation("Post Activation Steps: Checking WSS for processor {ProcessorId}, {IPAddress}", proc.Id, proc.IPAddress);
                            if (proc.IsWSSEnabled())
                            {
                                Log.LogInformation("Post Activation Steps: WSS is already enabled for processor {ProcessorId}, {IPAddress}", proc.Id, proc.IPAddress);
                                SetWSSEnableStatus(WSSEnableStatus.Enabled);
                                state.Break(); // Stop checking further if WSS is already enabled for this processor.
                            }
                        });
                    }
                    else
                    {
                        // With no other activated processor to follow, WSS is enabled by default.
                        // This happens, for example, when every processor in the system is being
                        // activated together.
                        SetWSSEnableStatus(WSSEnableStatus.Enabled);
                        Log.LogInformation("Post Activation Steps: No activated processor foud for processorSysstemID :{ProcessorSystemId}", processorModelView.AssignedProcessorSystemModelView!.Id);
                    }
                }
            }
            finally
            {
                wssEnableStatusSemaphore.Release();
            }

            // The answer comes from the cached status through IsWssEnabled, so every caller gets
            // the same answer until a reset.
            Log.LogInformation("Post Activation Steps: WSS enable status: {WssEnableStatus} for processorSysstemID :{ProcessorSystemId}", wssEnableStatus, processorModelView.AssignedProcessorSystemModelView!.Id);
            return wssEnableStatus.IsWssEnabled();
        }, UtilityFunctions.GetCancellationToken(cancellationTokenSource));

        // This continuation only logs. The faulted task still reaches the await in Execute, whose
        // catch blocks handle the exception.
        _ = task.ContinueWith(t =>
        {
            Log.LogError(t.Exception);
        }, TaskContinuationOptions.OnlyOnFaulted);

        return task;
    }

    /// <summary>
    /// Asynchronously enables Web Socket Secure (WSS) for the specified processor if it is activated.
    /// </summary>
    /// <param name="processorModelView">The model view representing the processor for which WSS should be enabled. Cannot be null.</param>
    /// <param name="cancellationTokenSource">The cancellation token source used to cancel the asynchronous operation.</param>
    /// <returns>A task that represents the asynchronous operation. The task result is <see langword="true"/> if WSS was
    /// enabled successfully; otherwise, <see langword="false"/>.</returns>
    private Task<bool> EanbleWSS(ProcessorModelView processorModelView, CancellationTokenSource cancellationTokenSource)
    {
        // No token is passed to Task.Run, so cancellation only takes effect through the check
        // after EnableWSS.
        var task = Task.Run(() =>
        {
            bool isEnabled = false;
            // A processor that is not activated returns false without being contacted.
            if (processorModelView.IsActivated)
            {
                Log.LogInformation("Post Activation Steps: Enabling WSS for processor {ProcessorId} and IP {IPAddress}", processorModelView.Id, processorModelView.IPAddress);
                isEnabled = processorModelView.EnableWSS();
                // The check runs after EnableWSS, so a cancellation throws even when enabling has
                // already succeeded, and the cancellation handler in Execute takes over.
                cancellationTokenSource.Token.ThrowIfCancellationRequested();
            }

            return isEnabled;
        });

        _ = task.ContinueWith(t =>
        {
            Log.LogError(t.Exception);
            processorModelView.UpdateProcessorSecurityStatus(ProcessorSecurityStatus.Enabled);
        }, TaskContinuationOptions.OnlyOnFaulted);

        return task;
    }

    /// <inheritdoc />
    public void Dispose()
    {
    }

    /// <summary>
    /// Sets the WSS enable status.
    /// </summary>
    /// <param name="status">Status of the WSS.</param>
    private static void SetWSSEnableStatus(WSSEnableStatus status)
    {
        // Inside ShouldEnableWSS the caller holds the semaphore. Concurrent writes from the
        // parallel check all store the same Enabled value.
        wssEnableStatus = status;
    }

    /// <summary>
    /// Resets the cached WSS enable status.
    /// </summary>
    public static void ResetWSSEnableStatus()
    {
        Log.LogInformation("Post Activation Steps: Reset the wssenable status");
        // Unknown makes the next ShouldEnableWSS call evaluate the system again. Without a reset
        // between runs, the previous run's decision is reused for every processor.
        wssEnableStatus = WSSEnableStatus.Unknown;
    }

    /// <summary>
    /// Gets the log.
    /// </summary>
    private static ILogger<UpdateWssStatusOnProcessorStep> Log => BelridorLogging<UpdateWssStatusOnProcessorStep>.Log;
}
