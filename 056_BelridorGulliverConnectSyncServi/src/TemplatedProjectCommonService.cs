/*
 * Wraps the cloud calls shared by templated-project sync: fetching a templated system by ID,
 * pushing a local file to a pre-signed upload address, and checking whether an existing artifact
 * version already has its file uploaded. Every failure is logged, then either rethrown or, in the
 * version check, turned into a false result. UploadFile retries by calling itself.
 * IsFileUploadedForExistingVersionId first fetches the version through GetVersion and calls the
 * upload-status endpoint only when that version is still pending.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.TelsaTra;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.ConnectSyncService;

[BelridorLogging]
public static partial class TemplatedProjectCommonService
{
    /// <summary>
    /// Kept internal so only this assembly can compare against this error code.
    /// </summary>
    internal const string VersionIdExistsErrorCode = "version_id_exists";

    private static ILogger Log => BelridorLogging<LogT>.Log;

    private class LogT { }

    public static async Task<TemplatedSystemDTO> GetTemplatedSystemFromCloudAsync(Guid systemId,
        CancellationToken cancellationToken)
    {
        TemplatedSystemDTO templatedSystem;
        // Both handlers only log and rethrow with throw;, which keeps the original stack trace;
        // the typed handler must come first or the general one would catch everything.
        try
        {
            var svc = TelsaTraContainer.GetTemplatedSystemApiService();
            Log.LogInformation("Download Templated system | Sending request to fetch templated system using system ID : {SystemId}", systemId);
            templatedSystem = await svc.GetTemplatedSystemAsync(systemId, cancellationToken);
            Log.LogInformation("Download Templated system | Templated system received : {TemplatedSystemDto}", templatedSystem);
        }
        catch (ServiceRequestFailureException e)
        {
            Log.LogError(e,
                "Download Templated system | Unable to get the templated system due to ServiceRequestFailureException {FailureType}",
                Enum.GetName(typeof(ServiceRequestFailureType), e.FailureType));
            throw;
        }
        catch (Exception e)
        {
            Log.LogError(e, "Download Templated system | Unable to get the templated system");
            throw;
        }

        return templatedSystem;
    }

    /// <summary>
    /// Upload a file using the headers and presigned URL provided
    /// </summary>
    /// <param name="retryCount">Number of upload attempts already made</param>
    /// <exception cref="Exception"></exception>
    public static async Task UploadFile(
        CreateTemplateArtifactVersionResponseDto createTemplateArtifactVersionResponse,
        string localFilePath, int retryCount, CancellationToken cancellationToken)
    {
        try
            {
                // Without upload details there is nothing to send, so the method returns without
                // uploading, logging or throwing.
                if (createTemplateArtifactVersionResponse.FileUploadDetails == null)
                {
                    return;
                }
                var headers = createTemplateArtifactVersionResponse.FileUploadDetails.Headers;
                var preSignedUrl = createTemplateArtifactVersionResponse.FileUploadDetails.PreSignedURL;
                var fileUploadService = CommonServicesContainer.GetFileUploadService();
                // Only the part of the URL before the query string is logged, and the loop below
                // logs header names but not their values.
                Log.LogInformation(
                    "Upload Template/Upload Templated System | Uploading file {LocalFilePath} at url {UploadUrl} Headers:.", localFilePath, preSignedUrl?.Split('?')[0]);
                foreach (var key in headers.Keys)
                {
                    Log.LogInformation("Key {Key}.", key);
                }
                await fileUploadService.UploadFileAsync(preSignedUrl, headers, localFilePath, cancellationToken, 120000);
                Log.LogInformation(
                    "Upload Template/Upload Templated System | File upload successful for {LocalFilePath}", localFilePath);
            }
            catch (ServiceRequestFailureException ex)
            {
                Log.LogError(ex,
                    "Upload Template/Upload Templated System | Unable to upload templated artifact {LocalFilePath} due to ServiceRequestFailureException {FailureType}",
                    localFilePath, Enum.GetName(typeof(ServiceRequestFailureType), ex.FailureType));
                // Retries by calling itself with the count raised by one and no delay. Starting
                // from 0, calls run with counts 0, 1, 2 and 3, so four attempts are made. When the
                // attempt at 3 fails, the exception is rethrown and passes up through each
                // awaiting caller to the original one.
                if(retryCount < 3)
                {
                    // The same response object is passed on, so every retry uses the same
                    // pre-signed URL and headers.
                    await UploadFile(createTemplateArtifactVersionResponse, localFilePath, ++retryCount, cancellationToken);
                    return;
                }
                throw;
            }
            catch(Exception e)
            {
                Log.LogError(e, "Upload Template/Upload Templated System | Unable to upload templated artifact {LocalFilePath}", localFilePath);
                // Any other failure follows the same retry rule as the typed one above.
                if (retryCount < 3)
                {
                    await UploadFile(createTemplateArtifactVersionResponse, localFilePath, ++retryCount, cancellationToken);
                    return;
                }
                throw;
            }
    }
    internal static bool IsFileUploadedForExistingVersionId(Guid placeId, Guid artifactParentId, Guid templatedArtifactId, Guid versionId, IArtifactParent artifactParent)
    {
        // Stays false when the version cannot be fetched, when the status check throws, or when
        // the check reports that the file is not uploaded.
        bool isUploaded = false;
        // GetVersion swallows its own errors and returns null, so a lookup failure reads as no
        // existing version.
        TemplateArtifactVersionResponseDto versionResponseDto = GetVersion(placeId, artifactParentId, templatedArtifactId, versionId, artifactParent, CancellationToken.None);
        if (versionResponseDto != null)
        {
            if (versionResponseDto.FileUploadStatus == FileUploadStatus.NoFile)
            {
                ITemplatedArtifactVersionApiService templatedArtifactVersionApiService = TelsaTraContainer.GetTemplatedArtifactVersionAPIService();
                var retryCount = 3;
                try
                {
                    // .Result blocks the calling thread until the check finishes; any exception,
                    // including one wrapped by the task, is caught below and leaves the result
                    // false.
                    isUploaded = templatedArtifactVersionApiService.IsVersionUploaded(versionResponseDto.VersionHref, retryCount).Result;
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "Upload Template/Upload Templated System | VersionID {VersionId} exists for templated artifact {TemplatedArtifactId}, but could not determine file upload status due to {Message}", versionId, templatedArtifactId, ex.Message);
                }
            }
            else
            {
                // Any status other than NoFile is taken as already uploaded, so the caller is
                // told to skip this upload.
                Log.LogError("Upload Template/Upload Templated System | Error occurred while uploading Templated Artifact {TemplatedArtifactId} - Version ID already exists and file is also uploaded. Skipping this upload.", templatedArtifactId);
                isUploaded = true;
            }
        }
        return isUploaded;
    }
    private static TemplateArtifactVersionResponseDto GetVersion(Guid placeId, Guid artifactParentId, Guid templatedArtifactId, Guid versionId, IArtifactParent artifactParent, CancellationToken cancellationToken)
    {
        // The parent object builds the version href from the four IDs, so this method works for
        // whatever kind of artifact parent is passed in.
        var versionHref = artifactParent.GetTemplatedArtifactVersionHref(placeId, artifactParentId, templatedArtifactId, versionId);
        TemplateArtifactVersionResponseDto templatedArtifactVersion = null;
        try
        {
            // Blocks on the async call; any failure is logged and null is returned instead of
            // throwing.
            templatedArtifactVersion = TelsaTraContainer.GetTemplatedArtifactVersionAPIService().GetTemplatedArtifactVersionAsync(versionHref, cancellationToken).Result;
        }
        catch (Exception ex)
        {
            Log.LogError(ex, "Upload Template/Upload Templated System | An error occurred while getting version {VersionId} for templated artifact {TemplatedArtifactId}", versionId, templatedArtifactId);
        }
        return templatedArtifactVersion;
    }
}
