/*
 * Register is an extension method that stores the given container in the static Container property
 * and maps each interface to its concrete class. The static Get and Resolve methods read that
 * shared property. Register must therefore run before any of them, or they return null. None of
 * the mappings names a lifetime manager, so Unity's default transient lifetime applies and each
 * resolve builds a new instance.
 */
namespace Belridor.Gulliver.ModelViews
{

    using Unity;
using Belridor.Gulliver.ModelViews.Utilities.LeapCommunication.RequestHandlers;
    using Belridor.Gulliver.ModelViews.Utilities.ProcessorDebugLogging;

    /// <summary>
    /// Manages the <see cref="IUnityContainer"/> registration and resolution.
    /// </summary>
    public static class UnityContainerRegistration
    {
        /// <summary>
        /// Gets the unity container.
        /// </summary>
        /// <value>The container.</value>
        public static IUnityContainer Container { get; private set; }

        /// <summary>
        /// Registers the ModelViews library types.
        /// </summary>
        /// <param name="unityContainer">The unity container.</param>
        /// <returns> <see cref="IUnityContainer"/></returns>
        public static IUnityContainer Register(this IUnityContainer unityContainer)
        {
            // Stored in shared static state, so a later call to Register replaces this container
            // and every resolver switches to the newest one.
            Container = unityContainer;

            // Has no static resolver here, so consumers get the factory by constructor injection
            // or from Container directly.
            unityContainer.RegisterType<IProcessorFirmwareUpgradeManagerFactory, ProcessorFirmwareUpgradeManagerFactory>();

            // The two CCA mappings back GetCCADeviceLeapRequestHandler and
            // GetCCADeviceIplRequestHandler below.
            unityContainer.RegisterType<ICCADeviceLeapRequestHandler, CCADeviceLeapRequestHandler>();
            unityContainer.RegisterType<ICCADeviceIplRequestHandler, CCADeviceIplRequestHandler>();

            // Register ProcessorDebugLogging for DI
            unityContainer.RegisterType<IProcessorDebugLogging, ProcessorDebugLogging>();

            // Register CCX Device Request Handlers
            unityContainer.RegisterType<ICCXDeviceLeapRequestHandler, CCXDeviceLeapRequestHandler>();
            // The CCX handlers also have no static resolver here and are reached only through the
            // container.
            unityContainer.RegisterType<ICCXDeviceIplRequestHandler, CCXDeviceIplRequestHandler>();

            // Register BACnet Network Settings Request Handler
            unityContainer.RegisterType<IBACnetNetworkSettingsRequestHandler, BACnetNetworkSettingsRequestHandler>();

            // Register DataShippingEnabler
            unityContainer.RegisterType<IDataShippingEnabler, DataShippingEnabler>();

            // Register CCX firmware-info provider
            unityContainer.RegisterType<ICcxFirmwareInfoProvider,
                                        ProcBasedCcxFirmwareInfoProvider>();

            // Returning the same container lets startup code chain further registration calls
            // after this one.
            return unityContainer;
        }

        /// <summary>
        /// Get the Leap request handler for CCA Device.
        /// </summary>
        /// <returns> <see cref="ICCADeviceLeapRequestHandler"/></returns>
        public static ICCADeviceLeapRequestHandler GetCCADeviceLeapRequestHandler()
        {
            // The null-conditional call returns null instead of throwing while Container is unset,
            // so callers must handle null before Register has run.
            return Container?.Resolve<ICCADeviceLeapRequestHandler>();
        }

        /// <summary>
        /// Get CCA Device IPL Request Handler.
        /// </summary>
        /// <returns> <see cref="ICCADeviceIplRequestHandler"/></returns>
        public static ICCADeviceIplRequestHandler GetCCADeviceIplRequestHandler()
        {
            // Same null rule as above; each call yields a fresh handler instance.
            return Container?.Resolve<ICCADeviceIplRequestHandler>();
        }

        /// <summary>
        /// Gets the <see cref="IProcessorDebugLogging"/>.
        /// </summary>
        /// <returns><see cref="IProcessorDebugLogging"/>.</returns>
        public static IProcessorDebugLogging ResolveProcessorDebugLogging()
        {
            // Returns null until Register has set Container.
            return Container?.Resolve<IProcessorDebugLogging>();
        }

        /// <summary>
        /// Gets the <see cref="IBACnetNetworkSettingsRequestHandler"/>.
        /// </summary>
        /// <returns><see cref="IBACnetNetworkSettingsRequestHandler"/>.</returns>
        public static IBACnetNetworkSettingsRequestHandler GetBACnetNetworkSettingsRequestHandler()
        {
            // Returns null until Register has set Container; otherwise a new handler per call.
            return Container?.Resolve<IBACnetNetworkSettingsRequestHandler>();
        }

        /// <summary>
        /// Gets the <see cref="ICcxFirmwareInfoProvider"/> from the container, or null
        /// when the container has not been registered.
        /// </summary>
        public static ICcxFirmwareInfoProvider ResolveCcxFirmwareInfoProvider()
        {
            // The concrete type resolved here is ProcBasedCcxFirmwareInfoProvider, set by the
            // mapping in Register.
            return Container?.Resolve<ICcxFirmwareInfoProvider>();
        }
    }
}
