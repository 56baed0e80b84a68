/*
 * Builds one Autofac container for the myProject export and import services and hands out services
 * from it through static getters. Init must run first, because every getter resolves from the
 * static container field. RegisterInstances can later replace that container with one that holds
 * only the objects passed to it. The eight line-item instance services share one interface, and
 * only string keys tell them apart; the two tracking loggers are separated the same way. The
 * export tracking logger is injected into the scope-of-work API service, so requests and responses
 * handled there feed the shared tracking data.
 */
using Autofac;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CommonServices.TokenRefresher;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.Quote.Common;
using System.Collections.Generic;

namespace Belridor.Gulliver.MyProjectsImportExport
{
    /// <summary>
    /// Create the IOC container and utility methods to retrieve equipment
    /// </summary>
    public static class MyProjectExportServicesContainer
    {
        /// <summary>
        /// Null until Init or RegisterInstances runs. Each of them swaps in a newly built
        /// container, so objects resolved earlier stay tied to the old one.
        /// </summary>
        private static IContainer container;
        /// <summary>
        /// Each key must match both the Keyed registration in Init and the ResolveKeyed call in its
        /// getter. If they differ, the getter throws because nothing is registered under the key it
        /// asks for.
        /// </summary>
        private const string SensorDataServiceKey = "Sensor";
        private const string ControlStationDeviceServiceKey = "ControlStationDevice";
        private const string ControlStationServiceKey = "ControlStation";
        private const string EnclosureDeviceDataServiceKey = "EnclosureDevice";
        private const string EnclosureDataServiceKey = "Enclosure";
        private const string SwitchLegDataServiceKey = "SwitchLeg";
        private const string SmartLampDataServiceKey = "SmartLamp";
        private const string LineItemDataServiceKey = "LineItem";
        /// <summary>
        /// Both tracking loggers are registered as ITrackingDataLogger, so only these two keys
        /// separate the export logger from the import logger.
        /// </summary>
        private const string MyProjectTrackingDataLoggerKey = "MyProjectTrackingDataLoggerKey";
        private const string MyProjectImportTrackingDataLoggerKey = "MyProjectImportTrackingDataLoggerKey";

        /// <summary>
        /// Registered per dependency, so each call returns a new instance.
        /// </summary>
        public static IScopeOfWorkDataService GetScopeOfWorkDataService()
        {
            return container.Resolve<IScopeOfWorkDataService>();
        }

        public static IProjectDetailsDataService GetProjectDetailsDataService()
        {
            return container.Resolve<IProjectDetailsDataService>();
        }

        /// <summary>
        /// Registered as a single instance, so every call returns the same object, and any state it
        /// holds lasts as long as the container.
        /// </summary>
        public static IMyProjectAreaDataService GetAreaDataService()
        {
            return container.Resolve<IMyProjectAreaDataService>();
        }

        public static IMyProjectLineItemsListDataService GetLineItemsListDataService()
        {
            return container.Resolve<IMyProjectLineItemsListDataService>();
        }

        /// <summary>
        /// Resolves by key. Asking for the interface without a key would return whichever of the
        /// eight implementations was registered last, which is the line-item service.
        /// </summary>
        public static IMyProjectLineItemInstanceDataService GetControlStationDeviceDataService()
        {
            return container.ResolveKeyed<IMyProjectLineItemInstanceDataService>(ControlStationDeviceServiceKey);
        }

        public static IMyProjectLineItemInstanceDataService GetControlStationDataService()
        {
            return container.ResolveKeyed<IMyProjectLineItemInstanceDataService>(ControlStationServiceKey);
        }

        public static IMyProjectLineItemInstanceDataService GetEnclosureDeviceDataService()
        {
            return container.ResolveKeyed<IMyProjectLineItemInstanceDataService>(EnclosureDeviceDataServiceKey);
        }

        public static IMyProjectLineItemInstanceDataService GetSensorDataService()
        {
            return container.ResolveKeyed<IMyProjectLineItemInstanceDataService>(SensorDataServiceKey);
        }

        public static IMyProjectLineItemInstanceDataService GetEnclosureDataService()
        {
            return container.ResolveKeyed<IMyProjectLineItemInstanceDataService>(EnclosureDataServiceKey);
        }

        public static IMyProjectLineItemInstanceDataService GetSwitchLegDataService()
        {
            return container.ResolveKeyed<IMyProjectLineItemInstanceDataService>(SwitchLegDataServiceKey);
        }

        public static IMyProjectLineItemInstanceDataService GetSmartLampDataService()
        {
            return container.ResolveKeyed<IMyProjectLineItemInstanceDataService>(SmartLampDataServiceKey);
        }

