/*
 * Sends switch-leg controller commands to a processor and runs the trim update workflow. The
 * verify, read-tuning and go-to-dimmed-level methods all go through SendCommand, which opens a
 * LeapCommunicationManager per call, logs the outcome and returns the typed response or null.
 * UpdateTrimValues works on a background thread. It subscribes to operation status, sends the
 * update request, then blocks on operationStatusWaitHandle until
 * OperationStatusHandler_ResponseReceived sees the expected status href finish or the timeout
 * passes. The outcome lives in HighEndLowEndResponse, which the worker and the status callback
 * share, and is handed to the caller's callback on the UI thread.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Services.Core.LAPFramework;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;

namespace Belridor.Gulliver.ModelViews;

[BelridorLogging]
public class SwitchLegControllerRequestHandler
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }
    /// <summary>
    /// UpdateTrimValues sets this before it waits. Status pushes are matched against it, so pushes
    /// about other operations never release the wait.
    /// </summary>
    private string expectedOperationHref = string.Empty;
    /// <summary>
    /// One Set releases one WaitOne and then resets itself. The explicit Reset at the start of each
    /// run clears any signal left over from earlier.
    /// </summary>
    private readonly AutoResetEvent operationStatusWaitHandle = new(false);
    /// <summary>
    /// Latest status per href seen during the current run, so a status pushed before
    /// expectedOperationHref is set is still taken into account.
    /// </summary>
    private readonly ConcurrentDictionary<string, string?> receivedOperationStatuses = new();
    /// <summary>
    /// The status callback and the background worker both write this. A DeviceNotResponding set by
    /// the callback is kept rather than overwritten with Ok.
    /// </summary>
    private HighEndLowEndUpdateRequestResponses HighEndLowEndResponse;

    /// <summary>
    /// Milliseconds for WaitOne: 2 × 1000 × 60 = 120,000.
    /// </summary>
    private const int OperationStatusWaitTimeout = 2 * 1000 * 60; //2 minutes
    /// <summary>
    /// Turns a progress href X into X/status, the form that status pushes carry.
    /// </summary>
    private const string operationStatusHrefString = "{0}/status";

    public SwitchLegControllerRequestResponse? VerifyHighEndLoadControllerCommand(ProcessorModelView processor, string switchLegControllerXid)
    {
        return SendCommand<SwitchLegControllerRequestResponse>(processor,
            new VerifyHighEndSwitchLegControllerRequest(switchLegControllerXid));
    }

    public SwitchLegControllerRequestResponse? VerifyLowEndLoadControllerCommand(ProcessorModelView processor, string switchLegControllerXid)
    {
        return SendCommand<SwitchLegControllerRequestResponse>(processor, new VerifyLowEndSwitchLegControllerRequest(switchLegControllerXid));
    }

    public ReadTuningSettingsRequestResponse? ReadTuningSettingsCommand(ProcessorModelView processor, string switchLegControllerXid)
    {
        return SendCommand<ReadTuningSettingsRequestResponse>(processor, new ReadTuningSettingsRequest(switchLegControllerXid));
    }

    public LeapCommandResponse? GoToDimmedLevelCommand(ProcessorModelView processor, string switchLegControllerXid, ushort trimValue)
    {
        return SendCommand<LeapCommandResponse>(processor, new GoToDimmedLevelSwitchLegControllerRequest(switchLegControllerXid, trimValue));
    }

    /// <summary>
    /// Returns null when there is no response or the send throws. An invalid response is still
    /// returned, so callers can inspect it.
    /// </summary>
    private T? SendCommand<T>(ProcessorModelView processor, SwitchLegControllerLeapCommandRequestBase request) where T : LeapCommandResponse
    {
        T? responseObject = null;

        try
        {
            using (LeapCommunicationManager communicationManager = new(processor))
            {
                responseObject = communicationManager.SendRequestAndGetBackResponse<T>(request);

                if (responseObject == null)
                {
                    Log.LogInformation("Reponse for command {CommandName} is null", request.GetName());
                }
                else if (responseObject.IsValid())
                {
                    Log.LogInformation("{CommandName} is sent successfully for Processor: {IPAddress}", request.GetName(), processor.IPAddress);
                }
                else
                {
                    Log.LogInformation("{CommandName} failed on Processor: {IPAddress}", request.GetName(), processor.IPAddress);
                }
            }
        }
        catch (Exception ex)
        {
            Log.LogError(ex, "class: SwitchLegControllerRequestHandler | Error while sending {RequestName} command for processor : {ProcessorFullPath}", request.GetName(), processor.FullPathWithoutRootArea);
        }

        return responseObject;
    }

    /// <summary>
    /// Exceptions are not caught here; they reach the catch block in UpdateTrimValues.
    /// </summary>
    private UpdateTuningSettingsRequestResponse? BeginUpdateTrim(ProcessorModelView processor,
    SwitchLegControllerLeapCommandRequestBase request)
    {
        using LeapCommunicationManager communicationManager = new(processor);

        return communicationManager.SendRequestAndGetBackResponse<UpdateTuningSettingsRequestResponse>(request);
    }

    private void OperationStatusHandler_ResponseReceived(object? sender, List<OperationStatus>? response)
    {
        // The wait is released only when a status for the expected href counts as finished
        // according to OperationStatusResult.IsOperationFinished.
        bool bSignal = false;

        try
        {
            if (response != null)
            {
                foreach (var received in response.Where(s => s != null && s.href != null))
                {
                    receivedOperationStatuses[received.href] = received.Status;
                }
            }

            if (response != null && response.Any(status =>
                status != null && expectedOperationHref.Equals(status.href)))
            {
                bSignal = response
                    .Where(operationStatusHrefString => operationStatusHrefString != null && operationStatusHrefString.href.Equals(expectedOperationHref))
                    .Any(status => OperationStatusResult.IsOperationFinished(status.Status));

                // A Failed status records DeviceNotResponding. Whether the wait is released still
                // depends on the finished check above.
                if (response
                    .Where(operationStatusHrefString => operationStatusHrefString != null && operationStatusHrefString.href.Equals(expectedOperationHref))
                    .Any(status => status.Status == "Failed"))
                {
                    // Device not communicating
                    HighEndLowEndResponse = HighEndLowEndUpdateRequestResponses.DeviceNotResponding;
                }
            }
            else
            {
                Log.LogInformation("class: SwitchLegControllerRequestHandler | update trim operation status not received for expected operations of processor : {Response}", response);
            }
        }
        catch (Exception ex)
        {
            Log.LogError(ex, " class: SwitchLegControllerRequestHandler | Error while handling update trim operation status response for processor: {Response}", response);
        }
        finally
        {
            // Signalling sits in finally, so a signal already decided is not lost if logging or a
            // later step throws.
            if (bSignal)
            {
                OnOperationStatusComplete();
            }
        }
    }

    private void OnOperationStatusComplete()
    {
        operationStatusWaitHandle.Set();
    }

    /// <summary>
    /// This function shall be responsible to update high end and low end for the target device.
    /// 1. Subscribe to API for operation status.
    /// 2. Send the trim update request.
    /// 3. On success, API responds with the progress href in which we are interested.
    /// 4. That href is used to wait for the status of the trim update.
    /// 5. The result is reported through the completion callback.
    /// </summary>
    public void UpdateTrimValues(ProcessorModelView processor, string switchLegControllerXid, ushort highEnd, ushort lowEnd, Action<HighEndLowEndUpdateRequestResponses> onCompletion)
    {
        try
        {
            UtilityFunctions.RunOnBackgroundThread(() =>
            {
                using (OperationStatusRequestHandler operationStatusHandler = new(processor))
                {
                    try
                    {
                        // Reset happens before subscribing, so a stale signal cannot end this
                        // run's wait early.
                        operationStatusWaitHandle.Reset();
                        receivedOperationStatuses.Clear();
                        HighEndLowEndResponse = HighEndLowEndUpdateRequestResponses.Ok;
                        var operationStatusResponse = SubscribeForOperationStatus(operationStatusHandler);

                        // The subscription counts as accepted on 200 OK or 204 NoContent.
                        // Otherwise the update is never sent and the result is
                        // ProcessorNotResponding.
                        if (IsOperationStatusResponseValid(operationStatusResponse))
                        {
                            var response = BeginUpdateTrim(processor, new UpdateTuningSettingsRequest(switchLegControllerXid, highEnd, lowEnd));

                            if (response is not null && response.IsValid())
                            {
                                IEnumerable<string> progressResourceHrefs = new List<string>();
                                if (response != null && response.IsValid() && response.Header.ProgressResources != null)
                                {
                                    progressResourceHrefs = response.Header.ProgressResources.Select(resource => resource.href);
                                }

                                // A valid response with no progress resources counts as done with
                                // no wait. When several are returned, only the first href is
                                // watched.
                                bool isCompleted = !progressResourceHrefs.Any();
                                if (!isCompleted)
                                {
                                    Interlocked.Exchange(ref expectedOperationHref, string.Format(operationStatusHrefString, progressResourceHrefs.FirstOrDefault()));

                                    if (receivedOperationStatuses.TryGetValue(expectedOperationHref, out var earlyStatus) &&
                                        OperationStatusResult.IsOperationFinished(earlyStatus))
                                    {
                                        if (earlyStatus == "Failed")
                                        {
                                            HighEndLowEndResponse = HighEndLowEndUpdateRequestResponses.DeviceNotResponding;
                                        }
                                        isCompleted = true;
                                    }
                                    else
                                    {
                                        // WaitOne returns false after 120,000 ms without a signal,
                                        // which becomes ProcessorNotResponding.
                                        isCompleted = operationStatusWaitHandle.WaitOne(OperationStatusWaitTimeout);
                                    }
                                }

                                if (isCompleted)
                                {
                                    if (HighEndLowEndResponse != HighEndLowEndUpdateRequestResponses.DeviceNotResponding)
                                    {
                                        HighEndLowEndResponse = HighEndLowEndUpdateRequestResponses.Ok;
                                    }
                                }
                                else
                                {
                                    HighEndLowEndResponse = HighEndLowEndUpdateRequestResponses.ProcessorNotResponding;
                                }
                            }
                            else
                            {
                                // A null or invalid update response gives SomeInternalError.
                                HighEndLowEndResponse = HighEndLowEndUpdateRequestResponses.SomeInternalError;
                            }
                        }
                        else
                        {
                            HighEndLowEndResponse = HighEndLowEndUpdateRequestResponses.ProcessorNotResponding;
                        }
                    }
                    catch (Exception ex)
                    {
                        // After an exception the result is SomeInternalError, and the callback
                        // below still runs.
                        HighEndLowEndResponse = HighEndLowEndUpdateRequestResponses.SomeInternalError;
                        Log.LogError(ex, "class: SwitchLegControllerRequestHandler | Error while sending UpdateTrimValues command for processor : {ProcessorFullPath}", processor.FullPathWithoutRootArea);
                    }
                    finally
                    {
                        // Unsubscribing comes before reporting, so no further status pushes reach
                        // this instance once the caller is told the result.
                        UnsubscribeFromOperationStatus(operationStatusHandler);
                        OnCompletion(onCompletion);
                    }
                }
            });
        }
        catch (ThreadAbortException)
        {
            // Ignore
        }
    }

    public virtual void OnCompletion(Action<HighEndLowEndUpdateRequestResponses> onCompletion)
    {
        // The field is read when the UI-thread delegate runs, not when OnCompletion is called.
        UtilityFunctions.RunOnUIThread(Application.Current.Dispatcher, () =>
        {
            onCompletion.Invoke(HighEndLowEndResponse);
        });
    }

    private bool IsOperationStatusResponseValid(OperationStatusCommandResponse? operationStatusCommandResponse)
    {
        return operationStatusCommandResponse is not null && operationStatusCommandResponse.Header is not null &&
            (operationStatusCommandResponse.Header.StatusCode == "200 OK" || operationStatusCommandResponse.Header.StatusCode == "204 NoContent");
    }

    private OperationStatusCommandResponse? SubscribeForOperationStatus(OperationStatusRequestHandler operationStatusHandler)
    {
        // Removing before adding keeps exactly one attachment of the handler, even if this runs
        // again on the same OperationStatusRequestHandler.
        operationStatusHandler.OperationStatusReceived -= OperationStatusHandler_ResponseReceived;
        operationStatusHandler.OperationStatusReceived += OperationStatusHandler_ResponseReceived;

        return operationStatusHandler.SubscribeForOperationStatusWithV2();
    }

    private void UnsubscribeFromOperationStatus(OperationStatusRequestHandler operationStatusHandler)
    {
        // The processor-side subscription ends first, then the local event is detached.
        operationStatusHandler.UnsubscribeOperationStatusWithV2();
        operationStatusHandler.OperationStatusReceived -= OperationStatusHandler_ResponseReceived;
    }
}
