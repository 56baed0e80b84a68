/*
 * Failure-severity rule for Variable objects, run after an edit. It maps the processors the
 * variable is transferred to onto system ids. It rejects the variable when that lookup returns
 * more than one system id.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Linq;
using BelridorBusinessRuleSeverity = Belridor.Gulliver.Infrastructure.BusinessRuleFramework.BusinessRuleSeverity;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Validates Variable which has states that are launched in processors that are a part of different systems
    /// </summary>
    internal class VariableSpanningMultipleSystems : PostValidationBusinessRuleBase
    {
        /// <summary>
        /// Failure severity here means a spanning variable is reported as an error rather than as a
        /// warning.
        /// </summary>
        private VariableSpanningMultipleSystems() : base(typeof(Variable), true, I18NStringKey.VARIABLE_SPANNING_MULTIPLE_SYSTEMS, BelridorBusinessRuleSeverity.Failure)
        { }

        /// <summary>
        /// creates an instance of VariableSpanningMultipleSystems class
        /// </summary>
        /// <returns> instance of VariableSpanningMultipleSystems class</returns>
        public static VariableSpanningMultipleSystems Create()
        {
            return new VariableSpanningMultipleSystems();
        }

        /// <summary>
        /// Validate the Variable for satisfying VariableSpanningMultipleSystems rule.
        /// </summary>
        /// <param name="target"> Target domain object</param>
        /// <returns>ValidationError with BusinessRuleSeverity.Failure if the Variable has a state launched in more than one system</returns>
        protected override ValidationError ValidateRule(IDomainObject target)
        {
            if (target is Variable)
            {
                Variable variable = (Variable)target;
                // ProcessorsToTransferToIds is copied into a list for the lookup, and a count
                // above 1 fails. Example: processors whose lookup returns system ids 1 and 2 give
                // a count of 2 and an error naming the variable.
                if (Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.ProcessorToSystemMap.Instance.GetSystemIdsForProcessorIds(variable.ProcessorsToTransferToIds.ToList()).Count > 1)
                {
                    return new ValidationError(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.VARIABLE_SPANNING_MULTIPLE_SYSTEMS_REASON, variable.Name), errorMessage, BelridorBusinessRuleSeverity.Failure);
                }
            }

            // Targets that are not a Variable, and variables whose lookup returns at most one id,
            // pass with null.
            return null;
        }
    }
}
