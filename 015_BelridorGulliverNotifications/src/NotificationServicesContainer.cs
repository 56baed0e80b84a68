/*
 * Builds a private Autofac container for the notification module and offers getters for the
 * services resolved from it. Init must run before any getter. Three IFetchNotificationService
 * implementations are registered under distinct keys, and each getter resolves by its key. The
 * token, user, HTTP, compression, preference, package and updater services are registered so
 * Autofac can satisfy the constructors of the services that need them. The project-specific
 * handler is one shared instance, bound to a notification manager obtained during Init.
 */
using Autofac;
using Belridor.Gulliver.AppAutoUpdater;
using Belridor.Gulliver.AppAutoUpdater.Service;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CommonServices.TokenRefresher;
using Belridor.Gulliver.Infrastructure.Container;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.Infrastructure.NonProductSpecificGlobalPreferences;

namespace Belridor.Gulliver.Notifications
{
    public static class NotificationServicesContainer
    {
        /// <summary>
        /// Null until Init builds it; a getter called earlier has no container to resolve from.
        /// </summary>
        private static IContainer container;
        private const string FADServiceKey = "Fad";
        private const string PlaceFirstServiceKey = "PlaceFirst";
        private const string AppUpdateServiceKey = "AppUpdate";

        /// <summary>
        /// Without SingleInstance on this registration, each call returns a new
        /// FadNotificationService.
        /// </summary>
        public static IFetchNotificationService GetFadNotificationService()
        {
            return container.ResolveKeyed<IFetchNotificationService>(FADServiceKey);
        }

        public static IFetchNotificationService GetPlaceFirstNotificationService()
        {
            return container.ResolveKeyed<IFetchNotificationService>(PlaceFirstServiceKey);
        }

        internal static IFetchNotificationService GetAppUpdateNotificationService()
        {
            return container.ResolveKeyed<IFetchNotificationService>(AppUpdateServiceKey);
        }

        public static IProjectSpecificNotificationsHandler GetProjectSpecificNotificationsHandler()
        {
            return container.Resolve<IProjectSpecificNotificationsHandler>();
        }

        public static void Init()
        {
            var containerBuilder = new ContainerBuilder();
            // The same finder is passed to every FindConstructorsWith call below.
            var ctorFinder = new AllConstructorFinder();

            containerBuilder.RegisterType<AccessTokenRefresher>().As<ITokenRefresher>();
            containerBuilder.RegisterInstance(UserManager.Instance).As<IUserManager>();

            // As plus Keyed makes the type resolvable both by key and unkeyed; with three unkeyed
            // IFetchNotificationService registrations, Autofac resolves the last one registered
            // (AppUpdateNotificationService) when no key is given.
            containerBuilder.RegisterType<FadNotificationService>()
                .FindConstructorsWith(ctorFinder)
                .As<IFetchNotificationService>()
                .Keyed<IFetchNotificationService>(FADServiceKey);

            containerBuilder.RegisterType<PlaceFirstNotificationService>()
                .FindConstructorsWith(ctorFinder)
                .As<IFetchNotificationService>()
                .Keyed<IFetchNotificationService>(PlaceFirstServiceKey);

            // SingleInstance means every service in this container shares one HttpClientProvider.
            containerBuilder.RegisterType<HttpClientProvider>()
                .FindConstructorsWith(ctorFinder)
                .As<IRestClientProvider>()
                .SingleInstance();
            containerBuilder.RegisterType<CompressionHelper>()
               .FindConstructorsWith(ctorFinder)
               .As<ICompressionHelper>();

            containerBuilder.RegisterType<AppUpdateNotificationService>()
               .FindConstructorsWith(ctorFinder)
               .As<IFetchNotificationService>()
               .Keyed<IFetchNotificationService>(AppUpdateServiceKey);

            // Taken from CoreServicesContainer while Init runs, so that container must already be
            // set up.
            INonProductSpecificGlobalPreferenceManager globalPreferenceManagerProvider = CoreServicesContainer.Instance.GetNonProductSpecificGlobalPreferenceManager();
            containerBuilder.RegisterInstance(globalPreferenceManagerProvider)
                .As<INonProductSpecificGlobalPreferenceManager>();
            containerBuilder.RegisterType<MsixPackageService>()
                        .FindConstructorsWith(ctorFinder)
                        .As<IPackageService>();

            containerBuilder.RegisterType<AppUpdater>()
                        .FindConstructorsWith(ctorFinder)
                        .As<IAppUpdater>()
                        .SingleInstance();

            // The TypedParameter fills the INotificationManager constructor argument with the
            // manager resolved once, here during Init.
            containerBuilder.RegisterType<ProjectSpecificNotificationsHandler>().As<IProjectSpecificNotificationsHandler>()
                .WithParameter(new TypedParameter(typeof(INotificationManager), NotificationManager.NotificationManagerResolver.ResolveNotificationManager()))
                .SingleInstance(); // To keep track of all the messages being handled 
            // Registrations cannot change after Build; calling Init again replaces the container,
            // along with its single instances.
            container = containerBuilder.Build();
        }
    }
}
