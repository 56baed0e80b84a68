/*
 * Loads a preference category from the reference database through a cache, so each id is read at
 * most once while it stays cached. Fetch looks in the reference cache first. On a miss it creates
 * an instance with the private constructor, fills it from the sel_PreferenceCategory procedure and
 * caches it only when a valid id came back. Child groups are loaded lazily by category id on first
 * access, and the category type is derived from the id on each read.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects.Preferences
{
  public class PreferenceCategory : ReferenceInfoObjectBase
  {
    #region Public Methods
    // ------------------------------------
    // Public Methods
    // ------------------------------------

    /// <summary>
    /// Fetches the preference category from cache or database.
    /// </summary>
    /// <param name="id">The id.</param>
    public static PreferenceCategory Fetch(uint id)
    {
      // The direct cast throws InvalidCastException if the cache holds an object of another type
      // under this key.
      PreferenceCategory item = (PreferenceCategory)ReferenceInfoObjectCache.GetCache().Cache.Get(ReferenceInfoObjectType.PreferenceCategory, id);

      if (item == null)
      {
        item = new PreferenceCategory();

        // This will set the field from database
        item.DBFetch(id);

        // When no row matches, InitializeFromDatabase never runs and the id stays unset. Such a
        // miss returns null and is not cached, so an unknown id queries the database again on
        // every call.
        if (item.HasValidId == false)
        {
          item = null;
        }
        // Add to cache after fetch
        else
        {
          ReferenceInfoObjectCache.GetCache().Cache.Add(item);
        }
      }

      return item;
    }

    #endregion

    #region Public Properties
    // ------------------------------------
    // Public Properties
    // ------------------------------------

    /// <summary>
    /// Gets the child preference groups.
    /// </summary>
    public List<PreferenceGroup> ChildPreferenceGroups
    {
      get
      {
        if (childPreferenceGroups == null)
        {
          // Loaded once per instance, and because instances are cached, later readers share the
          // same list. A null result makes the next access query again.
          childPreferenceGroups = PreferenceGroup.GetPreferenceCategoryGroups(this.Id);
        }
        return childPreferenceGroups;
      }
    }

    /// <summary>
    /// Gets the type.
    /// </summary>
    public PreferenceEnumerations.PreferenceCategoryType Type
    {
      get
      {
        // Recomputed from the id on each read, so no field is kept for it.
        return PreferenceEnumerations.PreferenceCategoryType.FromCode(this.Id);
      }
    }

    /// <summary>
    /// Gets the name.
    /// </summary>
    public string Name
    {
      get
      {
        return name;
      }
    }

    /// <summary>
    /// Gets the sort order.
    /// </summary>
    public uint SortOrder
    {
      get
      {
        return sortOrder;
      }
    }

    #endregion

    #region Protected Methods
    // ------------------------------------
    // Protected Methods
    // ------------------------------------

    /// <summary>
    /// Fetches the record from DB.
    /// </summary>
    /// <param name="id">The id.</param>
    protected void DBFetch(uint id)
    {
      using (IDBProvider providerRef = DataAccessManager.NewReferenceInfoProvider("sel_PreferenceCategory", true))
      {
        providerRef.Add("@InpPreferenceCategoryID", id);

        IBelridorDataReader reader = providerRef.ExecuteReader();
        // Only the first returned row is used; any further rows are ignored.
        if (reader.Read())
        {
          this.InitializeFromDatabase(reader);
        }
      }
    }

    /// <summary>
    /// Initializes from database.
    /// </summary>
    /// <param name="reader">The reader.</param>
    protected override void InitializeFromDatabase(IBelridorDataReader reader)
    {
      Id = reader.GetNotNullUInt32("PreferenceCategoryID");
      name = reader.GetString("PreferenceCategoryName");
      sortOrder = reader.GetNotNullUInt32("SortOrder");
    }

    #endregion

    #region Private Members
    // ------------------------------------
    // Private Members
    // ------------------------------------

    // Member variables
    /// <summary>
    /// The child preference groups for this category.
    /// </summary>
    private List<PreferenceGroup> childPreferenceGroups;
    private string name;
    private uint sortOrder;

    /// <summary>
    /// Prevents a default instance of the <see cref="PreferenceCategory"/> class from being created.
    /// </summary>
    private PreferenceCategory()
      : base(ReferenceInfoObjectType.PreferenceCategory)
    {
    }

    #endregion

  }
}
