/*
 * Rejects moving a switch leg into an area while that switch leg is still associated with a zone,
 * checked before the move command runs. Only MoveChildCommand is inspected; every other command
 * leaves the child null and passes.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class SwitchLegWithAssociatedZonesCanNotBeMovedToDifferentArea : PreValidationBusinessRuleBase
    {
        private SwitchLegWithAssociatedZonesCanNotBeMovedToDifferentArea(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        public static SwitchLegWithAssociatedZonesCanNotBeMovedToDifferentArea Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new SwitchLegWithAssociatedZonesCanNotBeMovedToDifferentArea(commandType, domainObjectType, errorMessageStringKey);
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            DomainObjectBase child = null;
            if (command is MoveChildCommand moveChildCommand)
            {
                child = moveChildCommand.Child;
            }

            // All three conditions must hold to fail. A zoned switch leg moved under a target that
            // is not an area passes, and so does an unzoned one moved into an area.
            if (child is SwitchLeg switchLeg && target is Area && switchLeg.AssociatedZone != null)
            {
                return false;
            }

            return true;
        }
    }
}
