/*
 * Gives a device or a sensor group a power supply output. For a device target, it always adds a
 * new enclosure of the given model to the device's ancestor area and assigns the device to the
 * first output of that enclosure's first device. For a sensor target, GetEmptyPowerSupply first
 * looks for an output already feeding a related sensor, and a new enclosure is created only when
 * none is found. Every unpowered sensor on the target's sensor connection is then assigned to that
 * output. Targets that are neither a device nor a sensor are ignored.
 */
using System.Linq;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.TelsaTra;
namespace Belridor.Gulliver.DomainObjects.Commands
{
    /// <summary>
    /// Command that CreateAndAssignPowerSupply to a target.<br/>
    /// </summary>
    internal class CreateAndAssignPowerSupplyCommand : CommandBase
    {
        #region datamembers
        //Reference variable corresponding to the PowerSupplyModelInfo
        private Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo powerSupplyModelInfo;

        #endregion
        #region public properties
        /// <summary>
        /// Read-only property.<br />
        /// 
        /// </summary>
        public Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo PowerSupplyModelInfo
        {
            // The enclosure model used whenever a new enclosure has to be created.
            get { return powerSupplyModelInfo; }
        }

        #endregion
        #region constructor

        /// <summary>
        /// Constructor for CreateAndAssignPowerSupply command.<br />
        /// 
        /// </summary>
        public CreateAndAssignPowerSupplyCommand(DomainObjectBase parent, Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo)
            : base(parent)
        {
            this.powerSupplyModelInfo = modelInfo;
        }

        #endregion
        #region overrides

        /// <summary><filedoc><summary>
        /// Base class override that must be implemented to do the actual processing.
        ///
        /// </summary></filedoc>
        protected override void ExecuteDo()
        {
            // Both casts use 'as', so an unmatched target yields null instead of throwing, and the
            // device branch is tried before the sensor branch.
            DomainDeviceBase device = Target as DomainDeviceBase;
            Sensor sensor = Target as Sensor;
            if (device != null)
            {
                // An 'as' cast: if no Area ancestor is found, parentArea is null and the next call
                // throws, so the device must sit under an Area.
                Area parentArea = device.GetAncestorObject(ObjectType.Area) as Area;
                Enclosure newEnclosure = parentArea.AddNewEnclosure(PowerSupplyModelInfo);
                // Assumes the new enclosure has at least one enclosure device with at least one
                // output, since both are taken at index 0.
                newEnclosure.ObservableEnclosureDevices[0].ObservablePowerSupplyOutputs[0].AssignPowerDrawnDevice(device);
            }
            else if (sensor != null)
            {
                // Null when no reusable output is found, which sends the code into the branch that
                // creates a new enclosure.
                PowerSupplyOutput emptyPowerSupply = GetEmptyPowerSupply(sensor);

                if (emptyPowerSupply == null)
                {
                    // This branch uses a hard cast, unlike the device branch, so an ancestor of
                    // the wrong type throws InvalidCastException.
                    Area parentArea = (Area)sensor.GetAncestorObject(ObjectType.Area);
                    Enclosure newEnclosure = parentArea.AddNewEnclosure(PowerSupplyModelInfo);
                    emptyPowerSupply = newEnclosure.ObservableEnclosureDevices[0].ObservablePowerSupplyOutputs[0];
                }

                // Walks every sensor on the target's connection, including the target itself.
                // Sensors that already have an output keep it, so only unpowered ones are added.
                foreach (Sensor assignedSensor in sensor.SensorConnectionAssignedTo.ObservableAssignedSensors)
                {
                    if (assignedSensor.PowerSupplyOutputAssignedTo == null)
                    {
                        emptyPowerSupply.AssignPowerDrawnSensors(assignedSensor);
                    }
                }                
            }
        }

