/*
 * Keeps zones in the same area as the slider control station devices that remotely control them.
 * ValidateRule dispatches on the command type. An assignment compares the slider UI's area with
 * the zone's parent, and single-object moves compare the moved zone, control station or slider
 * device with the destination area. Moves of graphical shapes, area pastes and area deletions hand
 * their whole object set to VerifyRule. VerifyRule gathers every slider device and zone touched by
 * that set and requires each remotely linked partner to be in the same set, so a slider and its
 * zones can only cross areas together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Business rule to check if the reference area and zone of the SliderControlStationDevice Area are the same
    /// </summary>
    /// <remarks>The rule prohibits the following actions: 
    /// 1. Assigning a zone/CS to a SliderControlStationDevice that belongs to another area
    /// 2. Copying a SliderControlStationDevice/Zone and pasting them into another area</remarks>
    internal class IsZoneInTheSameAreaAsSliderCSD : PreValidationBusinessRuleBase
    {
        private IsZoneInTheSameAreaAsSliderCSD(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.ZoneInTheSameAreaAsSScigaDevice;
        }

        internal static IsZoneInTheSameAreaAsSliderCSD Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new IsZoneInTheSameAreaAsSliderCSD(domainObjectType, commandType, errorMessageStringKey);
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Branches that set this flag fall through to the end, while the bulk branches return
            // VerifyRule's answer directly.
            bool isRuleValid = true;

            // A zone or SliderControlStationDevice CS has to be located in the same area as the SliderControlStationDevice.
            if (command is AssignItemCommand)
            {
                // Under an AssignItemCommand the target must be the Zone; the cast throws
                // otherwise.
                Zone zone = (Zone)target;
                AssignItemCommand assignItemCommand = (AssignItemCommand)command;

                // Only slider zone control UIs are restricted, and assigning any other child
                // passes. The UI's area is its nearest Area ancestor, and the zone's parent is
                // cast to Area before the comparison.
                if (assignItemCommand.Child is SliderZoneControlUI)
                {
                    // if the target is not in the same area, abort the assignment
                    Area area = (Area)((SliderZoneControlUI)assignItemCommand.Child).GetAncestorObject(ObjectType.Area);
                    if (((Area)zone.BelridorParent) != area)
                        isRuleValid = false;
                }
            }
            else if (command is MoveGraphicalShapesCommand)
            {
                MoveGraphicalShapesCommandParameter commandParameters =
                    ((MoveGraphicalShapesCommand)command).MoveGraphicalShapesCommandParameter;
                // Every affected area is verified, and the rule fails on the first area that fails.
                // With no affected areas the rule passes.
                foreach (var parameter in commandParameters.GetAllAffectedAreas())
                {
                    Area area = parameter.GraphicalDomainObject as Area;
                    // When the destination is a graphical area rather than an Area itself, its
                    // associated Area is used to pick the child objects moving in.
                    if (area == null)
                    {
                        // The destination is not in an Area, but sticking down into an Area.
                        area = ((GraphicalArea)parameter.GraphicalDomainObject).AssociatedDomainObject;
                    }
                    commandParameters.GetChildObjectsToMoveIn<GraphicalDomainObjectBase>(area);
                    if (!VerifyRule(commandParameters.GetChildObjectsToMoveIn<GraphicalDomainObjectBase>(area)))
                        return false;
                }
            }
            else if (command is PasteAreaCommand)
            {
                PasteAreaCommand pasteAreaCommand = (PasteAreaCommand)command;
                // A paste is checked against every object it places in the area.
                return VerifyRule(pasteAreaCommand.ObjectsToMoveInArea);
            }
            else if (command is DeleteAreaGraphicalObjectCommand)
            {
                DeleteAreaGraphicalObjectCommand deleteAreaCommand = (DeleteAreaGraphicalObjectCommand)command;
                // If the area only has one cell object deleting it shouldn't delete the area.
                Area area = ((GraphicalArea)deleteAreaCommand.CommandParameters.FirstOrDefault())?.AssociatedDomainObject;
                // The first command parameter is taken as the graphical area, and with no
                // parameters the area is null and the rule passes. An area holding only one
                // graphical object is not checked; with three, VerifyRule runs on the deleted
                // child objects.
                if (area != null && area.AssignedGraphicalObjectReadOnlyCollection.Count > 1)
                {
                    return VerifyRule(deleteAreaCommand.ChildObjects);
                }
            }

            else
            {
                // For MoveChildCommand.
                DomainObjectBase childObject = null;
                if (command is MoveChildCommand)
                {
                    childObject = ((MoveChildCommand)command).Child;
                }
                // For MoveGraphicalShapeCommand.
                else if (command is MoveGraphicalShapeCommand)
                {
                    childObject = ((MoveGraphicalShapeCommand)command).Child;
                }

                // The target is the destination area. Commands other than MoveChildCommand and
                // MoveGraphicalShapeCommand leave the child null, so none of the checks below fire
                // and the rule passes.
                Area area = (Area)target;
                if (childObject is Zone)
                {
                    // If the child is a Zone, make sure the Zone doesn't have any zone control uis remotely assigned to sciga devices if move to different area.
                    if ((childObject as Zone).GetRemotelyAssignedZoneControlUIs().Where(zoneControlUI => zoneControlUI is SliderZoneControlUI).Count() > 0
                        && (Area)((Zone)childObject).BelridorParent != area)
                    {
                        isRuleValid = false;
                    }
                }
                else if (childObject is ControlStation)
                {
                    // If the child is a CS with SliderControlStationDevice, make sure the child of that csd doesn't cross areas
                    IEnumerable<Zone> associatedZones = ((ControlStation)childObject).ObservableControlStationDevices.Where(csd => csd is SliderControlStationDevice)
                            .SelectMany(csd => csd.GetAssignedZones());
                    // A control station fails when any zone assigned to any of its slider devices
                    // has a parent other than the destination; non-slider devices are ignored. For
                    // example, a station whose slider controls zones in areas A and B fails a move
                    // into A because of the zone in B.
                    if (associatedZones.Count() > 0 && associatedZones.Any(zone => !zone.BelridorParent.Equals(area)))
                    {
                        isRuleValid = false;
                    }
                }
                else if (childObject is SliderControlStationDevice)
                {
                    // If the child is a SliderControlStationDevice, make sure the child of that csd doesn't cross areas
                    IEnumerable<Zone> associatedZones = ((SliderControlStationDevice)childObject).GetAssignedZones();
                    // The same test applies to a single slider device: it may move only if every
                    // zone assigned to it already sits in the destination area.
                    if (associatedZones.Count() > 0 && associatedZones.Any(zone => !zone.BelridorParent.Equals(area)))
                    {
                        isRuleValid = false;
                    }
                }
            }

            return isRuleValid;
        }

        /// <summary>
        /// Returns true for an empty set. Otherwise it builds the affected slider devices and zones
        /// from the set, then returns false as soon as one of them has a remote partner whose
        /// graphical object is missing from the set.
        /// </summary>
        private bool VerifyRule(IEnumerable<GraphicalObjectBase> allGraphicalObjectsToMove)
        {
            // Get all the assigned objects to CS devices.
            if (allGraphicalObjectsToMove.Any())
            {
                // Slider devices start as those inside graphical control stations in the set.
                List<SliderControlStationDevice> csDevicesAffected = allGraphicalObjectsToMove.OfType<GraphicalControlStation>()
                    .SelectMany(graphicalCS => graphicalCS.AssociatedDomainObject.ObservableControlStationDevices)
                    .OfType<SliderControlStationDevice>().ToList();

                // Zones are collected through fixture assignments in the set whose parent is a
                // ZonableController with an associated zone.
                var associatedZones1 = allGraphicalObjectsToMove.OfType<GraphicalFixtureAssignment>().Where(fa => fa.AssociatedDomainObject.BelridorParent
                       is IZonable && ((IZonable)fa.AssociatedDomainObject.BelridorParent).AssociatedZone != null)
                       .Select(gFA => ((IZonable)gFA.AssociatedDomainObject.BelridorParent).AssociatedZone);

                // List to hold the zone and the csd it has been moved/pasted with.(Only for SLIDERS)
                List<Zone> associatedZones = new List<Zone>(associatedZones1);

                // Switch leg groups in the set add the zones of their switch legs.
                associatedZones.AddRange(allGraphicalObjectsToMove.OfType<GraphicalSwitchLegGroup>()
                    .SelectMany(gSWLG => gSWLG.AssociatedDomainObject.GetAssociatedSwitchLegs().Select(swl => swl.AssociatedZone)).Distinct());

                // Every slider device that remotely controls one of those zones is added, found as
                // the parent of the zone's remotely assigned zone control UIs. This way a zone
                // moved without its slider still brings that slider into the check.
                csDevicesAffected.AddRange(associatedZones.Distinct().SelectMany(zone => zone.GetRemotelyAssignedZoneControlUIs())
                    .Select(zCUI => zCUI.BelridorParent).OfType<SliderControlStationDevice>());

                // Now check if the zone in the CS are the same as thos of associated zones
                foreach (var csd in csDevicesAffected.Distinct())
                {
                    foreach (var remoteObject in csd.GetAllRemotelyAssignedObjects())
                    {
                        // A remote zone passes only if all its switch leg groups' graphical
                        // objects and all its switch legs' fixture assignments' default graphical
                        // objects are in the set. For example, moving a control station whose
                        // slider controls zone Z fails when one of Z's fixture assignment graphics
                        // stays behind.
                        if (remoteObject is Zone)
                        {
                            // if any remote zone object is not present in the zones affected return false, else true.
                            IReadOnlyCollection<ProjectDomainObjectBase> allRemoteAssignmnentObjects = ((Zone)remoteObject).GetAssignedSwitchLegsAndSwitchLegGroups();

                            if (allRemoteAssignmnentObjects.OfType<SwitchLegGroup>().Any(swlg => !allGraphicalObjectsToMove.Contains(swlg.GetAssignedGraphicalObject()))
                                || allRemoteAssignmnentObjects.OfType<SwitchLeg>().Any(swl => swl.ObservableFixtureAssignments.Any(fa => !allGraphicalObjectsToMove.Contains(fa.DefaultAssignedGraphicalObject))))
                            {
                                return false;
                            }
                        }
                        // A remote slider device passes only if the default graphical object of
                        // its parent control station is also in the set. Casting the parent to
                        // ControlStation throws for any other parent type.
                        if (remoteObject is SliderControlStationDevice && !allGraphicalObjectsToMove.Contains(((ControlStation)((SliderControlStationDevice)remoteObject).BelridorParent).DefaultAssignedGraphicalObject))
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }
    }
}
