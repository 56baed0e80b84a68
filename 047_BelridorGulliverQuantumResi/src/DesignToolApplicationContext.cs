/*
 * Registers the design tool's view models and view composers with the Unity container, then sets
 * how floor-plan rendering caches images. The constructor only hands the container to the base
 * class, and ConfigureContainer does all the registration. Most view models are registered under a
 * string name with a ProjectSynchedLifetimeManager, so callers must resolve them by that exact
 * name. The composers and the canvas child view provider are registered by type instead.
 */
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Practices.Composite.Events;
using Unity;
using Unity.Lifetime;
using Belridor.Gulliver.QuantumResi.Design;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.QuantumResi.FloorPlan;

namespace Belridor.Gulliver.QuantumResi
{
    partial class DesignToolApplicationContext : ApplicationContext
    {
        /// <summary>
        /// Keeps no state of its own; the base class holds the container, which ConfigureContainer
        /// later fills through the Container property.
        /// </summary>
        public DesignToolApplicationContext(IUnityContainer container) : base(container)
        {

        }

        protected override void ConfigureContainer()
        {
            // The name differs from the type name, so this view model is resolved by asking for
            // "DeviceToolBoxViewModel", not "ToolBoxViewModel".
            Container.RegisterType<ToolBoxViewModel>("DeviceToolBoxViewModel", new ProjectSynchedLifetimeManager());
            Container.RegisterType<Belridor.Gulliver.QuantumResi.Design.EquipmentToolBoxViewModel>("EquipmentToolBoxViewModel", new ProjectSynchedLifetimeManager());
            Container.RegisterType<Belridor.Gulliver.QuantumResi.Main.LoginViewModel>("LoginViewModel", new ProjectSynchedLifetimeManager());
            Container.RegisterType<Belridor.Gulliver.QuantumResi.Main.ProductSelectionViewModel>("ProductSelectionViewModel", new ProjectSynchedLifetimeManager());
            Container.RegisterType<Belridor.Gulliver.QuantumResi.Main.WorkflowSelectionViewModel>("WorkflowSelectionViewModel", new ProjectSynchedLifetimeManager());
            // These registrations map a type to itself with no name and no lifetime manager, so
            // Unity's default transient lifetime gives a new composer on each resolve.
            Container.RegisterType<Belridor.Gulliver.QuantumResi.Main.ContentViewComposer, Belridor.Gulliver.QuantumResi.Main.ContentViewComposer>();
            Container.RegisterType<Belridor.Gulliver.QuantumResi.Main.ClassicContentViewComposer, Belridor.Gulliver.QuantumResi.Main.ClassicContentViewComposer>();
            Container.RegisterType<FloorPlan.CanvasContentViewComposer, FloorPlan.CanvasContentViewComposer>();
            Container.RegisterType<Belridor.Gulliver.QuantumResi.Design.CombinedDevicePickerViewModel>("CombinedDevicePickerViewModel", new ProjectSynchedLifetimeManager());
            Container.RegisterType<Belridor.Gulliver.QuantumResi.FloorPlan.FloorPlanDevicePanelViewModel>("FloorPlanDevicePanelViewModel", new ProjectSynchedLifetimeManager()); //floorplanview DI 
            Container.RegisterType<Belridor.Gulliver.QuantumResi.FloorPlan.FloorPlanSmartLightsPanelViewModel>("FloorPlanSmartLightsPanelViewModel", new ProjectSynchedLifetimeManager());
            Container.RegisterType<Belridor.Gulliver.QuantumResi.FloorPlan.FloorPlanFixturePanelViewModel>("FloorPlanFixturePanelViewModel", new ProjectSynchedLifetimeManager());
            Container.RegisterType<Belridor.Gulliver.QuantumResi.FloorPlan.AreaTemplatePanelViewModel>("AreaTemplatePanelViewModel", new ProjectSynchedLifetimeManager());
            Container.RegisterType<Belridor.Gulliver.QuantumResi.FloorPlan.LayersPanelViewModel>("LayersPanelViewModel", new ProjectSynchedLifetimeManager());
            Container.RegisterType<Belridor.Gulliver.QuantumResi.FloorPlan.ToolsPanelViewModel>("ToolsPanelViewModel", new ProjectSynchedLifetimeManager());
            // This mapping has no name, so a plain resolve of ICanvasChildViewProvider returns a
            // CanvasChildPopupFactory under the project-synched lifetime.
            Container.RegisterType<ICanvasChildViewProvider, Belridor.Gulliver.QuantumResi.FloorPlan.CanvasChildPopupFactory>(new ProjectSynchedLifetimeManager());
            Container.RegisterType<Belridor.Gulliver.QuantumResi.FloorPlan.FloorPlanRiserPanelContentViewModel>("FloorPlanRiserPanelContentViewModel", new ProjectSynchedLifetimeManager()); //floorplanview DI 

            // This static call is made on the renderer base class rather than through the
            // container, and it passes the cache's single Instance.
            FloorPlanRendererBase.SetCachingStrategy(Belridor.Gulliver.QuantumResi.FloorPlan.FloorPlanInMemoryImageCache.Instance);
            
        }
      

    }
}
