/*
 * Builds one Autofac container that maps the cloud API interfaces and local backup services to
 * their implementations, and exposes each through a static getter so callers never touch Autofac
 * directly. Three HttpClientProvider singletons sit underneath: an unkeyed one with a 20-second
 * timeout, a string-keyed one that most API services receive as their restClient parameter, and a
 * named one with an 1800-second timeout reserved for the two quoting services. Some getters
 * forward runtime values such as a file path or a share service as named constructor parameters.
 * The static container can be rebuilt with Init or replaced by RegisterInstances, which holds only
 * the given instances. TearDown disposes two of the shared providers.
 */
using Autofac;
using Autofac.Builder;
using Autofac.Core.Activators.Reflection;
using Autofac.Core.Lifetime;
using Autofac.Core.Registration;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CommonServices.TokenRefresher;
using Belridor.Gulliver.TelsaTra.Caching;
using Belridor.Gulliver.TelsaTra.Services.UploadSupportFile;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using System;
using System.Collections.Generic;
using System.Runtime.Caching;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.TelsaTra.Services;

namespace Belridor.Gulliver.TelsaTra
{
    /// <summary>
    /// Provided IoC services for the TelsaTra
    /// Hides the use of Autofac in a single service
    /// </summary>
    /// <remarks>A singleton implementation</remarks>
    public static class TelsaTraContainer
    {
        /// <summary>
        /// Built by the static initializer the first time the class is touched; Init and
        /// RegisterInstances overwrite it, and every getter resolves from whichever container is
        /// current.
        /// </summary>
        private static IContainer container = BuildContainer();
        /// <summary>
        /// Constructor parameter name matched by the NamedParameter that carries a caller's file
        /// path into the backup repository and inventory service.
        /// </summary>
        private const string FilePath = "filePath";
        private const string MuleSoftRestClientProvider = "MuleSoftRestClientProvider";
        /// <summary>
        /// Timeout for the quoting provider: 1800 seconds, which is 30 minutes.
        /// </summary>
        private const int MuleSoftTimeoutInSeconds = 1800;
        /// <summary>
        /// Public so callers can fetch this provider through
        /// GetApiService&lt;IRestClientProvider&gt;(key), as TearDown does.
        /// </summary>
        public const string RestClientProviderWithDefaultTimeout = "RestClientProviderWithDefaultTimeout";
        private const int RestClientTimeoutInSecs = 20;
        /// <summary>
        /// Only a constructor parameter with exactly this name and type IRestClientProvider gets
        /// the provider chosen in a WithParameter predicate; other IRestClientProvider parameters
        /// fall back to the unkeyed 20-second singleton.
        /// </summary>
        private const string RestClientParameterName = "restClient";
        private const string TimeOutParameterName = "timeoutInSeconds";

        /// <summary>
        /// Get the caching implementation from the container
        /// </summary>
        /// <returns></returns>
        public static IProductMappingCache GetProductMappingCache()
        {
            // Registered with SingleInstance, so every call against the same container returns the
            // same cache object.
            return container.Resolve<IProductMappingCache>();
        }

        /// <summary>
        /// Generic method to get the API from the container
        /// </summary>
        /// <typeparam name="T">Type of API to get</typeparam>
        /// <returns>interface to the API</returns>
        public static T GetApiService<T>() where T : class
        {
            return container.Resolve<T>();
        }

        /// <summary>
        /// Generic method to get the keyed API from the container
        /// </summary>
        /// <typeparam name="T">Type of API to get</typeparam>
        /// <param name="key"></param>
        /// <returns>interface to the API</returns>
        public static T GetApiService<T>(string key) where T : class
        {
            // Autofac stores Named registrations as string-keyed ones, so this reaches both Keyed
            // and Named registrations, for example the provider named by
            // RestClientProviderWithDefaultTimeout.
            return container.ResolveKeyed<T>(key);
        }

        public static IArtifactApiService GetArtifactApiService()
        {
            return container.Resolve<IArtifactApiService>();
        }

        public static IDesignOptionApiService GetDesignOptionApiService()
        {
            return container.Resolve<IDesignOptionApiService>();
        }

