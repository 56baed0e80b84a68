/*
 * Holds one static Autofac container that hands out the quote data services. These are design
 * options, areas, change orders and material differences, non-physical services looked up by class
 * name, and physical product services looked up by string key. Init must run before any Get
 * method, because each one resolves from the static field, which stays null until a container is
 * built. Init registers every concrete service and the filters they need, while RegisterInstances
 * replaces the whole container with one built only from the given objects. No lifetime is set, so
 * Autofac's default gives a new instance on each resolve.
 */
using System;
using System.Collections.Generic;
using Autofac;
using Autofac.Builder;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Common;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Interfaces;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.QuantumResi.ChangeOrderDataService;
using Belridor.Gulliver.QuantumResi.Quotes.MaterialDifferenceView;
using Belridor.Gulliver.Quote.Common;

namespace Belridor.Gulliver.QuantumResi.PlaceDataServices
{
   public static class PlaceDataServicesContainer
   {
      /// <summary>
      /// Null until Init or RegisterInstances runs; each of them overwrites it with a newly built
      /// container rather than adding to the existing one.
      /// </summary>
      private static IContainer container;
      /// <summary>
      /// Each key links a Get method to its Keyed registration in Init, so the two must match
      /// exactly or resolving throws. ControlStationDevice and ControlStation are separate keys for
      /// separate services.
      /// </summary>
      private const string SensorDataServiceKey = "Sensor";
      private const string ControlStationDeviceServiceKey = "ControlStationDevice";
      private const string ControlStationServiceKey = "ControlStation";
      private const string EnclosureDeviceDataServiceKey = "EnclosureDevice";
      private const string EnclosureDataServiceKey = "Enclosure";
      private const string FixtureAssignmentDataServiceKey = "FixtureAssignment";
      private const string SwitchLegDataServiceKey = "SwitchLeg";
      private const string SmartLampDataServiceKey = "SmartLamp";
      private const string LineItemDataServiceKey = "LineItem";
      private const string TapeReelDataServiceKey = "TapeReel";

      public static IDesignOptionDataService GetDesignOptionDataService()
      {
         return container.Resolve<IDesignOptionDataService>();
      }
      
      public static IAreaDataService GetAreaDataService()
      {
         return container.Resolve<IAreaDataService>();
      }

      public static INonPhysicalProductDataService GetLicensesAndServicesDataService()
      {
         return GetNonPhysicalDataService<BelridorCloudLicensesAndServicesDataService>();
      }

      /// <summary>
      /// Resolves by the simple type name of T, which matches the nameof used when registering in
      /// Init. For example, GetNonPhysicalDataService&lt;BelridorCloudPackageDataService&gt;() looks
      /// up the name "BelridorCloudPackageDataService", and a T that was not registered under its
      /// own name fails to resolve.
      /// </summary>
      public static INonPhysicalProductDataService GetNonPhysicalDataService<T>() where T: INonPhysicalProductDataService
      {
         return container.ResolveNamed<INonPhysicalProductDataService>(typeof(T).Name);
      }

      public static IPhysicalProductDataService GetTapeReelDataService()
      {
         return container.ResolveKeyed<IPhysicalProductDataService>(TapeReelDataServiceKey);
      }

      public static IPhysicalProductDataService GetControlStationDeviceDataService()
      {
         return container.ResolveKeyed<IPhysicalProductDataService>(ControlStationDeviceServiceKey);
      }

      public static IPhysicalProductDataService GetControlStationDataService()
      {
         return container.ResolveKeyed<IPhysicalProductDataService>(ControlStationServiceKey);
      }

      public static IPhysicalProductDataService GetEnclosureDeviceDataService()
      {
         return container.ResolveKeyed<IPhysicalProductDataService>(EnclosureDeviceDataServiceKey);
      }

      public static IPhysicalProductDataService GetSensorDataService()
      {
         return container.ResolveKeyed<IPhysicalProductDataService>(SensorDataServiceKey);
      }

