/*
 * Runs after changes and checks zones set to last-on/last-off raise/lower behaviour. It walks the
 * zone's switch legs that are controlled from an enclosure device. It reports the first leg whose
 * enclosure is a power panel without an ENLCNETIP device, or whose device talks through an ESN/ECO
 * communications master. The message names the zone and the offending enclosure; null means there
 * is nothing to report.
 */
using System;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Class CheckValidRaiseLowerConfiguration
    /// </summary>
    class CheckValidRaiseLowerConfiguration : PostValidationBusinessRuleBase
    {
        /// <summary>
        /// Constructor to pass info to BusinessRuleBase
        /// </summary>
        /// <param name="target">Target this rule covers</param>
        private CheckValidRaiseLowerConfiguration(Type target) : base(target,
            true,
            LO_MessageID.ishmiPanelLastOn,
            BusinessRuleSeverity.Error)
        { }

        /// <summary>
        /// Returns an error if a last-on/last-off zone has a switch leg on an enclosure device that is in a power panel
        /// without an ENLCNETIP device, or that communicates through an ESN/ECO device.
        /// </summary>
        /// <param name="target">Target to validate the rule against. Target is null for non instance objects</param>
        /// <returns></returns>
        protected override ValidationError ValidateRule(IDomainObject target)
        {
            // Non-zone targets, and zones with any other raise/lower configuration, are never
            // reported.
            var zone = target as Zone;
            if (zone != null && zone.RaiseLowerConfiguration == RaiseLowerConfiguration.LastOnLastOff)
            {
                // Legs with no controller, or whose controller does not sit in an EnclosureDevice,
                // are skipped; the filter guarantees the device cast below succeeds.
                foreach (SwitchLeg swl in zone.GetAssignedSwitchLegs().Where(swl => swl.ZonableControllerAssignedTo != null && swl.ZonableControllerAssignedTo.BelridorParent is EnclosureDevice))
                {
                    var ifEthernetCommunication = false;
                    var enclosureDevice = (EnclosureDevice)swl.ZonableControllerAssignedTo.BelridorParent;
                    // The device's parent is cast to Enclosure, so a device that owns a controller
                    // is expected to sit in an enclosure.
                    Enclosure enclosure = (Enclosure)enclosureDevice.BelridorParent;
                    if (enclosure.ModelInfo.EnclosureInfo.EnclosureType.IsAPowerPanel())
                    {
                        // A power panel with at least one ENLCNETIP device passes this first test.
                        if (!enclosure.GetEnclosureDevices().Any(de => de.EnclosureDeviceType == EnclosureDeviceType.ENLCNETIP))
                        {
                            ifEthernetCommunication = true;
                        }
                    }
                    // The second test runs only when the first test has not already flagged the
                    // leg.
                    if (    !ifEthernetCommunication
                         && enclosureDevice.CommunicationsMasterDevice is EnclosureDevice 
                         && ((EnclosureDevice)enclosureDevice.CommunicationsMasterDevice).ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsEsnEcoDevice())
                    {
                        // The reported enclosure is switched to the communications master's
                        // enclosure, so the message points at the ESN/ECO device's location rather
                        // than the leg's own.
                        enclosure = (Enclosure)enclosureDevice.CommunicationsMasterDevice.BelridorParent;
                        ifEthernetCommunication = true;
                    }
                    if (ifEthernetCommunication)
                    {
                        // Returns on the first offending leg; later legs in the zone are not
                        // examined.
                        return new ValidationError(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(LO_MessageID.ishmiPanelLastOnIPSensor,
                                                                                                            zone.Path.FullPathWithoutRootArea, enclosure.Path.FullPathWithoutRootArea),
                            errorMessage, severity);
                    }
                }
            }
            return null;
        }

        public static CheckValidRaiseLowerConfiguration Create(Type target)
        {
            return new CheckValidRaiseLowerConfiguration(target);
        }
    }
}
