/*
 * Reads DTOs from the PlaceCache.sqlite database inside an unzipped project package. Every lookup
 * asks LocalPackageCachingService for the package's unzipped folder, builds the database path
 * there, and queries it through a SQLite access service from ConnectSyncServicesContainer,
 * blocking on each async call with .Result. A missing database or row gives a null result and an
 * information log, not an exception. Real failures are logged and rethrown, and the caller-facing
 * wrappers also set the caller's error code to "UnknownError". UnzipPackage extracts an archive
 * into a new temporary directory and returns that directory's path.
 */
using Autofac;
using Belridor.Gulliver.ConnectSyncService.DI;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.PlaceFirst.MessagePayload;
using Belridor.PCDesigner.DatabaseAccessServices;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Sentry;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System;
using Belridor.Gulliver.ConnectSyncService.Infrastructure.CachingFramework;

namespace Belridor.Gulliver.ConnectSyncService
{
    [BelridorLogging]
    public static partial class LocalPackageDataService
    {
        #region properties

        /// <summary>
        /// Resolved from BelridorLogging on every access rather than stored in a field.
        /// </summary>
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        #endregion properties

        #region Public Methods

        public static TemplateResponseDto GetTemplate(OpenTemplateRequestDto requestPayload, ErrorInformation errorInformation)
        {
            try
            {
                // Looks the template up by its "Id" column. A TemplateId of Guid.Empty returns the
                // first template row instead.
                return GetEntityFromPackage<TemplateResponseDto>(requestPayload.PackagePath,requestPayload.TemplateId, "Id");
            }
            catch (Exception ex)
            {
                // The code is written into the caller's ErrorInformation before the rethrow, so
                // the caller sees it even though the exception still propagates.
                // GetEntityFromPackage has already logged the same exception once.
                errorInformation.Code = "UnknownError";
                Log.LogError(ex, "Place Import | Open Local template | An error occurred while getting template from local package");
                throw;
            }
        }

        public static TemplatedSystemDTO GetTemplatedSystem(OpenTemplatedSystemRequestDto requestPayload, ErrorInformation errorInformation)
        {
            try
            {
                // Same lookup as GetTemplate but keyed by SystemId. An empty SystemId also falls
                // back to the first row.
                return GetEntityFromPackage<TemplatedSystemDTO>(requestPayload.PackagePath, requestPayload.SystemId, "Id");
            }
            catch (Exception ex)
            {
                errorInformation.Code = "UnknownError";
                Log.LogError(ex, "Place Import | Open Local templated system | An error occurred while getting templated system from local package");
                throw;
            }
        }

        public static TemplateArtifactVersionResponseDto GetTemplateArtifactVersion(Guid artifactId, string packagePath, ErrorInformation errorInformation, string artifactFolderName, string logPrefix)
        {
            TemplateArtifactVersionResponseDto? artifact = null;
            try
            {
                // Builds the same path as GetDBPathFromPackagePath but skips its empty-path check,
                // so a null or empty packagePath is passed straight to the caching service.
                string unZippedPackagePath = LocalPackageCachingService.GetInstance(packagePath).GetUnzippedPackagePath();

                string placeCacheSqlitePath = Path.Combine(unZippedPackagePath, "PlaceCache.sqlite");

                if (File.Exists(placeCacheSqlitePath))
                {
                    IDbAccessService dbAccessService = ConnectSyncServicesContainer.GetSqliteDbAccessService(placeCacheSqlitePath);
                    // This is a two-step lookup: the artifact row gives CurrentVersionId, and that
                    // value selects the version row from the same database. A faulted query
                    // surfaces through .Result as an AggregateException, which the catch below
                    // handles.
                    var artifactDto = dbAccessService.SelectAsync<TemplatedArtifactDto>("Id", artifactId).Result;
                    if (artifactDto != null)
                    {
                        Log.LogInformation("{LogPrefix} Artifact found for {ArtifactId} in Cache DB {PlaceCacheDbPath}", logPrefix, artifactId, placeCacheSqlitePath);
                        // get artifact version
                        artifact = dbAccessService.SelectAsync<TemplateArtifactVersionResponseDto>("Id", artifactDto.CurrentVersionId).Result;
                        if (artifact != null)
                        {
                            Log.LogInformation("{LogPrefix} Artifact version found for {ArtifactId} in Cache DB {PlaceCacheDbPath}", logPrefix, artifactId, placeCacheSqlitePath);
                            // The download URL is replaced with a local file path instead of a
                            // remote address. For example, artifactFolderName "Artifacts" yields
                            // <unzipped>/Artifacts/<artifactId>.
                            artifact.DownloadUrl = Path.Combine(unZippedPackagePath, artifactFolderName, artifactId.ToString());
                        }
                        else
                        {
                            Log.LogInformation("{LogPrefix} Artifact version NOT found for {ArtifactId} in Cache DB {PlaceCacheDbPath}", logPrefix, artifactId, placeCacheSqlitePath);
                        }
                    }
                    else
                    {
                        Log.LogInformation("{LogPrefix} Artifact NOT found for {ArtifactId} in Cache DB {PlaceCacheDbPath}", logPrefix, artifactId, placeCacheSqlitePath);
                    }
                }
                else
                {
                    Log.LogInformation("{LogPrefix} Place Cache DB does not exist {PlaceCacheDbPath}", logPrefix, placeCacheSqlitePath);
                }
            }
            catch (Exception ex)
            {
                errorInformation.Code = "UnknownError";
                Log.LogError(ex, "{LogPrefix} An error occurred while getting artifact from local package", logPrefix);
                throw;
            }
            // Stays null when the database, the artifact row or its version row is missing, so
            // callers must handle a null result despite the non-nullable return type.
            return artifact;
        }