      public static IPhysicalProductDataService GetEnclosureDataService()
      {
         return container.ResolveKeyed<IPhysicalProductDataService>(EnclosureDataServiceKey);
      }

      public static IPhysicalProductDataService GetFixtureAssignmentDataService()
      {
         return container.ResolveKeyed<IPhysicalProductDataService>(FixtureAssignmentDataServiceKey);
      }

      public static IPhysicalProductDataService GetSwitchLegDataService()
      {
         return container.ResolveKeyed<IPhysicalProductDataService>(SwitchLegDataServiceKey);
      }

      public static IPhysicalProductDataService GetSmartLampDataService()
      {
         return container.ResolveKeyed<IPhysicalProductDataService>(SmartLampDataServiceKey);
      }

      public static IPhysicalProductDataService GetLineItemDataService()
      {
         return container.ResolveKeyed<IPhysicalProductDataService>(LineItemDataServiceKey);
      }

      /// <summary>
      /// The change order and material difference services are each registered once, so they
      /// resolve by interface alone without a key.
      /// </summary>
      public static IChangeOrderDataService GetChangeOrderDataService()
      {
         return container.Resolve<IChangeOrderDataService>();
      }

      public static IQuotesMaterialDifferenceDataService GetQuotesMaterialDifferenceDataService()
      {
         return container.Resolve<IQuotesMaterialDifferenceDataService>();
      }

