/*
 * Serves the runtime project database as a file, both for publishing a new one and for handing
 * back a copy of the running one, through a lazily created singleton. A publish first runs
 * BeforePutFile: it waits for subscriptions, marks the server as publishing, disconnects every
 * other monitor client, and backs up and archives the current database. If the target is the live
 * connection string, it also clears runtime caches. AfterPutFile then clears the connection pool,
 * loads the database and checks its version. Only an upgraded or unchanged-needs-convert result
 * completes the publish; anything else is reported as incompatible. All database work goes through
 * one SQL Server helper built from the static file, archive and backup paths.
 */
namespace Belridor.Gulliver.RuntimeServer
{
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.CoreInfrastructure.Logging;
    using Belridor.Gulliver.Infrastructure.ClientServerFramework;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.CachingFramework;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
    using Belridor.Gulliver.Infrastructure.I18N;

    using Microsoft.Extensions.Logging;
    using global::RuntimeServer.Database;
    using global::RuntimeServer.Database.SQLServer;

    using System;
    using System.IO;

    /// <summary>
    /// This class is used to serve the runtime project database file for publish and retrieval.
    /// </summary>
    [BelridorLogging]
    public class DatabaseFileServer : RuntimeFileServer, IVerifyFileCompatibility
    {
        /// <summary>
        /// Guards creating and releasing the singleton; Instance and Dispose both lock it, so a
        /// release cannot interleave with a creation.
        /// </summary>
        private static object instanceLocker = new object();

        // READ PROJECT FROM COMMON FOLDER PATH
        private static string filePath = Path.Combine(GulliverConfiguration.Instance.CommonFolderPathWRTCommonApplicationData, Path.ChangeExtension("Q-Admin Backup.telneria", ProjectDatabaseFileExtension.GetFileExtensionForStorageType(GulliverConfiguration.Instance.RuntimeDatabaseStorageType)));

        /// <summary>
        /// Read once when the type initializes; the ArchiveFolder override returns it, and the
        /// helper receives the same value.
        /// </summary>
        private static string archiveFolder = GulliverConfiguration.Instance.RuntimeProjectArchiveFolderPath;

        /// <summary>
        /// Cache for BackUpFilePath; an empty string means the path has not been computed yet.
        /// </summary>
        private static string backUpPath_DO_NOT_USE = string.Empty;
        /// <summary>
        /// Null until Instance is first read, and null again after Dispose.
        /// </summary>
        private static DatabaseFileServer instance;

        /// <summary>
        /// Performs every backup, archive, load and metadata operation; it is created once per
        /// instance in the constructor.
        /// </summary>
        private IDatabaseFileServerHelper databaseFileServerHelper;

        /// <summary>
        /// Prevents a default instance of the <see cref="DatabaseFileServer"/> class from being created. 
        /// </summary>
        private DatabaseFileServer()
            : base(filePath, FileType.Database)
        {
            // Reading BackUpFilePath here computes and caches the backup path if it is not cached
            // yet. Later configuration changes therefore do not reach this helper.
            this.databaseFileServerHelper = new SQLServerDatabaseFileServerHelper(filePath, archiveFolder, BackUpFilePath);
        }

        #region Properties
        /// <summary>
        /// Gets Instance
        /// </summary>
        public static DatabaseFileServer Instance
        {
            get
            {
                // The lock makes concurrent first reads of Instance build only one server.
                lock (instanceLocker)
                {
                    if (DatabaseFileServer.instance == null)
                    {
                        DatabaseFileServer.instance = new DatabaseFileServer();
                    }

                    return DatabaseFileServer.instance;
                }
            }
        }

        /// <summary>
        /// Gets Backup file path
        /// </summary>
        public static string BackUpFilePath
        {
            get
            {
                // Once the path is cached it is returned without reading configuration again.
                if (!string.IsNullOrEmpty(backUpPath_DO_NOT_USE))
                {
                    return backUpPath_DO_NOT_USE;
                }

                bool failed = false;

                // UseCustomRuntimeDBDirectories chooses the folder, and the file name is always
                // RuntimeProject.bak. For example, CustomDBBackUpPath "D:\Backups" gives
                // "D:\Backups\RuntimeProject.bak".
                try
                {
                    if (GulliverConfiguration.Instance.UseCustomRuntimeDBDirectories)
                    {
                        backUpPath_DO_NOT_USE = Path.Combine(GulliverConfiguration.Instance.CustomDBBackUpPath, "RuntimeProject.bak");
                    }
                    else
                    {
                        backUpPath_DO_NOT_USE = Path.Combine(GulliverConfiguration.Instance.CommonFolderPathWRTCommonApplicationData, "RuntimeProject.bak");
                    }
                }
#pragma warning disable CA1031 // General catch clause expected. Updating the existing code instead of reducing the scope.
                catch (Exception)
#pragma warning restore CA1031 // General catch clause expected. Updating the existing code instead of reducing the scope.
                {
                    failed = true;
                }

                // If the first attempt threw, the same computation runs once more outside the try.
                // A second exception then reaches the caller and the cache stays empty, because
                // the assignment happens only after Path.Combine returns.
                if (failed)
                {
                    if (GulliverConfiguration.Instance.UseCustomRuntimeDBDirectories)
                    {
                        backUpPath_DO_NOT_USE = Path.Combine(GulliverConfiguration.Instance.CustomDBBackUpPath, "RuntimeProject.bak");
                    }
                    else
                    {
                        backUpPath_DO_NOT_USE = Path.Combine(GulliverConfiguration.Instance.CommonFolderPathWRTCommonApplicationData, "RuntimeProject.bak");
                    }
                }

                return backUpPath_DO_NOT_USE;
            }
        }
        #endregion

