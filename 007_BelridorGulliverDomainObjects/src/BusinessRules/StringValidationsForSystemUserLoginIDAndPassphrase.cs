/*
 * Checks the login ID and passphrase given when a system user is added. For an
 * AddNewSystemUserCommand the checks run in a fixed order and stop at the first failure. Each
 * failure first replaces the rule's errorMessageStringKey field, so the reported message names
 * that failure. Other commands pass.
 */
using System;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using System.Text.RegularExpressions;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class StringValidationsForSystemUserLoginIDAndPassphrase : PreValidationBusinessRuleBase
    {
        private StringValidationsForSystemUserLoginIDAndPassphrase(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        public static StringValidationsForSystemUserLoginIDAndPassphrase Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new StringValidationsForSystemUserLoginIDAndPassphrase(domainObjectType, commandType, errorMessageStringKey);
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool result = true;
            if (command is AddNewSystemUserCommand)
            {
                AddNewSystemUserCommand setCommand = command as AddNewSystemUserCommand;
                if (String.IsNullOrEmpty(setCommand.LoginId))
                {
                    // The replaced key stays on this rule instance, so it is still set when the
                    // rule runs again.
                    errorMessageStringKey = I18NStringKey.UserLoginIDMissing;
                    return false;
                }
                // Requires one or more characters, none of them whitespace. For example, a login
                // ID with a space between two words fails.
                if (!System.Text.RegularExpressions.Regex.IsMatch(setCommand.LoginId, @"^[^\s]+$"))
                {
                    errorMessageStringKey = I18NStringKey.LoginIdContainsBlankSpaceErrorMessage;
                    return false;
                }
                // Accepts up to 33 characters, so a 34-character login ID is the first length that
                // fails.
                if (!System.Text.RegularExpressions.Regex.IsMatch(setCommand.LoginId, @"^.{0,33}$"))
                {
                    errorMessageStringKey = I18NStringKey.LoginId32CharacterRestrictionError;
                    return false;
                }
                // The passphrase gets the same 33-character limit, and an empty passphrase passes
                // this check.
                if (!System.Text.RegularExpressions.Regex.IsMatch(setCommand.Password, @"^.{0,33}$"))
                {
                    errorMessageStringKey = I18NStringKey.Passphrase32CharacterRestrictionError;
                    return false;
                }
            }
            return result;
        }
    }
}
