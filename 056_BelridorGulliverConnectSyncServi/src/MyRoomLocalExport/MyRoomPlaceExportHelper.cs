/*
 * Prepares the local export area on disk. It copies an SQLite database template embedded in the
 * assembly into a target folder, and it makes sure an entity subfolder exists. Both methods create
 * missing directories first. Neither throws: a failure comes back as false or as an empty string.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using System.Reflection;

namespace Belridor.Gulliver.ConnectSyncService.MyRoomLocalExport
{
    [BelridorLogging]
    public static class MyRoomPlaceExportHelper
    {
        private class LogT { }
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        /// <summary>
        /// Format template where {0} becomes dbName, so the embedded resource has to be named after
        /// the requested file; for example, dbName "X.db" looks up the resource ending in
        /// "MyRoomLocalExportDB.X.db".
        /// </summary>
        private const string DbResourceName = "Belridor.Gulliver.ConnectSyncService.MyRoomLocalExport.MyRoomLocalExportDB.{0}";

        public static bool CreateCacheDb(string targetDirectory, string dbName)
        {
            Log.LogInformation("Creating Cache database {TargetDirectory}", targetDirectory);
            bool isSuccess = false;
            try
            {
                if (!Directory.Exists(targetDirectory))
                {
                    Directory.CreateDirectory(targetDirectory);
                }
                // FileMode.Create below overwrites an existing file, so calling this again resets
                // the cache database to the embedded template.
                string targetFile = Path.Combine(targetDirectory, dbName);
                using Stream source = Assembly.GetExecutingAssembly().GetManifestResourceStream(string.Format(DbResourceName, dbName));
                using FileStream destination = new FileStream(targetFile, FileMode.Create, FileAccess.ReadWrite);
                // When no resource matches the name, GetManifestResourceStream returns null and
                // this call throws; the catch then turns that into a false result.
                source.CopyTo(destination);
                Log.LogInformation("Cache database has been created successfully at {TargetDirectory}", targetDirectory);
                isSuccess = true;
            }
            catch (Exception ex)
            {
                // Any failure (directory, resource or copy) is only logged here; callers learn of
                // it through the false return value.
                Log.LogError(ex, "An error occurred while creating cache database. ");
            }

            return isSuccess;
        }

        /// <summary>
        /// With the default empty entitiesFolderName, Path.Combine returns exportingPath unchanged,
        /// so only the export root itself is ensured.
        /// </summary>
        public static string SetupFolder(string exportingPath, string entitiesFolderName = "")
        {
            var entityFilesDirectory = Path.Combine(exportingPath, entitiesFolderName);

            try
            {
                if (!Directory.Exists(entityFilesDirectory))
                {
                    Directory.CreateDirectory(entityFilesDirectory);
                }

                return entityFilesDirectory;
            }
            catch (Exception)
            {
                // An empty string is the failure signal, so callers must check for it before using
                // the result as a path.
                return string.Empty;
            }
        }
    }
}
