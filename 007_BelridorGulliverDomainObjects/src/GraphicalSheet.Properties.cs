/*
 * Holds one floor-plan sheet: its page size, view matrices, legend layout, background choice,
 * hidden flag and lazily fetched child drawings, and it creates canvas symbols for an area's
 * equipment. Size comes from the sheet's FloorPlanImage through DocumentSizeProvider, and
 * GetCalculatedSize falls back to D_PAGE_SIZE when no usable size or image file exists. Child
 * lists, the warehouse association and the area-without-graphics count are all built on first read
 * and then cached, so later changes must go through the matching update methods to be seen. The
 * static CreateGraphical*OfArea helpers place symbols on the area's DefaultParentFloor and return
 * the new objects. AddGraphicalTLinkNodes then adds the free T-link nodes that lie next to each
 * placed device.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class GraphicalSheet : GraphicalDomainObject<Area, IImageData>, IObjectActivationState
    {
        /// <summary>
        /// Fallback page size that GetCalculatedSize returns whenever the sheet has no usable size
        /// of its own.
        /// </summary>
        public static readonly Size D_PAGE_SIZE;

        /// <summary>
        /// Both matrices start as the identity, so a new sheet draws with no pan, zoom or rotation.
        /// </summary>
        private Matrix transformMatrix = Transform.Identity.Value;
        private Matrix canvasTransformMatrix = Transform.Identity.Value;

        /// <summary>
        /// Defaults to All until a stored or user value replaces it.
        /// </summary>
        private CrossFloorConnectionRequireType crossFloorConnectionRequire = CrossFloorConnectionRequireType.All;
        /// <summary>
        /// Default is a placeholder. GetSelectedBackground turns it into a concrete choice each
        /// time it is read, so this field may keep Default even while the UI shows Floorplan.
        /// </summary>
        private BackgroundType selectedBackground = BackgroundType.Default;

        /// <summary>
        /// Each LegendSetting backs the five legend properties of one layout: left, top, height,
        /// column width and column count.
        /// </summary>
        private LegendSetting systemLayoutLegendSetting = new LegendSetting();
        private LegendSetting areaTemplatesLegendSetting = new LegendSetting();
        private LegendSetting shadeDriveLayoutLegendSetting = new LegendSetting();

        /// <summary>
        /// Private Constructor for Deserialization purpose.
        /// </summary>
        private GraphicalSheet() : base(ObjectType.FloorPlan, GraphicalItemType.FloorPlan)
        {
        }

        /// <summary>
        /// Private Constructor for Creation purpose.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="belridorParent"></param>
        private GraphicalSheet(string name, ProjectDomainObjectBase belridorParent) :
            base(ObjectType.FloorPlan, GraphicalItemType.FloorPlan, name, belridorParent)
        {
            //default value
            this.floorSetting = FloorSetting.CreateDefaultFloorSetting();
        }

        #region Relationships

        /// <summary>
        /// Lazy reference to the stored FloorPlanImage. When it has not been set, DrawingData falls
        /// back to whatever the base class holds.
        /// </summary>
        private ReferenceLazyLoad<UInt32, ObjectType, FloorPlanImage> drawingData;
        /// <summary>
        /// Other members cast this value to FloorPlanImage. Any other IImageData leaves the sheet
        /// without a derived size and without the file-existence check.
        /// </summary>
        public override IImageData DrawingData
        {
            get
            {
                if (drawingData != null) return drawingData.Value;
                else return base.DrawingData;
            }
            internal set
            {
                // The setter goes through SetProperty by name instead of assigning a field, so the
                // base framework handles the change.
                SetProperty("DrawingData", value);
            }
        }

        private Size size;
        public Size Size
        {
            get
            {
                // A zero width or height counts as not yet known. Each read retries SetSize, and
                // when DrawingData is not a FloorPlanImage the size stays 0×0 and the next read
                // tries again.
                if (size.Width == 0 || size.Height == 0)
                {
                    SetSize();
                }

                return size;
            }
            private set
            {
                // This setter is private. Outside code sets the size through SetSize(Size) or the
                // lazy lookup in the getter.
                SetProperty("Size", value);
            }
        }

        /// <summary>
        /// Reads the page size from the image file, using its path, page number and
        /// pixels-per-inch. It does nothing when DrawingData is not a FloorPlanImage.
        /// </summary>
        private void SetSize()
        {
            FloorPlanImage floorPlanImage = (this.DrawingData as FloorPlanImage);
            if (floorPlanImage != null)
            {
                this.Size = DocumentSizeProvider.GetSize(floorPlanImage.AbsoluteImagePath, floorPlanImage.PageNumber, floorPlanImage.PixelPerInch);
            }
        }

        /// <summary>
        /// Lets code in this assembly store a known size directly, which skips the file lookup the
        /// getter would otherwise do.
        /// </summary>
        internal void SetSize(Size newSize)
        {
            this.Size = newSize;
        }

        /// <summary>
        /// Matrix is a struct, so the getter hands back a copy. Editing the returned value changes
        /// nothing on the sheet until it is assigned back through the setter.
        /// </summary>
        public Matrix TransformMatrix
        {
            get
            {
                return transformMatrix;
            }
            set
            {
                SetProperty("TransformMatrix", value);
            }
        }

        /// <summary>
        /// Kept apart from TransformMatrix and follows the same copy semantics: a changed canvas
        /// transform has to be assigned back to take effect.
        /// </summary>
        public Matrix CanvasTransformMatrix
        {
            get
            {
                return canvasTransformMatrix;
            }
            set
            {
                SetProperty("CanvasTransformMatrix", value);
            }
        }

        /// <summary>
        /// State of lighting activation has been copied from the project.
        /// </summary>
        public ObjectActivationState ObjectActivationState
        {
            get
            {
                // Backing field objectActivationState. The setter uses the same property name
                // constant as the project.
                return objectActivationState;
            }
            set
            {
                SetProperty(ObjectActivationStatePropertyName, value);
            }
        }

        /// <summary>
        /// The legend properties below all read from one of the three LegendSetting objects and
        /// write by property name through SetProperty. Left, top, height, column width and column
        /// count are kept separately for each layout.
        /// </summary>
        public double SystemLayoutLegendLeft
        {
            get
            {
                return systemLayoutLegendSetting.LegendLeft;
            }
            set
            {
                SetProperty("SystemLayoutLegendLeft", value);
            }
        }

        public double SystemLayoutLegendTop
        {
            get
            {
                return systemLayoutLegendSetting.LegendTop;
            }
            set
            {
                SetProperty("SystemLayoutLegendTop", value);
            }
        }
        
        public double SystemLayoutLegendHeight
        {
            get
            {
                return systemLayoutLegendSetting.LegendHeight;
            }
            set
            {
                SetProperty("SystemLayoutLegendHeight", value);
            }
        }

        public double SystemLayoutLegendColumnWidth
        {
            get
            {
                return systemLayoutLegendSetting.LegendColumnWidth;
            }
            set
            {
                SetProperty("SystemLayoutLegendColumnWidth", value);
            }
        }
        
        /// <summary>
        /// When there is not enough space to show the legend container with the current layout,
        /// this property will come into play
        /// </summary>
        public int SystemLayoutLegendColumnCount
        {
            // Read the same way as the other legend values. No width or space check is done here.
            get
            {
                return systemLayoutLegendSetting.LegendColumnCount;
            }
            set
            {
                SetProperty("SystemLayoutLegendColumnCount", value);
            }
        }

        /// <summary>
        /// Same pattern as the system layout legend, backed by areaTemplatesLegendSetting.
        /// </summary>
        public double AreaTemplatesLegendLeft
        {
            get
            {
                return areaTemplatesLegendSetting.LegendLeft;
            }
            set
            {
                SetProperty("AreaTemplatesLegendLeft", value);
            }
        }

        public double AreaTemplatesLegendTop
        {
            get
            {
                return areaTemplatesLegendSetting.LegendTop;
            }
            set
            {
                SetProperty("AreaTemplatesLegendTop", value);
            }
        }

        public double AreaTemplatesLegendHeight
        {
            get
            {
                return areaTemplatesLegendSetting.LegendHeight;
            }
            set
            {
                SetProperty("AreaTemplatesLegendHeight", value);
            }
        }

        public double AreaTemplatesLegendColumnWidth
        {
            get
            {
                return areaTemplatesLegendSetting.LegendColumnWidth;
            }
            set
            {
                SetProperty("AreaTemplatesLegendColumnWidth", value);
            }
        }

        /// <summary>
        /// When there is not enough space to show the legend container with the current layout,
        /// this property will come into play
        /// </summary>
        public int AreaTemplatesLegendColumnCount
        {
            get
            {
                return areaTemplatesLegendSetting.LegendColumnCount;
            }
            set
            {
                SetProperty("AreaTemplatesLegendColumnCount", value);
            }
        }

        /// <summary>
        /// Same pattern again, backed by shadeDriveLayoutLegendSetting.
        /// </summary>
        public double ShadeDriveLayoutLegendLeft
        {
            get
            {
                return shadeDriveLayoutLegendSetting.LegendLeft;
            }
            set
            {
                SetProperty("ShadeDriveLayoutLegendLeft", value);
            }
        }

        public double ShadeDriveLayoutLegendTop
        {
            get
            {
                return shadeDriveLayoutLegendSetting.LegendTop;
            }
            set
            {
                SetProperty("ShadeDriveLayoutLegendTop", value);
            }
        }

        public double ShadeDriveLayoutLegendHeight
        {
            get
            {
                return shadeDriveLayoutLegendSetting.LegendHeight;
            }
            set
            {
                SetProperty("ShadeDriveLayoutLegendHeight", value);
            }
        }

        public double ShadeDriveLayoutLegendColumnWidth
        {
            get
            {
                return shadeDriveLayoutLegendSetting.LegendColumnWidth;
            }
            set
            {
                SetProperty("ShadeDriveLayoutLegendColumnWidth", value);
            }
        }

        /// <summary>
        /// When there is not enough space to show the legend container with the current layout,
        /// this property will come into play
        /// </summary>
        public int ShadeDriveLayoutLegendColumnCount
        {
            get
            {
                return shadeDriveLayoutLegendSetting.LegendColumnCount;
            }
            set
            {
                SetProperty("ShadeDriveLayoutLegendColumnCount", value);
            }
            
        }

        /// <summary>
        /// Read straight from the field. Changes go through SetProperty by name.
        /// </summary>
        public CrossFloorConnectionRequireType CrossFloorConnectionRequire
        {
            get
            {
                return crossFloorConnectionRequire;
            }
            set
            {
                SetProperty("CrossFloorConnectionRequire", value);
            }
        }

        #region Child Relationships
        #region GraphicalDomainObject
        /// <summary>
        /// Null until first use. The property below then builds the list and loads it once.
        /// </summary>
        private GraphicalDomainObjectList childGraphicalObjects;

        private GraphicalDomainObjectList ChildGraphicalObjects
        {
            get
            {
                // The list is built and fetched on first access only. Later reads return the same
                // instance and never fetch again here.
                if (childGraphicalObjects == null)
                {
                    childGraphicalObjects = new GraphicalDomainObjectList(this, "ChildGraphicalObjects");
                    childGraphicalObjects.Fetch();
                }
                return childGraphicalObjects;
            }
        }

        /// <summary>
        /// Returns Child Graphical objects NOT coordinating to a graphical Line.  For example - PowerSuppy, Wago PM etc.
        /// </summary>
        public BelridorObservableReadOnlyCollection<GraphicalDomainObjectBase> ObservableGraphicalObjects
        {
            // A read-only observable view, so callers can watch the contents but must use this
            // sheet's add methods to change them.
            get { return ChildGraphicalObjects.GetObservableContents(); }
        }
        #endregion

        #region GraphicalLine
        private GraphicalLineList childGraphicalLines;

        private GraphicalLineList ChildGraphicalLines
        {
            get
            {
                // Lines, perimeters and clouds use the same build-and-fetch-once pattern as the
                // other child lists.
                if (childGraphicalLines == null)
                {
                    childGraphicalLines = new GraphicalLineList(this, "ChildGraphicalLines");
                    childGraphicalLines.Fetch();
                }
                return childGraphicalLines;
            }
        }
        #endregion

        #region GraphicalPerimeter
        private GraphicalPerimeterList childGraphicalPerimeters;

        private GraphicalPerimeterList ChildGraphicalPerimeters
        {
            get
            {
                if (childGraphicalPerimeters == null)
                {
                    childGraphicalPerimeters = new GraphicalPerimeterList(this, "ChildGraphicalPerimeters");
                    childGraphicalPerimeters.Fetch();
                }
                return childGraphicalPerimeters;
            }
        }
        #endregion

        #region GraphicalCloud
        private GraphicalCloudList childGraphicalClouds;

        private GraphicalCloudList ChildGraphicalClouds
        {
            get
            {
                if (childGraphicalClouds == null)
                {
                    childGraphicalClouds = new GraphicalCloudList(this, "ChildGraphicalClouds");
                    childGraphicalClouds.Fetch();
                }
                return childGraphicalClouds;
            }
        }
        #endregion

        /// <summary>
        /// Reading any of these views forces its child list to load.
        /// </summary>
        public BelridorObservableReadOnlyCollection<GraphicalLine> ObservableGraphicalLines
        {
            get { return ChildGraphicalLines.GetObservableContents(); }
        }
        public BelridorObservableReadOnlyCollection<GraphicalPerimeter> ObservableGraphicalPerimeters
        {
            get { return ChildGraphicalPerimeters.GetObservableContents(); }
        }
        public BelridorObservableReadOnlyCollection<GraphicalCloud> ObservableGraphicalClouds
        {
            get { return ChildGraphicalClouds.GetObservableContents(); }
        }

        /// <summary>
        /// Returns Size only when both dimensions are nonzero and either there is no FloorPlanImage
        /// or its file exists on disk. Otherwise it returns D_PAGE_SIZE. For example, a stored
        /// 1200×800 size whose image path no longer exists gives D_PAGE_SIZE. Reading Size here can
        /// itself trigger the file size lookup.
        /// </summary>
        public Size GetCalculatedSize()
        {
            if (this.Size.Width != 0 && this.Size.Height != 0)
            {
                FloorPlanImage floorPlanImage = (this.DrawingData as FloorPlanImage);
                // A null image is accepted as-is. An image whose path is empty or whose file is
                // missing drops through to the default.
                if (floorPlanImage == null || (!string.IsNullOrEmpty(floorPlanImage.AbsoluteImagePath) && File.Exists(floorPlanImage.AbsoluteImagePath)))
                {
                    return this.Size;
                }
            }

            return D_PAGE_SIZE;
        }

        /// <summary>
        /// The floor-plan image children use the same lazy build-and-fetch pattern as the graphical
        /// child lists.
        /// </summary>
        private FloorPlanImageList childFloorPlanImages;

        private FloorPlanImageList ChildFloorPlanImages
        {
            get
            {
                if (childFloorPlanImages == null)
                {
                    childFloorPlanImages = new FloorPlanImageList(this, "ChildFloorPlanImages");
                    childFloorPlanImages.Fetch();
                }
                return childFloorPlanImages;
            }
        }

        public BelridorObservableReadOnlyCollection<FloorPlanImage> ObservableFloorPlanImages
        {
            get { return ChildFloorPlanImages.GetObservableContents(); }
        }
        #endregion
        #endregion

        /// <summary>
        /// True only when the association exists and holds an Area. Reading AssignedWarehouseRef
        /// builds the association on first use, with FetchAssignedWarehouse as its loader.
        /// </summary>
        public bool IsWareHouseAreaExist => AssignedWarehouseRef != null && AssignedWarehouseRef.AssociationItem != null;

        /// <summary>
        /// Return the warehouse area that assigned to this floorplan. If the wh area is not existed, create one.
        /// </summary>
        /// <returns></returns>
        public Area GetWarehouseArea()
        {
            // When no warehouse area is found, one is created on the associated area. Its
            // localized default name is made unique by GetNextAvailableNameInList, and it is then
            // assigned to this sheet.
            if (!this.IsWareHouseAreaExist)
            {
                var addingWarehouseAreaName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.GVOGeneratedWarehouseAreaName, null);
                var addingAreaResult = this.AssociatedDomainObject.AddNewArea(this.AssociatedDomainObject.GetNextAvailableNameInList(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.Area, addingWarehouseAreaName));
                this.AssignWarehouse(addingAreaResult);
            }
            // Relies on AssignWarehouse having filled the association, so the same area comes back
            // on later calls.
            return this.AssignedWarehouseRef.AssociationItem;
        }
        
        #region AssignedWarehouse (Project)
        /// <summary>
        /// Links this sheet to its warehouse Area. Built on demand by CreateAssignedWarehouse.
        /// </summary>
        private Association<Area, GraphicalSheet> assignedWarehouseRef;

        private Association<Area, GraphicalSheet> AssignedWarehouseRef
        {
            get
            {
                if (assignedWarehouseRef == null)
                {
                    CreateAssignedWarehouse();
                }
                return assignedWarehouseRef;
            }
        }

        /// <summary>
        /// Short-circuits on the first true result. Each Any() that runs forces that child list to
        /// be built and fetched.
        /// </summary>
        public override bool HasChildGraphicalObjects
        {
            get
            {
                return base.HasChildGraphicalObjects || this.ChildGraphicalObjects.Any() || this.ChildGraphicalLines.Any() || this.ChildGraphicalPerimeters.Any() || this.ChildGraphicalClouds.Any();
            }
        }
        #endregion
        
        #region UndefinedFixtureAssignmentCount

        public UInt32 UndefinedFixtureAssignmentCount
        {
            get
            {
                // Looks up this floor's count in the project-wide table by id. This sheet keeps no
                // count of its own.
                return Project.Fetch().UndefinedFixtureAssignmentsCountOnFloors[id];
            }
        }

        #endregion
        #region UndefinedShadeCount

        public UInt32 UndefinedShadeCount
        {
            get
            {
                // Same project-wide lookup as above, from the shade table.
                return Project.Fetch().UndefinedShadeCountOnFloors[id];
            }
        }
        #endregion

        /// <summary>
        /// Updates the undefined fixture assignment contectual count for this floor.
        /// </summary>
        /// <param name="fixtureAssignmentID">The fixture assignment ID.</param>
        /// <param name="count">The count.</param>
        public void UpdateUndefinedFixtureAssignmentCount(UInt32 fixtureAssignmentID, UInt32 count)
        {
            // A positive count records it for this fixture assignment on this floor. Zero clears
            // the assignment's count through ClearContextualCount, which takes only the assignment
            // id. Either way, listeners are told the count changed.
            if (count > 0)
                Project.Fetch().UndefinedFixtureAssignmentsCountOnFloors.UpdateContextualCount(fixtureAssignmentID, this.Id, count);
            else
                Project.Fetch().UndefinedFixtureAssignmentsCountOnFloors.ClearContextualCount(fixtureAssignmentID);

            OnPropertyChanged("UndefinedFixtureAssignmentCount");
        }

        /// <summary>
        /// Null means not yet computed. After the first read it holds a cached value that changes
        /// only through UpdateAreaWithoutGraphicalObjectCountInternal.
        /// </summary>
        private int? areaWithoutGraphicalObjectCount;

        public int AreaWithoutGraphicalObjectCount
        {
            get 
            {
                // Computed once on first read. Later changes to areas or graphics are not seen
                // until an update method recomputes it.
                if (!this.areaWithoutGraphicalObjectCount.HasValue)
                {
                    this.areaWithoutGraphicalObjectCount = GetAreaWithoutGraphicalObjectCount();
                }
                
                return this.areaWithoutGraphicalObjectCount.Value;
            }
        }

        public double FloorHeight
        {
            get
            {
                // Reads from floorSetting. The creation constructor fills that with
                // FloorSetting.CreateDefaultFloorSetting.
                return floorSetting.Height;
            }
            set
            {
                SetProperty("FloorHeight", value);
            }
        }

        /// <summary>
        /// Get or set selected background in Canvastoollbar
        /// </summary>
        public BackgroundType SelectedBackground
        {
            // Never returns Default. GetSelectedBackground resolves it to Floorplan, Perimeter or
            // Generic.
            get
            {
                return this.GetSelectedBackground();
            }
            set
            {
                SetProperty("SelectedBackground", value);
            }
        }

        private ObjectActivationState objectActivationState;
        
        // Copy From : Project.ObjectActivationStatePropertyName
        private const string ObjectActivationStatePropertyName = "ObjectActivationState";

        /// <summary>
        /// Backing field for IsFloorHidden. Like the other properties, it changes through
        /// SetProperty by name.
        /// </summary>
        private bool isFloorHidden;

        public bool IsFloorHidden
        {
            get { return this.isFloorHidden; }
            set { SetProperty("IsFloorHidden", value); }
        }
        /// <summary>
        /// Asks the associated area for its parent floor on each read, so nothing is cached here.
        /// OnParentFloorNameChanged raises the change notification for it.
        /// </summary>
        public Area ParentFloor
        {
            get
            {
                return this.AssociatedDomainObject.GetParentFloor();
            }
        }

        /// <summary>
        /// Get current setting from canvas background or working 
        /// setting when the floor is loaded or not selected.
        /// </summary>
        /// <returns></returns>
        private BackgroundType GetSelectedBackground()
        {
            // An explicit choice is returned as-is. Default picks the first available in this
            // order: floor plan image, then perimeter, then generic. For example, with no floor
            // plan but a perimeter available, Perimeter is returned.
            BackgroundType result = this.selectedBackground;

            if (result == BackgroundType.Default)
            {
                if (this.isFloorPlanBackgroundAvailable())
                {
                    result = BackgroundType.Floorplan;
                }
                else if (this.isPerimeterBackgroundAvailable())
                {
                    result = BackgroundType.Perimeter;
                }
                else
                {
                    result = BackgroundType.Generic;
                }
            }

            return result;
        }

        /// <summary>
        /// Recomputes the cached count and raises the change so bound views refresh. The parent and
        /// child update methods below call this on each related sheet.
        /// </summary>
        private void UpdateAreaWithoutGraphicalObjectCountInternal()
        {
            this.areaWithoutGraphicalObjectCount = GetAreaWithoutGraphicalObjectCount();
            OnPropertyChanged(nameof(AreaWithoutGraphicalObjectCount));
        }

        private void UpdateAreaWithoutGraphicalObjectCountForParentSheets()
        {
            // Walks up the BelridorParent chain while each parent is an Area, refreshing the count
            // on every ancestor that is a sheet. The walk stops at the first parent that is not an
            // Area.
            Area parent = this.AssociatedDomainObject.BelridorParent as Area;
            while (parent != null)
            {
                if(parent.IsSheet())
                {
                    ((parent.DefaultAssignedGraphicalObject) as GraphicalSheet).UpdateAreaWithoutGraphicalObjectCountInternal();
                }

                parent = parent.BelridorParent as Area;
            }
        }

        private void UpdateAreaWithoutGraphicalObjectCountForChildSheets()
        {
            // Refreshes the count on every child floor area's default sheet, using the areas
            // returned by GetAllChildFloorAreas.
            foreach (Area child in this.AssociatedDomainObject.GetAllChildFloorAreas())
            {
                (child.DefaultAssignedGraphicalObject as GraphicalSheet).UpdateAreaWithoutGraphicalObjectCountInternal();
            }
        }

        private int GetAreaWithoutGraphicalObjectCount()
        {
            // Counts the leaf areas under this floor that have no assigned graphical object.
            var areaWithoutGraphicalObject = this.AssociatedDomainObject.GetLeafAreaUnderFloor().Where(area => area.AssignedGraphicalObjectReadOnlyCollection.Count() == 0);
            int count = areaWithoutGraphicalObject.Count();

            // Takes one off the count when a warehouse area is assigned. For example, 5 leaf areas
            // with no graphics plus an existing warehouse gives 4. This check may load the
            // warehouse association from the database.
            if (this.IsWareHouseAreaExist)
            {
                count--;
            }

            return count;
        }

        private void CreateAssignedWarehouse()
        {
            // The association is built with FetchAssignedWarehouse as its loader, so the database
            // is queried only when the item is needed.
            assignedWarehouseRef = new Association<Area, GraphicalSheet>(this, "AssignedWarehouse", FetchAssignedWarehouse);
        }

        private void FetchAssignedWarehouse()
        {
            // Queries by this sheet's Id and reads the first row only. With no row, or a null
            // AreaID, nothing is loaded and IsWareHouseAreaExist stays false.
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_WarehouseAreaForGFP"))
            {
                provider.Add("@InpGraphicalFloorplanID", this.Id);

                IBelridorDataReader reader = provider.ExecuteReader();
                if (reader.Read())
                {
                    UInt32? assignedWarehouseID = reader.GetUInt32("AreaID");
                    if (assignedWarehouseID.HasValue)
                    {
                        // Uses the cached Area when one exists. Otherwise it builds one from the
                        // current reader row before loading it into the association.
                        Area assignedWarehouse = Area.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        if (assignedWarehouse != null)
                        {
                            assignedWarehouseRef.LoadItem(assignedWarehouse);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a new in-memory sheet through the creation constructor, which also sets a default
        /// FloorSetting. Nothing is read from or written to the database here.
        /// </summary>
        internal static GraphicalSheet Create(string name, ProjectDomainObjectBase belridorParent)
        {
            GraphicalSheet graphicalsheet = new GraphicalSheet(name, belridorParent);
            return graphicalsheet;
        }

        /// <summary>
        /// Takes the id from the GraphicalObjectId column of a reader already on a row.
        /// FetchInternal then builds the sheet from that row when it is not cached.
        /// </summary>
        internal static GraphicalSheet CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(reader.GetNotNullUInt32("GraphicalObjectId"), reader);
        }

        /// <summary>
        /// Passes no reader, so FetchInternal runs its own database query on a cache miss.
        /// </summary>
        public static GraphicalSheet Fetch(UInt32 id)
        {
            return FetchInternal(id, null);
        }

        private static GraphicalSheet FetchInternal(UInt32 id, IBelridorDataReader reader)
        {
            // Returns null for ids recorded in DeleteManager before looking in the cache, so a
            // sheet marked for deletion is never handed out.
            if (DeleteManager.IsContained(ObjectType.FloorPlan, id)) return null;

            GraphicalSheet graphicalsheet = Cache.GetCache().Get(ObjectType.FloorPlan, id) as GraphicalSheet;
            if (graphicalsheet == null)
            {
                if (reader == null)
                {
                    // On a cache miss with no reader, queries the sheet by id. If there is no row,
                    // graphicalsheet stays null and that null goes to ValidateAndReturn.
                    using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_GraphicalFloorPlan"))
                    {
                        provider.Add("@InpGraphicalObjectId", id);
                        reader = provider.ExecuteReader();
                        if (reader.Read())
                        {
                            graphicalsheet = FetchGraphicalDomainObject(reader);
                        }
                    }
                }
                else
                {
                    // A supplied reader is used on its current row. Read() is not called here, so
                    // the caller must already have moved to the row.
                    graphicalsheet = FetchGraphicalDomainObject(reader);
                }
            }

            // Every path, including a cache hit, passes through ValidateAndReturn before
            // returning.
            return ValidateAndReturn(graphicalsheet);
        }

        private static GraphicalSheet FetchGraphicalDomainObject(IBelridorDataReader reader)
        {
            // Uses the deserialization constructor, which sets no default FloorSetting. All state
            // comes from InitializeFromDatabase.
            GraphicalSheet graphicalsheet = new GraphicalSheet();
            graphicalsheet.InitializeFromDatabase(reader);
            return graphicalsheet;
        }

        /// <summary>
        /// Gathers new canvas symbols for the area in a fixed order: devices and shades, then
        /// fixture assignments and switch-leg groups (only when the product type shows fixtures on
        /// the canvas), then emitter fixtures, then smart lamps. Only objects made in this call are
        /// returned.
        /// </summary>
        public static List<GraphicalObjectBase> CreateGraphicalObjectofArea(Area targetArea)
        {
            List<GraphicalObjectBase> graphicalObjects = new List<GraphicalObjectBase>();
            graphicalObjects.AddRange(GraphicalSheet.CreateGraphicalDeviceAndShadeofArea(targetArea));
            if (GulliverConfiguration.Instance.ProductType.IsFixturesVisibleOnCanvas())
            {
                graphicalObjects.AddRange(GraphicalSheet.CreateGraphicalSwitchLegofArea(targetArea));
            }

            graphicalObjects.AddRange(GraphicalSheet.CreateGraphicalEmitterOfArea(targetArea));
            graphicalObjects.AddRange(GraphicalSheet.CreateGraphicalSmartLampOfArea(targetArea));

            return graphicalObjects;
        }

        private static List<GraphicalObjectBase> CreateGraphicalDeviceAndShadeofArea(Area targetArea)
        {
            List<GraphicalObjectBase> graphicalObjects = new List<GraphicalObjectBase>();

            // Every symbol is added to the target area's DefaultParentFloor, not to any particular
            // sheet instance.
            GraphicalSheet parentSheet = targetArea.DefaultParentFloor;

            foreach (ControlStation controlStation in targetArea.ObservableControlStations)
            {
                // Skips stations that already have a default graphical object, so no second symbol
                // is made for them.
                if (controlStation.DefaultAssignedGraphicalObject == null)
                {
                    // A station is placed only if every device's model can render on the canvas. A
                    // station with no devices passes this check, because All on an empty set is
                    // true.
                    if (controlStation.ObservableControlStationDevices.All(cs => cs.ModelInfo.CanRenderOnCanvas()))
                    {
                        var gdo = parentSheet.AddNewGraphicalObject(GraphicalItemType.ControlStation, controlStation);
                        graphicalObjects.Add(gdo);

                        // Right after placing the station, adds the free T-link nodes next to its
                        // devices on the same sheet.
                        AddGraphicalTLinkNodes(graphicalObjects, parentSheet, gdo);
                    }
                }
            }

            foreach (SensorBase sensor in targetArea.ObservableSensors)
            {
                if (sensor.DefaultAssignedGraphicalObject == null && sensor.ModelInfo.CanRenderOnCanvas())
                {
                    graphicalObjects.Add(parentSheet.AddNewGraphicalObject(GraphicalItemType.Sensor, sensor));
                }
            }

            foreach (Enclosure enclosure in targetArea.ObservableEnclosures)
            {
                if (enclosure.DefaultAssignedGraphicalObject == null && enclosure.ModelInfo.CanRenderOnCanvas())
                {
                    if (enclosure.ModelInfo.EnclosureInfo != null && !enclosure.IsAutoGeneratedBallast)
                    {
                        var gdo = parentSheet.AddNewGraphicalObject(GraphicalItemType.Enclosure, enclosure);
                        graphicalObjects.Add(gdo);
                        AddGraphicalTLinkNodes(graphicalObjects, parentSheet, gdo);
                    }
                }
            }

            // Only ShadeSwitchLeg entries among the switch legs get symbols here. Other switch
            // legs are handled by CreateGraphicalSwitchLegofArea.
            foreach (ShadeSwitchLeg shadeSwitchLeg in targetArea.ObservableSwitchLegs.OfType<ShadeSwitchLeg>())
            {
                if (shadeSwitchLeg.DefaultAssignedGraphicalObject == null)
                {
                    graphicalObjects.Add(parentSheet.AddNewGraphicalObject(GraphicalItemType.ShadeSwitchLeg, shadeSwitchLeg));
                }
            }

            return graphicalObjects;
        }

        /// <summary>
        /// For each T-tap connection of the placed object, this finds the T-link node of the device
        /// on that connection, then adds canvas symbols for the device-less nodes next to it on the
        /// same T-link. The upstream branch node may also be added.
        /// </summary>
        private static void AddGraphicalTLinkNodes(List<GraphicalObjectBase> graphicalObjects, GraphicalSheet parentSheet, GraphicalDomainObjectBase graphicalObjectAfterWhichToTTap)
        {
            foreach (IConnection connection in GetTTapSupportedConnections(graphicalObjectAfterWhichToTTap.GetAssignedLinksThatSupportCanvasConnections().ToList()))
            {
                TLinkNode tLinkNodeOfDevice = null;

                // Tries the first connectable already wired on this connection. When there is one,
                // its device supplies the visible T-link node.
                var connectedConnectable = ((IGraphicalDomainObject)graphicalObjectAfterWhichToTTap).ConnectionInfo.GetConnectedConnectables(connection).FirstOrDefault();
                if (connectedConnectable != null)
                {
                    tLinkNodeOfDevice = DomainObjectUtilities.GetDeviceFromConnectable(connectedConnectable).GetVisibleTLinkNodeForDevice(null);
                }
                else
                {
                    IGraphicalDomainObject graphicalDomainObject = (IGraphicalDomainObject)graphicalObjectAfterWhichToTTap;
                    // With nothing wired, and only when processor-wired link connections exist,
                    // falls back to the last device node on the link's T-link whose device is a
                    // child of this object's associated domain object.
                    if (graphicalDomainObject.ConnectionInfo.GetProcessorWiredLinkConnections().Any())
                    {
                        ProjectDomainObjectBase enclosure = graphicalDomainObject.GetAssociatedDomainObject();
                        tLinkNodeOfDevice = ((Link)connection).TLink.ChildTLinkNodesWithoutShades.LastOrDefault(node => node.TLinkNodeType == TLinkNodeType.Device && node.GetAssociatedDevice().BelridorParent == enclosure);
                    }
                }

                if (tLinkNodeOfDevice != null)
                {
                    // The node's parent is its T-link. That T-link's parent, when it is a
                    // TLinkNode, is the upstream node the branch hangs from.
                    TLink tLinkOfDevice = (TLink)tLinkNodeOfDevice.BelridorParent;

                    TLinkNode prevTLinkNode = tLinkOfDevice.BelridorParent as TLinkNode;
                    if (prevTLinkNode != null)
                    {
                        // The upstream node is added only if it has no symbol on this sheet yet
                        // and a neighbouring device node, next or previous, has its device on this
                        // sheet. It is added through AddNewChildInternal and is not put in the
                        // returned list.
                        if (!prevTLinkNode.AssignedGraphicalObjectReadOnlyCollection.Any(gdo => gdo.DefaultParentFloor.Id == parentSheet.Id))
                        {
                            TLinkNode nextTlinkNode = prevTLinkNode.GetNextDeviceNode();
                            TLinkNode prevTlinkNode = prevTLinkNode.GetPreviousDeviceNode();

                            if (nextTlinkNode != null && nextTlinkNode.GetAssociatedDevice().DefaultParentFloor == parentSheet
                                || prevTlinkNode != null && prevTlinkNode.GetAssociatedDevice().DefaultParentFloor == parentSheet)
                            {
                                parentSheet.AddNewChildInternal(GraphicalItemType.TLinkNode, prevTLinkNode);
                            }
                        }
                    }

                    // Walks forward from the device's sort order. Device-less nodes without a
                    // symbol on this sheet are added, device-less nodes that already have one are
                    // skipped, and the walk stops at the next node that has a device.
                    foreach(TLinkNode tLinkNode in tLinkOfDevice.ChildTLinkNodesWithoutShades.Where(tLinkNode => tLinkNode.SortOrder > tLinkNodeOfDevice.SortOrder))
                    {
                        if (tLinkNode.GetAssociatedDevice() == null && !tLinkNode.GetAssignedGraphicalObject(parentSheet).Any())
                        {
                            graphicalObjects.Add(parentSheet.AddNewGraphicalObject(GraphicalItemType.TLinkNode, tLinkNode));
                        }
                        else if (tLinkNode.GetAssociatedDevice() != null)
                        {
                            break;
                        }
                    }
                    // When no node comes after the device, walks backward from the nearest lower
                    // sort order under the same rules. For example, with nodes 1 (device A), 2 (no
                    // device) and 3 (placed device), node 2 is added and the walk stops at node 1.
                    if (tLinkOfDevice.ChildTLinkNodesWithoutShades.Where(tLinkNode => tLinkNode.SortOrder > tLinkNodeOfDevice.SortOrder).Count() == 0)
                    {
                        foreach (TLinkNode tLinkNode in tLinkOfDevice.ChildTLinkNodesWithoutShades.Where(tLinkNode => tLinkNode.SortOrder < tLinkNodeOfDevice.SortOrder).OrderByDescending(tn => tn.SortOrder))
                        {
                            if (tLinkNode.GetAssociatedDevice() == null && !tLinkNode.GetAssignedGraphicalObject(parentSheet).Any())
                            {
                                graphicalObjects.Add(parentSheet.AddNewGraphicalObject(GraphicalItemType.TLinkNode, tLinkNode));
                            }
                            else if (tLinkNode.GetAssociatedDevice() != null)
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keeps links that require a T-tap link, and every power supply output. Any other
        /// connection type is dropped.
        /// </summary>
        private static IEnumerable<IConnection> GetTTapSupportedConnections(IEnumerable<IConnection> connections)
        {
            return connections.Where(conn =>
            {
                if (conn is Link)
                    return ((Link)conn).RequiresTTapLink;
                else if (conn is PowerSupplyOutput)
                    return true;

                return false;
            });
        }

        private static List<GraphicalObjectBase> CreateGraphicalSwitchLegofArea(Area targetArea)
        {
            List<GraphicalObjectBase> graphicalObjects = new List<GraphicalObjectBase>();

            GraphicalSheet parentSheet = targetArea.DefaultParentFloor;

            // Flattens the fixture assignments of all switch legs in the area into one sequence.
            IEnumerable<FixtureAssignment> fixtureAssignments = targetArea.ObservableSwitchLegs.SelectMany(swl => swl.ObservableFixtureAssignments);

            foreach (FixtureAssignment fixtureAssignment in fixtureAssignments)
            {
                SwitchLeg switchLeg = fixtureAssignment.BelridorParent as SwitchLeg;

                // An assignment gets its own symbol only when it has none yet, its switch leg
                // belongs to no switch-leg group, and it supports a graphical object. Grouped legs
                // are drawn through their group instead.
                if (fixtureAssignment.DefaultAssignedGraphicalObject == null && switchLeg.GetAssociatedSwitchLegGroups().Count == 0 && fixtureAssignment.SupportGraphicalObject())
                {
                    graphicalObjects.Add(parentSheet.AddNewGraphicalObject(GraphicalItemType.FixtureAssignment, fixtureAssignment));
                }
            }

            // Each group with no assigned graphical object gets a single SwitchLegGroup symbol.
            foreach (SwitchLegGroup switchLegGroup in targetArea.ObservableSwitchLegGroups.Where(swlG => swlG.GetAssignedGraphicalObject() == null))
            {
                graphicalObjects.Add(parentSheet.AddNewGraphicalObject(GraphicalItemType.SwitchLegGroup, switchLegGroup));
            }

            return graphicalObjects;
        }

        private static List<GraphicalObjectBase> CreateGraphicalEmitterOfArea(Area targetArea)
        {
            List<GraphicalObjectBase> graphicalObjects = new List<GraphicalObjectBase>();

            GraphicalSheet parentSheet = targetArea.DefaultParentFloor;

            // Emitter fixtures are not filtered by group membership, unlike switch-leg fixtures.
            // Each one needs only to have no symbol yet and to support one.
            IEnumerable<FixtureAssignment> fixtureAssignments = targetArea.ObservableEmitters.SelectMany(emitter => emitter.ObservableFixtureAssignments);

            foreach (FixtureAssignment fixtureAssignment in fixtureAssignments)
            {
                if (fixtureAssignment.DefaultAssignedGraphicalObject == null && fixtureAssignment.SupportGraphicalObject())
                {
                    graphicalObjects.Add(parentSheet.AddNewGraphicalObject(GraphicalItemType.FixtureAssignment, fixtureAssignment));
                }
            }

            return graphicalObjects;
        }

        private static List<GraphicalObjectBase> CreateGraphicalSmartLampOfArea(Area targetArea)
        {
            List<GraphicalObjectBase> graphicalObjects = new List<GraphicalObjectBase>();

            GraphicalSheet parentSheet = targetArea.DefaultParentFloor;

            // Smart lamps without a default graphical object are placed with no model render
            // check.
            foreach (SmartLamp smartLamp in targetArea.ObservableSmartLamps)
            {
                if (smartLamp.DefaultAssignedGraphicalObject == null)
                {
                    graphicalObjects.Add(parentSheet.AddNewGraphicalObject(GraphicalItemType.SmartLamp, smartLamp));
                }
            }

            return graphicalObjects;
        }

        internal void OnParentFloorNameChanged()
        {
            // Raises the ParentFloor change so bindings read the new name, since the property
            // holds no cached value of its own.
            OnPropertyChanged(nameof(this.ParentFloor));
        }

        /// <summary>
        /// Sends the new annotation shape to the child list that matches the object type: lines,
        /// notes, perimeters or clouds. Any other type throws NotSupportedException with a
        /// localized message naming both types.
        /// </summary>
        internal ProjectDomainObjectBase AddNewGraphicalObjectInternal(ObjectType objectType, IShapeData shapeData, AnnotationTemplate annotationTemplate)
        {
            ProjectDomainObjectBase addedObject;
            switch (objectType)
            {
                case ObjectType.GraphicalLine:
                    addedObject = this.ChildGraphicalLines.AddNew(shapeData, annotationTemplate);
                    break;
                case ObjectType.GraphicalNote:
                    addedObject = this.ChildGraphicalNotes.AddNew(shapeData, annotationTemplate);
                    break;
                case ObjectType.GraphicalPerimeter:
                    addedObject = this.ChildGraphicalPerimeters.AddNew(shapeData, annotationTemplate);
                    break;
                case ObjectType.GraphicalCloud:
                    addedObject = this.ChildGraphicalClouds.AddNew(shapeData, annotationTemplate);
                    break;
                default:
                    throw new NotSupportedException(stringManager.GetExceptionString(I18NStringKey.CannotGenerateGraphicalObjectForThisLutrontype, objectType.ToString(), ObjectType.ToString()));
            }

            return addedObject;
        }
    }
}
