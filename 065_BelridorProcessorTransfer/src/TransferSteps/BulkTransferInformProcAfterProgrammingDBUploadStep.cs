/*
 * Reports the uploaded processor database to the cloud bulk-transfer session as one transfer step.
 * It reads the connection-check and database-upload results, then builds an update from the
 * upload's artifact version link, the schema version, the project's transfer id and revision
 * state, and each processor's configuration revision. Only a No Content reply marks success, after
 * which the transfer id is reset and the project is saved. Failures are logged, and any exception
 * is attached to the step output.
 */
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.TelsaTra;
using Microsoft.Extensions.Logging;
using System.Dynamic;
using System.Net;
using System.Text.RegularExpressions;


namespace Belridor.ProcessorTransfer.TransferSteps
{
  [BelridorLogging]
  public class BulkTransferInformProcAfterProgrammingDBUploadStep : IProcessorTransferStep
  {
    public TransferStepType StepType => TransferStepType.InformProcessorAfterDBUpload;
    public async Task<TransferStepResult> Execute(ITransferRequest transferRequest, ITransferResult previousStepsResults)
    {
      ArgumentNullException.ThrowIfNull(transferRequest);
      dynamic stepOutputDataObject = new ExpandoObject();
      // Status starts as Failed, so an early return, an exception or any other reply all report
      // failure.
      var status = TransferStepStatus.Failed;
      // This cast sits outside the try, so a request of another type throws to the caller instead
      // of being logged here.
      var request = (RemoteTransferViaBackgroundWorkerRequest)transferRequest;

      try
      {

        var (checkIfConnIsSuccess, checkConnResult) = previousStepsResults.TransferStepResults[TransferStepType.CheckProcessorConnectionStatus];
        var (uploadDbStatus, uploadDbResult) = previousStepsResults.TransferStepResults[TransferStepType.UploadTransferDatabase];

        var processors = checkConnResult?.Processors;
        // Both earlier steps must have succeeded and produced data; this early return carries no
        // output object.
        if (processors is null || uploadDbResult is null || (!uploadDbStatus) || (!checkIfConnIsSuccess) || string.IsNullOrEmpty((string)uploadDbResult.ArtifactVersionHRef))
        {
          Log.LogError("Bulk Transfer | for System {SystemId} previous step result is not correct", request.SystemId);
          return ProcTransferStepHelper.CreateStepResult(StepType, status);
        }

        var systemConfigStateRevisions = new List<SystemConfigurationStateRevision>();
        foreach (var processor in processors)
        {
          systemConfigStateRevisions.Add(new SystemConfigurationStateRevision(processor.Name, processor.ConfigStateRevision));
        }

        // The id can still be empty if the link is non-empty but has no matching version segment.
        var apiBody = new UpdateTransferSystemSessionArtifactDto(GetArtifactVersionId(uploadDbResult.ArtifactVersionHRef), Singleton<SchemaVersionProvider>.Instance.SchemaVersion, Project.Fetch().TransferGuid.ToString(), Project.Fetch().TransferConfigurationRevState, systemConfigStateRevisions);
        Log.LogInformation("Bulk Transfer | for System {SystemId} for session {SessionId} Update session started", request.SystemId, request.SessionId);
        var response = await TelsaTraContainer.GetBulkTranferApiService().UpdateSession(apiBody, request.PlaceId, request.SessionId, request.SystemId, transferRequest.CancellationToken).ConfigureAwait(false);
        Log.LogInformation("{StepType} | System session with information about the generated processor database for systemId: {SystemId} and sessionId: {SessionId} finished with Status: {StatusCode}",
          StepType, request.SystemId, request.SessionId, response?.StatusCode);
        // A null response or any other status code leaves Failed with no exception recorded.
        if (response?.StatusCode == HttpStatusCode.NoContent)
        {
          status = TransferStepStatus.Succeeded;
          // The reset comes before the save, so the saved project holds the reset id.
          Project.Fetch().ResetTransferGuid();
          Project.SaveProject(false, true);
        }
      }
      catch (ServiceRequestFailureException srfex)
      {
        // This catch precedes the general one so the failure type is logged.
        stepOutputDataObject.Exception = srfex;
        Log.LogError(srfex, "{StepType} | Failed to update system session artifact due to service request failure: {FailureType} - {Message}",
          StepType, srfex.FailureType, srfex.Message);
      }
      catch (Exception ex)
      {
        stepOutputDataObject.Exception = ex;
        Log.LogError(ex, "{StepType} | Failed to update system session artifact due to: {Message}", StepType, ex.Message);
      }

      Log.LogInformation("Bulk Transfer | Status of {StepType} is {Status}", StepType, status);

      return ProcTransferStepHelper.CreateStepResult(StepType, status, stepOutputDataObject);
    }

    private static string GetArtifactVersionId(string artifactVersionHref)
    {
      var artifactVersionId = string.Empty;
      if (!string.IsNullOrEmpty(artifactVersionHref))
      {
        var artifactVersionIdRegex = new Regex("version/([a-f0-9\\-]+)");
        // Lowercasing lets uppercase hex match, e.g. ".../Version/AB12-cd/x" yields "ab12-cd",
        // stopping at the first character that is not hex or a hyphen.
        var regexMatch = artifactVersionIdRegex.Match(artifactVersionHref.ToLower());
        if (regexMatch.Success)
        {
          artifactVersionId = regexMatch.Groups[1].Value;
        }
      }

      // Returns empty when the link is empty or has no match.
      return artifactVersionId;
    }

    private static ILogger<BulkTransferInformProcAfterProgrammingDBUploadStep> Log => BelridorLogging<BulkTransferInformProcAfterProgrammingDBUploadStep>.Log;
  }
}
