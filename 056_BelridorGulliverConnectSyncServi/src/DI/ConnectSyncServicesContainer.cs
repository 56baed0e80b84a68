/*
 * Builds one Autofac container that maps the sync tool's service interfaces to their
 * implementations, and exposes static getters that resolve from it. Getters that need a per-call
 * value, such as a folder path, queue id or database path, pass it as a NamedParameter, which
 * Autofac matches to a constructor parameter by name. Every getter reads the shared static
 * container field, so Init and RegisterInstances change what all later calls return. Init rebuilds
 * the full registration set. RegisterInstances swaps in a container that holds only the supplied
 * instances.
 */
using Autofac;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CommonServices.TokenRefresher;
using Belridor.Gulliver.ConnectSyncService.Infrastructure;
using Belridor.Gulliver.ConnectSyncService.MyRoomLocalExport.Conversion;
using Belridor.Gulliver.ConnectSyncService.PlaceFirstCommunication;
using Belridor.Gulliver.Conversion.SQLite;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.Infrastructure.Utilities.IFileSystem;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.PCDesigner.DatabaseAccessServices.Sqlite;
using System.Collections.Generic;

namespace Belridor.Gulliver.ConnectSyncService.DI
{
    [BelridorLogging]
    public static class ConnectSyncServicesContainer
    {
        #region Keys
        private const string SQLiteDbAccessServiceKey = "SQLite";
        #endregion

        /// <summary>
        /// Built during static type initialization, so the getters work without an explicit Init
        /// call; nothing here locks this field when it is reassigned.
        /// </summary>
        private static IContainer container = BuildContainer();

        // Mainly created to be used during intergration testing
        public static void Init()
        {
            // Objects resolved from the previous container stay with their holders; the new
            // container creates its own HttpClientProvider on first use.
            container = BuildContainer();
        }


        private static IContainer BuildContainer()
        {
            ContainerBuilder builder = new ContainerBuilder();

            // The registrations that call FindConstructorsWith share this finder;
            // AccessTokenRefresher, DefaultFileSystem and DefaultDirectorySystem use Autofac's
            // default constructor selection.
            var ctorFinder = new AllConstructorFinder();

            // SingleInstance gives one provider per container; the other registrations have no
            // lifetime setting, so each resolve builds a new object.
            builder.RegisterType<HttpClientProvider>().FindConstructorsWith(ctorFinder).As<IRestClientProvider>().SingleInstance();
            builder.RegisterType<AccessTokenRefresher>().As<ITokenRefresher>();
            // Registering the existing UserManager.Instance makes every resolve of IUserManager
            // return that same object.
            builder.RegisterInstance<IUserManager>(UserManager.Instance);

            builder.RegisterType<LocalFileService>().FindConstructorsWith(ctorFinder).As<ILocalFileService>();
            builder.RegisterType<PlaceFirstContinuousUploadService>().FindConstructorsWith(ctorFinder).As<IPlaceFirstContinuousUploadService>();
            builder.RegisterType<QueueRequestProcessor>().FindConstructorsWith(ctorFinder).As<IQueueRequestProcessor>();
            // Registered as the default IDbAccessService and also under the SQLite key, which
            // GetSqliteDbAccessService uses.
            builder.RegisterType<SqliteDbAccessService>().FindConstructorsWith(ctorFinder).As<IDbAccessService>().Keyed<IDbAccessService>(SQLiteDbAccessServiceKey);
            builder.RegisterType<CompressionHelper>().FindConstructorsWith(ctorFinder).As<ICompressionHelper>();
            builder.RegisterType<PlaceExportService>().FindConstructorsWith(ctorFinder).As<IPlaceExportService>();
            builder.RegisterType<PlaceImportService>().FindConstructorsWith(ctorFinder).As<IPlaceImportService>();
            builder.RegisterType<AreaImportService>().FindConstructorsWith(ctorFinder).As<IAreaImportService>();
            builder.RegisterType<TemplatedSystemImportService>().FindConstructorsWith(ctorFinder).As<ITemplatedSystemImportService>();
            builder.RegisterType<TemplateImportService>().FindConstructorsWith(ctorFinder).As<ITemplateImportService>();
            builder.RegisterType<PlaceFirstCacheService>().FindConstructorsWith(ctorFinder).As<IPlaceFirstCacheService>();
            builder.RegisterType<DefaultFileSystem>().As<IFileSystem>();
            builder.RegisterType<DefaultDirectorySystem>().As<IDirectorySystem>();
            builder.RegisterType<MyRoomLocalExportConverter>().FindConstructorsWith(ctorFinder).As<IMyRoomLocalExportConverter>();
            builder.RegisterType<SQLiteDatabaseConverterCommonAlgo>().FindConstructorsWith(ctorFinder).As<IDatabaseConverterCommonAlgo>();

            return builder.Build();
        }

