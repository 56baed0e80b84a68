/*
 * Pre-validates commands that assign, reconnect, move, paste or delete design objects. It rejects
 * any command that would leave a fixture controller device in a different area from the switch
 * legs, zonables or sensors tied to it. The command-based ValidateRule picks a branch by the
 * concrete command type. Single assignments and reconnects go to IsValidAssignment, which compares
 * the nearest Area of both sides. Single-object moves go to IsValidMovement, which first decides
 * whether the object is bound to a fixture controller at all. Bulk graphical moves, pastes and
 * deletions go to the collection overload, which requires every controller and everything linked
 * to it to be in the same moving set; sensors flagged DTM are exempt throughout.
 */
namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    using Commands;
    using Infrastructure.BusinessRuleFramework;
    using Infrastructure.CommandFramework;
    using Infrastructure.DomainObjectFramework;
    using Infrastructure.I18N;
    using InfoObjects.ModelInfo;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Validates that the Outputs And Inputs For Fixture Controller Devices are in same Area.
    /// </summary>
    /// <seealso cref="Belridor.Gulliver.Infrastructure.BusinessRuleFramework.PreValidationBusinessRuleBase" />
    internal class OutputsAndInputsForFCShouldBeInSameArea : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Initializes a new instance of the <see>OutputsAndInputsForFCShouldBeInSameArea</see> class.
        /// </summary>
        /// <param name="domainObjectType">Type of the domain object.</param>
        /// <param name="commandType">Type of the command.</param>
        /// <param name="errorMessageStringKey">The error message.</param>
        private OutputsAndInputsForFCShouldBeInSameArea(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Sets the error code that failures of this rule carry; the base constructor receives
            // only the command type, domain object type and message key.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.OutputsAndInputsForFixtureControllerDevicesShouldBeInSameArea;
        }

        /// <summary>
        /// Creates the specified domain object type.
        /// </summary>
        /// <param name="domainObjectType">Type of the domain object.</param>
        /// <param name="commandType">Type of the command.</param>
        /// <param name="errorMessageStringKey">The error message.</param>
        /// <returns>It returns an instance of the <see>OutputsAndInputsForFCShouldBeInSameArea</see> class.</returns>
        public static OutputsAndInputsForFCShouldBeInSameArea Create(
            Type domainObjectType,
            Type commandType,
            I18NStringKey errorMessageStringKey)
        {
            // The constructor is private, so this factory is the only way to build the rule; note
            // that the base constructor takes the command type before the domain object type.
            return new OutputsAndInputsForFCShouldBeInSameArea(domainObjectType, commandType, errorMessageStringKey);
        }

        /// <summary>
        /// Validates the rule.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="target">The target.</param>
        /// <returns>It returns whether the Outputs And Inputs For Fixture Controller Devices are in same Area.</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Commands or targets that match none of the branches below keep this value, so the
            // rule only restricts the cases it recognises.
            bool isValid = true;

            if (command is AssignToLinkCommand && target is IZonable)
            {
                AssignToLinkCommand assignToLinkCommand = (AssignToLinkCommand)command;

                // The device that owns the link's node is the controller; the as-cast gives null
                // when that parent is not a device, and then the assignment passes unchecked.
                var linkedDevice = assignToLinkCommand.Link.GetOwnerLinkNode().BelridorParent as DomainDeviceBase;
                if (linkedDevice != null && linkedDevice.IsFixtureControllerDevice)
                {
                    isValid = this.IsValidAssignment((DomainObjectBase)target, linkedDevice);
                }
            }
            else if (command is AssignItemCommand)
            {
                var assignItemCommand = (AssignItemCommand)command;

                // A switch leg assigned to a switch leg controller is checked against the device
                // owning that controller; the direct cast throws if that parent is not a
                // DomainDeviceBase.
                if (target is SwitchLegController && assignItemCommand.Child is SwitchLeg)
                {
                    DomainDeviceBase enclosureDevice = (DomainDeviceBase)((SwitchLegController)target).BelridorParent;

                    if (enclosureDevice.IsFixtureControllerDevice)
                    {
                        isValid = this.IsValidAssignment((SwitchLeg)assignItemCommand.Child, enclosureDevice);
                    }
                }
                else if (target is Sensor && assignItemCommand.Child is DeviceSensorAssociation)
                {
                    // For a sensor receiving a device-sensor association, the device is the
                    // association's parent, and only PowPak fixture controller devices are checked
                    // here, while the switch-leg branch above accepts any fixture controller
                    // device.
                    DomainDeviceBase enclosureDevice = (DomainDeviceBase)((DeviceSensorAssociation)assignItemCommand.Child).BelridorParent;

                    if (enclosureDevice.IsPowPakFixtureControllerDevice)
                    {
                        isValid = this.IsValidAssignment((Sensor)target, enclosureDevice);
                    }
                }
            }
            else if (command is ReconnectSensorCommand)
            {
                var reconnectSensorCommand = command as ReconnectSensorCommand;

                // The device is the parent of the connection being reconnected to; a null
                // SensorToReconnect skips the check and the command passes.
                DomainDeviceBase enclosureDevice = (DomainDeviceBase)reconnectSensorCommand.TargetConnection.BelridorParent;

                SensorBase sensorToreconnect = reconnectSensorCommand.SensorToReconnect;

                if (enclosureDevice.IsPowPakFixtureControllerDevice && sensorToreconnect != null)
                {
                    isValid = this.IsValidAssignment((Sensor)target, enclosureDevice);
                }
            }
            else if (command is ReconnectDeviceSensorAssociationCommand)
            {
                var reconnectDSACommand = command as ReconnectDeviceSensorAssociationCommand;
                DomainDeviceBase enclosureDevice = (DomainDeviceBase)reconnectDSACommand.TargetConnection.BelridorParent;

                // Only a source connection that actually carries a sensor is checked; moving an
                // empty connection onto a PowPak controller passes.
                if (enclosureDevice.IsPowPakFixtureControllerDevice &&
                    reconnectDSACommand.SourceConnection.AssociatedSensor != null)
                {
                    isValid = this.IsValidAssignment((Sensor)target, enclosureDevice);
                }
            }
            else if (command is MoveChildCommand && target is Area)
            {
                MoveChildCommand moveChildCommand = (MoveChildCommand)command;
                isValid = this.IsValidMovement(moveChildCommand.Child, (Area)target);
            }
            else if (command is MoveZonablesToZoneCommand)
            {
                // Only zonables on a fixture controller that have no auto-associated controller
                // are checked; All is true for an empty filtered list, so moving only unassigned
                // zonables passes.
                isValid = ((MoveZonablesToZoneCommand)command).ListOfZonables.Where(zonable => zonable.IsAssignedOnFixtureController() && zonable.GetAutoAssociatedController() == null).All(zonable => this.IsValidAssignment((DomainObjectBase)zonable, (Area)target));
            }
            else if (command is MoveSwitchlegGroupCommand)
            {
                // Only switch legs on a PowPak fixture controller are filtered in here; each is
                // compared with the target, which this branch casts to Area.
                isValid = ((MoveSwitchlegGroupCommand)command).MovingSwitchLegs.Where(swl => swl.IsAssignedOnPowPakFixtureController).All(swl => this.IsValidAssignment(swl, (Area)target));
            }
            else if (command is MoveGraphicalShapeCommand)
            {
                MoveGraphicalShapeCommand moveGraphicalShapeCommand = (MoveGraphicalShapeCommand)command;
                // This branch expects the target to be an Area; any other target makes the cast
                // throw.
                isValid = this.IsValidMovement(moveGraphicalShapeCommand.Child, (Area)target);
            }
            else if (command is MoveAllDevicesFromEnclosureCommand)
            {
                // CommandParameters is an object array holding the source enclosure at index 0 and
                // the devices to move at index 1.
                Enclosure sourceEnclosure = (Enclosure)((object[])command.CommandParameters)[0];
                var allDeviceToMove = ((object[])command.CommandParameters)[1] as IEnumerable<ProjectDomainObjectBase>;
                // Every device is validated against the area that contains the source enclosure,
                // not against the target.
                var targetArea = (Area)sourceEnclosure.GetAncestorObject(ObjectType.Area);
                foreach (ProjectDomainObjectBase dO in allDeviceToMove)
                {
                    // Devices already parented by the target are skipped; the first failing device
                    // ends the loop and fails the whole command.
                    if (!dO.BelridorParent.Equals(target) && !this.IsValidMovement(dO, targetArea))
                    {
                        isValid = false;
                        break;
                    }
                }
            }
            else if (command is MoveGraphicalShapesCommand)
            {
                MoveGraphicalShapesCommandParameter moveGraphicalShapesCommandParameter = ((MoveGraphicalShapesCommand)command).MoveGraphicalShapesCommandParameter;
                // Each affected area is either an Area itself or a GraphicalArea whose associated
                // Area is used; the graphical objects moving into that area are validated as one
                // set.
                foreach (var graphicalDomainParameter in moveGraphicalShapesCommandParameter.GetAllAffectedAreas())
                {
                    Area targetArea = graphicalDomainParameter.GraphicalDomainObject as Area;
                    if (targetArea == null)
                    {
                        targetArea = ((GraphicalArea)graphicalDomainParameter.GraphicalDomainObject).AssociatedDomainObject;
                    }

                    IEnumerable<GraphicalDomainObjectBase> graphicalObjectsToMove =
                        moveGraphicalShapesCommandParameter.GetChildObjectsToMoveIn<GraphicalDomainObjectBase>(targetArea);
                    // Once any area fails, isValid stays false and the loop stops, so later areas
                    // are not examined.
                    isValid = isValid && this.ValidateRule(graphicalObjectsToMove);
                    if (!isValid)
                    {
                        break;
                    }
                }
            }
            else if (command is PasteAreaCommand)
            {
                // Everything pasted into the area is validated as one set, so a controller and its
                // linked outputs and inputs must be pasted together.
                IEnumerable<GraphicalDomainObjectBase> allGraphicalObjectsToMove = ((PasteAreaCommand)command).ObjectsToMoveInArea.OfType<GraphicalDomainObjectBase>();
                isValid = this.ValidateRule(allGraphicalObjectsToMove);
            }
            else if (command is DeleteAreaGraphicalObjectCommand)
            {
                var deleteAreaGraphicalObjectCommand = (DeleteAreaGraphicalObjectCommand)command;
                // The first command parameter names the shape being deleted when it is a
                // GraphicalArea; otherwise nothing is checked.
                GraphicalArea graphicalAreaToDelete = ((object[])deleteAreaGraphicalObjectCommand.CommandParameters).FirstOrDefault() as GraphicalArea;

                Area areaToDelete = graphicalAreaToDelete != null ? graphicalAreaToDelete.AssociatedDomainObject : null;
                // Only an Area drawn with more than one shape is checked, using the deleted
                // shape's child objects as the moving set; deleting an area's only shape passes
                // without a check.
                if (areaToDelete != null && areaToDelete.AssignedGraphicalObjectReadOnlyCollection.Count > 1)
                {
                    isValid = this.ValidateRule(deleteAreaGraphicalObjectCommand.ChildObjects);
                }
            }

            return isValid;
        }

        /// <summary>
        /// Validates the rule.
        /// </summary>
        /// <param name="allGraphicalObjectsToMove">All graphical objects to move.</param>
        /// <returns>It returns whether the fixture controllers and their outputs and inputs are moved together.</returns>
        private bool ValidateRule(IEnumerable<GraphicalDomainObjectBase> allGraphicalObjectsToMove)
        {
            bool result = true;

            // An empty set passes. Otherwise three sets are built from the moving objects, holding
            // controller devices, switch legs and sensors, and every link between them must stay
            // inside those sets.
            if (allGraphicalObjectsToMove.Any())
            {
                // Controllers come from directly moved enclosures, filtered by
                // IsFixtureControllerDevice. They also come from enclosures that are the
                // auto-associated controllers of moved fixture assignments, or of the fixture
                // assignments in moved switch leg groups, and those two sources add every device
                // of the enclosure unfiltered.
                var powerFixtureControllerDevices = allGraphicalObjectsToMove
                    .OfType<GraphicalEnclosure>().SelectMany(graphicalCS => graphicalCS.AssociatedDomainObject.ObservableEnclosureDevices)
                    .Where(device => device.IsFixtureControllerDevice).ToList();
                powerFixtureControllerDevices.AddRange(allGraphicalObjectsToMove
                    .OfType<GraphicalFixtureAssignment>().Select(gfa => gfa.AssociatedDomainObject.AutoAssociatedController)
                    .OfType<Enclosure>().SelectMany(e => e.ObservableEnclosureDevices.ToList()));

                var switchLegs = allGraphicalObjectsToMove.OfType<GraphicalSwitchLegGroup>().SelectMany(fg => fg.AssociatedDomainObject.GetAssociatedFixtureAssignments());
                powerFixtureControllerDevices.AddRange(
                    switchLegs
                    .Select(fa => fa.AutoAssociatedController).Distinct()
                    .OfType<Enclosure>().SelectMany(e => e.ObservableEnclosureDevices.ToList()));

                // Moving switch legs are the switch-leg parents of moved fixture assignments plus
                // every switch leg of moved switch leg groups.
                List<SwitchLeg> switchlegsToMove = allGraphicalObjectsToMove
                    .OfType<GraphicalFixtureAssignment>().Select(gFA => gFA.AssociatedDomainObject.BelridorParent).OfType<SwitchLeg>().ToList();
                switchlegsToMove.AddRange(allGraphicalObjectsToMove.OfType<GraphicalSwitchLegGroup>().SelectMany(gSWLG => gSWLG.AssociatedDomainObject.GetAssociatedSwitchLegs()));

                // Moving sensors are those behind moved graphical sensors, skipping any whose
                // domain object is not a Sensor, plus every sensor on every device of moved
                // control stations.
                List<Sensor> sensorsToMove = allGraphicalObjectsToMove.OfType<GraphicalSensor>().Select(gs => gs.AssociatedDomainObject as Sensor).Where(s => s != null).ToList();
                sensorsToMove.AddRange(allGraphicalObjectsToMove.OfType<GraphicalControlStation>().Select(gcs => gcs.AssociatedDomainObject).SelectMany(cs => cs.ObservableControlStationDevices).SelectMany(csd => csd.ObservableSensors));

                // First check: every switch leg assigned to a collected controller must be moving
                // too. For example, a moved enclosure whose controller drives switch legs A and B
                // passes only if both A and B are in switchlegsToMove.
                result = powerFixtureControllerDevices.SelectMany(device => device.GetAssignedSwitchLegs()).All(swl => switchlegsToMove.Contains(swl));

                // Second check, the reverse direction: for each moving switch leg on a fixture
                // controller, except integrated-control ones, the communications master of the
                // controller's enclosure device must be in the controller set. The cast requires
                // that parent to be an EnclosureDevice.
                var zonableDevices = switchlegsToMove.Where(swl => swl.IsAssignedOnFixtureController() && swl.IsIntegratedControlSwitchleg == false).Select(swl => ((EnclosureDevice)swl.ZonableControllerAssignedTo.BelridorParent).CommunicationsMasterDevice).Distinct();

                result = result && zonableDevices.All(device => powerFixtureControllerDevices.Contains(device));

                // Third check: every sensor associated with a collected controller must be moving,
                // except DTM-flagged sensors; associations without a sensor are ignored.
                result = result && powerFixtureControllerDevices.SelectMany(device => device.GetDeviceSensorAssociations()).Select(dsa => dsa.AssociatedSensor)
                                 .Where(s => s != null).All(s => this.ShouldExcludeSenorTypes(s.SensorInfo.SensorTypes) || sensorsToMove.Contains(s));

                // Fourth check, the reverse direction: every PowPak fixture controller device that
                // a moving non-DTM sensor is associated with must be in the controller set. The
                // chain of && skips the remaining checks once one fails.
                var acuityDevices = sensorsToMove.Where(s => !this.ShouldExcludeSenorTypes(s.SensorInfo.SensorTypes)).SelectMany(s => s.ObservableAssignedDeviceSensorAssociation).Select(dsa => (DomainDeviceBase)dsa.BelridorParent).Where(device => device.IsPowPakFixtureControllerDevice).Distinct();

                result = result && acuityDevices.All(device => powerFixtureControllerDevices.Contains(device));

            }

            return result;
        }

        private bool ShouldExcludeSenorTypes(SensorTypes sensorTypes)
        {
            // True when the DTM bit is among the sensor's possibly several type flags. Such
            // sensors are exempt from the same-area rule everywhere in this class.
            return (sensorTypes & SensorTypes.DTM) == SensorTypes.DTM;
        }

        /// <summary>
        /// Validates the association of zonables or sensors to the fixture controller in same area.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="target">The target.</param>
        /// <returns>It returns whether the association of outputs for fixture controller is in same area or not.</returns>
        private bool IsValidAssignment(DomainObjectBase source, DomainObjectBase target)
        {
            // DTM-flagged sensors pass at once, whether given directly or through a device-sensor
            // association; every other source goes on to the area comparison.
            if (source is Sensor)
            {
                if (this.ShouldExcludeSenorTypes(((Sensor)source).SensorInfo.SensorTypes))
                {
                    return true;
                }
            }
            else if (source is DeviceSensorAssociation)
            {
                if (this.ShouldExcludeSenorTypes(((DeviceSensorAssociation)source).AssociatedSensor.SensorInfo.SensorTypes))
                {
                    return true;
                }
            }

            // An Area stands for itself, and any other object resolves to its nearest Area
            // ancestor. The two results are compared with ==, so the check passes only when both
            // sides resolve to the same area.
            DomainObjectBase sourceArea = source.ObjectType == ObjectType.Area ? source : source.GetAncestorObject(ObjectType.Area);
            DomainObjectBase targetArea = target.ObjectType == ObjectType.Area ? target : target.GetAncestorObject(ObjectType.Area);

            return sourceArea == targetArea;
        }

        /// <summary>
        /// Validates the valid movement.
        /// </summary>
        /// <param name="objectToMove">The object to move.</param>
        /// <param name="targetArea">The target area.</param>
        /// <returns>It returns whether the movement is valid or not.</returns>
        private bool IsValidMovement(DomainObjectBase objectToMove, Area targetArea)
        {
            // Objects not bound to a fixture controller, and types not listed below, pass. Each
            // branch first decides whether the object is bound, and only then compares its area
            // with the target.
            bool result = true;

            if (objectToMove is Emitter)
            {
                Emitter emitter = (Emitter)objectToMove;
                // An emitter counts only when it is on a fixture controller without an
                // auto-associated controller, the same filter the zonable move applies.
                if (emitter.IsAssignedOnFixtureController() && emitter.GetAutoAssociatedController() == null)
                {
                    result = this.IsValidAssignment(emitter, targetArea);
                }
            }
            else if (objectToMove is ChromaZone)
            {
                ChromaZone chromaZone = (ChromaZone)objectToMove;
                var associatedEmitters = chromaZone.GetAssignedZonables();

                // The whole chroma zone is compared with the target if any of its emitters meets
                // that condition.
                if (associatedEmitters.Any(e => e.IsAssignedOnFixtureController() && e.GetAutoAssociatedController() == null))
                {
                    result = this.IsValidAssignment(chromaZone, targetArea);
                }
            }
            else if (objectToMove is Zone)
            {
                Zone zone = (Zone)objectToMove;
                // A zone is checked when any of its switch legs is on a fixture controller. An
                // integrated-control switch leg counts only if its auto-associated controller is a
                // connection owner with a connected non-DTM sensor that is not assigned on a
                // parent connection.
                if (zone.GetAssignedSwitchLegs().Any(s =>
                {
                    if (s.IsAssignedOnFixtureController())
                    {
                        if (s.IsIntegratedControlSwitchleg)
                        {
                            var sensorOutput = s.GetAutoAssociatedController() as IConnectionOwner;
                            return sensorOutput != null && sensorOutput.GetConnectedObjects().OfType<Sensor>().Any(sensor => !sensor.IsAssignedOnParentConnection && !this.ShouldExcludeSenorTypes(sensor.SensorTypes));
                        }

                        return true;
                    }

                    return false;
                }))
                {
                    result = this.IsValidAssignment(zone, targetArea);
                }
            }
            else if (objectToMove is SwitchLeg)
            {
                SwitchLeg switchLeg = (SwitchLeg)objectToMove;
                // The same test as for a zone, applied to a single switch leg, so an
                // integrated-control leg with no qualifying connected sensor passes.
                if (switchLeg.IsAssignedOnFixtureController())
                {
                    if (switchLeg.IsIntegratedControlSwitchleg)
                    {
                        var sensorOutput = switchLeg.GetAutoAssociatedController() as IConnectionOwner;
                        if (sensorOutput != null && sensorOutput.GetConnectedObjects().OfType<Sensor>().Any(sensor => !sensor.IsAssignedOnParentConnection && !this.ShouldExcludeSenorTypes(sensor.SensorTypes)))
                        {
                            result = this.IsValidAssignment(switchLeg, targetArea);
                        }
                    }
                    else
                    {
                        result = this.IsValidAssignment(switchLeg, targetArea);
                    }
                }
            }
            else if (objectToMove is Sensor)
            {
                Sensor sensor = (Sensor)objectToMove;
                // A sensor is bound when one of its associations belongs to a PowPak fixture
                // controller device; the area of the first such association is compared with the
                // target.
                DeviceSensorAssociation acuityDSA = sensor.ObservableAssignedDeviceSensorAssociation.FirstOrDefault(dsa => ((DomainDeviceBase)dsa.BelridorParent).IsPowPakFixtureControllerDevice);
                if (acuityDSA != null)
                {
                    result = this.IsValidAssignment(acuityDSA, targetArea);
                }
            }
            else if (objectToMove is SwitchLegGroup)
            {
                SwitchLegGroup switchLegGroup = (SwitchLegGroup)objectToMove;

                // The same test as for a zone, but only switch legs on a PowPak fixture controller
                // count.
                if (switchLegGroup.GetAssociatedSwitchLegs().Any(s =>
                {
                    if (s.IsAssignedOnPowPakFixtureController)
                    {
                        if (s.IsIntegratedControlSwitchleg)
                        {
                            var sensorOutput = s.GetAutoAssociatedController() as IConnectionOwner;
                            return sensorOutput != null && sensorOutput.GetConnectedObjects().OfType<Sensor>().Any(sensor => !sensor.IsAssignedOnParentConnection && !this.ShouldExcludeSenorTypes(sensor.SensorTypes));
                        }

                        return true;
                    }

                    return false;
                }))
                {
                    result = this.IsValidAssignment(switchLegGroup, targetArea);
                }
            }
            else if (objectToMove is Enclosure)
            {
                Enclosure enclosure = (Enclosure)objectToMove;
                // An enclosure is skipped only when it was auto-added with a load and none of its
                // devices has a sensor.
                if (!enclosure.IsAutoAddedWithLoad || enclosure.ObservableEnclosureDevices.Any(device => device.Sensor != null))
                {
                    if (enclosure.ObservableEnclosureDevices.Count > 0)
                    {
                        // Only the first enclosure device is examined. A fixture controller with
                        // zonables is judged by its first zonable's area, and otherwise a PowPak
                        // controller is judged by its first association that carries a sensor.
                        EnclosureDevice device = enclosure.ObservableEnclosureDevices.First();
                        if (device.IsFixtureControllerDevice && device.GetAssignedZonables().Any())
                        {
                            result = this.IsValidAssignment((DomainObjectBase)device.GetAssignedZonables().First(), targetArea);
                        }
                        else if (device.IsPowPakFixtureControllerDevice)
                        {
                            if (device.GetDeviceSensorAssociations().Any(dsa => dsa.AssociatedSensor != null))
                            {
                                var deviceSensorAssociation = device.GetDeviceSensorAssociations().First(dsa => dsa.AssociatedSensor != null);
                                result = this.IsValidAssignment(deviceSensorAssociation, targetArea);
                            }
                        }
                    }
                }
            }
            else if (objectToMove is ControlStation)
            {
                var controlStation = (ControlStation)objectToMove;
                // A control station passes only if each of its devices passes through the
                // ControlStationDevice branch; the loop stops at the first failure, and an empty
                // station passes.
                foreach (ControlStationDevice controlStationDevice in controlStation.ObservableControlStationDevices)
                {
                    result = this.IsValidMovement(controlStationDevice, targetArea);

                    if (!result)
                    {
                        break;
                    }
                }
            }
            else if (objectToMove is ControlStationDevice)
            {
                var controlStationDevice = (ControlStationDevice)objectToMove;
                // Each sensor on the device goes through the Sensor branch; a device without
                // sensors passes.
                foreach (Sensor sensor in controlStationDevice.ObservableSensors)
                {
                    result = this.IsValidMovement(sensor, targetArea);

                    if (!result)
                    {
                        break;
                    }
                }
            }

            return result;
        }
    }
}