        public static IMyProjectLineItemInstanceDataService GetLineItemDataService()
        {
            return container.ResolveKeyed<IMyProjectLineItemInstanceDataService>(LineItemDataServiceKey);
        }

        /// <summary>
        /// The named parameter fills a constructor parameter called dataLogger with the keyed
        /// export logger. This makes the export logger explicit instead of leaving the choice to
        /// registration order.
        /// </summary>
        public static IScopeOfWorkApiService GetScopeOfWorkApiService()
        {
            return container.Resolve<IScopeOfWorkApiService>(new NamedParameter("dataLogger", GetTrackingDataLogger()));
        }

        public static IRestClientProvider GetRestClientProvider()
        {
            return container.Resolve<IRestClientProvider>();
        }

        /// <summary>
        /// Both loggers are single instances, so every call returns the same object. This matters
        /// because the stopwatch started in InitializeData must be the same one that LogBOMData
        /// stops and reads.
        /// </summary>
        public static ITrackingDataLogger GetTrackingDataLogger()
        {
            return container.ResolveKeyed<ITrackingDataLogger>(MyProjectTrackingDataLoggerKey);
        }

        public static ITrackingDataLogger GetImportTrackingDataLogger()
        {
            return container.ResolveKeyed<ITrackingDataLogger>(MyProjectImportTrackingDataLoggerKey);
        }

