/*
 * Keeps a closed outline polygon together with its interior wall lines and area markers, and finds
 * which walls and pixels belong to each marker's room by flood-filling the integer grid from the
 * marker. The outline, lines and markers are child shapes held in a lazily fetched list. Adding or
 * removing a line, loading from the database, or assigning a wall all re-run the fill for every
 * marker. Each fill collects the reachable points, the lines it touched and the markers it met.
 * AssociateShapeToDomainObject then gives those points to the marker and records the marker on
 * each bounding line. Static fetch methods read containers through the object cache or the
 * database, and WriteProperties writes one back.
 */
#nullable disable
namespace Belridor.Gulliver.DomainObjects.PartitionToolDomainObjects
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Drawing;
    using Belridor.Gulliver.Infrastructure.CommandFramework;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.ExceptionFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.PCDesigner.DatabaseAccessServices;
    using Belridor.Gulliver.DomainObjects.BusinessRules;
    using Belridor.Gulliver.DomainObjects.Commands;
    using Belridor.Gulliver.Infrastructure.GuiFramework;
    using Belridor.Gulliver.Infrastructure.CachingFramework;
    /// <summary>
    /// This is a class representing a polygon( closed shape with 3 or more points). 
    /// </summary>
    public class ShapeContainer : ProjectDomainObjectBase, IDrawable
    {
        static ShapeContainer()
        {
            // Registers the two business rules once for the whole type: one checks the container's
            // own shape and one rejects partition walls that cross; the rule classes decide what
            // each check does.
            ValidShapeContainerRule.Create(typeof(ShapeContainer), false, I18NStringKey.STID_BR_INVALID_SHAPE_CONTAINER);
            PartitionWallsMustNotCrossEachOther.Create(typeof(ShapeContainer), false, I18NStringKey.STID_BR_INVALID_PARTITION_WALLS);
        }

        #region Private Fields
        private Color color = Color.Black;
        /// <summary>
        /// Backing field for the lazily fetched child list. It stays null until ChildShapes is
        /// first read, which is why AddPolygon and AddAreaPointShape read this field directly after
        /// their command has run.
        /// </summary>
        private ShapeList childShapes;

        /// <summary>
        /// Buffers that the filtering getters clear and refill on every call. The read-only views
        /// they return wrap these same lists, so a later call to the same getter changes an earlier
        /// view too; callers that add or delete while iterating first copy the view into an array.
        /// </summary>
        private List<LineShape> listOfLineShapes = new List<LineShape>();
        private List<AreaPointShape> listOfAreaPointShapes = new List<AreaPointShape>();
        private List<Shape> listOfDescendantShapes = new List<Shape>();
        /// <summary>
        /// Work queue shared by StartFloodFill and its per-point helpers. Each start method drains
        /// it to empty before returning, so it is always empty between fills.
        /// </summary>
        private Queue queueForPointsToCallFloodFill = new Queue();


        /// <summary>
        /// Used in place of a zero width or height, so a fill with no known canvas size covers
        /// 0..800 on each axis.
        /// </summary>
        private const int DefaultHeightOrWidthOfCanvas = 800;

        /// <summary>
        /// Set during a fill by GetEncounteredLineShapesInList and reset at the start of every
        /// fill, so it reflects only the most recent fill on this instance.
        /// </summary>
        private bool lineShapesCrossEachOther = false;
        /// <summary>
        /// Visited flags indexed [x, y] and sized one larger than the canvas on each axis, so both
        /// 0 and the full width or height are valid indices.
        /// </summary>
        private bool[,] pointsAlreadyChecked;
        /// <summary>
        /// Canvas bounds kept from the last fill. StartFloodFillForAllAreaPointShapes passes these
        /// back in, so until a caller supplies a size they stay 0 and fall back to the default.
        /// </summary>
        private int widthOfCanvas;
        private int heightOfCanvas;
        /// <summary>
        /// Point last taken from the queue. It is held in a field, so two fills must not run on one
        /// instance at the same time.
        /// </summary>
        private Point pointFromQueue;


        #endregion

        #region Constructors
        /// <summary>
        /// Used only by FetchInternal. It sets the object type and nothing else, and
        /// InitializeFromDatabase fills the remaining fields.
        /// </summary>
        private ShapeContainer()
        {
            ObjectType = ObjectType.ShapeContainer;
        }

        /// <summary>
        /// Creates a new container through the base constructor and immediately adds its outline,
        /// so the polygon is always the first child shape.
        /// </summary>
        private ShapeContainer(string name, ProjectDomainObjectBase belridorParent, List<Point> points)
            : base(ObjectType.ShapeContainer, name, belridorParent)
        {
            // Runs a command that adds the outline as a child PolygonShape; ContainerPolygonShape
            // later relies on it being at index 0.
            AddPolygon(points);
        }

        #endregion

        #region Public Properties

        public Color Color
        {
            get
            {
                return color;
            }
            set
            {
                if (color != value)
                {
                    color = value;
                }
            }
        }


        /// <summary>
        /// This will give me whether the lines are crossing each other or not. if the method is not called, then lineShapesCrossEachOther is initialized as false.
        /// Otherwise, it will be set in the FloodFill method
        /// </summary>
        public bool LinShapesCrossEachOther
        {
            get
            {
                return lineShapesCrossEachOther;
            }
        }

        /// <summary>
        /// Using this property, we can fetch the polygon, since ShapeContainer is basically a polygon with some extra functionalites.
        /// </summary>
        public PolygonShape ContainerPolygonShape
        {
            get
            {
                // Returns the outline only when the first child is a PolygonShape. The methods
                // below that delegate to it require such a child.
                if (ChildShapes.Count != 0)
                {
                    if (ChildShapes[0] != null && ChildShapes[0] is PolygonShape)
                    {
                        return (PolygonShape)ChildShapes[0];
                    }
                    else return null;
                }
                else return null;
            }
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// Lazy-loaded ShapeList that contains all the Shape children
        /// </summary>
        private ShapeList ChildShapes
        {
            get
            {
                // The first access creates the list and fetches the stored children. Every later
                // access returns that same list, including children added since.
                if (childShapes == null)
                {
                    childShapes = new ShapeList(this, "ChildShapes");
                    childShapes.Fetch();
                }
                return childShapes;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets the ChildShapes value
        /// </summary>
        public ReadOnlyCollection<Shape> GetChildShapes()
        {
            return ChildShapes.GetContents();
        }
        /// <summary>
        /// gets the descendants of all child shapes.
        /// </summary>
        /// <returns></returns>
        public ReadOnlyCollection<Shape> GetDescendantShapes()
        {

            // Clears the shared buffer and rebuilds it depth-first in pre-order, so each shape
            // comes directly before its own descendants.
            listOfDescendantShapes.Clear();
            foreach (Shape shape in GetChildShapes())
            {
                LoadChildShapesInList(shape);
            }
            return listOfDescendantShapes.AsReadOnly();
        }

        /// <summary>
        /// recursion method adds descendants of a shape to the list
        /// </summary>
        /// <param name="shape"></param>
        private void LoadChildShapesInList(Shape shape)
        {
            // The shape is added before recursing, so for a child A with a child B, A appears
            // before B in the result.
            listOfDescendantShapes.Add(shape);
            foreach (Shape ShapeInShape in shape.GetChildShapes())
            {
                LoadChildShapesInList(ShapeInShape);
            }
        }

        /// <summary>
        /// this method returns the line shapes in the list of line shapes if there are any 
        /// </summary>
        /// <returns>list of line shapes</returns>
        public ReadOnlyCollection<LineShape> GetLineShapes()
        {
            // Filters the direct children by type in child order. Nested descendants are not
            // included.
            listOfLineShapes.Clear();
            foreach (Shape shape in GetChildShapes())
            {
                if (shape is LineShape)
                {
                    listOfLineShapes.Add((LineShape)shape);
                }
            }
            return listOfLineShapes.AsReadOnly();
        }

        /// <summary>
        /// this method returns the area point shapes in the list of line shapes if there are any 
        /// </summary>
        /// <returns>list of area point shapes</returns>

        public ReadOnlyCollection<AreaPointShape> GetAreaPointShapes()
        {
            // Filters the direct children by type, just as GetLineShapes does, so the order of
            // markers follows the order in which the children were added.
            listOfAreaPointShapes.Clear();
            foreach (Shape shape in GetChildShapes())
            {
                if (shape is AreaPointShape)
                {
                    listOfAreaPointShapes.Add((AreaPointShape)shape);
                }
            }
            return listOfAreaPointShapes.AsReadOnly();
        }

        /// <summary>
        /// Gets the points of the ContainerPolygon
        /// </summary>
        /// <returns>points of the ContainerPolygon</returns>
        public ReadOnlyCollection<ShapePoint> GetPoints()
        {
            // These delegating members all work on the outline only; interior lines and markers
            // are not consulted.
            return ContainerPolygonShape.GetPoints();
        }

        /// <summary>
        /// This method tells if closeToPoint() method returns true for the polygon shape in the collection
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public bool CloseToPoint(Point p)
        {
            // CloseToPoint and PointLiesOn are separate outline tests; FloodFill uses PointLiesOn
            // to stop at the outline's edge.
            return ContainerPolygonShape.CloseToPoint(p);
        }

        /// <summary>
        /// This method tells if PointLiesOnAnyLineSegment() method returns true for the polygon shape in the collection
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public bool PointLiesOn(Point p)
        {
            return ContainerPolygonShape.PointLiesOn(p);
        }

        /// <summary>
        /// This method tells if the IsStrictlyWithinPolygon() method of the polygon shape returns true.
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public bool ContainsPoint(Point p)
        {
            return ContainerPolygonShape.ContainsPoint(p);
        }

        /// <summary> This method is called when we need to render the Shape on the Canvas
        /// as part of an enclosing polygon shape. Example: When Area shapes are created, we use the polygon
        /// shape to draw the shape on an enclosing container. 
        /// </summary>
        /// <param name="drawAgent"></param> the draw agent that renders the shape on the container.
        public void Draw(IDrawAgent drawAgent)
        {
            // Draws each direct child in child order, so the outline (index 0) is drawn first and
            // lines and markers are drawn over it.
            foreach (Shape childShape in GetChildShapes())
            {
                childShape.Draw(drawAgent);
            }
        }

        /// <summary>
        /// This method moves the ShapeContainer by a specified amount
        /// </summary>
        /// <param name="dx"></param>
        /// <param name="dy"></param>
        public void MoveBy(int dx, int dy)
        {
            // Only the outline polygon is moved; interior lines and area markers are left at their
            // current coordinates.
            ContainerPolygonShape.MoveBy(dx, dy);
        }

        /// <summary>
        /// This method tells us if the point lies on any of the line shapes( returns the first one). if there is non return null
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public LineShape PointLiesOnAnyLineShape(Point point)
        {
            foreach (LineShape line in GetLineShapes())
            {
                // Returns the first line, in child order, that reports CloseToPoint, so where
                // lines overlap the earlier-added one wins.
                if (line.CloseToPoint(point))
                {
                    return line;
                }
            }
            return null;


        }

       

      

        /// <summary>
        /// This method tells us if the point lies on any of the end points for any of lines ( returns the first one). if there is non, return null
        /// </summary>
        /// <param name="point"></param>
        /// <param name="shapeToBeSkipped"></param>
        /// <returns></returns>
        public LineShape PointLiesOnAnyLineShapeEnd(Point point, LineShape shapeToBeSkipped)
        {
            foreach (LineShape line in GetLineShapes())
            {
                // An end match on the skipped line is ignored. This lets a caller look for a
                // different line that shares an endpoint with a given one.
                if (line.PointLiesOnEnd(point) && !line.Equals(shapeToBeSkipped))
                {
                    return line;

                }
            }
            return null;


        }

        /// <summary>
        /// Same search with nothing skipped.
        /// </summary>
        public LineShape PointLiesOnAnyLineShapeEnd(Point point)
        {
            return PointLiesOnAnyLineShapeEnd(point, null);
        }




        /// <summary>
        /// this method is used to add a line shapes to a shape container.
        /// </summary>
        /// <param name="startPoint">point at the start of the line</param>
        /// <param name="endPoint">point at the end of the line</param>
        /// <returns>the lince shape created. which is obtained from the list of childshapes</returns>
        public LineShape AddLine(Point startPoint, Point endPoint)
        {
            // A line is stored as a two-point list, start first, which is the point-list form the
            // add command takes for both lines and polygons.
            List<Point> startAndEndPointsOfLine = new List<Point>();
            startAndEndPointsOfLine.Add(startPoint);
            startAndEndPointsOfLine.Add(endPoint);

            new AddNewShapeChildCommand(this, ObjectType.LineShape, startAndEndPointsOfLine).Execute();
            // Takes the last LineShape in child order as the one just added.
            return GetLineShapes()[GetLineShapes().Count - 1];
        }

        /// <summary>
        /// this method is used to add a polygon to a shape container
        /// </summary>
        /// <param name="points">list of points that make up the polygon</param>
        /// <returns>the polygon shape created. which is obtained from the list of childshapes</returns>
        public PolygonShape AddPolygon(List<Point> points)
        {
            // Reads the backing field rather than ChildShapes and returns the last child, cast to
            // PolygonShape.
            new AddNewShapeChildCommand(this, ObjectType.PolygonShape, points).Execute();
            //The ChildShapes should not be used since it might not be initialized
            return (PolygonShape)childShapes[childShapes.Count - 1];
        }

        /// <summary>
        /// this method is used to add an area point shape to a shape container
        /// </summary>
        /// <param name="point">the point to add to the container</param>
        /// <param name="areaToBeAssociated">the area that should be associated with the area point shape</param>
        /// <returns>the area point shape created. which is obtained from the list of childshapes</returns>
        public AreaPointShape AddAreaPointShape(Point point, Area areaToBeAssociated)
        {
            new AddNewShapeChildCommand(this, ObjectType.AreaPointShape, point, areaToBeAssociated).Execute();

            //The ChildShapes should not be used since it might not be initialized
            return (AreaPointShape)childShapes[childShapes.Count - 1];

        }

        

        #endregion

        #region Internals
        /// <summary>
        /// This method is called from the AddNewShapeChildCommand class to add a new Shape.
        /// </summary>
        /// <param name="type"></param> type of the shape( object type) the child should have.
        /// <param name="list"></param> list of points that make up the polygon shape or line shape etc. These are the exact same points that were used while creating the polygon shapes,line shapes etc
        /// <returns></returns> the new shape that was created. ( LineShape, AreaPointShape, PolygonShape)
        internal Shape AddNewShapeInternal(ObjectType type, List<Point> list)
        {

            // Only polygons and lines are built from a point list here; markers need an Area and
            // go through AddNewAreaPointShapeInternal.
            switch (type)
            {
                case ObjectType.PolygonShape:
                case ObjectType.LineShape:
                    return ChildShapes.AddNew(list, type);

                //exception case                
                case ObjectType.AreaPointShape:
                    // Rejects a marker requested through the point-list route, because that route
                    // has no area to give it.
                    throw new Exception(DomainObjectBase.stringManager.GetExceptionString(I18NStringKey.STID_EXP_EMPTY));

                default:
                    throw new Exception(DomainObjectBase.stringManager.GetExceptionString(I18NStringKey.STID_EXP_NOT_GOOD_FOR_MAKING_DESCENDANT, type.ToString()));
            }


        }
        /// <summary>
        /// This method is called from the AddNewShapeChildCommand class to add a new AreaPoint Shape.
        /// </summary>
        /// <param name="type"></param> this is the object type( which is AreaPointShape)
        /// <param name="point"></param> the point to add
        /// <param name="area"></param> the area to associate
        /// <returns>the new AreaPoint Shape created</returns>
        internal Shape AddNewAreaPointShapeInternal(ObjectType type, Point point, Area area)
        {

            // The only type accepted here is AreaPointShape; any other type raises the same
            // exception as an unsupported child type does in AddNewShapeInternal.
            if (type == ObjectType.AreaPointShape)
            {
                return ChildShapes.AddNew(point, type, area);
            }
            else
            {
                throw new Exception(DomainObjectBase.stringManager.GetExceptionString(I18NStringKey.STID_EXP_NOT_GOOD_FOR_MAKING_DESCENDANT, type.ToString()));
            }
        }
        #endregion

        #region Public Static Methods

        /// <summary>
        /// This method is called to create a new ShapeContainer( used in CanvasManipulatorTool)
        /// </summary>
        /// <param name="name"></param> name given
        /// <param name="belridorParent"></param> parent to associate
        /// <param name="points"></param> points for the polygon that make up the shape container
        /// <returns>new shape container</returns>
        public static ShapeContainer Create(string name, ProjectDomainObjectBase belridorParent, List<Point> points)
        {
            // The returned container already has its outline as child 0, added by the constructor.
            return new ShapeContainer(name, belridorParent, points);
        }

        

        /// <summary>
        /// This method is use to fetch a customized poly shape.
        /// </summary>
        /// <param name="id"></param> id to fetch
        /// <param name="reader"></param> reader if not null
        /// <returns></returns> returns the shape container fetched
        private static ShapeContainer FetchInternal(UInt32 id, IBelridorDataReader reader)
        {
            //deleted f it has been deleted before so return null
            if (DeleteManager.IsContained(ObjectType.ShapeContainer, id))
            {
                // An id recorded as deleted yields null, and neither the cache nor the database is
                // consulted.
                return null;
            }

            //Not deleted so try to get it from the system cache. 
            var result = Cache.GetCache().Get(ObjectType.ShapeContainer, id) as ShapeContainer;

            //If it's not there then we need to make it and put it in the system cache
            if (result == null)
            {
                // A cache miss creates an empty container. Without a reader it queries by id; with
                // a reader it uses the row the caller has already positioned.
                result = new ShapeContainer();

                //If there is a reader we need to populate from the reader.
                if (reader == null)
                {
                    // If the query returns no row, the object keeps its default fields and is
                    // still passed on to ValidateAndReturn.
                    result.DBFetch(id);
                }
                else
                {
                    result.InitializeFromDatabase(reader);
                }
            }
            // Both cached and newly built instances go through ValidateAndReturn before being
            // handed out.
            return ValidateAndReturn<ShapeContainer>(result);
        }


        /// <summary>
        /// This method gets datareader and populates the field values
        /// </summary>
        /// <param name="id"></param>
        protected void DBFetch(UInt32 id)
        {
            // Runs the stored procedure with the id as its only parameter and reads at most one
            // row.
            using (IDBProvider dbp = DataAccessManager.NewProjectProvider("sel_ShapeContainer"))
            {
                dbp.Add("@InpShapeContainerID", id);
                IBelridorDataReader reader = dbp.ExecuteReader();
                // Only the first row is used; any further rows are ignored.
                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// This method either creates a new shape container using the reader and put it in cache if it not there in the cache or returns the cached version if it
        /// is in the cache.
        /// </summary>
        /// <param name="reader"></param> needed to create a shape container
        /// <returns></returns>
        internal static ShapeContainer CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // Reads the id from the current row first, so a container that is cached or deleted is
            // returned as such without reading the other columns.
            return (ShapeContainer.FetchInternal(GetShapeContainerIdFromReader(reader),reader));
        }

        /// <summary>
        /// This method is called to fetch the Shape container asscoiated.
        /// </summary>
        /// <param name="id"></param> id to get the shape container for
        /// <returns>the ShapeContainer fetched</returns>
        public static ShapeContainer Fetch(UInt32 id)
        {
            return ShapeContainer.FetchInternal(id, null);
        }

        /// <summary>
        /// This is called to fetch a ShapeContainer associated with an areaID
        /// </summary>
        /// <param name="areaID"></param> the areaID to get the ShapeContainer for
        /// <returns>the shape container associated with the areaID argument</returns>
        public static ShapeContainer FetchByArea(UInt32 areaID)
        {
            using (IDBProvider dBp = DataAccessManager.NewProjectProvider("sel_ShapeContainerByArea"))
            {
                dBp.Add("@InpParentAreaID", areaID);
                IBelridorDataReader reader = dBp.ExecuteReader();

                // Only the first container row for the area is used. The reader is consumed inside
                // the using block, before the provider is disposed.
                if (reader.Read())
                    return ShapeContainer.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
            }

            // Reached only when the query returned no row.
            return null;
        }
        /// <summary>
        /// this method gets the ShapeContainerID from the reader
        /// </summary>
        /// <param name="reader"></param>
        /// <returns>ShapeContainerID from the reader</returns>
        public static UInt32 GetShapeContainerIdFromReader(IBelridorDataReader reader)
        {
            // The value comes from the reader's GetUInt32, not the GetNotNull variant used in
            // InitializeFromDatabase.
            return (UInt32)reader.GetUInt32("ShapeContainerID");
        }
        #endregion

        /// <summary>
        /// This handles the ListChanged event for ShapeContianer class, whenever the child shape is created or deleted.
        /// </summary>
        /// <typeparam name="C"></typeparam>
        /// <param name="sender"></param> the ShapeContainer object
        /// <param name="listName"></param> the list name that has been changed.
        /// <param name="belridorListChangedType"></param> the type of change( delete of shape, created new shape etc)
        /// <param name="index"></param> the index
        /// <param name="objectAffected"></param> the object affected(like new line shape, area point shape)
        internal override void OnBelridorListChanged<C>(ReadOnlyCollection<C> sender, string listName, BelridorListChangedType belridorListChangedType, int index, IDomainObject objectAffected)
        {
            // The base handler always runs first. The fill below runs only for changes to the
            // child list that are not suppressed, because commands that suppress the event start
            // the fill themselves.
            base.OnBelridorListChanged<C>(sender, listName, belridorListChangedType, index, objectAffected);
            // I have added the SuppressListChangeEvent added so that we don't repeat calling this flood fill method ( since the commands take care of calling this, so this is used to avoid double calling)
            if (!SuppressListChangedEvent)
            {
                if (listName == "ChildShapes")
                {
                    // Only line changes trigger a re-fill, since a new or removed wall can split
                    // or merge rooms; adding or removing a marker does not trigger one here.
                    if (objectAffected is LineShape)
                    {
                        //Whenever a new line is drawn , we need to perform the flood fill for all area point shapes, since this new line may have created a new area.

                        StartFloodFillForAllAreaPointShapes();
                    }
                }
            }
        }

        /// <summary>
        /// This method initializes the class from the fields in the database
        /// </summary>
        /// <param name="reader"></param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events are suppressed while fields are set straight from the row, so loading is not
            // treated as an edit.
            SuppressEvent = true;
            this.id = reader.GetNotNullUInt32("ShapeContainerID");
            UInt32 whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            this.SetWhereUsed(whereUsedId);
            this.name = reader.GetNotNullString("Name");
            this.databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            this.sortOrder = reader.GetNotNullInt32("SortOrder");

            // The parent area is loaded only when first needed, through Area.Fetch with the stored
            // ParentAreaID.
            this.SetParent(new Belridor.Gulliver.Infrastructure.ReferenceLazyLoad.ReferenceLazyLoad<UInt32, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentAreaID"), Area.Fetch));

            // The container is cached before the fill below runs. A child or rule that fetches
            // this container again during that fill then gets this same instance instead of
            // building a second one.
            Belridor.Gulliver.Infrastructure.CachingFramework.Cache.GetCache().Add(this);
            SuppressEvent = false;
            // Marks the object as matching the database; this happens before the fill, so the fill
            // below runs against an object already marked as loaded.
            this.MarkOld();

            // Runs the fill right after loading. This fetches the child shapes and rebuilds each
            // marker's points and the line-to-marker links, which are worked out here rather than
            // read from the row.
            StartFloodFillForAllAreaPointShapes();
        }

        protected override void DeleteDescendants()
        {
            // Deleting the container deletes all of its child shapes through the child list.
            ChildShapes.DeleteAll();
        }


        internal override void WriteProperties(IWriter writer)
        {
            // The id is always written, and a deleted object writes nothing else, which is enough
            // to identify the row to remove.
            writer.Write("Id", this.Id);

            if (this.IsDeleted) return;

            writer.Write("WhereUsedId", this.GetWhereUsedId());
            // BelridorParent must be set here; for a loaded container it is resolved lazily from
            // ParentAreaID.
            writer.Write("ParentAreaId", this.BelridorParent.Id);
            // The design revision is always written as 1 and is not taken from the object.
            ushort designRevision = 1;
            writer.Write("DesignRevision", designRevision);
            writer.Write("DatabaseRevision", this.DatabaseRevision);
            writer.Write("SortOrder", this.SortOrder);
            writer.Write("Name", this.Name);
        }

        /// <summary>
        /// Always throws a localized not-implemented exception with the class and method names.
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            //No querying done so why would this ever be called...
            // Last param is method name
            throw new Exception(DomainObjectBase.stringManager.GetExceptionString(I18NStringKey.STID_EXP_NOT_IMPLEMENTETD_BY_AREA, "ShapeContainer", "CompileProcessorsToTransferTo"));
        }

        #region Flood Fill Methods

        /// <summary>
        /// This method is where the main flood fill algorithm starts( contains mostlt initialization etc)
        /// </summary>
        /// <param name="pointToStartFloodfill">This is the point where the flood fill will start</param>
        /// <param name="widthOfCanvas">this is the width by which the coordinates are allowed to be present [0,widthOfCanvas] inclusive</param>
        /// <param name="heightOfCanvas">this is the height by which the coordinates are allowed to be present [0,heightOfCanvas] inclusive</param>
        /// <param name="pointsToFloodFill">this is the list of points( which needs to be filled)</param>
        /// <param name="listOfLineShapesEncountered">These are the list of lines encountered</param>
        /// <param name="listOfAreaPointShapeEncountered">list of area points encountered</param>
        /// <returns></returns>
        internal List<AreaPointShape> StartFloodFill(Point pointToStartFloodfill, int widthOfCanvas, int heightOfCanvas, List<Point> pointsToFloodFill, Dictionary<LineShape, Boolean> listOfLineShapesEncountered, List<AreaPointShape> listOfAreaPointShapeEncountered)
        {
            // Stores the bounds in fields so that the per-point FloodFill can read them without
            // extra parameters.
            this.widthOfCanvas = widthOfCanvas;
            this.heightOfCanvas = heightOfCanvas;

            // set the default values if necessary
            if (this.widthOfCanvas == 0)
            {
                // A zero width falls back to 800; a negative width is not replaced and would make
                // the visited array fail to allocate.
                this.widthOfCanvas = ShapeContainer.DefaultHeightOrWidthOfCanvas;
            }
            if (this.heightOfCanvas == 0)
            {
                this.heightOfCanvas = ShapeContainer.DefaultHeightOrWidthOfCanvas;
            }

            // this is done so as not to visit points repeatedly
            pointsAlreadyChecked = new bool[this.widthOfCanvas + 1, this.heightOfCanvas + 1];

            // made this as false whenthe method started.
            lineShapesCrossEachOther = false;

            // enqueue the point and start flood filling
            queueForPointsToCallFloodFill.Enqueue(pointToStartFloodfill);

            // Breadth-first fill: each dequeued point may enqueue its four neighbours, and the
            // loop ends only when the queue is empty. The bound and visited checks in FloodFill
            // make sure it does end.
            while (true)
            {
                if (queueForPointsToCallFloodFill.Count == 0)
                {
                    break;
                }
                pointFromQueue = (Point)queueForPointsToCallFloodFill.Dequeue();
                // The three caller-owned collections are filled in place. The returned list is the
                // same marker list that was passed in.
                FloodFill(pointFromQueue.X, pointFromQueue.Y, pointsToFloodFill, listOfLineShapesEncountered, listOfAreaPointShapeEncountered);
            }
            
            // Callers read the points and lines from the collections they passed in; only the
            // marker list is returned.
            return listOfAreaPointShapeEncountered;
        }


        /// <summary>
        /// This method is where the main flood fill algorithm starts( involves detecting if the lines used to surround an area are crossing each other or not. So it is a 4 neighbor check)
        /// </summary>
        /// <param name="pointToStartFloodfill">This is the point where the flood fill will start</param>
        /// <param name="widthOfCanvas">this is the width by which the coordinates are allowed to be present [0,widthOfCanvas] inclusive</param>
        /// <param name="heightOfCanvas">this is the height by which the coordinates are allowed to be present [0,heightOfCanvas] inclusive</param>
        /// <param name="pointsToFloodFill">this is the list of points( which needs to be filled)</param>
        /// <param name="listOfLineShapesEncountered">These are the list of lines encountered</param>
        /// <param name="listOfAreaPointShapeEncountered">list of area points encountered</param>
        /// <returns></returns>
        internal List<AreaPointShape> StartFloodFillForDetectingLineIntersections(Point pointToStartFloodfill, int widthOfCanvas, int heightOfCanvas, List<Point> pointsToFloodFill, Dictionary<LineShape, Boolean> listOfLineShapesEncountered, List<AreaPointShape> listOfAreaPointShapeEncountered)
        {
            // Same setup as StartFloodFill, including the defaults for a zero size, but every
            // dequeued point goes to the variant that does not stop at interior lines.
            this.widthOfCanvas = widthOfCanvas;
            this.heightOfCanvas = heightOfCanvas;

            if (this.widthOfCanvas == 0)
            {
                this.widthOfCanvas = ShapeContainer.DefaultHeightOrWidthOfCanvas;
            }
            if (this.heightOfCanvas == 0)
            {
                this.heightOfCanvas = ShapeContainer.DefaultHeightOrWidthOfCanvas;
            }

            // A fresh visited array for each call, so earlier fills never block this one.
            pointsAlreadyChecked = new bool[this.widthOfCanvas + 1, this.heightOfCanvas + 1];
            lineShapesCrossEachOther = false;
            // Neither start method clears the caller's collections, so results from a previous
            // fill with the same collections add to them.
            queueForPointsToCallFloodFill.Enqueue(pointToStartFloodfill);

            while (true)
            {
                if (queueForPointsToCallFloodFill.Count == 0)
                {
                    break;
                }
                pointFromQueue = (Point)queueForPointsToCallFloodFill.Dequeue();
                // Because this variant passes through interior lines, it covers the whole area
                // reachable inside the outline and records every line met along the way.
                FloodFillForDetectingLineIntersections(pointFromQueue.X, pointFromQueue.Y, pointsToFloodFill, listOfLineShapesEncountered, listOfAreaPointShapeEncountered);
            }
           
            return listOfAreaPointShapeEncountered;

        }


        /// <summary>
        /// This method does the flood fill for a single point taken from the queue
        /// </summary>
        /// <param name="x">X co-ordinate to check</param>
        /// <param name="y">Y co-ordinate to check</param>
        /// <param name="pointsToFloodFill">the list of points that needs flood filling</param>
        /// <param name="listOfLineShapesEncountered">list of line shapes are needed to get list of area point shapes encountered for a particular area point shape</param>
        /// <param name="listOfAreaPointShapeEncountered">list of area point shapes encountered</param>
        private void FloodFill(Int32 x, Int32 y, List<Point> pointsToFloodFill, Dictionary<LineShape, Boolean> listOfLineShapesEncountered, List<AreaPointShape> listOfAreaPointShapeEncountered)
        {
            // The bound check comes before any array access. With the default 800, a neighbour at
            // x = 801 or x = -1 is dropped here.
            if (x > widthOfCanvas || y > heightOfCanvas || x < 0 || y < 0)
            {
                return;
            }

            //return if we already have checked this point
            if (pointsAlreadyChecked[x, y])
                return;

            //now note that we have checked this point
            pointsAlreadyChecked[x, y] = true;

            // Each point is marked visited before the line tests, so a point on a wall is tested
            // only once even though several neighbours enqueue it.
            Point pointChecked = new Point(x, y);

            //return if the point lies on the line. 
            if (PointLiesOn(pointChecked))
            {
                return;
            }
            // Markers are checked before the wall test, so a marker whose region covers this point
            // is recorded even when the point is on a wall.
            GetEncounteredAreaPointShapes(pointChecked, listOfAreaPointShapeEncountered);
            // stop coloring if you encounter the line shapes
            if (GetEncounteredLineShapesInList(pointChecked, listOfLineShapesEncountered))
            {
                return;
            }
            // add the point to be filled and fill the neighbors
            pointsToFloodFill.Add(pointChecked);
            // Neighbours are enqueued without any checks; the bound and visited tests run when
            // each is dequeued.
            queueForPointsToCallFloodFill.Enqueue(new Point(x + 1, y));
            queueForPointsToCallFloodFill.Enqueue(new Point(x, y + 1));
            queueForPointsToCallFloodFill.Enqueue(new Point(x - 1, y));
            queueForPointsToCallFloodFill.Enqueue(new Point(x, y - 1));

        }

        /// <summary>
        /// This method does the flood fill for a single point taken from the queue ( used to detect intersecting lines)
        /// </summary>
        /// <param name="x">X co-ordinate to check</param>
        /// <param name="y">Y co-ordinate to check</param>
        /// <param name="pointsToFloodFill">the list of points that needs flood filling</param>
        /// <param name="listOfLineShapesEncountered">list of line shapes are needed to get list of area point shapes encountered for a particular area point shape</param>
        /// <param name="listOfAreaPointShapeEncountered">list of area point shapes encountered</param>
        private void FloodFillForDetectingLineIntersections(Int32 x, Int32 y, List<Point> pointsToFloodFill, Dictionary<LineShape, Boolean> listOfLineShapesEncountered, List<AreaPointShape> listOfAreaPointShapeEncountered)
        {

            // Same bound, visited and outline checks as FloodFill.
            if (x > widthOfCanvas || y > heightOfCanvas || x < 0 || y < 0)
            {
                return;
            }

            //return if we already have checked this point
            if (pointsAlreadyChecked[x, y])
                return;

            //now note that we have checked this point
            pointsAlreadyChecked[x, y] = true;

            Point pointChecked = new Point(x, y);

            //return if the point lies on the line. 
            if (PointLiesOn(pointChecked))
            {
                return;
            }
            GetEncounteredAreaPointShapes(pointChecked, listOfAreaPointShapeEncountered);
            // we don't stop coloring, since we want all the lines to be traversed before we come back(there is no recursion)
            GetEncounteredLineShapesInList(pointChecked, listOfLineShapesEncountered);
            // A point on an interior line is kept and spread from, so here the points list also
            // includes wall pixels.
            pointsToFloodFill.Add(pointChecked);
            // Four neighbours only, with no diagonals, so a region reaches another only through a
            // gap at least one pixel wide along an axis.
            queueForPointsToCallFloodFill.Enqueue(new Point(x + 1, y));
            queueForPointsToCallFloodFill.Enqueue(new Point(x, y + 1));
            queueForPointsToCallFloodFill.Enqueue(new Point(x - 1, y));
            queueForPointsToCallFloodFill.Enqueue(new Point(x, y - 1));

        }

        /// <summary>
        /// This method associates an area point Shape with its corresponding domain object
        /// </summary>
        /// <param name="pointToStartFloodfill">This is the point where the flood fill was started</param>
        /// <param name="areaToAssociate">This is either null or a valid area</param>
        /// <param name="listOfAreaPointShapeEncountered">This is the list of area point shapes encountered during a flood file</param>
        /// <param name="listOfLineShapesEncountered">This is the list of LineShapes encountered during a flood file</param>
        /// <param name="pointsToFloodFill"> This is the list of points in the shape container that needs to be flood filled</param>
        private void AssociateShapeToDomainObject(Point pointToStartFloodfill, Area areaToAssociate, List<AreaPointShape> listOfAreaPointShapeEncountered, Dictionary<LineShape, Boolean> listOfLineShapesEncountered, List<Point> pointsToFloodFill)
        {
            // With an area and a non-empty fill, this finds or creates the area's marker and links
            // it to the region. With no area, it deletes every marker met. With an area but an
            // empty fill, nothing is changed.
            if (areaToAssociate != null && pointsToFloodFill.Count != 0)
            {
                // The marker to use: either one already met during the fill for the same area, or
                // a new one.
                AreaPointShape areaPointShape = null;
                AreaPointShape areaPointShapeForAreaToAssosciate = null;
                //find it the area point shape has already been created or not.
                foreach (AreaPointShape apShape in listOfAreaPointShapeEncountered.AsReadOnly())
                {
                    // The last matching marker in the list wins. A marker is added once for each
                    // matching pixel, so repeated entries do not change the result.
                    if (areaToAssociate.Equals(apShape.AssociatedArea))
                    {
                        areaPointShapeForAreaToAssosciate = apShape;
                    }
                }

                //if not created, create it , else use the return value
                if (areaPointShapeForAreaToAssosciate == null)
                {
                    // No marker for this area was met, so one is created at the fill's start
                    // point. This adds a child and changes the child list, which is why callers
                    // loop over copied arrays.
                    areaPointShape = this.AddAreaPointShape(pointToStartFloodfill, areaToAssociate);
                }
                else
                {
                    // The existing marker is reused, so a second call for the same region does not
                    // create a duplicate.
                    areaPointShape = areaPointShapeForAreaToAssosciate;
                }


                // the points of the area point shape is going to be the points that are the result of a flood fill.
                areaPointShape.PointsForAssociatedArea = pointsToFloodFill;

                    //now assign the area point shape to all the line shapes which surround the area point shape
                    foreach (LineShape lineShape in listOfLineShapesEncountered.Keys)
                    {
                        
                        // Only lines marked true, meaning they were hit at a point other than an
                        // endpoint, bound the region; lines touched only at an end are skipped.
                        if (listOfLineShapesEncountered.ContainsKey(lineShape) && listOfLineShapesEncountered[lineShape])
                        {
                            // Slot 1 is taken if it is empty or already holds this marker,
                            // otherwise slot 2. A line whose slots both hold other markers is left
                            // unchanged, so each wall records at most the two regions on its
                            // sides.
                            if (lineShape.AssociatedAreaPointShape1 == null || lineShape.AssociatedAreaPointShape1.Equals(areaPointShape))
                            {
                                //added this so that we do not have flood fill repeatedly, since the areapoint shape has not been filled with from the database.
                                //we should set it only once
                               
                                lineShape.SetPropertyInternal("AssociatedAreaPointShape1", areaPointShape);
                                
                            }
                            else if (lineShape.AssociatedAreaPointShape2 == null || lineShape.AssociatedAreaPointShape2.Equals(areaPointShape))
                           {
                                //added this so that we do not have flood fill repeatedly, since the areapoint shape has not been filled with from the database.
                                //we should set it only once
                               
                                lineShape.SetPropertyInternal("AssociatedAreaPointShape2", areaPointShape);
                                
                            }
                        }
                    }

            
            }
            else if (areaToAssociate == null) // as pany associated areas have been removed, we are removing the area point shape.
            {
                // at this point, I am just deleting the areaPointshapes  encountered(there is no case of association, since the user has removed the association)
                foreach (AreaPointShape areaPointShape in listOfAreaPointShapeEncountered.AsReadOnly())
                {
                    // I have this as delete and no detach explicitly, since on a commit when this this persisted, the area point shapes will be detached as the containing
                    // shape conatiner will not be persisted.
                    areaPointShape.Delete();
                }


            }
        }

        /// <summary>
        /// This method checks if the point lies on the end 
        /// point of any of the lines.
        /// </summary>
        /// <param name="pointToCheck">point to Check id the line or the point on the end, and also adds the points encountered to the list.
        /// At the end of this method, the won't have to check if a point lies on the end of the line, since the list is already taken care of.
        /// </param>
        /// <param name="listOfLineShapesEncountered">list of lines encountered</param>
        /// <returns></returns>
        private bool GetEncounteredLineShapesInList(Point pointToCheck, Dictionary<LineShape, Boolean> listOfLineShapesEncountered)
        {
            // Tests one point against every interior line. The dictionary value is true once a
            // line has been hit at a point other than an endpoint, and false while it has only
            // been hit at an endpoint.
            bool pointLiesOnEndPointOfLineShape = false;
            // Counts lines hit at this point other than at an endpoint; two or more means they
            // meet away from their ends.
            Int32 intersectionCounter = 0;
            bool anyLineEncountered = false;

            // Iterates the shared line buffer view. Nothing in this loop adds lines, so the buffer
            // is not refilled while it is being read.
            foreach (LineShape lineShape in GetLineShapes())
            {
                if (lineShape.PointLiesOn(pointToCheck))
                {
                    // First time this line is met during the fill.
                    if (!listOfLineShapesEncountered.ContainsKey(lineShape))
                    {
                        // An endpoint-only touch is recorded as false, so a line that only meets
                        // the region at a corner does not bound it.
                        if (lineShape.PointLiesOnEnd(pointToCheck))
                        {
                            listOfLineShapesEncountered.Add(lineShape, false);
                            pointLiesOnEndPointOfLineShape = true;
                        }
                        else
                        {
                            // A hit away from the ends marks the line as bounding this region.
                            listOfLineShapesEncountered.Add(lineShape, true);
                            intersectionCounter++;
                        }
                    }
                    else
                    {
                        // checked this again because, I need to get the value of pointLiesOnEndPoint explicitly.
                        // suppose a line shape was previously in the list of to be discarded ones( (listOfLineShapes,false) false==discard)
                        // and the same lineShape,comes up again, I mus tbe able to say if it is encountered in the end point or not, since
                        // all the line shapes on the end points are also required to track all the areas and the area point shapes surrounding a line shape

                        if (listOfLineShapesEncountered[lineShape] == false)
                        {
                            // A line seen before only at an endpoint is re-entered with this
                            // point's result, so a later interior hit raises it from false to
                            // true.
                            listOfLineShapesEncountered.Remove(lineShape);
                            if (lineShape.PointLiesOnEnd(pointToCheck))
                            {
                                listOfLineShapesEncountered.Add(lineShape, false);
                                pointLiesOnEndPointOfLineShape = true;

                            }
                            else
                            {
                                listOfLineShapesEncountered.Add(lineShape, true);
                                intersectionCounter++;
                            }


                        }
                        else
                        {

                            // An entry that is already true stays true; only the counters for this
                            // point are updated.
                            if (lineShape.PointLiesOnEnd(pointToCheck))
                            {
                                pointLiesOnEndPointOfLineShape = true;

                            }
                            else
                            {
                                intersectionCounter++;

                            }
                        }
                    }
                    anyLineEncountered = true;
                }


            }
            // Two lines both hit away from their ends at one point means they cross there.
            if (intersectionCounter > 1)
            {
                lineShapesCrossEachOther = true;
            }
            else if (intersectionCounter == 1 && pointLiesOnEndPointOfLineShape)
            {
                // One line hit away from its ends while another line ends at the same point also
                // counts as crossing. For example, one wall ending partway along another sets the
                // flag.
                lineShapesCrossEachOther = true;
            }

            // True when the point lies on any interior line. FloodFill stops spreading from such a
            // point, so walls close off the region.
            return anyLineEncountered;

        }

        /// <summary>
        /// This method is called to get the area point shapes encountered in the list of to be filled with shapes
        /// </summary>
        /// <param name="pointToCheck">the point that has been encountered in the list of ponts to be flood filled by an area point shape</param>
        /// <param name="listOfAreaPointShapeEncountered">list adding area point shapes to, to keep track of mulktiple passes</param>
        private void GetEncounteredAreaPointShapes(Point pointToCheck, List<AreaPointShape> listOfAreaPointShapeEncountered)
        {
            //because the iterators are changing with the numbers of AreaPointShapes, we need to copy the AreaPointShapes into an array
            AreaPointShape[] areaPointShapesArray = new AreaPointShape[this.GetAreaPointShapes().Count];

            // Snapshots the markers so that the loop is not affected if the shared buffer is
            // refilled while the markers are examined.
            this.GetAreaPointShapes().CopyTo(areaPointShapesArray, 0);

            for (int i = 0; i < areaPointShapesArray.Length; i++)
            {
                AreaPointShape areaPointShape = areaPointShapesArray[i];

                // Each marker decides, through its own ContainsPoint, whether this pixel falls in
                // its region.
                if (areaPointShape.ContainsPoint(pointToCheck))
                {
                    // A marker is added once for every pixel it contains, so it can appear in the
                    // list many times.
                    listOfAreaPointShapeEncountered.Add(areaPointShape);
                }
            }
        }


        #endregion

        #region AssociateDomainObjectToShape

        /// <summary>
        /// This method calls the StartFloodFill() method and makes sure that the id of the right type of domainobject ( Area domain object) is stored as an area point shape
        /// in the database. The check is made as to if the MousePoint lies on a line or not and if it lies on a line, and the line is not already associated with a PartitionWall, then
        /// a partition wall is associated with it. If the MousePoint does not contain a Shape container, then an exception is thrown.
        /// </summary>
        /// <param name="mousePoint">Point to start the flood fill</param>
        /// <param name="domainObjectToAssign">domain object to store( area)</param>
        /// <param name="widthOfCanvas">Width of canvas to keep flood filling</param>
        /// <param name="heightOfCanvas">Height of canvas to keep flood fioiling</param>
        public void AssignDomainObjectToShape(Point mousePoint, ProjectDomainObjectBase domainObjectToAssign, Int32 widthOfCanvas, Int32 heightOfCanvas)
        {
            // Fresh collections for every call, so nothing from an earlier fill carries over.
            Dictionary<LineShape, Boolean> listOfLineShapesEncountered = new Dictionary<LineShape, Boolean>();

            //Takes care of multiple passes
            List<AreaPointShape> listOfAreaPointShapeEncountered = new List<AreaPointShape>();

            //Stores the list of points that are to be flood filled
            List<Point> pointsToFloodFill = new List<Point>();

            //if the point is kind of NULL and domain object is also null, that means that the user has removed the associated area, so flood filling is done for all the
            // area point shapes and they are removed if they were present
            if (mousePoint.X == 0 && mousePoint.Y == 0 && domainObjectToAssign == null)
            {
                // The point (0,0) together with a null object is treated as a request to clear:
                // every marker is re-filled, and markers that have no area are deleted.
                StartFloodFillForAllAreaPointShapes();
                return;
            }

            // Lines are checked before the inside test, so a click on a wall always takes the
            // partition-wall branch.
            LineShape lineShape = this.PointLiesOnAnyLineShape(mousePoint);

            //if the line exists at the mousePoint, then check if it is associated with a partition wall.
            if (lineShape != null)
            {
                // A null object on a wall removes that wall's partition assignment, if it has one;
                // no re-fill follows.
                if (domainObjectToAssign == null)
                {
                    //if there is any association present, then it needs to be removed
                    if (lineShape.PartitionWallAssignedTo != null)
                    {
                        // The wall is asked to drop this line shape; the line's own links are left
                        // for the next fill to rebuild.
                        lineShape.PartitionWallAssignedTo.UnassignLineShape(lineShape);
                    }
                }
                else
                {
                    //if a partition wall is not passed, then the following exception is thrown.
                    if (domainObjectToAssign is PartitionWall)
                    {
                        ((PartitionWall)domainObjectToAssign).AssignLineShape(lineShape);
                        // flood fill for detecting areapointshapes is needed only if a lineshape was assigned the partition wall.
                        StartFloodFillForAllAreaPointShapes();
                    }
                    else
                    {
                        // Anything other than a PartitionWall on a line is rejected, and nothing
                        // has been changed by this point.
                        throw new BelridorException(I18NStringKey.STID_EXT_USE_PWOT_FOR_SC);
                    }
                }

            }
            else
            {
                //if mousePoint is  inside the shapecontainer
                if (this.ContainsPoint(mousePoint))
                {
                    // The click is strictly inside the outline and not on a wall, so the enclosing
                    // region is filled from the click.
                    if (domainObjectToAssign == null)
                    {
                        // With no area, AssociateShapeToDomainObject deletes every marker the fill
                        // met, which clears the region's room.
                        StartFloodFill(mousePoint, widthOfCanvas, heightOfCanvas, pointsToFloodFill, listOfLineShapesEncountered, listOfAreaPointShapeEncountered);
                        AssociateShapeToDomainObject(mousePoint, null, listOfAreaPointShapeEncountered, listOfLineShapesEncountered, pointsToFloodFill);
                    }
                    else
                    {
                        //if an area is not passed, then the following exception is thrown.
                        if (domainObjectToAssign is Area)
                        {
                            // The region is filled from the click, then the area's marker is found
                            // or created and given the fill's points and bounding lines.
                            StartFloodFill(mousePoint, widthOfCanvas, heightOfCanvas, pointsToFloodFill, listOfLineShapesEncountered, listOfAreaPointShapeEncountered);
                            AssociateShapeToDomainObject(mousePoint, (Area)domainObjectToAssign, listOfAreaPointShapeEncountered, listOfLineShapesEncountered, pointsToFloodFill);
                        }
                        else
                        {
                            // Anything other than an Area inside the outline is rejected before
                            // any fill runs.
                            throw new BelridorException(I18NStringKey.STID_EXT_USE_AOT_FOR_SC);
                        }
                    }
                }
                else
                {
                    //throw exception that the passed point is outside the shape container
                    throw new BelridorException(I18NStringKey.STID_EXT_POINT_OUT_OF_SHAPE_CONTAINER);
                }
            }


        }





        /// <summary>
        /// This method causes loads of appvalueprocessor calls, so it is better to use it sparingly or try and find other ways.
        /// </summary>
        internal void StartFloodFillForAllAreaPointShapes()
        {
            // area point shapes can be there without area being assigned

            // because setting properties will change the area point shape's collection
            AreaPointShape[] areaPointShapesArray = new AreaPointShape[this.GetAreaPointShapes().Count];

            // Snapshots the markers, because both AddAreaPointShape and Delete change the child
            // list during the loop below.
            this.GetAreaPointShapes().CopyTo(areaPointShapesArray, 0);

            Dictionary<LineShape, Boolean> listOfLineShapesEncountered = new Dictionary<LineShape, Boolean>();

            List<AreaPointShape> listOfAreaPointShapeEncountered = new List<AreaPointShape>();

            List<Point> pointsToFloodFill = new List<Point>();


            //Release any assocvociation that exists to all line shapes, 
            //because the areas may have change and the line shape may not longer be between any two areas.
            LineShape[] lineShapesArray = new LineShape[this.GetLineShapes().Count];

            // Lines are copied too, because clearing their links may refill the shared line
            // buffer.
            this.GetLineShapes().CopyTo(lineShapesArray, 0);

            for (int i = 0; i < lineShapesArray.Length; i++)
            {
                LineShape lineShape = lineShapesArray[i];

                // All wall links are cleared first, so after the fills each line refers only to
                // the markers of regions it still bounds.
                lineShape.AssociatedAreaPointShape1 = null;
                lineShape.AssociatedAreaPointShape2 = null;

            }

            // Runs one fill per marker, from the marker's first point, and links the result to
            // that marker's own area.
            for (int i = 0; i < areaPointShapesArray.Length; i++)
            {
                AreaPointShape areaPointShape = areaPointShapesArray[i];
                // Markers deleted earlier in this loop are skipped; they can be deleted when a
                // fill from an area-less marker reaches them.
                if (!areaPointShape.IsDeleted)
                {
                    // Uses the stored canvas size, which is 0 (and so 800 after the default) until
                    // a caller has passed a size to a fill.
                    StartFloodFill(areaPointShape.Points[0].GetShapePointAsPoint(), this.widthOfCanvas, this.heightOfCanvas, pointsToFloodFill, listOfLineShapesEncountered, listOfAreaPointShapeEncountered);

                    // A marker with no area takes the delete branch, removing itself and any other
                    // marker its region contains.
                    AssociateShapeToDomainObject(areaPointShape.Points[0].GetShapePointAsPoint(), areaPointShape.AssociatedArea, listOfAreaPointShapeEncountered, listOfLineShapesEncountered, pointsToFloodFill);
                }
                //added here, to take care of multiple passes 
                listOfLineShapesEncountered.Clear();
                // The shared collections are cleared after every marker, deleted or not, so each
                // marker's fill starts from nothing.
                listOfAreaPointShapeEncountered.Clear();
                pointsToFloodFill.Clear();
            }

        }





        #endregion


    }
}
