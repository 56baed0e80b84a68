/*
 * Uploads the generated transfer database file as a new version of a templated system's
 * programming artifact. It fetches the templated system and asks the artifact-version API to
 * create version metadata. It then uploads the file to the pre-signed URL that call returns, and
 * finally asks whether the version counts as uploaded. Only a request of the wrong type throws;
 * any other exception is caught and stored, so the caller gets a Failed result instead.
 */
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.TelsaTra;
using Microsoft.Extensions.Logging;
using System.Dynamic;

namespace Belridor.ProcessorTransfer.TransferSteps;

[BelridorLogging]
public class TemplateProjectUploadProgramingArtifactTransferStep : IProcessorTransferStep
{
    /// <summary>
    /// This timeout applies only to the file upload; the API calls before and after it rely on the
    /// cancellation token alone.
    /// </summary>
    private const int UploadTimeoutInMilliseconds = 120000; // 2 minutes

    private static ILogger<TemplateProjectUploadProgramingArtifactTransferStep> Log =>
        BelridorLogging<TemplateProjectUploadProgramingArtifactTransferStep>.Log;

    /// <inheritdoc />
    public TransferStepType StepType => TransferStepType.UploadTransferDatabase;

    /// <inheritdoc />
    public async Task<TransferStepResult> Execute(ITransferRequest transferRequest,
        ITransferResult previousStepsResults)
    {
        // Stays Failed on every path except the final upload check returning true.
        TransferStepStatus status = TransferStepStatus.Failed;
        var request = transferRequest as RemoteTransferViaBackgroundWorkerRequest;
        // A request of any other type becomes null here and throws before the try, so it
        // propagates to the caller instead of giving a Failed result.
        ArgumentNullException.ThrowIfNull(request, nameof(request));
        // Holds ArtifactVersionHRef on success or Exception on failure, and is passed into the
        // returned step result.
        dynamic dataObject = new ExpandoObject();
        // A missing system id or session id gives Failed with no data, before any API call is
        // made.
        if (request.SystemId == Guid.Empty || string.IsNullOrEmpty(request.SessionId))
        {
            return ProcTransferStepHelper.CreateStepResult(StepType, status);
        }
        
        var system = TelsaTraContainer.GetTemplatedSystemApiService();
        var artifactVersionApiService = TelsaTraContainer.GetTemplatedArtifactVersionAPIService();
        var fileUploadService = CommonServicesContainer.GetFileUploadService();
        
        try
        {
            var templateSystem = await system.GetTemplatedSystemAsync(request.SystemId, transferRequest.CancellationToken)
                .ConfigureAwait(false);
            
            var placeId = templateSystem.PlaceId;
            var createArtifactVersionRequest = new TemplatedSystemSystemProgrammingDatabaseArtifactVersionRequestDTO()
            {
                TemplateId = templateSystem.TemplateId
            };
            
            // A system with no artifact reference sends Guid.Empty as the artifact id to the
            // create call.
            var systemProgrammingArtifactId = templateSystem.SystemProgrammingArtifactReference?.Id ?? Guid.Empty;
            
            // Create a new version meta data for system programming template artifact
            var createTemplateArtifactVersionResponseDto = await artifactVersionApiService
                .CreateTemplatedSystemProgrammingArtifactVersionAsync(placeId,
                    request.SystemId, 
                    systemProgrammingArtifactId,
                    createArtifactVersionRequest,
                    transferRequest.CancellationToken).ConfigureAwait(false);
                
            Log.LogInformation("{StepType} New version of system programming artifact created", StepType);
            
            // Upload the file to the system
            var fileDetails = createTemplateArtifactVersionResponseDto.FileUploadDetails;
            await fileUploadService.UploadFileAsync(fileDetails.PreSignedURL, fileDetails.Headers,
                request.TransferFilePath, transferRequest.CancellationToken,
                UploadTimeoutInMilliseconds).ConfigureAwait(false);
            
            Log.LogInformation("{StepType} | System programming artifact upload finished", StepType);
            // The upload call finishing is not enough: if this check returns false, the step
            // returns Failed with neither href nor exception. This check is not given the
            // cancellation token.
            if (await artifactVersionApiService.IsVersionUploaded(
                        createTemplateArtifactVersionResponseDto.VersionHref)
                    .ConfigureAwait(false))
            {
                dataObject.ArtifactVersionHRef = createTemplateArtifactVersionResponseDto.VersionHref;
                status = TransferStepStatus.Succeeded;
            }
        }
        catch (Exception e)
        {
            // Cancellation of any awaited call also ends up here and is recorded as a failure.
            dataObject.Exception = e;
            Log.LogError(e,
                "Bulk Tranfser: {StepType} failed for system {SystemId} for session {SessionId}", StepType, request.SystemId, request.SessionId);
        }
        return ProcTransferStepHelper.CreateStepResult(StepType, status, dataObject);
    }
}
