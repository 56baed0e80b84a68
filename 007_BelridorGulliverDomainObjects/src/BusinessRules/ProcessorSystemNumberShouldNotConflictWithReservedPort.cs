/*
 * Raises a post-validation warning for a processor system whose one-based system number is one of
 * ProcessorSystem.InvalidSystemNumbersOneBased. The rule is always bound to ProcessorSystem with a
 * fixed message key, so Create takes no arguments. A failing system gets a ValidationError whose
 * text includes its number and FullPath.
 */
using System;
using System.Linq;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class ProcessorSystemNumberShouldNotConflictWithReservedPort : PostValidationBusinessRuleBase
    {
        private ProcessorSystemNumberShouldNotConflictWithReservedPort() :
            base(typeof(ProcessorSystem), true, (I18NStringKey)30746, BusinessRuleSeverity.Warning)
        {

        }

        public static ProcessorSystemNumberShouldNotConflictWithReservedPort Create()
        {
            return new ProcessorSystemNumberShouldNotConflictWithReservedPort();
        }

        protected override ValidationError ValidateRule(IDomainObject target)
        {
            // Other targets, and numbers not in the set, return null, which means no warning.
            if (target is ProcessorSystem)
            {
                ProcessorSystem processorSystem = (ProcessorSystem)target;
                if (ProcessorSystem.InvalidSystemNumbersOneBased.Contains(processorSystem.AddressOfSystemInDomainOneBased))
                {
                    return new ValidationError(
                        BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)30745, processorSystem.AddressOfSystemInDomainOneBased, processorSystem.FullPath),
                        errorMessage, BusinessRuleSeverity.Warning);
                }
            }

            return null;
        }
    }
}
