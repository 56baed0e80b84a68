/*
 * Assigns a sensor to the next available sensor association of a device, which is the command
 * target. The three-argument constructor chains to the two-argument one and then records a sort
 * order. ExecuteDo calls the plain overload when no sort order was given and the sort-order
 * overload otherwise. Undo always throws the localized cannot-undo error.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    /// <summary>
    /// This command encapsulates the operations to be performed when a sensor is assigned to the device.
    /// </summary>
    internal class AssignSensorToDeviceCommand : CommandBase
    {
        private Sensor child;
        /// <summary>
        /// Nullable so that "not given" is distinct from a sort order of 0; only the three-argument
        /// constructor sets it.
        /// </summary>
        private int? sensorSortOrder;
        /// <summary>
        /// Gets the <see cref="Sensor"/> used in this assignment.
        /// </summary>
        internal Sensor Child
        {
            get
            {
                return this.child;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AssignSensorToDeviceCommand"/> class.
        /// </summary>
        /// <param name="parent"> the parent to which the sensor is assigned.</param>
        /// <param name="child"> the sensor that should be assigned.</param>
        public AssignSensorToDeviceCommand(DomainDeviceBase parent, Sensor child)
            : base(parent)
        {
            this.child = child;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AssignSensorToDeviceCommand"/> class.
        /// </summary>
        /// <param name="parent"> the parent to which the sensor is assigned.</param>
        /// <param name="child"> the sensor that should be assigned.</param>
        /// <param name="sensorSortOrder"> the sensor sort order.</param>
        public AssignSensorToDeviceCommand(DomainDeviceBase parent, Sensor child, int sensorSortOrder)
            : this(parent, child)
        {
            this.sensorSortOrder = sensorSortOrder;
        }

        /// <summary>
        /// Executes the command
        /// </summary>
        protected override void ExecuteDo()
        {
            // Example: a command built with sort order 0 still takes the second branch, because 0
            // is not null.
            if (sensorSortOrder == null)
            {
                ((DomainDeviceBase)Target).AssignToNextAvailableDeviceSensorAssociationInternal(child);
            }
            else
            {
                ((DomainDeviceBase)Target).AssignToNextAvailableDeviceSensorAssociationInternal(child, (int)sensorSortOrder);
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
            // Reports this string, not the class name, as the command name.
            return "AssignDeviceSensorAssociationToSensorCommand";
        }

        /// <summary>
        /// Builds and returns the parameters to be passed to the protobuf with which the command will be created later.
        /// </summary>
        public override object[] CommandParameters
        {
            get
            {
                return sensorSortOrder == null
                    ? new object[] { Target, child }
                    : new object[] { Target, child, (int)sensorSortOrder };
            }
        }
    }
}
