/*
 * Reports, at informational severity, any zone with more than 99 assigned zonables, which are
 * counted as its switch legs. The rule runs after changes and can be audit-only. It reads the
 * zone's assigned zonables, compares the count with the limit, and puts the zone's name and the
 * count in the failure message.
 */
using System;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Post-validation BusinessRule to check for the constraint regarding Max 99 SwitchLegs per Zone
    /// </summary>
    internal class Max99SwitchLegsPerZone : PostValidationBusinessRuleBase
    {
        /// <summary>
        /// The severity is fixed as informational, so the rule reports a breach without blocking
        /// it.
        /// </summary>
        private Max99SwitchLegsPerZone(Type domainObjectType, bool auditOnly, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, auditOnly, errorMessageStringKey, BusinessRuleSeverity.InformationalRule)
        {
        }
        /// <summary>
        /// Factory method that creates an instance of the Max99SwitchLegsPerZone class
        /// </summary>
        /// <param name="domainObjectType">this is the object type for which the constraint will be added</param>
        /// <param name="auditOnly">A boolean indicating whether the constraint is auditOnly</param>
        /// <param name="errorMessageStringKey">The key to the error message to be returned if this business rule is invalid</param>
        /// <returns>An instance of the Max99SwitchLegsPerZone business rule</returns>
        public static Max99SwitchLegsPerZone Create(Type domainObjectType, bool auditOnly, I18NStringKey errorMessageStringKey)
        {
            return new Max99SwitchLegsPerZone(domainObjectType, auditOnly, errorMessageStringKey);
        }
        /// <summary>
        /// Core check of the Max99SwitchLegsPerZone business rule
        /// </summary>
        /// <param name="target">domain object that is to be validated against the business rule</param>
        /// <returns>A validation error (containing business rule name and localized error message) if the business rule fails, else null</returns>
        protected override ValidationError? ValidateRule(IDomainObject target)
        {
            // The target is cast directly to Zone, so the rule is expected to be registered only
            // for zones.
            Zone zone = (Zone)target;
            // Exactly 99 passes, and 100 produces the error.
            if (zone.GetAssignedZonables().Count <= 99)
            {
                return null;
            }
            else
            {
                // The message identifies the zone by Name, not by path as the other limit rules
                // do.
                return new ValidationError(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Zone_ExceedsMax99SwitchLegs_ValidationErrString, zone.Name, zone.GetAssignedZonables().Count), this.errorMessage, this.severity);
            }
        }
    }
}
