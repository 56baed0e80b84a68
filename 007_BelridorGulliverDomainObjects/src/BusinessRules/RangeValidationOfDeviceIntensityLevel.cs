/*
 * Checks intensity levels against the inclusive minValue and maxValue given at creation, but only
 * for certain device models. Two cases apply: a ControlStationDevice target whose model is one of
 * the listed keypads, or a ZoneControlUI whose parent device is one of the listed switch or dimmer
 * models. Any other target, or a null value, passes. An out-of-range level throws a
 * PreValidationException with both limits as strings.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    class RangeValidationOfDeviceIntensityLevel : PreValidationBusinessRuleBase
    {
        private readonly string propertyName;
        private readonly int minValue;
        private readonly int maxValue;

        private RangeValidationOfDeviceIntensityLevel(System.Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey, int minValue, int maxValue)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            this.propertyName = propertyName;
            this.minValue = minValue;
            this.maxValue = maxValue;
        }

        public static RangeValidationOfDeviceIntensityLevel Create(System.Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey,
                                                                   int minValue, int maxValue)
        {
            return new RangeValidationOfDeviceIntensityLevel(domainObjectType, propertyName, errorMessageStringKey, minValue, maxValue);
        }

        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            bool bIsValidValue = true;
            ControlStationDevice ParentDevice = target as ControlStationDevice;
            // The device branch needs both a non-null value and a ControlStationDevice target.
            if (propertyValue != null && ParentDevice != null)
            {
                if (ParentDevice.IsPalladiomKeypad || ParentDevice.ModelInfo.IsAlisseKeypad() || ParentDevice.ModelInfo.IsRFDartKeypad())
                {
                    // This branch unboxes directly, so the value must be a boxed int.
                    int lightingZoneLevel = (int)propertyValue;
                    bIsValidValue = (lightingZoneLevel >= minValue) && (lightingZoneLevel <= maxValue);
                }
            }

            ZoneControlUI zoneControlUI = target as ZoneControlUI;
            // The control UI branch runs only when the target is not a device, and the model check
            // is made on the UI's parent device.
            if (ParentDevice == null && zoneControlUI != null)
            {
                ControlStationDevice PlldControlStationDevice = zoneControlUI.BelridorParent as ControlStationDevice;
                if (propertyValue != null && PlldControlStationDevice != null)
                {
                    if (PlldControlStationDevice.ModelInfo.IsDartSwitch() || PlldControlStationDevice.ModelInfo.IsDartDimmer())
                    {
                        // Convert.ToInt32 accepts any convertible numeric type here, unlike the
                        // direct unbox in the device branch. For example, with limits 0 and 100,
                        // 120 fails and 100 passes.
                        int levelOfBitmap = System.Convert.ToInt32(propertyValue);
                        bIsValidValue = (levelOfBitmap >= minValue) && (levelOfBitmap <= maxValue);
                    }
                }
            }

            if (!bIsValidValue)
            {
                // Failure throws instead of returning false, so the return value below is always
                // true when reached.
                throw new PreValidationException(this.errorMessageStringKey, minValue.ToString(),
                                               maxValue.ToString());
            }
            return bIsValidValue;
        }
    }
}
