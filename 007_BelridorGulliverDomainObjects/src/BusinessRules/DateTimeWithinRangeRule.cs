/*
 * Rejects a date-valued property that lies after the start of the current day, such as a
 * commissioning date set in the future. Only the property-change path exists, created through the
 * internal Create factory, and a null date always passes.
 */
namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    using System;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.CommandFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;

    /// <summary>
    /// Business Rules that validate a date within a range eg Commision Date cannot be greater
    /// than the currrent date
    /// </summary>
    class DateTimeWithinRangeRule : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="domainObjectType">Associated Domain Object Type of the Business Rule.</param>
        /// <param name="propertyName">Name of the property the business rule applies to</param>
        /// <param name="errorMessageStringKey">I18NString to be displayed in the client application, if the business rule is broken</param>
        private DateTimeWithinRangeRule(Type domainObjectType, string propertyName,  I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey) { }

        #region Creator Methods

        /// <summary>
        /// Factory Method to create an instance of the DateTimeWithinRangeRule BusinessRule
        /// </summary>
        /// <param name="domainObjectType">Associated Domain Object Type of the Business Rule.</param>
        /// <param name="propertyName">Name of the property the business rule applies to</param>
        /// <param name="errorMessageStringKey">I18NString to be displayed in the client application, if the business rule is broken</param>
        /// <returns>An instance of the DateTimeWithinRangeRule business rule.</returns>
        internal static DateTimeWithinRangeRule Create(Type domainObjectType, string propertyName,  I18NStringKey errorMessageStringKey)
        {
            return new DateTimeWithinRangeRule(domainObjectType, propertyName, errorMessageStringKey);
        }

        #endregion

        /// <summary>
        /// Perform the required processing to enforce this business rule for Prevalidation.
        /// </summary>
        /// <param name="target">The domain object for whose property this business rule will check validity</param>
        /// <param name="propertyValue">The property value to be checked by this business rule</param>
        /// <returns>Boolean true if the condition associated with this business rule is met, false otherwise</returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // The unboxing cast requires propertyValue to be a boxed DateTime or null; any other
            // boxed type throws InvalidCastException.
            DateTime? endDate = (DateTime?)propertyValue;
            // DateTime.Today is today's local date at midnight, so the time of day matters. Today
            // at 00:00 passes, but today at 09:30 is later than Today and fails, as does any
            // future date; the DateTime Kind is not taken into account.
            return endDate.HasValue ? (endDate.Value <= DateTime.Today) : true;
        }
    }
}
