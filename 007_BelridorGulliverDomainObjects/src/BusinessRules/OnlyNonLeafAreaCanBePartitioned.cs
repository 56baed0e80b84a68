/*
 * Rejects setting the registered boolean property to true on a leaf area, checking the proposed
 * value before the change is applied.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// BR_622781 | Pre-VALIDATE (WN-13114,WN-11181)
    /// WIDE   - Only Non-Leaf-Area Can Be set to IsDrapePartionedByDefault to TRUE 
    /// </summary>
    [OwningProgrammerTeam("Team Blackwolf")]
    class OnlyNonLeafAreaCanBePartitioned : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Unlike the command-based rules, this base constructor takes a property name, so the rule
        /// sees the property's new value.
        /// </summary>
        private OnlyNonLeafAreaCanBePartitioned(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        public static OnlyNonLeafAreaCanBePartitioned Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new OnlyNonLeafAreaCanBePartitioned(domainObjectType, propertyName, errorMessageStringKey);
        }

        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // The target must be an Area and the value a bool, or the casts throw. Setting false
            // always passes, and so does any value on a non-leaf area.
            if (((Area)target).IsLeaf && ((bool)propertyValue == true))
            {
                return false;
            }
            return true;
        }
                
    }
}
