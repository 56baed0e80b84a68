/*
 * Holds the place-first services in one static Autofac container, so that the desktop program
 * (047's Bootstrapper), the connect-sync program (056) and the templated-project framework (030)
 * reach them without touching Autofac. Init builds it: the save metadata and the built-in template
 * list are single instances (their callers set state through one call and read it through the
 * next), the GUI's pipe service to the connect-sync program is one instance too, and each pipe
 * client is new, for the pipe it is asked for. GetService gives null for a service that is not
 * registered, or before Init.
 */
using Autofac;
using Belridor.Gulliver.PlaceFirst.ConnectSyncCommunication;
using Belridor.Gulliver.PlaceFirst.Services;

namespace Belridor.Gulliver.PlaceFirst
{
    public static class PlaceFirstServicesContainer
    {
        private static IContainer container;

        public static void Init()
        {
            var builder = new ContainerBuilder();

            builder.RegisterType<BelridorConnectSaveMetaDataService>().AsSelf().SingleInstance();
            builder.RegisterType<BelridorDefinedTemplateDataService>().AsSelf().SingleInstance();
            builder.RegisterType<PipeClient>().As<IIpcClient>();
            builder.RegisterType<GuiToConnectSyncCommunicationService>().As<IGuiToConnectSyncServiceCommunicationService>().SingleInstance();
            builder.RegisterType<BulkTransferMessageProcessingService>().As<IBulkTransferMessageProcessingService>();
            builder.RegisterType<XCBulkOperationMessageProcessingService>().As<IXCBulkOperationMessageProcessingService>();

            container = builder.Build();
        }

        public static T? GetService<T>() where T : class
        {
            return container?.ResolveOptional<T>();
        }

        public static BelridorConnectSaveMetaDataService GetBelridorConnectSaveMetaDataService()
        {
            return container.Resolve<BelridorConnectSaveMetaDataService>();
        }

        public static BelridorDefinedTemplateDataService GetBelridorDefinedTemplateDataService()
        {
            return container.Resolve<BelridorDefinedTemplateDataService>();
        }

        public static IBulkTransferMessageProcessingService GetBulkTransferMessageProcessingService()
        {
            return container.Resolve<IBulkTransferMessageProcessingService>();
        }

        public static IXCBulkOperationMessageProcessingService GetXCBulkOperationMessageProcessingService()
        {
            return container.Resolve<IXCBulkOperationMessageProcessingService>();
        }

        /// <summary>
        /// A new client on each call: a client serves one connection and is disposed when it stops.
        /// </summary>
        public static IIpcClient GetCSSCommunicationClient(string pipeName)
        {
            return container.Resolve<IIpcClient>(new NamedParameter("pipeName", pipeName));
        }
    }
}
