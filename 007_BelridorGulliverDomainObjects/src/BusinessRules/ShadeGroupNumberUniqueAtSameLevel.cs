/*
 * Rejects a shade group number that another shade group in the same area already uses. The
 * property path checks the candidate against the siblings of the group being renumbered. The
 * command paths check a group moved into an area by its current number, and a new group added with
 * an explicit number. All of these feed CheckDuplicate, which skips the group under test and
 * compares the rest.
 */
using System;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Pre-validation rule that the two Create overloads bind either to a property or to a command
    /// type.
    /// </summary>
    internal class ShadeGroupNumberUniqueAtSameLevel : PreValidationBusinessRuleBase
    {
        #region Constructors

        private ShadeGroupNumberUniqueAtSameLevel(Type domainObjectType, String propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        private ShadeGroupNumberUniqueAtSameLevel(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Create an instance of <see cref="ShadeGroupNumberUniqueAtSameLevel"/>.
        /// </summary>
        /// <param name="domainObjectType">Type of the <see cref="DomainObject"/>.</param>
        /// <param name="propertyName">Name of the Property</param>
        /// <param name="errorMessageStringKey">Name of the property associated with the business rule.</param>
        /// <returns>ShadeGroupNumberUniqueAtSameLevel rule</returns>
        public static ShadeGroupNumberUniqueAtSameLevel Create(Type domainObjectType, String propertyName, I18NStringKey errorMessageStringKey)
        {
            return new ShadeGroupNumberUniqueAtSameLevel(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// Create an instance of <see cref="ShadeGroupNumberUniqueAtSameLevel"/>.
        /// </summary>
        /// <param name="domainObjectType">Type of the <see cref="DomainObject"/>.</param>
        /// <param name="commandType">Type of the <see cref="Command"/>.</param>
        /// <param name="errorMessageStringKey">Name of the property associated with the business rule.</param>
        /// <returns>ShadeGroupNumberUniqueAtSameLevel rule</returns>
        public static ShadeGroupNumberUniqueAtSameLevel Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new ShadeGroupNumberUniqueAtSameLevel(domainObjectType, commandType, errorMessageStringKey);
        }

        /// <summary>
        /// Implements the actual logic of this business rule.
        /// In this business rule, new ShadeGroupNumber value is tested for duplication with the area from where this ShadeGroup object is assigned.
        /// Note, this validation is performed on value that is being set (not on the already set value of property).
        /// </summary>
        /// <param name="target">The target DomainObject, on which, this rule is being validated.</param>
        /// <param name="propertyValue">Candidate value for the property for which, rule is being validated.</param>
        /// <returns>True if the business rules succeeds, otherwise false.</returns>
        protected override Boolean ValidateRule(IDomainObject target, Object propertyValue)
        {
            // Cast the parameter "target" to a ShadeGroup.
            ShadeGroup shadeGroup = (ShadeGroup)target;
            // The parent must be an Area, because the cast throws otherwise.
            var area = (Area)shadeGroup.BelridorParent;

            // The candidate is converted to uint first, so negative or non-numeric values throw
            // before any comparison is made.
            return CheckDuplicate(shadeGroup, area, Convert.ToUInt32(propertyValue));
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            var area = (Area)target;
            // The target is the destination area of the move or add.
            if (command is MoveChildCommand)
            {
                var child = ((MoveChildCommand)command).Child;
                if (child is ShadeGroup)
                {
                    // A moved group is checked with the number it already has, excluding itself,
                    // so it fails only if the destination area holds another group with that
                    // number.
                    return CheckDuplicate((ShadeGroup)child, area, ((ShadeGroup)child).ShadeGroupNumber);
                }
            }
            else if (command is AddNewShadeGroupToAreaCommand)
            {
                uint? shadeGroupNumber = ((AddNewShadeGroupToAreaCommand)command).ShadeGroupNumber;
                // An add command without a number passes this rule, because there is nothing to
                // compare yet.
                if (shadeGroupNumber.HasValue)
                {
                    // A null child means nothing is excluded, since the new group is not yet among
                    // the area's groups.
                    return CheckDuplicate(null, area, shadeGroupNumber.Value);
                }
            }
            return true;
        }

        /// <summary>
        /// Returns false at the first sibling with the same number, and true if none matches,
        /// including when the area has no shade groups.
        /// </summary>
        private static bool CheckDuplicate(ShadeGroup child, Area parent, uint shadeGroupNumber)
        {
            foreach (ShadeGroup shadeGroup in parent.GetShadeGroups())
            {
                if (child != null && child.Equals(shadeGroup))
                {
                    continue;
                }

                // For example, siblings numbered 1, 2 and 5 make a candidate of 5 fail and a
                // candidate of 3 pass.
                if (Convert.ToInt32(shadeGroupNumber) == shadeGroup.ShadeGroupNumber)
                {
                    return false;
                }
            }
            return true;
        }

        #endregion Methods
    }
}
