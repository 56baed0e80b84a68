/*
 * Builds the Autofac container that the static accessors resolve from, so Init must run before any
 * accessor returns a service. Before Init every accessor returns null, because each one starts
 * from the null container. Crash reporting and analytics are registered under enum keys, and the
 * accessors read those keys from the type provider, so the two sides must stay in step.
 * Constructor lookup goes through AllConstructorFinder, which lets Autofac use non-public
 * constructors.
 */
using Autofac;
using Autofac.Core.Activators.Reflection;
using Belridor.AnalyticsReporting;
using Belridor.AppMonitorServices.Cache;
using Belridor.AppMonitorServices.Sentry;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CommonServices.TokenRefresher;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.PCDesigner.DatabaseAccessServices.Sqlite;
using Microsoft.Extensions.Logging;
using Sentry;
using System.Collections.Concurrent;
using Belridor.CrashReporting;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.AppMonitorServices
{
    public static class DaldeVoContainer
    {
        /// <summary>
        /// Null until Init runs. Calling Init again builds a new container and replaces this one,
        /// so singletons from the earlier container are no longer handed out.
        /// </summary>
        private static IContainer container;

        /// <summary>
        /// The key comes from the provider's CrashReportingServiceType, which is Sentry. It must
        /// match the Keyed registration in Init, or resolution fails.
        /// </summary>
        public static IBelridorCrashReporting GetBelridorCrashReporting()
        {
            return container?.ResolveKeyed<IBelridorCrashReporting>(
                container.Resolve<IAppMonitorServiceTypeProvider>().CrashReportingServiceType);
        }

        /// <summary>
        /// Same keyed lookup as crash reporting, using AnalyticsServiceType, which is Belridor.
        /// </summary>
        public static IBelridorAnalytics GetBelridorAnalytics()
        {
            return container?.ResolveKeyed<IBelridorAnalytics>(container.Resolve<IAppMonitorServiceTypeProvider>()
                .AnalyticsServiceType);
        }

        public static IAppMonitorServiceTypeProvider GetAppMonitorServiceTypeProvider()
        {
            return container?.Resolve<IAppMonitorServiceTypeProvider>();
        }

        public static IBelridorAnalyticsService GetBelridorAnalyticsService()
        {
            return container?.Resolve<IBelridorAnalyticsService>();
        }

        /// <summary>
        /// The named parameter supplies the constructor argument "dbPath" of SqliteDbAccessService.
        /// Every call resolves a new instance, since that registration is not a singleton.
        /// </summary>
        public static PCDesigner.DatabaseAccessServices.IDbAccessService GetDbAccessService(string dbPath)
        {
            return container?.Resolve<PCDesigner.DatabaseAccessServices.IDbAccessService>(
                new NamedParameter("dbPath", dbPath));
        }

        /// <summary>
        /// Registrations without SingleInstance give a new object on each resolve. The type
        /// provider, crash reporting, analytics and HTTP client provider are shared for the
        /// container's lifetime.
        /// </summary>
        public static void Init()
        {
            var builder = new ContainerBuilder();
            IConstructorFinder allConstructorFinder = new AllConstructorFinder();

            builder.RegisterType<AccessTokenRefresher>().As<ITokenRefresher>();
            // The existing UserManager singleton is registered as it is, rather than constructed
            // by Autofac.
            builder.RegisterInstance(UserManager.Instance).As<IUserManager>();

            builder.RegisterType<AppMonitorServiceTypeProvider>()
                .FindConstructorsWith(allConstructorFinder)
                .As<IAppMonitorServiceTypeProvider>()
                .SingleInstance();

            builder.RegisterType<BelridorSentryCrashReporting>()
                .FindConstructorsWith(allConstructorFinder)
                .Keyed<IBelridorCrashReporting>(AppMonitorServiceType.Sentry)
                .SingleInstance();

            builder.RegisterType<BelridorAnalytics>()
                .FindConstructorsWith(allConstructorFinder)
                .Keyed<IBelridorAnalytics>(AppMonitorServiceType.Belridor)
                .SingleInstance();

            builder.RegisterType<CompressionHelper>()
                .FindConstructorsWith(allConstructorFinder)
                .As<ICompressionHelper>();

            builder.RegisterType<HttpClientProvider>()
                .FindConstructorsWith(allConstructorFinder)
                .As<IRestClientProvider>()
                .SingleInstance();

            builder.RegisterType<BelridorAnalyticsService>()
                .FindConstructorsWith(allConstructorFinder)
                .As<IBelridorAnalyticsService>();

            // The cache service's "dbFolderPath" constructor argument is fixed here, from the
            // configuration read at Init time.
            builder.RegisterType<BelridorAnalyticsCacheService>()
                .FindConstructorsWith(allConstructorFinder)
                .As<IBelridorAnalyticsCacheService>()
                .WithParameter("dbFolderPath", GulliverCoreConfiguration.GetConfiguration()
                    .ApplicationIndependentCommonFolderPathWRTApplicationData);

            //Instance of gulliver configuration.
            builder.RegisterInstance(GulliverCoreConfiguration.GetConfiguration()).As<IGulliverCoreConfiguration>();

            builder.RegisterType<SqliteDbAccessService>()
                .FindConstructorsWith(allConstructorFinder)
                .As<PCDesigner.DatabaseAccessServices.IDbAccessService>();

            // Assigned last, so the static accessors keep returning null until every registration
            // is in place.
            container = builder.Build();
        }

        /// <summary>
        /// True once Init has built the container, whether or not any service has been resolved.
        /// </summary>
        public static bool IsBelridorAnalyticsInitialized => container != null;
    }
}
