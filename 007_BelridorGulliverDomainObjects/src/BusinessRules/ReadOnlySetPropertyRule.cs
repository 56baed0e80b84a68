/*
 * Refuses every write to the property this rule is created for, which makes that property
 * read-only through the pre-validation framework while reads stay unaffected. Create is the only
 * way to build the rule. ValidateRule reports failure on every call, and the base class raises the
 * error with the message key that was supplied to Create.
 */
namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    using System;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;

    /// <summary>
    /// ReadOnlySetPropertyRule. (To add private set)
    /// The rule does not allow a write operation on a read-only property. The rule gives an error message if a value
    /// is tried to assign to the read-only property. It allows all read operations on that property.
    /// </summary>
    internal class ReadOnlySetPropertyRule : PreValidationBusinessRuleBase
    {
        #region Constructors

        /// <summary>
        /// Private parameterized constructor.
        /// </summary>
        /// <param name="domainObjectType">domainObjectType</param>
        /// <param name="propertyName">propertyName</param>
        /// <param name="errorMessageStringKey">errorMessageStringKey</param>
        private ReadOnlySetPropertyRule(
            Type domainObjectType,
            string propertyName,
            I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        #endregion Constructors

        #region Public Methods
        /// <summary>
        /// Factory method to create ReadOnlySetPropertyRule instance for a property.
        /// </summary>
        /// <param name="domainObjectType">domainObjectType</param>
        /// <param name="propertyName">propertyName</param>
        /// <param name="errorMessageStringKey">errorMessageStringKey</param>
        /// <returns>ReadOnlySetPropertyRule</returns>
        public static ReadOnlySetPropertyRule Create(
            Type domainObjectType,
            string propertyName,
            I18NStringKey errorMessageStringKey)
        {
            // Each instance is bound to one domain-object type and one property name, so making
            // several properties read-only needs one Create call per property. ValidateRule never
            // looks at the proposed value and returns false every time. Any value is refused,
            // including null and the value the property already holds.
            return new ReadOnlySetPropertyRule(domainObjectType, propertyName, errorMessageStringKey);
        }
        #endregion Public Methods

        #region Protected Methods
        /// <summary>
        /// ValidateRule.
        /// </summary>
        /// <param name="target">target</param>
        /// <param name="propertyValue">propertyValue</param>
        /// <returns></returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // Rule will always fail.
            return false;
        }

        #endregion Protected Methods
    }
}
