/*
 * Makes sure at least one other active user with application context and standard role can still
 * administer security, both when a user is deleted and when one of a user's properties changes.
 * Both ValidateRule overloads scan the users returned by GetUsers, skipping the target. They need
 * one user holding the full-access bits and one user, possibly a different one, holding the
 * advanced bits. GetUsers reads the object cache when running as the security-list application and
 * the project's users otherwise. The two Create overloads build the rule either for a command type
 * or for a named property.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using System.Collections.ObjectModel;
using Vlingo.Xoom.UUID;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.DomainObjects.Commands;
using System;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// This business rule prevents you from deleting a User that has full rights over a Processor, if he the
    /// last one in the Gulliver system that has access to setup the user security - including general
    /// admins, which can do anything.
    /// </summary>
    internal class CannotDeleteLastApplicationAdmin : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// These names are compared with PropertyName to tell which user property is changing; each
        /// one pairs with a value test in the property overload.
        /// </summary>
        private const string ContextTypeProperty = "ContextType";
        private const string RoleProperty = "Role";//in this rule, Role is for Standard, whereas IsAdministrator is for Advanced
        private const string AccessTypeProperty = "AccessType";
        private const string IsActiveProperty = "IsActive";
        /// <summary>
        /// Cast to I18NStringKey and written to errorMessageStringKey at the start of each
        /// validation, so a failure with no more specific key reports this one.
        /// </summary>
        private const Int32 DefaultErrorString = 21339; // No Message for I18N.GetString

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="commandType">CommandType of command for this rule.</param>
        /// <param name="domainObjectType">Type of domain object for this rule.</param>
        /// <param name="errorMessageStringKey">StringKey for the error message associated with the rule</param>
        private CannotDeleteLastApplicationAdmin(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="domainObjectType">Type of domain object for this rule.</param>
        /// <param name="propertyName">Name of the Property that if changed, may trigger the rule</param>
        /// <param name="errorMessageStringKey">StringKey for the error message associated with the rule</param>
        private CannotDeleteLastApplicationAdmin(Type domainObjectType, String propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }
        public static CannotDeleteLastApplicationAdmin Create(Type commandType, Type domainObjectType,I18NStringKey errorMessageStringKey)
        {
            return new CannotDeleteLastApplicationAdmin(commandType, domainObjectType, errorMessageStringKey);
        }

        /// <summary>
        /// Builds the rule bound to one property; PropertyName then chooses which value test
        /// applies when the property changes.
        /// </summary>
        public static CannotDeleteLastApplicationAdmin Create(Type domainObjectType, String propertyName, I18NStringKey errorMessageStringKey)
        {
            return new CannotDeleteLastApplicationAdmin(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// Looks at the list of all users in the current database, and verifies that if the current user
        /// is deleted, there would be atleast one other user with Full GeneralAccess and Full Area Access
        /// with the same ContextType as the current user.
        /// </summary>
        /// <param name="command"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Each flag becomes true once another qualifying user holding that right is found.
            bool wLastGeneralAdmin = false;
            bool wLastAreaAdmin = false;
            bool success = false;
            this.errorMessageStringKey = (I18NStringKey)DefaultErrorString;
            // The cast throws if the target is not a User.
            User currentUser = (User)target;
            ReadOnlyCollection<User> users = GetUsers();

            // Any command other than a delete passes without a check.
            if (command is DeleteCommand)
            {
                //The user being deleted has standard role and application context
                if (currentUser.Role == UserRoleEnum.Standard && currentUser.ContextType == PrincipalContextEnum.Application)
                {
                    // Users who are not standard-role or not application-context can always be
                    // deleted. For the rest, the flags add up across all other users, so one user
                    // with full access and another with advanced access together satisfy the rule.
                    foreach (User user in users)
                    {
                        //Keep checking users that are not deleted and are standard role with full access to security list
                        if (user != currentUser && user.ContextType == PrincipalContextEnum.Application &&
                            user.Role == UserRoleEnum.Standard && user.IsActive)
                        {
                            // The bitwise test needs every bit of the mask to be set, not just one
                            // of them.
                            if ((user.AccessType & AccessRight.FullAccess) == AccessRight.FullAccess)
                            {
                                wLastGeneralAdmin = true;
                                // The message key ends as whichever key was written last, so the
                                // message on failure depends on the order in which users are
                                // listed.
                                this.errorMessageStringKey = (I18NStringKey)LanguageTextMsgCodeEnum.Message_ThisUserHasFullAccessToSystemConfigurationAndSecuritySettingsFunctional;
                            }
                            if ((user.AccessType & AccessRight.Access_Advanced) == AccessRight.Access_Advanced)
                            {
                                wLastAreaAdmin = true;
                                this.errorMessageStringKey = (I18NStringKey)DefaultErrorString;
                            }
                        }
                    }

                    // Example: the only other admin has full access but not advanced access, so
                    // only the first flag is set and the delete is refused.
                    if (wLastGeneralAdmin && wLastAreaAdmin)
                    {
                        success = true;
                    }
                }
                else
                {
                    success = true;
                }

            }
            else
            {
                success = true;
            }
            return success;
        }

        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            this.errorMessageStringKey = (I18NStringKey)DefaultErrorString;
            bool success = false;

            // The scan runs only when the new value would remove admin status: a context other
            // than Application, a role other than Standard, an access value that is not exactly
            // full plus advanced, or deactivation. Any other property, or any other value, passes.
            if ((this.PropertyName == CannotDeleteLastApplicationAdmin.ContextTypeProperty && (PrincipalContextEnum)propertyValue != PrincipalContextEnum.Application) ||
                (this.PropertyName == CannotDeleteLastApplicationAdmin.RoleProperty && (UserRoleEnum)propertyValue != UserRoleEnum.Standard) ||
                (this.PropertyName == CannotDeleteLastApplicationAdmin.AccessTypeProperty && (GulliverApplicationId)propertyValue != (AccessRight.FullAccess | AccessRight.Access_Advanced)) ||
                (this.PropertyName == CannotDeleteLastApplicationAdmin.IsActiveProperty && !(Boolean)propertyValue))
            {
                bool wLastGeneralAdmin = false;
                bool wLastAreaAdmin = false;
                // The target's own current rights are not read; only the other users count, plus
                // the new value when access is what changes.
                User currentUser = (User)target;

                //Loop through all users and find if currentUser is the only application-context standard-role user
                //with full access to security list. Check advanced access field for notification only if user passes this check
                foreach (User user in GetUsers())
                {
                    //Keep checking users that are not deleted and are standard role with full access to security list
                    if (user != currentUser && user.ContextType == PrincipalContextEnum.Application &&
                        user.Role == UserRoleEnum.Standard && user.IsActive)
                    {
                        if ((user.AccessType & AccessRight.FullAccess) == AccessRight.FullAccess)
                        {
                            wLastGeneralAdmin = true;
                            this.errorMessageStringKey = (I18NStringKey)LanguageTextMsgCodeEnum.Message_ThisUserHasFullAccessToSystemConfigurationAndSecuritySettingsFunctional;
                        }
                        if ((user.AccessType & AccessRight.Access_Advanced) == AccessRight.Access_Advanced)
                        {
                            wLastAreaAdmin = true;     
                            this.errorMessageStringKey = (I18NStringKey)DefaultErrorString;
                        }
                    }
                }
                if (wLastGeneralAdmin && wLastAreaAdmin) //There are other users with full access
                {
                    success = true;
                }
                else
                {
                    // With no other admin found, an access change can still pass because of the
                    // new value itself. Example: a value with both bits plus an extra bit differs
                    // from the exact pair, so it reaches here, sets both flags and passes; a value
                    // with only the full-access bit sets one flag and fails.
                    if (this.PropertyName == AccessTypeProperty)
                    {
                        if (((GulliverApplicationId)propertyValue & AccessRight.FullAccess) == AccessRight.FullAccess) //Access right is being changed to full
                        {
                            wLastGeneralAdmin = true;
                            this.errorMessageStringKey = (I18NStringKey)LanguageTextMsgCodeEnum.Message_ThisUserHasFullAccessToSystemConfigurationAndSecuritySettingsFunctional;
                        }
                        if (((GulliverApplicationId)propertyValue & AccessRight.Access_Advanced) == AccessRight.Access_Advanced)
                        {
                            wLastAreaAdmin = true;
                            this.errorMessageStringKey = (I18NStringKey)DefaultErrorString;
                        }
                    }
                    success = wLastGeneralAdmin && wLastAreaAdmin;
                }
            }
            else
            {
                success = true;
            }

            return success;
        }

        private static ReadOnlyCollection<User> GetUsers()
        {
            ReadOnlyCollection<User> users = null;
            if (GulliverConfiguration.Instance.CurrentApplicationId == GulliverApplicationId.SecurityListApplication)
            {
                // Read from cache; DotNetSecurityList does not have an associated database
                List<User> usersList = new List<User>();
                // Every cached object of the User type is collected into a new list, which is
                // returned as a read-only view.
                foreach (IDomainObject domainObject in Cache.GetCache().GetAll(ObjectType.User))
                {
                    usersList.Add(domainObject as User);
                }
                users = usersList.AsReadOnly();
            }
            else // Gulliver; uses an associated database for setup and security
            {           
                users = Project.Fetch().GetUsers();
            }

            return users;
        }
    }
}
