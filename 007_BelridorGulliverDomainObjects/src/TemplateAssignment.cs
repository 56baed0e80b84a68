/*
 * Represents one assignment of an area, zone or shade group to a button group template, and
 * handles its loading, creation, saving and self-removal. New assignments come from Create. Stored
 * ones come through FetchInternal, which returns null for ids pending deletion and reuses the
 * cached instance if there is one. Otherwise it fills a fresh object from a supplied reader row or
 * by querying by id. InitializeFromDatabase resolves the assigned object by its stored type,
 * lazily links the parent template and adds the instance to the cache. Both construction paths
 * subscribe to the assigned object's PropertyChanged, so deleting that object deletes this
 * assignment.
 */
using System;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;

namespace Belridor.Gulliver.DomainObjects
{
  #region TemplateAssignment Derived Class

  /// <summary>
  /// A template assignment object.
  /// </summary>
  public partial class TemplateAssignment : ProjectDomainObjectBase
  {
    #region Member variables

    /// <summary>
    /// To be assigned to the belridor control.
    /// </summary>
    private IAssignableObject assignableObject;

    #endregion

    #region Constructor

    /// <summary>
    /// Constructor for creation of a template assignment fetched from the database.
    /// </summary>
    private TemplateAssignment()
    {
      // Used only by FetchInternal; all other fields are filled afterwards by DBFetch or
      // InitializeFromDatabase.
      this.ObjectType = ObjectType.TemplateAssignment;
    }

