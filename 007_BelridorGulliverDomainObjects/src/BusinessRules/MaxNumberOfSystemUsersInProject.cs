/*
 * Refuses to add a system user once the project already holds sixteen. ValidateRule acts only on
 * AddNewSystemUserCommand against a Project target, and every other command or target passes.
 */
namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    using System;
    using System.Linq;
    using Belridor.Gulliver.DomainObjects.Commands;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.CommandFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;

    /// <summary>
    /// Business Rule class for maximum number of system users in project
    /// </summary>
    internal class MaxNumberOfSystemUsersInProject : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MaxNumberOfSystemUsersInProject"/> class
        /// </summary>
        /// <param name="domainObjectType">
        /// Domain Object type on which business rule needs to be executed
        /// </param>
        /// <param name="commandType">
        /// command to which business rule belongs.
        /// </param>
        /// <param name="errorMessageStringKey">
        /// Localized Error message.
        /// </param>
        private MaxNumberOfSystemUsersInProject(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        /// <summary>
        /// Creates instance of MaxNumberOfSystemUsersInProject object
        /// </summary>
        /// <param name="domainObjectType">
        /// Domain Object type on which business rule needs to be executed
        /// </param>
        /// <param name="commandType">
        /// command to which business rule belongs.
        /// </param>
        /// <param name="errorMessageStringKey">
        /// Localized Error message.
        /// </param>
        /// <returns>returns MaxNumberOfSystemUsersInProject object</returns>
        public static MaxNumberOfSystemUsersInProject Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            // Create takes the domain object type first, and the constructor hands both types to
            // the base with the command type first.
            return new MaxNumberOfSystemUsersInProject(domainObjectType, commandType, errorMessageStringKey);
        }

        /// <summary>
        /// Validates MaxNumberOfSystemUsersInProject rule
        /// </summary>
        /// <param name="command">
        /// command to which business rule belongs.
        /// </param>
        /// <param name="target">
        /// target Domain Object on which business rule needs to be executed
        /// </param>
        /// <returns>
        /// true or false value depends on rule validation success
        /// </returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool valid = true;
            if (command is AddNewSystemUserCommand)
            {
                // A target that is not a Project leaves the rule valid.
                var project = target as Project;
                // The check runs before the user is added, hence >=. With 15 users the sixteenth
                // is allowed; with 16 the next one is refused.
                if (project != null && project.ObservableSystemUsers.Count() >= 16)
                {
                    valid = false;
                }
            }

            return valid;
        }
    }
}
