/*
 * Warns, for Quantum products only, when a GQWM or QS2L enclosure device has more than 16 distinct
 * daylight sensors driving the switch legs on one of its ESN ECO links. For each owned link node
 * of type Esnells, the switch legs on the link are mapped to the DaylightingRegion that owns their
 * gain group. That region's Sensor1 and Sensor2 are collected without repeats. Every link over the
 * limit adds a localized line, and all lines go into one warning-level ValidationError; otherwise
 * the result is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Post-validation rule: auditOnly is handed to the base together with Warning severity.
    /// </summary>
    internal class ValidateDaylightSensorForEsnEcoLoop : PostValidationBusinessRuleBase
    {
        #region Constants
        /// <summary>
        /// The count must exceed this value, so 17 sensors on one link trigger the warning and 16
        /// do not.
        /// </summary>
        private const int MaxDaylightSensorsAssignedOnEcoLoop = 16;
        #endregion Constants

        #region Constructors
        private ValidateDaylightSensorForEsnEcoLoop(Type domainObjectType, bool auditOnly, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, auditOnly, errorMessageStringKey, Belridor.Gulliver.Infrastructure.BusinessRuleFramework.BusinessRuleSeverity.Warning)
        {
        }
        #endregion Constructors

        #region Methods

        #region Create methods
        public static ValidateDaylightSensorForEsnEcoLoop Create(Type domainObjectType, bool auditOnly, I18NStringKey errorMessageStringKey)
        {
            return new ValidateDaylightSensorForEsnEcoLoop(domainObjectType, auditOnly, errorMessageStringKey);
        }
        #endregion Create methods

        #region ValidateRule (FOR DEVICE)
        /// <summary>
        /// Validates if number of daylight sensors assigned on ESN Eco loop has not exceeded 16
        /// </summary>
        /// <param name="target">The target device on which the rule runs.</param>
        protected override ValidationError ValidateRule(IDomainObject target)
        {
            // The type match and the product check together return null at once for other target
            // types or for non-Quantum configurations.
            if (target is EnclosureDevice device && GulliverConfiguration.Instance.ProductType.IsQuantumProduct())
            {
                if ((device.EnclosureDeviceType == EnclosureDeviceType.Gqwm || device.EnclosureDeviceType == EnclosureDeviceType.Qs2l))
                {
                    // Collects one line per offending link, so a single error can list every link.
                    StringBuilder errorMsgBuilder = new StringBuilder();

                    foreach (LinkNode linkNode in device.GetOwnerLinkNodes(LinkType.Esnells))
                    {
                        // Created fresh for each link node, so sensors are counted separately for
                        // each link.
                        List<Sensor> sensorWithDaylighting = new List<Sensor>();

                        foreach (SwitchLeg switchLegWithDaylighting in linkNode.LinkAssignedTo.GetAssignedSwitchLegsOnLink(true))
                        {
                            // Once the count is already above the limit, further switch legs
                            // cannot change the outcome, so the loop stops early.
                            if (sensorWithDaylighting.Count > MaxDaylightSensorsAssignedOnEcoLoop)
                            {
                                break;
                            }

                            DaylightingRegion daylightingRegion =
                                GetDaylightingRegionAssignedTo(switchLegWithDaylighting);

                            if (daylightingRegion != null)
                            {
                                // A region contributes up to two sensors; a sensor shared by
                                // several regions or switch legs is counted once.
                                if (daylightingRegion.Sensor1 != null && !sensorWithDaylighting
                                        .Contains(daylightingRegion.Sensor1))
                                {
                                    sensorWithDaylighting.Add(daylightingRegion.Sensor1);
                                }
                                if (daylightingRegion.Sensor2 != null && !sensorWithDaylighting
                                        .Contains(daylightingRegion.Sensor2))
                                {
                                    sensorWithDaylighting.Add(daylightingRegion.Sensor2);
                                }
                            }
                        }

                        if (sensorWithDaylighting.Count > MaxDaylightSensorsAssignedOnEcoLoop)
                        {
                            // The link label depends on NumberInGroup: 1 selects the OneEsnLink
                            // string, and any other value selects the EsnLink1And2 string.
                            string linkType = linkNode.LinkNodeInfo.NumberInGroup ==
                                              1
                                                  ? BelridorI18NReader.GetReader().GetInstance().GetString(
                                                      I18NStringKey.OneEsnLink)
                                                  : BelridorI18NReader.GetReader().GetInstance().GetString(
                                                      I18NStringKey.EsnLink1And2);

                            // The message argument joins the device's DisplayPath, the localized
                            // colon-space separator and the link label.
                            errorMsgBuilder.AppendLine(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DaylightingOverLimit,
                                string.Format("{0}{1}{2}", device.DisplayPath,
                                BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ColonSpace), linkType)));
                        }
                    }
                    if (errorMsgBuilder.Length > 0)
                    {
                        // Trim drops the trailing newline left by AppendLine. The joined lines are
                        // the first argument and the rule's own errorMessage the second.
                        return new ValidationError(errorMsgBuilder.ToString().Trim(), this.errorMessage, severity);
                    }
                }
            }
            return null;
        }

        private DaylightingRegion GetDaylightingRegionAssignedTo(SwitchLeg switchLeg)
        {
            // Null-conditional chain: a switch leg with no gain group, or a gain group whose
            // parent is not a DaylightingRegion, yields null.
            return switchLeg?.GainGroupAssignedTo?.BelridorParent as DaylightingRegion;
        }
        #endregion ValidateRule (FOR DEVICE)
        #endregion Methods

    }
}