        public static IPlaceApiService GetPlaceApiService()
        {
            // IPlaceApiService depends on IShareApiService but does not receive IShareApiService as a dependency in its constructor
            // Resolve IShareApiService here and pass it in to the Resolve method as a parameter
            IShareApiService shareService = GetApiService<IShareApiService>();
            // The given instance takes precedence over container resolution for a constructor
            // parameter named shareService. ShareApiService is not a singleton, so each call
            // builds a new one.
            return container.Resolve<IPlaceApiService>(new NamedParameter("shareService", shareService));
        }

        public static ISystemClusterAPIService GetSystemClusterAPIService()
        {
            return container.Resolve<ISystemClusterAPIService>();
        }

        public static IAreaTreeAPIService GetAreaTreeService()
        {
            return container.Resolve<IAreaTreeAPIService>();
        }

        public static IAreaAPIService GetAreaService()
        {
            return container.Resolve<IAreaAPIService>();
        }

        public static IPlanViewAPIService GetPlanViewAPIService()
        {
            return container.Resolve<IPlanViewAPIService>();
        }

        public static ISystemComponentApiService GetSystemComponentAPIService()
        {
            return container.Resolve<ISystemComponentApiService>();
        }

        public static IBrokerProvisioningApiService GetBrokerProvisioningAPIService()
        {
            return container.Resolve<IBrokerProvisioningApiService>();
        }

        public static ISystemDeployApiService GetSystemDeployAPIService()
        {
            return container.Resolve<ISystemDeployApiService>();
        }

        internal static IProjectBackupReposity GetProjectBackupReposity(string filePath)
        {
            // Passes the caller's path as the filePath constructor argument. If the registration
            // needs this parameter and it is omitted, Autofac cannot build the repository.
            return container.Resolve<IProjectBackupReposity>(new NamedParameter(FilePath, filePath));
        }

        public static ILocalProjectsInventoryService GetLocalProjectsInventoryService(string filePath)
        {
            // The path reaches the constructor here, and the OnActivating handler in
            // BuildContainer then reads it back from the instance to build the backup repository.
            return container.Resolve<ILocalProjectsInventoryService>(new NamedParameter(FilePath, filePath));
        }

        public static ICloudQuotingApiService GetMuleSoftApiService()
        {
            // Keyed registration whose restClient is the 1800-second provider; after
            // RegisterInstances this throws unless an instance was registered under this key.
            return container.ResolveKeyed<ICloudQuotingApiService>("MuleSoftApiService");
        }

        public static ICloudQuotingApiService GetMuleSoftRlmApiService()
        {
            // Same interface as GetMuleSoftApiService but a different key and implementation,
            // sharing the same long-timeout provider singleton.
            return container.ResolveKeyed<ICloudQuotingApiService>("MuleSoftRlmApiService");
        }

        public static IDesignOptionRequestApiService GetDesignOptionRequestApiService()
        {
            return container.Resolve<IDesignOptionRequestApiService>();
        }

        public static IChangeOrderApiService GetChangeOrderApiService()
        {
            return container.Resolve<IChangeOrderApiService>();
        }

        public static IPreferenceManagerApiService GetPreferenceManagerApiService()
        {
            return container.Resolve<IPreferenceManagerApiService>();
        }

        public static IIoTSupportFileUploadApiService GetIotSupportFileUploadApiService()
        {
            return container.Resolve<IIoTSupportFileUploadApiService>();
        }

        public static IProcessorSyncApiService GetProcessorSyncApiService()
        {
            return container.Resolve<IProcessorSyncApiService>();
        }

        public static ITemplateApiService GetTemplateApiService()
        {
            return container.Resolve<ITemplateApiService>();
        }

        public static ITemplatedSystemApiService GetTemplatedSystemApiService()
        {
            return container.Resolve<ITemplatedSystemApiService>();
        }

        public static IPlaceFirstOrchestratorApiService GetPlaceFirstOrchestratorApiService()
        {
            return container.Resolve<IPlaceFirstOrchestratorApiService>();
        }

        public static ITemplatedArtifactVersionApiService GetTemplatedArtifactVersionAPIService()
        {
            return container.Resolve<ITemplatedArtifactVersionApiService>();
        }

        public static IBulkTransferApiService GetBulkTranferApiService()
        {
            return container.Resolve<IBulkTransferApiService>();
        }

        public static IWorkspaceApiService GetWorkspaceApiService()
        {
            return container.Resolve<IWorkspaceApiService>();
        }

