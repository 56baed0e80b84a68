/*
 * Warns when a switch leg on an IP switch device lacks the channel numbers its load type needs.
 * The rule is bound only to ChannelSwitchLegController and runs after changes. It returns a
 * ValidationError with warning severity instead of refusing the change, and returns null when
 * there is no problem.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Channel Number Missing For SwitchLeg Rule
    /// </summary>
    class ChannelNumberUnassignedForSwitchLeg : PostValidationBusinessRuleBase
    {
        /// <summary>
        /// Private constructor
        /// </summary>
        private ChannelNumberUnassignedForSwitchLeg()
            : base(typeof(ChannelSwitchLegController), true, (I18NStringKey)LO_MessageID.ChannelNumberUnassignedForSwitchLeg, BusinessRuleSeverity.Warning)
        {
        }

        /// <summary>
        /// Return an instance of this rule
        /// </summary>
        /// <returns></returns>
        public static ChannelNumberUnassignedForSwitchLeg Create()
        {
            return new ChannelNumberUnassignedForSwitchLeg();
        }

        /// <summary>
        /// Returns true if switchleg channel number is not assigned to controller on switch devices
        /// </summary>
        /// <param name="target">Target to validate the rule against.</param>
        /// <returns>Validation error result</returns>
        protected override ValidationError ValidateRule(IDomainObject target)
        {
            if (target is ChannelSwitchLegController)
            {
                ChannelSwitchLegController switchLeg = target as ChannelSwitchLegController;
                // The controller's parent is cast to EnclosureDevice, and that device's parent to
                // Enclosure when the message is built. The rule therefore expects a controller to
                // sit in a device inside an enclosure.
                EnclosureDevice device = (EnclosureDevice)switchLeg.BelridorParent;
                // Controllers on other device classes, and controllers without an assigned switch
                // leg, are never reported.
                if (    device.DeviceClassType == DeviceClass.IPSwitch
                     && switchLeg.AssignedSwitchLeg != null
                   )
                {
                    // These two load types need only AChannel to be set.
                    if (    switchLeg.AssignedSwitchLeg.LoadType == LoadType.Nondimming
                         || switchLeg.AssignedSwitchLeg.LoadType == LoadType.FluorescentNonPreheatWithNoFilament
                       )
                    {
                        if (!switchLeg.AChannel.HasValue)
                        {
                            // The message names the switch leg by its display path and the
                            // enclosure by its name.
                            return new ValidationError(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(LO_MessageID.ChannelNumberUnassignedForSwitchLegError, switchLeg.AssignedSwitchLeg.GetDisplayPath(), ((Enclosure)device.BelridorParent).Name), errorMessage, severity);
                        }
                    }
                    else if (switchLeg.AssignedSwitchLeg.LoadType == LoadType.ThreeChannel)
                    {
                        // A three-channel load needs all of A, B and C; if any one is missing, the
                        // warning is raised.
                        if (!(switchLeg.AChannel.HasValue && switchLeg.BChannel.HasValue && switchLeg.CChannel.HasValue))
                        {
                            return new ValidationError(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(LO_MessageID.ChannelNumberUnassignedForSwitchLegError, switchLeg.AssignedSwitchLeg.GetDisplayPath(), ((Enclosure)device.BelridorParent).Name), errorMessage, severity);
                        }
                    }
                }
            }
            return null;
        }
    }
}
