/*
 * Command that adds a user alert configuration with a given notification frequency under a User
 * target. It delegates to the user's internal add method and keeps the configuration that method
 * creates.
 */
using System;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects.Alerts;
using Belridor.Gulliver.Infrastructure.AlertFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    class AddUserAlertConfigurationCommand : CommandBase
    {
        UserAlertConfiguration userAlertConfiguration;

        /// <summary>
        /// Frequency captured at construction and passed unchanged to every execution.
        /// </summary>
        UserNotificationFrequency notificationFrequency;

        public AddUserAlertConfigurationCommand(User parent, UserNotificationFrequency notificationFrequency) : base(parent)
        {
            this.notificationFrequency = notificationFrequency;
        }

        protected override void ExecuteDo()
        {
            userAlertConfiguration = ((User)Target).AddNewChildUserAlertConfigurationInternal(notificationFrequency);
        }

        protected override void UndoDo()
        {
            throw new NotImplementedException();
        }

        public override object[] CommandParameters
        {
            // Reports the target user and the frequency as the command's parameters.
            get { return new object[] { Target, this.notificationFrequency }; }
        }

        protected override string GetName()
        {
            return this.GetType().Name;
        }
    }
}
