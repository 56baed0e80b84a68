/*
 * Caches, per processor Id, a DatabaseDefinition fetched from the device in two stages: first the
 * project database href, read from the device definition, then the full definition, read from that
 * href through a LeapCommunicationManager. GetDatabaseDefinition runs both stages in order and
 * returns whatever ended up in the cache, while GetDatabaseHref runs only the first stage. Each
 * stage skips its device request when the cache already holds what it needs, so repeated calls
 * reuse the entry until RemoveDatabaseDefinition drops it. Failures are logged and swallowed, so
 * callers get a null definition or an empty href instead of an exception.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Services.Core.LAPFramework;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Concurrent;
using System.Linq;

namespace Belridor.Gulliver.ModelViews
{
    [BelridorLogging()]
    /// <summary>
    /// This class holds and manages database href and database definition for the processor.
    /// </summary>
    public class DatabaseDefinitionManager : Singleton<DatabaseDefinitionManager>
    {
        private static ILogger<DatabaseDefinitionManager> Log => BelridorLogging<DatabaseDefinitionManager>.Log;

        /// <summary>
        /// To hold database hrefs for processors.
        /// </summary>
        private ConcurrentDictionary<uint, DatabaseDefinition> databaseDefinitionCache;

        /// <summary>
        /// Constructor.
        /// </summary>
        private DatabaseDefinitionManager() 
        {
            databaseDefinitionCache = new ConcurrentDictionary<uint, DatabaseDefinition>();
        }
        /// <summary>
        /// Gets database definition for the provided processor.
        /// This method gets the database href then requests database defintion and updates cache.
        /// Once updated, the database definiton is returned from cache.
        /// </summary>
        /// <param name="processor">Processor for which database definition is needed.</param>
        /// <returns>Returns database definition for the processor.</returns>
        public DatabaseDefinition GetDatabaseDefinition(ProcessorModelView processor)
        {
            // Order matters: LoadDatabaseDefinition acts only when the cache already holds an
            // href, and LoadDatabaseHref is what puts it there. With the two calls swapped, a
            // first call would return null or only the href placeholder.
            LoadDatabaseHref(processor);
            LoadDatabaseDefinition(processor);
            // Returns null when the device lists no usable project database or the href load
            // failed. Returns the href-only placeholder when the definition request failed or was
            // not answered with "200 OK".
            return GetDatabaseDefinitionFromCache(processor);
        }

        /// <summary>
        /// Gets database href for the provided processor.
        /// This method updates cache is no database href is available for the processor and returns the href after that.
        /// </summary>
        /// <param name="processor">Processor for which database href is needed.</param>
        /// <returns>Returns database href for the provided processor.</returns>
        public string GetDatabaseHref(ProcessorModelView processor)
        {
            // Stays empty when no entry exists after loading, for example when the device lists no
            // "Project" database with an href.
            string databaseHref = string.Empty;
            LoadDatabaseHref(processor);
            DatabaseDefinition databaseDefinition = GetDatabaseDefinitionFromCache(processor);
            if (databaseDefinition is not null)
            {
                databaseHref = databaseDefinition.href;
            }
            return databaseHref;
        }

        /// <summary>
        /// Remove database definition for the provided processor 
        /// </summary>
        /// <param name="processor"></param>
        public void RemoveDatabaseDefinition(ProcessorModelView processor)
        {
            DatabaseDefinition value;
            // The removed value is discarded, and removing an Id that has no entry does nothing.
            // The next GetDatabaseDefinition call then fetches both the href and the definition
            // again.
            databaseDefinitionCache.TryRemove(processor.Id, out value);

        }

        /// <summary>
        /// Gets database definition from cache for provided processor.
        /// </summary>
        /// <param name="processor">Processor for which database definition in needed.</param>
        /// <returns>Returns database definition for the provided processor.</returns>
        private DatabaseDefinition GetDatabaseDefinitionFromCache(ProcessorModelView processor)
        {
            DatabaseDefinition databaseDefinition = null;
            // Returns null when the processor has no entry.
            databaseDefinitionCache.TryGetValue(processor.Id, out databaseDefinition);
            return databaseDefinition;
        }

        /// <summary>
        /// Adds database definition to cache for provided processor.
        /// </summary>
        /// <param name="processor">Processor for which database definition is added to cache.</param>
        /// <param name="databaseDefinition">Dtabase definition of the provided processor.</param>
        private void AddDatabaseDefinitionToCache(ProcessorModelView processor, DatabaseDefinition databaseDefinition)
        {
            // The indexer overwrites, so the full definition replaces the href-only placeholder
            // under the same key.
            databaseDefinitionCache[processor.Id] = databaseDefinition;
        }

        /// <summary>
        /// Loads database href for the provided processor if not available in cache.
        /// This method reads device definition and updates cache with database definition.
        /// </summary>
        /// <param name="processor">Processor for which database href is loaded.</param>
        private void LoadDatabaseHref(ProcessorModelView processor)
        {
            try
            {
                var databaseDefinitionFromCache = GetDatabaseDefinitionFromCache(processor);
                // Fetches only when there is no entry or its href is empty. An entry that already
                // has an href is never refetched here, even if the device has changed.
                if (databaseDefinitionFromCache is null || string.IsNullOrEmpty(databaseDefinitionFromCache.href))
                {
                    //Read device definition and update data base href
                    var deviceRequestHandler = new DeviceRequestHandler();
                    // A null device definition is ignored by UpdateDatabaseHref, which leaves the
                    // cache unchanged.
                    UpdateDatabaseHref(processor, deviceRequestHandler.ReadDeviceDefinition(processor));
                }
            }
            catch (Exception ex)
            {
                // The exception is not rethrown and the cache keeps its previous state.
                // LoadDatabaseDefinition then finds no href and does nothing.
                Log.LogError(ex, "DatabaseDefinitionManager | Error in fetching database href for processor: {IPAddress}", processor.IPAddress.ToString());
            }
        }

        /// <summary>
        /// Loads database definition for the provided processor if not available in cache.
        /// This method reads database definition and updates cache with database definition.
        /// </summary>
        /// <param name="processor">Processor for which database definition is needed.</param>
        private void LoadDatabaseDefinition(ProcessorModelView processor)
        {
            try
            {
                var databaseDefinitionFromCache = GetDatabaseDefinitionFromCache(processor);
                // Runs only when the first stage left an href in the cache.
                if (databaseDefinitionFromCache is not null && !string.IsNullOrEmpty(databaseDefinitionFromCache.href))
                {
                    // A null Version or UnsynchronizedChanges is taken to mean the entry is still
                    // the href-only placeholder. An entry with both values set is not read again
                    // until it is removed.
                    if (databaseDefinitionFromCache.Version == null || databaseDefinitionFromCache.UnsynchronizedChanges == null)
                    {
                        //Read database definition and update cache.
                        ReadDatabaseDefinitionRequest readDatabaseDefinitionRequest = new ReadDatabaseDefinitionRequest(databaseDefinitionFromCache.href);
                        // The using block disposes the connection manager after this single
                        // request, so each load opens its own connection.
                        using (var leapCommunicationManager = new LeapCommunicationManager(processor))
                        {
                            var readDatabaseDefinitionCommandResponse = leapCommunicationManager.SendRequestAndGetBackResponse<ReadDatabaseDefinitionCommandResponse>(readDatabaseDefinitionRequest);
                            // The cache is updated only when a response arrived, its status string
                            // is exactly "200 OK", and the body carries a database. Otherwise the
                            // placeholder stays and the next call tries again.
                            if (readDatabaseDefinitionCommandResponse is not null && readDatabaseDefinitionCommandResponse.Header.StatusCode == "200 OK" && readDatabaseDefinitionCommandResponse.Body.Database is not null)
                            {
                                // The device's object replaces the placeholder entirely, so the
                                // cached href now comes from the response body. If that href is
                                // empty, the next call fetches the device definition again.
                                AddDatabaseDefinitionToCache(processor, readDatabaseDefinitionCommandResponse.Body.Database);
                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is swallowed, and the placeholder remains in the cache for a later
                // retry.
                Log.LogError(ex, "DatabaseDefinitionManager | Error in fetching database definition for processor: {IPAddress}", processor.IPAddress.ToString());
            }
        }

        /// <summary>
        /// Updates database href in cache for the provided processor and device definition.
        /// This method updates cache if database definition contains href for project database.
        /// </summary>
        /// <param name="processor">Processor for which database definition is updated.</param>
        /// <param name="deviceDefinition">Device definition of the provided processor.</param>
        private void UpdateDatabaseHref(ProcessorModelView processor, DeviceDefinition deviceDefinition)
        {
            if (deviceDefinition is not null)
            {
                // Only databases of type "Project" count. If none of them has an href, the cache
                // is not touched.
                if (deviceDefinition.Databases.Any(database => database.Type == "Project" && !string.IsNullOrEmpty(database.href)))
                {
                    // Stores a new definition built from the href alone and overwrites any
                    // existing entry. LoadDatabaseDefinition fills in the rest later.
                    this.AddDatabaseDefinitionToCache(processor, new DatabaseDefinition(deviceDefinition.Databases.First(database => database.Type == "Project" && !string.IsNullOrEmpty(database.href)).href));
                }
            }
        }

        protected override void OnCleanUp()
        {
            // The null check makes a second cleanup call do nothing.
            if (databaseDefinitionCache != null)
            {
                databaseDefinitionCache.Clear();
                databaseDefinitionCache = null;
            }
        }
    }
}
