/*
 * Keeps facing-direction names unique, ignoring case, among the children of one HyperionInfo. The
 * check runs in two situations. When a FacingDirection's name property is about to change, the new
 * value is compared with its siblings. When an AddNewChildCommand targets the HyperionInfo, the
 * requested child name is compared with every existing child. The two private constructors match
 * the property-bound and command-bound base forms, and each Create overload picks one.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using Belridor.Gulliver.DomainObjects.Commands;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class FacingDirectionNameUniqueAtSameLevel : PreValidationBusinessRuleBase
    {
        private FacingDirectionNameUniqueAtSameLevel(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        private FacingDirectionNameUniqueAtSameLevel(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base (commandType, domainObjectType, errorMessageStringKey)
        {
        }

        public static FacingDirectionNameUniqueAtSameLevel Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new FacingDirectionNameUniqueAtSameLevel(domainObjectType, propertyName, errorMessageStringKey);
        }

	    public static FacingDirectionNameUniqueAtSameLevel Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new FacingDirectionNameUniqueAtSameLevel(domainObjectType, commandType, errorMessageStringKey);
        }

        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // The target is cast to FacingDirection and its parent is read as a HyperionInfo; the
            // sibling list comes from that parent.
            FacingDirection currentFacingDirection = (FacingDirection)target;
            HyperionInfo hyperionInfo = currentFacingDirection.BelridorParent as HyperionInfo;
            foreach (FacingDirection facingDirection in hyperionInfo.GetChildFacingDirections())
            {
                // The object itself is skipped through Equals, so keeping its own name or changing
                // only its case passes. The invariant-culture, case-insensitive comparison makes
                // "North" and "north" duplicates.
                if (!facingDirection.Equals(currentFacingDirection) && String.Compare(propertyValue.ToString(), facingDirection.Name, true, I18NManager.InvariantCulture) == 0)
                {
                    return false;
                }
            }
            return true;
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            HyperionInfo hyperionInfo = (HyperionInfo)target;
            AddNewChildCommand addNewChildCommand = command as AddNewChildCommand;
            if (addNewChildCommand != null)
            {
                // Only the name returned by Utilities.TrimString is compared; if that name is
                // null, no comparison matches and the command passes.
                string childName = Utilities.TrimString(addNewChildCommand.ChildName);

                foreach (FacingDirection facingDirection in hyperionInfo.GetChildFacingDirections())
                {
                    if (childName != null && String.Compare(childName, facingDirection.Name, true, I18NManager.InvariantCulture) == 0)
                    {
                        return false;
                    }
                }
                return true;
            }
            // Commands other than AddNewChildCommand are not checked by this rule.
            return true;
        }
    }
}
