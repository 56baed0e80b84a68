/*
 * Rejects passwords whose SystemUser.GetPasswordScore result is below 3. This is checked both when
 * a SystemUser's password property is set and when an AddNewSystemUserCommand runs. The two
 * factories match the two base constructors: one binds the rule to a property name, the other to a
 * command type.
 */
using System;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class ValidatePasswordScore : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="domainObjectType"></param>
        /// <param name="commandType"></param>
        /// <param name="errorMessageStringKey"></param>
        private ValidatePasswordScore(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey) :
                                     base(commandType, domainObjectType, errorMessageStringKey)
        { }

        private ValidatePasswordScore(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey) :
                                     base(domainObjectType, propertyName, errorMessageStringKey)
        { }

        /// <summary>
        /// returns a new instance
        /// </summary>
        /// <param name="domainObjectType"></param>
        /// <param name="commandType"></param>
        /// <param name="errorMessageStringKey"></param>
        /// <returns></returns>
        public static ValidatePasswordScore Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            // Arguments are passed on in the order received; the constructor then hands them to
            // the base in (commandType, domainObjectType) order.
            return new ValidatePasswordScore(domainObjectType, commandType, errorMessageStringKey);
        }

        public static ValidatePasswordScore Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new ValidatePasswordScore(domainObjectType, propertyName, errorMessageStringKey);
        }
        /// <summary>
        /// Property path: only SystemUser targets are scored, and any other target passes. A score
        /// of exactly 3 passes and 2 fails.
        /// </summary>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            if (target is SystemUser)
            {
                if (SystemUser.GetPasswordScore((string)propertyValue) < 3) return false;
            }
            return true;

        }
        /// <summary>
        /// Command path: the password is read from the AddNewSystemUserCommand itself rather than
        /// from the target. Any other command type passes unchecked.
        /// </summary>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            if (command is AddNewSystemUserCommand)
            {
                if (SystemUser.GetPasswordScore(((AddNewSystemUserCommand)command).Password) < 3) return false;

            }
            return true;
        }

    }
}
