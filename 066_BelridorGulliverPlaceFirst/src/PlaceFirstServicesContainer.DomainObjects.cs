/*
 * The place-first services whose classes wait for 007's domain objects (through PlaceFirstUtilities
 * and the bulk-operation service): the GUI's pipe service to the connect-sync program and the two
 * bulk-operation services. Built together with those classes.
 */
using Autofac;
using Belridor.Gulliver.PlaceFirst.ConnectSyncCommunication;
using Belridor.Gulliver.PlaceFirst.Services;

namespace Belridor.Gulliver.PlaceFirst
{
    public static partial class PlaceFirstServicesContainer
    {
        static partial void RegisterDomainObjectServices(ContainerBuilder builder)
        {
            builder.RegisterType<GuiToConnectSyncCommunicationService>().As<IGuiToConnectSyncServiceCommunicationService>().SingleInstance();
            builder.RegisterType<BulkTransferMessageProcessingService>().As<IBulkTransferMessageProcessingService>();
            builder.RegisterType<XCBulkOperationMessageProcessingService>().As<IXCBulkOperationMessageProcessingService>();
        }

        public static IBulkTransferMessageProcessingService GetBulkTransferMessageProcessingService()
        {
            return container.Resolve<IBulkTransferMessageProcessingService>();
        }

        public static IXCBulkOperationMessageProcessingService GetXCBulkOperationMessageProcessingService()
        {
            return container.Resolve<IXCBulkOperationMessageProcessingService>();
        }
    }
}
