/*
 * Blocks deleting a ProcessorSystem when it is the only one in its Domain and sits directly under
 * that Domain or one level below it. ValidateRule finds the owning Domain through
 * GetAncestorObject, counts that Domain's child processor systems, and then checks the target's
 * parent and grandparent.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// This class represents the business rule which validates the deletion of last Processor System.
    /// </summary>    
    internal class CanNotDeleteLastProcessorSystem : PreValidationBusinessRuleBase
    {
        private CanNotDeleteLastProcessorSystem(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        /// <summary>
        /// Creates an instance of <see cref="CanNotDeleteLastProcessorSystem"/>.
        /// </summary>
        /// <param name="commandType">Type of command for which this Business Rule must be validated.</param>
        /// <param name="domainObjectType">Type of domain object for which this Business Rule must be validated.</param>
        /// <param name="errorMessageStringKey">Error Message to be displayed when command will be validated against this business rule and returns false.</param>
        /// <returns>Instance of <see cref="CanNotDeleteLastProcessorSystem"/></returns>
        public static CanNotDeleteLastProcessorSystem Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new CanNotDeleteLastProcessorSystem(commandType, domainObjectType, errorMessageStringKey);
        }

        /// <summary>
        /// Validates the business rule for the given <paramref name="command"/> and <paramref name="target"/>.
        /// </summary>
        /// <param name="command">Command for which this Business Rule must be validated.</param>
        /// <param name="target">Domain Object for which this Business Rule must be validated.</param>
        /// <returns>True, if valid; <see langword="false"/>, otherwise.</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Unchecked cast: the rule expects a ProcessorSystem target.
            ProcessorSystem processorSystemToBeDeleted = (ProcessorSystem)target;
            // A count of one means the target is the domain's only child processor system; with
            // two or more the rule passes at once.
            if ((processorSystemToBeDeleted.GetAncestorObject(ObjectType.Domain) as Domain).GetChildProcessorSystems().Count == 1)
            {
                // Checks the parent first and then the grandparent, and || reads the grandparent
                // only when the parent is not a Domain. A system placed deeper than that passes
                // here even when the count is one.
                if ((processorSystemToBeDeleted.BelridorParent is Domain) || (processorSystemToBeDeleted.BelridorParent.BelridorParent is Domain))
                {
                    return false;
                }
            }

            // Reached when the domain has another processor system or the target sits deeper than
            // two levels.
            return true;
        }
    }
}
