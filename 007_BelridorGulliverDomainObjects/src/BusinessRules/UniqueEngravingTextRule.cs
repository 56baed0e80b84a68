/*
 * Checks that an engraving position's new text is unique by handing the proposed value to the
 * position itself. The comparison, including any case handling, happens inside
 * IsEngravingTextUnique; this rule only adapts the property-value call to it.
 */
using System;

using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Rule for checking unique engraving text.
    /// Also handles the case when text is changing in current instance of 
    /// EngravingPosition domain object. In this case, rule should checl for 
    /// uniqueness in case-insensitive manner.
    /// </summary>
    internal class UniqueEngravingTextRule : PreValidationBusinessRuleBase
    {
        #region Constructor
        /// <summary>
        /// Unlike the other rules here, this one sets no businessRulesErrorCodeEnum.
        /// </summary>
        private UniqueEngravingTextRule(
            Type domainObjectType,
            string propertyName,
            I18NStringKey errorMessageStringKey)
            : base(domainObjectType,
                   propertyName,
                   errorMessageStringKey)
        {
        }
        #endregion //Constructor

        #region internal functions

        /// <summary>
        /// Create instance of UniqueEngravingTextRule
        /// </summary>
        /// <param name="domainObjectType">Domain object type to which rule is to be applied to</param>
        /// <param name="propertyName">Property name to which rule needs to be applied to</param>
        /// <param name="errorMessageStringKey">Error message for validation failed for this instance of the rule </param>
        /// <returns>UniqueEngravingTextRule</returns>
        public static UniqueEngravingTextRule Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new UniqueEngravingTextRule(domainObjectType, propertyName, errorMessageStringKey);
        }
        #endregion //internal functions

        #region Overridden functions

        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // The target must be an EngravingPosition and the value must be non-null, or the
            // as-cast or the ToString call throws a NullReferenceException. A value that is not a
            // string is compared by its ToString text.
            return (target as EngravingPosition).IsEngravingTextUnique(propertyValue.ToString());            
        }
        #endregion //Overridden functions
    }
}
