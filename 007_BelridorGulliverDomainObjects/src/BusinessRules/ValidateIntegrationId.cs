/*
 * Checks an integration ID against the current project's integration ID template. The target and
 * the proposed value are handed to the template's ValidateIntegrationId, and its answer is
 * returned unchanged. The rule keeps no state of its own. The template is looked up from the
 * project on every call, so a change of template affects the very next check. The message key
 * comes from the caller through Create.
 */
using System;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// A pre-validation business rule to validate whether the integration id of a Domain object is valid.
    /// </summary>
    internal class ValidateIntegrationId : PreValidationBusinessRuleBase
    {
        #region Fields
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the ValidateIntegrationId class.
        /// </summary>
        /// <param name="sourceType">The reference property's source type.</param>
        /// <param name="propertyName">The reference property name.</param>
        /// <param name="errorMessageStringKey">I18N string key.</param>
        private ValidateIntegrationId(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// create ValidateIntegrationId class object to validate IntegrationId against Integration Id Template.
        /// </summary>
        /// <param name="sourceType">The reference property's source type.</param>
        /// <param name="propertyName">The reference property name.</param>
        /// <param name="errorMessageStringKey">I18N string key.</param>
        /// <returns>ValidateIntegrationId object.</returns>
        public static ValidateIntegrationId Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            // The private constructor makes this the only way to build the rule.
            return new ValidateIntegrationId(domainObjectType, propertyName, errorMessageStringKey);
        }
        #endregion

        #region User Methods
        /// <summary>
        /// Validate rule execution.
        /// </summary>
        /// <param name="target">The target domain object.</param>
        /// <param name="propertyValue">The property value.</param>
        /// <returns>If the rule has been validate.</returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // target as DomainControlBase gives null for targets of other types. The (uint?) cast
            // accepts null or a boxed uint, but throws InvalidCastException for any other boxed
            // numeric type such as int.
            return Project.Fetch().CurrentIntegrationIdTemplate.ValidateIntegrationId(target as DomainControlBase, (uint?)propertyValue);
        }
        #endregion
    }
}