    /// <summary>
    /// Constructor to create a new template assignment.
    /// </summary>
    private TemplateAssignment(string name, ButtonGroupTemplate belridorParent, IAssignableObject assignableObject)
      : base(ObjectType.TemplateAssignment, name, belridorParent)
    {
      // Casting the assigned object to ProjectDomainObjectBase throws InvalidCastException if it
      // is not one, and a null object fails when the handler is attached. Removing the handler
      // before adding it keeps it subscribed only once, since -= on an absent handler does
      // nothing.
      this.assignableObject = assignableObject;

      // Listen for the deletion of the assignableObject
      ((ProjectDomainObjectBase)assignableObject).PropertyChanged -= this.AssignableObject_PropertyChanged;
      ((ProjectDomainObjectBase)assignableObject).PropertyChanged += this.AssignableObject_PropertyChanged;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets Belridor control associated with the Template assignment.
    /// </summary>
    public IAssignableObject AssignableObject
    {
      get { return this.assignableObject; }
    }
    #endregion

    #region Factory methods

    /// <summary>
    /// Fetches a new Template Assignment
    /// </summary>
    /// <param name="id">Id of the Template assignment</param>
    /// <param name="reader">A class which implements IBelridorDataReader</param>
    /// <returns>An instance of TemplateAssignment</returns>
    private static TemplateAssignment FetchInternal(uint id, IBelridorDataReader reader)
    {
      // If the object is deleted but not removed from the cache yet
      if (DeleteManager.IsContained(ObjectType.TemplateAssignment, id))
      {
        // An id still listed in DeleteManager yields null even if a cached copy exists, because
        // this check runs before the cache lookup.
        return null;
      }

      // A cached instance is returned as is; the reader row, if any, is not read in that case.
      TemplateAssignment templateAssignment = Cache.GetCache().Get(ObjectType.TemplateAssignment, id) as TemplateAssignment;

      if (templateAssignment == null)
      {
        templateAssignment = new TemplateAssignment();

        // A null reader marks the Fetch(id) path, which runs its own query; otherwise the caller's
        // current row is used, as in list loading and LoadAllObjectsFromDB.
        if (reader == null)
        {
          templateAssignment.DBFetch(id);
        }
        else
        {
          templateAssignment.InitializeFromDatabase(reader);
        }
      }

      return ValidateAndReturn(templateAssignment);
    }

    /// <summary>
    /// Factory method for creating a new Template Assignment.
    /// </summary>
    /// <param name="name">The Name of the Template Assignment</param>
    /// <param name="belridorParent">Parent button group Template</param>
    /// <param name="assignableObject">Belridor control to be assigned to the button</param>
    /// <returns>A TemplateAssignment object</returns>
    internal static TemplateAssignment Create(string name, ButtonGroupTemplate belridorParent, IAssignableObject assignableObject)
    {
      TemplateAssignment templateAssignment = new TemplateAssignment(name, belridorParent, assignableObject);

      return templateAssignment;
    }

    /// <summary>
    /// Create or fetch Template Assignment from data reader
    /// </summary>
    /// <param name="reader">Reader holding the template assignment values</param>
    /// <returns>A TemplateAssignment object</returns>
    internal static TemplateAssignment CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
    {
      TemplateAssignment newTemplateAssignment;
      // The id is read from the row first, so the delete and cache checks in FetchInternal run
      // before the rest of the row is used.
      newTemplateAssignment = FetchInternal(GetTemplateAssignmentIdFromReader(reader), reader);
      return newTemplateAssignment;
    }

    /// <summary>
    /// Fetch a TemplateAssignment from the database or returns the one in cache
    /// </summary>
    /// <param name="id">The Id of the template assignment</param>
    /// <returns>A fetched or cached version of TemplateAssignment</returns>
    public static TemplateAssignment Fetch(uint id)
    {
      return FetchInternal(id, null);
    }

    /// <summary>
    /// Return template assignment Id from the reader.
    /// </summary>
    /// <param name="reader">The SQLite data reader</param>
    /// <returns>Template assignment Id</returns>
    public static uint GetTemplateAssignmentIdFromReader(IBelridorDataReader reader)
    {
      return reader.GetUInt32(TemplateAssignment.ColumnName.TemplateAssignmentID.ToString()).Value;
    }
    
    #endregion

    #region Static methods

    /// <summary>
    /// Lazy loads all the template assignments.
    /// </summary>
    /// <param name="assignableObject">Belridor control to be assigned to the button</param>
    internal static void LoadAllTemplateAssignments(IAssignableObject assignableObject)
    {
      DomainObjectBase domainObjectBase = assignableObject as DomainObjectBase;

      // An assigned object that has never been saved has no stored assignments, so no query is run
      // for it.
      if (!domainObjectBase.IsNew)
      {
        using (IDBProvider provider = DataAccessManager.NewProjectProvider(StoredProcedureName.sel_TmplAssignmentsForObject.ToString()))
        {
          provider.Add(SPParameterName.InpAssignableObjectId, domainObjectBase.Id);
          // Both the id and the object type are bound, so the query is keyed on the pair.
          provider.Add(SPParameterName.InpAssignableObjectType, (byte)domainObjectBase.ObjectType);
          IBelridorDataReader reader = provider.ExecuteReader();

          while (reader.Read())
          {
            // The returned object is not kept; the call matters for its effect: an assignment not
            // yet cached is read by id and added to the cache.
            Fetch(reader.GetNotNullUInt32(ColumnName.TemplateAssignmentID.ToString()));
          }
        }
      }
    }

    #endregion

    #region Methods

    /// <summary>
    /// This determines the actual fetch portion for the given instance.  
    /// This uses the given Id and fetches it from the database.
    /// </summary>
    /// <param name="id">Id of the object to be fetched</param>
    protected void DBFetch(uint id)
    {
      using (IDBProvider provider = DataAccessManager.NewProjectProvider(StoredProcedureName.sel_TemplateAssignment.ToString()))
      {
        provider.Add(SPParameterName.InpTemplateAssignmentID, id);
        IBelridorDataReader reader = provider.ExecuteReader();

        // If no row matches the id, the fields keep their defaults and the object is not added to
        // the cache.
        if (reader.Read())
        {
          this.InitializeFromDatabase(reader);
        }
      }
    }

    /// <summary>
    /// Fills the instance of TemplateAssignment from the buffer
    /// </summary>
    /// <param name="reader">Buffer(reader) with all the values</param>
    protected override void InitializeFromDatabase(IBelridorDataReader reader)
    {
      // SuppressEvent stays on while the fields, the where-used link and the parent are set, and
      // is cleared before the cache add.
      this.SuppressEvent = true;

      this.id = GetTemplateAssignmentIdFromReader(reader);
      uint whereUsedId = reader.GetNotNullUInt32(ColumnName.WhereUsedId.ToString());
      this.templateID = reader.GetUInt32(ColumnName.TemplateID.ToString());
      this.templateUsedID = reader.GetUInt32(ColumnName.TemplateUsedID.ToString());
      this.templateReferenceID = reader.GetUInt32(ColumnName.TemplateReferenceID.ToString());
      this.templateInstanceNumber = reader.GetUInt32(ColumnName.TemplateInstanceNumber.ToString());
      this.SetWhereUsed(whereUsedId);
      this.name = reader.GetNotNullString(ColumnName.Name.ToString());
      this.databaseRevision = reader.GetNotNullUInt16(ColumnName.DatabaseRevision.ToString());
      this.sortOrder = reader.GetNotNullInt32(ColumnName.SortOrder.ToString());

      // Fetch the associated assignable object
      uint assignableObjectId = reader.GetNotNullUInt32(ColumnName.AssignableObjectID.ToString());
      // The stored type is read as an integer and cast to ObjectType to choose which Fetch
      // resolves the id.
      ObjectType assignableObjectType = (ObjectType)reader.GetNotNullInt32(ColumnName.AssignableObjectType.ToString());

      // Based on the assignableObjectType, fetch the assignable object
      if (assignableObjectType == ObjectType.Area)
      {
        this.assignableObject = Area.Fetch(assignableObjectId);
      }
      else if (assignableObjectType == ObjectType.Zone)
      {
        this.assignableObject = Zone.Fetch(assignableObjectId);
      }
      else if (assignableObjectType == ObjectType.ShadeGroup)
      {
        this.assignableObject = ShadeGroup.Fetch(assignableObjectId);
      }

      else
      {
        // Only Area, Zone and ShadeGroup can be loaded; any other stored type stops the load with
        // an exception naming that type, before the object is cached.
        throw new BelridorException(
          I18NStringKey.BLL_TemplateAssignment_InitializeFromDatabase_CantCreateAssignableObject,
          assignableObjectType.ToString());
      }

      // Listen for the deletion of the assignableObject
      ((ProjectDomainObjectBase)assignableObject).PropertyChanged -= this.AssignableObject_PropertyChanged;
      ((ProjectDomainObjectBase)assignableObject).PropertyChanged += this.AssignableObject_PropertyChanged;

      // The parent is stored as its template id together with ButtonGroupTemplate.Fetch as the
      // loader, rather than being fetched during this load.
      this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(
        reader.GetUInt32(ColumnName.ParentButtonGroupTemplateID.ToString()),
        ButtonGroupTemplate.Fetch));

      this.MarkOld();

      this.SuppressEvent = false;

      // The cache add comes last, so later FetchInternal lookups only find instances whose fields,
      // assigned object and parent are all set.
      Cache.GetCache().Add(this);
    }

