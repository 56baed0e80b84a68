/*
 * Returns the user's alert configuration for one notification frequency. It reuses the first child
 * configuration whose frequency matches, and asks the user to add a new one only when none
 * matches.
 */
using Belridor.Gulliver.Infrastructure.AlertFramework;

namespace Belridor.Gulliver.DomainObjects.Alerts
{
    class UserAlertConfigurationFlyweightFactory
    {
        internal static UserAlertConfiguration GetUserAlertConfigurationFor(User user, UserNotificationFrequency notificationFrequency)
        {
            UserAlertConfiguration userAlertConfigurationFor = null;
            foreach (UserAlertConfiguration userAlertConfiguration in user.GetChildUserAlertConfigurations())
            {
                if (userAlertConfiguration.UserNotificationFrequency == notificationFrequency)
                {
                    userAlertConfigurationFor = userAlertConfiguration;
                    break;
                }
            }

            // A miss ends in creation, never in null. For a user whose children all have other
            // frequencies, this call adds a configuration for the requested frequency and returns
            // it.
            if (userAlertConfigurationFor == null)
            {
                userAlertConfigurationFor = user.AddNewUserAlertConfiguration(notificationFrequency);
            }

            return userAlertConfigurationFor;
        }
    }
}
