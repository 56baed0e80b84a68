/*
 * Offers shade command and shade light-level sensors under the root area as conditions. Each
 * wrapper holds the sensor's SensorEventHandler rather than the sensor itself.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    public class ShadowSensorConditionGenerator : ConditionGeneratorBase<ShadowSensorConditionGenerator>
    {
        private ShadowSensorConditionGenerator() : base(ConditionType.ShadowSensors)
        {
        }

        public override List<ConditionObjectWrapper> Generate(object item)
        {
            if (item is ConditionType)
            {
                // Sensors of any other SensorTypes value are skipped, and one wrapper is made for
                // each matching sensor.
                return (from condition in RootArea.GetAllSensorBases(true).Where(sensor => sensor.SensorTypes == SensorTypes.ShadeCommandSensor || sensor.SensorTypes == SensorTypes.ShadeLightLevelSensor)
                        select new ConditionObjectWrapper(condition.SensorEventHandler, ConditionType)).ToList();
            }

            return base.Generate(item);
        }
    }
}