    /// <summary>
    /// This method deletes all its children. In this class, none of its children will be deleted.
    /// </summary>
    protected override void DeleteDescendants()
    {
      // There are no children other than proxies and these don't have to get deleted.
      // They are already deleted when the xxxxTemplateAssignmentList is deleted.
    }

    /// <summary>
    /// Sets values in this instance based on the propertyName and the value
    /// </summary>
    /// <param name="propertyName">Property to be changed</param>
    /// <param name="propertyValue">Value to be assigned</param>
    /// <returns>Oldvalue of the property</returns>
    public override object SetPropertyInternal(string propertyName, object propertyValue)
    {
      // Call the prevalidation before the base method so its included in the undo/redo change
      BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);

      // Returns the property's previous value from the base implementation.
      return base.SetPropertyInternal(propertyName, propertyValue);
    }

    /// <summary>
    /// Writes the instance of TemplateAssignment to the database
    /// </summary>
    /// <param name="writer">Vehicle to write values to the database</param>
    internal override void WriteProperties(IWriter writer)
    {
      // Write inherited properties
      writer.Write(ColumnName.Id.ToString(), this.Id);

      // The Id is written before this check, so a deleted assignment writes only its Id.
      if (this.IsDeleted)
      {
        return;
      }

      writer.Write(ColumnName.WhereUsedId.ToString(), this.GetWhereUsedId());

      // Set the TemplateID based on the parent's TemplateID
      this.SetTemplateIDBasedOnParent();
      // SetTemplateIDBasedOnParent has to run before TemplateID is written, so the saved value
      // follows the parent template.
      writer.Write(ColumnName.TemplateID.ToString(), this.TemplateID);
      writer.Write(ColumnName.TemplateUsedID.ToString(), this.TemplateUsedID);
      writer.Write(ColumnName.TemplateReferenceID.ToString(), this.TemplateReferenceID);
      writer.Write(ColumnName.TemplateInstanceNumber.ToString(), this.TemplateInstanceNumber);
      writer.Write(ColumnName.Name.ToString(), this.Name);
      writer.Write(ColumnName.DatabaseRevision.ToString(), this.DatabaseRevision);
      writer.Write(ColumnName.SortOrder.ToString(), this.SortOrder);

      // Write class specific properties
      writer.Write(ColumnName.ParentButtonGroupTemplateID.ToString(), this.BelridorParent.Id);

      // The assigned object is cast to DomainControlBase to read its type and id; any other kind
      // of object throws InvalidCastException.
      DomainControlBase assignableObject = (DomainControlBase)this.assignableObject;
      writer.Write(ColumnName.AssignableObjectType.ToString(), (uint)assignableObject.ObjectType);
      writer.Write(ColumnName.AssignableObjectID.ToString(), assignableObject.Id);

    }

    #region Data loader methods

    /// <summary>
    /// This method loads the data from the database in one shot for TemplateAssignment
    /// </summary>
    /// <param name="reader">This reader from which the data has to load</param>
    public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
    {
      if (reader == null)
      {
        throw new BelridorInvalidArgumentException(I18NStringKey.GEN_NullReader, "reader");
      }
      // The do/while reads the first result set before calling NextResult, so every result set in
      // the reader is walked, and each row is created or taken from the cache.
      do
      {
        while (reader.Read())
        {
          // The returned object is discarded; the call is made for its caching effect.
          TemplateAssignment.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
        }
      }
      while (reader.NextResult());
    }

    #endregion

    /// <summary>
    /// Handler attached by the constructor and by InitializeFromDatabase to the assigned object's
    /// PropertyChanged.
    /// </summary>
    private void AssignableObject_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      // Only an IsDeleted change on the assigned object itself triggers deletion; other property
      // changes and other senders are ignored.
      if (e.PropertyName == "IsDeleted")
      {
        // If the assignableObject is deleted, delete this template assignment object and release the memory.
        if (this.AssignableObject != null && this.AssignableObject.Equals(sender))
        {
          this.Delete();
        }
      }
    }

    #endregion
  }
  #endregion
}
