/*
 * Holds an area's collection of set-point level assignments. Fetch loads them from the database by
 * the owning area's id, and AddNew or InsertNew create new assignments parented to that area.
 * Loading goes through the assignment's cache-aware factory, so rows already in memory reuse their
 * cached instances.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
  /// <summary>
  /// List of DaylightingSetPointLevelAssignment.
  /// </summary>
  using System.Runtime.InteropServices;
  [StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
  internal class DaylightingSetPointLevelAssignmentList : DomainObjectListBase<DaylightingSetPointLevelAssignment, Area>
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="DaylightingSetPointLevelAssignmentList"/> class.
    /// </summary>
    /// <param name="parent">Parent area for the list.</param>
    /// <param name="listName">Input list name. This name will be used in localization.</param>
    public DaylightingSetPointLevelAssignmentList(Area parent, string listName)
      : base(parent, listName)
    {
      // The default base name for new items is read from the localized strings once, when the list
      // is built.
      this.DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DEFAULT_NAME_FOR_DAYLIGHTING_SETPOINTLEVELASSIGNMENT_BASE);
    }

    /// <summary>
    /// Retrieves all the DaylightingSetPointLevelAssignment belonging to this list.
    /// </summary>
    public override void Fetch()
    {
      // The owner is fetched again by id through Area.Fetch and assigned back after the load, so
      // the list ends up owned by whatever instance Area.Fetch returns for that id.
      uint id = this.OwnerOfTheList.Id;
      Area belridorParent = Area.Fetch(id);
      this.FetchDaylightingSetPointLevelAssignmentList(id);
      this.OwnerOfTheList = belridorParent;
    }
    
    /// <summary>
    /// Retrieves a DLSetPointLevelAssignmentList designated for the Area whose id is given.
    /// </summary>
    /// <param name="areaId">The Id of the Area, whose DaylightingSetPointLevelAssignmentList we need.</param>
    private void FetchDaylightingSetPointLevelAssignmentList(uint areaId)
    {
      // A new area has nothing saved yet, so no query runs and the list is left as it is.
      if (this.OwnerOfTheList.IsNew)
        return;

      using (IDBProvider selDaylightingSetPointLevelAssignmentListProvider = DataAccessManager.NewProjectProvider("sel_DLSetPointLevelAsnmtInArea"))
      {
        selDaylightingSetPointLevelAssignmentListProvider.Add("@InpParentID", areaId);

        IBelridorDataReader reader = selDaylightingSetPointLevelAssignmentListProvider.ExecuteReader();

        this.OwnerOfTheList = Area.Fetch(areaId);

        // List-changed events on the owner are turned off for the bulk add and turned back on once
        // the loop ends.
        this.OwnerOfTheList.SuppressListChangedEvent = true;

        while (reader.Read())
        {
          DaylightingSetPointLevelAssignment daylightingSetPointLevelAssignment =
            DaylightingSetPointLevelAssignment.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
          // Assignments are added in the order the query returns rows.
          this.Add(daylightingSetPointLevelAssignment);
        }

        this.OwnerOfTheList.SuppressListChangedEvent = false;
      }
    }

    /// <summary>
    /// Create new DaylightingSetPointLevelAssignment and adds it to the this collection.
    /// </summary>
    /// <returns>Returns the new DaylightingSetPointLevelAssignment.</returns>
    public DaylightingSetPointLevelAssignment AddNew(string name, DaylightingSetPointDefinition setPointDefinition)
    {
      // The new assignment is appended at the end; InsertNew does the same at a given index.
      DaylightingSetPointLevelAssignment setPointLevelAssignment = DaylightingSetPointLevelAssignment.Create(name, this.OwnerOfTheList, setPointDefinition);
      this.Add(setPointLevelAssignment);

      return setPointLevelAssignment;
    }

    public DaylightingSetPointLevelAssignment InsertNew(int index, string name, DaylightingSetPointDefinition setPointDefinition)
    {
      DaylightingSetPointLevelAssignment setPointLevelAssignment = DaylightingSetPointLevelAssignment.Create(name, this.OwnerOfTheList, setPointDefinition);
      this.Insert(index, setPointLevelAssignment);

      return setPointLevelAssignment;
    }
  }
}