        public static ILocalFileService GetLocalFileService(string folderPath)
        {
            // The constructor parameter must be named folderPath for this value to reach it.
            return container.Resolve<ILocalFileService>(new NamedParameter("folderPath", folderPath));
        }

        public static IPlaceFirstContinuousUploadService GetContinuousUploadService()
        {
            return container.Resolve<IPlaceFirstContinuousUploadService>();
        }

        public static IQueueRequestProcessor GetQueueRequestProcessor(string queueId)
        {
            // Each call builds a new processor bound to the given queueId; two calls with the same
            // id do not share an instance.
            return container.Resolve<IQueueRequestProcessor>(new NamedParameter("queueId", queueId));
        }

        public static IDbAccessService GetSqliteDbAccessService(string dbPath)
        {
            return container.ResolveKeyed<IDbAccessService>(SQLiteDbAccessServiceKey, new NamedParameter("dbPath", dbPath));
        }

        public static IPlaceExportService GetPlaceExportService()
        {
            return container.Resolve<IPlaceExportService>();
        }
        public static IPlaceImportService GetPlaceImportService()
        {
            return container.Resolve<IPlaceImportService>();
        }

        public static IAreaImportService GetAreaImportService()
        {
            return container.Resolve<IAreaImportService>();
        }

        public static ITemplatedSystemImportService GetTemplatedSystemImportService()
        {
            return container.Resolve<ITemplatedSystemImportService>();
        }

        public static ITemplateImportService GetTemplateImportService()
        {
            return container.Resolve<ITemplateImportService>();
        }

        public static IPlaceFirstCacheService GetPlaceFirstCacheService()
        {
            return container.Resolve<IPlaceFirstCacheService>();
        }

        public static IMyRoomLocalExportConverter GetMyRoomLocalExportConverter(string dbPath)
        {
            // The caller's dbPath is supplied under the constructor parameter name
            // placeCacheDbPath.
            return container.Resolve<IMyRoomLocalExportConverter>(new NamedParameter("placeCacheDbPath", dbPath));
        }

        public static T GetService<T>()
        {
            // For a type the current container does not register, Autofac throws
            // ComponentNotRegisteredException.
            return container.Resolve<T>();
        }

        public static void RegisterInstances(Dictionary<System.Type, object> instanceItems)
        {
            // None of BuildContainer's registrations are kept, so the typed getters fail
            // afterwards unless the dictionary registers those types; a null dictionary leaves an
            // empty container.
            ContainerBuilder builder = new ContainerBuilder();
            if(instanceItems != null)
            {
                foreach(KeyValuePair<System.Type, object> keyValuePair in instanceItems)
                {
                    // Each value is exposed under its key type, so Autofac rejects a value that is
                    // not assignable to its key.
                    builder.RegisterInstance(keyValuePair.Value)
                           .As(keyValuePair.Key);
                }
            }
            container = builder.Build();
        }
    }
}
