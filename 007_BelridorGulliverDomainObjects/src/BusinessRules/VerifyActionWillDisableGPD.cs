/*
 * Blocks edits that would leave a rentable space with no object to signal its occupancy, but only
 * while the project has a presence detection group. The command-based ValidateRule covers deletes,
 * assignments, sensor unassignments and moves. It expands the affected object into the
 * lowest-level contributors with GetItemsThatContributeToGPD, then asks IsRequiredForGPD whether
 * any of them still maps to rentable spaces through GetRentableSpacesToDisableGPD. The
 * property-based ValidateRule covers an IntegrationCommand whose value is being changed, using
 * IsNewCommandSupported to judge the new value. Returning false blocks the action.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.ThirdPartyDoorLockIntegration;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules;

//====================================================================================
// Checks for scenarios in which the user is disabling GPD.
// Verifies if user can delete objects which will cause the project to have rooms which
// count net as occupied but do not send anything to any sensor or 3P devices which will
// register room as occupied. Note that they can still generate net count by commanding
// occupancy sensors or other devices TO the processor.
//====================================================================================
internal class VerifyActionWillDisableGPD : PreValidationBusinessRuleBase
{
    /// <summary>
    /// Used when the rule is registered against a command type; failures are reported under the
    /// DisableGPD error code.
    /// </summary>
    private VerifyActionWillDisableGPD(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey) : base(commandType, domainObjectType, errorMessageStringKey)
    {
        BusinessRuleErrorCode = BusinessRulesErrorCodeEnum.DisableGPD;
    }

    /// <summary>
    /// Used when the rule is registered against a property, which routes validation to the
    /// property-based ValidateRule.
    /// </summary>
    private VerifyActionWillDisableGPD(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey) : base(domainObjectType, propertyName, errorMessageStringKey)
    {
        BusinessRuleErrorCode = BusinessRulesErrorCodeEnum.DisableGPD;
    }

    /// <summary>
    /// The constructors are private, so these factories are the only way to create the rule.
    /// </summary>
    public static VerifyActionWillDisableGPD Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
    {
        return new VerifyActionWillDisableGPD(commandType, domainObjectType, errorMessageStringKey);
    }

    public static VerifyActionWillDisableGPD Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
    {
        return new VerifyActionWillDisableGPD(domainObjectType, propertyName, errorMessageStringKey);
    }

    /// <summary>
    /// Every check sits inside the presence detection group test, so with no such group every
    /// command passes. A command matches at most one of the type branches below; any command that
    /// matches none of them reaches the final return true.
    /// </summary>
    protected override bool ValidateRule(ICommand command, IDomainObject target)
    {
        if (Project.Fetch().PresenceDetectionGroupExists() == true)
        {
            if (command is DeleteCommand)
            {
                //  We don't want to delete a Smart Motion sensor which will cause the rooms to have net occupied counts,
                //  but the processor WILL NOT be able to distribute these occupancy states
                foreach (ProjectDomainObjectBase projectObject in GetItemsThatContributeToGPD(target as ProjectDomainObjectBase))
                {
                    ProjectDomainObjectBase itemToEvaluate = projectObject;
                    // An indicator association is judged by the object it points to, because
                    // IsRequiredForGPD has no branch for the association type itself and would
                    // never report it as required.
                    if (itemToEvaluate is PDGroupPDIndicatorAssociation association)
                    {
                        itemToEvaluate = association.AssociatedObject;
                    }
                    // One contributor that alone serves any rentable space is enough to block the
                    // whole delete.
                    if (IsRequiredForGPD(itemToEvaluate) == true)
                    {
                        return false;
                    }
                }
            }

            if ((command is AssignItemCommand assignCommand) == true)
            {
                // Only an IntegrationCommandSet with no supported CELS command can take occupancy
                // signals away. Any other target, or a set that still has such a command, passes
                // at once.
                if (!(target is IntegrationCommandSet commandSet) || commandSet.ContainsSupportedCELSCommand())
                {
                    return true;
                }

                // The device is read from the second entry of the command's parameter array. If
                // its current command set has a supported CELS command and the device serves a
                // rentable space, assigning the target set, which has none, would remove that
                // signal.
                ThirdPartyDevice device = ((object[])assignCommand.CommandParameters)[1] as ThirdPartyDevice;
                if (device.RefCommandSet?.ContainsSupportedCELSCommand() == true && IsRequiredForGPD(device) == true)
                {
                    return false;
                }
            }

            if ((command is UnassignSensorCommand unassignSensorCommand) == true)
            {
                if (target is EnclosureDevice)
                {
                    // Only unassigning a sensor from an EnclosureDevice is checked. It blocks only
                    // when the sensor is a MyRoom door sensor whose door still maps to rentable
                    // spaces.
                    if ((unassignSensorCommand.Sensor as Sensor).IsMyRoomDoorSensor == true && IsRequiredForGPD(unassignSensorCommand.Sensor as Sensor) == true)
                    {
                        return false;
                    }
                }
            }

            if ((command is MoveChildCommand moveCommand) == true)
            {
                if (target is Area descendantArea)
                {
                    //find all objects which would contribute the room to have net occupancy, exclude ones which were not in descendant
                    foreach (ProjectDomainObjectBase reqObject in GetItemsThatContributeToGPD(moveCommand.Child as ProjectDomainObjectBase))
                    {
                        // Rentable spaces tied to the destination area are excluded, so the move
                        // is refused only for a contributor that also serves some other space.
                        // Example: a sensor serving spaces A and B moves into an area tied to A; B
                        // remains, so the move is blocked.
                        if (IsRequiredForGPD(reqObject, descendantArea.GetAssociatedRentableSpaces()) == true)
                        {
                            return false;
                        }
                    }
                }
            }
        }
        return true;
    }

    protected override bool ValidateRule(IDomainObject target, object propertyValue)
    {
        //Single Command CELS commands are set to 'None' when removed, which could disable the room if they are the last required CELS command generating Occupancy Naming Signals
        if (target is IntegrationCommand command && command.IsSupportedCELSCommand())
        {
            // The change is blocked only when three things hold. This must be the set's last
            // supported CELS command. The trimmed new value must not be supported. The set must
            // still map to rentable spaces. Example: changing the only supported command to "OUT"
            // on such a set returns false.
            IntegrationCommandSet parentSet = command.BelridorParent as IntegrationCommandSet;
            
            //parent set is about to go from having one supported CELS command to none, will the room be still have occupancy signals
            if (parentSet.GetSupportedCELSCommands().Count() == 1 && IsNewCommandSupported(propertyValue.ToString().Trim()) == false &&
                parentSet.GetRentableSpacesToDisableGPD().Any())
            {
                return false;
            }
        }

        return true;
    }

    //checks if the command being set can support occupancy naming signals
    private bool IsNewCommandSupported(string newCommandProperty)
    {
        // The onboard keywords map to a direction, and only IN and BOTH send occupancy signals.
        // The lookup uses the default case-sensitive comparer, so any other spelling goes to the
        // CELS parser.
        Dictionary<string, Direction> onboardCommands = new Dictionary<string, Direction>() {
            { "IN", Direction.IN  },
            { "OUT", Direction.OUT },
            { "BOTH", Direction.BOTH }
        };

        
        if (onboardCommands.ContainsKey(newCommandProperty) == true)
        {
            Direction newCommandDirection = onboardCommands[newCommandProperty];
            return newCommandDirection == Direction.IN || newCommandDirection == Direction.BOTH;
        }
        else //is CELS
        {
            // Any value that is not an onboard keyword counts as supported only if the door-lock
            // configuration parser recognises it as a CELS command.
            return ThirdPartyDoorLockIntegrationConfigurationParser.Instance.IsCELSCommand(newCommandProperty);
        }
    }


    //====================================================================================
    // Check if passed in parameter is required to generate GPD
    //====================================================================================
    private bool IsRequiredForGPD(IDomainObject parameter, IEnumerable<RentableSpace> rentableSpacesToExclude = null)
    {
        // Collects the rentable spaces that would lose occupancy signals. The branches are tested
        // in order and only the first matching type contributes.
        List<RentableSpace> affectedRentableSpaces = new List<RentableSpace>();

        //Predicates to find all items that contribute to GPD in the Project
        if (parameter is IntegrationCommandSet commandSet)
        {
            affectedRentableSpaces.AddRange(commandSet.GetRentableSpacesToDisableGPD());
        }
        else if (parameter is OccupancySensor occSensor && !occSensor.IsVacancySensor)
        {
            // A non-vacancy occupancy sensor matters only if it is the sole occupancy or vacancy
            // sensor in its ancestor area. In that case the spaces of that area's occupancy group
            // are affected. With two sensors the count is 2, nothing is added, and the sensor is
            // not required.
            Area descendantArea = occSensor.GetAncestorObject(ObjectType.Area) as Area;
            OccupancyGroup associatedOccGroup = descendantArea.OccupancyGroupAssignedTo;
            if (descendantArea.GetAllOccVaccSensors().Count == 1) //if this is the only occupancy sensor in the area
            {
                affectedRentableSpaces.AddRange(associatedOccGroup.GetRentableSpacesToDisableGPD());
            }
        }
        else if (parameter is OccupancyGroup occGroup)
        {
            // A group counts only when its area has a sensor taking part in area occupancy. A null
            // area makes the test false, so nothing is added.
            if (occGroup.GetAssociatedArea()?.HasOccupancySensorParticipatingInAreaOccupancy() == true)
            {
                affectedRentableSpaces.AddRange(occGroup.GetRentableSpacesToDisableGPD());
            }
        }
        else if (parameter is EnclosureDevice enclosureDevice && (enclosureDevice.EnclosureDeviceType == EnclosureDeviceType.RF8SD || enclosureDevice.EnclosureDeviceType == EnclosureDeviceType.LFDFVSD8 ))
        {
            // Only RF8SD and LFDFVSD8 enclosure devices take this branch. Other enclosure devices
            // fall through, so a ThirdPartyDevice is judged by its assigned door further down.
            affectedRentableSpaces.AddRange(enclosureDevice.GetRentableSpacesToDisableGPD());
        }
        else if (parameter is Area area && area.GetRentableSpacesToDisableGPD().Any())
        {
            // An area with no affected spaces falls into the final else, matches none of the door
            // cases, and so yields false.
            affectedRentableSpaces.AddRange(area.GetRentableSpacesToDisableGPD());
        }
        else
        {
            // The remaining kinds are judged through a door: a third-party device's assigned door,
            // a sensor's associated door, or the door itself. Any other object leaves
            // associatedDoor null and adds nothing.
            Door associatedDoor = null;
            if (parameter is ThirdPartyDevice device)
            {
                associatedDoor = device.GetAssignedDoor();
            }
            else if (parameter is Sensor sensor)
            {
                associatedDoor = sensor.AssociatedDoor;
            }
            else if (parameter is Door)
            {
                associatedDoor = parameter as Door;
            }
            if (associatedDoor != null)
            {
                affectedRentableSpaces.AddRange(associatedDoor.GetRentableSpacesToDisableGPD());
            }
        }

        if (rentableSpacesToExclude == null)
        {
            return affectedRentableSpaces.Any();
        }
        else    //if the command contains rentable space to exclude, only return if this object contributes any other rooms
        {
            // Except drops the excluded spaces, and the duplicates it removes make no difference
            // because only Any is tested.
            return affectedRentableSpaces.Except(rentableSpacesToExclude).Any();
        }
    }


    //====================================================================================
    // Returns all lowest level objects which contribute to net occupancy counting
    //====================================================================================
    private List<ProjectDomainObjectBase> GetItemsThatContributeToGPD(ProjectDomainObjectBase targetDevice)
    {
        // Maps the deleted or moved object to objects that IsRequiredForGPD has branches for. An
        // empty list means there is nothing to check, so the caller lets the action pass.
        List<ProjectDomainObjectBase> lowestLevelGPDDevices = new List<ProjectDomainObjectBase>();

        // A supported CELS command stands for its parent set only when it is the set's last
        // supported CELS command. Otherwise the set keeps its other commands and the list stays
        // empty.
        if (targetDevice is IntegrationCommand target && target.IsSupportedCELSCommand() && target.BelridorParent is IntegrationCommandSet parentSet &&
            parentSet.GetSupportedCELSCommands().Count() == 1)
        {
            lowestLevelGPDDevices.Add(parentSet);
        }
        else if (targetDevice is IntegrationCommandSet targetSet)
        {
            lowestLevelGPDDevices.Add(targetSet);
        }
        //this section of code is used to check conditions where deleting a Palladiom thermostat or occupancy sensor with RF will disable net occupancy naming in the room
        else if (targetDevice is ControlStation myStation)
        {
            // A control station counts only if one of its devices is a MyRoom Palladiom thermostat
            // or an RF occupancy/vacancy sensor. It is then represented by the first occupancy
            // sensor found on such a device, if there is one.
            if (myStation.GetControlStationDevices().Any(csd => csd.IsMyRoomPalladiomThermostat || csd.IsRFOccVacSensor))
            {
                OccupancySensor associatedOccSensor = myStation.GetControlStationDevices().Where(csd => csd.IsMyRoomPalladiomThermostat || csd.IsRFOccVacSensor)
                    .SelectMany(csd => csd.GetSensors()).FirstOrDefault(sensor => sensor.ObjectType == ObjectType.OccupancySensor) as OccupancySensor;
                if (associatedOccSensor != null)
                {
                    lowestLevelGPDDevices.Add(associatedOccSensor);
                }
            }
        }
        //this section of code is used if an enclosure is supposed to be deleted
        else if (targetDevice is Enclosure myEnclosure)
        {
            // For an enclosure, every third-party 8-switch keypad whose command set has a
            // supported CELS command is added, along with every RF8SD or LFDFVSD8 device.
            foreach (EnclosureDevice enclosureDevice in myEnclosure.GetEnclosureDevices().Where(ed => ed.EnclosureDeviceType == EnclosureDeviceType.ThirdParty8swKeypad))
            {
                if ((enclosureDevice as ThirdPartyDevice).RefCommandSet?.ContainsSupportedCELSCommand() == true)
                {
                    lowestLevelGPDDevices.Add(enclosureDevice as ThirdPartyDevice);
                }
            }
            foreach (EnclosureDevice enclosureDeviceGPD in myEnclosure.GetEnclosureDevices().Where(ed => ed.EnclosureDeviceType == EnclosureDeviceType.RF8SD || ed.EnclosureDeviceType == EnclosureDeviceType.LFDFVSD8))
            {
                lowestLevelGPDDevices.Add(enclosureDeviceGPD);
            }
        }
        else if (targetDevice is EnclosureDevice enclosureDevice)
        {
            if (enclosureDevice.EnclosureDeviceType == EnclosureDeviceType.ThirdParty8swKeypad)
            {
                // A keypad without a supported CELS command contributes nothing, so the empty list
                // is returned early.
                if ((enclosureDevice as ThirdPartyDevice).RefCommandSet?.ContainsSupportedCELSCommand() != true)
                {
                    return lowestLevelGPDDevices;
                }
                lowestLevelGPDDevices.Add(enclosureDevice as ThirdPartyDevice);
            }
            else if (enclosureDevice.EnclosureDeviceType == EnclosureDeviceType.RF8SD || enclosureDevice.EnclosureDeviceType == EnclosureDeviceType.LFDFVSD8)
            {
                lowestLevelGPDDevices.Add(enclosureDevice);
            }
        }
        else if (targetDevice is Sensor mySensor)
        {
            // A sensor that supports a door object is added so that it is judged by its door.
            // Otherwise it is added only if it is an occupancy sensor.
            if (mySensor.DoesSupportDoorObject)
            {
                lowestLevelGPDDevices.Add(mySensor);
            }
            else if (mySensor.IsOccupancySensor)
            {
                lowestLevelGPDDevices.Add(mySensor as OccupancySensor);
            }
        }
        else if (targetDevice is Area myArea)
        {
            lowestLevelGPDDevices.Add(myArea);
        }
        else if (targetDevice is PDGroupPDIndicatorAssociation indicatorAssociation)
        {
            // The association is passed through unchanged; the delete path at the caller replaces
            // it with its associated object.
            lowestLevelGPDDevices.Add(indicatorAssociation);
        }

        return lowestLevelGPDDevices;
    }
}
