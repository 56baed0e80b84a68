/*
 * Supplies the server's endpoint URLs and API key as plain strings; only the package upload URL is
 * fetched asynchronously, with logging and cancellation.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.PCDesigner.OnPremSupport.UrlProvider
{
    public interface IOnPremUrlProvider
    {
        string GetOnPremSupportUrl();

        string GetUploadNotificationUrl();

        string GetUploadedFileStatusUrl(string token);

        string GetOnPremProcUrl();

        string GetOnPremStorageUrl();

        /// <summary>
        /// Takes the API URL, file name, default bucket and a validity time in seconds, for example
        /// 3600 for one hour.
        /// </summary>
        Task<string> GetURLForPackageUpload(
            string apiUrl,
            string filename,
            string defaultBucket,
            int uploadURLValidityTimeInSec,
            IOnPremSupportLogger logger,
            CancellationToken cancellationToken);

        string GetUrlForPlace();

        string GetUrlForCurrentPlace(string placeXid);

        string GetUrlForSystemsForPlace(string placeXid);

        string GetHealthCheckUrl();

        string GetServerDiagnosticsUrl();

        string GetUrlForDelete();

        string GetApiKey();
    }
}
