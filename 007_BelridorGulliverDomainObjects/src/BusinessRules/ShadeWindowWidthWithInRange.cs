/*
 * Checks every window width carried by an AddNewGraphicalShadeSwitchLegCommand against the limits
 * that DomainObjectUtilities applies to shade and blind models. That lookup returns a warning
 * string key for a width out of range, or null when the width fits. On a failure, the rule
 * replaces its own error message key with the returned key, so the reported message is the one for
 * that width.
 */
using System;
using System.Linq;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Validating the Value passed to the Properties like ShadeWindowWidth etc is with in Range.
    /// </summary>
    internal class ShadeWindowWidthWithInRange : PreValidationBusinessRuleBase
    {
        #region Constructors

        /// <summary>
        /// The base constructor receives the command type first, then the domain object type.
        /// </summary>
        private ShadeWindowWidthWithInRange(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Create an instance of <see cref="ShadeWindowWidthWithInRange"/>.
        /// </summary>
        /// <param name="commandType">Type of the <see cref="Command"/>.</param>
        /// <param name="domainObjectType">Type of the <see cref="DomainObject"/>.</param>
        /// <param name="errorMessageStringKey">Name of the property associated with the business rule.</param>
        /// <returns>ShadeWindowWidthWithInRange rule</returns>
        public static ShadeWindowWidthWithInRange Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            // Create takes the command type first but passes the arguments to the constructor in
            // the order domain object type, command type.
            return new ShadeWindowWidthWithInRange(domainObjectType, commandType, errorMessageStringKey);
        }

        /// <summary>
        /// In ShadeWindowWidth is checked with in the range of Min and Max Values.
        /// </summary>
        /// <param name="command">The command that is being validated.</param>
        /// <param name="target">The target domain object of the command.</param>
        /// <returns>True if the business rules succeeds, otherwise false.</returns>
        protected override Boolean ValidateRule(ICommand command, IDomainObject target)
        {
            Boolean isSuccess = true;

            // Commands of other types pass.
            if (command is AddNewGraphicalShadeSwitchLegCommand)
            {
                AddNewGraphicalShadeSwitchLegCommand cmd = (AddNewGraphicalShadeSwitchLegCommand)command;

                // A null width list passes, and so does an empty one, because All over no items is
                // true.
                if (cmd.WindowWidths != null)
                {
                    // All stops at the first invalid width, so the message key left on the rule
                    // belongs to that width.
                    isSuccess = cmd.WindowWidths.All(width => IsShadeSwitchlegWindowWidthValid(width));
                }
            }

            return isSuccess;
        }
        #endregion Methods

        /// <summary>
        /// This method checks if window width is within Shade and Blind models ranges
        /// </summary>
        /// <param name="width">window width</param>
        /// <returns>bool value</returns>
        private bool IsShadeSwitchlegWindowWidthValid(double width)
        {
            // A null key means the width is within range.
            I18NStringKey key = DomainObjectUtilities.GetShadeSwitchlegWindowWidthValidationWarningStringKey(width);
            if (key != null)
            {
                // Overwrites the rule's errorMessageStringKey, so the failure is reported with the
                // specific key for this width.
                this.errorMessageStringKey = key;
            }

            return key == null;
        }
    }
}
