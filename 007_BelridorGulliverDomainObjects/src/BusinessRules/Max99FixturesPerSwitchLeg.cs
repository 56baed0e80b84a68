/*
 * Reports, at informational severity, any switch leg whose fixture assignments add up to more than
 * 99 fixtures. The rule runs after changes, can be audit-only, and sums NumberOfFixtures across
 * all of the switch leg's fixture assignments. The failure message names the switch leg's path and
 * the total.
 */
using System;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Post-validation BusinessRule to check for the constraint regarding Max 99 fixtures per SwitchLeg
    /// </summary>
    internal class Max99FixturesPerSwitchLeg : PostValidationBusinessRuleBase
    {
        private Max99FixturesPerSwitchLeg(Type domainObjectType,bool auditOnly, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, auditOnly, errorMessageStringKey, BusinessRuleSeverity.InformationalRule)
        {
        }
        /// <summary>
        /// Factory method that creates an instance of the Max99FixturesPerSwitchLeg class
        /// </summary>
        /// <param name="domainObjectType">this is the object type for which the constraint will be added</param>
        /// <param name="auditOnly">A boolean indicating whether the constraint is auditOnly</param>
        /// <param name="errorMessageStringKey">The key to the error message to be returned if this business rule is invalid</param>
        /// <returns>An instance of the Max99FixturesPerSwitchLeg business rule</returns>
        public static Max99FixturesPerSwitchLeg Create(Type domainObjectType,bool auditOnly, I18NStringKey errorMessageStringKey)
        {
            return new Max99FixturesPerSwitchLeg(domainObjectType, auditOnly, errorMessageStringKey);
        }
        /// <summary>
        /// Core check of the Max99FixturesPerSwitchLeg business rule
        /// </summary>
        /// <param name="target">domain object that is to be validated against the business rule</param>
        /// <returns>A validation error (containing business rule name and localized error message) if the business rule fails, else null</returns>
        protected override ValidationError? ValidateRule(IDomainObject target)
        {
            SwitchLeg switchLeg = (SwitchLeg)target;
            uint totalFixturesCount = 0;
            // The total counts fixtures, not assignments, so a single assignment of 120 fixtures
            // alone breaks the limit.
            foreach (FixtureAssignment fixtureAssignment in switchLeg.GetFixtureAssignments())
            {
                // The sum uses uint, so it cannot go negative.
                totalFixturesCount = totalFixturesCount + fixtureAssignment.NumberOfFixtures;
            }

            // For example, assignments of 40 and 59 give 99, which passes, while 40 and 60 give
            // 100, which is reported.
            if (totalFixturesCount <= 99)
            {
                return null;
            }
            else
            {
                return new ValidationError(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SwitchLeg_ExceedsMax99Fixtures_ValidationErrString, switchLeg.Path, totalFixturesCount), this.errorMessage, this.severity);
            }
        }
    }
}
