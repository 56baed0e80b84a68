/*
 * Gates usage events on two flags: anonymous usage enabled by the caller, or membership in an
 * eligible channel. It then sends each event to the analytics service through the container.
 * Events that fail to send go to the cache service. A background poller, started only by the first
 * running instance, later resends the cached events in order and removes each one after it is
 * delivered. Channel eligibility is remembered per user, so SetEnableAsync or a channel-activity
 * call updates the shared flags that later events read.
 */
using Belridor.AnalyticsReporting;
using Belridor.AppMonitorServices.Cache;
using Belridor.AppMonitorServices.DataObjects;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.Infrastructure.Utilities;
using Microsoft.Extensions.Logging;
using Sentry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Environment = System.Environment;

namespace Belridor.AppMonitorServices
{
    [BelridorLogging]
    public class BelridorAnalytics : IBelridorAnalytics
    {
        /// <summary>
        /// A user qualifies for channel-activity logging if any of their channels appears in this
        /// list.
        /// </summary>
        private static readonly List<string> ACTIVITY_COLLECTION_ENABLED_CHANNELS = new() { "LPro" };

        /// <summary>
        /// Set only through SetEnableAsync. While it is false, LogEventAsync drops every event.
        /// </summary>
        private bool logAnonymousUsage = false;
        private bool logChannelActivity = false;
        /// <summary>
        /// Username plus AccountNumber of the user whose channels were last evaluated. It is used
        /// to skip re-evaluation for the same user.
        /// </summary>
        private string lastUserRef = string.Empty;
        private readonly IBelridorAnalyticsCacheService cacheService;
        private readonly AsyncRequestPoller asyncRequestPoller;
        /// <summary>
        /// 100 * 3000 = 300000, handed to the poller as its repeat interval.
        /// </summary>
        private const int RefreshTimeIntervalForRequest = 100 * 3000;

        private static ILogger<BelridorAnalytics> Log
        {
            get => BelridorLogging<BelridorAnalytics>.Log;
        }

        public BelridorAnalytics(IBelridorAnalyticsCacheService cacheService)
        {
            this.cacheService = cacheService;
            asyncRequestPoller = new AsyncRequestPoller(RefreshTimeIntervalForRequest);
        }

        /// <summary>
        /// Recomputes only when the concatenated reference changes. For example, Username "a" and
        /// AccountNumber "12" give "a12"; with Channels ["LPro","X"] the flag becomes true and
        /// stays cached until a different reference arrives. Null channels give false. If both name
        /// parts are null or empty, the reference is "", which equals the initial value, so the
        /// flag keeps its previous value.
        /// </summary>
        private bool CheckUserChannelsForDataCollection(UserInfo userInfo)
        {
            var userRef = userInfo.Username + userInfo.AccountNumber;
            if (!string.Equals(lastUserRef, userRef))
            {
                logChannelActivity = false;
                lastUserRef = userRef;
                logChannelActivity = userInfo.Channels != null
                                     && userInfo.Channels.Intersect(ACTIVITY_COLLECTION_ENABLED_CHANNELS).Any();
            }

            return logChannelActivity;
        }

        /// <summary>
        /// SendEventAsync already caches a failed send. This handler logs anything still escaping
        /// it and hands the event to the cache.
        /// </summary>
        private async Task LogData(string eventName, IDictionary<string, string> properties = null)
        {
            var analyticEvent = CreateAnalyticEventData(eventName, properties);

            try
            {
                await SendEventAsync(analyticEvent);
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Failed to send event to analyics service due to exception");
                await cacheService.CacheEventAsync(analyticEvent);
            }
        }

        /// <summary>
        /// The timestamp is UTC in ISO 8601 to the second. The user reference is null when there is
        /// no current user.
        /// </summary>
        private AnalyticEventData CreateAnalyticEventData(string eventName, IDictionary<string, string> properties = null)
        {
            var analyticEvent = new AnalyticEventData
            {
                AppNamespace = "Belridor.PCDesigner",
                OsName = Environment.OSVersion.ToString(),
                ApplicationVersion = GulliverCoreConfiguration.Instance.GetApplicationAssemblyVersion(),
                IsOnline = RemoteServiceUtilities.IsconnectedToInternet,
                UserReferenceId = UserManager.Instance.GetActualCurrentUser()?.UserReferenceId,
                Timestamp = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ"),
                EventName = eventName,
                Properties = properties
            };

            return analyticEvent;
        }

        /// <summary>
        /// Refreshes the internet status first, and does nothing offline. Each event is sent with
        /// cache false, so a failed send throws instead of re-caching, ends the loop, and returns
        /// false. Events already sent have been removed, and the rest wait for the next poll.
        /// Removal comes after the send, so an event is removed only once its send has finished.
        /// </summary>
        private async Task<bool> SendCachedEventsAsync(CancellationToken cancellationToken)
        {
            var success = false;
            RemoteServiceUtilities.GetInternetStatus();

            if (RemoteServiceUtilities.IsconnectedToInternet)
            {
                try
                {
                    var cachedEvents = await cacheService.GetAllCachedEventsAsync();
                
                    foreach (var cachedEvent in cachedEvents)
                    {
                        await SendEventAsync(cachedEvent.AnalyticEvent, cache: false);
                        await cacheService.RemoveEventAsync(cachedEvent);
                    }

                    success = true;
                }

                catch (Exception ex)
                {
                    Log.LogError(ex);
                }
            }

            return success;
        }

        /// <summary>
        /// With cache true, any failure, including a null service from an uninitialized container,
        /// stores the event instead of throwing. With cache false, the failure is rethrown to the
        /// caller.
        /// </summary>
        private async Task SendEventAsync(AnalyticEventData analyticEventData, bool cache = true)
        {
            var analyticsService = DaldeVoContainer.GetBelridorAnalyticsService();

            try
            {
                await analyticsService.SendEvent(analyticEventData);
            }
            catch (Exception)
            {
                if (cache)
                {
                    await cacheService.CacheEventAsync(analyticEventData);
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Only the first application instance initializes the cache and starts polling, so a
        /// single process resends cached events.
        /// </summary>
        public void Init(string configFilePath, EventHandler<Exception> exceptionHandler)
        {
            if (CommunicationUtilities.IsFirstInstanceOfApplication)
            {
                cacheService.Init();
                var cancellationToken = new CancellationTokenSource();
                asyncRequestPoller.RepeatedBackgroundRequest(SendCachedEventsAsync, cancellationToken.Token);
            }
        }

        /// <summary>
        /// Fire-and-forget: the send runs on the thread pool, and the caller never observes its
        /// outcome.
        /// </summary>
        public void LogEventAsync(string eventName, IDictionary<string, string> properties = null)
        {
            if (!logAnonymousUsage) return;

            Task.Run(() => LogData(eventName, properties));
        }

        /// <summary>
        /// Either condition is enough. The channel check runs first, so it updates the cached user
        /// reference even when anonymous usage is already on.
        /// </summary>
        public async Task LogChannelActivityAsync(string eventName, UserInfo userInfo,
            IDictionary<string, string> fullProperties = null)
        {
            if (CheckUserChannelsForDataCollection(userInfo) || logAnonymousUsage)
            {
                await LogData(eventName, fullProperties);
            }
        }

        /// <summary>
        /// Besides setting the flag, this evaluates the user's channels at once, so later
        /// channel-activity calls for the same user reuse the cached result.
        /// </summary>
        public void SetEnableAsync(bool enabled, UserInfo userInfo)
        {
            logAnonymousUsage = enabled;
            CheckUserChannelsForDataCollection(userInfo);
        }
    }
}