        /// <summary>
        /// Reads one row of T from the package database by matching columnIdName against id.
        /// Returns null when the database file is absent or no row matches.
        /// </summary>
        public static T? GetEntityFromPackage<T>(string packagePath, Guid id, string columnIdName = "Id") where T : class
        {
            T? result = null;
            string dtoType = typeof(T).Name;
            try
            {
                Log.LogInformation("Place Import | {ObjectName} and {Id} Import start importing from package path: {PackagePath}", dtoType, id, packagePath);

                // get Db path from package path
                string dbFilePath = GetDBPathFromPackagePath(packagePath);

                // check if file exists
                if (File.Exists(dbFilePath))
                {
                    var dataBaseAccessService = ConnectSyncServicesContainer.GetSqliteDbAccessService(dbFilePath);
                    T? objectDtos = null;
                    // Guid.Empty is treated as "no id given" and returns the first row in whatever
                    // order SelectAllAsync yields. An empty table gives null.
                    if (Guid.Empty == id)
                    {
                        objectDtos = dataBaseAccessService.SelectAllAsync<T>().Result.FirstOrDefault();
                        Log.LogInformation("Place Import | First object return as id was empty: {DtoObject}", JsonConvert.SerializeObject(objectDtos));
                    }
                    else
                    {
                        objectDtos = dataBaseAccessService.SelectAsync<T>(columnIdName, id).Result;
                        Log.LogInformation("Place Import | {ObjectName} DTO found in db: {DtoObject}", dtoType, JsonConvert.SerializeObject(objectDtos));
                    }

                    result = objectDtos;
                }
                else
                {
                    Log.LogInformation("Place Import | {ObjectName} Package doesn't contain place DB", dtoType);
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Place Import | {ObjectName} Unable to import", dtoType);
                throw;
            }

            return result;
        }

        /// <summary>
        /// Loads every row of T from the package database. The result is null only when the
        /// database file is absent; otherwise Items is a list, possibly empty.
        /// </summary>
        public static LocalPackageItemsPayload<List<T>>? GetAllEntityFromPackage<T>(string packagePath) where T : class
        {
            LocalPackageItemsPayload<List<T>>? payload = null;
            string dtoType = typeof(T).Name;
            try
            {
                Log.LogInformation("Place Import | {ObjectName} Import start importing from package path: {PackagePath}", dtoType, packagePath);

                // get Db path from package path
                string dbFilePath = GetDBPathFromPackagePath(packagePath);

                // check if file exists
                if (File.Exists(dbFilePath))
                {
                    var dataBaseAccessService = ConnectSyncServicesContainer.GetSqliteDbAccessService(dbFilePath);
                    var dtos = dataBaseAccessService.SelectAllAsync<T>().Result.ToList();
                    Log.LogInformation("Place Import | {ObjectName} DTO's found in db: {DtoObjects}", dtoType, dtos);

                    // Both branches produce a non-null Items list, so callers can iterate it
                    // without a null check once the payload itself is non-null.
                    payload = dtos.Count > 0 ? new LocalPackageItemsPayload<List<T>> { Items = dtos } : new LocalPackageItemsPayload<List<T>> { Items = new List<T>() };
                }
                else
                {
                    Log.LogInformation("Place Import | {ObjectName} Package doesn't contain place DB", dtoType);
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Place Import | {ObjectName} Unable to import", dtoType);
                throw;
            }

            return payload;
        }

        /// <summary>
        /// Returns an empty string for a null or empty packagePath. File.Exists returns false for
        /// an empty string, so callers then follow their "no place DB" branch and never call the
        /// caching service.
        /// </summary>
        public static string GetDBPathFromPackagePath(string packagePath)
        {
            if (string.IsNullOrEmpty(packagePath))
            {
                return string.Empty;
            }
            string unZippedPackagePath = LocalPackageCachingService.GetInstance(packagePath).GetUnzippedPackagePath();
            return Path.Combine(unZippedPackagePath, "PlaceCache.sqlite");
        }

        #endregion

        #region Internal Method

        internal static string UnzipPackage(string packagePath)
        {
            // The temporary directory name is taken before extraction starts, so its path is
            // returned even though the try block might not complete.
            string outputDir = new TempDirectory().DirectoryName;
            try
            {
                Log.LogInformation("LocalMode | Starting to unzip package {PackagePath}", packagePath);
                Singleton<ZipServiceProvider>.Instance.GetZipProvider().UnZip(packagePath, outputDir);
                Log.LogInformation("LocalMode | Package successfully unzipped at {UnZippedPackagePath}", outputDir);
            }
            catch (ZipException ex)
            {
                Log.LogError(ex, "LocalMode | Exception received during unzip");
                throw;
            }
            return outputDir;
        }

        #endregion Internal Method
    }
}
