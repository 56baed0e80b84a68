/*
 * Rejects a missing or unsupported integration-device connection type on a ThirdPartyDevice. The
 * decision is left to the value's own IsValidForCurrentProductType. All other targets and property
 * names pass.
 */
using System;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{

    /// <summary>
    /// A property rule whose error code is fixed and whose message key comes from the caller.
    /// </summary>
    internal class ValidateIntegrationDeviceConnectionTypeRule : PreValidationBusinessRuleBase
    {
        private ValidateIntegrationDeviceConnectionTypeRule(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            // The error code is fixed here, whatever message key the caller supplies.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.IntegrationDeviceConnectionTypeNotValid;
        }

        public static ValidateIntegrationDeviceConnectionTypeRule Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            // The private constructor makes this the only way to build the rule.
            return new ValidateIntegrationDeviceConnectionTypeRule(domainObjectType, propertyName, errorMessageStringKey);
        }

        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            bool isValid = true;
            // Both the target type and the configured property name must match; otherwise the rule
            // passes without a check.
            if ((target is ThirdPartyDevice) && (PropertyName.Equals(DBFieldNames.IntegrationDeviceConnectionType)))
            {
                if (propertyValue != null)
                {
                    // The value must be a boxed IntegrationDeviceConnectionType, and that value's
                    // own method makes the decision against the current product type.
                    isValid = ((IntegrationDeviceConnectionType)propertyValue).IsValidForCurrentProductType();
                }
                else
                {
                    // A null connection type always fails.
                    isValid = false;
                }
            }
            return isValid;
        }
    }

}
