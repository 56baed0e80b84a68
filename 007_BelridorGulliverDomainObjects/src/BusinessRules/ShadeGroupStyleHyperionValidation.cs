/*
 * Blocks a change to a shade group's fabric or shade type when the new value would make a group
 * affected by Hyperion ineligible, meaning fabric None or a shade type for which
 * IsHyperionInEligibleShade is true. Which check runs depends on the property name the rule was
 * created for, so one class can serve both properties.
 */
using System;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Validating the ShadeGroup Style Fabric.
    /// </summary>
    internal class ShadeGroupStyleHyperionValidation : PreValidationBusinessRuleBase
    {
        #region Constructors

        private ShadeGroupStyleHyperionValidation(Type domainObjectType, String propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            // Failures of this rule carry the ShadeGroupStyleHyperionValidationError code.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.ShadeGroupStyleHyperionValidationError;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Create an instance of <see cref="ShadeGroupStyleHyperionValidation"/>.
        /// </summary>
        /// <param name="domainObjectType">Type of the <see cref="DomainObject"/>.</param>
        /// <param name="propertyName">Name of the Property</param>
        /// <param name="errorMessageStringKey">Name of the property associated with the business rule.</param>
        /// <returns>ShadeGroupStyleHyperionValidation rule</returns>
        public static ShadeGroupStyleHyperionValidation Create(Type domainObjectType, String propertyName, I18NStringKey errorMessageStringKey)
        {
            // The property name given here decides which branch of ValidateRule is used.
            return new ShadeGroupStyleHyperionValidation(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// Implements the actual logic of this business rule.
        /// In this business rule, new Value is going to set to the Fabric is compared with Shade Type and state of the Shade type.
        /// Note, this validation is performed on value that is being set (not on the already set value of property).
        /// </summary>
        /// <param name="target">The target DomainObject, on which, this rule is being validated.</param> 
        /// <param name="propertyValue">Candidate value for the property for which, rule is being validated.</param> 
        /// <returns>True if the business rules succeeds, otherwise false.</returns>
        protected override Boolean ValidateRule(IDomainObject target, Object propertyValue)
        {
            Boolean isSuccess = true;
            ShadeGroup shadegroup = target as ShadeGroup;

            // Targets that are not shade groups pass.
            if (shadegroup != null)
            {
                //When Fabric property change for the ShadeGroup-such as Fabric.
                if ((base.PropertyName == "Fabric") && (propertyValue is FabricType))
                {
                    // Fabric None fails only while the group is affected by Hyperion. A
                    // Fabric-bound rule whose value is not a FabricType skips both branches and
                    // passes.
                    if (((FabricType)propertyValue == FabricType.None) && (shadegroup.IsAffectedbyHyperion))
                    {
                        return false;
                    }
                }

                // Shade Type property chanage like ShadeType.
                else if ((base.PropertyName == "ShadeType") && (((ShadeType)propertyValue).IsHyperionInEligibleShade()))
                {
                    // A ShadeType-bound rule unboxes the value as a ShadeType before this point,
                    // so it must receive one. Ineligible types fail only on affected groups.
                    if ((shadegroup.IsAffectedbyHyperion))
                    {
                        return false;
                    }
                }
            }

            // This is always true here. Every failure returns false directly above.
            return isSuccess;
        }

        #endregion Methods
    }
}
