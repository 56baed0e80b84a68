/*
 * Rejects assign, move, paste and delete commands, and ModelInfo property changes, that would
 * leave occupancy sensors of mixed kinds on one sensor connection. AssignSensorCommand compares
 * the incoming sensor with the first sensor already on the connection. Area move, paste and delete
 * go to AreMovingAllSiblingSensors, which accepts only when every sensor sharing a multi-sensor
 * occupancy connection travels together. Single-child moves fall through to a final check that
 * stops a shared occupancy sensor from leaving for another parent. The property overload re-checks
 * the connection when a sensor's model changes.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// A rule to prevent combination of incompatible sensors on the same SensorConnection
    /// </summary>
    class CannotAssignIncompatibleSensorsOnSameSensorConnection : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// The command-bound form that the first Create builds. Both constructors set the same
        /// error code, so the base reports this rule however it is bound.
        /// </summary>
        private CannotAssignIncompatibleSensorsOnSameSensorConnection(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CannotAssignIncompatibleSensorsOnSameSensorConnection;
        }

        private CannotAssignIncompatibleSensorsOnSameSensorConnection(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CannotAssignIncompatibleSensorsOnSameSensorConnection;
        }

        public static CannotAssignIncompatibleSensorsOnSameSensorConnection Create(
            Type commandType,
            Type domainObjectType,
            I18NStringKey errorMessageStringKey)
        {
            return new CannotAssignIncompatibleSensorsOnSameSensorConnection(commandType, domainObjectType, errorMessageStringKey);
        }

        public static CannotAssignIncompatibleSensorsOnSameSensorConnection Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new CannotAssignIncompatibleSensorsOnSameSensorConnection(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// Returns false to reject. A wall remote or IROW sensor taken from a different enclosure
        /// throws PreValidationException instead of returning false.
        /// </summary>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool isValid = true;
            Sensor sensorToMove = null;

            if (command is AssignSensorCommand)
            {
                AssignSensorCommand assignSensorCommand = command as AssignSensorCommand;

                SensorBase sensorBase = assignSensorCommand.SensorBase;
                // If sensorbase object is sensor group as AssignSensorCommand will be used for sensor group assignment as well
                if (sensorBase is SensorGroup)
                {
                    // Sensor groups skip every check below.
                    return isValid;
                }

                // Every SensorBase that is not a SensorGroup is cast straight to Sensor.
                Sensor sensor = (Sensor)sensorBase;

                if (assignSensorCommand.SensorConnection != null)
                {
                    // Any overlap with the OccupancyOnly bits qualifies here, unlike the
                    // exact-equality test used in the final check and in
                    // AreMovingAllSiblingSensors.
                    if ((sensor.SensorInfo.SensorTypes & SensorTypes.OccupancyOnly) != 0)
                    {
                        // Only the first assigned sensor is compared. An empty connection gives
                        // null, and the assignment is accepted.
                        Sensor existingSensor = assignSensorCommand.SensorConnection.ObservableAssignedSensors.FirstOrDefault();
                        if (existingSensor != null)
                        {
                            //Disallow Relay based and MLBS/3-gang-based sensors from being on the same Sensor Connection
                            if ((sensor.SensorInfo.IsRelay != existingSensor.SensorInfo.IsRelay)
                                    || (existingSensor.SensorInfo.SensorTypes & SensorTypes.OccupancyOnly) == 0
                                    || sensor.IsThirdPartyOccSensor)
                            {
                                // For example, a relay sensor going onto a connection whose first
                                // sensor is not a relay is rejected. A third-party occupancy
                                // sensor is rejected onto any non-empty connection.
                                isValid = false;
                            }

                            //Prevent selecting a wall remote or IROW sensor from a different enclosure
                            if (isValid && !sensor.BelridorParent.Equals(existingSensor.BelridorParent))
                            {
                                // Reached only when the type checks passed, so an incompatible
                                // sensor is reported through the false result and never through
                                // this exception.
                                throw new PreValidationException(I18NStringKey.InvalidSensorPropertyValueMsg);
                            }
                        }
                    }
                    //Disallow CCO to be assigned on the same connection
                    else if ((sensor.SensorInfo.SensorTypes & SensorTypes.ContactClosureOutput) != 0)
                    {
                        var sensorConnectionObj = assignSensorCommand.SensorConnection;

                        // A contact closure output sensor is accepted onto an empty connection, or
                        // onto one whose first sensor also carries the ContactClosureOutput flag.
                        if ((sensorConnectionObj.ObservableAssignedSensors.Count > 0) && (sensorConnectionObj.ObservableAssignedSensors[0].SensorInfo.SensorTypes.HasFlag(SensorTypes.ContactClosureOutput) == false))
                            isValid = false;  
                    }
                }
            }
            else if (command is MoveChildCommand)
            {
                // A child that is not a Sensor becomes null, so the final check skips it and the
                // move is accepted.
                sensorToMove = (command as MoveChildCommand).Child as Sensor;
            }
            else if (command is MoveGraphicalShapeCommand)
            {
                sensorToMove = (command as MoveGraphicalShapeCommand).Child as Sensor;
            }
            else if (command is MoveGraphicalShapesCommand)
            {
                MoveGraphicalShapesCommandParameter commandParameter = ((MoveGraphicalShapesCommand)command).MoveGraphicalShapesCommandParameter;
                // Every affected area is examined, and the loop returns false on the first that fails.
                // With no affected areas, control falls through and the command is accepted.
                foreach (GraphicalDomainObjectParameter parameter in commandParameter.GetAllAffectedAreas())
                {
                    Area area = parameter.GraphicalDomainObject as Area;
                    if (area == null)
                    {
                        // Anything that is not an Area is cast to GraphicalArea to reach its
                        // domain area.
                        area = ((GraphicalArea)parameter.GraphicalDomainObject).AssociatedDomainObject;
                    }

                    if (!AreMovingAllSiblingSensors(commandParameter.GetChildObjectsToMoveIn<GraphicalSensor>(area)))
                    {
                        return false;
                    }
                }
            }
            // Allow to paste sensors only to any area and only if all the sibling sensors are being pasted
            else if (command is PasteAreaCommand)
            {
                var pasteItemCommand = (PasteAreaCommand)command;
                // Only the first pasted object decides. When it is not a GraphicalArea, the paste
                // falls through and is accepted.
                var graphicalObject = pasteItemCommand.PasteParameter.ObjectsToPaste.Select(pasteParameter => pasteParameter.GraphicalObjectToPaste).FirstOrDefault();
                if (graphicalObject is GraphicalArea)
                {
                    return AreMovingAllSiblingSensors(pasteItemCommand.ObjectsToMoveInArea.OfType<GraphicalSensor>());
                }
            }
            // Allow to delete sensors only if no other area is using them
            else if (command is DeleteAreaGraphicalObjectCommand)
            {
                var deleteGraphicalObjcommand = (DeleteAreaGraphicalObjectCommand)command;
                var graphicalArea = ((object[])deleteGraphicalObjcommand.CommandParameters).FirstOrDefault() as GraphicalArea;
                var area = graphicalArea != null ? graphicalArea.AssociatedDomainObject : null;
                var graphicalSensors = deleteGraphicalObjcommand.ChildObjects.OfType<GraphicalSensor>();

                // The delete is checked only when the area has more than one assigned graphical
                // object. Otherwise it is accepted.
                if (area != null && area.AssignedGraphicalObjectReadOnlyCollection.Count > 1)
                {
                    return AreMovingAllSiblingSensors(graphicalSensors);
                }
            }

            // When we are moving a legacy sensor outside the ECP connection that has multiple sensors, return false
            if (sensorToMove != null && sensorToMove.SensorConnectionAssignedTo != null && (sensorToMove.SensorInfo.SensorTypes & SensorTypes.OccupancyOnly) == SensorTypes.OccupancyOnly && sensorToMove.SensorConnectionAssignedTo.ObservableAssignedSensors.Count > 1 && (target.Equals(sensorToMove.BelridorParent) == false))
                isValid = false;

            // Only single-child moves set sensorToMove. For those, the final check clears isValid
            // when an occupancy sensor shares its connection with others and the move target is
            // not its current BelridorParent.
            return isValid;
        }

        /// <summary>
        /// Method to check if the given list of graphical sensors are the sibling sensors.
        /// </summary>
        private bool AreMovingAllSiblingSensors(IEnumerable<GraphicalSensor> graphicalSensorsToMove)
        {
            // An empty set of sensors is accepted.
            if (graphicalSensorsToMove.Any())
            {
                // Only Sensor and PureAreaSensor objects count. The query is lazy, so Contains
                // below re-runs this filter each time it is called.
                var newSensors = graphicalSensorsToMove.Where(
                    graphicalSensor => graphicalSensor.AssociatedDomainObject.ObjectType == ObjectType.Sensor ||
                    graphicalSensor.AssociatedDomainObject.ObjectType == ObjectType.PureAreaSensor)
                    .Select(graphicalSensor => (Sensor)graphicalSensor.AssociatedDomainObject);
                foreach (Sensor sensor in newSensors)
                {
                    if (sensor.SensorConnectionAssignedTo != null && (sensor.SensorInfo.SensorTypes & SensorTypes.OccupancyOnly) == SensorTypes.OccupancyOnly && sensor.SensorConnectionAssignedTo.ObservableAssignedSensors.Count > 1)
                    {
                        // For example, a connection holding A, B and C, with A and B moving and C
                        // left behind, fails. Moving all three passes.
                        if (sensor.SensorConnectionAssignedTo.ObservableAssignedSensors.Any(sensor => !newSensors.Contains(sensor)))
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Targets are cast to Sensor. The new value is read as a ModelInfo. Connections with one
        /// sensor or none accept any model.
        /// </summary>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            bool isValid = true;
            Sensor sensor = (Sensor)target;
            Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo = propertyValue as Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo;

            if (PropertyName.Equals("ModelInfo") && sensor.SensorConnectionAssignedTo != null && sensor.SensorConnectionAssignedTo.ObservableAssignedSensors.Count > 1)
            {
                // The new model's sensor info for this sensor's number supplies the relay and type
                // flags compared below.
                Belridor.Gulliver.InfoObjects.ModelInfo.SensorInfo sensorInfoOfModelInfo = modelInfo.GetSensorInfo(sensor.SensorNumber);

                // Disallow Occ/Vac Sensors to be used for Sensor Connections in other Sensors
                if (sensor.IsOccVacSensor && modelInfo.FamilyCategoryInfoList.Any(familyCategoryInfo => familyCategoryInfo.FamilyCategoryType == FamilyCategoryType.HardwiredSensors))
                {
                    // An occupancy/vacancy sensor on a shared connection cannot change to a model
                    // whose family list includes HardwiredSensors.
                    isValid = false;
                }
                else if ((sensor.SensorInfo.SensorTypes & SensorTypes.ContactClosureOutput) > 0)
                {
                    // A contact closure output sensor may change only to a model whose sensor info
                    // keeps the ContactClosureOutput flag.
                    isValid = (sensorInfoOfModelInfo.SensorTypes & SensorTypes.ContactClosureOutput) > 0;
                }
                else
                {
                    // The assigned sensors include this sensor with its current info. So on a
                    // shared connection, a relay sensor changing to a non-relay occupancy model is
                    // rejected even if every other sensor is non-relay.
                    isValid = !sensor.SensorConnectionAssignedTo.GetAssignedSensors().Any(sensor => (sensor.SensorInfo.IsRelay != sensorInfoOfModelInfo.IsRelay) && (sensorInfoOfModelInfo.SensorTypes & SensorTypes.OccupancyOnly) > 0);
                }
            }

            return isValid;
        }
    }
}
