/*
 * Command that removes a sensor or a sensor group from a device's sensor connection. The target is
 * the connection's parent device, read in the constructor. ExecuteDo picks the device's
 * UnassignSensor overload by the sensor's runtime type.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal class UnassignSensorCommand : CommandBase
    {
        private SensorConnection sensorConnection;
        private SensorBase sensorBase;

        internal SensorBase Sensor { get { return this.sensorBase; } }
        internal SensorConnection SensorConnection { get { return this.sensorConnection; } }

        /// <summary>
        /// The base call reads sensorConnection.BelridorParent, so a null connection throws before
        /// any field is set.
        /// </summary>
        public UnassignSensorCommand(SensorConnection sensorConnection, SensorBase sensor)
            : base(sensorConnection.BelridorParent)
        {
            this.sensorConnection = sensorConnection;
            this.sensorBase = sensor;
        }

        protected override void ExecuteDo()
        {
            // A SensorGroup goes through the overload that takes only the group; any other sensor
            // is cast to Sensor and passed with the connection, so a SensorBase that is neither
            // throws InvalidCastException.
            if (this.sensorBase is SensorGroup)
            {
                ((DomainDeviceBase)this.sensorConnection.BelridorParent).UnassignSensor((SensorGroup)this.Sensor);
            }
            else
            {
                ((DomainDeviceBase)this.sensorConnection.BelridorParent).UnassignSensor(this.SensorConnection, (Sensor)this.Sensor);
            }
        }

        protected override void UndoDo()
        {
            throw new BelridorException(I18NStringKey.NotImplemented);
        }

        protected override string GetName()
        {
            return "UnassignSensorCommand";
        }

        public override object[] CommandParameters
        {
            get
            {
                return new object[] { this.Target, this.sensorConnection, this.sensorBase };
            }
        }
    }
}
