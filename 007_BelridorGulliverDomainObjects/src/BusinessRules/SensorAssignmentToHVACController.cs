/*
 * Limits which sensors can be assigned to a third-party HVAC device through an item assignment.
 * The thermostat is found from the assigned child, either directly or as the parent of a
 * device-sensor association. The rule applies only to temperature sensors or to sensors on a
 * Palladiom thermostat control station. It tries three conditions in order: an outside-air sensor
 * is already observed, no association slot is free, and a residential unit already has too many
 * inbuilt thermostat sensors. When the child is the device itself, a failure throws with a
 * specific message; otherwise the rule returns false.
 */
using System.Linq;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects.Commands;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// This class contains method to verify if one sensor can be assigned to a TSC_HAI or QS_Palladiom Thermostat.
    /// </summary>
    class SensorAssignmentToHVACController : PreValidationBusinessRuleBase
    {
        #region members

        /// <summary>
        /// This is the cap on associations whose sensor sits on a Palladiom thermostat control
        /// station, so with four already present another such assignment is refused.
        /// </summary>
        private const int MaxAssignableInbuiltTempSensorCount = 4;

        #endregion members

        #region Constructors

        private SensorAssignmentToHVACController(System.Type commandType, System.Type domainObjectType, I18NStringKey errorMessageStringKey) :
            base(commandType, domainObjectType, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.HVAC_CONTROLLER_WITH_CONNECT_HUB_PALLADIUM_COUNT_EXCEED;
        }
        #endregion Constructors

        #region Methods

        /// <summary>
        /// Create
        /// </summary>
        /// <param name="commandType"></param>
        /// <param name="domainObjectType"></param>
        /// <param name="errorMessageStringKey"></param>
        /// <returns></returns>
        public static SensorAssignmentToHVACController Create(System.Type commandType, System.Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new SensorAssignmentToHVACController(commandType, domainObjectType, errorMessageStringKey);
        }

        /// <summary>
        /// rule validation method
        /// </summary>
        /// <param name="command"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // The result starts valid, so commands other than AssignItemCommand, and children that
            // resolve to no third-party device, pass.
            bool isRuleValidated = true;

            if (command is AssignItemCommand)
            {
                AssignItemCommand assignItemCommand = command as AssignItemCommand;
                // The target is cast directly to Sensor, and its parent is kept only when it is a
                // control station device, otherwise assignedCSD is null.
                Sensor sensor = (Sensor)target;
                ThirdPartyDevice thermostatDevice = null;

                ControlStationDevice assignedCSD = sensor.BelridorParent as ControlStationDevice;

                //When assigning the device to a sensor or sensor to a device, target will be how for some reason, then use this.Child to check.
                if (assignItemCommand.Child is DeviceSensorAssociation)
                {
                    thermostatDevice = assignItemCommand.Child.BelridorParent as ThirdPartyDevice;
                }
                else if (assignItemCommand.Child is ThirdPartyDevice)
                {
                    thermostatDevice = assignItemCommand.Child as ThirdPartyDevice;
                }

                //Only apply rule when the child is ThirdParty.
                if (thermostatDevice != null)
                {
                    // Other sensor types pass unless their control station is a Palladiom
                    // thermostat.
                    if (sensor.SensorTypes == SensorTypes.TemperatureSensor || (assignedCSD != null && assignedCSD.IsHWQSPalladiomThermostat))
                    {
                        // Any observed outside-air sensor blocks the assignment before the slot
                        // and count checks are tried.
                        if (thermostatDevice.ObservableSensors.Any(s => s.SensorTypes == SensorTypes.OAVSensor))
                        {
                            isRuleValidated = false;

                            //green error
                            if (assignItemCommand.Child is ThirdPartyDevice)
                            {
                                // The message arguments are the name of the thermostat's parent
                                // and then the name of the sensor control station's parent.
                                throw new PreValidationException(I18NStringKey.INVALID_SENSOR_ASSIGNMENT_TO_HVAC_CONTROLLER_WHICH_HAS_ASSIGNED_OAV_SENSOR,
                                BusinessRulesErrorCodeEnum.HVAC_CONTROLLER_WITH_STANDALONE_OAV_ALREADY_ASSIGNED,
                                new string[] { thermostatDevice.BelridorParent.Name, assignedCSD != null ? assignedCSD.BelridorParent.Name : string.Empty });
                            }

                        }
                        else if (!thermostatDevice.ChildDeviceSensorAssociations.Any(dsa => dsa.AssociatedSensor == null))
                        {
                            // Reached when no association lacks a sensor, which includes a device
                            // with no associations at all, because Any over an empty set is false.
                            isRuleValidated = false;

                            //red error
                            if (assignItemCommand.Child is ThirdPartyDevice)
                            {
                                throw new PreValidationException(I18NStringKey.INVALID_SENSOR_ASSIGNMENT_TO_HVAC_CONTROLLER_WHICH_HAS_UNASSIGNED_SENSOR,
                                BusinessRulesErrorCodeEnum.HVAC_CONTROLLER_WITHOUT_STANDALONE_OAV_HAS_UNASSIGNED_SENSOR,
                                new string[] { thermostatDevice.BelridorParent.Name, assignedCSD != null ? assignedCSD.BelridorParent.Name : string.Empty });
                            }
                        }
                        else if (thermostatDevice.IsResidentialHVAC)
                        {
                            // Only associations whose sensor sits on a Palladiom thermostat
                            // control station are counted, so three such associations pass and
                            // four fail, because the test is at least
                            // MaxAssignableInbuiltTempSensorCount.
                            if (thermostatDevice.ObservableDeviceSensorAssociationCollection.Where(s => s.AssociatedSensor != null && s.AssociatedSensor.BelridorParent is ControlStationDevice
                                    && (s.AssociatedSensor.BelridorParent as ControlStationDevice).IsHWQSPalladiomThermostat).Count() >= MaxAssignableInbuiltTempSensorCount)
                            {
                                isRuleValidated = false;

                                //red error
                                if (assignItemCommand.Child is ThirdPartyDevice)
                                {
                                    throw new PreValidationException(I18NStringKey.INVALID_SENSOR_ASSIGNMENT_TO_HVAC_CONTROLLER_WITH_CONNECT_HUB_PALLADIUM_COUNT_EXCEED,
                                    BusinessRulesErrorCodeEnum.HVAC_CONTROLLER_WITH_CONNECT_HUB_PALLADIUM_COUNT_EXCEED,
                                    new string[] { thermostatDevice.BelridorParent.Name, assignedCSD != null ? assignedCSD.BelridorParent.Name : string.Empty });
                                }
                            }
                        }
                    }       
                }
            }

            // Reached only when nothing was thrown, so false here means a check failed with a
            // DeviceSensorAssociation child.
            return isRuleValidated;
        }

        #endregion Methods
    }
}