        /// <summary>
        /// Finds an output that already powers a sensor related to this one, or returns null.
        /// Occupancy sensors reuse whatever powers the first sensor on their connection. Partition
        /// sensors search the panel or control station that owns their connection for a partition
        /// output with spare room.
        /// </summary>
        private static PowerSupplyOutput GetEmptyPowerSupply(Sensor sensor)
        {
            PowerSupplyOutput powerSupplyOutput = null;
            // A flag test, so a sensor with both Occupancy and Partition set takes the occupancy
            // branch.
            if ((sensor.SensorInfo.SensorTypes & SensorTypes.Occupancy) == SensorTypes.Occupancy)
            {
                // Can be null if the first sensor on the connection has no output yet, and that
                // null leads to a new enclosure.
                powerSupplyOutput = sensor.SensorConnectionAssignedTo.ObservableAssignedSensors[0].PowerSupplyOutputAssignedTo;
            }
            else if ((sensor.SensorInfo.SensorTypes & SensorTypes.Partition) == SensorTypes.Partition)
            {
                // The connection's grandparent is the owning enclosure or control station. It is
                // checked for Enclosure next, and everything else is treated as a ControlStation.
                DomainObjectBase deviceOrPanel = (ProjectDomainObjectBase)sensor.SensorConnectionAssignedTo.BelridorParent.BelridorParent;
                if (deviceOrPanel is Enclosure)
                {
                    foreach (EnclosureDevice enclosureDevice in ((Enclosure)deviceOrPanel).ObservableEnclosureDevices)
                    {
                        SensorConnection powerSupplyWherePartitionSensorCanBeAssigned =
                            GetPowerSupplyWherePartitionSensorCanBeAssigned(enclosureDevice);

                        if (powerSupplyWherePartitionSensorCanBeAssigned != null)
                        {
                            // Reuses the output already feeding the partition sensor found on this
                            // enclosure device.
                            powerSupplyOutput =
                                powerSupplyWherePartitionSensorCanBeAssigned.ObservableAssignedSensors[0]
                                    .PowerSupplyOutputAssignedTo;
                            // Stops at the first enclosure device with a suitable connection, so
                            // device order decides which output is reused.
                            break;
                        }
                    }
                }
                else
                {
                    // A hard cast: an owner that is neither an Enclosure nor a ControlStation
                    // throws InvalidCastException here.
                    foreach (ControlStationDevice controlStationDevice in ((ControlStation)deviceOrPanel).ObservableControlStationDevices)
                    {
                        SensorConnection powerSupplyWherePartitionSensorCanBeAssigned =
                            GetPowerSupplyWherePartitionSensorCanBeAssigned(controlStationDevice);
                        if (powerSupplyWherePartitionSensorCanBeAssigned != null)
                        {
                            powerSupplyOutput =
                                powerSupplyWherePartitionSensorCanBeAssigned.ObservableAssignedSensors[0]
                                    .PowerSupplyOutputAssignedTo;
                            // As in the enclosure branch, the first matching control station
                            // device wins.
                            break;
                        }
                    }
                }
            }
            
            // Null when the sensor is neither occupancy nor partition, or when no candidate
            // qualified.
            return powerSupplyOutput;
        }

        /// <summary>
        /// Returns the first connection whose first sensor is exactly a Partition sensor, already
        /// has an output, and shares that output with fewer than five sensors. This is an equality
        /// test, so a sensor with extra type flags does not match. For example, an output with four
        /// assigned sensors qualifies, and one with five does not.
        /// </summary>
        private static SensorConnection GetPowerSupplyWherePartitionSensorCanBeAssigned(DomainDeviceBase device)
        {
            return device.ObservableSensorConnections.FirstOrDefault(
                sensorConnection => sensorConnection.ObservableAssignedSensors.Count > 0 &&
                                    sensorConnection.ObservableAssignedSensors[0].SensorInfo.SensorTypes ==
                                    SensorTypes.Partition
                                    && sensorConnection.ObservableAssignedSensors[0].PowerSupplyOutputAssignedTo != null &&
                                    sensorConnection.ObservableAssignedSensors[0].PowerSupplyOutputAssignedTo.
                                        GetAssignedPowerDrawnSensors().
                                        Count < 5);
        }

        #endregion
        #region private methods


        /// <summary>
        /// Returns Name of the command.
        /// </summary>
        /// <returns>Name of the command</returns>
        protected override string GetName()
        {
            // This literal is the command's reported name, and it matches the class name.
            return "CreateAndAssignPowerSupplyCommand";
        }

        /// <summary>
        /// Base class override for undoing the do.
        ///
        /// </summary>
        protected override void UndoDo()
        {

        }

        #endregion
   }
}
