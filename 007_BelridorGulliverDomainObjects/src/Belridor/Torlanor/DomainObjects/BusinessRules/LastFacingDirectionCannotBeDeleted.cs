/*
 * Blocks deleting a facing direction when it is the only one left under its Hyperion parent.
 */
using System;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class LastFacingDirectionCannotBeDeleted : PreValidationBusinessRuleBase
    {
        private LastFacingDirectionCannotBeDeleted(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        { }

        public static LastFacingDirectionCannotBeDeleted Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new LastFacingDirectionCannotBeDeleted(commandType, domainObjectType, errorMessageStringKey);
        }

        /// <summary>
        /// The target is cast to FacingDirection and throws for other types. Only a DeleteCommand
        /// on a direction whose parent's ObjectType is Hyperion is checked: with two child
        /// directions the delete passes, and with one it returns false. Other commands and parents
        /// pass.
        /// </summary>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            FacingDirection facingDirection = (FacingDirection)target;

            if (command is DeleteCommand && facingDirection.BelridorParent.ObjectType == ObjectType.Hyperion && ((HyperionInfo)facingDirection.BelridorParent).GetChildFacingDirections().Count == 1)
            {
                return false;
            }
            return true;
        }
    }
}
