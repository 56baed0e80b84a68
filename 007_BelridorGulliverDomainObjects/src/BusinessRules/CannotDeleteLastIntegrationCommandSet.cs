/*
 * Refuses to delete an integration command set when it is the last editable one under its
 * root-area parent. ValidateRule goes from the targeted set up to its parent, counts the sibling
 * sets whose IsEditable is true, and returns false when that count is exactly one. The instance is
 * built only through Create.
 */
using Belridor.Gulliver.DomainObjects.Interfaces;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// This class represents when atleast one integration command set must be their to control integration.
    /// </summary>
    internal class CannotDeleteLastIntegrationCommandSet : PreValidationBusinessRuleBase
    {
        private CannotDeleteLastIntegrationCommandSet(Type commnadType, Type domainObjectType, I18NStringKey errorMessageStringKey) :
            base(commnadType, domainObjectType, errorMessageStringKey)
        {
        }

        /// <summary>
        /// Creates an instance of <see cref="CannotDeleteLastIntegrationCommandSet"/>.
        /// </summary>
        /// <param name="commnadType">Type of command for which this Business Rule must be validated.</param>
        /// <param name="domainObjectType">Type of domain object for which this Business Rule must be validated.</param>
        /// <param name="errorMessageStringKey">Error Message to be displayed when command will be validated against this business rule and returns false.</param>
        /// <returns>Instance of <see cref="CannotDeleteLastIntegrationCommandSet"/></returns>
        public static CannotDeleteLastIntegrationCommandSet Create(Type commnadType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new CannotDeleteLastIntegrationCommandSet(commnadType, domainObjectType, errorMessageStringKey);
        }

        /// <summary>
        /// Validates the business rule for the given <paramref name="command"/> and <paramref name="target"/>.
        /// </summary>
        /// <param name="command">Command for which this Business Rule must be validated.</param>
        /// <param name="target">Domain Object for which this Business Rule must be validated.</param>
        /// <returns>True, if valid; <see langword="false"/>, otherwise.</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Both casts are unchecked: the target must be an IntegrationCommandSet and its
            // BelridorParent must implement IRootAreaParent, otherwise an InvalidCastException is
            // thrown.
            IRootAreaParent rootAreaParent = (IRootAreaParent)((IntegrationCommandSet)target).BelridorParent;
            // Only editable sets are counted, so non-editable sets never hold up the last editable
            // one. With two editable sets and three non-editable ones the count is 2 and the
            // delete passes. The lambda parameter is named integrationCommand, but each item it
            // sees is a set.
            if (rootAreaParent.ObservableIntegrationCommandSets.Where(integrationCommand => integrationCommand.IsEditable).Count() == 1)
            {
                return false;
            }

            // Reached when the editable count is zero or two and more.
            return true;
        }
    }
}
