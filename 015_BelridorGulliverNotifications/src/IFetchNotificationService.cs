/*
 * Contract for sources that return their current notifications as UI data, with cancellation
 * support.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.Gulliver.Notifications;

public interface IFetchNotificationService
{
    Task<IList<NotificationUIData>> GetNotificationsAsync(CancellationToken cancellationToken);
}
