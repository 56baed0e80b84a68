/*
 * Command that adds an association between a UserAreaAlertConfiguration target and a given
 * UserAlertConfiguration. Execution delegates to the target's internal add method and stores the
 * association that method returns.
 */
using System;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects.Alerts;
using Belridor.Gulliver.Infrastructure.AlertFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    public class AddNewUserAreaAlertConfigurationAssociationCommand : CommandBase
    {
        UserAreaAlertConfigurationAssociation userAreaAlertConfigurationAssociation;

        UserAlertConfiguration associatedUserAlertConfig;

        internal AddNewUserAreaAlertConfigurationAssociationCommand(UserAreaAlertConfiguration parent, UserAlertConfiguration userAlertConfiguration) : base(parent)
        {
            associatedUserAlertConfig = userAlertConfiguration;
        }

        protected override void ExecuteDo()
        {
            // Target is the UserAreaAlertConfiguration passed to the constructor, so this cast
            // holds for instances built through it.
            userAreaAlertConfigurationAssociation = ((UserAreaAlertConfiguration)Target).AddNewChildUserAreaAlertConfigurationAssociationInternal(associatedUserAlertConfig);
        }

        protected override void UndoDo()
        {
            throw new NotImplementedException();
        }

        public override object[] CommandParameters
        {
            // Reports the target and the associated user alert configuration as the command's
            // parameters.
            get { return new object[] { Target, this.associatedUserAlertConfig }; }
        }

        protected override string GetName()
        {
            return this.GetType().Name;
        }
    }
}