        /// <summary>
        /// Resolves the single MemoryCache registered in BuildContainer, so all callers share one
        /// cache until the container is rebuilt.
        /// </summary>
        public static ObjectCache GetMemoryCacheService() => container.Resolve<ObjectCache>();

        public static void Init()
        {
            // A fresh container means fresh singletons on the next resolve, and any instances
            // supplied through RegisterInstances are no longer reachable.
            container = BuildContainer();
        }


        /// <summary>
        /// NOTE: We use Instances only in unit tests and init Products from File to Products in DesignOptionOrchestartor.
        /// Make sure you do not need Singleton instance when you are using instance Items.
        /// </summary>
        public static void RegisterInstances(Dictionary<Type, object> instanceItems, Dictionary<Type, Dictionary<string, object>> keyedInstanceItems = null)
        {       
            // The resulting container holds only the supplied instances; none of the
            // BuildContainer registrations survive, so getters for unlisted types throw until Init
            // is called.
            ContainerBuilder builder = new ContainerBuilder();
            // With both arguments null the new container is empty.
            if(instanceItems != null) 
            {
                foreach (var item in instanceItems)
                {
                    // Each instance is registered as its dictionary key type.
                    builder.RegisterInstance(item.Value).As(item.Key);
                }
            }

            if(keyedInstanceItems!= null)
            {
                foreach (var keyedItems in keyedInstanceItems)
                {
                    foreach (var keyItem in keyedItems.Value)
                    {
                        // Each instance is registered both under its key and as the unkeyed
                        // service. With {ICloudQuotingApiService: {"MuleSoftApiService": a,
                        // "MuleSoftRlmApiService": b}}, GetMuleSoftApiService returns a,
                        // GetMuleSoftRlmApiService returns b, and a plain Resolve returns the one
                        // registered last.
                        builder.RegisterInstance(keyItem.Value).As(keyedItems.Key).Keyed(keyItem.Key, keyedItems.Key);
                    }
                }
            }
            container = builder.Build();
        }

        /// <summary>
        /// Resolving here creates either provider if it has not been built yet, so both are always
        /// disposed. After RegisterInstances without these registrations the resolve throws.
        /// </summary>
        public static void TearDown()
        {
            ((IDisposable)GetApiService<IRestClientProvider>()).Dispose();
            ((IDisposable)GetApiService<IRestClientProvider>(RestClientProviderWithDefaultTimeout)).Dispose();
        }

