/*
 * Keeps analytic events in a local SQLite file so they can be listed and removed later. Init must
 * run first: it copies an embedded empty database into the folder when no file exists yet, opens
 * access to it, and registers the JSON type handler so the AnalyticEvent property is stored in one
 * text column. Each other method catches and logs its own failures, so database errors never reach
 * the caller.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Dapper;
using Belridor.AppMonitorServices.DataObjects;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.PCDesigner.DatabaseAccessServices;
using Microsoft.Extensions.Logging;

namespace Belridor.AppMonitorServices.Cache;

/// <summary>
/// Provides implementation for caching/removing/updating of uploaded analytics events
/// </summary>
[BelridorLogging]
public class BelridorAnalyticsCacheService : IBelridorAnalyticsCacheService
{
    /// <summary>
    /// Null until Init runs, and every other method calls through it.
    /// </summary>
    private IDbAccessService dbAccessService;
    /// <summary>
    /// The {0} is filled with DbName to form the manifest resource name of the template database.
    /// </summary>
    private const string DbResourceName = "Belridor.AppMonitorServices.BelridorAnalytics.AnalyticsCache.DB.{0}";
    private const string DbName = "AnalyticEventsCache.sqlite";
    private readonly string cacheDbPath;
    
    public BelridorAnalyticsCacheService(string dbFolderPath)
    {
        cacheDbPath = Path.Combine(dbFolderPath, DbName);
    }
    
    /// <inheritdoc/>
    public void Init()
    {
        CreateCacheFile();

        dbAccessService = DaldeVoContainer.GetDbAccessService(cacheDbPath);

        // Add type handler to support complex type
        SqlMapper.AddTypeHandler(new AnalyticEventDataTypeHandler());
    }
    
    /// <inheritdoc/>
    public async Task CacheEventAsync(AnalyticEventData analyticEventData)
    {
        try
        {
            var query = SqlQueryGenerator.PrepareInsertQuery(typeof(CachedAnalyticEvent));
            // Only AnalyticEvent is set and Id stays null; the handler registered in Init turns
            // the event into JSON for the insert.
            await dbAccessService.ExecuteAsync(query, new CachedAnalyticEvent{ AnalyticEvent = analyticEventData });
        }
        catch (System.Exception ex)
        {
            Log.LogError(ex, "Not able to cache analytic data");
        }
    }
    
    /// <inheritdoc/>
    public async Task RemoveEventAsync(CachedAnalyticEvent cachedAnalyticEvent)
    {
        try
        {
            // Deletes by the Id column, so only an event read back from GetAllCachedEventsAsync
            // carries an Id that matches a row.
            await dbAccessService.DeleteAsync<CachedAnalyticEvent>("Id", cachedAnalyticEvent.Id);
        }
        catch (System.Exception ex)
        {
            Log.LogError(ex, "Not able to remove cached analytic data");
        }
    }

    /// <inheritdoc/>
    public async Task<IEnumerable<CachedAnalyticEvent>> GetAllCachedEventsAsync()
    {
        try
        {
            var cachedEvents = await dbAccessService.SelectAllAsync<CachedAnalyticEvent>();
                return cachedEvents;
        }
        catch (System.Exception ex)
        {
            Log.LogError(ex, "Not able to get cached events");
        }

        // Reached only after a failed read, so callers get an empty list instead of an exception.
        return new List<CachedAnalyticEvent>();
    }

    private void CreateCacheFile()
    {
        try
        {
            // An existing file is left as is, so events already cached are kept; only a missing
            // file is replaced by the embedded copy.
            if (!File.Exists(cacheDbPath))
            {
                var assembly = Assembly.GetExecutingAssembly();
                using(var inputStream = assembly.GetManifestResourceStream(string.Format(DbResourceName, DbName)))
                using(var outputStream = new FileStream(cacheDbPath, FileMode.Create, FileAccess.ReadWrite))
                inputStream.CopyTo(outputStream);
            }
        }
        catch (System.Exception ex)
        {
            Log.LogError(ex);
        }
    }

    private static ILogger<BelridorAnalyticsCacheService> Log => BelridorLogging<BelridorAnalyticsCacheService>.Log;
}
