/*
 * Assigns a sensor or a sensor group to a sensor connection on a device. The connection's parent
 * serves both as the command target and as the device whose sensor assignment is called. ExecuteDo
 * picks the group or single-sensor overload from the runtime type of the stored sensor. Undo
 * always throws the localized cannot-undo error.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    /// <summary>
    /// This command encapsulates the operations to be performed when a sensor is assigned to the sensor connection.
    /// </summary>
    internal class AssignSensorCommand : CommandBase
    {
        private SensorConnection sensorConnection;
        private SensorBase sensorBase;
        /// <summary>
        /// Gets the <see cref="SensorBase"/> used in this assignment.
        /// </summary>
        internal SensorBase SensorBase
        {
            get
            {
                return this.sensorBase;
            }
        }

        /// <summary>
        /// Gets the <see cref="SensorConnection"/> used in this assignment.
        /// </summary>
        internal SensorConnection SensorConnection
        {
            get
            {
                return this.sensorConnection;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AssignSensorCommand"/> class.
        /// </summary>
        public AssignSensorCommand(SensorConnection sensorConnection, SensorBase sensorBase)
            : base(sensorConnection.BelridorParent)
        {
            // The connection's parent was already read for the base constructor, so a null
            // connection fails before these fields are set.
            this.sensorConnection = sensorConnection;
            this.sensorBase = sensorBase;
        }

        /// <summary>
        /// Executes the command
        /// </summary>
        protected override void ExecuteDo()
        {
            // Anything that is not a sensor group is cast to a sensor, so any other subtype of the
            // sensor base throws an invalid cast exception.
            if (SensorBase is SensorGroup sensorGroup)
            {
                ((DomainDeviceBase)sensorConnection.BelridorParent).AssignSensor(this.SensorConnection, sensorGroup);
            }
            else
            {
                ((DomainDeviceBase)sensorConnection.BelridorParent).AssignSensor(this.SensorConnection, (Sensor)SensorBase);
            }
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
            return "AssignSensorCommand";
        }

        /// <summary>
        /// Builds and returns the parameters to be passed to the protobuf with which the command will be created later.
        /// </summary>
        public override object[] CommandParameters
        {
            get
            {
                // Lists the target, the connection and then the sensor.
                return new object[] { Target, sensorConnection, sensorBase };
            }
        }
    }
}
