/*
 * Enforces per-link caps on daylight sensors and on occupancy/vacancy sensors when a sensor is
 * assigned or reconnected, but only for product types that apply QS link rules. ValidateRule works
 * out the target connection. CanAssignSensorToConnection then expands a sensor or sensor group
 * into individual sensors with GetSensorsToBeAssigned and compares them with what the link already
 * holds. A breach is reported by throwing PreValidationException, carrying the link's limit and
 * the sensor type, not by returning false.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Limits the number of daylight and occupancy/vacancy sensors on a link to the link's maximum before assigning a new sensor to the link.
    /// </summary>
    internal class MaxNumberOfDayLightAndOccupancySensorOnBallastLink : PreValidationBusinessRuleBase
    {
        private MaxNumberOfDayLightAndOccupancySensorOnBallastLink(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.DayLightOccupancySensor_Number_Exceeded_On_QS_Link;
        }

        public static MaxNumberOfDayLightAndOccupancySensorOnBallastLink Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new MaxNumberOfDayLightAndOccupancySensorOnBallastLink(commandType, domainObjectType, errorMessageStringKey);
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool canExecuteCommand = true;
            // For other product types every command passes.
            if (GulliverConfiguration.Instance.ProductType.ApplyQSLinkRules())
            {
                SensorBase assignedSensor = null;
                SensorConnection targetConnection = null;

                if (command is AssignSensorCommand)
                {
                    AssignSensorCommand assignSensorCommand = (AssignSensorCommand)command;
                    assignedSensor = assignSensorCommand.SensorBase;
                    targetConnection = assignSensorCommand.SensorConnection;
                    // A null sensor or connection in the command skips the check and passes.
                    canExecuteCommand = this.CanAssignSensorToConnection(assignedSensor, targetConnection); 
                }
                else if (command is ReconnectSensorCommand)
                {
                    ReconnectSensorCommand reconnectSensorCommand = command as ReconnectSensorCommand;
                    SensorConnection sensorConnection = reconnectSensorCommand.TargetConnection;
                    // Stays true unless the source connection's device is on a non-null link that
                    // is the same as the target connection's link, since a move within one link
                    // leaves its counts unchanged.
                    bool willItDisconnectFromLink = true;
                    Link linkToSourceDevice = ((DomainDeviceBase)sensorConnection.BelridorParent).LinkToCommunicationsMasterDevice;

                    Link linkToTargetDevice = ((DomainDeviceBase)reconnectSensorCommand.SourceConnection.BelridorParent).LinkToCommunicationsMasterDevice;
                    if (linkToTargetDevice != null)
                    {
                        if (linkToSourceDevice == linkToTargetDevice)
                        {
                            willItDisconnectFromLink = false;
                        }
                    }

                    // Checked only when the sensor leaves its link and the target connection has
                    // nothing assigned yet; otherwise the reconnect passes.
                    if (willItDisconnectFromLink && sensorConnection.GetAssignedSensors().Any() == false)
                    {
                        canExecuteCommand = this.CanAssignSensorToConnection(reconnectSensorCommand.SensorToReconnect, sensorConnection); 
                    }
                }
            }

            return canExecuteCommand;
        }

        private bool CanAssignSensorToConnection(SensorBase sensorBase, SensorConnection sensorConnectionToBeAssigned)
        {
            SensorTypes daylightSensor = SensorTypes.LightLevel;
            // Occupancy and vacancy share one combined flag mask and one limit, separate from the
            // daylight limit.
            SensorTypes occVacSensor = SensorTypes.Occupancy | SensorTypes.Vacancy;

            List<Sensor> sensors = new List<Sensor>();
            Link qsLink = null;

            if (sensorBase != null && sensorConnectionToBeAssigned != null)
            {
                if (sensorBase.SensorTypes.HasFlag(SensorTypes.LightLevel)
                    || sensorBase.SensorTypes.HasFlag(SensorTypes.Occupancy)
                    || sensorBase.SensorTypes.HasFlag(SensorTypes.Vacancy))
                {
                    // The link comes from the connection's parent device; if that device reports
                    // no link, qsLink stays null and the assignment passes.
                    qsLink = ((DomainDeviceBase)sensorConnectionToBeAssigned.BelridorParent).LinkToCommunicationsMasterDevice;
                    sensors = GetSensorsToBeAssigned(sensorBase, sensorConnectionToBeAssigned);
                }
            }

            if (qsLink != null)
            {
                int dayLightSensorCount = 0;
                int occVacSensorCount = 0;
                ReadOnlyCollection<Sensor> existingDaylightSensors = qsLink.GetAssignedSensorsOnLink(daylightSensor);
                ReadOnlyCollection<Sensor> existingOccVacSensors = qsLink.GetAssignedSensorsOnLink(occVacSensor);

                // Counts new sensors one at a time, so the exception fires at the first sensor
                // that would exceed the limit. For example, with a daylight limit of 2 and one
                // daylight sensor already on the link, a group of two daylight sensors passes its
                // first child (1 + 1 = 2) and throws on the second (1 + 2 = 3).
                foreach (Sensor sensor in sensors)
                {
                    // A sensor that is a daylight sensor is counted only against the daylight
                    // limit, even if it also reports as occupancy/vacancy.
                    if (sensor.IsDaylightSensor)
                    {
                        dayLightSensorCount++;
                        if ((existingDaylightSensors.Count() + dayLightSensorCount) > qsLink.MaximumNumberOfDaylightSensors)
                        {
                            throw new PreValidationException(I18NStringKey.BUSINESST_RULE_PRE_VALIDATION_FAIL_SENSOR_EXCEED_COUNT_ON_LINK, this.businessRulesErrorCodeEnum, qsLink.MaximumNumberOfDaylightSensors, daylightSensor.GetValueString());
                        }
                    }
                    else if (sensor.IsOccVacSensor)
                    {
                        occVacSensorCount++;
                        if ((existingOccVacSensors.Count() + occVacSensorCount) > qsLink.MaximumNumberOfOccVacSensors)
                        {
                            throw new PreValidationException(I18NStringKey.SENSOR_EXCEED_COUNT_ON_LINK, this.businessRulesErrorCodeEnum, qsLink.MaximumNumberOfOccVacSensors, occVacSensor.GetValueString());
                        }
                    }
                }
            }

            // Reached only when no limit was exceeded, so this method never returns false.
            return true;
        }

        private static List<Sensor> GetSensorsToBeAssigned(SensorBase sensorBase, SensorConnection sensorConnection)
        {
            List<Sensor> sensors = new List<Sensor>();

            // Sensors of none of the three types yield an empty list.
            if (sensorBase.SensorTypes.HasFlag(SensorTypes.LightLevel)
                || sensorBase.SensorTypes.HasFlag(SensorTypes.Occupancy)
                || sensorBase.SensorTypes.HasFlag(SensorTypes.Vacancy))
            {
                // A plain or internal sensor contributes itself and a sensor group contributes
                // each child sensor; any other object type contributes nothing, so it never counts
                // against a limit.
                switch (sensorBase.ObjectType)
                {
                    case ObjectType.Sensor: ///fall through
                    case ObjectType.InternalSensor:
                        Sensor sensor = (Sensor)sensorBase;
                        sensors.Add(sensor);
                        break;

                    case ObjectType.SensorGroup:
                        foreach (Sensor childSensor in ((SensorGroup)sensorBase).GetChildSensors())
                        {
                            sensors.Add(childSensor);
                        }
                        break;
                }
            }

            return sensors;
        }
    }
}
