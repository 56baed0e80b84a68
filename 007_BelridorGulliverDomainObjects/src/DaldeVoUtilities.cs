/*
 * Sends analytics events and crash reports through DaldeVoContainer, adding
 * project, user and product properties to events. Until analytics is initialized, events, crashes
 * and non-critical crashes are held in static caches. The caches are flushed only when
 * LogCachedAppCenterEvent, ReportCachedCrashes and ReportCachedNonCriticalCrashes are called. All
 * three caches are plain static collections used without locking.
 */
using Belridor.AppMonitorServices;
using Belridor.AppMonitorServices.Utilities;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Microsoft.Extensions.Logging;
using UserInfo = Belridor.AppMonitorServices.UserInfo;

namespace Belridor.Gulliver.DomainObjects;

[Belridor.Gulliver.CoreInfrastructure.Logging.BelridorLogging]
public static class DaldeVoUtilities
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }
    /// <summary>
    /// Keyed by event name, so a later unsent event with the same name replaces the earlier one's
    /// properties.
    /// </summary>
    private static Dictionary<string, IDictionary<string, string>> cachedAppCenterEventsToBeLogged;
    /// <summary>
    /// Both crash lists stay null until the first crash is cached.
    /// </summary>
    private static List<Exception> cachedCrashesToBeLogged;
    private static List<Exception> cachedNonCriticalCrashesToBeLogged;

    public static void LogAppCenterEvent(string eventName)
    {
        LogAppCenterEvent(eventName, null);
    }

    public static void LogAppCenterEvent(string eventName, IDictionary<string, string> properties)
    {
        try
        {
            // Properties are added before the initialization check, so cached events keep them.
            // When the cache is flushed they are added again to the same dictionary, which
            // overwrites those keys with the values current at that moment.
            properties = PopulateStandardEventProperties(properties);

            if (DaldeVoContainer.IsBelridorAnalyticsInitialized)
            {
                DaldeVoContainer.GetBelridorAnalytics()?.LogEventAsync(eventName, properties);
            }
            else
            {
                CacheAppCenterEvent(eventName, properties);
            }
        }
        catch (Exception ex)
        {
            // Any failure is logged and swallowed, so logging an event never throws to the caller.
            Log.LogError(ex, "Exception occurred while logging the {EventName} event", eventName);
        }
    }

    public static void LogChannelActivityEvent(string eventName, IDictionary<string, string> fullProperties)
    {
        // Channel activity is never cached. If no analytics instance is available, the
        // null-conditional call drops the event.
        fullProperties = PopulateStandardEventProperties(fullProperties);

        try
        {
            DaldeVoContainer.GetBelridorAnalytics()?.LogChannelActivityAsync(eventName, GetUserInfo(UserManager.Instance.GetCurrentUser()), fullProperties);
        }
        catch (Exception ex)
        {
            Log.LogError(ex, "Exception occurred while logging the {EventName} channel activity event", eventName);
        }
    }

    public static UserInfo GetUserInfo(Belridor.Gulliver.Infrastructure.myBelridorService.User user)
    {
        return new UserInfo
        {
            Username = user.Username,
            AccountNumber = user.AccountNumber,
            Channels = user.Channels
        };
    }

    public static void LogCachedAppCenterEvent()
    {
        // The null-conditional makes a cache that was never created count as empty. Each entry is
        // sent through LogAppCenterEvent and then removed by its key.
        while (cachedAppCenterEventsToBeLogged?.Count > 0)
        {
            var project = cachedAppCenterEventsToBeLogged.First();
            LogAppCenterEvent(project.Key, project.Value);
            cachedAppCenterEventsToBeLogged.Remove(project.Key);
        }
    }

    private static void CacheAppCenterEvent(string eventName, IDictionary<string, string> properties)
    {
        cachedAppCenterEventsToBeLogged ??= new Dictionary<string, IDictionary<string, string>>();
        cachedAppCenterEventsToBeLogged[eventName] = properties;
    }

    private static IDictionary<string, string> PopulateStandardEventProperties(IDictionary<string, string> properties)
    {
        // A null argument becomes a new dictionary. Otherwise the caller's own dictionary is
        // filled in place.
        properties ??= new Dictionary<string, string>();

        try
        {
            // Place details come from the cached project with id 1.
            if (Cache.GetCache().Get(ObjectType.Project, 1) is Project project && project.PlaceIntegrationDetails is not null)
            {
                if (project.PlaceIntegrationDetails.PlaceId.HasValue)
                {
                    properties["Place ID"] = project.PlaceIntegrationDetails.PlaceId.Value.ToString();
                }
                if (project.PlaceIntegrationDetails.ArtifactId.HasValue)
                {
                    properties["Artifact ID"] = project.PlaceIntegrationDetails.ArtifactId.Value.ToString();
                }
            }

            if (UserManager.Instance.GetCurrentUser() != null)
            {
                properties["User Reference ID"] = UserManager.Instance.GetCurrentUser().UserReferenceId;
                properties["Email Host"] = UserManager.Instance.GetCurrentUser().EmailHost;
            }

            // If anything above throws, the error is logged and the partly filled dictionary is
            // still returned.
            properties["Project Type"] = GulliverConfiguration.Instance.ProductType.GetName();
        }
        catch (Exception ex)
        {
            Log.LogError(ex, "Exception occurred while adding required properties to app center logging event");
        }

        return properties;
    }

    public static void ReportCrash(Exception ex)
    {
        if (DaldeVoContainer.IsBelridorAnalyticsInitialized)
        {
            // Crash properties use key names without spaces, unlike the keys used for events.
            var properties = new Dictionary<string, string>
            {
                { "ProductType", GulliverConfiguration.Instance.ProductType.GetName() },
            };

            if (UserManager.Instance.GetCurrentUser() != null)
            {
                properties.Add("UserReferenceId", UserManager.Instance.GetCurrentUser().UserReferenceId);
                properties.Add("EmailHost", UserManager.Instance.GetCurrentUser().EmailHost);
            }

            // The library class has the same name as this class, so it is fully qualified to stop
            // the call resolving to this class.
            Belridor.AppMonitorServices.Utilities.DaldeVoUtilities.ReportCrashAsync(ex, properties);
        }
        else
        {
            CacheCrash(ex);
        }
    }

    public static void ReportNonCriticalCrashAsWarning(Exception ex)
    {
        if (DaldeVoContainer.IsBelridorAnalyticsInitialized)
        {
            Belridor.AppMonitorServices.Utilities.DaldeVoUtilities.ReportNonCriticalCrashAsWarning(ex);
        }
        else
        {
            CacheNonCriticalCrash(ex);
        }
    }

    public static void ReportCachedCrashes()
    {
        if (cachedCrashesToBeLogged != null)
        {
            foreach (var crash in cachedCrashesToBeLogged)
            {
                // Each cached crash goes back through ReportCrash, so its user properties are
                // taken at flush time, not at crash time.
                ReportCrash(crash);
            }

            // The list is cleared only after every entry has been sent, and is kept for later
            // caching.
            cachedCrashesToBeLogged.Clear();
        }
    }

    public static void ReportCachedNonCriticalCrashes()
    {
        if (cachedNonCriticalCrashesToBeLogged != null)
        {
            foreach (var crash in cachedNonCriticalCrashesToBeLogged)
            {
                ReportNonCriticalCrashAsWarning(crash);
            }
            // Cleared after sending, as with the critical crash list.
            cachedNonCriticalCrashesToBeLogged.Clear();
        }
    }

    private static void CacheCrash(Exception exception)
    {
        cachedCrashesToBeLogged ??= new List<Exception>();
        cachedCrashesToBeLogged.Add(exception);
    }

    private static void CacheNonCriticalCrash(Exception ex)
    {
        cachedNonCriticalCrashesToBeLogged ??= new List<Exception>();
        cachedNonCriticalCrashesToBeLogged.Add(ex);
    }
}
