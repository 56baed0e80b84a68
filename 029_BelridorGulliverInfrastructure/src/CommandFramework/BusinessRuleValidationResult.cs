/*
 * Pairs a validity flag with the business-rule exception that explains a failure; both are fixed
 * at construction because the setters are private.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;

namespace Belridor.Gulliver.Infrastructure.CommandFramework
{
    /// <summary>
    /// Holds the result of the execution of the business rule. Indicates whether validation succeeded along with the reason whenever validation fails
    /// </summary>
    public class BusinessRuleValidationResult
    {
        /// <summary>
        /// No consistency check is made, so a valid result with an exception, or an invalid one
        /// with null, is accepted as given.
        /// </summary>
        public BusinessRuleValidationResult(bool isValid, BusinessRuleException validationException)
        {
            this.IsValid = isValid;
            this.ValidationException = validationException;
        }

        /// <summary>
        /// Indicates whether validation succeeded
        /// </summary>
        public bool IsValid { get; private set; }

        /// <summary>
        /// Details about the error occured if validation fails.
        /// </summary>
        public BusinessRuleException ValidationException { get; private set; }

    }
}
