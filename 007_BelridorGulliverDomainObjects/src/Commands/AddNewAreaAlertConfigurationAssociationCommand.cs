/*
 * Links an area to an alert configuration. The configuration is the target and the area is passed
 * in. ExecuteDo asks the configuration to create the association and keeps it, and
 * CommandParameters returns the configuration and the area in that order.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using System;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal class AddNewAreaAlertConfigurationAssociationCommand : CommandBase
    {
        private Alerts.AreaAlertConfigurationAssociation areaAlertConfigurationAssociation;
        private Area associatedArea;

        #region Constructors

        /// <summary>
        /// Allocates and initializes a new instance of AddNewAreaAlertConfigurationAssociationCommand
        /// </summary>
        internal AddNewAreaAlertConfigurationAssociationCommand(Alerts.AlertConfiguration parent, Area associatedArea)
            :
            base(parent)
        {
            this.associatedArea = associatedArea;
        }

        #endregion

        #region Internal Methods

        protected override void ExecuteDo()
        {
            // Target must be an AlertConfiguration, the type the constructor takes. The
            // association it returns is stored in areaAlertConfigurationAssociation.
            areaAlertConfigurationAssociation = ((Alerts.AlertConfiguration)Target).AddNewAreaAlertConfigurationAssociationInternal(associatedArea);
        }

        protected override string GetName()
        {
            return "AddNewAreaAlertConfigurationAssociationCommand";
        }

        public override object[] CommandParameters
        {
            get
            {
                return new object[] { Target, associatedArea };
            }
        }

        protected override void UndoDo()
        {
            throw new NotImplementedException();
        }

        #endregion

    }
}
