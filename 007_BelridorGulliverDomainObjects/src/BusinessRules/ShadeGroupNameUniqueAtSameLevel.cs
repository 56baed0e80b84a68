/*
 * Keeps shade group names unique among the shade groups of one area, comparing them
 * case-insensitively under the invariant culture. One ValidateRule handles a direct name change by
 * comparing the candidate with the siblings of the group being renamed. The other handles adding a
 * group to an area, or moving a group or graphical shape into one, with the destination area as
 * the target. Each Create overload picks the matching base constructor, so a given rule instance
 * is bound either to a property or to a command type.
 */
using System;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Commands;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Ensure that there is only one ShadeGroup with a specified Area name at a given level.
    /// </summary>
    internal class ShadeGroupNameUniqueAtSameLevel : PreValidationBusinessRuleBase
    {
        #region Constructors

        /// <summary>
        /// Property-bound form, used when the rule validates a value being set on a named property.
        /// </summary>
        private ShadeGroupNameUniqueAtSameLevel(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        /// <summary>
        /// Command-bound form. Note that the base constructor takes the command type before the
        /// domain object type.
        /// </summary>
        private ShadeGroupNameUniqueAtSameLevel(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Create an instance of <see cref="ShadeGroupNameUniqueAtSameLevel"/>.
        /// </summary>
        /// <param name="domainObjectType">Type of the <see cref="DomainObject"/>.</param>
        /// <param name="propertyName">Name of the Property</param>
        /// <param name="errorMessageStringKey">Name of the property associated with the business rule.</param>
        /// <returns>ShadeGroupNameUniqueAtSameLevel rule</returns>
        public static ShadeGroupNameUniqueAtSameLevel Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            // Builds the property-bound rule, so only the ValidateRule overload that takes a
            // property value applies to it.
            return new ShadeGroupNameUniqueAtSameLevel(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// Create an instance of <see cref="ShadeGroupNameUniqueAtSameLevel"/>.
        /// </summary>
        /// <param name="domainObjectType">Type of the <see cref="DomainObject"/>.</param>
        /// <param name="commandType">Type of the <see cref="Command"/>.</param>
        /// <param name="errorMessageStringKey">Name of the property associated with the business rule.</param>
        /// <returns>ShadeGroupNameUniqueAtSameLevel rule</returns>
        public static ShadeGroupNameUniqueAtSameLevel Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            // Builds the command-bound rule, so only the ValidateRule overload that takes a
            // command applies to it.
            return new ShadeGroupNameUniqueAtSameLevel(domainObjectType, commandType, errorMessageStringKey);
        }

        /// <summary>
        /// Validates SetPropertyValue commands.
        /// Check if any ShadeGroup with Area name exists on the same level.
        /// Validation will pass if no legs are found with same Area-name.
        /// </summary>
        /// <param name="target"> The target DomainObject, on which, this rule is being validated.</param>
        /// <param name="propertyValue">Candidate value for the property for which, rule is being validated.</param> 
        /// <returns>True if the business rules succeeds, otherwise false.</returns>
        protected override Boolean ValidateRule(IDomainObject target, object propertyValue)
        {
            // The target must be a ShadeGroup, and this check relies on its parent being an Area,
            // because the siblings compared are that area's shade groups.
            ShadeGroup shadeGroup = (ShadeGroup)target;
            Area parentArea = shadeGroup.BelridorParent as Area;
            foreach (ShadeGroup shadeGrp in parentArea.GetShadeGroups())
            {
                // The group being renamed is skipped, so keeping its own name or only changing its
                // case passes. "Blinds" against a sibling "BLINDS" fails. The candidate is
                // compared as given, without the trimming done on the command path.
                if (shadeGrp.Equals(shadeGroup) == false && string.Compare(propertyValue.ToString(), shadeGrp.Name, true, I18NManager.InvariantCulture) == 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Validates AddNewShadeGroupToAreaCommand, MoveChildCommand  and MoveGraphicalShapeCommands.
        /// Check if any ShadeGroup with Area name exists on the same level.
        ///  Validation will pass if no legs are found with same Area-name.
        /// </summary>
        /// <param name="command">The command that is being validated.</param>
        /// <param name="target">The target domain object of the command.</param>
        /// <returns>True if the business rules succeeds, otherwise false.</returns>
        protected override Boolean ValidateRule(ICommand command, IDomainObject target)
        {
            // The target is the area that will receive the new or moved shade group.
            Area parentArea = (Area)target;
            Boolean isSuccess = true;
            String newName = String.Empty;

            // For an add command the proposed name is trimmed with Utilities.TrimString before
            // comparing. There is no self-exclusion, because the group does not exist yet.
            if (command is AddNewShadeGroupToAreaCommand)
            {
                newName = ((AddNewShadeGroupToAreaCommand)command).ChildName;
                newName = Utilities.TrimString(newName);

                foreach (ShadeGroup shadeGroup in parentArea.GetShadeGroups())
                {
                    // A null name never counts as a clash, so the rule passes in that case.
                    if (newName != null && string.Compare(newName, shadeGroup.Name, true, I18NManager.InvariantCulture) == 0)
                    {
                        isSuccess = false;
                        break;
                    }
                }
            }
            else
            {
                // Only the two move command types supply a child for the check below.
                DomainObjectBase child = null;

                if (command is MoveChildCommand)
                {
                    child = ((MoveChildCommand)command).Child;
                }
                else if (command is MoveGraphicalShapeCommand)
                {
                    child = ((MoveGraphicalShapeCommand)command).Child;
                }

                // Moved children that are not shade groups pass without a name check.
                if (child.ObjectType == ObjectType.ShadeGroup)
                {
                    newName = child.Name;
                    newName = Utilities.TrimString(newName);

                    foreach (ShadeGroup shadeGroup in parentArea.GetShadeGroups())
                    {
                        // The moved group itself is excluded, so a group placed back into the area
                        // that already holds it does not clash with its own name.
                        if (shadeGroup.Equals(child) == false && string.Compare(newName, shadeGroup.Name, true, I18NManager.InvariantCulture) == 0)
                        {
                            isSuccess = false;
                            break;
                        }
                    }
                }
            }

            // The loops break at the first clash, so this is false as soon as one sibling shares
            // the name.
            return isSuccess;
        }

        #endregion Methods
    }
}
