/*
 * Vets the daylight sensor used by time clock verification settings, both when existing settings
 * are assigned to a sensor and when new settings are created with one. The sensor must sit in the
 * same area as the settings, either directly or through a sensor group. It must also pass the
 * settings type's own compatibility test. CheckSensorCompatibility throws these failures as
 * PreValidationException with a specific message rather than returning false.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class TimeClockVerificationSettingsAssignedToCompatibleSensor : PreValidationBusinessRuleBase
    {
        private const string TimeClockVerificationSettingsSensorPropertyName = "DayLightSensor";

        private TimeClockVerificationSettingsAssignedToCompatibleSensor(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.TimeClockVerificationSettingsAssignedToCompatibleSensor;
        }

        public static TimeClockVerificationSettingsAssignedToCompatibleSensor Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new TimeClockVerificationSettingsAssignedToCompatibleSensor(domainObjectType, commandType, errorMessageStringKey);
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool isValid = true;

            // Assign commands whose child is not verification settings, or whose target is not a
            // sensor, leave isValid true.
            if (command is AssignItemCommand assignItemCommand)
            {
                if (assignItemCommand.Child is TimeClockVerificationSettings verificationSettings)
                {
                    if (target is Sensor sensor)
                    {
                        // The settings' area is their parent. If that parent is not an Area, the
                        // value is null and the same-area test fails.
                        isValid = CheckSensorCompatibility(sensor, verificationSettings.BelridorParent as Area);
                    }
                }
            }
            else if (command is AddNewTimeClockVerificationSettingsCommand addNewCommand)
            {
                Sensor associatedSensor = addNewCommand.AssociatedSensor;
                if (associatedSensor != null)
                {
                    isValid = CheckSensorCompatibility(associatedSensor, addNewCommand.ParentArea);
                }
                else
                {
                    // New settings without a sensor return false and report this rule's configured
                    // message.
                    return false;
                }
            }

            return isValid;
        }

        /// <summary>
        /// Returns true or throws; it never returns false. The area check runs first, so a sensor
        /// in another area reports the area message even if it is also incompatible.
        /// </summary>
        private static bool CheckSensorCompatibility(Sensor sensor, Area parentArea)
        {
            if (!CheckIfParentAreaIsSame(sensor, parentArea))
            {
                throw new PreValidationException(I18NStringKey.DomainObjects_BusinessRules_TimeClockVerificationSettingsAssignedToCompatibleSensor_NotSameParentArea, BusinessRulesErrorCodeEnum.TimeClockVerificationSettingsAssignedToCompatibleSensor);
            }

            if (!TimeClockVerificationSettings.IsSensorCompatibleForTimeClockVerificationSetting(sensor))
            {
                throw new PreValidationException(I18NStringKey.DomainObjects_BusinessRules_TimeClockVerificationSettingsAssignedToCompatibleSensor_SensorNotCompatible, BusinessRulesErrorCodeEnum.TimeClockVerificationSettingsAssignedToCompatibleSensor);
            }

            return true;
        }

        /// <summary>
        /// Accepts a sensor whose parent is the area, or whose parent is a sensor group that sits
        /// directly in the area. Deeper nesting fails.
        /// </summary>
        private static bool CheckIfParentAreaIsSame(Sensor sensor, Area parentArea)
        {
            return (sensor.BelridorParent is Area && sensor.BelridorParent == parentArea)
                || (sensor.BelridorParent is SensorGroup && sensor.BelridorParent.BelridorParent is Area && sensor.BelridorParent.BelridorParent == parentArea);
        }
    }
}
