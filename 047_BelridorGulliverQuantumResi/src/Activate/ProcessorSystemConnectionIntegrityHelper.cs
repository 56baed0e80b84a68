/*
 * Works out which processors in one system cannot reach each other. Every processor in the system
 * is asked for its expanded device status in parallel, and all of these calls are waited on
 * together. The responses are kept in the same order as the processor collection. If every
 * response is present and reports "200 OK", each processor's device entries that are not
 * "Available" are matched by serial number back to processors in the collection. This gives each
 * processor a list of peers it cannot reach. Otherwise the result only states that the status was
 * not received.
 */
namespace Belridor.Gulliver.QuantumResi.Activate;

using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Services.Core.LAPFramework;
using Microsoft.Extensions.Logging;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// Provides helper methods to verify processor interconnection integrity within a system.
/// </summary>
[BelridorLogging]
public static partial class ProcessorSystemConnectionIntegrityHelper
{
    /// <summary>
    /// Gets the logger instance for logging messages.
    /// </summary>
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }

    /// <summary>
    /// Retrieves the interconnection status of all processors in the specified processor system.
    /// </summary>
    /// <remarks>All processors of the system are checked for interconnection status, and processors that cannot
    /// communicate are identified in the result.</remarks>
    /// <param name="processorSystemModelView">The model view representing the processor system whose interconnection status is to be evaluated.</param>
    /// <param name="token">A cancellation token source.</param>
    /// <returns>A <see cref="ProcessorInterConnectionResult"/> containing the interconnection status of the processors. If all
    /// processors are connected, returns <see cref="ProcessorInterConnectionStatus.AllProcConnected"/>; otherwise,
    /// provides details about which processors are not connected.</returns>
    public static ProcessorInterConnectionResult GetProcessorInterConnectionStatusInSystem(ProcessorSystemModelView processorSystemModelView, CancellationTokenSource token)
    {
        // Blocks the calling thread until every processor's query has finished, whether it
        // succeeded or failed.
        var deviceExpandedStatusResponses = GetDeviceExpandedStatusResponse(processorSystemModelView.ProcessorModelViewCollection, token);
        // Parsing relies on the responses being in the same order as ProcessorModelViewCollection,
        // which GetDeviceExpandedStatusResponse keeps.
        var processorSystemConnectionStatus = ParseConnectionStatusResponse(deviceExpandedStatusResponses, processorSystemModelView);
        Log.LogInformation("GetProcessorInterConnectionStatusInSystem  processorSystemConnectionStatus : {ProcessorInterConnectionStatus}", processorSystemConnectionStatus.ProcessorInterConnectionStatus);

        return processorSystemConnectionStatus;
    }

    /// <summary>
    /// Retrieves device expanded status responses for all processors in the specified collection, querying them in parallel
    /// and waiting for all of them to complete.
    /// </summary>
    /// <param name="processorModelViewCollection">The collection of processor model views for which to retrieve device status information. Cannot be null.</param>
    /// <param name="cancellationTokenSource">The caller's cancellation token source, handed to the wait.</param>
    /// <returns>A list of device expanded status responses, in the order of the processors in the collection.</returns>
    private static List<DeviceExpandedStatusResult> GetDeviceExpandedStatusResponse(ProcessorModelViewCollection processorModelViewCollection, CancellationTokenSource cancellationTokenSource)
    {
        var deviceExpandedStatusResponses = new List<DeviceExpandedStatusResult>();
        var taskList = new List<Task<DeviceExpandedStatusResult>>();
        
        // A task is started for each processor as the loop goes, so all processors are queried at
        // the same time rather than one after another.
        foreach (ProcessorModelView processor in processorModelViewCollection)
        {
            Log.LogInformation("Getting device status for processor with serial number : {SerialNumber}", processor.SerialNumber);
            var deviceExpandedStatusTask = GetDeviceStatusForProcessor(processor);
            taskList.Add(deviceExpandedStatusTask);
        }

        // The task returned by WaitAll is waited on synchronously. A cancelled token ends that
        // wait early, but reading Result below still waits for every query task.
        var tasks = taskList.ToArray();
        UtilityFunctions.WaitAll(tasks, cancellationTokenSource).Wait();
        // Results are read in the order the tasks were added, which is the collection's order.
        // Reading Result on a faulted task rethrows its failure as an AggregateException.
        taskList.ForEach(result =>
        {
            deviceExpandedStatusResponses.Add(result.Result);
        });
        return deviceExpandedStatusResponses;
    }

    /// <summary>
    /// Asynchronously retrieves the expanded status of a specific device associated with the given processor.
    /// </summary>
    /// <remarks>The returned task completes when the device status has been retrieved. Exceptions
    /// thrown during the operation are propagated to the calling context.</remarks>
    /// <param name="processor">The processor model view instance identifying the processor for which to retrieve device status. Cannot be null.</param>
    /// <returns>A task that represents the asynchronous operation. The task result contains a DeviceExpandedStatusResult
    /// object with detailed status information for the specified processor's device.</returns>
    private static Task<DeviceExpandedStatusResult> GetDeviceStatusForProcessor(ProcessorModelView processor)
    {
        // Each query creates its own DeviceRequestHandler on a thread-pool thread, so the parallel
        // queries never share a handler.
        return Task.Run(() => new DeviceRequestHandler().GetMultipleDeviceStatus(processor));
    }

    /// <summary>
    /// Parses a list of device status responses to determine the interconnection status among processors in a system.
    /// </summary>
    /// <remarks>This method is useful for diagnosing connectivity issues among processors in a system by
    /// analyzing device status responses. If any processor does not respond with a successful status, the overall
    /// connection status is reported as not received; otherwise details about which processors are not communicating are
    /// included in the result.</remarks>
    /// <param name="deviceResponses">A list of <see cref="DeviceExpandedStatusResult"/> objects, each representing the status response for a processor
    /// in the system. Cannot be null.</param>
    /// <param name="processorSystemModelView">The <see cref="ProcessorSystemModelView"/> instance that contains the collection of processors to evaluate for
    /// interconnection. Cannot be null.</param>
    /// <returns>A <see cref="ProcessorInterConnectionResult"/> object that indicates whether all processors are connected,
    /// whether some connections are missing, or if the connection status could not be determined. The result also
    /// includes a mapping of processors to those they are unable to communicate with, if any.</returns>
    private static ProcessorInterConnectionResult ParseConnectionStatusResponse(List<DeviceExpandedStatusResult> deviceResponses, ProcessorSystemModelView processorSystemModelView)
    {
        // Starts as ConnectionNotVerified with no mapping. Both branches below overwrite the
        // status, so this initial value is never returned.
        ProcessorInterConnectionResult result = new()
        {
            ProcessorInterConnectionStatus = ProcessorInterConnectionStatus.ConnectionNotVerified,
            ProcessorsToListOfProcNotAbleToCommunicate = null
        };

        // One null response, or any status code that is not exactly the string "200 OK", makes the
        // whole result ConnectionStatusNotReceived. All returns true for an empty list, so a
        // system with no processors is reported as AllProcConnected.
        if (deviceResponses.All(deviceReponse => deviceReponse != null && deviceReponse.StatusCode == "200 OK"))
        {
            var processorsToListOfProcNotAbleToCommunicate = GetProcessorsToListOfProcNotAbleToCommunicate(deviceResponses, processorSystemModelView.ProcessorModelViewCollection);

            // One processor with at least one unreachable peer is enough. For example, with three
            // processors where only the second lists the third as unreachable, the result is
            // SomeProcConnectionMissing with all three entries, including the two empty lists.
            if (processorsToListOfProcNotAbleToCommunicate.Any(processor => processor.Item2.Count > 0))
            {
                result.ProcessorInterConnectionStatus = ProcessorInterConnectionStatus.SomeProcConnectionMissing;
                result.ProcessorsToListOfProcNotAbleToCommunicate = processorsToListOfProcNotAbleToCommunicate;
            }
            else
            {
                // The mapping stays null in this case, so callers should read it only when the
                // status is SomeProcConnectionMissing.
                result.ProcessorInterConnectionStatus = ProcessorInterConnectionStatus.AllProcConnected;
            }
        }
        else
        {
            result.ProcessorInterConnectionStatus = ProcessorInterConnectionStatus.ConnectionStatusNotReceived;
        }

        return result;
    }

    /// <summary>
    /// For each processor's device status response, identifies the processors of the collection that the response
    /// reports as not available.
    /// </summary>
    /// <remarks>Only processors present in the model collection are returned; if no unavailable processors are
    /// found for a given response, an empty list is included for that source processor.</remarks>
    /// <param name="deviceResponses">A list of device expanded status results, in the order of the processors in the collection.</param>
    /// <param name="processorModelViewCollection">The collection of processor model views to match against the serial numbers in the device responses.</param>
    /// <returns>A list of tuples, each containing a processor model view from the collection and a list of processor model
    /// views it is not able to communicate with. The list will be empty for processors
    /// that can communicate with all others.</returns>
    private static List<Tuple<ProcessorModelView, List<ProcessorModelView>>> GetProcessorsToListOfProcNotAbleToCommunicate(List<DeviceExpandedStatusResult> deviceResponses, ProcessorModelViewCollection processorModelViewCollection)
    {
        var processorsToListOfProcNotAbleToCommunicate = new List<Tuple<ProcessorModelView, List<ProcessorModelView>>>();
    
        // Response i is paired with processorModelViewCollection[i] below. This holds because both
        // the responses and the collection come from the same collection in the same order, and
        // the counts must match.
        for (var i = 0; i < deviceResponses.Count; i++)
        {
            var processorModelViewsNotAbleToCommunicate = new List<ProcessorModelView>();

            // Each response lists the devices as seen by one processor. Entries whose DeviceStatus
            // is null are skipped rather than counted as unreachable.
            foreach (var coll in deviceResponses[i].DeviceExpandedStatusesCollection)
            {
                // Any Availability value other than exactly "Available" counts as unreachable.
                if (coll.DeviceStatus != null && coll.DeviceStatus.Availability != "Available")
                {
                    // Devices whose serial number matches no processor in the collection are
                    // dropped, so other device types never appear in the result. If the same
                    // serial number appears twice in a response, that processor is added twice.
                    var processor = processorModelViewCollection.FirstOrDefault(x => x.SerialNumber == coll.Device.SerialNumber);
                    if (processor != null)
                        processorModelViewsNotAbleToCommunicate.Add(processor);
                }
            }

            // Every processor gets an entry, even when its list of unreachable peers is empty.
            var tuple = new Tuple<ProcessorModelView, List<ProcessorModelView>>(processorModelViewCollection[i], processorModelViewsNotAbleToCommunicate);
            processorsToListOfProcNotAbleToCommunicate.Add(tuple);
        }

        return processorsToListOfProcNotAbleToCommunicate;
    }
}
