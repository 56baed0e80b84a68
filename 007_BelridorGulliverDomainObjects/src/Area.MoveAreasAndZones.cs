/*
 * Moves child objects (sub-areas, control stations, enclosures, zones and shade zones) into this
 * area and drags their dependent loads along, such as stairwell fixture zones, HVAC zones and
 * receptacle switch legs. It also resolves zone and shade group number collisions and provides the
 * public add and move entry points. Each public method wraps its work in a command and reads the
 * new child back, either from the command's Child or from the parent area that Execute returns.
 * The internal move methods always insert into the target collection first, then repair
 * associations, and update per-floor counts last.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;


namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    ///  Area Definition. 
    /// </summary>
    public partial class Area
    {
        /// <summary>
        /// Each receptacle device's switch leg is collected, dropping legs already parented here,
        /// and the legs are grouped by their zone. A zone with more assigned legs than are being
        /// moved keeps the legs left behind, so the moving legs get a fresh zone in this area.
        /// Otherwise the whole zone is moved and brings its legs with it. Example: the zone has 3
        /// legs and 2 are moving, so 3 &gt; 2 and a new zone is created. The zone has 2 legs and 2
        /// are moving, so the zone itself moves.
        /// </summary>
        private void MoveAssociatedReceptacleLoad(IEnumerable<ReceptacleControlStationDevice> receptacleDevices)
        {
            // An empty sequence of receptacle devices moves nothing.
            if (receptacleDevices.Any())
            {
                // ToList fixes the set before any move, because moving a leg changes its
                // BelridorParent and a lazy Where would be evaluated again afterwards.
                var associatedSwitchLegs = receptacleDevices.Select(device => device.AssociatedSwitchLeg).Where(swl => !swl.BelridorParent.Equals(this)).ToList();
                foreach (var swlGrp in associatedSwitchLegs.GroupBy(swl => swl.AssociatedZone))
                {
                    // The comparison uses the count of moving legs in this group only, not the
                    // legs across all groups.
                    if (swlGrp.Key.GetAssignedSwitchLegs().Count() > swlGrp.Count())
                    {
                        //If we are moving multiple receptacle switch leg, we need to make sure they are created on the same zone.
                        Zone assignedZone = AddNewZone();
                        // Each leg is assigned to the new zone before it is moved, so it leaves
                        // its old zone behind with the legs that stay.
                        swlGrp.ForEach(swl =>
                        {
                            assignedZone.AssignItemInternal(swl);
                            MoveChildInternal(swl);
                        }
                        );
                    }
                    else
                    {
                        MoveChildInternal(swlGrp.Key);
                    }
                }
            }
        }
        /// <summary>
        /// Runs only when the configured product type supports HVAC zone associations with the root
        /// area. The old parent first calls MoveHvacZoneAreaAssociationToParentArea, and then every
        /// HVAC zone association held by the moved area is deleted.
        /// </summary>
        private static void UpdateHVACZoneAreaAssociation(Area childArea, Area oldParentArea)
        {
            if (GulliverConfiguration.Instance.ProductType.IsHVACZoneAreaAssociationSupportedWithRootArea())
            {
                oldParentArea.MoveHvacZoneAreaAssociationToParentArea();
                childArea.DeleteAllHvacZoneAreaAssociation();
            }
        }
        private static void DeleteAllPartitionWallAssociations(Area area)
        {
            // ToList takes a snapshot, so deleting each association does not alter the sequence
            // being walked.
            foreach (var partitionWallAreaAssociation in area.GetAssignedPartitionWallAreaAssociations().ToList())
            {
                partitionWallAreaAssociation.Delete();
            }
        }
        /// <summary>
        /// Raises an AssignedAreas property change on every RFI associated with the area, then
        /// recurses through the areas returned by GetAllChildAreas(false), so nested areas notify
        /// their RFIs too.
        /// </summary>
        private static void RaisePropertyChangedForRFIOnAreaPropertyChanged(Area area)
        {
            // raise properyChangedEvent of RFI if associated with area keypad. 
            if (area.GetAssociatedRFIs().Count > 0)
            {
                area.GetAssociatedRFIs().ForEach(rfi => rfi.RaisePropertyChange("AssignedAreas"));
            }
            // raise properyChangedEvent of RFI for childAreaKeypad
            area.GetAllChildAreas(false).ForEach(childArea => RaisePropertyChangedForRFIOnAreaPropertyChanged(childArea));
        }
        /// <summary>
        /// Inserts the child right after refChild in the collection that matches its type, then
        /// repairs whatever that type depends on. Any child that is not an Area, ControlStation or
        /// Enclosure throws NotSupportedException with a localized message naming both object
        /// types. oldParentArea is read before the insert so that it names the area the child comes
        /// from.
        /// </summary>
        internal override void MoveAfterInternal(DomainObjectBase child, DomainObjectBase refChild)
        {
            GraphicalSheet previousFloor;
            Area movingArea = null;
            ControlStation movingCS;
            Enclosure movingEL = null;
            Area oldParentArea = child.BelridorParent as Area;
            switch (child.ObjectType)
            {
                case ObjectType.Area:
                    movingArea = child as Area;
                    // The floor is captured before the insert so that UpdateAreaOnMove receives
                    // both the old floor and the new one.
                    previousFloor = movingArea.DefaultParentFloor;

                    bool isParentChanged = false;

                    // When an area is only reordered inside this same parent, its HVAC and
                    // partition-wall associations are kept.
                    if (oldParentArea != this)
                    {
                        isParentChanged = true;
                    }
                    this.ChildAreas.InsertAfter(movingArea, (Area)refChild);
                    UpdateAreaGroupAreaAssociationOnChildAreaMove(oldParentArea, movingArea);
                    // IsLeaf is checked on this area, the new parent, not on the moving area; a
                    // non-leaf parent loses its own integration port area associations.
                    if (!IsLeaf)
                    {
                        DeleteAllIntegrationPortAreaAssociations();
                    }
                    if (isParentChanged)
                    {
                        UpdateHVACZoneAreaAssociation(movingArea, oldParentArea);
                        DeleteAllPartitionWallAssociations(movingArea);
                    }
                    // Floor bookkeeping runs after every association fix; template properties are
                    // then copied from this parent onto the moved area.
                    UpdateAreaOnMove(movingArea, previousFloor, this.DefaultParentFloor);
                    SetTemplatePropertiesOfChildAreaBasedOnParent(movingArea);
                    break;
                case ObjectType.ControlStation:
                    movingCS = (ControlStation)child;
                    this.childControlStations.InsertAfter(movingCS, (ControlStation)refChild);
                    // Only the first device is inspected, and the Count guard keeps the [0] index
                    // from failing on a station with no devices. A stairwell fixture station pulls
                    // its zone into this area.
                    if (((ControlStation)child).GetControlStationDevices().Count > 0 && ((ControlStation)child).GetControlStationDevices()[0].IsStairwellFixtureDevice) MoveAssociatedDeviceAndZone(child);
                    MoveAssociatedHVACZoneAndDevices(movingCS);
                    // Receptacle devices on the station may carry switch legs from another area;
                    // these follow the station here.
                    MoveAssociatedReceptacleLoad(movingCS.ObservableControlStationDevices.OfType<ReceptacleControlStationDevice>());
                    // Per-sheet control station counts move from the station's floor to this
                    // area's floor.
                    this.UpdateControlStationCountForSheet(movingCS, movingCS.DefaultParentFloor, this.DefaultParentFloor);
                    UpdateAssignedLinks(movingCS);
                    break;
                case ObjectType.Enclosure:
                    movingEL = (Enclosure)child;
                    this.childEnclosures.InsertAfter(movingEL, (Enclosure)refChild);
                    // An enclosure brings its phantom HVAC zone before per-sheet device counts and
                    // assigned links are updated.
                    MoveAssociatedPhantomHVACZone(movingEL);
                    this.UpdateMovingDeviceCountForSheet(movingEL, movingEL.DefaultParentFloor, this.DefaultParentFloor);
                    UpdateAssignedLinks(movingEL);
                    break;
                default:
                    throw new NotSupportedException(stringManager.GetExceptionString(I18NStringKey.CannotPerformMoveOperation, child.ObjectType.ToString(), this.ObjectType.ToString()));
            }
        }

        /// <summary>
        /// Mirrors MoveAfterInternal step for step, except that the child is inserted before
        /// refChild; unsupported child types throw the same localized NotSupportedException.
        /// </summary>
        internal override void MoveBeforeInternal(DomainObjectBase child, DomainObjectBase refChild)
        {
            GraphicalSheet previousFloor;
            Area movingArea = null;
            ControlStation movingCS = null;
            Enclosure movingEL = null;


            switch (child.ObjectType)
            {
                case ObjectType.Area:
                    movingArea = child as Area;
                    previousFloor = movingArea.DefaultParentFloor;
                    bool isParentChanged = false;
                    // This is captured before InsertBefore so it still names the area the child is
                    // leaving.
                    Area oldParentArea = child.BelridorParent as Area;
                    if (oldParentArea != this)
                    {
                        isParentChanged = true;
                    }
                    this.ChildAreas.InsertBefore(movingArea, (Area)refChild);
                    UpdateAreaGroupAreaAssociationOnChildAreaMove(oldParentArea, movingArea);
                    // As in the after-variant, IsLeaf refers to this parent area.
                    if (!IsLeaf)
                    {
                        DeleteAllIntegrationPortAreaAssociations();
                    }
                    if (isParentChanged)
                    {
                        UpdateHVACZoneAreaAssociation(movingArea, oldParentArea);
                        DeleteAllPartitionWallAssociations(movingArea);
                    }
                    UpdateAreaOnMove(movingArea, previousFloor, this.DefaultParentFloor);
                    SetTemplatePropertiesOfChildAreaBasedOnParent(movingArea);
                    break;
                case ObjectType.ControlStation:
                    movingCS = (ControlStation)child;
                    this.childControlStations.InsertBefore(movingCS, (ControlStation)refChild);
                    // Checks only the first device; a station with no devices skips this branch.
                    if (((ControlStation)child).GetControlStationDevices().Count > 0 && ((ControlStation)child).GetControlStationDevices()[0].IsStairwellFixtureDevice)
                        MoveAssociatedDeviceAndZone(child);
                    MoveAssociatedHVACZoneAndDevices(movingCS);
                    MoveAssociatedReceptacleLoad(movingCS.ObservableControlStationDevices.OfType<ReceptacleControlStationDevice>());
                    // Per-sheet control station counts move from the station's floor to this
                    // area's floor.
                    this.UpdateControlStationCountForSheet(child as ControlStation, movingCS.DefaultParentFloor, this.DefaultParentFloor);
                    UpdateAssignedLinks(movingCS);
                    break;
                case ObjectType.Enclosure:
                    movingEL = (Enclosure)child;
                    this.childEnclosures.InsertBefore(movingEL, (Enclosure)refChild);
                    MoveAssociatedPhantomHVACZone(movingEL);
                    this.UpdateMovingDeviceCountForSheet(movingEL, movingEL.DefaultParentFloor, this.DefaultParentFloor);
                    UpdateAssignedLinks(movingEL);
                    break;
                default:
                    throw new NotSupportedException(stringManager.GetExceptionString(I18NStringKey.CannotPerformMoveOperation, child.ObjectType.ToString(), this.ObjectType.ToString()));
            }

        }
        /// <summary>
        /// Moves a shade zone here. If the zone crossed areas while it belonged to a shade group, a
        /// new shade group is created in this area and the zone is assigned to it. The group's
        /// shade type and fabric come from the zone's first assigned shade switch leg, so the zone
        /// must have at least one; First() throws when it has none.
        /// </summary>
        internal void MoveShadeInternal(ShadeZone zone, bool retainShape = false)
        {
            Area oldParentArea = (Area)zone.BelridorParent;
            MoveChildInternal(zone, retainShape);
            // A move within the same area, or of a zone that has no group, leaves group membership
            // untouched.
            if ((oldParentArea != this) && zone.ShadeGroupAssignedTo != null)
            {
                ShadeGroup newParentGroup;
                newParentGroup = AddNewShadeGroupInternal((zone.GetAssignedShadeSwitchLegs()).First().ShadeType, (zone.GetAssignedShadeSwitchLegs()).First().Fabric);
                newParentGroup.AssignItemInternal(zone);
            }
        }
        /// <summary>
        /// Method to move shadezone to another area with a specified index
        /// </summary>
        /// <param name="zone"></param>
        /// <param name="index"></param>
        internal void MoveShadeInternal(ShadeZone zone, int index)
        {
            // Same flow as the overload above, except the zone lands at the given index instead of
            // the default position.
            Area oldParentArea = (Area)zone.BelridorParent;
            MoveChildInternal(zone, index);
            if ((oldParentArea != this) && zone.ShadeGroupAssignedTo != null)
            {
                ShadeGroup newParentGroup;
                newParentGroup = AddNewShadeGroupInternal((zone.GetAssignedShadeSwitchLegs()).First().ShadeType, (zone.GetAssignedShadeSwitchLegs()).First().Fabric);
                newParentGroup.AssignItemInternal(zone);
            }
        }
        /// <summary>
        /// The convenience overload never asks to keep the zone's shape.
        /// </summary>
        private void MoveAssociatedDeviceAndZone(DomainObjectBase child)
        {
            MoveAssociatedDeviceAndZone(child, retainShape: false);
        }

        /// <summary>
        /// Pattern-matches the concrete type and pulls the object's linked counterpart into this
        /// area when that counterpart lives elsewhere. Counterparts already parented here are left
        /// alone, so repeated calls do not move them again. Types not listed do nothing.
        /// </summary>
        private void MoveAssociatedDeviceAndZone(DomainObjectBase child, bool retainShape)
        {
            switch (child)
            {
                case Zone stairWellFixture:
                    // Walks from the zone's first assigned zone control UI up two parents to its
                    // control station. This is the reverse of the station, device, UI path used
                    // for the ControlStation case below. At least one UI must be assigned.
                    var zoneCs = (ControlStation)stairWellFixture.GetAssignedZoneControlUIs()[0].BelridorParent.BelridorParent;
                    if (!zoneCs.BelridorParent.Equals(this))
                    {
                        MoveControlStation(zoneCs);
                    }
                    break;
                case SwitchLeg switchLeg:
                    // The overall device is the parent of the controller's communications master
                    // device; that parent is what gets moved here.
                    var overallDevice = switchLeg.ZonableControllerAssignedTo.CommunicationsMasterDevice.BelridorParent as ProjectDomainObjectBase;
                    if (!overallDevice.BelridorParent.Equals(this))
                    {
                        MoveChildInternal(switchLeg.ZonableControllerAssignedTo.CommunicationsMasterDevice.BelridorParent);
                    }
                    // With no fixture assignment, only the area move happens and the graphic stays
                    // where it is.
                    var fixtureAssignment = switchLeg.GetFixtureAssignments().FirstOrDefault();
                    if (fixtureAssignment != null)
                    {
                        // The device's graphic is moved onto the fixture's floor only when the
                        // graphic exists, the fixture has a floor and the two floors differ.
                        if (overallDevice.DefaultAssignedGraphicalObject != null && fixtureAssignment.DefaultParentFloor != null && overallDevice.DefaultParentFloor != fixtureAssignment.DefaultParentFloor)
                        {
                            fixtureAssignment.DefaultParentFloor.MoveChildInternal(overallDevice.DefaultAssignedGraphicalObject);
                        }
                    }
                    break;
                case Emitter emitter:
                    // Same steps as the switch leg case, except the floor to match is the
                    // emitter's own floor rather than a fixture's.
                    var emitterOverallDevice = emitter.ZonableControllerAssignedTo.CommunicationsMasterDevice.BelridorParent as ProjectDomainObjectBase;
                    if (!emitterOverallDevice.BelridorParent.Equals(this))
                    {
                        MoveChildInternal(emitter.ZonableControllerAssignedTo.CommunicationsMasterDevice.BelridorParent);
                    }
                    if (emitterOverallDevice.DefaultAssignedGraphicalObject != null && emitter.DefaultParentFloor != null && emitterOverallDevice.DefaultParentFloor != emitter.DefaultParentFloor)
                    {
                        emitter.DefaultParentFloor.MoveChildInternal(emitterOverallDevice.DefaultAssignedGraphicalObject);
                    }
                    break;
                case ControlStation controlStation:
                    // only 1 device for station
                    var zone = controlStation.GetControlStationDevices()[0].ChildZoneControlUIs[0].AssignedZone;
                    if (!zone.BelridorParent.Equals(this))
                    {
                        MoveChildInternal(zone, retainShape);
                    }
                    break;
                case Enclosure enc:
                    // Only enclosures auto-added with a load are followed, and only when the first
                    // enclosure device has an assigned zone; the first such zone is moved.
                    if (enc.IsAutoAddedWithLoad && enc.ObservableEnclosureDevices[0].GetAssignedZones().Any())
                    {
                        MoveChildInternal(enc.ObservableEnclosureDevices[0].GetAssignedZones().First(), retainShape);
                    }
                    break;
            }
        }

        /// <summary>
        /// A null result means the zone keeps its number. Shade control types always return null.
        /// Other zones get ChildZones.GetNextZoneNumber only when their number collides. Example:
        /// the zones here are numbered 1, 2 and 3, and an incoming zone numbered 2 collides, so it
        /// is given the next number.
        /// </summary>
        private uint? GetZoneNumberToAssign(Zone child)
        {
            uint? zonenumber = null;
            //if the zone is assigned to the shade control then we need to add the new shade zone number in any case
            if (!child.ControlType.IsShadeControlType() && IsZoneNumberDuplicated(child))
            {
                zonenumber = ChildZones.GetNextZoneNumber;
            }
            return zonenumber;
        }

        /// <summary>
        /// A linear scan over GetZones(); the Equals check stops a zone that is already in the list
        /// from colliding with itself.
        /// </summary>
        private bool IsZoneNumberDuplicated(Zone child)
        {
            IList<Zone> childZones = GetZones();

            foreach (var zone in childZones)
            {
                if (!child.Equals(zone) && child.ZoneNumber == zone.ZoneNumber)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Unlike the zone version, this always returns a number: the group's current number, or
        /// the next free one when another group here already uses it.
        /// </summary>
        private uint GetShadeGroupNumberToAssign(ShadeGroup child)
        {
            uint currentShadeGroupNumber;
            if (IsShadeGroupNumberDuplicated(child))
            {
                currentShadeGroupNumber = ChildShadeGroups.GetNextShadeGroupNumber;
            }
            else
            {
                currentShadeGroupNumber = child.ShadeGroupNumber;
            }
            return currentShadeGroupNumber;
        }

        private bool IsShadeGroupNumberDuplicated(ShadeGroup child)
        {
            List<ShadeGroup> childShadeGroups = GetShadeGroups().ToList();

            foreach (ShadeGroup shadegroup in childShadeGroups)
            {
                if (!child.Equals(shadegroup) && child.ShadeGroupNumber == shadegroup.ShadeGroupNumber)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Creates a switch leg group through AddNewSwitchLegGroup, assigns the leg to it and
        /// returns the group.
        /// </summary>
        internal SwitchLegGroup AddNewSwitchLegGroupAndAssignSwitchLegInternal(SwitchLeg switchLeg)
        {
            var childSwitchLegGroup = AddNewSwitchLegGroup();
            childSwitchLegGroup.AssignSwitchLeg(switchLeg);
            return childSwitchLegGroup;
        }

        /// <summary>
        /// Registers the getter, setter and loader for the area-template link. The unassign
        /// delegate is chosen when this runs: the null delegate if no template is loaded, otherwise
        /// that template's UnassignArea.
        /// </summary>
        void IAssociationObject<Area, AreaTemplate>.SetAssociationCallback(AssociationCallbackMethods<Area, AreaTemplate> callbackMethods)
        {
            callbackMethods.SetCallbackMethods(GetAssociatedAreaTemplate,
                                               SetAssociatedAreaTemplate,
                                               (LazyLoadedAssociatedAreaTemplate == null) ?
                                               callbackMethods.NullUnassignDelegate :
                                               LazyLoadedAssociatedAreaTemplate.UnassignArea,
                                               LoadAssociatedAreaTemplate);
        }
        /// <summary>
        /// Same pattern for the occupancy group link; the unassign delegate depends on the group
        /// assigned at registration time.
        /// </summary>
        void IAssociationObject<Area, OccupancyGroup>.SetAssociationCallback(AssociationCallbackMethods<Area, OccupancyGroup> callbackMethods)
        {
            callbackMethods.SetCallbackMethods(GetAssociatedOccupancyGroup,
                                                SetAssociatedOccupancyGroup,
                                                (OccupancyGroupAssignedTo == null) ?
                                                callbackMethods.NullUnassignDelegate :
                                                OccupancyGroupAssignedTo.UnassignArea,
                                                LoadAssociatedOccupancyGroup);
        }
        /// <summary>
        /// Same pattern for the processor link; with no processor assigned, the null unassign
        /// delegate is registered.
        /// </summary>
        void IAssociationObject<Area, Processor>.SetAssociationCallback(AssociationCallbackMethods<Area, Processor> callbackMethods)
        {
            callbackMethods.SetCallbackMethods(GetAssociatedProcessor,
                                                SetAssociatedProcessor,
                                                (ProcessorAssignedTo == null) ?
                                                callbackMethods.NullUnassignDelegate :
                                                ProcessorAssignedTo.UnassignArea,
                                                LoadAssociatedProcessor);
        }

        /// <summary>
        /// Adds one preset per requested scene through AddNewPreset; zero adds nothing.
        /// </summary>
        public void AddSharedScenes(uint numberOfScenesToAdd)
        {
            for (int index = 0; index < numberOfScenesToAdd; index++)
            {
                AddNewPreset();
            }
        }

        /// <summary>
        /// Each pass deletes whatever preset is last at that moment. Example: removing 2 from A, B,
        /// C, D deletes D, then C.
        /// </summary>
        public void RemoveSharedScenesFromEndOfList(uint numberOfScenesToRemove)
        {
            for (int index = 0; index < numberOfScenesToRemove; index++)
            {
                ChildPresets.Last().Delete();
            }
        }

        #region Public Facing Methods

        /// <summary>
        /// For a region, the name comes from the processor system naming sequence. If a child area
        /// already has that name, it is recomputed from ChildAreas. Other areas take the command's
        /// default name. Execute returns this parent, and the new area is its last child.
        /// </summary>
        public Area AddNewArea()
        {
            ICommand areaAdd;
            if (IsRegion)
            {
                string name = ChildProcessorSystems.GetNextObjectName(ObjectType.ProcessorSystem);
                var childProcessors = ChildAreas.Select(ps => ps.Name).ToList();
                if (childProcessors.Contains(name))
                {
                    name = ChildAreas.GetNextObjectName(ObjectType.ProcessorSystem);
                }
                areaAdd = new AddNewChildCommand(this, ObjectType.Area, name);
            }
            else
                areaAdd = new AddNewChildCommand(this, ObjectType.Area);
            // The command returns the parent area, not the new child.
            var parentRootArea = (Area)areaAdd.Execute();
            // The last child is the one we need to return, not 'Child'.
            return parentRootArea.ChildAreas.Last();
        }
        /// <summary>
        /// The given name is passed through unchanged; the new area is read back as the last child.
        /// </summary>
        public Area AddNewArea(string name)
        {
            ICommand areaAddWithName = new AddNewChildCommand(this, ObjectType.Area, name);
            Area parentRootArea = (Area)areaAddWithName.Execute();
            return parentRootArea.ChildAreas.Last();
        }
        /// <summary>
        /// The new area is read back at the requested index, where the command placed it.
        /// </summary>
        public Area AddNewArea(int index)
        {
            ICommand areaAddWithIndex = new AddNewChildCommand(this, ObjectType.Area, index);
            Area parentRootArea = (Area)areaAddWithIndex.Execute();
            return parentRootArea.ChildAreas[index];
        }

        public Area AddNewArea(int index, string name)
        {
            ICommand areaAddWithIndexAndName =
                new AddNewChildCommand(this, ObjectType.Area, name, index);
            Area parentRootArea = (Area)areaAddWithIndexAndName.Execute();
            return parentRootArea.ChildAreas[index];
        }

        /// <summary>
        /// The XID is applied with a separate call after the add command has run.
        /// </summary>
        public Area AddNewAreaWithXid(string xid)
        {
            var newArea = AddNewArea();
            newArea.UpdateXid(xid);
            return newArea;
        }
        /// <summary>
        /// Wrapping the move in MoveChildCommand makes it undoable, unlike calling the internal
        /// move directly.
        /// </summary>
        public void MoveArea(Area child)
        {
            ICommand areaMove = new MoveChildCommand(this, child);
            areaMove.Execute();
        }
        public void MoveArea(int index, Area child)
        {
            ICommand areaMoveWithIndex = new MoveChildCommand(this, child, index);
            areaMoveWithIndex.Execute();
        }

        /// <summary>
        /// Moves the Area to before or after the specified sibling.
        /// </summary>
        /// <param name="childToMove">The Area to move</param>
        /// <param name="sibling">The sibling to move the area before or after</param>
        /// <param name="moveBefore">True if the area should be moved to the spot before the sibling, false if it should be after the sibling</param>
        public void MoveArea(Area childToMove, Area sibling, bool moveBefore)
        {
            // MoveBeforeOrAfterChildCommand receives the flag that selects which side of the
            // sibling the area lands on.
            ICommand areaMoveWithIndex = new MoveBeforeOrAfterChildCommand(this, childToMove, sibling, moveBefore);
            areaMoveWithIndex.Execute();
        }

        /// <summary>
        /// Moves the Area to before the specified sibling.
        /// </summary>
        /// <param name="childToMove">The Area to move</param>
        /// <param name="sibling">The sibling to move the area before</param>
        public void MoveAreaBefore(Area childToMove, Area sibling)
        {
            MoveArea(childToMove, sibling, moveBefore: true);
        }

        /// <summary>
        /// Moves the Area to after the specified sibling.
        /// </summary>
        /// <param name="childToMove">The Area to move</param>
        /// <param name="sibling">The sibling to move the area after</param>
        public void MoveAreaAfter(Area childToMove, Area sibling)
        {
            MoveArea(childToMove, sibling, moveBefore: false);
        }
        #endregion

        /// <summary>
        /// Adds the area without a command, so it is not undoable. The name is built from the
        /// localized AreaName string, numbered from 1 by GetNextDomainObjectListName.
        /// </summary>
        internal Area AddNewFloorInternal()
        {
            Area area = AddNewChildInternal(ObjectType.Area) as Area;
            string areacount = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AreaName);
            area.Name = GetNextDomainObjectListName(ObjectType.Area, areacount, 1);
            return area;
        }

        internal AreaMode AddNewAreaMode(ObjectType modeTypeToAdd)
        {
            // Only night-light and emergency area modes are accepted; any other type throws
            // BelridorInvalidArgumentException.
            if (modeTypeToAdd != ObjectType.NightLightMode && modeTypeToAdd != ObjectType.EmergencyMode) throw new BelridorInvalidArgumentException(I18NStringKey.DefaultAreaModeNotFoundError);
            ICommand occupancyModeAdd = new AddNewChildCommand(this, modeTypeToAdd);
            Area parentRootArea = (Area)occupancyModeAdd.Execute();
            // The new mode is the last entry in ChildAreaModes.
            return parentRootArea.ChildAreaModes[parentRootArea.ChildAreaModes.Count - 1];
        }

        #region Zone Related

        public Zone AddNewZone()
        {
            // The result is read from the command's Child rather than from the parent that Execute
            // returns.
            AddNewChildCommand addNewZoneCmd = new AddNewChildCommand(this, ObjectType.Zone);
            addNewZoneCmd.Execute();
            return addNewZoneCmd.Child as Zone;
        }

        public Zone AddNewZone(uint zoneObjectId, string xid)
        {
            var newZone = AddNewZone();
            // The object id and XID are overwritten after the zone has been created by the
            // command.
            newZone.UpdateDomainObject(zoneObjectId, xid);
            return newZone;
        }

        public Zone AddNewZone(string name)
        {
            AddNewChildCommand zoneAdd = new AddNewChildCommand(this, ObjectType.Zone, name);
            zoneAdd.Execute();
            return zoneAdd.Child as Zone;
        }

        public Zone AddNewZone(ObjectType objectType, string name)
        {
            AddNewChildCommand zoneAdd = new AddNewChildCommand(this, objectType, name);
            zoneAdd.Execute();
            return zoneAdd.Child as Zone;
        }

        public Zone AddNewZone(int index)
        {
            ICommand zoneAddWithIndex = new AddNewChildCommand(this, ObjectType.Zone, index);
            // The new zone is read back at the requested index.
            Area parentRootArea = (Area)zoneAddWithIndex.Execute();
            return parentRootArea.ChildZones[index];
        }

        public Zone AddNewZone(int index, string name)
        {
            ICommand zoneAddWithIndexAndName =
                new AddNewChildCommand(this, ObjectType.Zone, name, index);
            Area parentRootArea = (Area)zoneAddWithIndexAndName.Execute();
            return parentRootArea.ChildZones[index];
        }

        /// <summary>
        /// Calls MoveChildInternal directly, so this move bypasses the command framework, unlike
        /// the other MoveZone overloads.
        /// </summary>
        public void MoveZone(Zone child, bool retainShape)
        {
            MoveChildInternal(child, retainShape);
        }

        public void MoveZone(Zone child)
        {
            // Shade zones go through MoveShadeCommand; every other zone uses MoveChildCommand.
            if (child is ShadeZone shadeZone)
            {
                ICommand zoneMove = new MoveShadeCommand(this, shadeZone);
                zoneMove.Execute();
            }
            else
            {
                ICommand zoneMove = new MoveChildCommand(this, child);
                zoneMove.Execute();
            }
        }
        /// <summary>
        /// Method to move zone to a specified index
        /// </summary>
        /// <param name="index"></param>
        /// <param name="child"></param>
        public void MoveZone(int index, Zone child)
        {
            // The same split as the overload above, with the target index passed to either
            // command.
            if (child is ShadeZone shadeZone)
            {
                ICommand zoneMove = new MoveShadeCommand(this, shadeZone, index);
                zoneMove.Execute();
            }
            else
            {
                ICommand zoneMove = new MoveChildCommand(this, child, index);
                zoneMove.Execute();
            }
        }

        public void MoveSwitchLegsToZone(IList<SwitchLeg> listOfSwitchLegs, Zone zone)
        {
            // OfType<IZonable> drops any null entries before the list is handed to the command.
            MoveZonablesToZone(listOfSwitchLegs.OfType<IZonable>().ToList(), zone);
        }

        public void MoveZonablesToZone(IList<IZonable> listOfZonables, Zone zone)
        {
            // All zonables go into one MoveZonablesToZoneCommand, so the whole batch runs as a
            // single command.
            ICommand switchLegMove = new MoveZonablesToZoneCommand(this, listOfZonables, zone);
            switchLegMove.Execute();
        }

        public void MoveSmartLamps(IEnumerable<SmartLamp> smartLamps)
        {
            // All the lamps are moved by one MoveSmartLampsCommand.
            ICommand switchLegMove = new MoveSmartLampsCommand(this, smartLamps);
            switchLegMove.Execute();
        }

        public void MoveLinearSmartLamps(IEnumerable<LinearSmartLamp> linearSmartLamps)
        {
            var switchLegMove = new MoveLinearSmartLampsCommand(this, linearSmartLamps);
            switchLegMove.Execute();
        }

        /// <summary>
        /// Create new Keypad zone in the area with switch leg load type
        /// </summary>
        /// <param name="groupName">name of the zone</param>
        /// <param name="groupId"> groupId of the zone</param>
        /// <param name="isLeaf">field to set isLeaf of the zone</param>
        public Zone AddNewSpectrumZoneAndAssignSwitchleg(string groupName, uint groupId, bool isLeaf)
        {
            // The command's Child is returned as the new zone.
            AddSpectrumZoneAndAssignSwitchlegCommand addNewZoneCmd = new AddSpectrumZoneAndAssignSwitchlegCommand(this, groupName, groupId, isLeaf);
            addNewZoneCmd.Execute();
            return addNewZoneCmd.Child as Zone;
        }

        /// <summary>
        /// Create new Keypad zone in the area with switch leg device
        /// </summary>
        /// <param name="groupName">Name of the zone</param>
        /// <param name="groupId">Group id of the zone</param>
        /// <param name="isLeaf">field to set isLeaf of the zone</param>
        internal Zone AddSpectrumZoneAndAssignSwitchleg(string groupName, uint groupId, bool isLeaf)
        {
            // Creates a Spectrum switch leg first and then has ChildZones create the zone with
            // that leg assigned, passing the group name, id and leaf flag.
            LoadType loadType = LoadType.Spectrum;
            SwitchLeg childSwitchLeg = (SwitchLeg)AddNewSwitchLegInternal(loadType, true);
            return ChildZones.AddNewAndAssignSwitchLeg(groupName, groupId, isLeaf, childSwitchLeg);
        }
        #endregion

        public ShadeZone AddNewShadeZone()
        {
            // Executes the add command and returns its Child cast to ShadeZone.
            var cmd = new AddNewChildCommand(this, ObjectType.ShadeZone);
            cmd.Execute();
            return cmd.Child as ShadeZone;
        }
        public ShadeZone AddNewShadeZone(string name)
        {
            // Delegates to the overload that takes an ObjectType, fixed here to ShadeZone.
            return AddNewShadeZone(name, ObjectType.ShadeZone);
        }
        public ShadeZone AddNewShadeZone(int index)
        {
            ICommand zoneAddWithIndex = new AddNewChildCommand(this, ObjectType.ShadeZone, index);
            // The child at the index is read from ChildZones; if it is not a ShadeZone, the
            // as-cast yields null.
            Area parentRootArea = (Area)zoneAddWithIndex.Execute();
            return parentRootArea.ChildZones[index] as ShadeZone;
        }
        public ShadeZone AddNewShadeZone(int index, string name)
        {
            // Delegates to the three-argument overload with ObjectType.ShadeZone.
            return AddNewShadeZone(index, name, ObjectType.ShadeZone);
        }
    }
}
