/*
 * Flags a zone when a control station device driving it also has zones assigned from a different
 * area. The severity is ErrorToWarningCultureSpecific, and the rule is fixed to the Zone type and
 * its message key in the constructor. The first offending control UI produces the error, which
 * names the zone's full path and the control station's path.
 */
using System.Linq;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    class QSGCanControlSwitchlegOfSameArea : PostValidationBusinessRuleBase
    {
        private QSGCanControlSwitchlegOfSameArea() : base(typeof(Zone), true, I18NStringKey.Final_ZoneMapping_ZoneSwitchLegIsNotInSameArea, BusinessRuleSeverity.ErrorToWarningCultureSpecific)
        {
        }

        public static QSGCanControlSwitchlegOfSameArea Create()
        {
            return new QSGCanControlSwitchlegOfSameArea();
        }

        protected override ValidationError ValidateRule(IDomainObject target)
        {
            if (target is Zone)
            {
                Zone zone = target as Zone;
                // Zones without this flag are never examined and always pass.
                if (zone.IsZoneControlledByGrafikEye)
                {
                    foreach (ZoneControlUI zoneControlUI in zone.GetAllAssignedZoneControlUIs())
                    {
                        // Each assigned control UI's parent is treated as a ControlStationDevice,
                        // and that parent's own control station supplies the path used in the
                        // message.
                        ControlStationDevice controlStationDevice = zoneControlUI.BelridorParent as ControlStationDevice;
                        // The remote-zone test belongs to the control UI and not to the assigned
                        // zone, so a remote UI never flags any zone. Otherwise, any assigned zone
                        // whose parent Area is a different object from this zone's parent flags
                        // the device.
                        bool invalidAreaZone = controlStationDevice.GetAssignedZones().Any(zoneAssigned => !zoneControlUI.IsRemoteZone && (Area)zone.BelridorParent != (Area)zoneAssigned.BelridorParent);
                        if (invalidAreaZone)
                        {
                            ControlStation controlStation = controlStationDevice.BelridorParent as ControlStation;
                            // Returns right away, so later UIs of the same zone are not checked in
                            // that call.
                            return new ValidationError(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Final_ZoneMapping_ZoneMapped_Invalid_Area, zone.FullPath, controlStation.Path.FullPath),
                                                   this.errorMessage, BusinessRuleSeverity.ErrorToWarningCultureSpecific);
                        }
                    }
                }
            }
            return null;
        }
    }
}
