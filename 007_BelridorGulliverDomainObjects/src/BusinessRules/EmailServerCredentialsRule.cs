/*
 * Applies the pattern check of StringValidationRules to e-mail server credentials, but on e-mail
 * server settings it runs the check only when authentication is required. With authentication off,
 * an empty or otherwise non-matching user name or password is accepted. On any other object type
 * the base check always runs.
 */
namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    using System;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;

    internal class EmailServerCredentialsRule : StringValidationRules
    {
        private EmailServerCredentialsRule(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey, string regexPattern)
            : base(domainObjectType, propertyName, errorMessageStringKey, regexPattern)
        {
        }

        public static EmailServerCredentialsRule Create(
            Type domainObjectType,
            string propertyName,
            I18NStringKey errorMessageStringKey,
            string regexPattern)
        {
            return new EmailServerCredentialsRule(domainObjectType, propertyName, errorMessageStringKey, regexPattern);
        }

        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            bool isValidDataset = true;
            // ObjectType is checked first, so the cast below is expected to give a settings
            // object; a null result leaves the value accepted.
            if (target.ObjectType == ObjectType.EmailServerSettings)
            {
                // when Authentication method is other than none, either of the email server settings, Username or password, can't be null or empty.
                var emailServerSettings = target as EmailServerSettings;
                if (emailServerSettings != null && emailServerSettings.IsAuthenticationRequired)
                {
                     isValidDataset = base.ValidateRule(target, propertyValue);
                }
            }
            else
            {
                // Objects of any other type get the plain pattern check without the authentication
                // condition.
                isValidDataset = base.ValidateRule(target, propertyValue);
            }

            return isValidDataset;
        }
    }
}
