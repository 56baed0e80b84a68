/*
 * Keeps system user login IDs unique across the project, through two paths that share the same
 * list of users taken from the project. Editing a user's LoginId property fails when another user
 * already has that ID under a case-insensitive comparison, while the user being edited is skipped.
 * Adding a user fails when any existing user has the new ID under a case-insensitive comparison.
 * The rule is built with either a property name or a command type, and the matching Create
 * overload decides which path the framework uses.
 */
namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    using System;
    using System.Collections.ObjectModel;
    using Belridor.Gulliver.DomainObjects.Commands;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.CommandFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;

    internal class DuplicateSystemUserLoginIDInProject : PreValidationBusinessRuleBase
    {
        private DuplicateSystemUserLoginIDInProject(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        private DuplicateSystemUserLoginIDInProject(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        public static DuplicateSystemUserLoginIDInProject Create(
            Type domainObjectType,
            Type commandType,
            I18NStringKey errorMessageStringKey)
        {
            return new DuplicateSystemUserLoginIDInProject(domainObjectType, commandType, errorMessageStringKey);
        }

        public static DuplicateSystemUserLoginIDInProject Create(
            Type domainObjectType,
            string propertyName,
            I18NStringKey errorMessageStringKey)
        {
            return new DuplicateSystemUserLoginIDInProject(domainObjectType, propertyName, errorMessageStringKey);
        }

        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            var selectedSystemUser = (SystemUser)target;
            ReadOnlyCollection<SystemUser> systemUsers = null;
            // With a null user list, both paths accept the value.
            systemUsers = Project.Fetch().GetSystemUsers();

            if (systemUsers != null)
            {
                foreach (SystemUser systemUser in systemUsers)
                {
                    // The edited user is skipped through Equals, so saving an unchanged ID passes;
                    // ignoreCase is true, so "Admin" and "admin" count as the same here.
                    if (!selectedSystemUser.Equals(systemUser) && string.Compare(propertyValue.ToString(), systemUser.LoginId, true, I18NManager.InvariantCulture) == 0)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Command path: every existing user takes part, since the new user is not yet in the
        /// project.
        /// </summary>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            ReadOnlyCollection<SystemUser> systemUsers = null;
            systemUsers = Project.Fetch().GetSystemUsers();

            if (systemUsers != null)
            {
                // Only AddNewSystemUserCommand is checked; other commands pass.
                if (command is AddNewSystemUserCommand)
                {
                    string commandloginId = string.Empty;
                    commandloginId = (command as AddNewSystemUserCommand).LoginId;

                    foreach (SystemUser systemUser in systemUsers)
                    {
                        // ignoreCase is true, so an added "ADMIN" clashes with an existing
                        // "admin".
                        if (string.Compare(commandloginId, systemUser.LoginId, true, I18NManager.InvariantCulture) == 0)
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }
    }
}
