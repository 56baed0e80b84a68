/*
 * Represents one stored x,y vertex of a shape, either loaded from the project database or created
 * in memory, and moved by offsets. Loading always goes through FetchInternal. It skips points
 * deleted in the current session and returns the cached instance when there is one. Otherwise it
 * fills a new object from a given reader row or from its own single-row query. Filling a point
 * registers it in the cache and links its parent shape lazily through Shape.Fetch, so the parent
 * is not loaded until first asked for. WriteProperties produces the attribute list sent on
 * transfer.
 */
using System;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;
using System.CodeDom.Compiler;
using System.Drawing;

namespace Belridor.Gulliver.DomainObjects.PartitionToolDomainObjects;

/// <summary>
/// This is a generic shape point class. They are basically a collection of x,y points which are used
/// by shapeframework. ShapePoints are only meant to be used within a Shape.
/// </summary>
public class ShapePoint : ProjectDomainObjectBase
{
    /// <summary>
    /// Held as a value-type Point. MoveBy changes this field in place, and GetShapePointAsPoint
    /// hands out a copy that the caller cannot use to move the point.
    /// </summary>
    private System.Drawing.Point point;

    /// <summary>
    /// Used only when loading from the database; every other field is set afterwards by
    /// InitializeFromDatabase.
    /// </summary>
    private ShapePoint() : base()
    {
        ObjectType = ObjectType.ShapePoint;
    }

    /// <summary>
    /// Builds an unsaved point at (x, y) under the given shape.
    /// </summary>
    internal ShapePoint(string name, Shape belridorParent, int x, int y) : base(ObjectType.ShapePoint, name, belridorParent)
    {
        point = new System.Drawing.Point(x, y);
    }

    #region Properties

    /// <summary>
    ///  This is the x-coordinate of the point.
    /// </summary>
    public int X
    {
        get
        {
            return point.X;
        }
    }

    /// <summary>
    ///  This is the y-coordinate of the point.
    /// </summary>
    public int Y
    {
        get
        {
            return point.Y;
        }
    }

    #endregion // Properties

    #region Factory methods and constructor

    /// <summary>
    ///  Internal method which is used to fetch function alike works.
    /// </summary>
    private static ShapePoint FetchInternal(uint id, IBelridorDataReader reader)
    {
        /* If object is Deleted in this session, don't fetch the object */
        if (DeleteManager.IsContained(ObjectType.ShapePoint, id))
        {
            // A point deleted earlier in this session is not brought back from the database, so
            // callers get null for it.
            return null;
        }

        // The cache is keyed by object type and id. A second fetch of the same point therefore
        // returns the same instance, keeping any unsaved moves.
        ShapePoint obj = Cache.GetCache().Get(ObjectType.ShapePoint, id) as ShapePoint;

        /* If the ShapePoint is not already in cache, create a new one */
        if (obj == null)
        {
            obj = new ShapePoint();
            // Without a reader the point runs its own query by id; with one, the reader's current
            // row is used as it stands.
            if (reader == null)
            {
                obj.DBFetch(id);
            }
            else
            {
                obj.InitializeFromDatabase(reader);
            }
        }
        return ValidateAndReturn(obj);
    }

    /// <summary>
    /// Gets a shapepoint as Point object.
    /// </summary>
    public Point GetShapePointAsPoint()
    {
        return point;
    }

    /// <summary>
    /// Create a shapepoint. Only used for shapeframework.
    /// </summary>
    /// <param name="name">Name of line shape - will be used to generate the name of the shape point.</param>
    /// <param name="belridorParent">The Shape that this shapepoint will fit into.</param>
    /// <param name="x">x-coordinate of the point.</param>
    /// <param name="y">y-coordinate of the point.</param>
    /// <returns>The new dirty ShapePoint instance.</returns>
    internal static ShapePoint Create(string name, Shape belridorParent, int x, int y)
    {
        return new ShapePoint(name, belridorParent, x, y);
    }

    internal static ShapePoint CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
    {
        // The id comes from the row's PointID column, and it drives the deleted-set and cache
        // lookups.
        uint shapePointId = GetShapePointIdFromReader(reader);
        return FetchInternal(shapePointId, reader);
    }

    /// <summary>
    /// Fetch the ShapePoint from database
    /// </summary>
    /// <param name="id">The id of the ShapePoint to fetch.</param>
    /// <returns>The fetched ShapePoint.</returns>
    public static ShapePoint Fetch(uint id)
    {
        return FetchInternal(id, null);
    }

