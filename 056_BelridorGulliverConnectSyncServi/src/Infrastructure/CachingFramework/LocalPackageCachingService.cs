/*
 * Keeps one process-wide cache of an unzipped package. The first GetInstance call unzips the given
 * package file, and later calls for the same path reuse that cache. Asking for a different package
 * while a cache exists throws, so callers must call Reset first. Reset zips the unzipped folder
 * back over the package file, deletes the folder and drops the instance. GetLocalCachePath returns
 * the unzipped folder, or an empty string when nothing is cached.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Utilities;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.ConnectSyncService.Infrastructure.CachingFramework
{
    [BelridorLogging]
    public class LocalPackageCachingService
    {
        private class LogT { }
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private readonly string cachedPackagePath;
        private readonly string cachedUnzippedPackagePath;
        private bool zipFailed;
        /// <summary>
        /// A single static instance shared by all callers; GetInstance creates it and Reset clears
        /// it.
        /// </summary>
        private static LocalPackageCachingService localPackageCachingService;

        private LocalPackageCachingService(string packageFilePath)
        {
            cachedPackagePath = packageFilePath;
            // Unzipping happens in the constructor, so if it throws, GetInstance stores no
            // instance.
            cachedUnzippedPackagePath = LocalPackageDataService.UnzipPackage(packageFilePath);
        }

        public static LocalPackageCachingService GetInstance(string packageFilePath)
        {
            if (localPackageCachingService == null)
            {
                localPackageCachingService = new LocalPackageCachingService(packageFilePath);
            }
            else if (packageFilePath != localPackageCachingService.cachedPackagePath)
            {
                // The check above is a plain string comparison, so "C:\a.zip" and "c:/a.zip" count
                // as different packages and lead to this exception.
                var errorMessage = $"LocalMode | Instance requested for {packageFilePath}. Cache still exists for {localPackageCachingService.cachedPackagePath} at {localPackageCachingService.cachedUnzippedPackagePath}";
                Log.LogInformation("{Message}", errorMessage);
                throw new ArgumentException(errorMessage);
            }
            return localPackageCachingService;
        }

        public string GetUnzippedPackagePath()
        {
            return cachedUnzippedPackagePath;
        }

        public static void Reset()
        {
            if (localPackageCachingService != null)
            {
                // Zipping runs before Clear so that changes in the folder are written back first.
                // If zipping fails, the folder and the instance are kept so the changes remain.
                localPackageCachingService.ZipPackage();
                if (!localPackageCachingService.zipFailed)
                {
                    localPackageCachingService.Clear();
                    localPackageCachingService = null;
                }
            }
        }

        public static string GetLocalCachePath()
        {
            return (localPackageCachingService != null) ? localPackageCachingService.GetUnzippedPackagePath() : string.Empty;
        }

        internal void ZipPackage()
        {
            // The slash-normalized path is only used to name the MutexLock; zipping itself uses
            // the original paths.
            var cacheDirectory = cachedUnzippedPackagePath.Replace('\\', '/');
            try
            {
                using (MutexLock mutexLock = new MutexLock(cacheDirectory))
                {
                    Log.LogInformation("LocalMode | Dirty Cache found for {CachedPackagePath} at {CachedUnzippedPackagePath}. Zipping the cache", cachedPackagePath, cachedUnzippedPackagePath);
                    // While the lock is held, the unzipped folder is written back over
                    // cachedPackagePath.
                    Singleton<ZipServiceProvider>.Instance.GetZipProvider().Zip(cachedUnzippedPackagePath, cachedPackagePath, true, $"LocalMode | Zipping the cache back");
                }
                zipFailed = false;
            }
            catch (Exception ex)
            {
                zipFailed = true;
                Log.LogError(ex, "LocalMode | An error occurred while zipping package {CachedPackagePath} from cache.", cachedPackagePath);
            }
        }

        private void Clear()
        {
            Log.LogInformation("LocalMode | Clearing cache for {CachedPackagePath} from {CachedUnzippedPackagePath}", cachedPackagePath, cachedUnzippedPackagePath);
            DeleteCacheDirectoy();
        }

        private void DeleteCacheDirectoy()
        {
            try
            {
                if (Directory.Exists(cachedUnzippedPackagePath))
                {
                    // The recursive delete removes the whole unzipped tree; any failure is logged
                    // and leaves the folder on disk.
                    Directory.Delete(cachedUnzippedPackagePath, recursive: true);
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "LocalMode | An error occurred while deleting cached directory {CachedUnzippedPackagePath}", cachedUnzippedPackagePath);
            }
        }
    }
}
