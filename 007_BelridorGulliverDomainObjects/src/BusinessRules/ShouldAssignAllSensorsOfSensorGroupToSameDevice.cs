/*
 * When a sensor that belongs to a sensor group is assigned, and the group requires all its sensors
 * on the same device, the rule fails if any other sensor in the group is already connected to a
 * device other than the command's target. Sensors that are not yet connected, and the sensor being
 * assigned, are ignored.
 */
using System;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Commands;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Validates the AllSensorsAssoc is true and sensor grp objects added to different device
    /// </summary>
    internal class ShouldAssignAllSensorsOfSensorGroupToSameDevice : PreValidationBusinessRuleBase
    {
        #region Constructors

        /// <summary>
        /// Takes the command type first, the same order the base constructor expects.
        /// </summary>
        private ShouldAssignAllSensorsOfSensorGroupToSameDevice(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
               : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        #endregion Constructors

        #region Methods


        /// <summary>
        /// Create an instance of <see cref="ShouldAssignAllSensorsOfSensorGroupToSameDevice"/>.
        /// </summary>
        /// <param name="commandType">Type of the <see cref="Command"/>.</param>
        /// <param name="domainObjectType">Type of the <see cref="DomainObject"/>.</param>
        /// <param name="errorMessageStringKey">Name of the property associated with the business rule.</param>
        /// <returns>ShouldAssignAllSensorsOfSensorGroupToSameDevice rule</returns>
        public static ShouldAssignAllSensorsOfSensorGroupToSameDevice Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new ShouldAssignAllSensorsOfSensorGroupToSameDevice(commandType, domainObjectType, errorMessageStringKey);
        }

        /// <summary>
        /// Implements the actual logic of this business rule.        
        /// </summary>
        /// <param name="command">The command that is being validated.</param>
        /// <param name="target">The target domain object of the command.</param>
        /// <returns>True if the business rules succeeds, otherwise false.</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Commands other than AssignSensorCommand pass.
            if (command is AssignSensorCommand)
            {
                SensorBase sensorBase = ((AssignSensorCommand)command).SensorBase;
                // Only sensors whose parent is a SensorGroup are checked. Ungrouped sensors pass.
                if (sensorBase.BelridorParent is SensorGroup)
                {
                    // A grouped SensorBase is expected to be a Sensor, because the cast throws
                    // otherwise.
                    Sensor sensor = (Sensor)sensorBase;
                    SensorGroup sensorGroup = (SensorGroup)sensor.BelridorParent;

                    foreach (Sensor eachSensor in sensorGroup.GetChildSensors())
                    {
                        if (eachSensor.SensorConnectionAssignedTo != null)
                        {
                            // The object casts make these reference comparisons, so a sensor is
                            // skipped only when it is the very instance being assigned.
                            if ((object)eachSensor != (object)sensor)
                            {
                                // The target must be an EnclosureDevice. For example, if A is
                                // connected on device D1 and B is being assigned, B to D2 fails
                                // and B to D1 passes.
                                if ((object)eachSensor.SensorConnectionAssignedTo.BelridorParent != (object)(EnclosureDevice)target)
                                {
                                    // The group's flag is checked last, so when it is false every
                                    // mismatch is ignored and the rule passes.
                                    if (sensorGroup.AllSensorsAssignedOnSameDevice)
                                    {
                                        return false;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Reached when no other connected sensor in the group sits on a different device, or
            // the group does not require one device.
            return true;
        }
        #endregion Methods
    }
}
