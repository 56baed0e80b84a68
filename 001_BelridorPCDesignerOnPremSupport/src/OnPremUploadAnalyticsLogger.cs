/*
 * Sends one analytics event per upload to the server, recording the rounded duration, current
 * internet availability and success or failure as string properties. Any exception while building
 * or sending the event is caught and logged as a warning, so an analytics failure never reaches
 * the upload caller.
 */
using Microsoft.Extensions.Logging;

namespace Belridor.PCDesigner.OnPremSupport
{
    using Belridor.Gulliver.CoreInfrastructure.Logging;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;

    [BelridorLogging]
    public static partial class OnPremUploadAnalyticsLogger
    {
        /// <summary>
        /// These event and property names are the keys the analytics event is recorded under, so
        /// renaming one changes the data that is sent.
        /// </summary>
        private const string UploadToServerEventName = "Server Mode | Upload To Server";
        private const string UploadTimeTakenSecondsPropertyName = "Upload Time Taken Seconds";
        private const string InternetAvailablePropertyName = "Internet Available";
        private const string UploadStatusPropertyName = "Upload Status";

        private class LogT { }
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;

        public static void LogUploadToServer(TimeSpan uploadDuration, bool uploadSucceeded)
        {
            try
            {
                // Internet availability is read when this method runs, not when the upload itself
                // happened.
                var properties = GetUploadToServerProperties(
                    GetTimeTakenInSeconds(uploadDuration),
                    RemoteServiceUtilities.IsconnectedToInternet,
                    uploadSucceeded);
                
                DaldeVoUtilities.LogAppCenterEvent(UploadToServerEventName, properties);
            }
            catch (Exception ex)
            {
                Log.LogWarning(ex, "Exception occurred while logging {EventName} event", UploadToServerEventName);
            }
        }

        private static long GetTimeTakenInSeconds(TimeSpan uploadDuration)
        {
            // Rounds half away from zero: 2.5 s gives 3, 2.4 s gives 2, and -2.5 s gives -3.
            return (long)Math.Round(uploadDuration.TotalSeconds, MidpointRounding.AwayFromZero);
        }

        private static Dictionary<string, string> GetUploadToServerProperties(
            long timeTakenSeconds,
            bool isInternetAvailable,
            bool uploadSucceeded)
        {
            // Every value is a string; the internet flag appears as "True" or "False" from
            // bool.ToString, while status uses "Success" or "Failed".
            return new Dictionary<string, string>
            {
                [UploadTimeTakenSecondsPropertyName] = timeTakenSeconds.ToString(),
                [InternetAvailablePropertyName] = isInternetAvailable.ToString(),
                [UploadStatusPropertyName] = uploadSucceeded ? "Success" : "Failed"
            };
        }
    }
}
