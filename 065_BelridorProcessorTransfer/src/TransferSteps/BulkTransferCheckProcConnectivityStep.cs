/*
 * Asks the cloud service for each processor's status in the system and groups any problems by
 * error type. Execute fetches the status, passes it to CheckProcessorsStatusFromResponse and
 * stores both the reported processors and any grouped errors in a dynamic data object that goes
 * into the step result. CheckProcessorsStatusFromResponse matches each reported processor to the
 * project's assigned processors by MAC address and records failures through AddErrorToList. The
 * step succeeds only when that error dictionary comes back empty; any error or caught exception
 * leaves it Failed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.TelsaTra;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace Belridor.ProcessorTransfer.TransferSteps
{
    [BelridorLogging]
    public class BulkTransferCheckProcConnectivityStep : IProcessorTransferStep
    {
        public TransferStepType StepType => TransferStepType.CheckProcessorConnectionStatus;

        public async Task<TransferStepResult> Execute(ITransferRequest transferRequest, ITransferResult previousStepsResults)
        {
            // Starts as Failed and is changed only when no errors are found, so every exception
            // path reports Failed.
            var status = TransferStepStatus.Failed;
            dynamic dataObject = new System.Dynamic.ExpandoObject();
            var request = transferRequest as RemoteTransferViaBackgroundWorkerRequest;
            // A request of any other type becomes null here and throws before the try block, so
            // the exception leaves the step instead of becoming a Failed result.
            ArgumentNullException.ThrowIfNull(request, nameof(transferRequest));
            try
            {
                // Call API Client Check proc connectivity
                var systemClusterAPIService = TelsaTraContainer.GetSystemClusterAPIService();
                Log.LogInformation("Bulk Transfer| Step {StepType} checking proc connectivity for session {SessionId} and System {SystemId}",
                    StepType, request!.SessionId, request.SystemId);
                ProcessorDbStatusDto processorDbStatusDto = await systemClusterAPIService.GetProcessorDbStatusAsync(request.SystemId.ToString(), transferRequest.CancellationToken)
                .ConfigureAwait(false);
                var errorResults = CheckProcessorsStatusFromResponse(processorDbStatusDto);
                // Recorded on failure as well as success; the null-conditional handles a null
                // response, which the check has already marked as a communication error.
                dataObject.Processors = processorDbStatusDto?.Processors;
                if (errorResults.Count == 0)
                {
                    status = TransferStepStatus.Succeeded;
                    Log.LogInformation("Bulk Transfer| Step {StepType} Connect proc found for {SystemId} and session {SessionId}",
                        StepType, request.SystemId, request.SessionId);
                }
                else
                    dataObject.ProcessorConnectivityErrors = errorResults;
            }
            catch (ServiceRequestFailureException ex)
            {
                dataObject.Exception = ex;
                Log.LogError(ex, "Failed to check processor connectivity for system due to service request failure: {FailureType} - {Message}",
                    ex.FailureType, ex.Message);
            }
            catch (Exception ex)
            {
                dataObject.Exception = ex;
                Log.LogError(ex, "Failed to check processor connectivity due to: {Message}", ex.Message);
            }
            Log.LogInformation("Bulk Transfer | Status of {StepType} is {Status}", StepType, status);

            return ProcTransferStepHelper.CreateStepResult(StepType, status, dataObject);
        }
        /// <summary>
        /// Static and read on each use, so the step holds no logger instance of its own.
        /// </summary>
        private static ILogger<BulkTransferCheckProcConnectivityStep> Log { get => BelridorLogging<BulkTransferCheckProcConnectivityStep>.Log; }

        private Dictionary<string, List<ProcessorDescription>> CheckProcessorsStatusFromResponse(ProcessorDbStatusDto processorDbStatusDto)
        {
            var errors = new Dictionary<string, List<ProcessorDescription>>();
            // An empty or missing processor array is treated as a failed call, not as a system
            // with nothing to check.
            if (processorDbStatusDto == null || processorDbStatusDto.Processors == null || processorDbStatusDto.Processors.Length == 0)
            {
                errors.Add("CommunicationError", null);
                Log.LogError("Invalid response received for processor db status: {Status}", JsonConvert.SerializeObject(processorDbStatusDto));
            }
            else
            {
                // Only the first domain's assigned processors are compared. Only processors in the
                // response are checked, so a project processor the service does not report adds no
                // error.
                var processorList = Project.Fetch().GetDomains()[0].GetAllAssignedProcessors();
                foreach (var procUpdateStatus in processorDbStatusDto.Processors)
                {
                    // The MAC comparison ignores case, so "aa:bb" in the project matches "AA:BB"
                    // in the response.
                    var processor = processorList.FirstOrDefault(p => p.MacAddress.Equals(procUpdateStatus.MacAdddress, StringComparison.OrdinalIgnoreCase));
                    if (processor == null)
                    {
                        // A worked case: a response with processor A missing from the project, B
                        // reporting a non-success status and C fine gives {"SystemStateChanged":
                        // [A], "CommunicationError": [B]}.
                        AddErrorToList("SystemStateChanged", procUpdateStatus, errors);
                        Log.LogError("Processor could not be found in GUI Project file {Processor}", JsonConvert.SerializeObject(procUpdateStatus));
                        // Skips the status check, so an unknown processor is filed only under
                        // SystemStateChanged.
                        continue;
                    }
                    if (procUpdateStatus.Status != RemoteProcessorStatus.Success)
                    {
                        AddErrorToList("CommunicationError", procUpdateStatus, errors);
                        Log.LogError("Processor db status is not success: {Status}", JsonConvert.SerializeObject(processorDbStatusDto));
                    }
                }
            }
            return errors;
        }

        private ProcessorDescription AddErrorToList(string errorType, ProcessorDto processorDto, Dictionary<string, List<ProcessorDescription>> errorResults)
        {
            var processor = new ProcessorDescription { MacAddress = processorDto.MacAdddress, ThingName = processorDto.Name };
            // A key whose value is a null list gets a new list instead of an added entry.
            if (errorResults.TryGetValue(errorType, out var processors) && processors != null)
            {
                processors.Add(processor);
            }
            else
            {
                // Creates the list for the first processor filed under this error type.
                errorResults[errorType] = [processor];
            }
            return processor;
        }
    }
}
