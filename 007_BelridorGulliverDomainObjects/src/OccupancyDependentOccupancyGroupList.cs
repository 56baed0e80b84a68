/*
 * Holds the dependent-group links owned by one occupancy group. Fetch refetches the owner by id,
 * reads its rows through a stored procedure and sends each row through the cache-aware factory of
 * OccupancyDependentOccupancyGroup, so a link already in memory is reused rather than duplicated.
 * AddNew and InsertNew create a link whose parent is the list owner, which also registers it with
 * the chosen dependent group, and then put it at the end or at a given index.
 */
using System.Text;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;


namespace Belridor.Gulliver.DomainObjects
{
  internal class OccupancyDependentOccupancyGroupList : DomainObjectListBase<OccupancyDependentOccupancyGroup, OccupancyGroup>
  {
    #region Constructors
    /// <summary>
    /// explicit constructor
    /// </summary>
    /// <param name="parent"></param>
    public OccupancyDependentOccupancyGroupList(OccupancyGroup parent, string listName)
      : base(parent, listName)
    {
        // Localized default base name for items in this list.
        DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DependentOccGroup, null);
    }
    #endregion

    #region Public methods

    /// <summary>
    /// Override the default items fetch method
    /// </summary>
    public override void Fetch()
    {
      uint parentId = OwnerOfTheList.Id;
      // The owner is refetched by id before loading and assigned back afterwards, so the list ends
      // up owned by the instance that Fetch returns for that id.
      OccupancyGroup threadOptionParent = OccupancyGroup.Fetch(parentId);
      FetchOccupancyDependentOccupancyGroupList(parentId);

      // Now set the parent back so that we get the proper reference
      OwnerOfTheList = threadOptionParent;

    }


    private void FetchOccupancyDependentOccupancyGroupList(uint parentOccupancyGroupId)
    {
      // A new owner has no saved rows, so the database is not queried and the list stays as it is.
      if (!OwnerOfTheList.IsNew)
      {
        using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider(("sel_OccDependentOccGrpInOccGrp")))
        {
          dbProvider.Add("@OccupancyGroupID", parentOccupancyGroupId);
          IBelridorDataReader reader = dbProvider.ExecuteReader();

          // List change events on the owner are held back while rows are added one at a time, and
          // resume after the last row.
          OwnerOfTheList.SuppressListChangedEvent = true;

          while (reader.Read())
          {
            OccupancyDependentOccupancyGroup item = OccupancyDependentOccupancyGroup.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
            // Cached items are added as well, so a link already in memory appears in the list as
            // that same instance.
            this.Add(item);
          }
          OwnerOfTheList.SuppressListChangedEvent = false;

        }
      }

    }

    /// <summary>
    /// Add a new OccupancyDependentOccupancyGroup to this list.
    /// </summary>
    /// <returns>The created OccupancyDependentOccupancyGroup</returns>
    public OccupancyDependentOccupancyGroup AddNew(OccupancyGroup dependentOccupancyGroup)
    {
       // The new link's parent is the list owner; the constructor behind Create registers it with
       // the dependent group before it is appended here.
       OccupancyDependentOccupancyGroup newThreshold = OccupancyDependentOccupancyGroup.Create(GetNextObjectName(3), dependentOccupancyGroup, this.OwnerOfTheList);
       this.Add(newThreshold);
       return newThreshold;
    }

    /// <summary>
    /// Insert a new OccupancyDependentOccupancyGroup to this list
    /// </summary>
    /// <param name="index">The index</param>
    /// <returns>The created OccupancyDependentOccupancyGroup</returns>
    public OccupancyDependentOccupancyGroup InsertNew(int index, OccupancyGroup dependentOccupancyGroup)
    {
        OccupancyDependentOccupancyGroup newThreshold = OccupancyDependentOccupancyGroup.Create(GetNextObjectName(3), dependentOccupancyGroup, this.OwnerOfTheList);
        // Same as AddNew, but the link is placed at the given index instead of at the end.
        this.Insert(index, newThreshold);
       return newThreshold;
    }

    /// <summary>
    /// Add a new OccupancyDependentOccupancyGroup to this list.
    /// </summary>
    /// <param name="name">The of the OccupancyDependentOccupancyGroup</param>
    /// <returns>The created OccupancyDependentOccupancyGroup</returns>
    public OccupancyDependentOccupancyGroup AddNew(string name, OccupancyGroup dependentOccupancyGroup)
    {
      // Uses the caller's name instead of a generated one.
      OccupancyDependentOccupancyGroup newThreshold = OccupancyDependentOccupancyGroup.Create(name, dependentOccupancyGroup, this.OwnerOfTheList);
      this.Add(newThreshold);
      return newThreshold;
    }

    /// <summary>
    /// Insert a new OccupancyDependentOccupancyGroup to this list
    /// </summary>
    /// <param name="index">The index</param>
    /// <param name="name">The of the OccupancyDependentOccupancyGroup</param>
    /// <returns>The created OccupancyDependentOccupancyGroup</returns>
    public OccupancyDependentOccupancyGroup InsertNew(int index, string name, OccupancyGroup dependentOccupancyGroup)
    {
        OccupancyDependentOccupancyGroup newThreshold = OccupancyDependentOccupancyGroup.Create(name, dependentOccupancyGroup, this.OwnerOfTheList);
        this.Insert(index, newThreshold);
      return newThreshold;
    }
    #endregion
  }
}
