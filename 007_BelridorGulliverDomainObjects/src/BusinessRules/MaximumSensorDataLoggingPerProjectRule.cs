/*
 * Validates a boolean property before it is set. Data logging can be switched on for a sensor mode
 * only while fewer than ten sensors across the whole project already log data. Switching logging
 * off is never restricted.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Checks if there is a sensor data logging checked for the sensor and if there are more than max supported sensors
    /// </summary>
    internal class MaximumSensorDataLoggingPerProjectRule : PreValidationBusinessRuleBase
    {
        private const int MaxDataLoggingSensorPerProjectCount = 10;

        private MaximumSensorDataLoggingPerProjectRule(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        public static MaximumSensorDataLoggingPerProjectRule Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new MaximumSensorDataLoggingPerProjectRule(domainObjectType, propertyName, errorMessageStringKey);
        }

        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            bool canLogSensorData = false;
            if (Convert.ToBoolean(propertyValue))
            {
                // Any target other than a SensorModeManager leaves the result false, so enabling
                // logging is rejected for it.
                SensorModeManager targetSensorModeManager = target as SensorModeManager;
                if (targetSensorModeManager != null)
                {
                    // Counts programmable sensors anywhere under the root area whose logging
                    // bitmap is non-zero; Convert.ToBoolean treats any non-zero bitmap as logging
                    // enabled.
                    int sensorLoggingCount = targetSensorModeManager.RootAreaParent.RootArea.GetAllSensorBases(true).Where(sensor => sensor.IsProgrammableForSensorMode).
                        Where(sensor => Convert.ToBoolean(sensor.SensorEventHandler.SensorLoggingOptionsBitmap)).Count();

                    // With nine logging sensors the change passes, so a tenth can be enabled; with
                    // ten or more it is blocked.
                    if (sensorLoggingCount < MaxDataLoggingSensorPerProjectCount)
                    {
                        canLogSensorData = true;
                    }
                }
            }
            else
            {
                canLogSensorData = true;
            }
            return canLogSensorData;
        }
    }
}
