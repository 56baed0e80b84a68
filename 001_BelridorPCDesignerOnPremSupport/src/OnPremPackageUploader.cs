/*
 * Uploads a local package file to the on-premises server in three steps that must run in order:
 * get a time-limited upload link from the URL provider, send the file through the file upload
 * service with up to three retries and exponential backoff, then post a completion notice and poll
 * a status URL with the token it returns. Each step reports failure as false rather than throwing;
 * the exception is an unauthorized service request, which UploadPackage rethrows. Progress,
 * completion and cancel events from the upload service are forwarded to this class's own events
 * only while an upload attempt runs. The URL provider is resolved from OnPremSupportContainer on
 * each call, while the upload service, logger, file system and REST client come through the
 * constructor.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.IO;
using System.Net;
using Belridor.Gulliver.Infrastructure;
using Belridor.PCDesigner.OnPremSupport.UrlProvider;
using Belridor.Gulliver.Infrastructure.Utilities.IFileSystem;
using Belridor.Gulliver.CommonServices;
using Newtonsoft.Json;
using System.Net.Http;

namespace Belridor.PCDesigner.OnPremSupport;

public class OnPremPackageUploader : OnPremApiServiceBase, IOnPremPackageUploader
{
    private IFileUploadService _fileUploadService;
    private readonly IOnPremSupportLogger logger;
    private IFileSystem _fileSystem;
    private readonly IRestClientProvider _restClientProvider;

    /// <summary>
    /// Counts retries after the first attempt, so an upload is tried at most four times.
    /// </summary>
    private const int MaxRetries = 3;
    /// <summary>
    /// Base of the backoff delay, which doubles per retry: retries 1, 2 and 3 wait 2000, 4000 and
    /// 8000 ms.
    /// </summary>
    private const int BackoffBaseDelayInMilliseconds = 1000;
    private const int UploadTimeoutInSeconds = 300;
    /// <summary>
    /// Passed to the URL provider when asking for the link, and prefixed to the file path in the
    /// completion notice, e.g. designer-data/unprocessed_files/site.zip.
    /// </summary>
    private const string DefaultBucket = "designer-data";
    private const int UploadURLValidityTimeInSec = 300;
    /// <summary>
    /// Status is checked every 5 seconds for at most 60 seconds, which gives about twelve checks
    /// when each request returns quickly.
    /// </summary>
    private const int PollingIntervalInSeconds = 5;
    private const int PollingTimeoutInSeconds = 60;
    /// <summary>
    /// Compared to the server's status_display text ignoring case; any text other than these two
    /// means processing is still running.
    /// </summary>
    private const string PollingStatusSuccessMessage = "Completed Successfully";
    private const string PollingStatusFailedMessage = "Failed";

    /// <summary>
    /// Raised with this uploader as sender, and only while PerformUpload is subscribed to the
    /// upload service.
    /// </summary>
    public event EventHandler<ProgressChangedEvent> UploadProgressChanged;
    public event EventHandler<ProgressChangedEvent> UploadCompleted;
    public event EventHandler<ProgressChangedEvent> UploadCancelled;

    public OnPremPackageUploader(
       IFileUploadService fileUploadService, 
       IOnPremSupportLogger logger, 
       IFileSystem fileSystem,
       IRestClientProvider restClientProvider)
    {
        _fileUploadService = fileUploadService;
        this.logger = logger;
        _fileSystem = fileSystem;
        _restClientProvider = restClientProvider;
    }

    /// <summary>
    /// Path checks run before the try block, so a blank path or a missing file throws to the caller
    /// instead of returning false. Returns true only when the upload succeeds and the server later
    /// reports that processing completed. Any other failure, including a cancellation thrown during
    /// an upload or a backoff wait, is logged and returns false.
    /// </summary>
    public async Task<bool> UploadPackage(
        string packagePath, 
        string apiUrl, 
        string remoteFilename = null, 
        CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(packagePath))
        {
            throw new ArgumentException("Package path cannot be null or empty", nameof(packagePath));
        }

        if (!_fileSystem.Exists(packagePath))
        {
            throw new System.IO.FileNotFoundException($"Package file not found at path: {packagePath}", packagePath);
        }

        try
        {
            // Determine the remote filename
            remoteFilename = DetermineRemoteFilename(packagePath, remoteFilename);
            logger.Log($"PackageUpload | Remote filename: {remoteFilename}");

            // Step 1: Get pre-signed URL for upload
            string uploadUrl = await GetUploadUrl(apiUrl, remoteFilename, cancellationToken);
            // A null or blank link ends the run before any upload attempt is made.
            if (string.IsNullOrWhiteSpace(uploadUrl))
            {
                logger.Log($"PackageUpload | Presigned URL not available for remote filename: {remoteFilename}");
                return false;
            }
            logger.Log("PackageUpload | Presigned URL obtained successfully");

            // Step 2: Upload file with retry logic
            bool uploadSuccess = await UploadWithRetry(uploadUrl, packagePath, cancellationToken);

            if (uploadSuccess)
            {
                logger.Log($"PackageUpload | Package uploaded successfully: {packagePath}");
                
                // Step 3: Notify server after upload and wait for processing
                bool isServerNotifySuccess = await NotifyServerAfterUpload(packagePath, remoteFilename, cancellationToken);
                return isServerNotifySuccess;
            }
            else
            {
                logger.Log($"PackageUpload | Package upload failed after all retries: {packagePath}");
                return uploadSuccess;
            }
        }
        catch (ServiceRequestFailureException ex) when (ex.StatusCode == HttpStatusCode.Unauthorized)
        {
            logger.Log($"PackageUpload | Unauthorized access. Check API key.");
            throw;
        }
        catch (Exception ex)
        {
            logger.Log($"PackageUpload | Unexpected error during package upload: {packagePath}. Error: {ex.Message}");
            return false;
        }
    }

    /// <summary>
    /// A blank caller value becomes the unprocessed_files folder plus the local file name, so
    /// C:\pkgs\site.zip becomes unprocessed_files/site.zip; any other value is used as given.
    /// </summary>
    private string DetermineRemoteFilename(string packagePath, string remoteFilename)
    {
        if (string.IsNullOrWhiteSpace(remoteFilename))
        {
            string fileName = Path.GetFileName(packagePath);
            return $"unprocessed_files/{fileName}";
        }
        return remoteFilename;
    }

    /// <summary>
    /// Requests a link valid for 300 seconds in the designer-data bucket.
    /// </summary>
    private async Task<string> GetUploadUrl(string apiUrl, string remoteFilename, CancellationToken cancellationToken)
    {
        var onPremUrlProvider = OnPremSupportContainer.GetService<IOnPremUrlProvider>();
        return await onPremUrlProvider.GetURLForPackageUpload(
            apiUrl, 
            remoteFilename, 
            DefaultBucket, 
            UploadURLValidityTimeInSec,
            logger,
            cancellationToken);
    }

    /// <summary>
    /// Makes up to MaxRetries + 1 attempts. Both catches that retry count a retry and wait the
    /// backoff, and they differ only in the text they log. If cancellation is seen before an
    /// attempt, the method returns false; if it is thrown during an attempt or a wait, it escapes
    /// as an exception.
    /// </summary>
    private async Task<bool> UploadWithRetry(string url, string filePath, CancellationToken cancellationToken)
    {
        int retryCount = 0;
        Exception lastException = null;

        // retryCount runs from 0 to 3 while attempts remain; the fourth failure raises it to 4 and
        // the loop ends.
        while (retryCount <= MaxRetries)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                logger.Log($"PackageUpload | Upload cancelled by user");
                return false;
            }

            try
            {
                logger.Log($"PackageUpload | Upload attempt {retryCount + 1} of {MaxRetries + 1} for file: {filePath}");
                await PerformUpload(url, filePath, cancellationToken);
                logger.Log($"PackageUpload | Upload successful on attempt {retryCount + 1}");
                return true;
            }
            catch (OperationCanceledException)
            {
                logger.Log($"PackageUpload | Upload operation cancelled");
                throw;
            }
            catch (HttpRequestException ex) when (IsRetryableError(ex))
            {
                lastException = ex;
                retryCount++;
                await HandleRetryLogic(retryCount, ex.Message, $"Retryable HTTP error (Status: {ex.StatusCode})", cancellationToken);
            }
            catch (Exception ex)
            {
                lastException = ex;
                retryCount++;
                await HandleRetryLogic(retryCount, ex.Message, $"Upload error on attempt {retryCount}", cancellationToken);
            }
        }

        if (lastException != null)
        {
            logger.Log($"PackageUpload | All upload attempts exhausted. Last error: {lastException.Message}");
        }

        return false;
    }

    /// <summary>
    /// Waits only while another attempt remains; after the last failure (retryCount 4) it just
    /// logs, so no time is spent before giving up. Task.Delay observes the token, so a cancel
    /// during the wait throws out of the retry loop.
    /// </summary>
    private async Task HandleRetryLogic(int retryCount, string errorMessage, string errorContext, CancellationToken cancellationToken)
    {
        if (retryCount <= MaxRetries)
        {
            var delay = ComputeBackoffDelay(retryCount);
            logger.Log($"PackageUpload | {errorContext}. " +
                      $"Attempt {retryCount} of {MaxRetries}. Retrying after {delay.TotalMilliseconds}ms. " +
                      $"Error: {errorMessage}");
            await Task.Delay(delay, cancellationToken);
        }
        else
        {
            logger.Log($"PackageUpload | Upload failed after {MaxRetries} retries. Error: {errorMessage}");
        }
    }

    /// <summary>
    /// Subscribes the forwarding handlers for one attempt and removes them in finally, whether the
    /// attempt succeeded or threw. This keeps handlers from piling up on the upload service across
    /// retries.
    /// </summary>
    private async Task PerformUpload(string url, string filePath, CancellationToken cancellationToken)
    {
        _fileUploadService.UploadProgressChanged += OnUploadProgressChanged;
        _fileUploadService.UploadCompleted += OnUploadCompleted;
        _fileUploadService.UploadCancelled += OnUploadCancelled;

        try
        {
            // The 300-second timeout is multiplied by 1000 and passed as 300000.
            await _fileUploadService.UploadFileAsync(
                url, 
                filePath, 
                cancellationToken, 
                UploadTimeoutInSeconds * 1000);
        }
        finally
        {
            _fileUploadService.UploadProgressChanged -= OnUploadProgressChanged;
            _fileUploadService.UploadCompleted -= OnUploadCompleted;
            _fileUploadService.UploadCancelled -= OnUploadCancelled;
        }
    }

    /// <summary>
    /// 2 to the power retryCount, times 1000 ms: retry 1 waits 2 s, retry 2 waits 4 s and retry 3
    /// waits 8 s, 14 s in total.
    /// </summary>
    private TimeSpan ComputeBackoffDelay(int retryCount)
    {
        return TimeSpan.FromMilliseconds(Math.Pow(2, retryCount) * BackoffBaseDelayInMilliseconds);
    }

    /// <summary>
    /// Treats 429, 408, 503, 504 and 500 as retryable; a null StatusCode, as when no response
    /// arrived, matches none of them.
    /// </summary>
    private bool IsRetryableError(HttpRequestException ex)
    {
        return ex.StatusCode is HttpStatusCode.TooManyRequests 
            or HttpStatusCode.RequestTimeout 
            or HttpStatusCode.ServiceUnavailable 
            or HttpStatusCode.GatewayTimeout 
            or HttpStatusCode.InternalServerError;
    }

    /// <summary>
    /// Each progress tick is logged and then forwarded, so subscribers see the uploader as sender
    /// rather than the upload service.
    /// </summary>
    private void OnUploadProgressChanged(object? sender, ProgressChangedEvent e)
    {
        logger.Log($"PackageUpload | Upload in progress");
        UploadProgressChanged?.Invoke(this, e);
    }

    private void OnUploadCompleted(object? sender, ProgressChangedEvent e)
    {
        logger.Log($"PackageUpload | Upload completed");
        UploadCompleted?.Invoke(this, e);
    }

    private void OnUploadCancelled(object? sender, ProgressChangedEvent e)
    {
        logger.Log($"PackageUpload | Upload cancelled");
        UploadCancelled?.Invoke(this, e);
    }

    /// <summary>
    /// Builds the notice from the local file name and the bucket-qualified remote path, e.g.
    /// site.zip and designer-data/unprocessed_files/site.zip. A response without a token can't be
    /// polled, so it counts as failure; with a token, the result is whatever polling returns.
    /// </summary>
    private async Task<bool> NotifyServerAfterUpload(string packagePath, string remoteFilename, CancellationToken cancellationToken)
    {
        try
        {
            string fileName = Path.GetFileName(packagePath);
            string filePath = $"{DefaultBucket}/{remoteFilename}";

            var notificationResponse = await NotifyUploadComplete(fileName, filePath, cancellationToken);
            if (notificationResponse != null && !string.IsNullOrWhiteSpace(notificationResponse.Token))
            {
                logger.Log($"PackageUpload | Upload notification sent successfully. Token: {notificationResponse.Token}");
                logger.Log($"PackageUpload | Status: {notificationResponse.Status}, Message: {notificationResponse.Message}");
                return await PollServerProcessingStatus(notificationResponse.Token, cancellationToken);
            }
            else
            {
                logger.Log($"PackageUpload | Failed to notify the server after package upload");
                return false;
            }
        }
        catch (Exception ex)
        {
            logger.Log($"PackageUpload | Failed to notify the server after package upload: {ex.Message}");
            return false;
        }
    }

    private async Task<bool> PollServerProcessingStatus(string token, CancellationToken cancellationToken)
    {
        bool pollResult = await PollUploadStatus(token, cancellationToken);
        logger.Log($"PackageUpload | File processing completed status {pollResult}");
        return pollResult;
    }

    /// <summary>
    /// Posts the notice with the base class request headers to the provider's notification URL and
    /// logs the whole response as JSON. Any exception is logged and becomes null, which the caller
    /// treats as a failed notice.
    /// </summary>
    private async Task<UploadNotificationResponse> NotifyUploadComplete(
        string fileName, 
        string filePath, 
        CancellationToken cancellationToken)
    {
        try
        {
            var onPremUrlProvider = OnPremSupportContainer.GetService<IOnPremUrlProvider>();
            string uploadNotificationUrl = onPremUrlProvider.GetUploadNotificationUrl();
            logger.Log($"PackageUpload | Sending upload notification to: {uploadNotificationUrl}");

            var requestBody = new UploadNotificationRequest
            {
                FileName = fileName,
                FilePath = filePath
            };

            UploadNotificationResponse response = await _restClientProvider.PostAsync<UploadNotificationRequest, UploadNotificationResponse>(
                uploadNotificationUrl, 
                requestBody,
                GetRequestHeaders(),
                cancellationToken);

            logger.Log($"PackageUpload | Notification response: {JsonConvert.SerializeObject(response)}");
            return response;
        }
        catch (Exception ex)
        {
            logger.Log($"PackageUpload | Error sending upload notification. Error: {ex.Message}");
            return null;
        }
    }

    /// <summary>
    /// Gets the status URL for the token and runs the polling loop. Any exception, including a
    /// cancellation thrown by the loop's delay or a status request, is logged and returns false.
    /// </summary>
    private async Task<bool> PollUploadStatus(string token, CancellationToken cancellationToken)
    {
        try
        {
            var onPremUrlProvider = OnPremSupportContainer.GetService<IOnPremUrlProvider>();
            string statusCheckUrl = onPremUrlProvider.GetUploadedFileStatusUrl(token);
            
            logger.Log($"PackageUpload | Starting status polling. URL: {statusCheckUrl}");
            logger.Log($"PackageUpload | Will poll for {PollingTimeoutInSeconds} seconds with {PollingIntervalInSeconds} second intervals");

            return await ExecutePollingLoop(statusCheckUrl, cancellationToken);
        }
        catch (Exception ex)
        {
            logger.Log($"PackageUpload | Error during status polling. Error: {ex.Message}");
            return false;
        }
    }

    /// <summary>
    /// Stops at the first definite answer; a null answer waits 5 seconds and polls again until 60
    /// seconds have passed since the start. The clock is checked only before each poll, so the last
    /// request can begin just under the limit and run past it.
    /// </summary>
    private async Task<bool> ExecutePollingLoop(string statusUrl, CancellationToken cancellationToken)
    {
        DateTime pollingStartTime = DateTime.UtcNow;
        TimeSpan pollingTimeout = TimeSpan.FromSeconds(PollingTimeoutInSeconds);

        while (DateTime.UtcNow - pollingStartTime < pollingTimeout)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                logger.Log($"PackageUpload | Status polling cancelled by user");
                return false;
            }

            var pollResult = await GetUploadStatusInternal(statusUrl, pollingStartTime, cancellationToken);
            if (pollResult.HasValue)
            {
                return pollResult.Value;
            }

            await Task.Delay(TimeSpan.FromSeconds(PollingIntervalInSeconds), cancellationToken);
        }

        logger.Log($"PackageUpload | Status polling timeout after {PollingTimeoutInSeconds} seconds");
        return false;
    }

    /// <summary>
    /// Returns null to mean poll again: a null response, a missing status text, a still-running
    /// status or a failed request all keep the loop going. Only cancellation is rethrown, so it is
    /// not retried like a passing error.
    /// </summary>
    private async Task<bool?> GetUploadStatusInternal(string statusUrl, DateTime pollingStartTime, CancellationToken cancellationToken)
    {
        try
        {
            var elapsedTime = DateTime.UtcNow - pollingStartTime;
            logger.Log($"PackageUpload | Polling status... (Elapsed: {elapsedTime.TotalSeconds:F1}s)");

            UploadStatusResponse statusResponse = await _restClientProvider.GetAsync<UploadStatusResponse>(
                statusUrl,
                GetRequestHeaders(),
                cancellationToken);

            if (statusResponse == null)
            {
                logger.Log($"PackageUpload | Status polling failed with null response");
                return null;
            }

            return ProcessStatusResponse(statusResponse);
        }
        catch (OperationCanceledException)
        {
            logger.Log($"PackageUpload | Status polling cancelled");
            throw;
        }
        catch (Exception ex)
        {
            logger.Log($"PackageUpload | Error during status polling: {ex.Message}");
            return null;
        }
    }

    /// <summary>
    /// Maps the status text to true for success, false for failure and null for anything else. An
    /// unknown status therefore keeps polling until the timeout; "completed successfully" counts as
    /// success because case is ignored.
    /// </summary>
    private bool? ProcessStatusResponse(UploadStatusResponse statusResponse)
    {
        if (statusResponse?.StatusDisplay == null)
        {
            logger.Log($"PackageUpload | Status response has no StatusDisplay field");
            return null;
        }

        logger.Log($"PackageUpload | Processing status: {statusResponse.StatusDisplay}");

        if (IsSuccessStatus(statusResponse.StatusDisplay))
        {
            logger.Log($"PackageUpload | File processing completed successfully at {statusResponse.CreatedAtFormatted}");
            return true;
        }

        if (IsFailureStatus(statusResponse.StatusDisplay))
        {
            logger.Log($"PackageUpload | File processing failed at {statusResponse.CreatedAtFormatted}");
            return false;
        }

        logger.Log($"PackageUpload | File still processing (Status: {statusResponse.StatusDisplay})");
        return null;
    }

    private bool IsSuccessStatus(string status)
    {
        return status.Equals(PollingStatusSuccessMessage, StringComparison.OrdinalIgnoreCase);
    }

    private bool IsFailureStatus(string status)
    {
        return status.Equals(PollingStatusFailedMessage, StringComparison.OrdinalIgnoreCase);
    }
}
