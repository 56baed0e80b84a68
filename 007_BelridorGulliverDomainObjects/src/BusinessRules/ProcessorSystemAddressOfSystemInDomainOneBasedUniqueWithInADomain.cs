/*
 * Rejects a processor-system number (AddressOfSystemInDomainOneBased) that another processor
 * system already uses among those returned by the ancestor domain's GetChildProcessorSystems. The
 * processor system itself is excluded, so setting its current number again passes. For example,
 * with systems numbered 1 and 2 in one domain, changing the first to 2 fails and changing it to 3
 * passes.
 */
using System;
using System.Linq;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class ProcessorSystemAddressOfSystemInDomainOneBasedUniqueWithInADomain : PreValidationBusinessRuleBase
    {

        private ProcessorSystemAddressOfSystemInDomainOneBasedUniqueWithInADomain(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        public static ProcessorSystemAddressOfSystemInDomainOneBasedUniqueWithInADomain Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new ProcessorSystemAddressOfSystemInDomainOneBasedUniqueWithInADomain(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// validates the rule.
        /// </summary>
        /// <param name="target"></param>
        /// <param name="propertyValue"></param>
        /// <returns></returns>
        protected override bool ValidateRule(IDomainObject target, Object propertyValue)
        {
            // Validate that ps.AddressOfSystemInDomainOneBased is unique for a given domain.
            ProcessorSystem ps = (ProcessorSystem)target;
            // Finds the nearest Domain ancestor of the processor system and lists that domain's
            // child processor systems.
            var domainObjList = (ps.GetAncestorObject(ObjectType.Domain) as Domain).GetChildProcessorSystems();
            // The unboxing cast needs the value to be boxed as exactly UInt32; any other boxed
            // type throws InvalidCastException.
            UInt32 addressOfSystemInDomainOneBased = (UInt32)(propertyValue);

            if (domainObjList.Any(p => p.AddressOfSystemInDomainOneBased == addressOfSystemInDomainOneBased && p != ps))
            {
                return false;
            }

            return true;
        }
    }
}
