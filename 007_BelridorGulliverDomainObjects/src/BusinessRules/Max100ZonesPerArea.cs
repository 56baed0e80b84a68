/*
 * Reports, at informational severity, any Area that holds more than 100 zones. The rule is checked
 * after changes to the configured object type and can be marked audit-only when it is created. The
 * zone count is read from the area and compared with the limit, and the failure message names the
 * area's user-facing path and the actual count.
 */
using System;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Post-validation BusinessRule to check for the constraint regarding Max Zones per Area
    /// </summary>
    internal class Max100ZonesPerArea : PostValidationBusinessRuleBase
    {
        /// <summary>
        /// The severity is fixed as informational, so a breach is reported without being treated as
        /// a hard error.
        /// </summary>
        private Max100ZonesPerArea(Type domainObjectType, bool auditOnly, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, auditOnly, errorMessageStringKey, BusinessRuleSeverity.InformationalRule)
        {
        }
        /// <summary>
        /// Factory method that creates an instance of the Max100ZonesPerArea class
        /// </summary>
        /// <param name="domainObjectType">this is the object type for which the constraint will be added</param>
        /// <param name="auditOnly">A boolean indicating whether the constraint is auditOnly</param>
        /// <param name="errorMessageStringKey">The key to the error message to be returned if this business rule is invalid</param>
        /// <returns>An instance of the Max100ZonesPerArea business rule</returns>
        public static Max100ZonesPerArea Create(Type domainObjectType, bool auditOnly, I18NStringKey errorMessageStringKey)
        {
            return new Max100ZonesPerArea(domainObjectType, auditOnly, errorMessageStringKey);
        }
        /// <summary>
        /// Core check of the Max100ZonesPerArea business rule
        /// </summary>
        /// <param name="target">domain object that is to be validated against the business rule</param>
        /// <returns>A validation error (containing business rule name and localized error message) if the business rule fails, else null</returns>
        protected override ValidationError? ValidateRule(IDomainObject target)
        {
            // The target is cast directly to Area, so the rule is expected to be registered only
            // for areas.
            Area area = (Area)target;
            // Exactly 100 zones passes, and 101 produces the error.
            if (area.GetZones().Count <= 100)
            {
                return null;
            }
            else
            {
                // The count is read again here, so the message shows the same number that caused
                // the failure.
                return new ValidationError(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Area_ExceedsMax100Zones_ValidationErrString, area.Path.UserUnderstandablePath, area.GetZones().Count), this.errorMessage, this.severity);
            }
        }
    }
}
