/*
 * Tracks whether the internet is reachable by sending HTTP HEAD requests to a configured URL list,
 * both on demand through GetInternetStatus and every 15 seconds from a timer started in the static
 * constructor. The result is cached in IsconnectedToInternet, and OnInternetStatusChanged fires,
 * with a null sender, only when that cached value flips. The first URL is tried alone; the rest
 * are tried in parallel only if it fails, and the first success among them cancels the others.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Configuration;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework
{
    [BelridorLogging]
    public static class RemoteServiceUtilities
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        private const string internetConnectivityURLListKey = "InternetConnectivityURLList";
        /// <summary>
        /// Read once at type initialization under the InternetConnectivityURLList key; an empty
        /// list makes every check report false.
        /// </summary>
        private static readonly IEnumerable<string> URLListToVerifyInternetStatus = BelridorServiceConnectionUrlProvider.GetConnectionStringList(internetConnectivityURLListKey);
        /// <summary>
        /// Milliseconds, as System.Timers.Timer expects, so 15000 means a check every 15 seconds.
        /// </summary>
        private const int RefreshInternetConnectivityInterval = 15000;
        private const int INTERNET_CHECK_TIMEOUT_SECONDS = 5;
        static Func<bool> GetInternetStatusFunc = GetInternetStatusInternal;
        private static readonly object internetStatusLock = new object();

        public static event EventHandler<bool>? OnInternetStatusChanged;

        public readonly static string ServiceAuthenticationToken = "00000000-0000-0000-0000-000000000000";

        static RemoteServiceUtilities()
        {
            // Elapsed runs on a thread-pool thread, so checks and the change event can run off the
            // UI thread and overlap with on-demand calls.
            var refreshInternetConnectivityTimer = new System.Timers.Timer(RefreshInternetConnectivityInterval);
            refreshInternetConnectivityTimer.Elapsed += new ElapsedEventHandler(RefreshInternetConnectivityTimer_Elapsed);
            refreshInternetConnectivityTimer.Start();
        }

        public static bool GetInternetStatus()
        {
            return GetInternetStatusFunc();
        }

        public static bool IsconnectedToInternet { get; private set; }

        public static void NotifyClient(bool isAvailable)
        {
            OnInternetStatusChanged?.Invoke(null, isAvailable);
        }

        private static bool GetInternetStatusInternal()
        {
            // Test mode reports connected without any network call and without raising the change
            // event.
            if (CoreInfrastructureUtilities.IsInTestMode)
            {
                IsconnectedToInternet = true;
                return true;
            }

            var internetConnectivityURLListCount = URLListToVerifyInternetStatus.Count();
            // Because || short-circuits, the parallel check runs only when the first URL fails;
            // with three URLs and the first reachable, one request is sent.
            bool isInternetAvailable = internetConnectivityURLListCount switch
            {
                0 => false,
                1 => IsUrlAccessible(URLListToVerifyInternetStatus.First()),
                _ => IsUrlAccessible(URLListToVerifyInternetStatus.First()) || IsAnyUrlAccessible(URLListToVerifyInternetStatus.Skip(1))
            };

            // IsconnectedToInternet starts as false, so a first successful check raises the event
            // with true, while a first failing check raises nothing.
            bool statusChanged = false;
            lock (internetStatusLock)
            {
                if (IsconnectedToInternet != isInternetAvailable)
                {
                    IsconnectedToInternet = isInternetAvailable;
                    statusChanged = true;
                }
            }
            if (statusChanged)
            {
                NotifyClient(isInternetAvailable);
            }

            return isInternetAvailable;
        }

        private static void RefreshInternetConnectivityTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            GetInternetStatus();
        }

        private static bool IsUrlAccessible(string url, CancellationToken cancellationToken = default)
        {
            try
            {
                var httpClientHandler = new HttpClientHandler();

                // A configured proxy address must be an absolute URI; otherwise new Uri throws,
                // and the catch below turns that into false.
                if (!string.IsNullOrWhiteSpace(GulliverConfiguration.Instance.ProxyServerAddress))
                {
                    httpClientHandler.UseProxy = true;
                    httpClientHandler.Proxy = new System.Net.WebProxy
                    {
                        Address = new Uri(GulliverConfiguration.Instance.ProxyServerAddress),
                    };
                }

                using var httpClient = new HttpClient(httpClientHandler);
                httpClient.Timeout = TimeSpan.FromSeconds(INTERNET_CHECK_TIMEOUT_SECONDS);

                using var request = new HttpRequestMessage(HttpMethod.Head, url);

                // Any 2xx status counts as reachable; timeouts, DNS failures and cancellation all
                // land in the catch and give false.
                using var response = httpClient.Send(request, cancellationToken);

                return response.IsSuccessStatusCode;
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "InternetGetConnectedState output of {Url}", url);
                return false;
            }
        }

        private static bool IsAnyUrlAccessible(IEnumerable<string> urls)
        {
            bool foundAccessibleUrl = false;
            try
            {
                using (var cancellationTokenSource = new CancellationTokenSource())
                {
                    var parallelOptions = new ParallelOptions
                    {
                        CancellationToken = cancellationTokenSource.Token
                    };

                    Parallel.ForEach(urls, parallelOptions, (url) =>
                    {
                        if (IsUrlAccessible(url, cancellationTokenSource.Token))
                        {
                            // The first success sets the flag and cancels the token, which stops
                            // Parallel.ForEach from starting more URLs and aborts requests in
                            // flight; IsUrlAccessible logs those aborted requests as errors.
                            foundAccessibleUrl = true;
                            cancellationTokenSource.Cancel();
                        }
                    });
                }
            }
            catch (OperationCanceledException)
            {
                //Expected when any URL is accessible
            }
            return foundAccessibleUrl;
        }
    }
}
