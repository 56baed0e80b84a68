/*
 * Offers temperature sensors under the root area as conditions. Each wrapper holds the sensor's
 * SensorEventHandler rather than the sensor itself.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    public class TempratureSensorConditionGenerator : ConditionGeneratorBase<TempratureSensorConditionGenerator>
    {
        private TempratureSensorConditionGenerator() : base(ConditionType.TemperatureSensors)
        {
        }

        public override List<ConditionObjectWrapper> Generate(object item)
        {
            if (item is ConditionType)
            {
                // IsTemperatureSensor decides which SensorTypes values count. Every match gives
                // one wrapper.
                return (from sensor in RootArea.GetAllSensorBases(true).Where(sensor => sensor.SensorTypes.IsTemperatureSensor())
                        select new ConditionObjectWrapper(sensor.SensorEventHandler, ConditionType)).ToList();
            }

            return base.Generate(item);
        }
    }
}
