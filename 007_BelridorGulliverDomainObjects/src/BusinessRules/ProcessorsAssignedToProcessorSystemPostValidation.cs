/*
 * Raises a post-validation warning for a processor system whose assigned processors break its
 * limits. It first compares the number of assigned processors with MaximumProcessorsAllowed, then
 * checks each processor's one-based address against 16. It returns a ValidationError built from
 * localized strings for the first problem found, or null when both checks pass.
 */
using System;
using System.Text;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class ProcessorsAssignedToProcessorSystemPostValidation : PostValidationBusinessRuleBase
    {
        /// <summary>
        /// Localized-string reader, fetched once when the rule instance is constructed and used to
        /// build both error texts.
        /// </summary>
        IBelridorI18NReaderInstance i18Manager = BelridorI18NReader.GetReader().GetInstance();
        private ProcessorsAssignedToProcessorSystemPostValidation(Type domainObjectType, I18NStringKey errorMessageStringKey)
                    : base(domainObjectType, true, errorMessageStringKey, BusinessRuleSeverity.Warning)
        {

        }

        public static ProcessorsAssignedToProcessorSystemPostValidation Create(Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new ProcessorsAssignedToProcessorSystemPostValidation(domainObjectType, errorMessageStringKey);
        }

        /// <summary>
        /// This rule  Validates  ps  for Processor Address range and number of Processors assigned to  PS
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        protected override ValidationError ValidateRule(IDomainObject target)
        {
            ProcessorSystem ps = target as ProcessorSystem;
            //Check if count of Processors is more than the maximum designated.
            if (ps.ObservableAssignedProcessors.Count > ps.MaximumProcessorsAllowed)
            {
                // The count check comes first and returns at once, so when both problems exist
                // only the count warning is reported. For example, 5 processors with a maximum of
                // 4 produce this error.
                return new ValidationError(i18Manager.GetString((I18NStringKey)20201, ps.DisplayName),
                                                              i18Manager.GetString((I18NStringKey)19576, (System.Globalization.CultureInfo)null), this.severity);
            }

            //Check if the address of Processors assigned is more than 16 which is the maximum system number supported
            foreach (Processor processor in ps.ObservableAssignedProcessors)
            {
                // One-based addresses 1 to 16 are accepted. The first processor at 17 or more
                // produces a warning that names that processor and the system.
                if (processor.AddressOfProcessorInSystemOneBased > 16)
                {
                    return new ValidationError(i18Manager.GetString((I18NStringKey)20202, processor.DisplayName, ps.DisplayName),
                                                              i18Manager.GetString((I18NStringKey)19822, (System.Globalization.CultureInfo)null), this.severity);
                }
            }
            // Null means the processor system passed this rule.
            return null;
        }


    }


}
