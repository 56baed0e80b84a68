/*
 * Prepares the dependency container and process-wide singletons for report generation run through
 * the DesignerAsBackgroundServiceBootstrapper base. RegisterAndInitializeServices first points the
 * ServiceLocator at the container. It then registers the PDF converter, messaging, dispatching and
 * dialog services. Next it initialises the QR code, floor plan, engraving and BOM quote
 * singletons, and it sets the application context last.
 */
using Belridor.Gulliver.ExternalLibraries;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.QuantumResi.Common.DesignerAsBackgroundService;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Unity;
using Unity.Lifetime;
using Belridor.Gulliver.Infrastructure.Container;
using Belridor.Gulliver.FloorPlan.Import;
using Belridor.Gulliver.ExternalLibraries;
using CommunityToolkit.Mvvm.Messaging;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.Engraving;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Container;

namespace Belridor.Gulliver.QuantumResi.Reports.Core.Generation
{
    internal class BackgroundServiceReportGenerationBootstrapper : DesignerAsBackgroundServiceBootstrapper
    {
        protected override void RegisterAndInitializeServices()
        {
            // Done first so that code resolving through ServiceLocator.Instance sees the same
            // container that the registrations below go into.
            ServiceLocator.Instance.Container = Container;
            Container.RegisterType<IXpsToPdfConverter, InProcessXpsToPdfConverter>();
            // The messenger is the shared WeakReferenceMessenger.Default instance, so every
            // resolve returns that one object.
            Container.RegisterInstance<IMessenger>(WeakReferenceMessenger.Default);
            Container.RegisterType<IUIThreadDispatcher, UIThreadDispatcher>();
            Container.RegisterType<IUIEventMessenger, UIEventMessenger>(new ExternalControlledLifetimeManager());
            RegisterTypeIfMissing(typeof(IMessageDialogService), typeof(ThreadSafeMessageDialogService), true);
            QRCodeProviderManager.Instance.SetQRCodeProvider(new ZXingProvider());
            FloorPlanManager.Instance.ConfigureFloorPlan();
            EngravingServicesContainer.Init();
            UnifiedBomQuoteLogicContainer.Instance.Init();
            SetApplicationContext();
        }
    }
}
