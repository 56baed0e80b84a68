/*
 * Warns, after changes are applied, when the zone associated with a smart lamp carries more than
 * 200 preset assignments. It is a post-validation rule with Warning severity and runs for every
 * product type. It returns either one ValidationError, whose text is built from a localized
 * template, or null when there is nothing to report.
 */
using System;
using System.Linq;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// This class validate the number of mapped presets to a Smart Lamp's Associated Zone
    /// </summary>
    internal class MaxNumberOfPresetForSmartLamp : PostValidationBusinessRuleBase
    {
        /// <summary>
        /// Constructor to validate the number of Presets in a SmartLamp's Associated Zone
        /// </summary>
        /// <param name="domainObjectType"></param>
        /// <param name="errorMessageStringKey"></param>
        private MaxNumberOfPresetForSmartLamp(Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, true, errorMessageStringKey, BusinessRuleSeverity.Warning)
        {
        }

        /// <summary>
        /// This virtual method just return true every time. Since this rule is always has to executed irrespective of
        /// the product type
        /// </summary>
        /// <returns>Flag to tell whether to proceed or not</returns>
        protected override bool CanExecuteRuleForCurrentProduct()
        {
            // Returning true means no product type filters this rule out.
            return true;
        }

        /// <summary>
        /// Creates a MaxNumberOfPresetForSmartLamp of the specified type
        /// </summary>
        /// <param name="domainObjectType"></param>
        /// <param name="errorMessageStringKey"></param>
        /// <returns></returns>
        public static MaxNumberOfPresetForSmartLamp Create(Type domainObjectType,
            I18NStringKey errorMessageStringKey)
        {
            return new MaxNumberOfPresetForSmartLamp(domainObjectType, errorMessageStringKey);
        }

        /// <summary>
        /// Determine how many presets are mapped to a SmartLamp's Associated Zone
        /// </summary>
        /// <param name="target">SmartLamp</param>
        /// <returns>Validation error it detects more 200 preset mapped</returns>
        protected override ValidationError ValidateRule(IDomainObject target)
        {
            SmartLamp smartLamp = target as SmartLamp;

            // Targets that are not smart lamps produce no error.
            if (smartLamp != null)
            {
                Zone zone = smartLamp.GetAssociatedZone();
                // A null zone makes the comparison false, so a lamp without an associated zone
                // passes. The limit is exceeded only above 200, so exactly 200 assignments pass
                // and 201 warn.
                if (zone?.GetAllPresetAssignments().Count > 200)
                {
                    // The message template gets, in order, the assignment count, the zone's
                    // display name, the name of the lamp's parent and the limit 200.
                    // GetAllPresetAssignments is called a second time to supply the count.
                    return new ValidationError(
                        BelridorI18NReader.GetReader().GetInstance().GetExceptionString
                            (I18NStringKey.NumberOfPresetsMappedExceedsLimitLabelInfo,
                            zone.GetAllPresetAssignments().Count,
                            zone.DisplayName,
                            smartLamp.BelridorParent.Name,
                            200),
                        this.errorMessage, severity);
                }
            }
            return null;
        }
    }
}
