/*
 * Refuses deletion of a Preset when its parent AdvancedConditionalProgrammingModel holds only one
 * scene. ValidateRule reads the parent of the targeted preset and returns false only when that
 * parent is such a model and its ObservableScenes count is one. Create is internal, so only code
 * in this assembly can build the rule.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    ///  This class represents the business rule which validates the deletion of last preset in ACPM.
    /// </summary>
    internal class CannotDeleteLastPresetInACPM : PreValidationBusinessRuleBase
    {
        private CannotDeleteLastPresetInACPM(Type commnadType, Type domainObjectType, I18NStringKey errorMessageStringKey) :
            base(commnadType, domainObjectType, errorMessageStringKey)
        {
        }

        /// <summary>
        /// Creates an instance of <see cref="CannotDeleteLastPresetInACPM"/>.
        /// </summary>
        /// <param name="commnadType">Type of command for which this Business Rule must be validated.</param>
        /// <param name="domainObjectType">Type of domain object for which this Business Rule must be validated.</param>
        /// <param name="errorMessageStringKey">Error Message to be displayed when command will be validated against this business rule and returns false.</param>
        /// <returns>Instance of <see cref="CannotDeleteLastPresetInACPM"/></returns>
        internal static CannotDeleteLastPresetInACPM Create(Type commnadType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new CannotDeleteLastPresetInACPM(commnadType, domainObjectType, errorMessageStringKey);
        }

        /// <summary>
        /// Validates the business rule for the given <paramref name="command"/> and <paramref name="target"/>.
        /// </summary>
        /// <param name="command">Command for which this Business Rule must be validated.</param>
        /// <param name="target">Domain Object for which this Business Rule must be validated.</param>
        /// <returns>True, if valid; <see langword="false"/>, otherwise.</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Starts valid, so any preset whose parent is not such a model passes.
            bool result = true;
            // The preset cast is unchecked, but the parent is tested with as, so a preset under
            // any other parent type yields null here.
            AdvancedConditionalProgrammingModel acpm = ((Preset)target).BelridorParent as AdvancedConditionalProgrammingModel;
            // A count of exactly one fails. Two or more passes, and so does zero.
            if (acpm != null && acpm.ObservableScenes.Count == 1)
            {
                result = false;
            }

            return result;
        }
    }
}
