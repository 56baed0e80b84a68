/*
 * Builds the Autofac registrations for the BOM and quote services and exposes typed accessors that
 * resolve them from the built container. Processor managers and item adders are registered by
 * name, each under its own class name, so the generic accessors find them through typeof(T).Name.
 * A type registered under any other name would not resolve. Helpers, the package calculator and
 * most processor managers are single instances shared by every caller. The sensor and package
 * processor managers and all adders are created anew on each resolve. Callers hand runtime data,
 * such as a report item group or a list of DTOs, to these objects through named constructor
 * parameters.
 */
using System.Collections.Generic;
using Autofac;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.DeviceAdders;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Interfaces;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Common;
using Belridor.Gulliver.Infrastructure.Container;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Managers;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.ItemAdders;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Calculators;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;

namespace Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Container
{
    public class UnifiedBomQuoteLogicContainer : BaseSingletonContainer<UnifiedBomQuoteLogicContainer>
    {
        #region Protected Methods

        /// <summary>
        /// Lifetimes matter here. SingleInstance types are built once, so a NamedParameter given in
        /// a later resolve has no effect on them. Types without SingleInstance get Autofac's
        /// default of a new instance per resolve.
        /// </summary>
        protected override void RegisterServices(ContainerBuilder builder)
        {
            builder.RegisterType<PhysicalProductInstanceHelper>().As<IPhysicalProductInstanceHelper>().SingleInstance();
            builder.RegisterType<NonPhysicalProductInstanceHelper>().As<INonPhysicalProductInstanceHelper>().SingleInstance();
            // Registers the existing process-wide PreferenceManager object rather than a type, so
            // code using the container and code using Singleton<PreferenceManager>.Instance share
            // the same preferences.
            builder.RegisterInstance<IPreferenceManager>(Singleton<PreferenceManager>.Instance);
            builder.RegisterType<SmartLampProcessorManager>().Named<IDomainObjectProcessorManager>("SmartLampProcessorManager").SingleInstance();
            builder.RegisterType<TapeReelProcessorManager>().Named<IDomainObjectProcessorManager>("TapeReelProcessorManager").SingleInstance();
            builder.RegisterType<SensorProcessorManager>().Named<IDomainObjectProcessorManager>("SensorProcessorManager");
            builder.RegisterType<PackageProcessorManager>().Named<IDomainObjectProcessorManager>("PackageProcessorManager");
            builder.RegisterType<ControlStationProcessorManager>().Named<IDomainObjectProcessorManager>("ControlStationProcessorManager").SingleInstance();
            builder.RegisterType<ControlStationDeviceProcessorManager>().Named<IDomainObjectProcessorManager>("ControlStationDeviceProcessorManager").SingleInstance();
            builder.RegisterType<EnclosureDeviceProcessorManager>().Named<IDomainObjectProcessorManager>("EnclosureDeviceProcessorManager").SingleInstance();
            builder.RegisterType<QuoteAdder>().Named<IItemAdder>("QuoteAdder");
            builder.RegisterType<NonPhysicalQuoteAdder>().Named<IItemAdder>("NonPhysicalQuoteAdder");
            builder.RegisterType<SmartLampBomAdder>().Named<IItemAdder>("SmartLampBomAdder");
            builder.RegisterType<CommonBomAdder>().Named<IItemAdder>("CommonBomAdder");
            builder.RegisterType<PackageBomAdder>().Named<IItemAdder>("PackageBomAdder");
            builder.RegisterType<ControlStationBomAdder>().Named<IItemAdder>("ControlStationBomAdder");
            builder.RegisterType<EnclosureDeviceBomAdder>().Named<IItemAdder>("EnclosureDeviceBomAdder");
            builder.RegisterType<PackageCalculator>().As<IPackageCalculator>().SingleInstance();
        }
        #endregion

        #region Public methods

        public T GetDomainObjectProcessorManager<T>() where T : IDomainObjectProcessorManager
        {
            // The cast to T throws if the registration named after T is not a T. An unregistered
            // name makes Autofac throw rather than return null.
            return (T)container.ResolveNamed<IDomainObjectProcessorManager>(typeof(T).Name);
        }

        public IDomainObjectProcessorManager GetDomainObjectProcessorManager<T>(IPackageCalculator packageCalculator) where T : IDomainObjectProcessorManager
        {
            // Passes the calculator as the constructor argument named packageCalculator. For
            // managers registered as single instances this applies only on the first resolve,
            // because later resolves return the cached object.
            return container.ResolveNamed<IDomainObjectProcessorManager>(typeof(T).Name, new NamedParameter("packageCalculator", packageCalculator));
        }

        public IPhysicalProductInstanceHelper GetPhysicalProductInstanceHelper()
        {
            return container.Resolve<IPhysicalProductInstanceHelper>();
        }

        public INonPhysicalProductInstanceHelper GetNonPhysicalProductInstanceHelper()
        {
            return container.Resolve<INonPhysicalProductInstanceHelper>();
        }

        public IItemAdder GetQuoteAdder(List<PhysicalProductInstanceDto> physicalProductInstanceDtos)
        {
            // Each call builds a new adder bound to the given list, which is passed as the
            // constructor argument instanceDtos.
            return container.ResolveNamed<IItemAdder>("QuoteAdder", new NamedParameter("instanceDtos", physicalProductInstanceDtos));
        }

        public IItemAdder GetNonPhysicalQuoteAdder(List<NonPhysicalProductDto> nonPhysicalProductInstanceDtos)
        {
            return container.ResolveNamed<IItemAdder>("NonPhysicalQuoteAdder", new NamedParameter("instanceDtos", nonPhysicalProductInstanceDtos));
        }
        public IItemAdder GetBomAdder<T>(ProjectReportItemGroup projectReportItemGroup) where T : IItemAdder
        {
            // Resolves by T's class name and returns the interface, not T. Every call gets a fresh
            // adder bound to the given group.
            return container.ResolveNamed<IItemAdder>(typeof(T).Name, new NamedParameter("projectReportItemGroup", projectReportItemGroup));
        }

        public IPackageCalculator GetPackageCalculator()
        {
            return container.Resolve<IPackageCalculator>();
        }
        #endregion
    }
}
