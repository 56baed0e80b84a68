/*
 * Keeps a switch-leg controller's channel number between 1 and 512, with a lower ceiling for
 * dimmer legs. Each instance is bound to one property name, so the same class checks AChannel or
 * BChannel depending on how it was created. ValidateRule reports a bad value by returning false
 * rather than by throwing.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// ChannelNumber Range From 1 To 512 Validate rule
    /// </summary>
    class ChannelNumberRangeFrom1To512 : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Constructor for rule object
        /// </summary>
        /// <param name="domainObjectType">Domain Object type to cover</param>
        /// <param name="propertyName">Name of property to cover</param>
        /// <param name="errorMessageStringKey">Message string key</param>
        private ChannelNumberRangeFrom1To512(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            // Failures from this rule are tagged as invalid channel assignments.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.InvalidChannelAssignment;
        }

        /// <summary>
        /// Create ChannelNumberRangeFrom1To512 with RuleRange
        /// </summary>
        /// <param name="domainObjectType">Doamin Object type to cover</param>
        /// <param name="propertyName">Name of property to cover</param>
        /// <param name="errorMessageStringKey">Message string key</param>
        /// <returns>ChannelNumberRangeFrom1To512 rule object</returns>
        public static ChannelNumberRangeFrom1To512 Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new ChannelNumberRangeFrom1To512(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// Returns true if target switchleg channel number satisfies the range from 1 to 512
        /// </summary>
        /// <param name="target">Target to validate the rule against.</param>
        /// <param name="propertyValue">The value representing the property to validate</param>
        /// <returns>Validation result</returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            if (propertyValue != null)
            {
                ushort intValue;
                // The value is parsed from its string form. Any value that formats to an integer
                // in 0..65535 passes this step; negatives, fractions and larger numbers fail here.
                if (!ushort.TryParse(propertyValue.ToString(), out intValue))
                {
                    return false;
                }
                // Example: 0 and 513 both fail, while 1 and 512 pass for a non-dimmer leg.
                if (intValue < 1 || intValue > 512)
                {
                    return false; 
                }
                // The cast assumes the rule is registered only for ChannelSwitchLegController; any
                // other target throws InvalidCastException.
                ChannelSwitchLegController switchLeg = (ChannelSwitchLegController)target;
                // A dimmer leg is treated as using three consecutive channels starting at
                // AChannel, the same block the uniqueness rule computes. The last channel of that
                // block must still be at most 512.
                if (switchLeg.AssignedSwitchLeg != null && switchLeg.AssignedSwitchLeg.ControlType == ControlType.Dimmer)
                {
                    switch (base.PropertyName)
                    {
                        case "AChannel":
                            // AChannel 510 occupies 510, 511 and 512; 511 would need channel 513.
                            if (intValue > 510)
                            {
                                return false;
                            }
                            break;
                        case "BChannel":
                            // BChannel is the second of the three channels, so 511 still leaves
                            // 512 for the third. Any other property is only held to the 512 limit
                            // above.
                            if (intValue > 511)
                            {
                                return false;
                            }
                            break;
                    }
                }
            }
            // A null value means the channel is unassigned, and it is accepted.
            return true;
        }
    }
}
