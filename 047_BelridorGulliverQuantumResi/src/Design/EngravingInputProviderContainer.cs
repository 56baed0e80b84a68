/*
 * Builds a static Autofac container that supplies the engraving editor's data provider, along with
 * the token, user, HTTP, engraving-service and compression services it depends on. Init must run
 * before GetPStoreEngravingInputDataProvider, because that method resolves from the field Init
 * assigns.
 */
namespace Belridor.Gulliver.QuantumResi.Design
{
    using Autofac;
    using Autofac.Core.Activators.Reflection;
    using Belridor.Gulliver.CommonServices;
    using Belridor.Gulliver.CommonServices.TokenRefresher;
    using Belridor.Gulliver.CommonWpfControls;
    using Belridor.Gulliver.Engraving;
    using Belridor.Gulliver.Infrastructure.myBelridorService;
    using Belridor.Gulliver.CoreInfrastructure.MicroWebControls;

    public class EngravingInputProviderContainer
    {
        /// <summary>
        /// Null until Init runs, and each later Init call replaces it.
        /// </summary>
        private static IContainer container;

        internal static IMicroWebControlDataProvider GetPStoreEngravingInputDataProvider()
        {
            return container.Resolve<IMicroWebControlDataProvider>();
        }

        public static void Init()
        {
            ContainerBuilder containerBuilder = new ContainerBuilder();
            // The registrations below share this finder, so Autofac uses it instead of its default
            // search, which only considers public constructors.
            IConstructorFinder allFinder = new AllConstructorFinder();

            containerBuilder.RegisterType<AccessTokenRefresher>().As<ITokenRefresher>();
            // This registers the existing singleton, so every resolve gets the same UserManager.
            containerBuilder.RegisterInstance<IUserManager>(UserManager.Instance);
            containerBuilder.RegisterType<HttpClientProvider>().FindConstructorsWith(allFinder).As<IRestClientProvider>();
            containerBuilder.RegisterType<PStoreService>().FindConstructorsWith(allFinder).As<IEngravingService>();
            containerBuilder.RegisterType<PStoreEngravingInputDataProvider>().FindConstructorsWith(allFinder).As<IMicroWebControlDataProvider>();
            containerBuilder.RegisterType<CompressionHelper>().FindConstructorsWith(allFinder).As<ICompressionHelper>();
            
            container = containerBuilder.Build();
        }
    }
}
