/*
 * Adds a new alert configuration of one alert type to an alert settings object, which is the
 * command's target. ExecuteDo lets AlertSettings create the configuration and keeps what it
 * returns. CommandParameters reads back the settings and the type.
 */
using Belridor.Gulliver.Infrastructure.AlertFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using System;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal class AddNewAlertConfigurationCommand : CommandBase
    {
        private Alerts.AlertConfiguration alertConfiguration;
        private AlertTypes alertType;

        #region Constructors

        /// <summary>
        /// Allocates and initializes a new instance of AddNewAlertConfigurationCommand
        /// </summary>
        internal AddNewAlertConfigurationCommand(Alerts.AlertSettings parent, AlertTypes t)
            :
            base(parent)
        {
            this.alertType = t;
        }

        #endregion

        #region Internal Methods

        protected override void ExecuteDo()
        {
            // Target is cast back to AlertSettings, the type the constructor takes. The created
            // configuration is kept in alertConfiguration.
            alertConfiguration = ((Alerts.AlertSettings)Target).AddNewChildAlertConfigurationInternal(alertType);
        }

        protected override string GetName()
        {
            return "AddNewAlertConfigurationCommand";
        }

        public override object[] CommandParameters
        {
            get
            {
                return new object[] { Target, alertType };
            }
        }

        protected override void UndoDo()
        {
            throw new NotImplementedException();
        }

        #endregion

    }
}
