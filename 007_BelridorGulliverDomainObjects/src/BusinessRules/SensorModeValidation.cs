/*
 * Validates an add-sensor-mode command against the sensor mode manager it targets. It collects
 * every problem it finds into a dictionary keyed by the property at fault: the name's format and
 * uniqueness, each end's limit for the owning sensor's types, low/high equality, and clashes with
 * existing ranges. It does not stop at the first failure. When any entry exists, it throws a
 * single PreValidationException that carries all entries in its Data, so every bad field can be
 * reported at once.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects.Commands;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    class SensorModeValidation : PreValidationBusinessRuleBase
    {
        private SensorModeValidation(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        public static SensorModeValidation Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new SensorModeValidation(commandType, domainObjectType, errorMessageStringKey);
        }

        /// <summary>
        /// Returns true only when no error was collected, and otherwise throws. A command or target
        /// of another type, or a system mode, leaves the dictionary empty and so passes.
        /// </summary>
        public override bool Validate(Belridor.Gulliver.Infrastructure.CommandFramework.ICommand command, Belridor.Gulliver.Infrastructure.DomainObjectFramework.IDomainObject target)
        {
            AddNewSensorModeCommand addSensorModeCommand = command as AddNewSensorModeCommand;
            SensorModeManager sensorModeManager = target as SensorModeManager;

            Dictionary<SensorPropertyValidationName, string> errorList = new Dictionary<SensorPropertyValidationName, string>();
            // System modes skip every check below.
            if (addSensorModeCommand != null && sensorModeManager != null && addSensorModeCommand.IsSystemMode == false)
            {
                // Validate name
                try
                {
                    NameValidationHelper.ValidateName(addSensorModeCommand.ChildName);
                }
                catch (PreValidationException ex)
                {
                    errorList.Add(SensorPropertyValidationName.Name, ex.Message);
                }

                // Check duplicate name
                if (!errorList.ContainsKey(SensorPropertyValidationName.Name))
                {
                    // This runs only when the name passed the format check, because Dictionary.Add
                    // would throw on a second Name key. Names are compared case-insensitively, so
                    // "Day" clashes with an existing "DAY".
                    if (sensorModeManager.ObservableSensorModes.Any(mode => String.Compare(mode.Name, addSensorModeCommand.ChildName, true) == 0))
                    {
                        errorList.Add(SensorPropertyValidationName.Name, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SMOUI_StaticText_Range_Violation));
                    }
                }

                // Both ends are converted with the manager's half-degree setting so that they
                // compare in the same units as the existing modes' LowEndInTemperatureUnits and
                // HighEndInTemperatureUnits.
                double lowEndInTempUnits = SensorMode.ConvertValueInTemperatureUnitsIfApplicable(addSensorModeCommand.LowEnd, sensorModeManager.DoesSupportHalfDegreeCelsius);
                double highEndInTempUnits = SensorMode.ConvertValueInTemperatureUnitsIfApplicable(addSensorModeCommand.HighEnd, sensorModeManager.DoesSupportHalfDegreeCelsius);

                // Validate LowEnd & HighEnd limit
                try
                {
                    // Each end is checked against the types of the sensor that owns the manager.
                    // Low-end and high-end failures go under separate keys so that each field can
                    // be flagged.
                    SensorModeUtility.ValidateHighEndLowEndLimit(lowEndInTempUnits, (sensorModeManager.BelridorParent as SensorBase).SensorTypes);
                }
                catch (PreValidationException ex)
                {
                    errorList.Add(SensorPropertyValidationName.LowEnd, ex.Message);
                }
                try
                {
                    SensorModeUtility.ValidateHighEndLowEndLimit(highEndInTempUnits, (sensorModeManager.BelridorParent as SensorBase).SensorTypes);
                }
                catch (PreValidationException ex)
                {
                    errorList.Add(SensorPropertyValidationName.HighEnd, ex.Message);
                }

                // Validate LowEnd & HighEnd equality
                try
                {
                    // Equality failures are filed under Range, not under either end.
                    SensorModeUtility.ValidateHighEndLowEndEquality(lowEndInTempUnits, highEndInTempUnits);
                }
                catch (PreValidationException ex)
                {
                    errorList.Add(SensorPropertyValidationName.Range, ex.Message);
                }

                // Do not proceed if LowEnd or HighEnd property has errors
                if (!errorList.ContainsKey(SensorPropertyValidationName.LowEnd)
                    && !errorList.ContainsKey(SensorPropertyValidationName.HighEnd)
                    && !errorList.ContainsKey(SensorPropertyValidationName.Range))
                {
                    // Range clashes are looked at only when both ends are individually valid. An
                    // exact match of both ends reports a duplicate range.
                    if (sensorModeManager.ObservableSensorModes.Any(mode => mode.LowEndInTemperatureUnits == lowEndInTempUnits && mode.HighEndInTemperatureUnits == highEndInTempUnits))
                    {
                        errorList.Add(SensorPropertyValidationName.Range, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SMOUI_StaticText_Duplicate_Range_Spec));
                    }
                    else if (sensorModeManager.ObservableSensorModes.Any(mode => lowEndInTempUnits <= mode.HighEndInTemperatureUnits && highEndInTempUnits >= mode.LowEndInTemperatureUnits))
                    {
                        errorList.Add(SensorPropertyValidationName.Range, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SMOUI_StaticText_Range_Overlap_Violation));
                    }
                }
            }

            if (errorList.Count > 0)
            {
                // The exception's own key is a generic conflict message; the per-field messages
                // are the Data entries added below.
                PreValidationException ex = new PreValidationException(I18NStringKey.SMOUI_StaticText_Validation_Conflict, BusinessRulesErrorCodeEnum.Unknown_Error_SensorModePropertyInvalid);
                // Add error message to Exception.Data, then GUI can get the error message from Exception
                foreach (KeyValuePair<SensorPropertyValidationName, string> kvp in errorList)
                    ex.Data.Add(kvp.Key, kvp.Value);

                throw ex;
            }
            return true;
        }
    }
}
