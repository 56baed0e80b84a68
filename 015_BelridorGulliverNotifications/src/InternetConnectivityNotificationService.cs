/*
 * Keeps one banner in step with internet availability: it is shown while offline and removed once
 * back online. Start applies the current state and then subscribes to
 * RemoteServiceUtilities.OnInternetStatusChanged, and each event runs the same UpdateNotification.
 * Stop, which OnCleanUp also calls, unsubscribes. Both states use one fixed id, so adding and
 * removing act on the same entry.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Belridor.Gulliver.Notifications
{
    public class InternetConnectivityNotificationService : Singleton<InternetConnectivityNotificationService>
    {
        private const string InternetNotificationMessageId = "Internet-Connection";

        private InternetConnectivityNotificationService()
        {

        }

        /// <summary>
        /// Contains no await, so it completes synchronously; each call adds another subscription,
        /// and each Stop removes only one.
        /// </summary>
        public async Task Start()
        {
            // The current state is applied before subscribing, so the banner is right even if no
            // change event ever arrives.
            UpdateNotification(RemoteServiceUtilities.IsconnectedToInternet);
            RemoteServiceUtilities.OnInternetStatusChanged += InternetStatusChanged;
        }

        private void InternetStatusChanged(object sender, bool isInternetAvailable)
        {
            UpdateNotification(isInternetAvailable);
        }

        private void UpdateNotification(bool isInternetAvailable)
        {
            if (isInternetAvailable)
            {
                NotificationManager.Instance.RemoveInvalidNotifications(new List<string> { InternetNotificationMessageId });
            }
            else
            {
                NotificationManager.Instance.AddOrUpdateNotifications(new List<NotificationUIData> { CreateNotification() });
            }
        }

        private NotificationUIData CreateNotification()
        {
            return new NotificationUIData(new NotificationDto
            {
                MessageId = InternetNotificationMessageId,
                MessageText = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.InternetAvailabilityMessage),
                DisplayType = NotificationDisplayType.Banner,
                Priority = 5,
            });
        }

        public void Stop()
        {
            RemoteServiceUtilities.OnInternetStatusChanged -= InternetStatusChanged;
        }

        protected override void OnCleanUp()
        {
           Stop();
        }
    }
}
