/*
 * Holds the static Autofac container that the on-premises support code resolves its services from.
 * A default container is built when the class is first used. Init rebuilds it, optionally around a
 * supplied preference manager, and SetupForUnitTesting replaces it with only the test's
 * registrations. Each rebuild swaps the whole container, so objects resolved earlier keep the
 * dependencies they already hold.
 */
using Autofac;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.NonProductSpecificGlobalPreferences;
using Belridor.Gulliver.Infrastructure.Utilities.IFileSystem;
using Belridor.Gulliver.CommonServices;
using Belridor.PCDesigner.OnPremSupport.UrlProvider;

namespace Belridor.PCDesigner.OnPremSupport
{
    public static class OnPremSupportContainer
    {
        private static IContainer container = BuildContainer();
        /// <summary>
        /// Passed to HttpClientProvider for every REST client the container creates.
        /// </summary>
        private const int RequestTimeoutInSeconds = 30; 

        private static IContainer BuildContainer(
            INonProductSpecificGlobalPreferenceManager nonProductSpecificGlobalPreferenceManager = null)
        {
            var builder = new ContainerBuilder();
            // With no manager supplied, one NonProductSpecificGlobalPreferenceManager is shared
            // for the container's lifetime; a supplied manager is used as given.
            if (nonProductSpecificGlobalPreferenceManager == null)
                builder.RegisterType<NonProductSpecificGlobalPreferenceManager>()
                    .As<INonProductSpecificGlobalPreferenceManager>()
                    .SingleInstance();               
            else
                builder.RegisterInstance(nonProductSpecificGlobalPreferenceManager)
                    .As<INonProductSpecificGlobalPreferenceManager>();

            //Service(s)
            builder.RegisterType<DefaultFileSystem>().As<IFileSystem>();
            builder.RegisterType<DefaultDirectorySystem>().As<IDirectorySystem>();
            builder.RegisterType<OnPremSupportLogger>().As<IOnPremSupportLogger>();
            builder.RegisterType<ZipUnzipService>().As<IZipService>();
            builder.RegisterType<OnPremPackageUploader>().As<IOnPremPackageUploader>();
            builder.RegisterType<OnPremPackageCreator>().As<IOnPremPackageCreator>();
            builder.Register(c=> CommonServicesContainer.GetFileUploadService())
                .As<IFileUploadService>();
            // Each resolve runs this delegate and constructs a new provider with 30 and true. The
            // types registered above are also created new per resolve, Autofac's default.
            builder.Register(c => new HttpClientProvider(RequestTimeoutInSeconds, true)).As<IRestClientProvider>();
            builder.RegisterType<OnPremUrlProvider>().As<IOnPremUrlProvider>();
            builder.RegisterType<OnPremPlaceApiService>().As<IOnPremPlaceApiService>();

            return builder.Build();
        }

        /// <summary>
        /// Resolve throws when T isn't registered; after SetupForUnitTesting, that covers anything
        /// the test didn't add.
        /// </summary>
        public static T GetService<T>()
        {
            return container.Resolve<T>();
        }

        public static void Init(
            INonProductSpecificGlobalPreferenceManager nonProductSpecificGlobalPreferenceManager = null)
        {
            container = BuildContainer(nonProductSpecificGlobalPreferenceManager);
        }

        public static void SetupForUnitTesting(System.Action<ContainerBuilder> configureContainer)
        {
            var builder = new ContainerBuilder();
            configureContainer?.Invoke(builder);
            container = builder.Build();
        }
    }
}
