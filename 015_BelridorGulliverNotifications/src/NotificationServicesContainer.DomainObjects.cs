/*
 * The container's registrations of the two services that wait for 007's domain objects
 * (ProjectSpecificNotificationsHandler, and PlaceFirstNotificationService through 066's
 * PlaceFirstMessageProcessingService), moved here from Init unchanged. Built together with those classes.
 */
using Autofac;
using Belridor.Gulliver.Infrastructure.Container;

namespace Belridor.Gulliver.Notifications
{
    public static partial class NotificationServicesContainer
    {
        static partial void RegisterPlaceFirstNotificationService(ContainerBuilder containerBuilder, AllConstructorFinder ctorFinder)
        {
            containerBuilder.RegisterType<PlaceFirstNotificationService>()
                .FindConstructorsWith(ctorFinder)
                .As<IFetchNotificationService>()
                .Keyed<IFetchNotificationService>(PlaceFirstServiceKey);
        }

        static partial void RegisterProjectSpecificNotificationsHandler(ContainerBuilder containerBuilder)
        {
            // The TypedParameter fills the INotificationManager constructor argument with the
            // manager resolved once, here during Init.
            containerBuilder.RegisterType<ProjectSpecificNotificationsHandler>().As<IProjectSpecificNotificationsHandler>()
                .WithParameter(new TypedParameter(typeof(INotificationManager), NotificationManager.NotificationManagerResolver.ResolveNotificationManager()))
                .SingleInstance(); // To keep track of all the messages being handled 
        }
    }
}
