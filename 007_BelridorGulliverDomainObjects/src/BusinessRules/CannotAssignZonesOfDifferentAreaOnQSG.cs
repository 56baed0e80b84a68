/*
 * Keeps every zone and switch leg served by a QSG-class control station device inside a single
 * area, across assign, link, paste, move, split and delete commands. ValidateRule acts only when
 * the configured product type allows the check. It branches on the command's runtime type and
 * returns at the first decisive result, and any unhandled command or target shape falls through to
 * true. Assignment paths call CanAssignOnGrafikEye, which compares the child's area with the area
 * of the device's first assigned leg. Move and graphical paths gather the affected legs and use
 * CanMoveSwitchLeg or ValidateSwitchLegsMovement to ask whether a leg left behind on the same
 * device would sit in a different area.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Validates the rule that ‘Cannot assign zones of different area on device which supports only one area'.
    /// </summary>
    /// <inheritdoc />
    internal class CannotAssignZonesOfDifferentAreaOnQSG : PreValidationBusinessRuleBase
    {
        /// <summary>
        ///Method to create instance of CannotAssignZonesOfDifferentAreaOnQSG
        /// </summary>
        ///<param name="commandType">
        ///Type of the command
        ///</param>
        ///<param name="domainObjectType">
        ///Type of the domain object
        ///</param>
        ///<param name="errorMessageStringKey">
        ///Erorm message string key
        ///</param>
        /// <returns>
        ///New instance of CannotAssignZonesOfDifferentAreaOnQSG
        /// </returns>
        public static CannotAssignZonesOfDifferentAreaOnQSG Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new CannotAssignZonesOfDifferentAreaOnQSG(commandType, domainObjectType, errorMessageStringKey);
        }

        private CannotAssignZonesOfDifferentAreaOnQSG(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CannotAssignZonesOfDifferentAreaOnQSG;
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            //Rule should be validated for Quantum, ATHENA workcells which supports only one Area.
            if (GulliverConfiguration.Instance.ProductType.IsZoneOfDifferentAreaOnQSGSupported())
            {
                // Each branch handles one command type; a branch whose target or child shapes
                // don't match falls through to the closing return true rather than failing.
                if (command is AssignItemCommand)
                {
                    var assignItemCommnd = command as AssignItemCommand;
                    if (target is Zone && assignItemCommnd.Child is ZoneControlUI)
                    {
                        //When we assign ZoneControlUI to Zone
                        ZoneControlUI zoneControlUI = (ZoneControlUI)assignItemCommnd.Child;
                        // Only control station devices are checked; a zone control under any other
                        // parent lets the assignment through.
                        if (zoneControlUI.BelridorParent is ControlStationDevice)
                        {
                            return this.CanAssignOnGrafikEye((ControlStationDevice)zoneControlUI.BelridorParent, (Zone)target);
                        }
                    }
                    else if (target is SwitchLegController && assignItemCommnd.Child is SwitchLeg)
                    {
                        //When we remove switchLeg from Zone to SwitchLeg
                        SwitchLegController sLController = (SwitchLegController)target;
                        // The leg is checked against the controller's parent device by comparing
                        // the leg's area with the area of that device's existing legs.
                        if (sLController.BelridorParent is ControlStationDevice)
                        {
                            return this.CanAssignOnGrafikEye((ControlStationDevice)sLController.BelridorParent, (SwitchLeg)assignItemCommnd.Child);
                        }
                    }
                }
                else if (command is AssignToLinkCommand)
                {
                    var assignToLinkCommand = (AssignToLinkCommand)command;
                    if (target is SwitchLeg)
                    {
                        //When we assign SwitchLeg to Zone/ Canseo device(When we assign SwitchLeg to ZonableController published link) 
                        var belridorParent = assignToLinkCommand.Link.GetOwnerLinkNode().BelridorParent as ControlStationDevice;
                        if (belridorParent != null)
                        {
                            return this.CanAssignOnGrafikEye(belridorParent, (SwitchLeg)target);
                        }
                    }
                }
                else if (command is PasteCommand)
                {
                    //Extra checks for Paste Device command
                    if (command.CommandParameters[1] is Area && ((Area)command.CommandParameters[1]).IsLeaf == false)
                    {
                        //Check Only when  device is paste on Area
                        Area targetArea = (Area)command.CommandParameters[1];

                        //Filtering ControlStationDevice which is of category QSG only
                        foreach (ControlStationDevice controlStationDevice in targetArea.GetAllControlStationDevices().Where(device => device.DeviceClassType.IsDeviceClassForQSG()))
                        {
                            // Scans each QSG-class control station device under the paste
                            // destination, which is command parameter 1, and only when that is a
                            // non-leaf area; devices with fewer than two zones cannot mix areas.
                            if (controlStationDevice.GetAssignedZones().Count > 1)
                            {
                                // The first zone's area becomes the reference; e.g. zones in areas
                                // A, A, B fail at the third zone.
                                Area controlStationZoneArea = controlStationDevice.GetAssignedZones().First().GetAncestorObject(ObjectType.Area) as Area;
                                foreach (Zone zone in controlStationDevice.GetAssignedZones())
                                {
                                    if (controlStationZoneArea != zone.GetAncestorObject(ObjectType.Area))
                                    {
                                        return false;
                                    }
                                }
                            }
                        }
                    }
                }
                else if (command is MoveGraphicalShapeCommand || command is MoveChildCommand)
                {
                    if (target is Area)
                    {
                        // Parameter 0 is read as the destination area and parameter 1 as the
                        // object being moved.
                        Area area = (Area)command.CommandParameters[0];
                        bool canMove = true;
                        if (command.CommandParameters[1] is SwitchLeg)
                        {
                            SwitchLeg movingSwitchLeg = (SwitchLeg)command.CommandParameters[1];
                            canMove = CanMoveSwitchLeg(area, movingSwitchLeg);
                        }
                        else if (command.CommandParameters[1] is SwitchLegGroup)
                        {
                            // For a group, the first leg that would split its device stops the
                            // loop with canMove false.
                            foreach (SwitchLeg switchLeg in ((SwitchLegGroup)command.CommandParameters[1]).GetAssociatedSwitchLegs())
                            {
                                canMove = CanMoveSwitchLeg(area, switchLeg);
                                if (!canMove)
                                {
                                    break;
                                }
                            }
                        }
                        else if (command.CommandParameters[1] is Zone)
                        {
                            Zone targetZone = (Zone)command.CommandParameters[1];
                            // Collects the communications master devices behind the zone's zone
                            // controls, keeping only QSG-class control station devices.
                            var qsgDevices = targetZone.GetAllAssignedZoneControlUIs()
                                                       .Where(zCUI => zCUI.CommunicationsMasterDevice is ControlStationDevice)
                                                       .Select(zCUI => zCUI.CommunicationsMasterDevice)
                                                       .Where(device => device.DeviceClassType.IsDeviceClassForQSG());
                            foreach (DomainDeviceBase qsgDevice in qsgDevices)
                            {
                                // The moving zone itself is excluded; any other zone on the device
                                // whose area is not the destination blocks the move.
                                if (qsgDevice.GetAssignedZones().Any(zone => zone != targetZone && !(zone.GetAncestorObject(ObjectType.Area) == area)))
                                {
                                    canMove = false;
                                    break;
                                }
                            }
                        }

                        return canMove;
                    }
                }
                else if (command is MoveSwitchlegGroupCommand)
                {
                    // The command's target is the destination area; the loop stops at the first
                    // leg whose device would end up spanning two areas.
                    Area targetArea = (Area)target;
                    bool canMove = true;
                    foreach (SwitchLeg switchLeg in ((MoveSwitchlegGroupCommand)command).MovingSwitchLegs)
                    {
                        canMove = CanMoveSwitchLeg(targetArea, switchLeg);
                        if (!canMove)
                        {
                            break;
                        }
                    }

                    return canMove;
                }
                else if (command is MoveGraphicalShapesCommand)
                {
                    var moveParameter = (MoveGraphicalShapesCommandParameter)command.CommandParameters[1];
                    bool valid = true;
                    foreach (ProjectDomainObjectBase affectedObject in moveParameter.GetAllAffectedAreas().Select(param => param.GraphicalDomainObject))
                    {
                        // An affected object is either an Area itself or a GraphicalArea, whose
                        // associated domain area is used; the objects moving into that area are
                        // then checked, stopping at the first failure.
                        Area affectedArea = affectedObject.ObjectType == ObjectType.Area ? (Area)affectedObject : ((GraphicalArea)affectedObject).AssociatedDomainObject;
                        valid = this.ValidateGraphicalObjectMovement(affectedArea, moveParameter.GetChildObjectsToMoveIn<GraphicalDomainObjectBase>(affectedArea));
                        if (!valid)
                        {
                            break;
                        }
                    }

                    return valid;
                }
                else if (command is PasteAreaCommand)
                {
                    var pasteAreaCommand = (PasteAreaCommand)command;
                    // Only the first pasted object is considered; when it is not a graphical area,
                    // the paste passes.
                    var graphicalArea = pasteAreaCommand.PasteParameter.ObjectsToPaste.Select(pasteParameter => pasteParameter.GraphicalObjectToPaste).FirstOrDefault() as GraphicalArea;
                    return graphicalArea == null || this.ValidateGraphicalObjectMovement((Area)graphicalArea.GetAssociatedDomainObject(), pasteAreaCommand.ObjectsToMoveInArea.OfType<GraphicalDomainObjectBase>());
                }
                else if (command is SplitSwitchLegGroupCommand)
                {
                    var splitCommand = (SplitSwitchLegGroupCommand)command;
                    if (splitCommand.CreateNewZone)
                    {
                        // Only splits that create a new zone are checked; legs from all split
                        // groups are merged and de-duplicated first.
                        var splitSwitchLegs = splitCommand.SwitchLegGroupsToSplit.Keys.SelectMany(swlg => swlg.GetAssociatedSwitchLegs()).Distinct();
                        // A null area is passed, so any other leg on an affected device whose Area
                        // ancestor does not compare equal to null makes the split fail.
                        return this.ValidateSwitchLegsMovement(null, splitSwitchLegs);
                    }
                }
                else if (command is DeleteAreaGraphicalObjectCommand)
                {
                    var deleteCommand = (DeleteAreaGraphicalObjectCommand)command;
                    var graphicalArea = deleteCommand.CommandParameters.FirstOrDefault() as GraphicalArea;
                    Area deletedArea = graphicalArea != null ? graphicalArea.AssociatedDomainObject : null;
                    // Only areas drawn by more than one graphical object are checked, with the
                    // deleted shape's children treated as the moving objects.
                    if (deletedArea != null && deletedArea.AssignedGraphicalObjectReadOnlyCollection.Count > 1)
                    {
                        return this.ValidateGraphicalObjectMovement(deletedArea, deleteCommand.ChildObjects);
                    }
                }
            }
            // Reached by every unmatched command, target or sub-case, so anything not covered
            // passes.
            return true;
        }

        /// <summary>
        /// Checks whether the switch leg can be moved to the area without splitting its QSG device across areas.
        /// </summary>
        /// <param name="area">
        /// The target area.
        /// </param>
        /// <param name="targetSwitchLeg">
        /// The switch leg to move.
        /// </param>
        /// <returns>
        /// The validation status
        /// </returns>
        private static bool CanMoveSwitchLeg(Area area, SwitchLeg targetSwitchLeg)
        {
            bool canMove = true;
            // A leg with no controller, or whose communications master is not a QSG-class control
            // station device, always passes.
            if (targetSwitchLeg.ZonableControllerAssignedTo != null
                && targetSwitchLeg.ZonableControllerAssignedTo.CommunicationsMasterDevice is ControlStationDevice
                && targetSwitchLeg.ZonableControllerAssignedTo.CommunicationsMasterDevice.DeviceClassType.IsDeviceClassForQSG())
            {
                DomainDeviceBase device = targetSwitchLeg.ZonableControllerAssignedTo.CommunicationsMasterDevice;
                // A device driving a single leg cannot be split; otherwise any other leg outside
                // the destination blocks the move, e.g. with legs in A and B, moving the A leg to
                // C fails but moving it to B passes.
                if (device.GetAssignedSwitchLegs().Count > 1 && device.GetAssignedSwitchLegs().Any(swl => swl != targetSwitchLeg && !(swl.GetAncestorObject(ObjectType.Area) == area)))
                {
                    canMove = false;
                }
            }

            return canMove;
        }

        /// <summary>
        /// Checks whether the child can be assigned on the device without mixing areas.
        /// </summary>
        /// <param name="device">
        /// The control station device.
        /// </param>
        /// <param name="childToAssign">
        /// The object to assign.
        /// </param>
        /// <returns>
        /// The validation status
        /// </returns>
        private bool CanAssignOnGrafikEye(ControlStationDevice device, ProjectDomainObjectBase childToAssign)
        {
            bool canAssign = true;
            // Only the first assigned leg's area stands for the device's area; a non-QSG device,
            // or one with no assigned legs, accepts any child, zone or leg alike.
            if (device.DeviceClassType.IsDeviceClassForQSG()
                && device.GetAssignedSwitchLegs().Any()
                && device.GetAssignedSwitchLegs().First().GetAncestorObject(ObjectType.Area) != childToAssign.GetAncestorObject(ObjectType.Area))
            {
                canAssign = false;
            }

            return canAssign;
        }

        /// <summary>
        /// Validate Graphical Objects and associated Zonecontrolui
        /// </summary>
        /// <param name="effectedArea">
        /// The effected area.
        /// </param>
        /// <param name="effectedGDO">
        /// The effected graphical objects.
        /// </param>
        /// <returns>
        /// The validation status
        /// </returns>
        private bool ValidateGraphicalObjectMovement(Area effectedArea, IEnumerable<GraphicalDomainObjectBase> effectedGDO)
        {
            // An empty selection passes without any lookup.
            if (effectedGDO.Any())
            {
                // Legs come from two sources: fixture assignment shapes add their domain object's
                // parent when it is a switch leg, and switch-leg-group shapes add all their legs.
                List<SwitchLeg> effectedswitches = effectedGDO.OfType<GraphicalFixtureAssignment>().Select(item => item.AssociatedDomainObject.BelridorParent).OfType<SwitchLeg>().Distinct().ToList();
                effectedswitches.AddRange(effectedGDO.OfType<GraphicalSwitchLegGroup>().SelectMany(gDO => gDO.AssociatedDomainObject.GetAssociatedSwitchLegs()).Distinct());
                return this.ValidateSwitchLegsMovement(effectedArea, effectedswitches);
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Validate SwitchLegs and zone control ui assigned.
        /// </summary>
        /// <param name="effectedArea">
        /// The effected area.
        /// </param>
        /// <param name="movingSwitchLegs">
        /// The moving switch legs.
        /// </param>
        /// <returns>
        /// The validation status.
        /// </returns>
        private bool ValidateSwitchLegsMovement(Area effectedArea, IEnumerable<SwitchLeg> movingSwitchLegs)
        {
            // Each leg's device is found through the communications master of its zone's first
            // assigned zone control; legs with no zone or no zone controls are ignored, and each
            // qualifying device appears once.
            var qsDeviceWithItsAssociatedSwitchLegs =
               movingSwitchLegs.Where(swl => swl.AssociatedZone != null && swl.AssociatedZone.GetAllAssignedZoneControlUIs().Count > 0 && swl.AssociatedZone.GetAllAssignedZoneControlUIs()[0].CommunicationsMasterDevice.DeviceClassType.IsDeviceClassForQSG())
                                     .Select(swl => swl.AssociatedZone.GetAllAssignedZoneControlUIs()[0].CommunicationsMasterDevice).Distinct().ToList();
            
            var valid = true;
            foreach (var device in qsDeviceWithItsAssociatedSwitchLegs)
            {
                // Legs on the device that are not moving must already be in the destination area;
                // e.g. if legs L1 and L2 of one device are in area A and only L1 moves to B, the
                // move fails because L2 stays in A.
                if (device.GetAssignedSwitchLegs().Except(movingSwitchLegs).Any(swl => !(swl.GetAncestorObject(ObjectType.Area) == effectedArea)))
                {
                    valid = false;
                    break;
                }
            }

            return valid;
        }
    }
}
