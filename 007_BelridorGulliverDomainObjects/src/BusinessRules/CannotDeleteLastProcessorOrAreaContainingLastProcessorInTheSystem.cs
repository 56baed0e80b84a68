/*
 * Keeps at least one processor in the project when the configured product is a RadioRa3 product.
 * ValidateRule acts only on a DeleteCommand in that configuration and hands off to CanDelete,
 * which compares the processors under the target with the project-wide count taken from the root
 * area. An Area fails when it holds every processor in the project, and an Enclosure fails when it
 * has a child processor and the project has exactly one. Other targets, commands and products
 * always pass.
 */
using System;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.Interfaces;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// This class represents the business rule which validates the deletion of Area/Last Processor in System.
    /// </summary>
    internal class CannotDeleteLastProcessorOrAreaContainingLastProcessorInTheSystem : PreValidationBusinessRuleBase
    {
        private const int MinNumberOfProcessorsAllowedInRA3 = 1;

        /// <summary>
        /// Initializes a new instance of the <see cref="CannotDeleteLastProcessorOrAreaContainingLastProcessorInTheSystem"/> class.
        /// </summary>
        /// <param name="commandType">Type of command for which this Business Rule must be validated.</param>
        /// <param name="domainObjectType">Type of domain object for which this Business Rule must be validated.</param>
        /// <param name="errorMessageStringKey">Error Message to be displayed when command will be validated against this business rule and returns false.</param>
        private CannotDeleteLastProcessorOrAreaContainingLastProcessorInTheSystem(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Tags failures with LastProcessorInTheSystemCanNotBeDeletedError in the inherited
            // error code field.
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.LastProcessorInTheSystemCanNotBeDeletedError;
        }

        /// <summary>
        /// Creates an instance of <see cref="CannotDeleteLastProcessorOrAreaContainingLastProcessorInTheSystem"/>.
        /// </summary>
        /// <param name="commandType">Type of command for which this Business Rule must be validated.</param>
        /// <param name="domainObjectType">Type of domain object for which this Business Rule must be validated.</param>
        /// <param name="errorMessageStringKey">Error Message to be displayed when command will be validated against this business rule and returns false.</param>
        /// <returns>Instance of <see cref="CannotDeleteLastProcessorOrAreaContainingLastProcessorInTheSystem"/></returns>
        public static CannotDeleteLastProcessorOrAreaContainingLastProcessorInTheSystem Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new CannotDeleteLastProcessorOrAreaContainingLastProcessorInTheSystem(commandType, domainObjectType, errorMessageStringKey);
        }

        /// <summary>
        /// Validates the business rule for the given <paramref name="command"/> and <paramref name="target"/>.
        /// </summary>
        /// <param name="command">Command for which this Business Rule must be validated.</param>
        /// <param name="target">Domain Object for which this Business Rule must be validated.</param>
        /// <returns>True, if valid; <see langword="false"/>, otherwise.</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool canRuleBeSatisfied = true;
            // Both the product check and the command type must hold before any project-wide
            // counting is done.
            if (GulliverConfiguration.Instance.ProductType.IsRadioRa3Product() && command is DeleteCommand)
            {
                canRuleBeSatisfied = CanDelete(command, target);
            }

            return canRuleBeSatisfied;
        }

        /// <summary>
        /// Called only for deletes in a RadioRa3 product configuration; it returns false when the
        /// target would take the last processor away.
        /// </summary>
        private bool CanDelete(ICommand command, IDomainObject target)
        {
            var canDelete = true;

            // Both casts use as. For a target that is neither an Area nor an Enclosure, both are
            // null and CanDelete returns true.
            Area area = target as Area;
            Enclosure enclosure = target as Enclosure;
            // Fetches the project and counts every processor under its root area. This happens for
            // every validated target, whatever its type.
            var numberOfProcessorsInProject = Project.Fetch().GetRootArea().GetAllProcessors().Count;

            // An area whose processor count equals the project total holds all of them, so 3 of 3
            // fails while 2 of 3 passes. In a project with no processors, any area may be deleted.
            if (area != null && numberOfProcessorsInProject >= MinNumberOfProcessorsAllowedInRA3 && area.GetAllProcessors().Count == numberOfProcessorsInProject)
            {
                canDelete = false;
            }
            else if (enclosure != null && enclosure.GetChildProcessors().Any() && numberOfProcessorsInProject == 1)
            {
                // An enclosure is blocked only when it has a child processor and the project has
                // exactly one processor in total. With 2 processors in the project, any enclosure
                // may be deleted.
                canDelete = false;
            }

            return canDelete;
        }
    }
}
