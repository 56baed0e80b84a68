/*
 * Builds on-premises server endpoint URLs by appending fixed API paths to a base URL read from
 * global preferences, and requests pre-signed upload URLs from that server. Every URL getter goes
 * through BuildUrlWithEndpointPath, which throws when no base URL is configured, so callers must
 * expect InvalidOperationException until the preference is set. GetURLForPackageUpload resolves a
 * place API service from the OnPremSupport container, posts bucket, filename and expiry, and
 * returns upload_url; most failures become null, but an unauthorized response is rethrown.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.NonProductSpecificGlobalPreferences;
using Belridor.Gulliver.TelsaTra;
using Newtonsoft.Json;
using System.Net;

namespace Belridor.PCDesigner.OnPremSupport.UrlProvider
{
    /// <summary>
    /// The preference manager is read on every call, so a changed base URL or API key takes effect
    /// without recreating the provider.
    /// </summary>
    public class OnPremUrlProvider(INonProductSpecificGlobalPreferenceManager nonProductSpecificGlobalPreferenceManager) : IOnPremUrlProvider
    {
        private const string ApiEndpointPathForUpload = "/api/core/api/designer/generate/upload/url";
        private const string ApiEndpointPathForNotification = "/api/core/api/designer/notify/upload";
        /// <summary>
        /// Ends with a slash because the status token is appended directly after it.
        /// </summary>
        private const string ApiEndpointPathForUploadedFileStatus = "/api/core/api/designer/upload/data/status/";
        private const string ApiEndpointPathForFetchingPlaces = "/api/core/place-ui/v1/place";
        /// <summary>
        /// The {0} slot in this and the systems template is filled with the place XID before the
        /// base URL is prefixed.
        /// </summary>
        private const string ApiEndpointPathForFetchingCurrentPlace = "/api/core/v1/design/place/{0}";  
        private const string ApiEndpointPathForFetchingSystemsForPlace = "/api/core/api/v3/place/{0}/system";
        private const string ApiEndpointPathForProcProvisioning = "/api/processor/provisioning-device";
        private const string ApiEndpointPathForStorageUrl = "/api/storage";
        private const string ApiEndpointPathForHealthCheck = "/api/core/api/health/";
        private const string ApiEndpointPathForDelete = "/api/core/api/server-data";
        private const string ApiEndpointPathForServerDiagnostics = "/api/core/api/diagnostics/readiness";

        public string GetOnPremSupportUrl()
        {
            return BuildUrlWithEndpointPath(ApiEndpointPathForUpload, "Upload URL");
        }

        public string GetUploadedFileStatusUrl(string token)
        {
            // Rejects null, empty and whitespace-only tokens before preferences are read; a valid
            // token is concatenated exactly as given.
            if (string.IsNullOrWhiteSpace(token))
            {
                throw new ArgumentException("Token cannot be null or empty", nameof(token));
            }

            return BuildUrlWithEndpointPath(ApiEndpointPathForUploadedFileStatus + token, "Uploaded file status URL");
        }

        public string GetUploadNotificationUrl()
        {
            return BuildUrlWithEndpointPath(ApiEndpointPathForNotification, "Notification URL");
        }

        public string GetUrlForPlace()
        {
            return BuildUrlWithEndpointPath(ApiEndpointPathForFetchingPlaces, "Fetch places URL");
        }

        public string GetUrlForCurrentPlace(string placeXid)
        {
            // placeXid is not checked here, and a missing base URL is reported with the same
            // "Fetch places URL" description as GetUrlForPlace.
            return BuildUrlWithEndpointPath(UtilityFuntions.Format(ApiEndpointPathForFetchingCurrentPlace, placeXid), "Fetch places URL");
        }

        public string GetUrlForSystemsForPlace(string placeXid)
        {
            return BuildUrlWithEndpointPath(UtilityFuntions.Format(ApiEndpointPathForFetchingSystemsForPlace, placeXid), "Fetch systems for place URL");
        }
        public string GetUrlForDelete()
        {
            return BuildUrlWithEndpointPath(ApiEndpointPathForDelete, "Delete URL");
        }

        public string GetServerDiagnosticsUrl()
        {
            return BuildUrlWithEndpointPath(ApiEndpointPathForServerDiagnostics, "Server Diagnostics URL");
        }

        /// <summary>
        /// Argument checks run before the try block, so a blank apiUrl or filename, or a null
        /// logger, throws to the caller instead of producing null; defaultBucket is passed on
        /// unchecked.
        /// </summary>
        public async Task<string?> GetURLForPackageUpload(string apiUrl, string filename, string defaultBucket,int uploadURLValidityTimeInSec, IOnPremSupportLogger logger, CancellationToken cancellationToken)
        {
            if (string.IsNullOrWhiteSpace(apiUrl))
            {
                throw new ArgumentException("API URL cannot be null or empty", nameof(apiUrl));
            }

            if (string.IsNullOrWhiteSpace(filename))
            {
                throw new ArgumentException("Filename cannot be null or empty", nameof(filename));
            }

            ArgumentNullException.ThrowIfNull(logger);

            // Resolved outside the try block, so an exception from resolution propagates rather
            // than being turned into null.
            var placeApiService = OnPremSupportContainer.GetService<IOnPremPlaceApiService>();
            
            try
            {
                logger.Log.Invoke($"PackageUpload | Requesting pre-signed URL from OnPremServer: {apiUrl}");
                var requestBody = new PreSignedUrlRequest
                {
                    bucket = defaultBucket,
                    filename = filename,
                    expires_in = uploadURLValidityTimeInSec
                };

                logger.Log.Invoke($"PackageUpload | POST request body: {JsonConvert.SerializeObject(requestBody)}");
                var response = await placeApiService.PostPresignedUrlRequestAsync(apiUrl, requestBody, cancellationToken);

                // A null response and a blank upload_url both yield null, each with its own log
                // line so the two causes can be told apart.
                if (response == null)
                {
                    logger.Log.Invoke("PackageUpload | OnPremServer URL response was null");
                    return null;
                }

                logger.Log.Invoke($"PackageUpload | OnPremServer URL response: {JsonConvert.SerializeObject(response)}");

                var preSignedUrl = response.upload_url;

                if (string.IsNullOrWhiteSpace(preSignedUrl))
                {
                    logger.Log.Invoke("PackageUpload | No pre-signed URL found in OnPremServer URL response");
                    return null;
                }

                return preSignedUrl;
            }
            catch (ServiceRequestFailureException serviceEx) when (serviceEx.StatusCode == HttpStatusCode.Unauthorized)
            {
                // Unauthorized is the only failure rethrown; the when filter sends every other
                // status code to the general handler below.
                logger.Log.Invoke("PackageUpload | Unauthorized access while fetching per-signed URL. Check API key.");
                throw;
            }
            catch (Exception ex)
            {
                // Any other exception, including an OperationCanceledException from the
                // cancellation token, is logged by message and turned into null.
                logger.Log.Invoke($"PackageUpload | Error getting pre-signed URL from OnPremServer. Error: {ex.Message}");
                return null;
            }
        }

        private string BuildUrlWithEndpointPath(string endpointPath, string urlDescription)
        {
            // A missing preference, or one whose ToString gives null, becomes an empty string and
            // then fails the whitespace check below.
            string onPremUrl = nonProductSpecificGlobalPreferenceManager.GetPreferenceValue(NonProductSpecificGlobalPreferenceType.ServerModeServerUrl)?.ToString()
                   ?? string.Empty;

            if (string.IsNullOrWhiteSpace(onPremUrl))
                throw new InvalidOperationException($"{urlDescription} configuration is empty or null.");

            // Every path starts with a slash, so all trailing slashes are trimmed from the base
            // first; a base ending in "//" still yields a single slash before "/api/storage".
            return onPremUrl.TrimEnd('/') + endpointPath;
        }

        public string GetOnPremProcUrl()
        {
            return BuildUrlWithEndpointPath(ApiEndpointPathForProcProvisioning, "Proc Provisioning URL");
        }

        public string GetOnPremStorageUrl()
        {
            return BuildUrlWithEndpointPath(ApiEndpointPathForStorageUrl, "Storage URL");
        }

        public string GetHealthCheckUrl()
        {
            return BuildUrlWithEndpointPath(ApiEndpointPathForHealthCheck, "Health Check URL");
        }

        public string GetApiKey()
        {
             // Unlike the URL getters, a missing API key gives an empty string rather than an
             // exception.
             return nonProductSpecificGlobalPreferenceManager.GetPreferenceValue(NonProductSpecificGlobalPreferenceType.ServerModeApiKey)?.ToString()
                   ?? string.Empty;
        }

    }
}
