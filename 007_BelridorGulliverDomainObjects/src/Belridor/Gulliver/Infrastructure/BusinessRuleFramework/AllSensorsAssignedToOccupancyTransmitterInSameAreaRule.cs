/*
 * Pre-validates assign and move commands so that an occupancy sensor never ends up in a different
 * area from the other sensors assigned to the same OCC-class control station device. ValidateRule
 * takes the sensor, its transmitter and, for moves, the destination area from the command. It then
 * compares the area ancestor of every other sensor on that transmitter with the target area. For
 * multi-shape moves it only checks that each affected transmitter has all of its sensors moving
 * together, and leaves per-area checks to post-validation.
 */
using System.Linq;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.BusinessRuleFramework
{
    internal class AllSensorsAssignedToOccupancyTransmitterInSameAreaRule : PreValidationBusinessRuleBase
    {
        #region Creation
        /// <summary>
        /// Private so instances come from Create; the error code stored here is the one tied to
        /// this rule's failure.
        /// </summary>
        private AllSensorsAssignedToOccupancyTransmitterInSameAreaRule(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.SENSOR_LEAP_NO_OCC_XMTTR;
        }

        public static AllSensorsAssignedToOccupancyTransmitterInSameAreaRule Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new AllSensorsAssignedToOccupancyTransmitterInSameAreaRule(commandType, domainObjectType, errorMessageStringKey);
        }
        #endregion Creation

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            Area targetArea = null;
            ControlStationDevice possibleOccupancyTransmitter;
            IEnumerable<Sensor> sensorsAssignedToOccupancyTransmitter;
            OccupancySensor targetSensor;
            // For an assignment, target is the device receiving the sensor and targetArea stays
            // null, so the sensor's current area is used later.
            if (command is AssignSensorCommand assignSensorCommand)
            {
                targetSensor = assignSensorCommand.SensorBase as OccupancySensor;
                possibleOccupancyTransmitter = target as ControlStationDevice;
            }
            else if (command is MoveChildCommand || command is MoveGraphicalShapeCommand)
            {
                // dynamic reads Child from either move command type; a child that is not an
                // OccupancySensor becomes null and passes at the check below. The transmitter is
                // the one the sensor is already assigned to.
                targetSensor = ((dynamic)command).Child as OccupancySensor;
                targetArea = target as Area;
                possibleOccupancyTransmitter = targetSensor?.SensorConnectionAssignedTo?.BelridorParent as ControlStationDevice;
            }
            else
            {
                // Any other command type returns false here, as does a multi-shape move that would
                // leave part of a transmitter's sensors behind.
                return command is MoveGraphicalShapesCommand moveGraphicalShapesCommand &&
                    //  Don't need to check for which sensor transmitter gets bubbled up, PostValidation trigger looks for all invalid sensors in an area.
                    AreAllSensorsMoving(moveGraphicalShapesCommand.MoveGraphicalShapesCommandParameter.GetAllChildObjectsToMove().OfType<GraphicalSensor>().Select(s => s.AssociatedDomainObject).OfType<OccupancySensor>());
            }

            // Only OCC-class devices are checked; non-occupancy sensors and sensors with no
            // assigned connection pass.
            if (targetSensor == null || possibleOccupancyTransmitter == null || (uint)possibleOccupancyTransmitter.DeviceClassType != (uint)DeviceClassTypeDefine.OCC)
            {
                return true;
            }
            // The target sensor is excluded so it is never compared with itself. The query is
            // deferred, so Any and All below each enumerate the assigned sensors again.
            sensorsAssignedToOccupancyTransmitter = possibleOccupancyTransmitter.GetAssignedSensorsExcludingChildSensors().Where(s => s != targetSensor);
            if (!sensorsAssignedToOccupancyTransmitter.Any())
            {
                return true;
            }
            
            
            // Used for assignments and for moves whose target is not an Area. If no area is found,
            // only sensors that also have no area ancestor pass, because both sides of the
            // comparison are then null.
            if (targetArea == null)
            {
                targetArea = targetSensor.GetAncestorObject(ObjectType.Area) as Area;
            }
            // Example: transmitter T has sensors A and B, both in area 5; moving a third sensor C
            // on T into area 7 fails because 5 differs from 7.
            return sensorsAssignedToOccupancyTransmitter.All(s => s.GetAncestorObject(ObjectType.Area)?.Id == targetArea?.Id);
        }

        private static bool AreAllSensorsMoving(IEnumerable<OccupancySensor> movingOccupancySensors)
        {
            // An empty selection passes, for example a move of shapes that contains no occupancy
            // sensors.
            if (!movingOccupancySensors.Any())
            {
                return true;
            }
            
            //  Check all occ transmitters that have moved OccSensors assigned to them to see if there are non-moving sensors assigned to that transmitter.
            //  Fail as soon as another one is found assigned to that OCC transmitter.
            foreach (ControlStationDevice occupancyTransmitter in movingOccupancySensors.Select(occupancySensor => occupancySensor.SensorConnectionAssignedTo?.BelridorParent).OfType<ControlStationDevice>().Where(csd => (uint)csd.DeviceClassType == (uint)DeviceClassTypeDefine.OCC))
            {
                // Example: T has sensors A and B; moving only A fails, and moving A and B together
                // passes. Contains re-runs the caller's deferred selection on every check.
                if (occupancyTransmitter.GetAssignedSensorsExcludingChildSensors().Any(s => !movingOccupancySensors.Contains(s)))
                {
                    return false;
                }
            }
            return true;
        }
       
    }
}
