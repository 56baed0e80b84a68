/*
 * Rejects edits that would leave an area needing a zone number outside its allowed range:
 * non-shade zones 1 to 998, and shade zones exactly 999. Each instance comes from one of the two
 * Create factories, which bind it either to a domain-object property or to a command type, and
 * each binding has its own ValidateRule overload. The property overload checks a zone number
 * directly, or works out how many zones a load-type or fixture change adds in each area. The
 * command overload estimates how many zones each kind of add, move, paste, replace or delete would
 * create. Both overloads then test that estimate against the next free zone number or the current
 * count of non-shade zones, using GetMovedZoneCount and IsObjectMovementAddZoneInArea to decide
 * which moved items need a zone of their own.
 */
using Autofac;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// This class verifies whether numbers are <= Max value.
    /// </summary>
    internal class ZoneNumberRangeChecking : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// maxValue is both the one number a shade zone may take and the upper bound for everything
        /// else: non-shade zone numbers stop at maxValue - 1 = 998, and counts of non-shade zones
        /// in an area must stay below 999.
        /// </summary>
        private const UInt32 maxValue = 999;

        /// <summary>
        /// Constructor for ZoneNumberRangeChecking.
        /// </summary>
        /// <param name="domainObjectType">Type of the doman object.</param>
        /// <param name="propertyName">Property Name to which this business rule applies.</param>
        /// <param name="errorMessageStringKey">Error Message String Key to be sent in case this business rule fails.</param>
        private ZoneNumberRangeChecking(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            // Both constructors set the same error code, so a failure reports the same error
            // whether the rule is bound to a property or to a command.
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.ErrorZoneNumberExceedsRangeNumber;
        }

        /// <summary>
        /// Constructor for ZoneNumberRangeChecking.
        /// </summary>
        /// <param name="domainObjectType">Domain Type.</param>
        /// <param name="commandType">Command Type.</param>
        /// <param name="errorMessageStringKey">Error string key.</param>
        private ZoneNumberRangeChecking(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // The base constructor takes the command type first, so the arguments go in the
            // opposite order from this constructor's parameters.
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.ErrorZoneNumberExceedsRangeNumber;
        }

        /// <summary>
        /// Creates an instance of ZoneNumberRangeChecking class.
        /// </summary>
        /// <param name="domainObjectType">Type of the doman object.</param>
        /// <param name="propertyName">Property Name to which this business rule applies.</param>
        /// <param name="errorMessageStringKey">Error Message String Key to be sent in case this business rule fails.</param>
        /// <returns>An instance of ZoneNumberRangeChecking.</returns>
        public static ZoneNumberRangeChecking Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            // The constructors are private, so these factories are the only way to get an
            // instance; this one binds the rule to a named property of the domain type.
            return new ZoneNumberRangeChecking(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// Creates an instance of ZoneNumberRangeChecking.
        /// </summary>
        /// <param name="domainObjectType">Type of the doman object.</param>
        /// <param name="commandType">Type of the command to check.</param>
        /// <param name="errorMessageStringKey">Error Message String Key to be sent in case this business rule fails.</param>
        /// <returns>An instance of ZoneNumberRangeChecking.</returns>
        public static ZoneNumberRangeChecking Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            // This factory binds the rule to a command type and not to a property.
            return new ZoneNumberRangeChecking(domainObjectType, commandType, errorMessageStringKey);
        }

        /// <summary>
        /// This method validates the domain object.
        /// </summary>
        /// <remarks>
        /// This method must be overridden in the derived business rules.
        /// </remarks>
        /// <param name="target">Domain object referenced by the command.</param>
        /// <param name="propertyValue">Value of the property.</param>
        /// <returns>true if validation succeeds, false otherwise.</returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // isZoneRangeChecking stays true unless one of the load-type or assignment checks
            // below clears it, while the zone-number check returns at once instead.
            var isZoneRangeChecking = true;
            // Targets that are not Zones give null here, which skips the number check and leaves
            // only the property branches below.
            var znew_Zone = target as Zone;

            if (znew_Zone != null)
            {
                // Convert.ToUInt32 turns a null value into 0, which then fails both the shade
                // branch and the non-shade branch.
                var zoneNumber = Convert.ToUInt32(propertyValue);

                // Shade zones must be numbered exactly 999: for example, a shade zone numbered 5
                // fails and one numbered 999 passes.
                if (znew_Zone.ControlType.IsShadeControlType())
                {
                    if (zoneNumber != maxValue)
                    {
                        return false;
                    }
                }
                else if (zoneNumber < 1 || zoneNumber > (maxValue - 1))
                {
                    // Reached for non-shade numbers outside 1 to 998, such as 0 or 999, which
                    // keeps 999 for shade zones only.
                    return false;
                }
            }

            // PropertyName is the property the rule was created for, so this branch runs only for
            // a rule bound to LoadType, and only in design tool products.
            if (target is Fixture && PropertyName == "LoadType")
            {
                if (GulliverConfiguration.Instance.ProductType.IsDesignToolProduct())
                {
                    // The new value is cast directly, so it must already be a LoadType.
                    var loadType = (LoadType)propertyValue;

                    var fixture = (Fixture)target;

                    // if the current fixture load supports zoning i.e. Ballast, LED driver, etc and the new load is not normal switch load and new value is not None
                    if (!fixture.LoadType.DoesLoadTypeSupportZoning() && loadType.DoesLoadTypeSupportZoning())
                    {
                        // groping the fixture assignments by area
                        // due to graphical and assignment hierarchy of S2 and shared fixtures, multiple assignment can belong to same area.
                        var fixtureAssignmentGroupsInArea = fixture.GetAllFixtureAssignments().GroupBy(fa => (Area)fa.GetAncestorObject(ObjectType.Area)).ToList();

                        // In each area where the fixture is assigned, the existing non-shade zones
                        // plus one new zone per assignment in that area must stay below 999. For
                        // example, 990 zones and 9 assignments make 999 and fail, while 8
                        // assignments make 998 and pass.
                        foreach (var fixtureAssignmentGroupInArea in fixtureAssignmentGroupsInArea)
                        {
                            var existingZonesInArea = fixtureAssignmentGroupInArea.Key.GetZones().Count(targetZone => !targetZone.ControlType.IsShadeControlType());
                            var numberOfAssignmentsInArea = fixtureAssignmentGroupInArea.Count();
                            if (existingZonesInArea + numberOfAssignmentsInArea >= maxValue)
                            {
                                isZoneRangeChecking = false;
                                // One area over the limit is enough to reject the change, so the
                                // remaining areas are not checked.
                                break;
                            }
                        }
                    }
                }
            }
            else if (target is FixtureGroup && PropertyName == "LoadType")
            {
                // A group's load-type change calls this same method on each assigned fixture with
                // the same new value. PropertyName is still LoadType, so each call takes the
                // Fixture branch, and the first fixture that fails rejects the whole group.
                var fixtureGroup = (FixtureGroup)target;

                foreach (var fixture in fixtureGroup.ObservableAssignedFixtures)
                {
                    if (!ValidateRule(fixture, propertyValue))
                    {
                        return false;
                    }
                }
            }
            else if (target is FixtureAssignment && PropertyName == "AssignedFixture"
                && propertyValue is Fixture &&
                GulliverConfiguration.Instance.ProductType.IsDesignToolProduct())
            {
                // This branch covers reassigning one assignment from a fixture whose load does not
                // need zoning to one whose load does, which adds a single zone in the assignment's
                // area.
                var newtargetFixure = (Fixture) propertyValue;
                var fixtureAssignment = (FixtureAssignment) target;

                // if the current fixture load supports zoning i.e. Ballast, LED driver, etc ... 
                // and the new load is not a normal switch load and the new load type is not 'None'
                if (!fixtureAssignment.AssignedFixture.LoadType.DoesLoadTypeSupportZoning()
                    && newtargetFixure.LoadType.DoesLoadTypeSupportZoning())
                {
                    // Only one zone is tested, because a single assignment is changing.
                    isZoneRangeChecking = VerifyZoneNumberForParentArea((Area)fixtureAssignment.GetAncestorObject(ObjectType.Area));
                }
            }

            return isZoneRangeChecking;
        }

        /// <summary>
        /// This method validates the passed command.
        /// </summary>
        /// <remarks>
        /// This method is to be overridden in the derived business rule.
        /// </remarks>
        /// <param name="command">Command to validate.</param>
        /// <param name="target">Domain object that needs to be validated.</param>
        /// <returns>true if validation succeeds, false otherwise.</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // parentArea is set only by the branches that go on to verify an area; every other
            // branch leaves it null.
            Area parentArea = null;
            
            // Increase the zone count on adding new graphical fixture assignment.
            if (command is AddNewGraphicalFixtureAssignmentCommand)
            {
                parentArea = ((AddNewGraphicalFixtureAssignmentCommand) command).ParentArea as Area;

                // if the new fixture is added in the upper tab/panel, the zoning information aren't specified.
                var fixtureAssignmentCommand = command as AddNewGraphicalFixtureAssignmentCommand;

                // When the command already names a zone, the fixture joins that existing zone, so
                // nothing is checked and the method ends at the final true.
                if (fixtureAssignmentCommand.Zone == null)
                {
                    return VerifyZoneNumberForParentArea(parentArea);                    
                }
            }
            else if (command is AddNewGraphicalSmartLampCommand)
            {
                var addNewGraphicalSmartLampCommand = command as AddNewGraphicalSmartLampCommand;

                // Likewise, only a smart lamp placed without a chroma zone needs a new zone in its
                // parent area.
                if (addNewGraphicalSmartLampCommand.ChromaZone == null)
                {
                    return VerifyZoneNumberForParentArea(addNewGraphicalSmartLampCommand.ParentArea);
                }
            }
            else if (command is AddNewChildCommand)
            {
                parentArea = target as Area;
                var addNewChildCommand = command as AddNewChildCommand;
                // Only adding a Zone child to an Area is checked; other child types, or targets
                // that are not areas, pass.
                if (parentArea != null && addNewChildCommand.ChildObjectType == ObjectType.Zone)
                {
                    return VerifyZoneNumberForParentArea(parentArea);
                }
            }
            else if (command is AddNewGraphicalSwitchLegGroupCommand)
            {
                parentArea = ((AddNewGraphicalSwitchLegGroupCommand)command).ParentArea as Area;
                // The command parameters hold the fixture group at index 1 and the switch leg
                // group at index 2; the three-argument overload turns them into a zone count.
                var loadGroup = (FixtureGroup)((AddNewGraphicalSwitchLegGroupCommand)command).CommandParameters[1];
                var targetZone = (SwitchLegGroup)((AddNewGraphicalSwitchLegGroupCommand)command).CommandParameters[2];
                return VerifyZoneNumberForParentArea(parentArea, loadGroup, targetZone);
            }
            else if (command is MoveGraphicalShapeCommand)
            {
                // Increase the zone count on moving graphical objects into area which needs an new zone.
                parentArea = (Area)target;

                var shapeToMoveCommand = command as MoveGraphicalShapeCommand;
                // childCount collects how many new zones the moved object needs in parentArea;
                // when it stays 0, no check is made.
                var childCount = 0;
                var domainObjects = new List<ProjectDomainObjectBase>();

                // Object types that no case below covers leave childCount at 0, so moving them
                // always passes.
                var domainObject = (ProjectDomainObjectBase)shapeToMoveCommand.Child;
                switch (domainObject.ObjectType)
                {
                    case ObjectType.SwitchLeg:
                        domainObjects.Add(domainObject);
                        childCount = GetMovedZoneCount(parentArea, domainObjects);
                        break;
                    case ObjectType.SwitchLegGroup:
                        // A switch leg group is counted through its switch legs, so legs that
                        // share a zone are counted together by GetMovedZoneCount.
                        domainObjects.AddRange(((SwitchLegGroup)domainObject).GetAssociatedSwitchLegs());
                        childCount = GetMovedZoneCount(parentArea, domainObjects);
                        break;
                    case ObjectType.SmartLamp:
                        // A smart lamp is counted through its Emitter, because the emitter is what
                        // carries the zone.
                        var lamp = ((SmartLamp)domainObject).Emitter;
                        domainObjects.Add(lamp);
                        childCount = GetMovedZoneCount(parentArea, domainObjects);
                        break;
                    case ObjectType.Zone:
                    case ObjectType.ChromaZone:
                        // A zone drawn as a switch leg group is counted through that group's
                        // switch legs. Any other zone adds one only if
                        // IsObjectMovementAddZoneInArea says it will still exist in the target
                        // area.
                        if (shapeToMoveCommand.GraphicalObject is GraphicalSwitchLegGroup)
                        {
                            domainObjects.AddRange(((GraphicalSwitchLegGroup)shapeToMoveCommand.GraphicalObject).AssociatedDomainObject.GetAssociatedSwitchLegs());
                            childCount = GetMovedZoneCount(parentArea, domainObjects);
                        }
                        else
                        {
                            if (IsObjectMovementAddZoneInArea(parentArea, domainObject))
                            {
                                childCount++;
                            }
                        }
                        break;
                    case ObjectType.ControlStation:
                        // For a control station, the switch legs behind its receptacle devices are
                        // used, with duplicates removed so a leg shared by two receptacles counts
                        // once.
                        var receptacleControlStationDevices = ((ControlStation)domainObject).GetReceptacleControlStationDevices();
                        domainObjects.AddRange(receptacleControlStationDevices.Select(rcsd => rcsd.AssociatedSwitchLeg).Distinct());
                        childCount = GetMovedZoneCount(parentArea, domainObjects);
                        break;
                }
                
                if (childCount > 0)
                {
                    // For example, if the next zone number is 995, a childCount of 4 ends at 998
                    // and passes, while 5 ends at 999 and fails.
                    return VerifyZoneNumberForParentArea(parentArea, Convert.ToUInt32(childCount));
                }
            }
            else if (command is DeleteGraphicalObjectAndAssociatedDomainObject && target is GraphicalArea)
            {
                // Delete graphical area will delete the areas below. Need to check zone range in parent area.
                var associatedGraphicalArea = target as GraphicalArea;
                var area = associatedGraphicalArea.AssociatedDomainObject;
                var sheet = associatedGraphicalArea.BelridorParent as GraphicalSheet;

                if (sheet.IsWareHouseAreaExist)
                {
                    // The deleted area's non-shade zones are added to the warehouse area's
                    // non-shade zones, and the sum must stay below 999. For example, 500 + 498 =
                    // 998 passes, while 500 + 499 fails.
                    var zoneCount =
                        area.GetZones().Count(zone => !zone.ControlType.IsShadeControlType()) +
                        sheet.GetWarehouseArea().GetZones().Count(zone => !zone.ControlType.IsShadeControlType());
                    
                    return zoneCount < maxValue;
                }
                
                // A sheet without a warehouse area has nothing to check.
                return true;
                
            }
            else if (command is DeleteAreaGraphicalObjectCommand && target is GraphicalArea)
            {
                // When the warehouse area exists and the count fits, this branch does not return
                // and ends at the final true.
                var sheet = ((target as GraphicalArea).DefaultParentFloor as GraphicalSheet);
                if (sheet.IsWareHouseAreaExist)
                {
                    var graphicalObjects = ((DeleteAreaGraphicalObjectCommand)command).ChildObjects;
                    if (graphicalObjects.Count() > 0)
                    {
                        int currentWareHouseZones = sheet.GetWarehouseArea().GetZones().Count(zone => !zone.ControlType.IsShadeControlType());

                        var graphicalControlStations = graphicalObjects.OfType<GraphicalControlStation>();
                        // Fixture assignments are counted through their parent object, and switch
                        // leg groups, receptacle switch legs and smart lamp emitters are added the
                        // same way as in CanAddObjectsInArea.
                        var movingOblaniaObjects = graphicalObjects.OfType<GraphicalFixtureAssignment>().Select(gSWL => gSWL.AssociatedDomainObject.BelridorParent as ProjectDomainObjectBase).ToList();
                        movingOblaniaObjects.AddRange(graphicalObjects.OfType<GraphicalSwitchLegGroup>().SelectMany(gSWLG => gSWLG.AssociatedDomainObject.GetAssociatedSwitchLegs()));
                        movingOblaniaObjects.AddRange(graphicalControlStations.SelectMany(gcs => gcs.AssociatedDomainObject.GetReceptacleControlStationDevices().Select(rcsd => rcsd.AssociatedSwitchLeg)));
                        movingOblaniaObjects.AddRange(graphicalObjects.OfType<GraphicalSmartLamp>().Select(gsl => gsl.AssociatedDomainObject.Emitter));

                        // When auto assignment is supported, the switch legs locally assigned to
                        // the station's devices count as well.
                        if (GulliverConfiguration.Instance.ProductType.IsAutoAssignmentSupported())
                        {
                            movingOblaniaObjects.AddRange(graphicalControlStations.SelectMany(gcs => gcs.AssociatedDomainObject.GetControlStationDevices().SelectMany(csd => csd.GetLocallyAssignedSwitchLegs())));
                        }

                        // Count required zones needed in WarehouseArea for moving .
                        var newCount = GetMovedZoneCount(sheet.GetWarehouseArea(), movingOblaniaObjects.Distinct());

                        // This is the same test as in CanAddObjectsInArea, but made against the
                        // warehouse area. Distinct above keeps an object reached from two shapes
                        // from being counted twice.
                        if (currentWareHouseZones + newCount >= maxValue)
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    return true;
                }
            }
            else if (command is MoveGraphicalShapesCommand)
            {
                var moveCommandParameter = ((MoveGraphicalShapesCommand)command).MoveGraphicalShapesCommandParameter;

                // Each affected area is checked on its own, and the first one that cannot take its
                // incoming objects rejects the whole move.
                foreach (var objectParameter in moveCommandParameter.GetAllAffectedAreas())
                {
                    var area = objectParameter.GraphicalDomainObject as Area;
                    // An affected area may be given either as an Area or as a GraphicalArea, and a
                    // GraphicalArea is replaced by its domain area.
                    area = area ?? ((GraphicalArea)objectParameter.GraphicalDomainObject).AssociatedDomainObject;

                    var graphicalObjectsToMove = moveCommandParameter.GetChildObjectsToMoveIn<GraphicalDomainObjectBase>(area);
                    if (graphicalObjectsToMove.Count() > 0)
                    {
                        if (!CanAddObjectsInArea(area, graphicalObjectsToMove))
                        {
                            return false;
                        }
                    }
                }
            }
            else if (command is PasteAreaCommand) // advanced copy while including area.
            {
                var pasteCommand = (PasteAreaCommand)command; // Check the sum of zone in all tabs and panels of the destination sheet

                // Only the first pasted object is looked at; if it is not a GraphicalArea, nothing
                // is checked and the command passes.
                var graphicalAreaToPaste = pasteCommand.PasteParameter.ObjectsToPaste.Select(pasteParameter => pasteParameter.GraphicalObjectToPaste).FirstOrDefault() as GraphicalArea;

                if (graphicalAreaToPaste != null)
                {
                    var movingGraphicalObjects = pasteCommand.ObjectsToMoveInArea;
                    if (movingGraphicalObjects.Count() > 0)
                    {
                        return CanAddObjectsInArea((Area)graphicalAreaToPaste.GetAssociatedDomainObject(), movingGraphicalObjects);
                    }
                }
            }
            else if (command is UpdateAssignedFixtureCommand)
            {
                var updateFixtureCommand = (UpdateAssignedFixtureCommand)command;
                // For this command the target is the zone whose fixtures are being replaced, and
                // its parent is taken as the area that would get any new zone.
                var oldZone = (Zone)target;

                if (updateFixtureCommand.GraphicalObjectsToUpdate.Any())
                {
                    var newFixtureObject = updateFixtureCommand.NewFixtureObject;
                    // A new zone is verified only when the replacement needs one and at least one
                    // of these holds: no destination zone is given, the new object is a group that
                    // is not NonSimultaneous, or it is a fixture that allows multiple fixtures.
                    if (oldZone.ShouldCreateNewZoneWhileReplaceFixture(updateFixtureCommand.GraphicalObjectsToUpdate, updateFixtureCommand.NewFixtureObject) &&
                        (updateFixtureCommand.NewZoneForSwitchLegsToUpdate == null ||
                        (newFixtureObject is FixtureGroup && (((FixtureGroup)newFixtureObject).FixtureGroupType != FixtureGroupType.NonSimultaneous))
                        || (newFixtureObject is Fixture &&((Fixture)newFixtureObject).CanAllowMultipleFixtures)))
                    {
                        return VerifyZoneNumberForParentArea((Area)oldZone.BelridorParent);
                    }
                }
                else
                {
                    // On the assignment path, a destination zone that can take the new loads means
                    // no zone is created. That is why this test comes before the new-zone test.
                    if (updateFixtureCommand.NewZoneForSwitchLegsToUpdate != null &&
                        oldZone.CanAddLoadsToExistingZone(updateFixtureCommand.FixtureAssignmentsToUpdate, updateFixtureCommand.NewFixtureObject))
                    {
                        return true;
                    }
                    if (oldZone.ShouldCreateNewZoneWhileReplaceFixture(updateFixtureCommand.FixtureAssignmentsToUpdate, updateFixtureCommand.NewFixtureObject))
                    {
                        return VerifyZoneNumberForParentArea((Area)oldZone.BelridorParent);
                    }
                }
            }
            else if (command is UpdateMultiZoneFixtureAssignmentCommand)
            {
                // Increase the zone count on editing quantity of selected fixtures/groups where it affects new zone.
                var updateFixtureCommand = command as UpdateMultiZoneFixtureAssignmentCommand;
                var parent = (Area)target;

                // The command itself reports how many zones the quantity edit would create, and
                // that number is checked in one call.
                uint newZonesWillBeCreated = updateFixtureCommand.GetNumberOfZonesWillBeCreated();

                return VerifyZoneNumberForParentArea(parent, newZonesWillBeCreated);
            }
            else if (command is MoveZonablesToZoneCommand)
            {
                // Increase the zone count on moving switchlegs into area which needs an new zone.
                var moveSwitchlegsToZoneCommand = command as MoveZonablesToZoneCommand;
                var parent = (Area)target;
                var sameZone = false;

                // sameZone becomes true when some moved zonable's current zone has all of its
                // zonables in the moved list, which means the whole zone moves along and no new
                // zone is needed.
                foreach (var zonable in moveSwitchlegsToZoneCommand.ListOfZonables)
                {
                    if (zonable.AssociatedZone != null == true)
                    {
                        if (zonable.AssociatedZone.GetAssignedZonables().All(sl => moveSwitchlegsToZoneCommand.ListOfZonables.Contains(sl)))
                        {
                            sameZone = true;
                            break;
                        }
                    }
                }

                // A new zone is verified only when the command names no destination zone and no
                // whole zone is moving.
                if (moveSwitchlegsToZoneCommand.Zone == null && sameZone == false)
                {
                    return VerifyZoneNumberForParentArea(parent);
                }
            }
            else if (command is MoveSwitchlegGroupCommand)
            {
                // Increase the zone count on moving switchlegs into area which needs an new zone.
                var moveSwitchlegsToZoneCommand = command as MoveSwitchlegGroupCommand;
                var parent = (Area)target;
                uint countsOfNeedingNewZone = 0;

                // Each distinct AssociatedZone among the moving legs needs one new zone. For
                // example, 5 legs spread over 2 zones count 2, and legs with no zone share a
                // single group.
                foreach (var zonableLists in moveSwitchlegsToZoneCommand.MovingSwitchLegs.GroupBy(swlc => swlc.AssociatedZone))
                {
                    countsOfNeedingNewZone++;
                }

                // An empty list of moving legs gives 0, and no check is made.
                if (countsOfNeedingNewZone > 0)
                {
                    return VerifyZoneNumberForParentArea(parent, countsOfNeedingNewZone);
                }
            }
            else if (command is AddNewGraphicalControlStationCommand)
            {
                var addControlStationComomand = (AddNewGraphicalControlStationCommand)command;

                // Adding a control station is always checked for one more zone in its parent,
                // which is cast to Area.
                return VerifyZoneNumberForParentArea((Area)addControlStationComomand.ParentObject);
            }
            
            // Commands not handled above, and branches that reach no verdict, pass.
            return true;
        }

        /// <summary>
        /// Counts the area's non-shade zones plus the zones the incoming shapes would need, and
        /// requires the total to stay below 999. For example, 995 existing zones plus 3 new ones
        /// make 998 and pass, while 4 new ones fail.
        /// </summary>
        private bool CanAddObjectsInArea(Area area, IEnumerable<GraphicalObjectBase> allGraphicalObjectsToMove)
        {
            // Count required zones needed in parentArea if moving graphicalObject added in area.
            var areaZonesCount = area.GetZones().Count(zone => !zone.ControlType.IsShadeControlType());

            // Each fixture assignment shape is represented by the parent of its domain object. The
            // lines that follow add the zonables behind switch leg groups, control station
            // receptacles and smart lamps.
            var movingOblaniaObjects = allGraphicalObjectsToMove.OfType<GraphicalFixtureAssignment>().Select(gSWL => gSWL.AssociatedDomainObject.BelridorParent as ProjectDomainObjectBase).ToList();
            movingOblaniaObjects.AddRange(allGraphicalObjectsToMove.OfType<GraphicalSwitchLegGroup>().SelectMany(gSWLG => gSWLG.AssociatedDomainObject.GetAssociatedSwitchLegs()));
            movingOblaniaObjects.AddRange(allGraphicalObjectsToMove.OfType<GraphicalControlStation>().SelectMany(gcs => gcs.AssociatedDomainObject.GetReceptacleControlStationDevices().Select(rcsd => rcsd.AssociatedSwitchLeg)));
            movingOblaniaObjects.AddRange(allGraphicalObjectsToMove.OfType<GraphicalSmartLamp>().Select(gsl => gsl.AssociatedDomainObject.Emitter));
            var newCount = GetMovedZoneCount(area, movingOblaniaObjects.Distinct());

            if (areaZonesCount + newCount >= maxValue)
            {
                return false;
            }

            return true;
        }

        private bool VerifyZoneNumberForParentArea(Area parentArea, uint zonesToAdd = 1)
        {
            try
            {
                // The last zone added would get GetNextZoneNumber() + zonesToAdd - 1, which must
                // lie between 1 and 998. For example, a next number of 996 with 3 zones uses 996,
                // 997 and 998 and passes.
                var newZoneNumber = parentArea.GetNextZoneNumber() + (zonesToAdd - 1);
                if (newZoneNumber < 1 || newZoneNumber > (maxValue - 1))
                {
                    return false;
                }
            }
            catch (BelridorException)
            {
                // A BelridorException from GetNextZoneNumber counts as a failed check and is not
                // passed on.
                return false;
            }

            return true;
        }

        private bool VerifyZoneNumberForParentArea(Area parentArea, FixtureGroup fixtureGroup, SwitchLegGroup switchLegGroup)
        {
            // One zone is needed for each distinct load type among the group's fixtures.
            var fixtureCountForEachLoadTypeInGrp = fixtureGroup.GetAssignedFixtures().GroupBy(fixture => fixture.LoadType).Count();

            // Without a target switch leg group, all of those zones are new. With one, its legs
            // that are not limited to a single fixture are subtracted: for example, 3 load types
            // and 1 such leg give 2.
            var zonesToAdd = switchLegGroup == null ? 
                Convert.ToUInt32(fixtureCountForEachLoadTypeInGrp) :
                Convert.ToUInt32(Math.Max(0, fixtureCountForEachLoadTypeInGrp - switchLegGroup.GetAssociatedSwitchLegs().Count(swl => !swl.CanAllowSingleFixtureOnly)));
            return zonesToAdd == 0 || VerifyZoneNumberForParentArea(parentArea, zonesToAdd);
        }
        
        private static bool IsObjectMovementAddZoneInArea(Area parentArea,  ProjectDomainObjectBase objectToMove)
        {
            var IsNewZone = false;
            // Switch legs, switch leg groups and emitters need a new zone when the area has no
            // zone with the same fixture. A zone counts when WillZoneRemainAfterAutoZone says it
            // stays in the area, and any other type never counts.
            switch (objectToMove.ObjectType)
            {
                case ObjectType.SwitchLeg:
                case ObjectType.SwitchLegGroup:
                    IsNewZone = parentArea.GetZoneWithSameFixture(objectToMove) == null;
                    break;
                case ObjectType.Emitter:
                    if (parentArea.GetZoneWithSameFixture(objectToMove) == null)
                    {
                        IsNewZone = true;
                    }
                    break;
                case ObjectType.Zone:
                case ObjectType.ChromaZone:
                    var zone = (Zone)objectToMove;
                    if (zone.WillZoneRemainAfterAutoZone(parentArea))
                    {
                        IsNewZone = true;
                    }
                    break;
            }
            return IsNewZone;
        }

        private static int GetMovedZoneCount( Area area, IEnumerable<ProjectDomainObjectBase> zonablesToMove)
        {
            var checkedAssociatedZones = new List<Zone>();
            var zoneCount = 0;
            // For each zonable, its current zone is found. If every zonable of that zone is in the
            // moved set, the zone moves as a whole: it is tested once and recorded so its other
            // members are skipped. Otherwise the zonable is tested on its own. For example, zone Z
            // with legs A and B both moved is tested once, while moving only A tests A alone.
            foreach (var zonable in zonablesToMove)
            {
                Zone zone = null;
                switch (zonable.ObjectType)
                {
                    case ObjectType.SwitchLeg:
                        zone = ((SwitchLeg)zonable).AssociatedZone;
                        break;
                    case ObjectType.SwitchLegGroup:
                        // A switch leg group takes its zone from its first switch leg.
                        zone = ((SwitchLegGroup)zonable).GetAssociatedSwitchLegs().First().AssociatedZone;
                        break;
                    case ObjectType.Emitter:
                        zone = ((Emitter)zonable).AssociatedZone;
                        break;
                }
                // Zonables with no zone, or of a type not handled above, add nothing.
                if (zone != null && !checkedAssociatedZones.Contains(zone))
                {
                    // zonablesToMove is walked again for every zone checked here, so callers pass
                    // the full moved set and not a partial list.
                    if (zone.GetAssignedZonables().OfType<ProjectDomainObjectBase>().All(s => zonablesToMove.Contains(s)))
                    {
                        if (IsObjectMovementAddZoneInArea(area, zone))
                        {
                            zoneCount++;
                        }
                        checkedAssociatedZones.Add(zone);
                    }
                    else
                    {
                        if (IsObjectMovementAddZoneInArea(area, zonable))
                        {
                            zoneCount++;
                        }
                    }
                }
            }
            // The count is the number of new zones the moved items need in the area, not the
            // number of items moved.
            return zoneCount;

        }
    }
}
