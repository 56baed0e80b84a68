/*
 * Rejects a user login that collides with another user's login, comparing case-insensitively under
 * the invariant culture. On the property path, the proposed value is compared with the LoginId of
 * the users in scope. Outside the cloud services application, scope is the parent project's users
 * with the same access type. Inside it, scope is every cached user. On the command path, adding a
 * new user or a default user compares the requested child name with the Name of every cached user.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Collections.Generic;
using ApplicationIdentifier = Belridor.Gulliver.Infrastructure.Configuration.GulliverApplicationId;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Validation rule for unique User name should exist
    /// </summary>
    internal class UserNameUnique : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Private Constructor
        /// </summary>
        /// <param name="domainObjectType"></param>
        /// <param name="propertyName"></param>
        /// <param name="errorMessageStringKey"></param>
        private UserNameUnique(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {

        }

        /// <summary>
        /// Private Constructor
        /// </summary>
        /// <param name="domainObjectType"></param>
        /// <param name="commandType"></param>
        /// <param name="errorMessageStringKey"></param>
        private UserNameUnique(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {

        }

        /// <summary>
        /// 25257 - Unique_User_Name Validation Rule
        /// </summary>
        /// <param name="domainObjectType"></param>
        /// <param name="propertyName"></param>
        /// <param name="errorMessageStringKey"></param>
        /// <returns></returns>
        public static UserNameUnique Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            // Builds the property-bound form of the rule, which is checked through the overload
            // that receives the proposed login value.
            return new UserNameUnique(domainObjectType, propertyName, errorMessageStringKey);
        }

        public static UserNameUnique Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            // Builds the command-bound form; the base receives commandType first, so the argument
            // order is swapped.
            return new UserNameUnique(domainObjectType, commandType, errorMessageStringKey);
        }

        /// <summary>
        /// Implementation for use in Create(), Delete() and Update() cases
        /// </summary>
        /// <param name="target"></param>
        /// <param name="propertyValue"></param>
        /// <returns></returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            var user = (User)target;
            IEnumerable<User> Users;
            // The comparison scope depends on the running application, which is read from the
            // shared configuration instance.
            if (!GulliverConfiguration.Instance.CurrentApplicationId.Equals(ApplicationIdentifier.PC_CLOUD_SERVICES))
            {
                var project = (Project)(user.BelridorParent);
                // Only users of the same AccessType under this project are candidates, so the same
                // login may exist under different access types.
                Users = project.GetUsersCorrespondingToAnApplication(user.AccessType);
            }
            else 
            {
            // In the cloud services application every cached user is a candidate, regardless of
            // project or access type.
            var users = Cache.GetCache().GetAll(ObjectType.User);
                List<User> userList = new List<User>();
                foreach (var user1 in users)
                    {
                    userList.Add(user1 as User);
                }
                Users = userList.AsReadOnly();
            }
            
            foreach (var u in Users)
            {
                //Skip the old name of this item
                if (user.Equals(u))
                {
                    continue;
                }
                // The compare ignores case, so "ADMIN" against an existing "admin" returns 0 and
                // the rule fails.
                if (string.Compare(propertyValue.ToString(),u.LoginId, true, I18NManager.InvariantCulture) == 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Implementation for use in Assign() Cases
        /// </summary>
        /// <param name="command"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // The target is always treated as the Project that receives the new user.
            var project = (Project)target;

            //For checking duplicate when Creating new child without the custom name
            if (command is AddNewChildCommand)
            {
                var cmd = command as AddNewChildCommand;
                // Adding any other kind of child passes.
                if(cmd.ChildObjectType == ObjectType.User)
                {
                    return CheckForDuplicates(project, cmd.ChildName);
                }
            }

            //For checking duplicate when copying or cloning of a space
            if (command is AddNewDefaultUserCommand)
            {
                var cmd = command as AddNewDefaultUserCommand;
                // Copying or cloning a space adds a default user, whose name is checked the same
                // way.
                return CheckForDuplicates(project, cmd.ChildName);
            }

            // Any other command passes without a check.
            return true;
        }

        private bool CheckForDuplicates(Project parent, string childName)
        {
            // Every cached user is compared, regardless of project.
            var Users = Cache.GetCache().GetAll(ObjectType.User);
            foreach (User u in Users)
            {
                // A null child name never matches, so adding a user without a custom name passes;
                // otherwise the compare uses each user's Name, ignoring case.
                if (childName != null && string.Compare(childName, u.Name, true, I18NManager.InvariantCulture) == 0)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
