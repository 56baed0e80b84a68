using System.Collections.Generic;
using System.Threading.Tasks;
using Belridor.AppMonitorServices.DataObjects;

namespace Belridor.AppMonitorServices.Cache;

/// <summary>
/// Provides interface for caching of analytic events before sending them to Belridor analytic service
/// </summary>
public interface IBelridorAnalyticsCacheService
{
    /// <summary>
    /// Initialize cache service
    /// </summary>
    void Init();

    /// <summary>
    /// Caches analytic event data
    /// </summary>
    /// <param name="analyticEventData">Analytic event</param>
    /// <returns>An awaitable <see cref="Task"/></returns>
    Task CacheEventAsync(AnalyticEventData analyticEventData);

    /// <summary>
    /// Removes cached event
    /// </summary>
    /// <param name="cachedAnalyticEvent">Analytic event to be removed</param>
    /// <returns>An awaitable <see cref="Task"/></returns>
    Task RemoveEventAsync(CachedAnalyticEvent cachedAnalyticEvent);

    /// <summary>
    /// Gets all cached analytic events
    /// </summary>
    /// <returns>An awaitable <see cref="Task"/></returns>
    Task<IEnumerable<CachedAnalyticEvent>> GetAllCachedEventsAsync();
}
