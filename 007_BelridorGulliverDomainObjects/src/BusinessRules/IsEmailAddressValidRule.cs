/*
 * Pre-validation for an e-mail address property. Empty or null input is accepted. The check is
 * skipped for ContactInformation objects that are not the primary installer. Otherwise the address
 * must be 3 to 256 characters long and must parse as a System.Net.Mail.MailAddress.
 */
using System;
using System.Net.Mail;
using System.Text.RegularExpressions;

using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Represents the business rules for checking the email address is valid or not.
    /// </summary>
    internal class IsEmailAddressValidRule : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Despite its name, the pattern sets both a minimum and a maximum: 3 to 256 characters on
        /// a single line.
        /// </summary>
        private const string MaxLengthLimitForEmailAddress = "^.{3,256}$";
        /// <summary>
        /// constructor of IsEmailAddressValidRule Class
        /// </summary>
        /// <param name="domainObjectType"> The domain object type  </param>
        /// <param name="errorMessageStringKey"> The error message string key for business rule </param>
        private IsEmailAddressValidRule(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            // No body
        }

        /// <summary>
        /// create instance of IsEmailAddressValidRule
        /// </summary>
        /// <param name="domainObjectType"> The domain object type  </param>
        /// <param name="errorMessageStringKey"> The error message string key for business rule </param>
        public static IsEmailAddressValidRule Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new IsEmailAddressValidRule(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// Validates the rule
        /// </summary>
        /// <param name="target"> IDomainObject </param>
        /// <param name="propertyValue">property value</param>
        /// <returns> true if email address is valid</returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            bool result = true;
            var enteredEmailAddress = propertyValue as string;
            // A null, empty or non-string value passes, so the field may be left blank.
            if (!string.IsNullOrEmpty(enteredEmailAddress))
            {
                var isValidContactInformationDomainObject = target as ContactInformation;
                // Targets that are not ContactInformation are always checked; contact details are
                // checked only for the primary installer.
                if (isValidContactInformationDomainObject == null || isValidContactInformationDomainObject.IsPrimaryInstaller)
                {
                    // The length check runs first. For example, "a@" has 2 characters and fails
                    // before any parsing.
                    if (!Regex.IsMatch(enteredEmailAddress, MaxLengthLimitForEmailAddress))
                    {
                        result = false;
                        return result;
                    }
                    try
                    {
                        // The MailAddress constructor throws FormatException for a string it
                        // cannot parse, and that exception is turned into a failed result.
                        new MailAddress(enteredEmailAddress);
                    }
                    catch (FormatException)
                    {
                        result = false;
                    }
                }
            }
            return result;
        }
    }
}
