/*
 * Moves a wireless sensor to a sensor connection on another device. ExecuteDo first looks for an
 * association of the sensor whose connection belongs to the sensor's current parent and, if one is
 * found, unassigns the sensor from that connection. It then assigns the sensor to the target
 * connection on the target device, which is that connection's parent. Undo always throws the
 * localized cannot-undo error.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    /// <summary>
    /// This command encapsulates the logic to be used when assigning a wireless sensor to a wireless device. 
    /// Includes the logic to re-assign a sensor from one device to another.
    /// </summary>
    internal class AssignWirelessSensorToDeviceCommand : CommandBase
    {
        private readonly SensorConnection targetSensorConnection;
        private readonly Sensor sensor;

        /// <summary>
        /// Initializes a new instance of the <see cref="AssignWirelessSensorToDeviceCommand"/> class.
        /// </summary>
        public AssignWirelessSensorToDeviceCommand(SensorConnection sensorConnection, Sensor sensor)
            : base(sensorConnection.BelridorParent)
        {
            // The target was taken from the connection's parent in the base call, so the
            // connection must be non-null when the command is built.
            targetSensorConnection = sensorConnection;
            this.sensor = sensor;
        }

        /// <summary>
        /// Executes the command
        /// </summary>
        protected override void ExecuteDo()
        {
            //If the source device contains a wireless sensor assigned, then unassign it from the source device.
            var sensorAssociations = sensor.ObservableChildSensorSensorConnectionAssociation;
            // Only the first association whose connection's parent equals the sensor's parent is
            // considered; associations with connections on other devices are left in place.
            var sensorAssociation = sensorAssociations.FirstOrDefault(ssc => ssc.AssociatedSensorConnection.BelridorParent.Equals(sensor.BelridorParent));
            // With no match nothing is unassigned, and the assignment below still runs.
            if (sensorAssociation is not null)
            {
                sensorAssociation.AssociatedSensorConnection.UnassignSensor(sensor);
            }

            //Assign the wireless sensor to the target device
            ((DomainDeviceBase)Target).AssignSensor(targetSensorConnection, sensor);
        }

        /// <summary>
        /// Dummy implementation of UndoDo method
        /// </summary>
        protected override void UndoDo()
        {
            throw new BelridorException((I18NStringKey)LTXDS_ErrorCodes.CannotCallUndoDoInAssignLinkCommand);
        }

        /// <summary>
        /// Returns the name of the Command
        /// </summary>
        /// <returns>Name of the command</returns>
        protected override string GetName()
        {
            return "AssignWirelessSensorToDeviceCommand";
        }

        /// <summary>
        /// Builds and returns the parameters to be passed to the protobuf with which the command will be created later.
        /// </summary>
        public override object[] CommandParameters
        {
            get
            {
                return new object[] { Target, targetSensorConnection, sensor };
            }
        }

        internal SensorBase SensorToAssign
        {
            get
            {
                return sensor;
            }
        }

        internal SensorConnection TargetSensorConnection
        {
            get
            {
                return targetSensorConnection;
            }
        }
    }
}
