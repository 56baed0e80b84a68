/*
 * Ties a lamp shape on a canvas to its SmartLamp and, through that lamp, to the lamp's fixture.
 * New shapes come from Create, which sizes them with GraphicalSwitchLegShapeDataProvider; stored
 * shapes come from FetchInternal, which returns null for deleted ids, then tries the cache, then
 * reads a database row, and InitializeFromDatabase registers each loaded instance in the cache.
 * When a shape is pasted, CloneInternal records each original and its copy (lamp, zone, shape) in
 * the ClipboardContext cache so that later pasted items can find their counterparts, and it
 * recalculates the lamp count of the fixture. Renaming the lamp refreshes the drawing data, and
 * swapping the lamp refreshes the link colours of both the old and the new lamp. Moves between
 * areas run through MoveGraphicalShapeCommand or MoveGraphicalShapesCommand.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Represents a graphical smart lamp
    /// </summary>
    public class GraphicalSmartLamp : GraphicalDomainObject<SmartLamp, IShapeData>
    {
        /// <summary>
        /// Gets the associated fixture object of the Graphical Smart lamp
        /// </summary>
        public Fixture AssociatedFixture
        {
            // Returns null when no SmartLamp is associated; otherwise it returns the lamp's
            // AssignedFixture.
            get
            {
                Fixture fixture = null;
                
                if(AssociatedDomainObject != null)
                {
                    fixture = AssociatedDomainObject.AssignedFixture;
                }
                
                return fixture;
            }
        }

        /// <summary>
        /// Creates a new GraphicalSmartLamp with default values.
        /// </summary>
        private GraphicalSmartLamp()
            : base(GraphicalItemType.SmartLamp)
        {

        }

        /// <summary>
        /// Creates a new GraphicalSmartLamp with default values and passed data.
        /// </summary>
        private GraphicalSmartLamp(string name, IShapeData shapeData, ProjectDomainObjectBase parentGraphicalitem)
            : base(GraphicalItemType.SmartLamp, name, shapeData, parentGraphicalitem)
        {
        }

        /// <summary>
        /// Creates a new GraphicalSmartLamp with default values and passed data.
        /// </summary>
        private GraphicalSmartLamp(string name, SmartLamp smartLamp, ProjectDomainObjectBase parentGraphicalitem)
            : base(GraphicalItemType.SmartLamp, smartLamp, name, GetDefaultShapeData(smartLamp), parentGraphicalitem)
        {
        }

        /// <summary>
        /// Initializes the graphical object from the database.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // SuppressEvent stays true for the whole load and is cleared only after the object has
            // been marked old and cached.
            SuppressEvent = true;
            base.InitializeFromDatabase(reader);
            templateID = reader.GetUInt32("TemplateID");
            templateUsedID = reader.GetUInt32("TemplateUsedID");
            templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            // The parent sheet and the lamp are held as lazy references by id and are resolved
            // through GraphicalSheet.Fetch and SmartLamp.Fetch; the lamp reference is also given
            // HookAssociatedDomainObjectPropertyChange.
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentID"), GraphicalSheet.Fetch));
            associatedDomainObject = new ReferenceLazyLoad<uint, ObjectType, SmartLamp>(reader.GetNotNullUInt32("AssociatedDomainObjectId"), SmartLamp.Fetch, HookAssociatedDomainObjectPropertyChange);
            isDefaultGraphicalObject = reader.GetBool("IsDefault");
            // This must run after associatedDomainObject is set, because it reads
            // AssociatedDomainObject and AssociatedFixture.Name.
            UpdateDrawingDataOnFetching();
            // The object is marked old and then cached, so a later FetchInternal for the same id
            // returns this instance instead of reading the row again.
            MarkOld();
            Cache.GetCache().Add(this);
            SuppressEvent = false;
        }

        /// <summary>
        /// Builds a provider from the lamp and its fixture name, converts the stored DrawingData to
        /// single-point data, and passes the result to the other UpdateDrawingDataOnFetching
        /// overload.
        /// </summary>
        private void UpdateDrawingDataOnFetching()
        {
            GraphicalSwitchLegShapeDataProvider graphicalSwitchLegShapeDataProvider = new GraphicalSwitchLegShapeDataProvider(AssociatedDomainObject, AssociatedFixture.Name);
            this.UpdateDrawingDataOnFetching(graphicalSwitchLegShapeDataProvider.UpdateDrawingDataToSinglePointData(DrawingData));

        }

        /// <summary>
        /// Writes the graphical object's properties to the database.
        /// </summary>
        internal override void WriteProperties(IWriter writer)
        {
            // The base class writes the common columns; the template columns are written only for
            // objects that are not deleted.
            base.WriteProperties(writer);
            if (!IsDeleted)
            {
                // The template id is set from the current parent before it is written, so a shape
                // moved to another parent stores values that match its new location.
                this.SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", TemplateID);
                writer.Write("TemplateUsedID", TemplateUsedID);
                writer.Write("TemplateReferenceID", TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);
            }
        }

        /// <summary>
        /// Paste In base method overriden to include the association of smart lamp with graphical object while pasting
        /// </summary>
        /// <param name="parent">The parent to copy the graphical object too</param>
        /// <returns>The cloned graphical object</returns>
        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            // This overload expects the lamp to have been pasted already and looks up its copy in
            // the clipboard cache by the original lamp.
            SmartLamp smartLamp = (SmartLamp)ClipboardContext.Instance.Cache[AssociatedDomainObject];
            // A separate copy of the shape is used both to create the new object and to configure
            // it after the paste.
            IShapeData drawingDataClone = DrawingData.Clone();
            GraphicalSmartLamp cloneDomainObject = (GraphicalSmartLamp)((GraphicalSheet)parent).AddNewGraphicalObject(GraphicalItemType.SmartLamp, smartLamp.Name, smartLamp, drawingDataClone);
            cloneDomainObject.ConfigureGraphicalObjectOnPaste(drawingDataClone);
            // The copied lamp is counted again on its assigned fixture.
            smartLamp.AssignedFixture.RecalculateSmartLampCount(smartLamp, null);
            AddClonedZoneToCache(smartLamp);
            // Maps this original to its copy so that objects pasted later can resolve it.
            ClipboardContext.Instance.Cache.Add(this, cloneDomainObject);            
            return cloneDomainObject;
        }

        /// <summary>
        /// Paste In base method overriden to include the association of Smartlamp with graphical object while pasting
        /// </summary>
        /// <param name="parent">The parent to copy the graphical object too</param>
        /// <param name="drawingData">The drawing data</param>
        /// <param name="associatedDoParent">The Associated Device Parent, i.e link</param>
        /// <returns>The cloned graphical object</returns>
        protected override DomainObjectBase CloneInternal(DomainObjectBase parent, IShapeData drawingData, DomainObjectBase associatedDoParent)
        {
            SmartLamp smartLamp = null;
            GraphicalSmartLamp cloneDomainObject = null;

            // If the lamp has not been copied yet, it is pasted under associatedDoParent first and
            // its copy is then read back from the clipboard cache; otherwise the existing copy is
            // reused and the shape is added to the sheet directly.
            if (!ClipboardContext.Instance.Cache.ContainsKey(AssociatedDomainObject))
            {
                AssociatedDomainObject.PasteIn(associatedDoParent, true);
                smartLamp = (SmartLamp)ClipboardContext.Instance.Cache[AssociatedDomainObject];
                cloneDomainObject = (GraphicalSmartLamp)this.ConfigureClonedObject(parent, drawingData, smartLamp);
            }
            else
            {
                smartLamp = (SmartLamp)ClipboardContext.Instance.Cache[AssociatedDomainObject];
                cloneDomainObject = (GraphicalSmartLamp)((GraphicalSheet)parent).AddNewGraphicalObject(GraphicalItemType.SmartLamp, smartLamp.Name, smartLamp, drawingData);
                cloneDomainObject.ConfigureGraphicalObjectOnPaste(drawingData);
            }
            
            // Both branches end the same way: fixture recount, zone mapping and recording of the
            // original-to-copy pair.
            smartLamp.AssignedFixture.RecalculateSmartLampCount(smartLamp, null);
            AddClonedZoneToCache(smartLamp);
            ClipboardContext.Instance.Cache.Add(this, cloneDomainObject);
            return cloneDomainObject;
        }

        /// <summary>
        /// Method shall get called when the associate domain object of a graphical data changes any of it's property.
        /// </summary>
        /// <param name="sender">The associated domain object.</param>
        /// <param name="e">Arguments which contains the name of the property.</param>
        protected override void AssociatedDomainObject_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.AssociatedDomainObject_PropertyChanged(sender, e);
            // Only a Name change refreshes the drawing data here; all other properties are left to
            // the base handler.
            if (e.PropertyName == "Name")
            {   
                UpdateGraphicalData(true);
            }
        }

        /// <summary>
        /// Deletes the graphical object and the associated domain object
        /// </summary>
        internal override void DeleteGraphicalObjectAndAssociatedDomainObjectInternal()
        {
            // Removing this shape deletes its SmartLamp; this method itself does nothing else.
            AssociatedDomainObject.Delete();
        }

        /// <summary>
        /// reset the smart lamp object to default size
        /// </summary>
        public override void ResetGraphicalData()
        {
            // Reset uses the same provider as a newly created shape, so after a reset the shape
            // has the same default size as a new one.
            GraphicalSwitchLegShapeDataProvider switchLegDefaultBoundDataProvider = new GraphicalSwitchLegShapeDataProvider(AssociatedDomainObject, AssociatedFixture.Name);
            DrawingData = switchLegDefaultBoundDataProvider.GetDefaultShapeData();
        }

        protected override void SetAssociatedDomainObject(ProjectDomainObjectBase newAssociatedDomainObject)
        {
            // The previous lamp is kept before the base class replaces it, so the links of both
            // the old and the new lamp get their colours updated; either lamp may be null, in
            // which case it is skipped.
            SmartLamp temp = AssociatedDomainObject;
            base.SetAssociatedDomainObject(newAssociatedDomainObject);
            if (temp is object)
            { UpdateLinkColorAssociation(temp); }
            if (newAssociatedDomainObject is object)
            { UpdateLinkColorAssociation((SmartLamp)newAssociatedDomainObject); }
        }

        /// <summary>
        /// When the zone is in the area and the zone shape is moved, the SmartLamp 
       /// shapes graphical object is moved to the parent graphical canvas area.
        /// This function will here move the SmartLamp shapes graphical objects and zone shapes back to
        /// its original parent area when UNDO expected
        /// </summary>
        /// <param name="area">The parent area</param>
        /// <param name="allGraphicalObjectToMove">The graphical domainObjects returned by MoveGraphicalShapesOfWholeZone method</param>
        public void MoveZoneInArea(Area area, IEnumerable<GraphicalDomainObjectBase> allGraphicalObjectToMove)
        {
            // All the given objects are paired with the target area in one parameter, so one
            // command on DefaultParentFloor moves them together as a single undoable step.
            MoveGraphicalShapesCommandParameter allGraphicalOjectsPair = new MoveGraphicalShapesCommandParameter();
            allGraphicalOjectsPair.AddGraphicalObjectsToMove(new GraphicalDomainObjectParameter(area), allGraphicalObjectToMove.Select(g => new GraphicalDomainObjectParameter(g)).ToList());
            new MoveGraphicalShapesCommand(DefaultParentFloor, allGraphicalOjectsPair).Execute();
     }
     
        /// <summary>
        /// When the zone is in the area and the zone shape is moved, the SmartLamp 
        /// shapes graphical object is moved to the parent graphical canvas area.
        /// This function will here move the SmartLamp shapes graphical objects and zone shapes back to
        /// its original parent area when moving out and moved back to the zone
        /// </summary>
        /// <param name="area">The parent area</param>
        public void MoveZoneInArea(Area area)
        {
            // Moves the zone of this lamp's emitter, not the lamp shape, into the given area.
            new MoveGraphicalShapeCommand(area, AssociatedDomainObject.Emitter.AssociatedZone, true).Execute();
        }

        public void MoveSmartLampInArea(Area area)
        {
            // Moves this shape's lamp into the given area through the same command type that the
            // zone overload uses.
            new MoveGraphicalShapeCommand(area, AssociatedDomainObject, true).Execute();
        }

        #region creater method

        /// <summary>
        /// Creates a new graphical smartlamp
        /// </summary>
        /// <param name="name">The name</param>
        /// <param name="shapeData">The shapedata</param>
        /// <param name="parentGraphicalitem">The parent item</param>
        /// <returns>The created graphical item</returns>
        internal static GraphicalSmartLamp Create(string name, IShapeData shapeData, ProjectDomainObjectBase parentGraphicalitem)
        {
            // Uses the given shape data as is, with no lamp attached.
            return new GraphicalSmartLamp(name, shapeData, parentGraphicalitem);
        }

        /// <summary>
        /// Create a new graphical smart lamp.
        /// </summary>
        /// <param name="name">The name</param>
        /// <param name="smartLamp">The smart lamp</param>
        /// <param name="parentGraphicalitem">The parent item</param>
        /// <returns>The created graphical item</returns>
        internal static GraphicalSmartLamp Create(string name, SmartLamp smartLamp, ProjectDomainObjectBase parentGraphicalitem)
        {
            // The shape data is derived by GetDefaultShapeData, which reads
            // smartLamp.AssignedFixture.Name.
            return new GraphicalSmartLamp(name, smartLamp, parentGraphicalitem);
        }

        /// <summary>
        /// Create GraphicalSmartLamp from DB if not found in cache
        /// </summary>
        /// <param name="reader">The IBelridorDataReader</param>
        /// <returns>The created graphical item</returns>
        internal static GraphicalSmartLamp CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // The id comes from the current row's GraphicalObjectId column; the row itself is read
            // only when that id is not already cached.
            return FetchInternal(reader.GetNotNullUInt32("GraphicalObjectId"), reader);
        }

        /// <summary>
        /// Fetches the GraphicalSmartLamp object with the specified identifier from the database/cache, it's associated fixture and smart lamp
        /// </summary>
        /// <param name="id">The ID</param>
        /// <returns>A instance of the newly fetched GraphicalSmartLamp object</returns>
        public static GraphicalSmartLamp Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        /// <summary>
        /// Fetches the GraphicalSmartLamp object with the specified identifier along with it's 
        /// fixtures and associated shape lamp from the database/cache
        /// </summary>
        /// <param name="id">The ID</param>
        /// <param name="reader">The IBelridorDataReader</param>
        /// <returns>A instance of the newly fetched GraphicalSmartLamp object</returns>
        private static GraphicalSmartLamp FetchInternal(uint id, IBelridorDataReader reader)
        {
            // Return without fetching if ID is deleted
            if (DeleteManager.IsContained(ObjectType.GraphicalSmartLamp, id))
            {
                // Deleted ids return null without consulting the cache or the database.
                return null;
            }

            //Fetch graphicalSmartLamp from Cache
            GraphicalSmartLamp graphicalSmartLamp = Cache.GetCache().Get(ObjectType.GraphicalSmartLamp, id) as GraphicalSmartLamp;

            // On a cache miss with no reader, the object is loaded through sel_GraphicalObject;
            // when that query returns no row, null goes on to ValidateAndReturn.
            if (graphicalSmartLamp is null)
            {
                //Fetch domain object from database
                if (reader is null)
                {
                    using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_GraphicalObject"))
                    {
                        provider.Add("@InpGraphicalObjectId", id);
                        reader = provider.ExecuteReader();
                        
                        if (reader.Read())
                        {
                            graphicalSmartLamp = FetchGraphicalDomainObject(reader);
                        }
                    }
                }
                else
                {
                    graphicalSmartLamp = FetchGraphicalDomainObject(reader);
                }
            }

            // Cached and freshly loaded objects both pass through ValidateAndReturn.
            return DomainObjectBase.ValidateAndReturn(graphicalSmartLamp);
        }

        /// <summary>
        /// Fetch graphical smartlamp and fixture
        /// </summary>
        /// <param name="reader">The IBelridorDataReader</param>
        /// <returns></returns>
        private static GraphicalSmartLamp FetchGraphicalDomainObject(IBelridorDataReader reader)
        {
            // The private parameterless constructor sets only the item type; every other value
            // comes from InitializeFromDatabase.
            GraphicalSmartLamp graphicalSmartLamp = new GraphicalSmartLamp();
            graphicalSmartLamp.InitializeFromDatabase(reader);
            return graphicalSmartLamp;
        }

        /// <summary>
        /// Gets the default shape data of a smart lamp.
        /// </summary>
        /// <param name="smartLamp">Smart lamp from which the drawing boundary to be generated.</param>
        /// <returns>Returns the default shape data</returns>
        private static IShapeData GetDefaultShapeData(SmartLamp smartLamp)
        {
            // The default bounds depend on the lamp and on the name of its assigned fixture.
            GraphicalSwitchLegShapeDataProvider switchLegDefaultBoundDataProvider = new GraphicalSwitchLegShapeDataProvider(smartLamp, smartLamp.AssignedFixture.Name);
            return switchLegDefaultBoundDataProvider.GetDefaultShapeData();
        }

        #endregion
       
        /// <summary>
        /// Gets collection of associated domain objects
        /// </summary>
        /// <returns>Associated fixture objects. </returns>
        public override IEnumerable<ProjectDomainObjectBase> GetAssociatedTemplate()
        {
            // The list always has exactly one element, the fixture, which can be null when no lamp
            // is associated.
            return new List<ProjectDomainObjectBase>() { AssociatedFixture };
        }

        /// <summary>
        /// Add cloned zone to cache
        /// </summary>
        /// <param name="clonedAssiciatedDO">The cloned SmartLamp</param>
        private void AddClonedZoneToCache(SmartLamp clonedAssiciatedDO)
        {
            // The original zone is mapped to the copy's zone only when a zone exists and has not
            // been mapped yet, so a zone shared by several pasted lamps is recorded once.
            Zone zone = AssociatedDomainObject.Emitter.AssociatedZone;
            Zone clonedZone = clonedAssiciatedDO.Emitter.AssociatedZone;
            if (zone is object && !ClipboardContext.Instance.Cache.ContainsKey(zone))
            {
                ClipboardContext.Instance.Cache.Add(zone, clonedZone);
            }
        }

        /// <summary>
        /// Update Link Color of the links assigned to the smart lamp to avoid device mismatch 
        /// </summary>
        /// <param name="smartLamp">The smart lamp whose assigned links are updated</param>
        private void UpdateLinkColorAssociation(SmartLamp smartLamp)
        {
            // Every link assigned to the lamp has its graphical colour association updated for
            // that lamp, with false passed as the second argument.
            foreach (Link link in smartLamp.GetLinksAssignedTo())
            {
                link.UpdateGraphicalLinkColorAssociation(smartLamp, false);
            }
        }
    }
}