        /// <summary>
        /// Gets Archive folder
        /// </summary>
        protected override string ArchiveFolder
        {
            get
            {
                // The same folder the helper archives into.
                return archiveFolder;
            }
        }

        /// <summary>
        /// Gets the logger for this class.
        /// </summary>
        private static ILogger<DatabaseFileServer> Log
        {
            get
            {
                return BelridorLogging<DatabaseFileServer>.Log;
            }
        }

        /// <summary>
        /// This method is called before the put file operation.
        /// </summary>
        /// <param name="stream">The connection stream for the file transfer.</param>
        /// <param name="client">Monitor Client interface.</param>
        /// <returns>true upon success.</returns>
#pragma warning disable CA1031 // Catching general exceptions is intentional to prevent crashes
        protected override bool BeforePutFile(FileStream stream, IMonitorObserver client)
        {
            try
            {
                // Waits without a timeout until no monitor subscription is in progress, so the
                // publish never starts in the middle of one.
                MonitorServer.Instance.SubscriptionInProgress.WaitOne();

                // Set before any client is dropped or data is touched; this method never sets the
                // status back.
                ServiceLocator.Instance.ServerStatus = ServerStatus.PublishInProgress;

                string reason = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PublishProject_OtherClientsDisconnected);
                // Only the publishing client stays connected; the others are told the localized
                // reason.
                ServiceLocator.Instance.DisconnectAllMonitorClientsExceptTheSpecifiedClient(client, reason);

                // Backup and archive run before any cache is cleared. If either throws, the caches
                // stay intact and the exception is logged and rethrown.
                this.databaseFileServerHelper.BackupDatabase();

                this.databaseFileServerHelper.ArchiveDatabaseFile();

                // Case-insensitive comparison: caches are cleared only when publishing into the
                // live connection string. AfterPutFile repeats the same test to rebuild them.
                if (string.Compare(GulliverConfiguration.Instance.RuntimeProjectConnectionString, GulliverConfiguration.Instance.ActualRuntimeProjectConnectionString, true) == 0)
                {
                    Aggregator.Instance.Clear();
                    MonitorCache.Instance.ClearCacheAndStopCrawlers();
                    Tolerator.Instance.Dispose();
                    Cache.GetCache().Clear();
                }
            }
#pragma warning restore CA1031 // Do not catch general exception types
            catch (Exception e)
            {
                // Rethrown after logging, so this method either returns true or throws; it never
                // returns false.
                Log.LogError(e, "Exception in BeforePutFile");
                throw;
            }

            return true;
        }

        /// <summary>
        /// This method is called after the put file operation.
        /// </summary>
        /// <param name="stream">File stream.</param>
        /// <returns>The FilePublishResult.</returns>
#pragma warning disable CA1031 // Catching general exceptions is intentional to prevent crashes
        protected override FilePublishResult AfterPutFile(FileStream stream)
        {
            // Cleared before loading, so connections pooled before the publish are not reused for
            // the load.
            this.databaseFileServerHelper.ClearConnectionPool();

            FilePublishResult filePublishResult = this.databaseFileServerHelper.LoadDatabase();
            // Any load result other than FileLoaded is returned unchanged, with no version check
            // and no client notification.
            if (filePublishResult != FilePublishResult.PublishSucceded)
            {
                return filePublishResult;
            }

            // The reported versions are not used further here.
            string sourceGUIVersion, targetGUIVersion;
            try
            {
                DatabaseVersionManager.VersionComparisonResult result = this.VerifyDatabaseVersionCompatibility(out sourceGUIVersion, out targetGUIVersion);
                // Only the two accepted outcomes finish the publish. Every other result becomes
                // ProjectIncompatible, and VerifyDatabaseVersionCompatibility has then already set
                // the server status to ProjectIncompatible.
                switch (result)
                {
                    case DatabaseVersionManager.VersionComparisonResult.DatabaseUnchangedNeedsConvert:
                    case DatabaseVersionManager.VersionComparisonResult.DatabaseUpgraded:
                        // These updates record the publish in the loaded database; the file name
                        // comes from the received stream.
                        this.databaseFileServerHelper.SetLoggingTransitionNeeded();

                        this.databaseFileServerHelper.SetDatabaseFileName(stream.Name);

                        this.databaseFileServerHelper.SetNeedsTransferFalse();

                        this.databaseFileServerHelper.SetPublishGuid();

                        // Clients hear about the publish only after the database metadata has been
                        // set.
                        ServiceLocator.Instance.NotifyAllClients(ServerInfo.RuntimeDatabaseStatus, RuntimeDatabaseStatus.PublishedAndCompatible);

                        // Rebuilds what BeforePutFile cleared under the same condition: the
                        // compilation maps are reset, the power lookup map is reloaded,
                        // DeviceCommandServer is reset and the crawlers restart. On an
                        // incompatible result the crawlers stopped earlier stay stopped.
                        if (string.Compare(GulliverConfiguration.Instance.RuntimeProjectConnectionString, GulliverConfiguration.Instance.ActualRuntimeProjectConnectionString, true) == 0)
                        {
                            // If we are publishing into the actual connection string, it means that we will 
                            // eventually need to transfer the database into the archive db. 
                            // Therefore, we need to reset all structures related to compilation.
                            ObjectToProcessorMap.Reset();
                            ProcessorToSystemMap.Instance.Reset();

                            SwitchLegControllerToPowerLookupFunctionMap.Load();

                            DeviceCommandServer.Reset();
                            MonitorCache.Instance.StartCrawlers();
                        }

                        break;
                    default:
                        filePublishResult =
                            FilePublishResult.IncompatibleVersion;
                        break;
                }
            }
#pragma warning restore CA1031 // Do not catch general exception types
            catch (Exception e)
            {
                Log.LogError(e, "Exception in AfterPutFile");
                throw;
            }

            return filePublishResult;
        }

