/*
 * Declares a property-bound pre-validation rule that adds only a factory, so any checking it does
 * comes from PreValidationBusinessRuleBase.
 */
using System;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    class SecondOperandRangeValidation : PreValidationBusinessRuleBase
    {
        private SecondOperandRangeValidation(Type domainObjectType,
            string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        /// <summary>
        /// Builds the rule for the given domain object type, property name and error message key;
        /// the constructor is private, so this factory is the only way to create one.
        /// </summary>
        public static SecondOperandRangeValidation Create(Type domainObjectType,
            string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new SecondOperandRangeValidation(domainObjectType,
                propertyName, errorMessageStringKey);
        }
    }
}
