/*
 * Flags a zone whose switch legs are assigned to channel controllers in more than one
 * lighting-control enclosure device. It walks the zone's assigned switch legs and remembers the Id
 * of the first lighting-control enclosure it meets. It returns an error with the zone's path at
 * the first switch leg whose enclosure Id differs. Switch legs on other controller types, or on
 * enclosures of another device class, are ignored.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    class SwitchLegOfSameZoneAssignedToDiffrentDMXDevices : PostValidationBusinessRuleBase
    {
        #region Constructor
        private SwitchLegOfSameZoneAssignedToDiffrentDMXDevices() 
            : base(typeof(Zone), true, (I18NStringKey)MessageID.SwitchlegsOfSameZoneAssignedToDiffrentDMXDevices, BusinessRuleSeverity.Error)
        {
        }
        #endregion
        #region Public Function
        public static SwitchLegOfSameZoneAssignedToDiffrentDMXDevices Create() 
        { 
            return new SwitchLegOfSameZoneAssignedToDiffrentDMXDevices(); 
        }
        #endregion
        #region Validation
        protected override ValidationError ValidateRule(IDomainObject target)
        {
            if (target is Zone)
            {
                Zone zone = target as Zone;
                uint? assignedLcscId = null;
                foreach (SwitchLeg swl in zone.GetAssignedSwitchLegs())
                {
                    if (swl.ZonableControllerAssignedTo is ChannelSwitchLegController)
                    {
                        // The controller's parent is cast directly to EnclosureDevice, so channel
                        // controllers are expected to sit under one.
                        EnclosureDevice encDevice = (EnclosureDevice)swl.ZonableControllerAssignedTo.BelridorParent;
                        if (encDevice.DeviceClassType == Constants.EnumBelridorDeviceClassType.DeviceClass_LIGHTING_CONTROL)
                        {
                            // The first matching enclosure sets the reference Id and every later
                            // one is compared to it; for example, Ids 4, 4, 7 fail at the third
                            // switch leg.
                            if (!assignedLcscId.HasValue)
                            {
                                assignedLcscId = encDevice.Id;
                            }
                            else
                            {
                                if (assignedLcscId != encDevice.Id)
                                {
                                    return new ValidationError(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(
                                    (I18NStringKey)MessageID.SwitchlegsOfSameZoneAssignedToDiffrentDMXDevicesInfo, swl.AssociatedZone.Path.FullPath), errorMessage, severity);
                                }
                            }
                        }
                    }
                }
            }
            // Null means no error, which includes zones with no qualifying switch legs.
            return null;
        }
        #endregion
    }
}
