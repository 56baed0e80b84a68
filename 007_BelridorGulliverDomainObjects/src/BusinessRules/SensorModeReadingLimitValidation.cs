/*
 * Validates a single LowEnd or HighEnd edit on an existing sensor mode. The new value is checked
 * against the owning sensor type's limits and must not fall inside another mode's range. The
 * edited mode must not then enclose another mode, and low must not equal high. Every failure
 * throws a PreValidationException instead of returning false.
 */
using System;
using System.Linq;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    class SensorModeReadingLimitValidation : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// The SensorMode's Low End or High End overlaps other Sensor mode.
        /// The value must not be within the range of another Mode.
        /// </summary>
        private const int RangeOverlapsErrorStringId = 24800;

        private SensorModeReadingLimitValidation(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        private SensorModeReadingLimitValidation(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        public static SensorModeReadingLimitValidation Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new SensorModeReadingLimitValidation(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// The value is converted with the parent manager's half-degree setting so that it compares
        /// in the same units as the stored modes. Targets that are not a SensorMode pass unchanged.
        /// </summary>
        public override bool Validate(IDomainObject target, object propertyValue)
        {
            SensorMode modeBeingModify = target as SensorMode;
            if (modeBeingModify != null)
            {
                SensorModeManager sensorModeManager = modeBeingModify.BelridorParent as SensorModeManager;

                double value = SensorMode.ConvertValueInTemperatureUnitsIfApplicable(Convert.ToDouble(propertyValue), sensorModeManager.DoesSupportHalfDegreeCelsius);
                // validate the low end is within the allowable range for this Sensor type.
                SensorModeUtility.ValidateHighEndLowEndLimit(value, (sensorModeManager.BelridorParent as SensorBase).SensorTypes);

                //check range overlap            
                if (sensorModeManager.ObservableSensorModes.Any(sensorMode => { return !Object.ReferenceEquals(sensorMode, modeBeingModify) && (sensorMode.LowEndInTemperatureUnits <= value && sensorMode.HighEndInTemperatureUnits >= value); }))
                {
                    // This is thrown when the new value lies inside another mode's inclusive
                    // range. The mode being edited is excluded by reference, so its old range
                    // never blocks the edit.
                    throw new PreValidationException((I18NStringKey)RangeOverlapsErrorStringId);
                }

                // For a high-end edit, the range from the current low end to the new value must
                // not swallow another mode. For example, with low 10, new high 20 and another mode
                // at 12–15, the check throws.
                if (base.PropertyName == "HighEnd")
                {
                    //check range overlap    
                    if (sensorModeManager.ObservableSensorModes.Any(sensorMode => { return !Object.ReferenceEquals(sensorMode, modeBeingModify) && (modeBeingModify.LowEndInTemperatureUnits <= sensorMode.LowEndInTemperatureUnits && value >= sensorMode.HighEndInTemperatureUnits); }))
                    {
                        throw new PreValidationException((I18NStringKey)RangeOverlapsErrorStringId);
                    }

                    // The equality check pairs the new value with the unchanged opposite end.
                    // Property names other than HighEnd or LowEnd get only the limit and
                    // containment checks above.
                    SensorModeUtility.ValidateHighEndLowEndEquality(modeBeingModify.LowEndInTemperatureUnits, value);
                }
                else if (base.PropertyName == "LowEnd")
                {
                    //check range overlap   
                    if (sensorModeManager.ObservableSensorModes.Any(sensorMode => { return !Object.ReferenceEquals(sensorMode, modeBeingModify) && (value <= sensorMode.LowEndInTemperatureUnits && modeBeingModify.HighEndInTemperatureUnits >= sensorMode.HighEndInTemperatureUnits); }))
                    {
                        throw new PreValidationException((I18NStringKey)RangeOverlapsErrorStringId);
                    }

                    SensorModeUtility.ValidateHighEndLowEndEquality(value, modeBeingModify.HighEndInTemperatureUnits);
                }
            }
            return true;
        }
    }
}