        /// <summary>
        /// This method handles the before get file operation
        /// </summary>
        /// <returns>True if it was a success.</returns>
        protected override bool BeforeGetFile()
        {
            // Takes a fresh backup on every retrieval, then overwrites the served file path with
            // it. If no backup file exists afterwards, the method returns false and nothing is
            // copied.
            this.databaseFileServerHelper.BackupDatabase();

            if (File.Exists(BackUpFilePath))
            {
                FileManager.Copy(BackUpFilePath, filePath, true);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// This method handles the after get file operation
        /// </summary>
        /// <returns>True if it was a success.</returns>
#pragma warning disable CA1822 // Mark members as static - This method needs to be an instance method. 
        protected override bool AfterGetFile()
#pragma warning restore CA1822 // Mark members as static
        {
            // Adds nothing beyond the base class behaviour.
            return base.AfterGetFile();
        }

        /// <summary>
        /// Compares Servers Database version ,which is called here with server database version.
        /// if server is higher the it is differ from publish
        /// </summary>
        /// <param name="sourceGUIVersion">source version</param>
        /// <param name="targetGUIVersion">destination version</param>
        /// <returns>Version comparison result</returns>
        public DatabaseVersionManager.VersionComparisonResult VerifyDatabaseVersionCompatibility(out string sourceGUIVersion, out string targetGUIVersion)
        {
            bool projectValidationResult;
            // The configured product type chooses the mapping used for the comparison; the project
            // validation result is not used.
            DatabaseVersionManager.VersionComparisonResult versionComparisonResult =
                ConversionManager.IsRuntimeProjectConversionNecessaryForMappedProduct(out sourceGUIVersion, out targetGUIVersion, out projectValidationResult, GulliverConfiguration.Instance.ProductType);

            // The two accepted outcomes leave the server status alone. Any other outcome sets
            // ProjectIncompatible, even when the call comes from outside AfterPutFile.
            switch (versionComparisonResult)
            {
                case DatabaseVersionManager.VersionComparisonResult.DatabaseUpgraded:
                case DatabaseVersionManager.VersionComparisonResult.DatabaseUnchangedNeedsConvert:
                    break;
                default:
                    ServerStatusInfo.Instance.DatabaseStatus = RuntimeDatabaseStatus.PublishedButInCompatible;
                    break;
            }

            return versionComparisonResult;
        }

        /// <summary>
        /// Sets to logging transition needed, which is called for lop file.
        /// </summary>
        internal void SetLoggingTransitionNeeded()
        {
            // Forwards to the helper; this is the same call AfterPutFile makes after an accepted
            // version check.
            this.databaseFileServerHelper.SetLoggingTransitionNeeded();
        }

        /// <summary>
        /// Checks whether the database exists on the server.
        /// </summary>
        /// <returns>true if exist.</returns>
        public bool DatabaseExist()
        {
            // Uses the helper's default connection. IsFilePublished instead always checks the
            // actual runtime connection string.
            return this.databaseFileServerHelper.DatabaseExists();
        }

        /// <summary>
        /// This is to implement the IVerifyFileCompatibility interface.
        /// </summary>
        /// <returns>true if exist.</returns>
        public override bool IsFilePublished()
        {
            // Checks the actual runtime connection string, even when
            // RuntimeProjectConnectionString points elsewhere.
            return this.databaseFileServerHelper.DatabaseExists(GulliverConfiguration.Instance.ActualRuntimeProjectConnectionString);
        }

        /// <summary>
        /// Releases the singleton instance.
        /// </summary>
        public static void Dispose()
        {
            // Only drops the reference, so the next Instance read builds a new server and helper;
            // nothing on the old instance is released here.
            lock (instanceLocker)
            {
                if (instance != null)
                {
                    instance = null;
                }
            }
        }
    }
}
