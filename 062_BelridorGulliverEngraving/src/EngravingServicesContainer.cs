/*
 * Builds the Autofac container that supplies the engraving services, and serves them to callers
 * through static getters. Init registers the REST clients, token refresher, user manager, store
 * service, file downloader, DownloadManager, the request queue handler and the data provider. It
 * then stores the built container in a static field that every getter reads. RegisterInstances
 * replaces that container with one holding only the given objects. TearDown disposes the two
 * singletons, but only after either has been created. Init or RegisterInstances must run before
 * any getter.
 */
using Autofac;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CommonServices.TokenRefresher;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.Engraving
{
    /// <summary>
    /// EngravingServicesContainer class to instantiate IEngravingDataProvider
    /// </summary>
    public static class EngravingServicesContainer
    {
        /// <summary>
        /// Null until Init or RegisterInstances runs. Each call to either replaces it with a newly
        /// built container.
        /// </summary>
        private static IContainer? container;

        /// <summary>
        /// Set by the OnActivated handlers of the two singletons, so TearDown can tell whether
        /// either has been created. Set back to false whenever the container is replaced.
        /// </summary>
        private static bool areSingletonsActivated = false;

        /// <summary>
        /// Method to Retreive EngravingDataProvider instance from IContainer
        /// </summary>
        /// <returns></returns>
        public static IEngravingDataProvider GetEngravingDataProvider()
        {
            // Throws ArgumentNullException with the name "container" when neither Init nor
            // RegisterInstances has run.
            ArgumentNullException.ThrowIfNull(container, nameof(container));
            return container.Resolve<IEngravingDataProvider>();
        }
        /// <summary>
        /// Method to retrieve EngravingRequestQueueHandler from IContainer
        /// </summary>
        /// <returns></returns>
        internal static IEngravingRequestQueueHandler GetEngravingRequestQueueHandler()
        {
            ArgumentNullException.ThrowIfNull(container, nameof(container));
            return container.Resolve<IEngravingRequestQueueHandler>();
        }

        /// <summary>
        /// method to retirieve DownloadManager from IContainer
        /// </summary>
        /// <returns></returns>
        internal static DownloadManager GetDownloadManager()
        {
            ArgumentNullException.ThrowIfNull(container, nameof(container));
            return container.Resolve<DownloadManager>();
        }
        
        /// <summary>
        /// method to retrieve BelridorConcurrentQueue from IContainer
        /// </summary>
        /// <returns></returns>
        internal static IBelridorConcurrentQueue<T> GetBelridorConcurrentQueue<T>()
        {
            // Served by the open generic registration in Init, so any T resolves. Without
            // SingleInstance, Autofac returns a new queue on every call.
            ArgumentNullException.ThrowIfNull(container, nameof(container));
            return container.Resolve<IBelridorConcurrentQueue<T>>();
        }
        /// <summary>
        /// Method to Instantiates EngravingDataProvider instance
        /// </summary>
        public static void Init()
        {
            areSingletonsActivated = false;
            ContainerBuilder builder = new();

            // Types registered with FindConstructorsWith have their constructors chosen by
            // constructorFinder rather than by Autofac's default public-only search;
            // DownloadManager's constructor is internal.
            AllConstructorFinder constructorFinder = new AllConstructorFinder();
            // Two different HttpClientProvider types, from CommonServices and Infrastructure, are
            // registered against their own IRestClientProvider interfaces, so full names keep them
            // apart.
            builder.RegisterType<Belridor.Gulliver.CommonServices.HttpClientProvider>().FindConstructorsWith(constructorFinder).As<Belridor.Gulliver.CommonServices.IRestClientProvider>();
            builder.RegisterType<AccessTokenRefresher>().As<ITokenRefresher>();
            builder.RegisterInstance<IUserManager>(UserManager.Instance);
            builder.RegisterType<Belridor.Gulliver.Infrastructure.HttpClientProvider>().FindConstructorsWith(constructorFinder).As<Belridor.Gulliver.Infrastructure.IRestClientProvider>();
            builder.RegisterType<PStoreService>().FindConstructorsWith(constructorFinder).As<IEngravingService>();
            // Keyed(false) adds a second registration under the key false, so the downloader can
            // be resolved by that key as well as by type.
            builder.RegisterType<FileDownloadService>().FindConstructorsWith(constructorFinder).As<IFileDownloadService>().Keyed<IFileDownloadService>(false);
            // A single DownloadManager means every consumer shares one session download folder and
            // one cleanup.
            builder.RegisterType<DownloadManager>().FindConstructorsWith(constructorFinder).As<DownloadManager>().SingleInstance();

            // The first activation of either singleton sets the flag that TearDown checks.
            builder.RegisterType<EngravingRequestQueueHandler>().FindConstructorsWith(constructorFinder)
                .As<IEngravingRequestQueueHandler>()
                .SingleInstance()
                .OnActivated(_ => areSingletonsActivated = true);

            builder.RegisterType<PStoreEngravingDataProvider>().FindConstructorsWith(constructorFinder).As<IEngravingDataProvider>()
                .SingleInstance()
                .OnActivated(_ => areSingletonsActivated = true);

            builder.RegisterType<CompressionHelper>().FindConstructorsWith(constructorFinder).As<ICompressionHelper>();
            builder.RegisterGeneric(typeof(BelridorConcurrentQueue<>)).As(typeof(IBelridorConcurrentQueue<>));

            container = builder.Build();
        }

        /// <summary>
        /// Method to Dispose all the instances
        /// </summary>
        public static void TearDown()
        {
            // If only one singleton has been created, calling both getters makes the other one
            // here, just to dispose it.
            if (container is not null && areSingletonsActivated)
            {
                GetEngravingDataProvider().Dispose();
                GetEngravingRequestQueueHandler().Dispose();
            }
        }

        /// <summary>
        /// Method to task Instance for test Project
        /// </summary>
        /// <param name="instanceItems"></param>
        public static void RegisterInstances(Dictionary<Type, object> instanceItems)
        {
            // Building a new container drops every registration made by Init. The OnActivated flag
            // handlers are not added here and the flag is cleared, so TearDown disposes none of
            // these objects.
            ArgumentNullException.ThrowIfNull(instanceItems, nameof(instanceItems));
            areSingletonsActivated = false;
            ContainerBuilder builder = new();
            foreach (KeyValuePair<Type, object> instance in instanceItems)
            {
                // Each value is registered as the exact type given by its key, so a getter finds
                // it only when the key matches the type that getter resolves.
                builder.RegisterInstance(instance.Value).As(instance.Key);
            }
            container = builder.Build();
        }
    }
}
