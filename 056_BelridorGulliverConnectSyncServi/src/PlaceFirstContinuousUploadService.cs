/*
 * Runs a given upload action on a repeating timer and again whenever the internet connection comes
 * back.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.ConnectSyncService
{
    [BelridorLogging]
    public class PlaceFirstContinuousUploadService : IPlaceFirstContinuousUploadService
    {
        private static ILogger<PlaceFirstContinuousUploadService> Log => BelridorLogging<PlaceFirstContinuousUploadService>.Log;

        /// <summary>
        /// Continuous upload service triggers the upload action based on the internet status
        /// and at regular interval defined
        /// </summary>
        public void StartUploadWhenScheduledOrOnline(int timerIntervalInSeconds, Action action)
        {
            Log.LogInformation("Subscribed to timed upload at {TimeSubscribed}", DateTime.Now.ToLongTimeString());

            // The interval is given in seconds and converted to milliseconds, so 600 gives 600,000
            // ms, a run every ten minutes; AutoReset repeats it, and a zero or negative value
            // makes the constructor throw.
            var _timer = new System.Timers.Timer(timerIntervalInSeconds * 1000) { AutoReset = true };
            _timer.Elapsed += (sender, args) =>
            {
                Log.LogInformation("10 mins timer elapsed. Start pending files upload.");
                action();
            };
            _timer.Start();

            RemoteServiceUtilities.OnInternetStatusChanged += OnInternetStatusChanged;

            void OnInternetStatusChanged(object? sender, bool isInternetAvailable)
            {
                if (isInternetAvailable)
                {
                    Log.LogInformation("Internet Connection restored. Start pending files upload.");
                    // Stopping and restarting around the action resets the countdown, so the next
                    // timed run comes a full interval after the reconnect run.
                    _timer.Stop();
                    action();
                    _timer.Start();
                }
            }
        }
    }
}
