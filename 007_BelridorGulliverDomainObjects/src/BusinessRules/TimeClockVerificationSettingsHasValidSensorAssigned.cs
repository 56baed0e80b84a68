/*
 * Raises warnings after validation when verification settings name a daylight sensor that cannot
 * serve them. Checks run in a fixed order and return the first problem found. The sensor must
 * share the settings' area and be assigned to a sensor connection, and that connection's device
 * must have a link node on its controlling processor. Settings without a sensor, and every other
 * object type, produce no warning.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class TimeClockVerificationSettingsHasValidSensorAssigned : PostValidationBusinessRuleBase
    {
        private static readonly I18NStringKey SensorNotAssignedToProcessorMessage = I18NStringKey.DomainObjects_BusinessRules_TimeClockVerificationSettingsHasValidSensorAssigned_SensorNotAssignedToProcessorMessage;
        private static readonly I18NStringKey SensorNotInSameAreaMessage = I18NStringKey.DomainObjects_BusinessRules_TimeClockVerificationSettingsHasValidSensorAssigned_SensorNotInSameAreaMessage;
        private static readonly I18NStringKey SensorNotAssignedToDeviceMessage = I18NStringKey.DomainObjects_BusinessRules_TimeClockVerificationSettingsHasValidSensorAssigned_SensorNotAssignedToDeviceMessage;

        /// <summary>
        /// The reader instance is fetched once at construction and reused to format each warning.
        /// </summary>
        private IBelridorI18NReaderInstance i18nManager;

        private TimeClockVerificationSettingsHasValidSensorAssigned(Type domainObjectType)
            : base(domainObjectType, true, I18NStringKey.DomainObjects_BusinessRules_TimeClockVerificationSettingsHasValidSensorAssigned_ErrorMessage, BusinessRuleSeverity.Warning)
        {
            i18nManager = BelridorI18NReader.GetReader().GetInstance();
        }

        public static TimeClockVerificationSettingsHasValidSensorAssigned Create(Type domainObjectType)
        {
            return new TimeClockVerificationSettingsHasValidSensorAssigned(domainObjectType);
        }

        protected override ValidationError ValidateRule(IDomainObject target)
        {
            if (target.ObjectType == ObjectType.TimeClockVerificationSettings)
            {
                TimeClockVerificationSettings verificationSettings = (TimeClockVerificationSettings)target;
                if (verificationSettings != null)
                {
                    // With no sensor assigned there is nothing to verify, so the rule returns
                    // null.
                    Sensor sensor = verificationSettings.DayLightSensor;
                    if (sensor != null)
                    {
                        Area parentArea = verificationSettings.BelridorParent as Area;
                        SensorGroup sensorGroup = sensor.BelridorParent as SensorGroup;
                        // A sensor placed directly in the area, or in a sensor group that sits
                        // directly in the area, passes. A sensor in a group under another area
                        // gets the area warning, which shows both paths.
                        if ((sensorGroup == null && sensor.BelridorParent != parentArea) || (sensorGroup != null && sensorGroup.BelridorParent != parentArea))
                        {
                            return new ValidationError(i18nManager.GetString(SensorNotInSameAreaMessage, new object[] { sensor.Path.FullPathWithoutRootArea, parentArea.Path.FullPathWithoutRootArea }), errorMessage, BusinessRuleSeverity.Warning);
                        }

                        SensorConnection sensorConnection = sensor.SensorConnectionAssignedTo;
                        if (sensorConnection == null)
                        {
                            return new ValidationError(i18nManager.GetString(SensorNotAssignedToDeviceMessage, new object[] { sensor.Path.FullPathWithoutRootArea }), errorMessage, BusinessRuleSeverity.Warning);
                        }

                        // The connection's parent is read as a DomainDeviceBase; the warning
                        // applies when that device has no link node on its controlling processor.
                        if ((sensorConnection.BelridorParent as DomainDeviceBase).LinkNodeOnControllingProcessor == null)
                        {
                            return new ValidationError(i18nManager.GetString(SensorNotAssignedToProcessorMessage, new object[] { sensor.Path.FullPathWithoutRootArea }), errorMessage, BusinessRuleSeverity.Warning);
                        }
                    }
                }
            }

            // Null means the rule found no problem.
            return null;
        }
    }
}
