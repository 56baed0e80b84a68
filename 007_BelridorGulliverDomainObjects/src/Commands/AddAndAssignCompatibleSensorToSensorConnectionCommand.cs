/*
 * A command that makes a third-party device add a sensor compatible with its model and assign it
 * to a given sensor connection. The connection and the slab sensor flag are captured at
 * construction and passed unchanged, together with the device's ModelInfo, to
 * AddAndAssignCompatibleSensorToSensorConnection when ExecuteDo runs.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.CommandFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    /// <summary>
    /// Does the work of creating a compatible sensor device and assigning to the sensor connection
    /// </summary>
    public class AddAndAssignCompatibleSensorToSensorConnectionCommand : CommandBase
    {
        /// <summary>
        /// Name of the Command
        /// </summary>
        private const string CommandName = "AddAndAssignCompatibleSensorToSensorConnectionCommand";

        /// <summary>
        /// The sensor connection on which the device would be assigned
        /// </summary>
        private SensorConnection sensorConnection;

        /// <summary>
        /// When true, the slab sensor is deleted from the source controller during the call; this
        /// class only forwards the flag.
        /// </summary>
        private bool deleteSlabSensor;

        /// <summary>
        /// Initializes a new instance of the AddAndAssignCompatibleSensorToSensorConnectionCommand class
        /// </summary>
        /// <param name="palladiomHVACController">The device associated instance of the sensor connection</param>
        /// <param name="sensorConnection">The sensor connection</param>
        /// <param name="deleteSlabSensor">The slab sensor should be deleted from the source palladiom hvac controller</param>
        public AddAndAssignCompatibleSensorToSensorConnectionCommand(ThirdPartyDevice palladiomHVACController, SensorConnection sensorConnection,
                                                                     bool deleteSlabSensor)
            : base(palladiomHVACController)
        {
            this.sensorConnection = sensorConnection;
            this.deleteSlabSensor = deleteSlabSensor;
        }

        /// <summary>
        /// Execute Do of the command
        /// </summary>
        protected override void ExecuteDo()
        {
            // The target given to the base constructor is cast back; a target of another type
            // throws InvalidCastException.
            ThirdPartyDevice thirdPartyDevice = (ThirdPartyDevice)Target;
            // ModelInfo is read at execution time, so it reflects the device's model at that
            // moment.
            thirdPartyDevice.AddAndAssignCompatibleSensorToSensorConnection(thirdPartyDevice.ModelInfo, sensorConnection,
                                                                            deleteSlabSensor);
        }

        protected override void UndoDo()
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Get the name of the command
        /// </summary>
        protected override string GetName()
        {
            return CommandName;
        }
    }
}
