/*
 * Rejects a processor system number that appears in ProcessorSystem.InvalidSystemNumbersOneBased,
 * checked before the value is accepted. The static Create factory is the only way to build the
 * rule, because the constructor is private.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    class ProcessorSystemNumberShouldNotConflictWithReservedPortValue : PreValidationBusinessRuleBase
    {
        private ProcessorSystemNumberShouldNotConflictWithReservedPortValue(System.Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        public static ProcessorSystemNumberShouldNotConflictWithReservedPortValue Create(System.Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new ProcessorSystemNumberShouldNotConflictWithReservedPortValue(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// Only a ProcessorSystem target can fail. The value is converted to uint before the type
        /// test, so it is converted for every target. A ProcessorSystem fails only when its number
        /// is in the reserved set, and any other target passes.
        /// </summary>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            ProcessorSystem processorSystem = target as ProcessorSystem;
            uint intValue = System.Convert.ToUInt32(propertyValue);
            if (processorSystem != null
                    && ProcessorSystem.InvalidSystemNumbersOneBased.Contains(intValue))
            {
                return false;
            }
            return true;
        }
    }
}
