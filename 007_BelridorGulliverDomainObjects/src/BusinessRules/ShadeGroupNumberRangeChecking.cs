/*
 * Requires shade group numbers to lie between 1 and maxValue inclusive. This is checked when the
 * number property is set directly, and when a command adds a shade group to an area or adds a
 * graphical shade switch leg. When a command carries no number, the number the parent would hand
 * out next is checked instead, so the rule fails if that next number would fall outside the range.
 */
using System;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Commands;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Validating the Value passed to the Properties like ShadeGroupNumber etc is with in Range.
    /// </summary>
    internal class ShadeGroupNumberRangeChecking : PreValidationBusinessRuleBase
    {
        #region Constants

        /// <summary>
        /// Inclusive upper bound used by both ValidateRule overloads. The lower bound of 1 is
        /// written out at each check.
        /// </summary>
        const int maxValue = 999;

        #endregion Constants

        #region Constructors

        /// <summary>
        /// Property-bound form, for validating a number about to be set on the named property.
        /// </summary>
        private ShadeGroupNumberRangeChecking(Type domainObjectType, String propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        /// <summary>
        /// Command-bound form. The base constructor receives the command type first.
        /// </summary>
        private ShadeGroupNumberRangeChecking(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Create an instance of <see cref="ShadeGroupNumberRangeChecking"/>.
        /// </summary>
        /// <param name="domainObjectType">Type of the <see cref="DomainObject"/>.</param>
        /// <param name="propertyName">Name of the Property</param>
        /// <param name="errorMessageStringKey">Name of the property associated with the business rule.</param>
        /// <returns>ShadeGroupNumberRangeChecking rule</returns>
        public static ShadeGroupNumberRangeChecking Create(Type domainObjectType, String propertyName, I18NStringKey errorMessageStringKey)
        {
            return new ShadeGroupNumberRangeChecking(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// Create an instance of <see cref="ShadeGroupNumberRangeChecking"/>.
        /// </summary>
        /// <param name="domainObjectType">Type of the <see cref="DomainObject"/>.</param>
        /// <param name="commandType">Type of the <see cref="Command"/>.</param>
        /// <param name="errorMessageStringKey">Name of the property associated with the business rule.</param>
        /// <returns>ShadeGroupNumberRangeChecking rule</returns>
        public static ShadeGroupNumberRangeChecking Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new ShadeGroupNumberRangeChecking(domainObjectType, commandType, errorMessageStringKey);
        }

        /// <summary>
        /// Implements the actual logic of this business rule.
        /// In ShadeGroup number is checked with in the range of 1 to 999.
        /// Note, this validation is performed on value that is being set (not on the already set value of property).
        /// </summary>
        /// <param name="target">The target DomainObject, on which, this rule is being validated.</param>
        /// <param name="propertyValue">Candidate value for the property for which, rule is being validated.</param>
        /// <returns>True if the business rules succeeds, otherwise false.</returns>
        protected override Boolean ValidateRule(IDomainObject target, Object propertyValue)
        {
            // Targets that are not shade groups pass without their value being converted.
            if (target is ShadeGroup)
            {
                // Convert.ToUInt32 throws for negative or non-numeric values, so 0 is the only
                // below-range value that reaches the test. For example, 0 fails, 1 and 999 pass,
                // and 1000 fails.
                uint shadeGroupNumber = Convert.ToUInt32(propertyValue);
                if (shadeGroupNumber < 1 || shadeGroupNumber > maxValue)
                {
                    return false;
                }               
            }
            return true;
        }

        /// <summary>
        /// Implements the actual logic of this business rule for AddNewShadeGroupToAreaCommand.
        /// for AddNewShadeGroupToAreaCommand the Shade group number is with in the range check.
        /// </summary>
        /// <param name="command">The command that is being validated.</param>
        /// <param name="target">The target domain object of the command.</param>
        /// <returns>True if the business rules succeeds, otherwise false.</returns>
        protected override Boolean ValidateRule(ICommand command, IDomainObject target)
        {
            // Only Area targets are checked. Any other target passes, as do commands of other
            // types.
            Area parentArea = target as Area;
            if (parentArea != null)
            {
                if (command is AddNewShadeGroupToAreaCommand)
                {
                    uint number = 0;
                    var addShadeGroupCommand = command as AddNewShadeGroupToAreaCommand;
                    // An explicit number on the command wins. Otherwise the area's next shade
                    // group number is checked, as the one the new group would presumably receive.
                    if (addShadeGroupCommand.ShadeGroupNumber.HasValue)
                    {
                        number = addShadeGroupCommand.ShadeGroupNumber.Value;
                    }
                    else
                    {
                        number = parentArea.GetNextShadeGroupNumber();
                    }
                    if (number < 1 || number > maxValue)
                    {
                        return false;
                    }
                }
                else if (command is AddNewGraphicalShadeSwitchLegCommand)
                {
                    uint number = 0;
                    // For a graphical shade switch leg, the next number comes from the command's
                    // AssociatedDOParent rather than from the target area.
                    number = ((AddNewGraphicalShadeSwitchLegCommand)command).AssociatedDOParent.GetNextShadeGroupNumber();
                    if (number < 1 || number > maxValue)
                    {
                        return false;
                    }
                }
                   
            }  
            // Reached when the number is in range or when nothing applicable was checked.
            return true;
        }

        #endregion Methods
    }
}
