/*
 * Represents one stored link stating that an occupancy group depends on another occupancy group,
 * owned by a parent group. Objects come from FetchInternal, which skips ids held by DeleteManager,
 * reuses a cached instance when there is one, and otherwise builds one from a supplied reader or
 * by querying the database by id. InitializeFromDatabase fills the fields with events suppressed,
 * marks the object old, adds it to the cache and then asks the dependent group to load its
 * associations. The dependent group sits behind a lazy reference that the association framework
 * reads and writes through the callbacks registered in SetAssociationCallback, and WriteProperties
 * writes out the stored columns.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
  public class OccupancyDependentOccupancyGroup : ProjectDomainObjectBase, IAssociationObject<OccupancyDependentOccupancyGroup, OccupancyGroup>

  {
    #region Private instance variables

    /// <summary>
    /// Lazy reference to the dependent group, keyed by a uint id and ObjectType; it stays null
    /// until a value is first assigned through LazyLoadedDependentOccupancyGroup.
    /// </summary>
    private Belridor.Gulliver.Infrastructure.ReferenceLazyLoad.ReferenceLazyLoad<uint, ObjectType, OccupancyGroup> dependentOccupancyGroup;

    /// <summary>
    /// Parent group held directly, separate from the lazily loaded parent that SetParent stores
    /// during database loading.
    /// </summary>
    private OccupancyGroup parentOccupancyGroup;

    #endregion

    #region Constructors

    /// <summary>
    /// Used only by FetchInternal, which populates the instance from the database afterwards; only
    /// ObjectType is set here.
    /// </summary>
    private OccupancyDependentOccupancyGroup()
    {
        ObjectType = ObjectType.OccupancyDependentOccupancyGroup;
    }
      
    private OccupancyDependentOccupancyGroup(string name,
      OccupancyGroup dependentOccupancyGroup,
      OccupancyGroup belridorParent)
      : base(ObjectType.OccupancyDependentOccupancyGroup, name, belridorParent)
    {
          parentOccupancyGroup = belridorParent;
          // Registers this link with the dependent group itself, so a non-null dependent group is
          // required. This runs inside the constructor, so the link is already registered when
          // Create returns it to the list.
          dependentOccupancyGroup.AssignOccupancyDependentOccupancyGroup(this);
    }

    #endregion

    #region Private Properties

    private OccupancyGroup LazyLoadedDependentOccupancyGroup
    {
      get
      {
        // Returns null when no reference has been created yet, so a fresh object reports no
        // dependent group.
        return dependentOccupancyGroup != null ? dependentOccupancyGroup.Value as OccupancyGroup : null;
      }
      set
      {
        // An existing reference is reused and only its value changes; otherwise the first
        // assignment creates the reference holding the group.
        if (dependentOccupancyGroup != null)
        {
          dependentOccupancyGroup.Value = value;
        }
        else
        {
          dependentOccupancyGroup = new Belridor.Gulliver.Infrastructure.ReferenceLazyLoad.ReferenceLazyLoad<uint, ObjectType, OccupancyGroup>(value);
        }
      }
    }

    #endregion

    #region Public Properties

    public OccupancyGroup DependentOccupancyGroup
    {
      get
      {
        return LazyLoadedDependentOccupancyGroup;
      }
    }

    public OccupancyGroup ParentOccupancyGroup
    {
      get
      {
        return parentOccupancyGroup;
      }
      internal set
      {
          // Assigns only on change; no property change event is raised and the object is not
          // marked dirty here.
          if (parentOccupancyGroup != value)
          {
              parentOccupancyGroup = value;
          }
      }
    }
    #endregion

    #region Private / Internal methods

    private static OccupancyDependentOccupancyGroup FetchInternal(uint id,
      IBelridorDataReader reader)
    {
      // An object that DeleteManager tracks as deleted is never rebuilt from the cache or the
      // database; callers receive null.
      if (DeleteManager.IsContained(ObjectType.OccupancyDependentOccupancyGroup, id))
      {
        return null;
      }

      //Get the dependent object from the cache
      OccupancyDependentOccupancyGroup item = Cache.GetCache().Get(ObjectType.OccupancyDependentOccupancyGroup, id) as OccupancyDependentOccupancyGroup;

      // A cached instance is returned as it is, without rereading the reader, so in-memory changes
      // are kept.
      if (item == null)
      {
        //Only if object not existing in the cache, create the new object
        item = new OccupancyDependentOccupancyGroup();
        //Populate the object using the database reader
        if (reader == null)
        {
          // With no reader the row is selected by id; if the query returns no row, the object
          // keeps only its ObjectType.
          item.DBFetch(id);
        }
        else
        {
          item.InitializeFromDatabase(reader);
        }
      }

      return DomainObjectBase.ValidateAndReturn(item);
    }

    #endregion 

    #region Internal methods

    internal static OccupancyDependentOccupancyGroup Create(string name,
      OccupancyGroup dependentOccupancyGroup,
      OccupancyGroup belridorParent)
    {
      return new OccupancyDependentOccupancyGroup(name, dependentOccupancyGroup, belridorParent);
    }

    /// <summary>
    /// cache coherency friendly instance method to create our own instance, or
    /// only return what is in the cache
    /// </summary>
    internal static OccupancyDependentOccupancyGroup CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
    {
      // Get the filter id from the reader
      uint filterId = GetOccupancyDependentOccupancyGroupIdFromReader(reader);

      // The id is read first so that the cache lookup in FetchInternal can use it before the row
      // is turned into an object.
      return FetchInternal(filterId, reader);
    }

    #endregion

    #region Public methods

    public static OccupancyDependentOccupancyGroup Fetch(uint id)
    {
      return FetchInternal(id, null);
    }

    public static uint GetOccupancyDependentOccupancyGroupIdFromReader(IBelridorDataReader reader)
    {
      // Throws when the column is null, because Value is read from an empty nullable.
      return reader.GetUInt32("OccDependentOccGroupID")!.Value;
    }

    #endregion

    #region Protected methods

    protected void DBFetch(uint id)
    {
      // The provider is disposed when the block ends, after the row has been read.
      using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider(("sel_OccDependentOccGroup")))
      {
        // OccupancyDependentOccupancyGroupID
        dbProvider.Add("@InpOccDependentOccGroupID", id);
        IBelridorDataReader reader = dbProvider.ExecuteReader();

        // Only the first row is used; with no rows nothing is initialized.
        if (reader.Read())
        {
          InitializeFromDatabase(reader);
        }
      }
    }

    protected override void InitializeFromDatabase(IBelridorDataReader reader)
    {
      // Events stay off while the fields are filled, so loading does not report property changes;
      // they are turned back on before the object enters the cache.
      SuppressEvent = true;
      // OccupancyDependentOccupancyGroupID
      id = OccupancyDependentOccupancyGroup.GetOccupancyDependentOccupancyGroupIdFromReader(reader);

      // WhereUsedID
      uint whereUsedID = reader.GetNotNullUInt32("WhereUsedId");
      templateID = reader.GetUInt32("TemplateID");
      templateUsedID = reader.GetUInt32("TemplateUsedID");
      templateReferenceID = reader.GetUInt32("TemplateReferenceID");
      templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
      SetWhereUsed(whereUsedID);

      // Name
      name = reader.GetNotNullString("Name");

      // DatabaseVersion
      databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");

      //// SortOrder
      sortOrder = reader.GetNotNullInt32("SortOrder");

      // The parent is stored as a lazy reference with OccupancyGroup.Fetch as its loader, so the
      // parent group is read only when it is first needed.
      SetParent(new Belridor.Gulliver.Infrastructure.ReferenceLazyLoad.ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentOccupancyGroupID"), OccupancyGroup.Fetch));

      // MarkOld records the object as matching the database, so the assignments above are not
      // treated as unsaved edits.
      MarkOld();
      SuppressEvent = false;

      // The object is cached before the dependent group is touched, so any lookup of this id
      // during that load finds this instance instead of building a second one.
      Cache.GetCache().Add(this);

      uint? dependentOccupancyGroupId = reader.GetUInt32("DependentOccupancyGroupID");

      // A null DependentOccupancyGroupID leaves the dependent reference unset.
      if (dependentOccupancyGroupId.HasValue)
      {
        OccupancyGroup dependentOccupancyGroup = OccupancyGroup.Fetch(reader.GetNotNullUInt32("DependentOccupancyGroupID"));
        // Associations are loaded only for a group that exists and is not deleted. The call is
        // made for its effect on that group's association tracking; its result is not used.
        if (dependentOccupancyGroup != null && !dependentOccupancyGroup.IsDeleted)
          dependentOccupancyGroup.GetOccupancyDependentOccupancyGroupAssociations();
      }
    }

    protected override void DeleteDescendants()
    {
      // No children
    }

    #endregion

    #region Public Methods

    public override object SetPropertyInternal(string propertyName, object propertyValue)
    {
      // Business rules see the proposed value before anything is assigned.
      BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);

      object previous;

      // ParentOccupancyGroup is assigned directly through its internal setter; every other
      // property name is passed to the base implementation.
      if (propertyName == "ParentOccupancyGroup")
      {
        previous = ParentOccupancyGroup;
        ParentOccupancyGroup = (OccupancyGroup)propertyValue;
      }
      else
      { 
        previous = base.SetPropertyInternal(propertyName, propertyValue);
      }

      // The value from before the change is returned in both branches.
      return previous;
    }      

    #endregion

    #region IAssociationObject<OccupancyDependentOccupancyGroup, OccupancyGroup> Members

    private OccupancyGroup GetAssociatedDependentOccupancyGroup()
    {
      return LazyLoadedDependentOccupancyGroup;
    }

    private void SetAssociatedDependentOccupancyGroup(OccupancyGroup dependentOccupancyGroup)
    {
      // Assigning the same group again does nothing, so no change event is raised and the object
      // is not marked dirty.
      if (LazyLoadedDependentOccupancyGroup != dependentOccupancyGroup)
      {
        LazyLoadedDependentOccupancyGroup = dependentOccupancyGroup;
        // Unlike LoadAssociatedDependentOccupancyGroup, this path raises a change for
        // DependentOccupancyGroup and marks the object dirty so that it will be saved.
        RaisePropertyChangeAndMarkDirty("DependentOccupancyGroup");
      }
    }

    private void LoadAssociatedDependentOccupancyGroup(OccupancyGroup dependentOccupancyGroup)
    {
      // Assigns without raising events or marking the object dirty, so its saved state is
      // unchanged.
      if (LazyLoadedDependentOccupancyGroup != dependentOccupancyGroup)
      {
        LazyLoadedDependentOccupancyGroup = dependentOccupancyGroup;
      }
    }
    #endregion
    
    #region Public methods

    internal override void WriteProperties(IWriter writer)
    {
      writer.Write("Id", Id);
      // A deleted object writes only its id.
      if (!IsDeleted)
      {
        writer.Write("WhereUsedId", GetWhereUsedId());
        // The template id is refreshed from the parent before it is written, so TemplateID matches
        // the current parent.
        SetTemplateIDBasedOnParent();
        writer.Write("TemplateID", TemplateID);
        writer.Write("TemplateUsedID", TemplateUsedID);
        writer.Write("TemplateReferenceID", TemplateReferenceID);
        writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);
        writer.Write("ObjectType", this.ObjectType);
        writer.Write("ParentID", BelridorParent.Id);
        writer.Write("ParentType", (ushort)((ObjectType)BelridorParent.ObjectType));
        // SortOrder is written under two keys, here and again below.
        writer.Write("SortOrder_Processor", SortOrder);

        writer.Write("Name", Name);
        writer.Write("DatabaseRevision", DatabaseRevision);
        writer.Write("SortOrder", SortOrder);

        // Requires a dependent group to be assigned, since its Id is read directly.
        writer.Write("DependentOccupancyGroupID", DependentOccupancyGroup.Id); ;
        // Taken from BelridorParent, so it is the same value as ParentID.
        writer.Write("ParentOccupancyGroupID",BelridorParent.Id);
      }
    }

    #endregion

    #region Public Methods

    public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
    {
      if (reader == null)
      {
        throw new BelridorInvalidArgumentException(I18NStringKey.LoadAllObjectsFromDB_CalledWithANullReaderParameter, "reader");
      }

      // The outer loop walks every result set the reader holds and the inner loop every row in
      // each, so a reader with several result sets is consumed in full.
      do
      {
        while (reader.Read())
        {
          // Create objects (The constructor call populates property values)
          OccupancyDependentOccupancyGroup.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
        }
      } while (reader.NextResult());
    }
    

    #region IAssociationObject<OccupancyDependentOccupancyGroup, OccupancyGroup> Members

    public void SetAssociationCallback(AssociationCallbackMethods<OccupancyDependentOccupancyGroup, OccupancyGroup> callbackMethods)
    {
      // The unassign delegate is chosen when this method runs: NullUnassignDelegate if no
      // dependent group is set, otherwise UnassignItemInternal bound to the group assigned at that
      // moment.
      callbackMethods.SetCallbackMethods(GetAssociatedDependentOccupancyGroup,
                                                         SetAssociatedDependentOccupancyGroup,
                                                         LazyLoadedDependentOccupancyGroup == null ? callbackMethods.NullUnassignDelegate : DependentOccupancyGroup.UnassignItemInternal,
                                                         LoadAssociatedDependentOccupancyGroup);
    }

    #endregion

    #endregion
  }
}
