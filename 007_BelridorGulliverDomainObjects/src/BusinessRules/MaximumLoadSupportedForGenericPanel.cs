/*
 * Checks a proposed load-count property value on an enclosure against the maximum loads its power
 * panel type supports. The rule passes or throws a PreValidationException that carries that
 * maximum; it never returns false.
 */
using System;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    class MaximumLoadSupportedForGenericPanel : PreValidationBusinessRuleBase
    {

        private MaximumLoadSupportedForGenericPanel(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey) : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        public static MaximumLoadSupportedForGenericPanel Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new MaximumLoadSupportedForGenericPanel(domainObjectType, propertyName, errorMessageStringKey);
        }

        #region PreValidationBusinessRuleBase Members

        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            bool result = true;
            int loads = 0;
            // The value is parsed from its string form. A non-numeric value leaves loads at 0,
            // which passes.
            int.TryParse(propertyValue.ToString(), out loads);
            Enclosure enlosure = target as Enclosure;
            // Targets that are not enclosures, or that have no power panel model solution, are not
            // checked.
            if (enlosure != null && enlosure.PowerPanelModelSolution != null)
            {
                // A count equal to the maximum passes. Only a count above it is refused.
                if (enlosure.PowerPanelModelSolution.PanelType.GetMaxLoadsSupported() < loads)
                {
                    // Throws instead of returning false so that the error message can be given the
                    // panel's limit as an argument.
                    throw new PreValidationException(errorMessageStringKey, enlosure.PowerPanelModelSolution.PanelType.GetMaxLoadsSupported());

                }
            }
            return result;
        }

        #endregion
    }
}
