/*
 * Base type for partition-tool shapes. It lazily loads its point list and child-shape list from
 * the project database on first access, draws itself and then its children recursively through an
 * IDrawAgent, and deletes both lists as its descendants. Static fetch routines resolve a shape by
 * id: they return null for ids held by the DeleteManager, prefer a cached instance, and otherwise
 * read a "sel_Shape" row and build the concrete subclass named by its ObjectType column.
 * InitializeFromDatabase fills the fields, wires a lazily resolved parent and registers the shape
 * in the cache, so a later fetch for the same id returns that same instance.
 */
using System;
using System.Drawing;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.DomainObjects.PartitionToolDomainObjects
{
  public abstract class Shape : ProjectDomainObjectBase, IDrawable
  {
    #region Private Fields
    /// <summary>
    /// Both lists stay null until the Points or ChildShapes property is first read; that read
    /// creates the list and fetches it once.
    /// </summary>
    private ShapePointList points = null;
    private ShapeList childShapes = null;
    private Color color = Color.Black;
    private bool isSelected = false;

    protected const double distanceConsideredToBeClose = 3;

    #endregion
    #region Public Methods
    public abstract bool CloseToPoint(Point p);

    public abstract bool ContainsPoint(Point p);

    public abstract void MoveBy(int dx, int dy);

    #endregion
    #region Constructors
    protected Shape()
    {
    }

    protected Shape(string name, ProjectDomainObjectBase belridorParent, ObjectType objectType)
      : base(objectType, name, belridorParent)
    {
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
        if(color != value)
        {
          color = value;
        }
      }
    }

    public bool IsSelected
    {
      get
      {
        return isSelected;
      }
      set
      {
        isSelected = value;
      }
    }

    public ShapePointList Points
    {
      get
      {
        // The first read costs a database fetch; later reads reuse the loaded list.
        if(this.points == null)
        {
          this.points = new ShapePointList(this, "Points");
          points.Fetch();
        }
        return this.points;
      }
    }

    private ShapeList ChildShapes
    {
      get
      {
        if(childShapes == null)
        {
          childShapes = new ShapeList(this, "ChildShapes");
          childShapes.Fetch();
        }
        return childShapes;
      }
    }

    #endregion
    #region Public Methods
    public ReadOnlyCollection<ShapePoint> GetPoints()
    {
      return Points.GetContents();
    }

    public ReadOnlyCollection<Shape> GetChildShapes()
    {
      return ChildShapes.GetContents();
    }

    /// <summary>
    /// Pre-order traversal: this shape is handed to the agent first, then each child draws its own
    /// subtree. The first draw also triggers the child-list fetch.
    /// </summary>
    public void Draw(IDrawAgent drawAgent)
    {
       drawAgent.Draw(this);
       foreach(Shape child in GetChildShapes())
       {
         child.Draw(drawAgent);
       }
    }
    #endregion
    #region Static Methods
    private static Shape FetchInternal(uint id, IBelridorDataReader reader)
    {
      ObjectType[] objectTypes = new ObjectType[]
      {
        ObjectType.LineShape,
        ObjectType.PolygonShape,
        ObjectType.AreaPointShape,
        ObjectType.TextShape
      };

      // An id already held by the DeleteManager yields null, even if the shape is still cached or
      // stored in the database.
      if(DeleteManager.IsContained(objectTypes, id))
      {
        return null;
      }
      // The lookup spans all four shape types, so a known id returns the cached instance whatever
      // its subtype.
      Shape shape = Cache.GetCache().Get(objectTypes, id) as Shape;
      if(shape == null)
      {
        // Without a reader, the row is queried by id and the shape stays null when no row exists.
        // A supplied reader is used at its current row.
        if(reader == null)
        {
          using(IDBProvider provider = DataAccessManager.NewProjectProvider("sel_Shape"))
          {
            provider.Add("@InpShapeID", id);
            reader = provider.ExecuteReader();
            if(reader.Read())
            {
              shape = FetchShape(reader);
            }
          }
        }
        else
        {
          shape = FetchShape(reader);
        }
      }
      return ValidateAndReturn(shape);
    }

    private static Shape FetchShape(IBelridorDataReader reader)
    {
      Shape shape = null;
      // The stored ObjectType selects the subclass to instantiate; any other value throws with the
      // type's name in the message.
      switch((ObjectType)reader.GetNotNullInt32("ObjectType"))
      {
        case ObjectType.LineShape:
          shape = new LineShape();
          break;

        case ObjectType.PolygonShape:
          shape = new PolygonShape();
          break;

        case ObjectType.AreaPointShape:
          shape = new AreaPointShape();
          break;

        case ObjectType.TextShape:
          shape = new TextShape();
          break;

        default:
          throw new Exception(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(I18NStringKey.SHAPE_NOT_SUPPORTED, new object[] {((ObjectType)reader.GetNotNullInt32("ObjectType")).ToString()}));
      }
      if(shape != null)
      {
        shape.InitializeFromDatabase(reader);
      }
      return shape;
    }

    /// <summary>
    /// The id comes from the row itself, so the delete and cache checks run before a new object is
    /// built from that row.
    /// </summary>
    internal static Shape CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
    {
      return FetchInternal(Shape.GetShapeIdFromReader(reader), reader);
    }

    public static Shape Fetch(uint id)
    {
      return FetchInternal(id, null);
    }

    public static uint GetShapeIdFromReader(IBelridorDataReader reader)
    {
       return reader.GetUInt32("ShapeID").Value;
    }
    #endregion        
    #region Protected methods
    /// <summary>
    /// Refreshes this instance in place; when no row matches, the instance is left unchanged.
    /// </summary>
    protected void DBFetch(uint id)
    {
      using (IDBProvider provider= DataAccessManager.NewProjectProvider("sel_Shape"))
      {
        provider.Add("@InpShapeID", id);
        IBelridorDataReader reader = provider.ExecuteReader();
        if (reader.Read())
        {
          InitializeFromDatabase(reader);
        }
      }
    }

    /// <summary>
    /// Business-rule pre-validation runs before any change. For IsSelected the previous value is
    /// returned, so setting true on an unselected shape returns false. Other names go to the base
    /// class.
    /// </summary>
    public override object SetPropertyInternal(string propertyName, object propertyValue)
    {
      BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
      object ret = null;
      switch(propertyName)
      {
        case "IsSelected":
          ret = IsSelected;
          IsSelected = (bool)propertyValue;
          break;
        default:
          ret = base.SetPropertyInternal(propertyName, propertyValue);
          break;
      }
      return ret;
    } 
    
    internal Shape AddNewShapeInternal(ObjectType type, Point point)
    {
      // TextShape is the only type that can be added as a child; every other type throws.
      switch (type)
      {
        case ObjectType.TextShape:
          return this.ChildShapes.AddNew(point, ObjectType.TextShape);
        default:
          throw new Exception(stringManager.GetExceptionString(I18NStringKey.SHAPE_NOT_SUPPORTED, new object[] { type.ToString() }));
      }
    }

    /// <summary>
    /// The child-shape list is loaded by the ChildShapes property inside AddNewShapeInternal, so
    /// the backing field is populated here. The result is taken as the list's last element.
    /// </summary>
    public TextShape AddTextShape(Point point)
    {
      AddNewShapeInternal(ObjectType.TextShape, point);
      return (TextShape)this.childShapes[this.childShapes.Count - 1];
    }
    #endregion
    #region DatabaseMethods
    protected override void InitializeFromDatabase(IBelridorDataReader reader)
    {
      // Events stay suppressed while the fields are filled and are turned back on before the
      // object is marked old.
      this.SuppressEvent = true;
      this.id = reader.GetNotNullUInt32("ShapeID");
      uint shapeId = reader.GetNotNullUInt32("WhereUsedId");
      this.SetWhereUsed(shapeId);
      this.name = reader.GetNotNullString("Name");
      this.databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
      this.sortOrder = reader.GetNotNullInt32("SortOrder");
      // ParentType selects how the parent is resolved: a ShapeContainer parent goes through
      // ShapeContainer.Fetch and a line, polygon or area-point parent through Shape.Fetch,
      // deferred until the parent is accessed. Any other type leaves no parent set.
      switch((ObjectType)reader.GetByte("ParentType"))
      {
        case ObjectType.ShapeContainer:
          SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentID"), ShapeContainer.Fetch));
          break;
        case ObjectType.PolygonShape:
        case ObjectType.AreaPointShape:
        case ObjectType.LineShape:
          SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentID"), Shape.Fetch));
          break;
        default:
          break;
      }
      // Cache registration lets FetchInternal return this instance for the same id instead of
      // building another.
      Cache.GetCache().Add(this);
      this.SuppressEvent = false;
      this.MarkOld();
    }

    internal override void WriteProperties(IWriter writer)
    {
      writer.Write("Id", this.Id);
      // A deleted shape writes only its Id.
      if(!IsDeleted)
      {
        writer.Write("WhereUsedId", this.GetWhereUsedId());
        writer.Write("ObjectType", (ushort)this.ObjectType);
        writer.Write("ParentId", this.BelridorParent.Id);
        writer.Write("ParentType", (ushort)this.BelridorParent.ObjectType);
        // The design revision is always written as 1.
        ushort designRevision = 1;
        writer.Write("DesignRevision",designRevision);
        writer.Write("DatabaseRevision", this.DatabaseRevision);
        writer.Write("SortOrder", SortOrder);
        writer.Write("Name", this.Name);
      }
    }
    #endregion
    #region Compilation
    /// <summary>
    /// Always throws; shapes don't support this operation.
    /// </summary>
    public override void CompileProcessorsToTransferTo()
    {
      throw new Exception(stringManager.GetExceptionString(I18NStringKey.GENERIC_EXCEPTION,
          new object[] { "Shape", "CompileProcessorsToTransferTo" }));
    }
    #endregion
    /// <summary>
    /// Reading both properties loads each list first if it has not been loaded, so all stored
    /// points and children are deleted.
    /// </summary>
    protected override void DeleteDescendants()
    {
      Points.DeleteAll();
      ChildShapes.DeleteAll();
    }
  }
}
