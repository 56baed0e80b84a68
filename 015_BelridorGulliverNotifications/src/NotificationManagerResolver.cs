/*
 * Builds one NotificationManager along with the resolver and returns that same object on every
 * call, so Instance always shares it.
 */
namespace Belridor.Gulliver.Notifications;

/// <summary>
/// Class responsible for creating an instance of <see cref="NotificationManager"/>
/// </summary>
public class NotificationManagerResolver : INotificationManagerResolver
{
    private readonly NotificationManager notificationManager = new();

    public INotificationManager ResolveNotificationManager()
    {
        return notificationManager;
    }
}
