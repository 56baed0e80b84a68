/*
 * Saves selected crash codes to a JSON file in the common application-data folder so that the next
 * session can react to them. CacheException maps an exception's HResult to a known code and
 * appends a record only if that code is not stored yet. HandleCachedException later runs a
 * callback for each stored known code and removes it. Both methods share one static list that is
 * loaded lazily from the file, and every change is written back by serializing the whole list.
 * Read or write errors are logged and the file is deleted.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace Belridor.Gulliver.Infrastructure
{
    [BelridorLogging]
    public class LastSessionExceptionCacheManager
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        /// <summary>
        /// This instance is created once, by the double-checked lock in Instance.
        /// </summary>
        private static LastSessionExceptionCacheManager instance = null;
        private static readonly object lockvariable = new object();

        /// <summary>
        /// Static and shared by all callers; it stays null until the first read through
        /// CachedExceptions, which loads it from the file.
        /// </summary>
        private static List<ISessionExceptionCache> cachedExceptions = null;
        private const string cachedExceptionsFileName = "CachedExceptions.json";

        private readonly string cachedExceptionsFilePath;

        private const string errorNameRenderThreadFailure = "UCEERR_RENDERTHREADFAILURE";

        public static LastSessionExceptionCacheManager Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (lockvariable)
                    {
                        if (instance == null)
                        {
                            instance = new LastSessionExceptionCacheManager();
                        }
                    }
                }

                return instance;
            }
        }

        private List<ISessionExceptionCache> CachedExceptions
        {
            get
            {
                // The first access loads the file, and later calls reuse the same list, so
                // additions and removals carry over in memory between calls.
                cachedExceptions ??= FetchAllCachedExceptions();

                return cachedExceptions;
            }
        }

        private LastSessionExceptionCacheManager()
        {
            // The path is fixed at construction, so the core configuration must be ready before
            // Instance is first read.
            this.cachedExceptionsFilePath = Path.Combine(GulliverCoreConfiguration.Instance.ApplicationIndependentCommonFolderPathWRTApplicationData, LastSessionExceptionCacheManager.cachedExceptionsFileName);
        }

        /// <summary>
        /// Writes cached exceptions into an intermediate data file.
        /// </summary>
        private void WriteCachedExceptions()
        {
            try
            {
                // Create the file if it doesn't exist, also delete the contents of the file
                if (!File.Exists(this.cachedExceptionsFilePath))
                {
                    // Closing the returned stream releases the file handle before WriteAllText
                    // opens the file.
                    File.Create(this.cachedExceptionsFilePath).Close();
                }

                // This serializes the static field directly, so the list must already be loaded;
                // both callers touch CachedExceptions before they get here.
                string cachedExceptionsJson = JsonConvert.SerializeObject(cachedExceptions);
                File.WriteAllText(this.cachedExceptionsFilePath, cachedExceptionsJson);
            }
            catch (Exception exception)
            {
                Log.LogError(exception, "Exception occured while writing the data in cached exceptions file");

                // Delete the cached exceptions file if it exists
                if (File.Exists(this.cachedExceptionsFilePath))
                {
                    // Deleting the file on failure means the next session starts with no cached
                    // codes rather than a partly written file.
                    FileManager.TryDelete(this.cachedExceptionsFilePath);
                }
            }
        }

        /// <summary>
        /// Reads all cached exceptions. If file does not exist or is invalid, returns empty list.
        /// </summary>
        public List<ISessionExceptionCache> FetchAllCachedExceptions()
        {
            // Each call replaces the shared list with a fresh one read from disk.
            cachedExceptions = new List<ISessionExceptionCache>();

            if (File.Exists(this.cachedExceptionsFilePath))
            {
                try
                {
                    string loadedJsonData = File.ReadAllText(this.cachedExceptionsFilePath);
                    // Items are deserialized as the concrete SessionExceptionCache type because an
                    // interface cannot be created. Empty or null JSON yields null, which makes
                    // AddRange throw and sends the flow to the catch.
                    cachedExceptions.AddRange(JsonConvert.DeserializeObject<List<SessionExceptionCache>>(loadedJsonData));
                }
                catch (Exception exception)
                {
                    Log.LogError(exception, "Exception occured while reading the data in cached exceptions file");

                    // Delete the cached exceptions file if it exists
                    if (File.Exists(this.cachedExceptionsFilePath))
                    {
                        // After a failed read, the list stays empty and the file is removed.
                        FileManager.TryDelete(this.cachedExceptionsFilePath);
                    }
                }
            }

            return cachedExceptions;
        }

        /// <summary>
        /// Caches unhandled exceptions and writes those errors into a file to show in next application session.
        /// </summary>
        /// <param name="exception"> Unhandled exception.</param>
        public void CacheException(Exception exception)
        {
            //// Convert HResult to hexadecimal
            //// Parse hexadecimal string to enum
            if (Enum.TryParse("x" + exception.HResult.ToString("X8", System.Globalization.CultureInfo.InvariantCulture), true, out CacheExceptionCodesEnum result))
            {
                // Example: HResult 0x88980406 formats as 88980406, so the text x88980406 is parsed
                // as an enum name, ignoring case. HResults with no matching name are ignored.
                bool shouldWrite = false;
                switch (result)
                {
                    // Render thread failure
                    case CacheExceptionCodesEnum.RenderThreadFailure:
                        // The code is stored with the 0x prefix, and duplicates are detected by
                        // this exact string, so at most one render-thread record is kept however
                        // often the failure recurs.
                        string erCode = "0x88980406";
                        ISessionExceptionCache sessionExceptionCache = new SessionExceptionCache(LastSessionExceptionCacheManager.errorNameRenderThreadFailure, erCode);
                        if (!this.CachedExceptions.Any(ex => ex.ErrorCode == erCode))
                        {
                            this.CachedExceptions.Add(sessionExceptionCache);
                            shouldWrite = true;
                        }
                        break;

                    default:
                        // A parsed code that has no case here leaves without writing.
                        return;
                }

                if (shouldWrite)
                {
                    WriteCachedExceptions();
                }
            }
        }

        /// <summary>
        /// Runs the callback once for each stored render-thread record, removes that record, then
        /// saves the shortened list.
        /// </summary>
        public void HandleCachedException(Action OnHandleCachedExcetion)
        {
            bool shouldWrite = false;

            for (int i = 0; i < this.CachedExceptions.Count; i++)
            {
                // Handle exception and remove
                //// Does not contain "0x"
                if (Enum.TryParse(this.CachedExceptions.ElementAt(i).ErrorCode[1..], true, out CacheExceptionCodesEnum result))
                {
                    switch (result)
                    {
                        // Render Thread failure(and most other cases)
                        case CacheExceptionCodesEnum.RenderThreadFailure:
                            OnHandleCachedExcetion?.Invoke();
                            this.CachedExceptions.RemoveAt(i);
                            // Stepping i back after RemoveAt keeps the next record, which has
                            // moved into index i, from being skipped.
                            i--;
                            shouldWrite = true;
                            break;

                        default:
                            // Any other known code returns at once, skipping the remaining records
                            // and the final write.
                            return;
                    }
                }
            }

            if (shouldWrite)
            {
                WriteCachedExceptions();
            }
        }
    }
}