        private static IContainer BuildContainer()
        {
            ContainerBuilder builder = new ContainerBuilder();
            // One finder is shared by every FindConstructorsWith call. Among the constructors it
            // returns, Autofac picks the one with the most parameters it can satisfy.
            AllConstructorFinder greedyConstructor = new AllConstructorFinder();
            builder.RegisterType<ProductMappingCache>().As<IProductMappingCache>().SingleInstance();

            // Not a singleton: each consumer, including the quoting provider's factory lambda,
            // receives its own CompressionHelper.
            builder.RegisterType<CompressionHelper>().FindConstructorsWith(greedyConstructor).As<ICompressionHelper>();
            builder.RegisterType<AccessTokenRefresher>().As<ITokenRefresher>();
            // Registers the existing UserManager.Instance object rather than letting Autofac
            // construct one.
            builder.RegisterInstance<IUserManager>(UserManager.Instance);
            // The unkeyed default provider: an int parameter named timeoutInSeconds receives 20.
            // Any IRestClientProvider dependency not redirected by a WithParameter predicate gets
            // this singleton.
            builder.RegisterType<HttpClientProvider>().FindConstructorsWith(greedyConstructor)
            .WithParameter((pi, ctx) => pi.ParameterType == typeof(int) && pi.Name == TimeOutParameterName, (pi, ctx) => RestClientTimeoutInSecs).As<IRestClientProvider>().SingleInstance();
            // Built by a lambda so the 1800-second timeout is passed directly. Named, so it is
            // only reached through ResolveNamed with this name.
            builder.Register(c => new HttpClientProvider(c.Resolve<ICompressionHelper>(), MuleSoftTimeoutInSeconds)).Named<IRestClientProvider>(MuleSoftRestClientProvider).SingleInstance();
            // Same type as the unkeyed provider, but without the timeoutInSeconds value. Named
            // resolves of RestClientProviderWithDefaultTimeout below land on this keyed singleton,
            // because Named is string-keyed.
            builder.RegisterType<HttpClientProvider>().FindConstructorsWith(greedyConstructor).Keyed<IRestClientProvider>(RestClientProviderWithDefaultTimeout).SingleInstance();
            // Every service with this restClient predicate shares the keyed default-timeout
            // provider instead of the 20-second one.
            builder.RegisterType<DesignOptionRequestApiService>().FindConstructorsWith(greedyConstructor).WithParameter((pi, ctx) => pi.ParameterType == typeof(IRestClientProvider) && pi.Name == RestClientParameterName, (pi, ctx) => ctx.ResolveNamed<IRestClientProvider>(RestClientProviderWithDefaultTimeout)).As<IDesignOptionRequestApiService>();
            builder.RegisterType<ArtifactApiService>().FindConstructorsWith(greedyConstructor).WithParameter((pi, ctx) => pi.ParameterType == typeof(IRestClientProvider) && pi.Name == RestClientParameterName, (pi, ctx) => ctx.ResolveNamed<IRestClientProvider>(RestClientProviderWithDefaultTimeout)).As<IArtifactApiService>();
            // Built on each resolve, so every caller's filePath reaches the constructor.
            builder.RegisterType<ProjectBackupJSONRepository>().FindConstructorsWith(greedyConstructor).WithParameter((pi, ctx) => pi.ParameterType == typeof(IRestClientProvider) && pi.Name == RestClientParameterName, (pi, ctx) => ctx.ResolveNamed<IRestClientProvider>(RestClientProviderWithDefaultTimeout)).As<IProjectBackupReposity>().InstancePerDependency();
            builder.RegisterType<DesignOptionApiService>().FindConstructorsWith(greedyConstructor).WithParameter((pi, ctx) => pi.ParameterType == typeof(IRestClientProvider) && pi.Name == RestClientParameterName, (pi, ctx) => ctx.ResolveNamed<IRestClientProvider>(RestClientProviderWithDefaultTimeout)).As<IDesignOptionApiService>();
            builder.RegisterType<ChangeOrderApiService>().FindConstructorsWith(greedyConstructor).WithParameter((pi, ctx) => pi.ParameterType == typeof(IRestClientProvider) && pi.Name == RestClientParameterName, (pi, ctx) => ctx.ResolveNamed<IRestClientProvider>(RestClientProviderWithDefaultTimeout)).As<IChangeOrderApiService>();
            builder.RegisterType<ProcessorSyncApiService>().FindConstructorsWith(greedyConstructor).WithParameter((pi, ctx) => pi.ParameterType == typeof(IRestClientProvider) && pi.Name == RestClientParameterName, (pi, ctx) => ctx.ResolveNamed<IRestClientProvider>(RestClientProviderWithDefaultTimeout)).As<IProcessorSyncApiService>();
            builder.RegisterType<SalesforceCpqApiService>().FindConstructorsWith(greedyConstructor).WithParameter((pi, ctx) => pi.ParameterType == typeof(IRestClientProvider) && pi.Name == RestClientParameterName, (pi, ctx) => ctx.ResolveNamed<IRestClientProvider>(RestClientProviderWithDefaultTimeout)).As<ISalesforceCpqApiService>();
            builder.RegisterType<LogikIoApiService>().FindConstructorsWith(greedyConstructor).WithParameter((pi, ctx) => pi.ParameterType == typeof(IRestClientProvider) && pi.Name == RestClientParameterName, (pi, ctx) => ctx.ResolveNamed<IRestClientProvider>(RestClientProviderWithDefaultTimeout)).As<ILogikIoApiService>();
            // WithParameter appears before FindConstructorsWith here; Autofac applies both
            // regardless of order.
            builder.RegisterType<PolarisProductTranslatorApiService>().WithParameter((pi, ctx) => pi.ParameterType == typeof(IRestClientProvider) && pi.Name == RestClientParameterName, (pi, ctx) => ctx.ResolveNamed<IRestClientProvider>(RestClientProviderWithDefaultTimeout)).FindConstructorsWith(greedyConstructor).As<IPolarisProductTranslatorApiService>();
            // The services from here through WorkspaceApiService get no parameter override. If
            // their constructors take an IRestClientProvider, they receive the unkeyed 20-second
            // singleton.
            builder.RegisterType<SystemComponentApiService>().FindConstructorsWith(greedyConstructor).As<ISystemComponentApiService>();
            builder.RegisterType<SystemClusterAPIService>().FindConstructorsWith(greedyConstructor).As<ISystemClusterAPIService>();
            builder.RegisterType<BrokerProvisioningApiService>().FindConstructorsWith(greedyConstructor).As<IBrokerProvisioningApiService>();
            builder.RegisterType<PlaceApiService>().FindConstructorsWith(greedyConstructor).As<IPlaceApiService>();
            builder.RegisterType<ShareApiService>().FindConstructorsWith(greedyConstructor).As<IShareApiService>();
            builder.RegisterType<AreaTreeAPIService>().FindConstructorsWith(greedyConstructor).As<IAreaTreeAPIService>();
            builder.RegisterType<PlanViewAPIService>().FindConstructorsWith(greedyConstructor).As<IPlanViewAPIService>();
            builder.RegisterType<SystemDeployApiService>().FindConstructorsWith(greedyConstructor).As<ISystemDeployApiService>();
            builder.RegisterType<PreferenceManagerApiService>().FindConstructorsWith(greedyConstructor).As<IPreferenceManagerApiService>();
            builder.RegisterType<IoTSupportFileUploadApiService>().FindConstructorsWith(greedyConstructor).As<IIoTSupportFileUploadApiService>();
            builder.RegisterType<AreaAPIService>().FindConstructorsWith(greedyConstructor).As<IAreaAPIService>();
            builder.RegisterType<TemplateApiService>().FindConstructorsWith(greedyConstructor).As<ITemplateApiService>();
            builder.RegisterType<TemplatedSystemApiService>().FindConstructorsWith(greedyConstructor).As<ITemplatedSystemApiService>();
            builder.RegisterType<PlaceFirstOrchestratorApiService>().FindConstructorsWith(greedyConstructor).As<IPlaceFirstOrchestratorApiService>();
            builder.RegisterType<TemplatedArtifactVersionApiService>().FindConstructorsWith(greedyConstructor).As<ITemplatedArtifactVersionApiService>();
            builder.RegisterType<BulkTransferApiService>().FindConstructorsWith(greedyConstructor).As<IBulkTransferApiService>();
            builder.RegisterType<WorkspaceApiService>().FindConstructorsWith(greedyConstructor).As<IWorkspaceApiService>();

            // Both quoting services route restClient to the 1800-second provider, and each is
            // registered only under its string key. A plain Resolve<ICloudQuotingApiService>()
            // therefore finds nothing.
            builder.RegisterType<MuleSoftApiService>().FindConstructorsWith(greedyConstructor)
            .WithParameter((pi, ctx) => pi.ParameterType == typeof(IRestClientProvider) && pi.Name == RestClientParameterName, (pi, ctx) => ctx.ResolveNamed<IRestClientProvider>(MuleSoftRestClientProvider)).Keyed<ICloudQuotingApiService>("MuleSoftApiService");
            
            builder.RegisterType<MuleSoftRlmApiService>().FindConstructorsWith(greedyConstructor)
            .WithParameter((pi, ctx) => pi.ParameterType == typeof(IRestClientProvider) && pi.Name == RestClientParameterName, (pi, ctx) => ctx.ResolveNamed<IRestClientProvider>(MuleSoftRestClientProvider)).Keyed<ICloudQuotingApiService>("MuleSoftRlmApiService");

            builder.RegisterType<SystemTimerService>().As<ITimerService>();
            // OnActivating runs after the constructor, so FilePath is already set from the
            // caller's filePath argument. Parameters passed to the outer Resolve are not forwarded
            // to this nested Resolve, which is why the path is passed again explicitly.
            builder.RegisterType<LocalProjectsInventoryService>().FindConstructorsWith(greedyConstructor).As<ILocalProjectsInventoryService>().OnActivating(
                sh => sh.Instance.ProjectBackupReposity = sh.Context.Resolve<IProjectBackupReposity>(new NamedParameter(FilePath, sh.Instance.FilePath)));

            // One MemoryCache named "cache" per container; Init or RegisterInstances replaces it
            // along with the rest.
            builder.Register(x => new MemoryCache("cache")).As<ObjectCache>().SingleInstance();
            return builder.Build();
        }
    }
}
