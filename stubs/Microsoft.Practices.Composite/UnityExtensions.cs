/*
 * Stand-in for the bootstrapper of Prism 2's Composite Application Library (not served), over Unity 5: only what the
 * application's Bootstrapper and its headless DesignerAsBackgroundServiceBootstrapper override and call. Run makes the
 * container, lets the application configure it, hands the region adapter mappings to RegionManager, creates the shell,
 * gives it the region manager and loads the modules into its regions.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Composite.Presentation.Regions;
using Microsoft.Practices.Composite.Regions;
using Unity;
using Unity.Lifetime;

namespace Microsoft.Practices.Composite.UnityExtensions
{
    public abstract class UnityBootstrapper
    {
        /// <summary>The container made by Run; null before it.</summary>
        protected IUnityContainer Container { get; private set; }

        public void Run()
        {
            Container = CreateContainer();
            ConfigureContainer();
            RegionManager.AdapterMappings = ConfigureRegionAdapterMappings();
            DependencyObject shell = CreateShell();
            if (shell != null)
            {
                RegionManager.SetRegionManager(shell, Container.Resolve<IRegionManager>());
                RegionManager.UpdateRegions();
                InitializeModules();
            }
        }

        protected virtual IUnityContainer CreateContainer() => new UnityContainer();

        /// <summary>The library's own services: the container itself, events, regions and their adapters.</summary>
        protected virtual void ConfigureContainer()
        {
            Container.RegisterInstance<IUnityContainer>(Container);
            RegisterTypeIfMissing(typeof(IEventAggregator), typeof(EventAggregator), true);
            RegisterTypeIfMissing(typeof(IRegionManager), typeof(RegionManager), true);
            RegisterTypeIfMissing(typeof(RegionAdapterMappings), typeof(RegionAdapterMappings), true);
            RegisterTypeIfMissing(typeof(IRegionBehaviorFactory), typeof(RegionBehaviorFactory), true);
        }

        /// <summary>The adapters of the library's own region controls; the application may map more or others.</summary>
        protected virtual RegionAdapterMappings ConfigureRegionAdapterMappings()
        {
            RegionAdapterMappings mappings = UnityContainerHelper.TryResolve<RegionAdapterMappings>(Container);
            if (mappings != null)
            {
                mappings.RegisterMapping(typeof(Selector), Container.Resolve<SelectorRegionAdapter>());
                mappings.RegisterMapping(typeof(ItemsControl), Container.Resolve<ItemsControlRegionAdapter>());
                mappings.RegisterMapping(typeof(ContentControl), Container.Resolve<ContentControlRegionAdapter>());
            }
            return mappings;
        }

        protected abstract DependencyObject CreateShell();

        protected virtual void InitializeModules()
        {
        }

        /// <summary>Maps fromType to toType unless fromType is mapped already (then the earlier mapping stays).</summary>
        protected void RegisterTypeIfMissing(Type fromType, Type toType, bool registerAsSingleton)
        {
            if (Container.IsRegistered(fromType))
            {
                return;
            }
            if (registerAsSingleton)
            {
                Container.RegisterType(fromType, toType, null, new ContainerControlledLifetimeManager());
            }
            else
            {
                Container.RegisterType(fromType, toType, null, null);
            }
        }
    }

    public static class UnityContainerHelper
    {
        /// <summary>The resolved instance, or the type's default when the container cannot resolve it.</summary>
        public static T TryResolve<T>(this IUnityContainer container)
        {
            try
            {
                return container.Resolve<T>();
            }
            catch (ResolutionFailedException)
            {
                return default;
            }
        }
    }
}

namespace Microsoft.Practices.Composite.Presentation.Regions
{
    /// <summary>The factory handed to each region adapter; the stand-in's regions take no behaviours.</summary>
    public class RegionBehaviorFactory : IRegionBehaviorFactory
    {
    }
}
