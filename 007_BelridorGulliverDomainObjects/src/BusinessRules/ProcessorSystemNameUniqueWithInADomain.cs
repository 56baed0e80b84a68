/*
 * Rejects a processor-system name that matches, ignoring case under the invariant culture, the
 * name of another processor system with the same parent. The parent may be a domain or an area,
 * and each supplies its processor systems through GetChildProcessorSystems. The system being
 * renamed is skipped through Equals, so it can keep its own name or change only its case.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Ensures that the processor system name is unique amongst its siblings.
    /// </summary>
    internal class ProcessorSystemNameUniqueWithInADomain : PreValidationBusinessRuleBase
    {

        /// <summary>
        /// Constructor.
        /// </summary>
        private ProcessorSystemNameUniqueWithInADomain(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {

        }

        /// <summary>
        /// Creates a business rule.
        /// </summary>
        /// <param name="domainObjectType"></param>
        /// <param name="propertyName"></param>
        /// <param name="errorMessageStringKey"></param>
        /// <returns></returns>
        public static ProcessorSystemNameUniqueWithInADomain Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new ProcessorSystemNameUniqueWithInADomain(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// validates the rule.
        /// </summary>
        /// <param name="target"></param>
        /// <param name="propertyValue"></param>
        /// <returns></returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            ProcessorSystem ps = (ProcessorSystem)target;
            // The cast requires the parent to derive from ProjectDomainObjectBase; otherwise it
            // throws InvalidCastException.
            ProjectDomainObjectBase parent = (ProjectDomainObjectBase)ps.BelridorParent;
            // Starts as an empty list, so a parent that is neither a Domain nor an Area leaves
            // nothing to compare and the name passes.
            ReadOnlyCollection<ProcessorSystem> siblings = new ReadOnlyCollection<ProcessorSystem>(new List<ProcessorSystem>());

            switch (parent.ObjectType)
            {
                case ObjectType.Domain:
                    siblings = ((Domain)parent).GetChildProcessorSystems();
                    break;
                case ObjectType.Area:
                    siblings = ((Area)parent).GetChildProcessorSystems();
                    break;
            }

            foreach (ProcessorSystem child in siblings)
            {
                if (!ps.Equals(child))
                {
                    // Example: a sibling named "Lobby" makes "LOBBY" fail while "Lobby 2" passes.
                    // The first match returns false at once.
                    if (String.Compare(propertyValue.ToString(), child.Name, true, I18NManager.InvariantCulture) == 0)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