      /// <summary>
      /// Builds the full set of registrations from scratch; calling it again throws away the
      /// earlier container and any objects added through RegisterInstances.
      /// </summary>
      public static void Init()
      {
         var containerBuilder = new ContainerBuilder();

         // This one finder instance is shared by every registration that calls
         // FindConstructorsWith. ProductInstanceFilterHelper is registered without it and so uses
         // Autofac's default constructor selection.
         var finder = new AllConstructorFinder();
         // Registered so that constructors needing an IProductInstanceFilterHelper, such as the
         // one in PhysicalProductDataServiceBase, can have it injected.
         containerBuilder.RegisterType<ProductInstanceFilterHelper>()
            .As<IProductInstanceFilterHelper>();
         containerBuilder.RegisterType<DesignOptionDataService>()
            .FindConstructorsWith(finder)
            .As<IDesignOptionDataService>();
         containerBuilder.RegisterType<AreaDataService>()
            .FindConstructorsWith(finder)
            .As<IAreaDataService>();
         // Each non-physical service is registered both as the plain interface and under its class
         // name. Resolving the bare interface returns the last registration, which here is
         // BelridorCloudPackageDataService.
         containerBuilder.RegisterType<BelridorCloudLicensesAndServicesDataService>()
            .FindConstructorsWith(finder)
            .As<INonPhysicalProductDataService>().Named<INonPhysicalProductDataService>(nameof(BelridorCloudLicensesAndServicesDataService));
         containerBuilder.RegisterType<BelridorCloudPackageDataService>()
            .FindConstructorsWith(finder)
            .As<INonPhysicalProductDataService>().Named<INonPhysicalProductDataService>(nameof(BelridorCloudPackageDataService));
         // Physical services follow the same pattern, with a key instead of a name. Of the ten
         // registered, the bare IPhysicalProductDataService resolves to the last one, the line
         // item service.
         containerBuilder.RegisterType<BelridorCloudTapeReelDataService>()
            .FindConstructorsWith(finder)
            .As<IPhysicalProductDataService>().Keyed<IPhysicalProductDataService>(TapeReelDataServiceKey);
         containerBuilder.RegisterType<BelridorCloudControlStationDeviceDataService>()
            .FindConstructorsWith(finder)
            .As<IPhysicalProductDataService>().Keyed<IPhysicalProductDataService>(ControlStationDeviceServiceKey);
         containerBuilder.RegisterType<BelridorCloudControlStationDataService>()
             .FindConstructorsWith(finder)
             .As<IPhysicalProductDataService>().Keyed<IPhysicalProductDataService>(ControlStationServiceKey);
         containerBuilder.RegisterType<BelridorCloudEnclosureDataService>()
            .FindConstructorsWith(finder)
            .As<IPhysicalProductDataService>().Keyed<IPhysicalProductDataService>(EnclosureDataServiceKey);
         containerBuilder.RegisterType<BelridorCloudFixtureAssignmentDataService>()
            .FindConstructorsWith(finder)
            .As<IPhysicalProductDataService>().Keyed<IPhysicalProductDataService>(FixtureAssignmentDataServiceKey);
         containerBuilder.RegisterType<BelridorCloudSwitchLegDataService>()
            .FindConstructorsWith(finder)
            .As<IPhysicalProductDataService>().Keyed<IPhysicalProductDataService>(SwitchLegDataServiceKey);
         containerBuilder.RegisterType<BelridorCloudSmartLampDataService>()
            .FindConstructorsWith(finder)
            .As<IPhysicalProductDataService>().Keyed<IPhysicalProductDataService>(SmartLampDataServiceKey);
         containerBuilder.RegisterType<BelridorCloudEnclosureDeviceDataService>()
            .FindConstructorsWith(finder)
            .As<IPhysicalProductDataService>().Keyed<IPhysicalProductDataService>(EnclosureDeviceDataServiceKey);
         containerBuilder.RegisterType<BelridorCloudSensorDataService>()
            .FindConstructorsWith(finder)
            .As<IPhysicalProductDataService>().Keyed<IPhysicalProductDataService>(SensorDataServiceKey);
         containerBuilder.RegisterType<BelridorCloudLineItemDataService>()
            .FindConstructorsWith(finder)
            .As<IPhysicalProductDataService>().Keyed<IPhysicalProductDataService>(LineItemDataServiceKey);

         // Filters are registered so the services that take them can have them injected. The
         // generic filter interface is closed over Enclosure and over SensorBase separately, so
         // each resolves to its own implementation.
         containerBuilder.RegisterType<CloudQTTAreaDataFilter>()
            .FindConstructorsWith(finder)
            .As<ICloudAreaDataFilter>();
         containerBuilder.RegisterType<ControlStationDeviceDataFilter>()
            .FindConstructorsWith(finder)
            .As<IControlStationDeviceDataFilter>();
         containerBuilder.RegisterType<BelridorCloudEnclosureDataFilter>()
            .FindConstructorsWith(finder)
            .As<IBelridorCloudDataFilter<DomainObjects.Enclosure>>();
         containerBuilder.RegisterType<BelridorCloudSensorDataFilter>()
            .FindConstructorsWith(finder)
            .As<IBelridorCloudDataFilter<DomainObjects.SensorBase>>();
         containerBuilder.RegisterType<ChangeOrderDataService.ChangeOrderDataService>()
             .FindConstructorsWith(finder)
             .As<IChangeOrderDataService>();
         containerBuilder.RegisterType<QuotesMaterialDifferenceDataService>()
             .FindConstructorsWith(finder)
             .As<IQuotesMaterialDifferenceDataService>();
         // Nothing can be resolved before this assignment; building fixes the registrations made
         // above.
         container = containerBuilder.Build();
      }

      /// <summary>
      /// Builds a container that holds only the given objects, each exposed as its dictionary key
      /// type, and a null dictionary gives an empty container. For example, passing
      /// {typeof(IAreaDataService): fakeArea} makes GetAreaDataService return fakeArea, while
      /// GetSensorDataService throws because no keyed service remains.
      /// </summary>
      public static void RegisterInstances(Dictionary<Type, object> instanceItems)
      {
         var containerBuilder = new ContainerBuilder();
         if (instanceItems != null)
         {
            foreach (var item in instanceItems)
            {
               containerBuilder.RegisterInstance(item.Value).As(item.Key);
            }
         }

         container = containerBuilder.Build();
      }
   }
}
