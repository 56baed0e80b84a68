/*
 * A post-validation rule that reports an Error for shade-related sensors left without a shade
 * group. A single activated shadow sensor with no shade group association is reported. So is a
 * mullion sensor group whose child sensors include at least one activated sensor, if the group has
 * no association. Each message is formatted with the offending object's name.
 */
using System;
using System.Linq;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class SensorShouldHaveShadeGroupAssigned : PostValidationBusinessRuleBase
    {
        private SensorShouldHaveShadeGroupAssigned(Type domainObjectType)
            : base(domainObjectType, true, I18NStringKey.Sensor_ShouldHaveShadeGroupAssigned, BusinessRuleSeverity.Error)
        {
        }

        public static SensorShouldHaveShadeGroupAssigned Create(Type domainObjectType)
        {
            return new SensorShouldHaveShadeGroupAssigned(domainObjectType);
        }

        protected override ValidationError ValidateRule(IDomainObject target)
        {
            if (target is Sensor)
            {
                Sensor sensor = target as Sensor;
                // All three conditions must hold. Deactivated shadow sensors are never reported.
                if (sensor.SensorInfo.SensorTypes.IsShadowSensor() && sensor.IsActivated && sensor.ObservableAssignedShadeGroupSensorAssociations.Count == 0)
                {
                    return new ValidationError(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(I18NStringKey.SensorShouldHaveShadeGroupAssigned, sensor.Name), errorMessage, severity);
                }
            }
            else if (target is SensorGroup)
            {
                SensorGroup sensorGroup = target as SensorGroup;
                if (sensorGroup.SensorTypes.IsMullionSensor())
                {
                    // The group is judged through its children. One activated child is enough to
                    // require an association on the group.
                    if (sensorGroup.GetChildSensors().Any(sensor => sensor.IsActivated) && sensorGroup.ObservableAssignedShadeGroupSensorAssociations.Count == 0)
                    {
                        return new ValidationError(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(I18NStringKey.SensorShouldHaveShadeGroupAssigned, sensorGroup.Name), errorMessage, severity);
                    }
                }
            }

            // Null means no error, and also covers any other target type.
            return null;
        }
    }
}
