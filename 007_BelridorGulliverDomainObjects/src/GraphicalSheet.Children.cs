/*
 * Builds and queries the contents of one drawing sheet: annotation shapes (lines, notes,
 * perimeters, clouds), graphical symbols tied to domain objects, floor-plan images and the
 * backgrounds the sheet can offer. The public Add/Insert methods run a command object, cast the
 * sheet that Execute returns, and then read the new item from the matching child collection,
 * either its last entry or the requested index. The internal methods place the item in the right
 * child collection. For fixtures, shades and switch-leg groups they also create or reuse the
 * area's switch legs, zones, emitters and fixture assignments. All methods share the sheet's child
 * collections and its DrawingData, which the first floor-plan image fills.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Graphical sheet class consisting read-only and reading and writing properties, GraphicalDomainObjectInternal list, field and behaviour methods
    /// </summary>
    public partial class GraphicalSheet : GraphicalDomainObject<Area, IImageData>, IObjectActivationState
    {
        #region Internal Methods

        /// <summary>
        /// Puts a new annotation shape at a given position in the child collection for its type;
        /// the same four types are accepted by both other overloads of this name.
        /// </summary>
        internal ProjectDomainObjectBase AddNewGraphicalObjectInternal(ObjectType objectType, int index, IShapeData shapeData, AnnotationTemplate annotationTemplate)
        {
            // Each annotation type has its own child collection, so the switch only chooses which
            // collection receives the new item; shape data and template are passed on unchanged.
            switch (objectType)
            {
                case ObjectType.GraphicalLine:
                    return ChildGraphicalLines.InsertNew(index, shapeData, annotationTemplate);
                case ObjectType.GraphicalNote:
                    return ChildGraphicalNotes.InsertNew(index, shapeData, annotationTemplate);
                case ObjectType.GraphicalPerimeter:
                    return ChildGraphicalPerimeters.InsertNew(index, shapeData, annotationTemplate);
                case ObjectType.GraphicalCloud:
                    return ChildGraphicalClouds.InsertNew(index, shapeData, annotationTemplate);
                // Any other object type is refused. The localized message carries both the
                // requested type and this sheet's own ObjectType.
                default:
                    throw new System.NotSupportedException(stringManager.GetExceptionString(I18NStringKey.InvalidGraphicalObjectType_TypeCommandMessage, objectType.ToString(), ObjectType.ToString()));
            }
        }

        /// <summary>
        /// Same dispatch as the index overload, but appends under the given name instead of
        /// inserting at a position.
        /// </summary>
        internal ProjectDomainObjectBase AddNewGraphicalObjectInternal(ObjectType objectType, string name, IShapeData shapeData, AnnotationTemplate annotationTemplate)
        {
            switch (objectType)
            {
                case ObjectType.GraphicalLine:
                    return ChildGraphicalLines.AddNew(name, shapeData, annotationTemplate);
                case ObjectType.GraphicalNote:
                    return ChildGraphicalNotes.AddNew(name, shapeData, annotationTemplate);
                case ObjectType.GraphicalPerimeter:
                    return ChildGraphicalPerimeters.AddNew(name, shapeData, annotationTemplate);
                case ObjectType.GraphicalCloud:
                    return ChildGraphicalClouds.AddNew(name, shapeData, annotationTemplate);
                default:
                    throw new System.NotSupportedException(stringManager.GetExceptionString(I18NStringKey.InvalidGraphicalObjectType_TypeCommandMessage, objectType.ToString(), ObjectType.ToString()));
            }
        }

        /// <summary>
        /// Combines both overloads above: inserts at the index and uses the supplied name.
        /// </summary>
        internal ProjectDomainObjectBase AddNewGraphicalObjectInternal(ObjectType objectType, int index, string name, IShapeData shapeData, AnnotationTemplate annotationTemplate)
        {
            switch (objectType)
            {
                case ObjectType.GraphicalLine:
                    return ChildGraphicalLines.InsertNew(index, name, shapeData, annotationTemplate);
                case ObjectType.GraphicalNote:
                    return ChildGraphicalNotes.InsertNew(index, name, shapeData, annotationTemplate);
                case ObjectType.GraphicalPerimeter:
                    return ChildGraphicalPerimeters.InsertNew(index, name, shapeData, annotationTemplate);
                case ObjectType.GraphicalCloud:
                    return ChildGraphicalClouds.InsertNew(index, name, shapeData, annotationTemplate);
                default:
                    throw new System.NotSupportedException(stringManager.GetExceptionString(I18NStringKey.InvalidGraphicalObjectType_TypeCommandMessage, objectType.ToString(), ObjectType.ToString()));
            }
        }

        /// <summary>
        /// Adds a symbol of the given item type to the general graphical-object collection and
        /// links it to an existing domain object. The overloads below differ only in whether a
        /// name, an associated object or shape data are supplied.
        /// </summary>
        internal GraphicalDomainObjectBase AddNewChildInternal(GraphicalItemType graphicalItemType, ProjectDomainObjectBase associatedDomainObject, IShapeData shapeData)
        {
            return ChildGraphicalObjects.AddNew(graphicalItemType, associatedDomainObject, shapeData);
        }

        internal GraphicalDomainObjectBase AddNewChildInternal(GraphicalItemType graphicalItemType, ProjectDomainObjectBase associatedDomainObject)
        {
            return ChildGraphicalObjects.AddNew(graphicalItemType, associatedDomainObject);
        }

        internal GraphicalDomainObjectBase AddNewChildInternal(GraphicalItemType graphicalItemType, string childName, ProjectDomainObjectBase associatedDomainObject, IShapeData shapeData)
        {
            return ChildGraphicalObjects.AddNew(graphicalItemType, childName, associatedDomainObject, shapeData);
        }

        internal GraphicalDomainObjectBase AddNewChildInternal(GraphicalItemType graphicalItemType, string childName, ProjectDomainObjectBase associatedDomainObject)
        {
            return ChildGraphicalObjects.AddNew(graphicalItemType, childName, associatedDomainObject);
        }

        internal GraphicalDomainObjectBase AddNewChildInternal(GraphicalItemType graphicalItemType, IShapeData shapeData)
        {
            return ChildGraphicalObjects.AddNew(graphicalItemType, shapeData);
        }

        internal GraphicalDomainObjectBase AddNewChildInternal(GraphicalItemType graphicalItemType, string childName, IShapeData shapeData)
        {
            return ChildGraphicalObjects.AddNew(graphicalItemType, childName, shapeData);
        }

        /// <summary>
        /// Places an HVAC symbol: a new phantom HVAC zone is created in the area, a switch leg of
        /// the given load type is assigned to it, and the symbol is bound to the leg's first
        /// fixture assignment.
        /// </summary>
        internal GraphicalDomainObjectBase AddNewGraphicalHVACFixtureAssignmentInternal(Area parentArea, Infrastructure.DomainObjectFramework.LoadType loadType, IShapeData shapeData)
        {
            // Calls are nested, so the zone exists before the switch leg is assigned to it. The
            // symbol takes its name from the fixture the leg's first assignment already holds.
            FixtureAssignment fixtureAssignment = parentArea.AddNewSwitchLegAndAssign(parentArea.AddNewPhantomHVACZone(), loadType, false).ObservableFixtureAssignments.First();
            return ChildGraphicalObjects.AddNew(GraphicalItemType.FixtureAssignment, fixtureAssignment.AssignedFixture.Name, fixtureAssignment, shapeData);
        }

        /// <summary>
        /// Places a fixture symbol and links it to a fixture assignment. The assignment comes from
        /// one of three paths: a new emitter, a new switch leg, or the switch leg that owns
        /// graphicalFixtureAssignment, which is reused.
        /// </summary>
        internal GraphicalDomainObjectBase AddNewGraphicalFixtureAssignmentInternal(Area parentArea, Fixture fixture, Zone zone, IShapeData shapeData, GraphicalFixtureAssignment graphicalFixtureAssignment)
        {
            GraphicalDomainObjectBase newGraphicalFixtureAssignment;
            // Load types that support emitters always take this path, even when an existing
            // graphical assignment is passed; the zone must then be null or a ChromaZone, or the
            // cast throws.
            if (fixture.LoadType.SupportsEmitter())
            {
                Emitter emitter = parentArea.AddNewEmitter(null, (ChromaZone)zone, false);
                FixtureAssignment assignment = emitter.GetFixtureAssignments().First();
                // The symbol is bound to the emitter's first assignment before the fixture is set.
                // The fixture is then written to every assignment of the emitter through
                // SetProperty.
                newGraphicalFixtureAssignment = ChildGraphicalObjects.AddNew(GraphicalItemType.FixtureAssignment, fixture.Name, assignment, shapeData);
                emitter.ObservableFixtureAssignments.ToList().ForEach(fa => fa.SetProperty(nameof(FixtureAssignment.AssignedFixture), fixture));
            }
            else if (graphicalFixtureAssignment == null)
            {
                SwitchLeg leg = null;
                if (fixture.LoadType.DoesLoadTypeSupportZoning())
                {
                    // A caller may pass no zone for a zoning load type; a new zone in the area
                    // then holds the leg.
                    if (zone == null)
                        zone = parentArea.AddNewZone();
                    leg = parentArea.AddNewSwitchLegAndAssign(zone, fixture.LoadType, false);
                }
                else
                {
                    // Load types without zoning get a switch leg that is not assigned to any zone.
                    leg = parentArea.AddNewSwitchLeg(fixture.LoadType, false);
                }
                FixtureAssignment assignment = leg.GetFixtureAssignments().First();
                newGraphicalFixtureAssignment = ChildGraphicalObjects.AddNew(GraphicalItemType.FixtureAssignment, fixture.Name, assignment, shapeData);
                // As in the emitter path, every assignment on the new leg receives the fixture
                // after the symbol is bound to the first one.
                leg.ObservableFixtureAssignments.ToList().ForEach(fa => fa.SetProperty(nameof(FixtureAssignment.AssignedFixture), fixture));
            }
            else
            {
                // Joins the switch leg that owns the existing symbol's domain object, so the new
                // fixture is controlled together with it.
                SwitchLeg leg = (SwitchLeg)graphicalFixtureAssignment.AssociatedDomainObject.GetAncestorObject(ObjectType.SwitchLeg);
                // Looks on that leg for an assignment that already holds the same fixture; a match
                // is shared, not duplicated.
                FixtureAssignment assignment = leg.ObservableFixtureAssignments.FirstOrDefault(fa => fa.AssignedFixture.Equals(fixture));
                if (assignment != null)
                {
                    // The count is read before the new symbol is added; for example an assignment
                    // with 2 fixtures is set to 3 once the second symbol is linked to it.
                    uint numberOfFixtures = assignment.NumberOfFixtures + 1;
                    newGraphicalFixtureAssignment = ChildGraphicalObjects.AddNew(GraphicalItemType.FixtureAssignment, fixture.Name, assignment, shapeData);
                    ((GraphicalFixtureAssignment)newGraphicalFixtureAssignment).IsSetAsEmergency = graphicalFixtureAssignment.IsSetAsEmergency;
                    assignment.SetProperty(nameof(FixtureAssignment.NumberOfFixtures), numberOfFixtures);
                }
                else
                {
                    // No assignment on the leg holds this fixture, so the symbol is created
                    // unlinked and the leg then builds a new assignment from it. The fixture is
                    // set on that assignment last.
                    newGraphicalFixtureAssignment = ChildGraphicalObjects.AddNew(GraphicalItemType.FixtureAssignment, fixture.Name, shapeData);
                    FixtureAssignment newAssignment = leg.AddNewFixtureAssignmentInternal(newGraphicalFixtureAssignment);
                    ((GraphicalFixtureAssignment)newGraphicalFixtureAssignment).IsSetAsEmergency = graphicalFixtureAssignment.IsSetAsEmergency;
                    newAssignment.SetProperty(nameof(FixtureAssignment.AssignedFixture), fixture);
                }
            }
            return newGraphicalFixtureAssignment;
        }

        /// <summary>
        /// The graphical switch-leg-group item is created first, named after the fixture group, and
        /// then passed to the area. The area builds the group child around it and can append it to
        /// an existing group.
        /// </summary>
        internal GraphicalDomainObjectBase AddNewGraphicalSwitchLegGroupChildInternal(Area parentArea, FixtureGroup fixtureGroup, IShapeData shapeData, SwitchLegGroup switchLegGroupToAppend)
        {
            GraphicalDomainObjectBase newGraphicalSwitchLegGroupChild = ChildGraphicalObjects.AddNew(GraphicalItemType.SwitchLegGroup, fixtureGroup.Name, shapeData);
            parentArea.AddNewSwitchLegGroupChild(fixtureGroup, switchLegGroupToAppend, newGraphicalSwitchLegGroupChild);
            return newGraphicalSwitchLegGroupChild;
        }

        /// <summary>
        /// Creates a shade symbol and its shade in the parameters' area. A user-defined shade
        /// fixture takes precedence over a plain shade type.
        /// </summary>
        internal GraphicalShadeSwitchLeg AddNewGraphicalShadeSwitchLegInternal(ShadeParameters addNewGraphicalShadeParameters)
        {
            GraphicalDomainObjectBase graphicalShadeSwitchLeg = null;
            // User-defined shade fixture: type, fabric and communication type all come from the
            // fixture itself, not from the parameters.
            if (addNewGraphicalShadeParameters.ShadeFixture != null && addNewGraphicalShadeParameters.ShadeFixture.IsUserDefined == true)
            {
                ShadeFixture selectedShadeFixture = addNewGraphicalShadeParameters.ShadeFixture;
                graphicalShadeSwitchLeg = ChildGraphicalObjects.AddNew(GraphicalItemType.ShadeSwitchLeg, addNewGraphicalShadeParameters.ShapeData);
                var shadeSwitchLeg = addNewGraphicalShadeParameters.ParentArea.AddNewShade(selectedShadeFixture.ShadeType, selectedShadeFixture.Fabric, selectedShadeFixture.ShadeCommunicationType, graphicalShadeSwitchLeg);

                ((ShadeZone)shadeSwitchLeg.AssociatedZone).ShadeGroupAssignedTo.SetProperty(nameof(FixtureAssignment.AssignedFixture), selectedShadeFixture);
                // Window widths are optional and are only written when supplied.
                if (addNewGraphicalShadeParameters.WindowWidths != null)
                {
                    shadeSwitchLeg.SetProperty("WindowWidths", addNewGraphicalShadeParameters.WindowWidths);
                }
            }
            else if (addNewGraphicalShadeParameters.ShadeType != ShadeType.Undefined)
            {
                graphicalShadeSwitchLeg = ChildGraphicalObjects.AddNew(GraphicalItemType.ShadeSwitchLeg, addNewGraphicalShadeParameters.ShapeData);
                ShadeSwitchLeg shade = addNewGraphicalShadeParameters.ParentArea.AddNewShade(addNewGraphicalShadeParameters.ShadeType, addNewGraphicalShadeParameters.Fabric, graphicalShadeSwitchLeg);
                shade.Fabric = addNewGraphicalShadeParameters.Fabric;//This is done to Update the Fabric property of the ShadeZone's ShadeGroupAssignedTo Property.
            }

            // When neither branch applies, no symbol is created and null is returned. The as-cast
            // also yields null if the item created is not a GraphicalShadeSwitchLeg.
            return graphicalShadeSwitchLeg as GraphicalShadeSwitchLeg;
        }

        /// <summary>
        /// Adds a floor-plan image at the given pixel density. The overloads below add a source
        /// path, and then a page number within that source.
        /// </summary>
        internal FloorPlanImage AddNewFloorPlanImageInternal(double pixelPerInch)
        {
            FloorPlanImage floorPlanImage = ChildFloorPlanImages.AddNew(pixelPerInch);
            SetDrawingDataIfNull(floorPlanImage);
            return floorPlanImage;
        }

        internal FloorPlanImage AddNewFloorPlanImageInternal(string path, double pixelPerInch)
        {
            FloorPlanImage floorPlanImage = ChildFloorPlanImages.AddNew(path, pixelPerInch);
            SetDrawingDataIfNull(floorPlanImage);
            return floorPlanImage;
        }

        internal FloorPlanImage AddNewFloorPlanImageInternal(string path, int pageNumber, double pixelPerInch)
        {
            FloorPlanImage floorPlanImage = ChildFloorPlanImages.AddNew(path, pageNumber, pixelPerInch);
            SetDrawingDataIfNull(floorPlanImage);
            return floorPlanImage;
        }

        /// <summary>
        /// Only the first floor-plan image added becomes the sheet's DrawingData. Later images are
        /// stored in the collection but never replace it.
        /// </summary>
        private void SetDrawingDataIfNull(IImageData floorPlanImage)
        {
            if (DrawingData == null)
            {
                DrawingData = floorPlanImage;
            }
        }

        /// <summary>
        /// Takes over a child moved from elsewhere. Only items of object type GraphicalDomainObject
        /// are accepted; any other child is ignored without error.
        /// </summary>
        internal override void MoveChildInternal(DomainObjectBase child)
        {
            if (child.ObjectType == ObjectType.GraphicalItem)
            {
                GraphicalDomainObjectBase graphicalObject = (GraphicalDomainObjectBase)child;
                // The item is added to this sheet before its associated graphical objects are
                // moved, so they follow it to its new owner.
                ChildGraphicalObjects.Add(graphicalObject);
                graphicalObject.MoveAssociatedGraphicalObjects();
            }
        }

        #endregion Internal Methods

        #region Public Methods

        /// <summary>
        /// True when at least one perimeter uses a template marked as default. Perimeters without a
        /// template are skipped, and a template is assumed to be a PerimeterAnnotationTemplate.
        /// </summary>
        public bool isPerimeterBackgroundAvailable()
        {
            return ObservableGraphicalPerimeters.Any(perimeter => perimeter.AssociatedTemplate != null && ((PerimeterAnnotationTemplate)perimeter.AssociatedTemplate).IsDefault);
        }

        /// <summary>
        /// The floor-plan background is offered only while the sheet holds at least one
        /// GraphicalArea among its general graphical objects.
        /// </summary>
        public bool isFloorPlanBackgroundAvailable()
        {
            return ObservableGraphicalObjects.Any(gO => gO is GraphicalArea);
        }

        /// <summary>
        /// The plain sheet background is always offered, and always first. For example, a sheet
        /// with a GraphicalArea but no default-template perimeter yields Sheet, FloorPlan.
        /// </summary>
        public IEnumerable<BackgroundType> GetAvailableBackgrounds()
        {
            List<BackgroundType> availableBackgrounds = new List<BackgroundType> { BackgroundType.Sheet };
            if (isFloorPlanBackgroundAvailable())
            {
                availableBackgrounds.Add(BackgroundType.Floorplan);
            }
            if (isPerimeterBackgroundAvailable())
            {
                availableBackgrounds.Add(BackgroundType.Perimeter);
            }
            return availableBackgrounds;
        }

        /// <summary>
        /// Recounts this sheet's areas that have no graphical object. By default the recount also
        /// runs for parent and child sheets; pass false to limit it to this sheet.
        /// </summary>
        public void UpdateAreaWithoutGraphicalObjectCount(bool updateHeirarchy = true)
        {
            UpdateAreaWithoutGraphicalObjectCountInternal();
            if (updateHeirarchy)
            {
                UpdateAreaWithoutGraphicalObjectCountForParentSheets();
                UpdateAreaWithoutGraphicalObjectCountForChildSheets();
            }
        }
        /// <summary>
        /// These getters return read-only views of the child collections, so callers cannot add or
        /// remove items through them.
        /// </summary>
        public ReadOnlyCollection<GraphicalDomainObjectBase> GetGraphicalDomainObjects()
        {
            return ChildGraphicalObjects.GetContents();
        }

        public ReadOnlyCollection<GraphicalLine> GetGraphicalLines()
        {
            return ChildGraphicalLines.GetContents();
        }

        public ReadOnlyCollection<GraphicalPerimeter> GetGraphicalPerimeters()
        {
            return ChildGraphicalPerimeters.GetContents();
        }

        public ReadOnlyCollection<GraphicalCloud> GetGraphicalClouds()
        {
            return ChildGraphicalClouds.GetContents();
        }

        public ReadOnlyCollection<FloorPlanImage> GetFloorPlanImages()
        {
            return ChildFloorPlanImages.GetContents();
        }

        /// <summary>
        /// Runs the add command and returns the last line of the sheet, which is the new line only
        /// if the command appended it at the end.
        /// </summary>
        public GraphicalLine AddNewGraphicalLine(IShapeData shapeData, AnnotationTemplate annotationTemplate)
        {
            GraphicalSheet graphicalSheet = (GraphicalSheet)new AddNewGraphicalChildCommand(this, ObjectType.GraphicalLine, shapeData, annotationTemplate).Execute();
            return graphicalSheet.ChildGraphicalLines[graphicalSheet.ChildGraphicalLines.Count - 1];
        }

        /// <summary>
        /// Adds a new graphical line to this GraphicalSheet
        /// </summary>
        /// <param name="name">Name of the graphical object</param>
        /// <returns>The new graphical line</returns>
        public GraphicalLine AddNewGraphicalLine(string name, IShapeData shapeData, AnnotationTemplate annotationTemplate)
        {
            GraphicalSheet graphicalSheet = (GraphicalSheet)new AddNewGraphicalChildCommand(this, ObjectType.GraphicalLine, name, shapeData, annotationTemplate).Execute();
            return graphicalSheet.ChildGraphicalLines[graphicalSheet.ChildGraphicalLines.Count - 1];
        }

        /// <summary>
        /// Returns the line at the requested index after the command runs, so the index must still
        /// point at the inserted item afterwards.
        /// </summary>
        public GraphicalLine InsertNewGraphicalLine(int index, IShapeData shapeData, AnnotationTemplate annotationTemplate)
        {
            return ((GraphicalSheet)new AddNewGraphicalChildCommand(this, ObjectType.GraphicalLine, shapeData, annotationTemplate, index).Execute()).ChildGraphicalLines[index];
        }

        public GraphicalLine InsertNewGraphicalLine(int index, string name, IShapeData shapeData, AnnotationTemplate annotationTemplate)
        {
            return ((GraphicalSheet)new AddNewGraphicalChildCommand(this, ObjectType.GraphicalLine, name, shapeData, annotationTemplate, index).Execute()).ChildGraphicalLines[index];
        }

        /// <summary>
        /// Same pattern as the line methods, applied to the note collection.
        /// </summary>
        public GraphicalNote AddNewGraphicalNote(IShapeData shapeData, AnnotationTemplate annotationTemplate)
        {
            GraphicalSheet graphicalSheet = (GraphicalSheet)new AddNewGraphicalChildCommand(this, ObjectType.GraphicalNote, shapeData, annotationTemplate).Execute();
            return graphicalSheet.ChildGraphicalNotes[graphicalSheet.ChildGraphicalNotes.Count - 1];
        }

        /// <summary>
        /// Adds a new graphical Note to this GraphicalSheet
        /// </summary>
        /// <param name="name">Name of the graphical object</param>
        /// <returns>The new graphical Note</returns>
        public GraphicalNote AddNewGraphicalNote(string name, IShapeData shapeData, AnnotationTemplate annotationTemplate)
        {
            GraphicalSheet graphicalSheet = (GraphicalSheet)new AddNewGraphicalChildCommand(this, ObjectType.GraphicalNote, name, shapeData, annotationTemplate).Execute();
            return graphicalSheet.ChildGraphicalNotes[graphicalSheet.ChildGraphicalNotes.Count - 1];
        }

        /// <summary>
        /// Reads the note at the given index after the insert command has run.
        /// </summary>
        public GraphicalNote InsertNewGraphicalNote(int index, IShapeData shapeData, AnnotationTemplate annotationTemplate)
        {
            return ((GraphicalSheet)new AddNewGraphicalChildCommand(this, ObjectType.GraphicalNote, shapeData, annotationTemplate, index).Execute()).ChildGraphicalNotes[index];
        }

        public GraphicalNote InsertNewGraphicalNote(int index, string name, IShapeData shapeData, AnnotationTemplate annotationTemplate)
        {
            return ((GraphicalSheet)new AddNewGraphicalChildCommand(this, ObjectType.GraphicalNote, name, shapeData, annotationTemplate, index).Execute()).ChildGraphicalNotes[index];
        }

        /// <summary>
        /// Same pattern as the line methods, applied to the perimeter collection.
        /// </summary>
        public GraphicalPerimeter AddNewGraphicalPerimeter(IShapeData shapeData, AnnotationTemplate annotationTemplate)
        {
            GraphicalSheet graphicalSheet = (GraphicalSheet)new AddNewGraphicalChildCommand(this, ObjectType.GraphicalPerimeter, shapeData, annotationTemplate).Execute();
            return graphicalSheet.ChildGraphicalPerimeters[graphicalSheet.ChildGraphicalPerimeters.Count - 1];
        }

        /// <summary>
        /// Adds a new graphical Perimeter to this GraphicalSheet
        /// </summary>
        /// <param name="name">Name of the graphical object</param>
        /// <returns>The new graphical Perimeter</returns>
        public GraphicalPerimeter AddNewGraphicalPerimeter(string name, IShapeData shapeData, AnnotationTemplate annotationTemplate)
        {
            GraphicalSheet graphicalSheet = (GraphicalSheet)new AddNewGraphicalChildCommand(this, ObjectType.GraphicalPerimeter, name, shapeData, annotationTemplate).Execute();
            return graphicalSheet.ChildGraphicalPerimeters[graphicalSheet.ChildGraphicalPerimeters.Count - 1];
        }

        /// <summary>
        /// Reads the perimeter at the given index after the insert command has run.
        /// </summary>
        public GraphicalPerimeter InsertNewGraphicalPerimeter(int index, IShapeData shapeData, AnnotationTemplate annotationTemplate)
        {
            return ((GraphicalSheet)new AddNewGraphicalChildCommand(this, ObjectType.GraphicalPerimeter, shapeData, annotationTemplate, index).Execute()).ChildGraphicalPerimeters[index];
        }

        public GraphicalPerimeter InsertNewGraphicalPerimeter(int index, string name, IShapeData shapeData, AnnotationTemplate annotationTemplate)
        {
            return ((GraphicalSheet)new AddNewGraphicalChildCommand(this, ObjectType.GraphicalPerimeter, name, shapeData, annotationTemplate, index).Execute()).ChildGraphicalPerimeters[index];
        }

        /// <summary>
        /// Same pattern as the line methods, applied to the cloud collection.
        /// </summary>
        public GraphicalCloud AddNewGraphicalCloud(IShapeData shapeData, AnnotationTemplate annotationTemplate)
        {
            GraphicalSheet graphicalSheet = (GraphicalSheet)new AddNewGraphicalChildCommand(this, ObjectType.GraphicalCloud, shapeData, annotationTemplate).Execute();
            return graphicalSheet.ChildGraphicalClouds[graphicalSheet.ChildGraphicalClouds.Count - 1];
        }

        /// <summary>
        /// Adds a new graphical Cloud to this GraphicalSheet
        /// </summary>
        /// <param name="name">Name of the graphical object</param>
        /// <returns>The new graphical Cloud</returns>
        public GraphicalCloud AddNewGraphicalCloud(string name, IShapeData shapeData, AnnotationTemplate annotationTemplate)
        {
            GraphicalSheet graphicalSheet = (GraphicalSheet)new AddNewGraphicalChildCommand(this, ObjectType.GraphicalCloud, name, shapeData, annotationTemplate).Execute();
            return graphicalSheet.ChildGraphicalClouds[graphicalSheet.ChildGraphicalClouds.Count - 1];
        }

        /// <summary>
        /// Reads the cloud at the given index after the insert command has run.
        /// </summary>
        public GraphicalCloud InsertNewGraphicalCloud(int index, IShapeData shapeData, AnnotationTemplate annotationTemplate)
        {
            return ((GraphicalSheet)new AddNewGraphicalChildCommand(this, ObjectType.GraphicalCloud, shapeData, annotationTemplate, index).Execute()).ChildGraphicalClouds[index];
        }

        public GraphicalCloud InsertNewGraphicalCloud(int index, string name, IShapeData shapeData, AnnotationTemplate annotationTemplate)
        {
            return ((GraphicalSheet)new AddNewGraphicalChildCommand(this, ObjectType.GraphicalCloud, name, shapeData, annotationTemplate, index).Execute()).ChildGraphicalClouds[index];
        }

        /// <summary>
        /// Runs the add-object command for a symbol linked to an existing domain object, then
        /// returns the last entry in the general graphical-object collection.
        /// </summary>
        public GraphicalDomainObjectBase AddNewGraphicalObject(GraphicalItemType graphicalItemType, ProjectDomainObjectBase associatedDomainObject, IShapeData shapeData)
        {
            GraphicalSheet graphicalSheet = (GraphicalSheet)new AddNewGraphicalObjectCommand(this, graphicalItemType, shapeData, associatedDomainObject).Execute();
            return graphicalSheet.ChildGraphicalObjects[graphicalSheet.ChildGraphicalObjects.Count - 1];
        }

        /// <summary>
        /// Adds a new graphical object to this graphical sheet
        /// </summary>
        /// <param name="graphicalItemType">Type of graphical object</param>
        /// <param name="name">Name of the object</param>
        /// <param name="associatedDomainObject">Domain object that is being affected by the new graphical object added</param>
        /// <returns>The new graphical object</returns>
        public GraphicalDomainObjectBase AddNewGraphicalObject(GraphicalItemType graphicalItemType, string name, ProjectDomainObjectBase associatedDomainObject, IShapeData shapeData)
        {
            GraphicalSheet graphicalSheet = (GraphicalSheet)new AddNewGraphicalObjectCommand(this, graphicalItemType, name, shapeData, associatedDomainObject).Execute();
            return graphicalSheet.ChildGraphicalObjects[graphicalSheet.ChildGraphicalObjects.Count - 1];
        }

        /// <summary>
        /// Adds a new graphical object to this graphical sheet
        /// </summary>
        /// <param name="graphicalItemType">Type of graphical object</param>
        /// <param name="name">Name of the object</param>
        /// <param name="associatedDomainObject">Domain object that is being affected by the new graphical object added</param>
        /// <returns>The new graphical object</returns>
        public GraphicalDomainObjectBase AddNewGraphicalObject(GraphicalItemType graphicalItemType, string name, ProjectDomainObjectBase associatedDomainObject)
        {
            GraphicalSheet graphicalSheet = (GraphicalSheet)new AddNewGraphicalObjectCommand(this, graphicalItemType, name, associatedDomainObject).Execute();
            return graphicalSheet.ChildGraphicalObjects[graphicalSheet.ChildGraphicalObjects.Count - 1];
        }

        /// <summary>
        /// Adds a new graphical object to this graphical sheet
        /// </summary>
        /// <param name="graphicalItemType">Type of graphical object</param>
        /// <param name="associatedDomainObject">Domain object that is being affected by the new graphical object added</param>
        /// <returns>The new graphical object</returns>
        public GraphicalDomainObjectBase AddNewGraphicalObject(GraphicalItemType graphicalItemType, ProjectDomainObjectBase associatedDomainObject)
        {
            GraphicalSheet graphicalSheet = (GraphicalSheet)new AddNewGraphicalObjectCommand(this, graphicalItemType, associatedDomainObject).Execute();
            return graphicalSheet.ChildGraphicalObjects[graphicalSheet.ChildGraphicalObjects.Count - 1];
        }

        /// <summary>
        /// Creates the symbol and its domain object under the given parent in one command. The
        /// command's NewChild is returned directly, not the collection's last entry.
        /// </summary>
        public GraphicalDomainObjectBase AddNewGraphicalObjectAndAssociatedDomainObject(GraphicalItemType graphicalItemType, IShapeData shapeData, ProjectDomainObjectBase belridorParent)
        {
            AddNewGraphicalObjectAndAssociatedDomainObjectCommand addNewGraphicalObjectWithAssociatedDomainObjectCommand = new AddNewGraphicalObjectAndAssociatedDomainObjectCommand(this, graphicalItemType, shapeData, belridorParent);
            _ = (GraphicalSheet)addNewGraphicalObjectWithAssociatedDomainObjectCommand.Execute();
            return addNewGraphicalObjectWithAssociatedDomainObjectCommand.NewChild;
        }

        /// <summary>
        /// The named variant returns the last entry of the general collection, so it relies on the
        /// new symbol having been appended there.
        /// </summary>
        public GraphicalDomainObjectBase AddNewGraphicalObjectAndAssociatedDomainObject(GraphicalItemType graphicalItemType, IShapeData shapeData, string name, ProjectDomainObjectBase belridorParent)
        {
            GraphicalSheet graphicalSheet = (GraphicalSheet)new AddNewGraphicalObjectAndAssociatedDomainObjectCommand(this, graphicalItemType, name, shapeData, belridorParent).Execute();
            return graphicalSheet.ChildGraphicalObjects[graphicalSheet.ChildGraphicalObjects.Count - 1];
        }

        /// <summary>
        /// The graphical item type is worked out from the device template's model info, so callers
        /// pass only the template and not a type.
        /// </summary>
        public GraphicalDomainObjectBase AddNewGraphicalDeviceAndAssociatedDomainObject(IShapeData shapeData, ProjectDomainObjectBase belridorParent, DeviceTemplateReadOnly template)
        {
            GraphicalItemType graphicalItemType = DomainUtilityFunctions.GetGraphicalItemType(template.ModelInfo);
            AddNewGraphicalObjectAndAssociatedDomainObjectCommand addNewGraphicalObjectWithAssociatedDomainObjectCommand = new AddNewGraphicalObjectAndAssociatedDomainObjectCommand(this, graphicalItemType, shapeData, belridorParent, template);
            _ = (GraphicalSheet)addNewGraphicalObjectWithAssociatedDomainObjectCommand.Execute();
            return addNewGraphicalObjectWithAssociatedDomainObjectCommand.NewChild;
        }

        /// <summary>
        /// Same as the unnamed device variant, with the given name passed to the command; the
        /// command's NewChild is returned.
        /// </summary>
        public GraphicalDomainObjectBase AddNewGraphicalDeviceAndAssociatedDomainObject(IShapeData shapeData, string name, ProjectDomainObjectBase belridorParent, DeviceTemplateReadOnly template)
        {
            GraphicalItemType graphicalItemType = DomainUtilityFunctions.GetGraphicalItemType(template.ModelInfo);
            AddNewGraphicalObjectAndAssociatedDomainObjectCommand addNewGraphicalObjectWithAssociatedDomainObjectCommand = new AddNewGraphicalObjectAndAssociatedDomainObjectCommand(this, graphicalItemType, name, shapeData, belridorParent, template);
            _ = (GraphicalSheet)addNewGraphicalObjectWithAssociatedDomainObjectCommand.Execute();
            return addNewGraphicalObjectWithAssociatedDomainObjectCommand.NewChild;
        }

        #endregion Public Methods
    }
}
