/*
 * Registers the application's types in a fresh Unity container, then checks that the static
 * resolvers, the firmware factory provider and direct container resolution each give the expected
 * concrete class. Registration stores the container it returns, and the resolvers read from it.
 */
using Belridor.Gulliver.ModelViews.Utilities.LeapCommunication.RequestHandlers;
using Belridor.Gulliver.ModelViews.Utilities.ProcessorDebugLogging;
using Unity;
using Xunit;

namespace Belridor.Gulliver.ModelViews.Tests
{
    // Job 5, the container set-up: 047's Bootstrapper hands its container to UnityContainerRegistration.Register, and the
    // workflows take their handlers from the static resolvers (one new instance per call, Unity's default lifetime).
    public class ContainerRegistrationTests
    {
        [Fact]
        public void EachResolverGivesItsRegisteredClassAnewFromTheLatestRegisteredContainer()
        {
            IUnityContainer container = new UnityContainer().Register();

            // Register returns the very container it stores, so code holding either reference sees
            // one set of registrations.
            Assert.Same(container, UnityContainerRegistration.Container);
            Assert.IsType<CCADeviceLeapRequestHandler>(UnityContainerRegistration.GetCCADeviceLeapRequestHandler());
            Assert.IsType<CCADeviceIplRequestHandler>(UnityContainerRegistration.GetCCADeviceIplRequestHandler());
            Assert.IsType<ProcessorDebugLogging>(UnityContainerRegistration.ResolveProcessorDebugLogging());
            Assert.IsType<BACnetNetworkSettingsRequestHandler>(UnityContainerRegistration.GetBACnetNetworkSettingsRequestHandler());
            Assert.IsType<ProcBasedCcxFirmwareInfoProvider>(UnityContainerRegistration.ResolveCcxFirmwareInfoProvider());
            Assert.IsType<ProcessorFirmwareUpgradeManagerFactory>(ProcessorFirmwareUpgradeManagerFactoryProvider.Instance.GetProcessorFirmwareUpgradeFactory());
            // Interfaces that have no static resolver are checked by resolving them from the
            // container directly.
            Assert.IsType<DataShippingEnabler>(container.Resolve<IDataShippingEnabler>());
            Assert.IsType<CCXDeviceLeapRequestHandler>(container.Resolve<ICCXDeviceLeapRequestHandler>());
            Assert.IsType<CCXDeviceIplRequestHandler>(container.Resolve<ICCXDeviceIplRequestHandler>());
            // Two calls return different objects, so this handler is not held as a single shared
            // instance.
            Assert.NotSame(UnityContainerRegistration.GetCCADeviceLeapRequestHandler(), UnityContainerRegistration.GetCCADeviceLeapRequestHandler());

            // A second registration replaces the first: the resolvers read the newest container.
            IUnityContainer later = new UnityContainer().Register();
            Assert.Same(later, UnityContainerRegistration.Container);
            // The same handler type still resolves after the container is replaced.
            Assert.IsType<CCADeviceLeapRequestHandler>(UnityContainerRegistration.GetCCADeviceLeapRequestHandler());
        }
    }
}
