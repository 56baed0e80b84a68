/*
 * Audit rule that flags a Project whose BACNetScaleFactor lies outside the inclusive range 0 to
 * 100. The framework calls ValidateRule with the target. The range test is done in a private
 * helper, and any failure is turned into an error-severity ValidationError.
 */
using System;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Overall BACNetScaleFactor should be greater than or equal to zero and less
    /// than or equal to 100.
    /// </summary>
    internal class BACNetScaleFactorRangeValidationRule : PostValidationBusinessRuleBase
    {
        /// <summary>
        /// Initializes a new instance of the BACNetScaleFactorRangeValidationRule class
        /// </summary>
        /// <param name="domainObjectType">The type of Domain Object to which the rule will apply to</param>
        /// <param name="auditOnly">Flag to indicate whether this is only an existing item review audit</param>
        /// <param name="errorMessageStringKey">The I18NStringKey that will be used by this rule instance to display error message</param>
        private BACNetScaleFactorRangeValidationRule(Type domainObjectType, bool auditOnly, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, auditOnly, errorMessageStringKey, BusinessRuleSeverity.Error)
        {
        }

        /// <summary>
        /// Creates a new instance of the BACNetScaleFactorRangeValidationRule class
        /// </summary>
        /// <param name="domainObjectType">The type of Domain Object to which the rule will apply to</param>
        /// <param name="auditOnly">Flag to indicate whether this is only an existing item review audit</param>
        /// <param name="errorMessageStringKey">The I18NStringKey that will be used by this rule instance to display error message</param>
        /// <returns>Created business rule.</returns>
        public static BACNetScaleFactorRangeValidationRule Create(Type domainObjectType, bool auditOnly,
            I18NStringKey errorMessageStringKey)
        {
            return new BACNetScaleFactorRangeValidationRule(domainObjectType, auditOnly, errorMessageStringKey);
        }

        protected override ValidationError ValidateRule(IDomainObject target)
        {
            if (!ValidateScaleFactor(target))
            {
                // The same localized message is used for both message arguments, with the severity
                // fixed by the constructor.
                return new ValidationError(errorMessage, errorMessage, severity);
            }
            // A null result means the target passed.
            return null;
        }

        private bool ValidateScaleFactor(IDomainObject target)
        {
            // A target that is not a Project makes the cast give null, so reading the property
            // throws.
            var scaleFactor = (target as Project).BACNetScaleFactor;
            // Bounds are inclusive: 0 and 100 pass, while -1 or 101 fail.
            if (scaleFactor < 0 || scaleFactor > 100)
            {
                return false;
            }
            return true;
        }
    }
}
