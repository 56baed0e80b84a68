/*
 * Draws a switch leg on a floor sheet and keeps that drawing in step with the switch leg it shows.
 * Instances come from the factory methods or from the fetch path. The factory methods either take
 * ready shape data or build default shape data from the switch leg. The fetch path returns a
 * cached copy, or reads the row from the sel_GraphicalObject procedure, fills the fields, marks
 * the object old and adds it to the cache. The switch leg is loaded lazily by id, and changes to
 * its properties are either re-raised and marked dirty or trigger a redraw of the shape. On paste
 * the object is cloned through the clipboard cache, and on a move the per-floor fixture counts are
 * shifted.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;


namespace Belridor.Gulliver.DomainObjects
{
    // Represents the graphical drawing of a switch leg
    public class GraphicalSwitchLeg : GraphicalDomainObject<SwitchLeg, IShapeData>
    {
        #region Properties

        /// <summary>
        /// Fixture of the first fixture assignment of the switch leg, or null when no switch leg is
        /// associated; First throws if the switch leg has no assignments, so at least one is
        /// required when a switch leg is set.
        /// </summary>
        public Fixture AssociatedFixture
        {
            get
            {
                Fixture associatedFixture = null;
                if (AssociatedDomainObject != null) associatedFixture = AssociatedDomainObject.ObservableFixtureAssignments.First().AssignedFixture;
                return associatedFixture;
            }
        }
        /// <summary>
        /// Read straight from the switch leg, so this getter and TotalFixtureQuantity need an
        /// associated switch leg to be present.
        /// </summary>
        public EmergencyModeType EmergencyModeType
        {
            get
            {
                return AssociatedDomainObject.EmergencyModeType;
            }
        }
        public uint TotalFixtureQuantity
        {
            get
            {
                return AssociatedDomainObject.TotalFixtureQuantity;
            }
        }
        /// <summary>
        /// Goes through AssociatedFixture, so it needs a switch leg with at least one fixture
        /// assignment.
        /// </summary>
        public string AssociatedFixtureName
        {
            get { return AssociatedFixture.Name; }
        }

        /// <summary>
        /// Interface solution of the switch leg, or null when there is no switch leg or when its
        /// interface type is contained in a panel.
        /// </summary>
        public ModelInfo InterfaceOnSwitchLeg
        {
            get { return GetInterfaceOnSwitchLeg(AssociatedDomainObject); }
        }

        private ModelInfo GetInterfaceOnSwitchLeg(SwitchLeg switchLeg)
        {
            ModelInfo interfaceOnSwitchLeg = switchLeg != null ? switchLeg.GetInterfaceSolution() : null;
            if (IsGraphicalShapeNotSupportedByInterface(interfaceOnSwitchLeg))
            {
                interfaceOnSwitchLeg = null;
            }
            return interfaceOnSwitchLeg;
        }

        /// <summary>
        /// True only when an interface exists, has load interface info, and that info's type
        /// reports IsContainedInPanel; any missing part gives false, so the interface is kept.
        /// </summary>
        private static bool IsGraphicalShapeNotSupportedByInterface(ModelInfo interfaceOnSwitchLeg)
        {
            return interfaceOnSwitchLeg != null && interfaceOnSwitchLeg.LoadInterfaceInfo != null
                && interfaceOnSwitchLeg.LoadInterfaceInfo.InterfaceType.IsContainedInPanel();
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Used only by the fetch path, which fills the object from a reader right after
        /// construction.
        /// </summary>
        private GraphicalSwitchLeg() : base(GraphicalItemType.FixtureAssignment) { }
        private GraphicalSwitchLeg(string name, IShapeData shapeData, ProjectDomainObjectBase parentGraphicalitem) :
            base(GraphicalItemType.FixtureAssignment, name, shapeData, parentGraphicalitem) { }
        /// <summary>
        /// Builds the default shape from the switch leg here, so DrawingData is already set when
        /// Create returns.
        /// </summary>
        private GraphicalSwitchLeg(string name, SwitchLeg switchLeg, ProjectDomainObjectBase parentGraphicalitem):
            base(GraphicalItemType.FixtureAssignment, switchLeg, name, parentGraphicalitem)
        {
            DrawingData = GetDefaultShapeData(switchLeg);
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Shape data is taken as given; no default shape is built.
        /// </summary>
        internal static GraphicalSwitchLeg Create(string name, IShapeData shapeData, ProjectDomainObjectBase parentGraphicalitem)
        {
            return new GraphicalSwitchLeg(name, shapeData, parentGraphicalitem);
        }
        internal static GraphicalSwitchLeg Create(string name, SwitchLeg switchLeg, ProjectDomainObjectBase parentGraphicalitem)
        {
            return new GraphicalSwitchLeg(name, switchLeg, parentGraphicalitem);
        }

        #endregion

        #region Fetch Methods

        /// <summary>
        /// Passes the reader on so the current row is used directly instead of querying the
        /// database again.
        /// </summary>
        internal static GraphicalSwitchLeg CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            uint graphicalObjectID = reader.GetNotNullUInt32("GraphicalObjectId");
            return FetchInternal(graphicalObjectID, reader);
        }

        /// <summary>
        /// With no reader, a cache miss is resolved by querying the database for this id.
        /// </summary>
        public static GraphicalSwitchLeg Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        /// <summary>
        /// Order matters: an id held by the delete manager gives null even if a cached copy exists,
        /// then the cache is tried, then the database. If the query returns no row, graphicalObject
        /// stays null and goes to ValidateAndReturn as null.
        /// </summary>
        private static GraphicalSwitchLeg FetchInternal(uint id, IBelridorDataReader reader)
        {
            if (DeleteManager.IsContained(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.GraphicalSwitchLeg, id))
                return null;
            GraphicalSwitchLeg graphicalObject = Belridor.Gulliver.Infrastructure.CachingFramework.Cache.GetCache().Get(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.GraphicalSwitchLeg, id) as GraphicalSwitchLeg;
            if (graphicalObject == null)
            {
                if (reader == null)
                {
                    using (var provider = DataAccessManager.NewProjectProvider("sel_GraphicalObject"))
                    {
                        provider.Add("@InpGraphicalObjectId", id);
                        reader = provider.ExecuteReader();
                        if (reader.Read())
                        {
                            graphicalObject = FetchGraphicalDomainObject(reader);
                        }
                    }
                }
                else
                {
                    graphicalObject = FetchGraphicalDomainObject(reader);
                }
            }

            return ValidateAndReturn(graphicalObject);
        }

        private static GraphicalSwitchLeg FetchGraphicalDomainObject(IBelridorDataReader reader)
        {
            // InitializeFromDatabase adds the new object to the cache itself, so later fetches of
            // this id hit the cache.
            GraphicalSwitchLeg graphicalObject = new GraphicalSwitchLeg();
            graphicalObject.InitializeFromDatabase(reader);
            return graphicalObject;
        }
        #endregion

        #region Protected Methods

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events stay suppressed while the fields are filled; the flag is cleared last, after
            // MarkOld and caching.
            SuppressEvent = true;
            base.InitializeFromDatabase(reader);
            templateID = reader.GetUInt32("TemplateID");
            templateUsedID = reader.GetUInt32("TemplateUsedID");
            templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            // Parent sheet and switch leg are held as lazy references by id and fetched through
            // GraphicalSheet.Fetch and SwitchLeg.Fetch on use; the switch leg reference carries
            // HookAssociatedDomainObjectPropertyChange so its property changes can be followed.
            SetParent(new ReferenceLazyLoad<uint, Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType, DomainObjectBase>(reader.GetUInt32("ParentID"), GraphicalSheet.Fetch));
            associatedDomainObject = new ReferenceLazyLoad<uint, Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType, SwitchLeg>(reader.GetNotNullUInt32("AssociatedDomainObjectId"), SwitchLeg.Fetch, HookAssociatedDomainObjectPropertyChange);
            isDefaultGraphicalObject = reader.GetBool("IsDefault");
            // Reads AssociatedDomainObject and the fixture name, so it must run after the lazy
            // switch leg reference is set.
            UpdateDrawingDataOnFetching();
            MarkOld();
            Cache.GetCache().Add(this);
            SuppressEvent = false;
        }

        internal override void WriteProperties(IWriter writer)
        {
            base.WriteProperties(writer);
            // Template fields are written only for objects not deleted; SetTemplateIDBasedOnParent
            // runs first so the ids written follow the current parent.
            if (!IsDeleted)
            {
                SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", TemplateID);
                writer.Write("TemplateUsedID", TemplateUsedID);
                writer.Write("TemplateReferenceID", TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);
            }
        }

        private void UpdateDrawingDataOnFetching()
        {
            // The provider turns the stored drawing data into single-point data, and that result
            // is handed to the base update.
            GraphicalSwitchLegShapeDataProvider shapeDataProvider = new GraphicalSwitchLegShapeDataProvider(AssociatedDomainObject, AssociatedFixtureName);
            UpdateDrawingDataOnFetching(shapeDataProvider.UpdateDrawingDataToSinglePointData(DrawingData));
        }

        /// <summary>
        /// Replaces the drawing with the provider's default shape, discarding the stored geometry.
        /// </summary>
        public override void ResetGraphicalData()
        {
            GraphicalSwitchLegShapeDataProvider shapeDataProvider = new GraphicalSwitchLegShapeDataProvider(AssociatedDomainObject, AssociatedFixtureName);
            DrawingData = shapeDataProvider.GetDefaultShapeData();
        }

        /// <summary>
        /// Needs the switch leg to be cloned first: the clipboard cache maps the original switch
        /// leg to its copy, whose name and a clone of this drawing make the new object on the
        /// parent sheet, which must be a GraphicalSheet. The original-to-new pair is then added to
        /// the cache so later lookups during the paste find this copy.
        /// </summary>
        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            ProjectDomainObjectBase clonedSwitchLeg = (ProjectDomainObjectBase)(ClipboardContext.Instance.Cache[AssociatedDomainObject]);
            GraphicalDomainObjectBase graphicalObject = (parent as GraphicalSheet).AddNewGraphicalObject(GraphicalItemType.FixtureAssignment, clonedSwitchLeg.Name, clonedSwitchLeg, DrawingData.Clone());
            ClipboardContext.Instance.Cache.Add(this, graphicalObject);
            return graphicalObject;
        }

        protected override void UpdateCountOnMove(SwitchLeg movedObject, GraphicalSheet oldFloor, GraphicalSheet parentFloor)
        {
            UpdateSwitchLegCountForFloor(movedObject, oldFloor, parentFloor);
        }

        /// <summary>
        /// For user-defined fixtures each assignment's NumberOfFixtures moves between floor ids, a
        /// null floor giving a null id; for example an assignment of 4 fixtures moved from floor 2
        /// to floor 5 calls Move(2, 5, 4). Other fixtures go through
        /// MoveUndefinedFixtureAssignmentCount.
        /// </summary>
        private void UpdateSwitchLegCountForFloor(SwitchLeg movedSwitchLeg, GraphicalSheet oldFloor, GraphicalSheet newFloor)
        {
            foreach (FixtureAssignment fixtureAssignment in movedSwitchLeg.ObservableFixtureAssignments)
            {
                if (fixtureAssignment.AssignedFixture.IsUserDefined)
                {
                    uint? oldFloorID = oldFloor?.Id;
                    uint? newFloorID = newFloor?.Id;
                    fixtureAssignment.AssignedFixture.FixtureAssignmentsCountOnFloors.Move(oldFloorID, newFloorID, fixtureAssignment.NumberOfFixtures);
                }
                else
                {
                    MoveUndefinedFixtureAssignmentCount((int)fixtureAssignment.NumberOfFixtures, oldFloor, newFloor);
                }
            }

        }

        /// <summary>
        /// Recounts each fixture of the switch leg from the first of its fixture assignments,
        /// passing null as the second argument; index 0 needs each fixture to have at least one
        /// assignment.
        /// </summary>
        private void MoveUndefinedFixtureAssignmentCount(int fixtureCount, GraphicalSheet oldFloor, GraphicalSheet newFloor)
        {
            foreach (Fixture fixture in AssociatedDomainObject.AssignedFixture)
            {
                fixture.RecalculateFixtureAssignmentCount(fixture.GetAllFixtureAssignments()[0], null);
            }
        }

        /// <summary>
        /// After the base paste setup, the switch leg's parent is cast to Area, so it must be one;
        /// unless the switch leg is a stairwell load, the area zones it with loads sharing the same
        /// fixture.
        /// </summary>
        internal override void ConfigureGraphicalObjectOnPaste(IShapeData drawingData)
        {
            base.ConfigureGraphicalObjectOnPaste(drawingData);
            Area area = (Area)AssociatedDomainObject.BelridorParent;
            if (!AssociatedDomainObject.IsStairwellLoad)
                area.ZoneLoadsWithSameFixtureInternal(AssociatedDomainObject);
        }

        public override IEnumerable<ProjectDomainObjectBase> GetAssociatedTemplate()
        {
            // The only template reported is the associated fixture.
            return new List<ProjectDomainObjectBase>() { AssociatedFixture };
        }

        private IShapeData GetDefaultShapeData(SwitchLeg switchLeg)
        {
            GraphicalSwitchLegShapeDataProvider shapeDataProvider = new GraphicalSwitchLegShapeDataProvider(switchLeg, GetAssociatedFixtureName(switchLeg));
            return shapeDataProvider.GetDefaultShapeData();
        }

        /// <summary>
        /// Uses the first assigned fixture name; when that is empty, falls back to this object's
        /// own name.
        /// </summary>
        private string GetAssociatedFixtureName(SwitchLeg switchLeg)
        {
            string name = switchLeg.AssignedFixtureNames.First();
            if (name.Equals(string.Empty)) name = this.name;
            return name;
        }

        /// <summary>
        /// Wraps a MoveGraphicalShapeCommand that moves the switch leg's zone within the area;
        /// MoveSwitchLegInArea does the same for the switch leg itself.
        /// </summary>
        public void MoveZoneInArea(Area area)
        {
            new MoveGraphicalShapeCommand(area, AssociatedDomainObject.AssociatedZone, true).Execute();
        }

        public void MoveSwitchLegInArea(Area area)
        {
            new MoveGraphicalShapeCommand(area, AssociatedDomainObject, true).Execute();
        }

        /// <summary>
        /// Base handling runs first. Emergency mode and fixture quantity changes are re-raised
        /// under this object's own property names and marked dirty, while ballast interface, name
        /// or zone changes redraw the shape; any other property gets only the base handling.
        /// </summary>
        protected override void AssociatedDomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.AssociatedDomainObject_PropertyChanged(sender, e);
            if (e.PropertyName == "EmergencyModeType")
            {
                RaisePropertyChangeAndMarkDirty("EmergencyModeType");
            }
            else if (e.PropertyName == "TotalFixtureQuantity")
            {
                RaisePropertyChangeAndMarkDirty("TotalFixtureQuantity");
            }
            else if (e.PropertyName == "BallastInterface" || e.PropertyName == "Name" || e.PropertyName == "AssociatedZone")
            {
                UpdateGraphicalData(true);
            }
        }

        #endregion

    }
}