        /// <summary>
        /// Must run before any getter. Each call builds a new container, which discards singletons
        /// created by an earlier one.
        /// </summary>
        public static void Init()
        {
            var builder = new ContainerBuilder();
            var constructorFinder = new AllConstructorFinder();

            // Function Based where only instance is needed.
            builder.RegisterType<AccessTokenRefresher>().As<ITokenRefresher>();
            // Registers the existing user manager, so the container hands out that same object
            // instead of creating a new one.
            builder.RegisterInstance<IUserManager>(UserManager.Instance);

            builder.RegisterType<ScopeOfWorkDataService>()
                .FindConstructorsWith(constructorFinder)
                .As<IScopeOfWorkDataService>();

            builder.RegisterType<ProjectDetailsDataService>()
                .FindConstructorsWith(constructorFinder)
                .As<IProjectDetailsDataService>();

            builder.RegisterType<MyProjectAreaDataService>()
                .FindConstructorsWith(constructorFinder)
                .As<IMyProjectAreaDataService>().SingleInstance();

            builder.RegisterType<MyProjectLineItemsListDataService>()
                .FindConstructorsWith(constructorFinder)
                .As<IMyProjectLineItemsListDataService>();

            // Each implementation is registered both by interface type and under its key. The
            // getters use the keyed form, while the unkeyed form also makes all eight available
            // when the interface is requested as a collection.
            builder.RegisterType<MyProjectControlStationDeviceDataService>()
                .FindConstructorsWith(constructorFinder)
                .As<IMyProjectLineItemInstanceDataService>().Keyed<IMyProjectLineItemInstanceDataService>(ControlStationDeviceServiceKey);

            builder.RegisterType<MyProjectControlStationDataService>()
                .FindConstructorsWith(constructorFinder)
                .As<IMyProjectLineItemInstanceDataService>().Keyed<IMyProjectLineItemInstanceDataService>(ControlStationServiceKey);

            builder.RegisterType<MyProjectEnclosureDataService>()
                .FindConstructorsWith(constructorFinder)
                .As<IMyProjectLineItemInstanceDataService>().Keyed<IMyProjectLineItemInstanceDataService>(EnclosureDataServiceKey);

            builder.RegisterType<MyProjectSwitchLegDataService>()
                .FindConstructorsWith(constructorFinder)
                .As<IMyProjectLineItemInstanceDataService>().Keyed<IMyProjectLineItemInstanceDataService>(SwitchLegDataServiceKey);

            builder.RegisterType<MyProjectSmartLampDataService>()
                .FindConstructorsWith(constructorFinder)
                .As<IMyProjectLineItemInstanceDataService>().Keyed<IMyProjectLineItemInstanceDataService>(SmartLampDataServiceKey);

            builder.RegisterType<MyProjectEnclosureDeviceDataService>()
                .FindConstructorsWith(constructorFinder)
                .As<IMyProjectLineItemInstanceDataService>().Keyed<IMyProjectLineItemInstanceDataService>(EnclosureDeviceDataServiceKey);

            builder.RegisterType<MyProjectSensorDataService>()
                .FindConstructorsWith(constructorFinder)
                .As<IMyProjectLineItemInstanceDataService>().Keyed<IMyProjectLineItemInstanceDataService>(SensorDataServiceKey);

            builder.RegisterType<MyProjectLineItemDataService>()
                .FindConstructorsWith(constructorFinder)
                .As<IMyProjectLineItemInstanceDataService>().Keyed<IMyProjectLineItemInstanceDataService>(LineItemDataServiceKey);

            // Most filters are registered under the generic filter interface closed over the
            // domain type they handle, so each domain type maps to exactly one filter.
            builder.RegisterType<MyProjectEnclosureDataFilter>()
                .FindConstructorsWith(constructorFinder)
                .As<IBelridorCloudDataFilter<Enclosure>>();

            builder.RegisterType<MyProjectEnclosureDeviceDataFilter>()
                .FindConstructorsWith(constructorFinder)
                .As<IBelridorCloudDataFilter<EnclosureDevice>>();

            builder.RegisterType<BelridorCloudControlStationDataFilter>()
                .FindConstructorsWith(constructorFinder)
                .As<IBelridorCloudDataFilter<ControlStation>>();

            builder.RegisterType<MyProjectControlStationDeviceDataFilter>()
                .FindConstructorsWith(constructorFinder)
                .As<IControlStationDeviceDataFilter>();

            builder.RegisterType<MyProjectSensorDataFilter>()
                .FindConstructorsWith(constructorFinder)
                .As<IBelridorCloudDataFilter<SensorBase>>();

            builder.RegisterType<MyProjectSmartLampDataFilter>()
                .FindConstructorsWith(constructorFinder)
                .As<IBelridorCloudDataFilter<SmartLamp>>();

            builder.RegisterType<MyProjectLineItemDataFilter>()
                .FindConstructorsWith(constructorFinder)
                .As<IBelridorCloudDataFilter<LineItem>>();

            // Single instance, so one model filter and its state are shared by every consumer in
            // this container.
            builder.RegisterType<MyProjectExportModelFilter>()
                .FindConstructorsWith(constructorFinder)
                .As<IModelFilter>().SingleInstance();

            // Single instance, so all callers share one HTTP client provider; TearDown disposes
            // this same object.
            builder.RegisterType<HttpClientProvider>()
                .FindConstructorsWith(constructorFinder)
                .As<IRestClientProvider>().SingleInstance();

            builder.RegisterType<ScopeOfWorkApiService>()
                .FindConstructorsWith(constructorFinder)
                .As<IScopeOfWorkApiService>();

            // The import logger is registered before the export logger. An unkeyed request for
            // ITrackingDataLogger therefore returns the export logger, which was registered last.
            builder.RegisterType<MyProjectImportTrackingDataLogger>()
                .FindConstructorsWith(constructorFinder)
                .As<ITrackingDataLogger>().SingleInstance().Keyed<ITrackingDataLogger>(MyProjectImportTrackingDataLoggerKey);

            builder.RegisterType<MyProjectTrackingDataLogger>()
                .FindConstructorsWith(constructorFinder)
                .As<ITrackingDataLogger>().SingleInstance().Keyed<ITrackingDataLogger>(MyProjectTrackingDataLoggerKey);

            // Services
            builder.RegisterType<CompressionHelper>()
                .FindConstructorsWith(constructorFinder)
                .As<ICompressionHelper>();

            // Building fixes the set of registrations. Any change needs a new builder and a new
            // container, which is what RegisterInstances does.
            container = builder.Build();
        }

        /// <summary>
        /// Replaces the whole container with one that holds only the given objects, each resolvable
        /// by its dictionary key type. A null dictionary leaves an empty container. After this
        /// call, getters for any type or key that was not supplied throw, including the keyed
        /// line-item services and the import logger.
        /// </summary>
        public static void RegisterInstances(Dictionary<System.Type, object> instanceItems)
        {
            var cb = new ContainerBuilder();
            if (instanceItems != null)
            {
                foreach (var item in instanceItems)
                {
                    // A MyProjectTrackingDataLogger, or any subclass of it, is also registered
                    // under the export logger key. This keeps GetTrackingDataLogger and
                    // GetScopeOfWorkApiService able to find it.
                    if (item.Value is MyProjectTrackingDataLogger)
                    {
                        cb.RegisterInstance(item.Value).As(item.Key).Keyed(MyProjectTrackingDataLoggerKey, item.Key);
                    }
                    else
                    {
                        cb.RegisterInstance(item.Value).As(item.Key);
                    }
                }
            }
            container = cb.Build();
        }

        /// <summary>
        /// Disposes the single REST client provider that all callers share. The cast requires the
        /// resolved provider to implement IDisposable.
        /// </summary>
        public static void TearDown()
        {
            ((System.IDisposable)GetRestClientProvider()).Dispose();
        }
    }
}