    public static uint GetShapePointIdFromReader(IBelridorDataReader reader)
    {
        return reader.GetUInt32("PointID").Value;
    }

    #endregion // Factory methods and constructor

    #region Protected Methods

    protected void DBFetch(uint id)
    {
        using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_ShapePoint"))
        {
            /* Input parameter setup */
            provider.Add("@InpPointID", id);

            IBelridorDataReader reader = provider.ExecuteReader();

            /* Set attributes */
            if (reader.Read())
            {
                // Only the first row is used. When no row matches, the object is left with its
                // default values.
                InitializeFromDatabase(reader);
            }
        }
    }

    /// <summary>
    /// Initializes the primitive data types of an object from database 
    /// </summary>
    /// <param name="reader">Reader object from which to read the fields</param>
    protected override void InitializeFromDatabase(IBelridorDataReader reader)
    {
        // Events are held back while the fields are filled, so loading does not count as a user
        // edit.
        SuppressEvent = true;

        id = GetShapePointIdFromReader(reader);
        uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
        SetWhereUsed(whereUsedId);
        name = reader.GetNotNullString("Name");
        databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
        sortOrder = reader.GetNotNullInt32("SortOrder");

        // The columns are read as lowercase x and y here, while WriteProperties writes them as X
        // and Y.
        point = new System.Drawing.Point(reader.GetNotNullInt32("x"), reader.GetNotNullInt32("y"));
        // The parent is stored as a lazy reference on ParentID and resolved through Shape.Fetch on
        // first use, so loading a point does not load its shape.
        SetParent(new Belridor.Gulliver.Infrastructure.ReferenceLazyLoad.ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentID"), Shape.Fetch)); 

        MarkOld();

        // Adding the point to the cache here is what lets FetchInternal and the list loaders find
        // this instance next time.
        Cache.GetCache().Add(this);
        SuppressEvent = false;
        MarkOld();
    }

    protected override void DeleteDescendants()
    {
    }

    #endregion // Protected Methods

    #region Methods

    /// <summary>
    /// Both coordinates shift by the offsets; for example, (10, 20) moved by (5, -3) becomes (15,
    /// 17). The point is then marked dirty.
    /// </summary>
    public void MoveBy(int dx, int dy)
    {
        point.X += dx;
        point.Y += dy;

        MarkDirty(false);
    }

    public override bool Equals(object obj)
    {
        // Two shape points are compared by the base domain-object equality.
        if (obj is ShapePoint)
        {
            return base.Equals(obj);
        }

        // A plain Point is equal when both coordinates match. This is how TextShape.ContainsPoint
        // tests a click against its anchor.
        if (obj is Point)
        {
            return GetShapePointAsPoint().Equals((System.Drawing.Point)obj);
        }
        return false;
    }

    /// <summary>
    /// The hash follows the coordinates, so it changes every time MoveBy runs.
    /// </summary>
    public override int GetHashCode()
    {
        return point.GetHashCode();
    }

    /// <summary>
    /// Writes the the attribute list of the key value pairs using the provided IWriter object.
    /// The output written by the writer is ultimately received by the DC clients via transfer.
    /// </summary>
    /// <param name="writer"> The writer instance that writes the nvp list.</param>
    internal override void WriteProperties(IWriter writer)
    {
        writer.Write("Id", Id);
        // A deleted point sends only its Id; the other attributes are written only for points that
        // are not deleted.
        if (IsDeleted is false)
        {
            writer.Write("WhereUsedId", GetWhereUsedId());
            writer.Write("ParentID", BelridorParent.Id);
            writer.Write("DatabaseRevision", DatabaseRevision);
            writer.Write("SortOrder", SortOrder);
            writer.Write("Name", Name);
            writer.Write("X", point.X);
            writer.Write("Y", point.Y);
        }
    }

    /// <summary>
    /// Always throws, because a shape point has no processor transfer of its own.
    /// </summary>
    public override void CompileProcessorsToTransferTo()
    {
        throw new Exception(stringManager.GetExceptionString(I18NStringKey.TransferToProcessorMethodNotImplmented, new object[] { "ShapePoint", "CompileProcessorsToTransferTo" }));
    }

    #endregion // Methods
}
