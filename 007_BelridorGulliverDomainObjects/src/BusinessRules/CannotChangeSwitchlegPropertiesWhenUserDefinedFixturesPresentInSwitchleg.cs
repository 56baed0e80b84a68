/*
 * Refuses a change to a switchleg property while any fixture assignment on that switchleg points
 * to a user-defined fixture. The rule is bound to a domain object type and a property name through
 * Create. ValidateRule receives the target and the proposed value but never inspects the value.
 * Any change to the bound property is therefore refused as long as such a fixture is present, and
 * allowed once none remain.
 */
namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using System;
    using System.Linq;

    /// <summary>
    /// A business rule class to define scenario: CannotChangeSwitchlegPropertiesWhenUserDefinedFixturesPresentInSwitchleg
    /// </summary>
    internal class CannotChangeSwitchlegPropertiesWhenUserDefinedFixturesPresentInSwitchleg : PreValidationBusinessRuleBase
    {
        #region Constructors

        private CannotChangeSwitchlegPropertiesWhenUserDefinedFixturesPresentInSwitchleg(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            // Failures carry the generic error code, not a rule-specific one.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.GENERIC_ERROR_CODE;
        }
        #endregion

        #region Static Methods
        public static CannotChangeSwitchlegPropertiesWhenUserDefinedFixturesPresentInSwitchleg Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new CannotChangeSwitchlegPropertiesWhenUserDefinedFixturesPresentInSwitchleg(domainObjectType, propertyName, errorMessageStringKey);
        }
        #endregion

        #region Overridden Methods

        /// <summary>
        /// Checks whether a change is valid or not with respect to CannotChangeSwitchlegPropertiesWhenUserDefinedFixturesPresentInSwitchleg business rule 
        /// </summary>
        /// <param name="target">Switchleg object.</param>
        /// <param name="propertyValue">Value of the property</param>
        /// <returns>True if the switchleg holds no user defined fixtures. False, otherwise</returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            if (target is SwitchLeg)
            {
                // Any stops at the first user-defined fixture; a switchleg with no assignments
                // passes.
                return !(target as SwitchLeg).ChildFixtureAssignments.Any((fa => fa.AssignedFixture.IsUserDefined));
            }
            // Targets that are not a SwitchLeg always pass.
            return true;
        }

        #endregion
    }
}
