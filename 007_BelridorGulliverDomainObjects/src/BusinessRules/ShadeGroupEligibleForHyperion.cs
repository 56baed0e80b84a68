/*
 * Post-validation warning rule. A shade group that is affected by Hyperion but has an ineligible
 * shade type, or has no fabric, produces a warning-level ValidationError whose text includes the
 * group's path. Every other target yields null, which means nothing to report.
 */
using System;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    ///  Warns when a ShadeGroup affected by Hyperion has an ineligible shade type or no fabric.
    /// </summary>    
    internal class ShadeGroupEligibleForHyperion : PostValidationBusinessRuleBase
    {
        #region Constructors

        /// <summary>
        /// Passes Warning as the severity, which ValidateRule later copies into every
        /// ValidationError it returns through the inherited severity field.
        /// </summary>
        private ShadeGroupEligibleForHyperion(Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, true, errorMessageStringKey, BusinessRuleSeverity.Warning)
        {
        }
        #endregion Constructors

        #region Methods

        /// <summary>
        /// Create an instance of <see cref="ShadeGroupEligibleForHyperion"/>.
        /// </summary>
        /// <param name="domainObjectType">Type of the <see cref="DomainObject"/>.</param>
        /// <param name="errorMessageStringKey">Name of the property associated with the business rule.</param>
        /// <returns>ShadeGroupEligibleForHyperion rule</returns>
        public static ShadeGroupEligibleForHyperion Create(Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new ShadeGroupEligibleForHyperion(domainObjectType, errorMessageStringKey);
        }

        /// <summary>
        /// Get true if ShadeType is Fixed or Fill or if  ShadeType is Roller and  Fabric is None
        /// </summary>
        /// <param name="target">The target DomainObject, on which, this rule is being validated.</param> 
        /// <returns>Validation error</returns>
        protected override ValidationError ValidateRule(IDomainObject target)
        {            
            ShadeGroup shadeGroup1 = target as ShadeGroup;
            if (shadeGroup1 != null)
            {
                // Either condition alone is enough. For example, fabric None fails with any shade
                // type, and an ineligible shade type fails even when a fabric is set.
                if (shadeGroup1.ShadeType.IsHyperionInEligibleShade() || shadeGroup1.Fabric == FabricType.None)
                {
                    // Ineligible style only matters once the group is affected by Hyperion. An
                    // unaffected group with fabric None raises nothing.
                    if (shadeGroup1.IsAffectedbyHyperion)
                    {
                        // The message is formatted from the rule's own key, with the group's full
                        // path excluding the root area and processor system name as its argument.
                        string errMsg = BelridorI18NReader.GetReader().GetInstance().GetExceptionString(errorMessageStringKey, shadeGroup1.FullPathWithoutRootAreaAndProcessorSystemName);

                        return new ValidationError(errMsg, I18NStringKeys.RULE_SHADE_GROUP_STYLE_HYPERION_WARNING_MSG, severity);
                    }
                }
            }
            // Null means the rule passed. This is also what non-ShadeGroup targets get.
            return null;
        }

        #endregion Methods
    }
}
