/*
 * Post-validation warning raised for a control station device flagged as GrafikT that has no zones
 * assigned. Devices that are not GrafikT, or that have at least one zone, give null, which means
 * no error.
 */
using System.Linq;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class GrafikTSliderCannotBeWithoutRemoteZone : PostValidationBusinessRuleBase
    {
        private GrafikTSliderCannotBeWithoutRemoteZone()
            :base(typeof(ControlStationDevice), true, BelridorStrings.STR_ID_GRAFIK_T_CANNOT_BE_WITHOUT_ZONE, 
                BusinessRuleSeverity.Warning)
        {
        }

        public static GrafikTSliderCannotBeWithoutRemoteZone Create()
        {
            return new GrafikTSliderCannotBeWithoutRemoteZone();
        }

        protected override ValidationError ValidateRule(IDomainObject target)
        {
            ControlStationDevice csd = target as ControlStationDevice;
            if (csd.IsGrafikT && !csd.GetAssignedZones().Any())
            {
                // The message is filled with the device's FullPath, so the warning names which
                // device lacks a zone.
                return new ValidationError(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(
                           BelridorStrings.STR_ID_GRAFIK_T_CANNOT_BE_WITHOUT_ZONE_ERROR, csd.FullPath),
                       this.errorMessage, severity);
            }
            return null;
            
        }

    }
}
