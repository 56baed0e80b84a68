/*
 * Holds the presence detection groups of one rentable space. AddNew and InsertNew create each
 * group through PresenceDetectionGroup.Create with the list owner as parent, so every new group
 * fills its default indicator associations before it is added at the end or inserted at an index.
 * Fetch first replaces the owner with the instance returned by RentableSpace.Fetch, then adds one
 * group per stored row, going through the cache so that groups already loaded are reused.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects;

/// <summary>
/// List of Presence Detection Group
/// </summary>
public class PresenceDetectionGroupList : DomainObjectListBase<PresenceDetectionGroup, RentableSpace>
{
    /// <summary>
    /// Creates a new PresenceDetectionGroupList
    /// </summary>
    /// <param name="parent">Parent.</param>
    /// <param name="listName">List Name</param>
    public PresenceDetectionGroupList(RentableSpace parent, string listName) : base(parent, listName)
    {
        // Base used by GetNextObjectName to build names for groups added without an explicit name.
        DefaultItemBaseName = "PresenceDetectionGroup";
    }
    /// <summary>
    /// Adds new item to this list with the default name.
    /// </summary>
    /// <returns>The newly added item</returns>
    /// <seealso cref="GetNextObjectName(int)"/>
    public override PresenceDetectionGroup AddNew()
    {
        // The group is created, including its default associations, before Add places it at the
        // end of the list.
        PresenceDetectionGroup presenceSystem = PresenceDetectionGroup.Create(GetNextObjectName(3), OwnerOfTheList);
        Add(presenceSystem);
        return presenceSystem;
    }

    /// <summary>
    /// Adds new item to this list with the specified name.
    /// </summary>
    /// <param name="name">The new name.</param>
    /// <returns>The newly added item</returns>
    public override PresenceDetectionGroup AddNew(string name)
    {
        PresenceDetectionGroup presenceSystem = PresenceDetectionGroup.Create(name, OwnerOfTheList);
        Add(presenceSystem);
        return presenceSystem;
    }

    /// <summary>
    /// Inserts an item at the specified index with default name.
    /// </summary>
    /// <param name="index">Index to insert at.</param>
    /// <returns>The newly added item</returns>
    /// <seealso cref="GetNextObjectName(int)"/>
    public override PresenceDetectionGroup InsertNew(int index)
    {
        // Same as AddNew except that the group is placed at index, which follows the base list's
        // Insert rules.
        PresenceDetectionGroup presenceSystem = PresenceDetectionGroup.Create(GetNextObjectName(3), OwnerOfTheList);
        Insert(index, presenceSystem);
        return presenceSystem;
    }

    /// <summary>
    /// Inserts an item at the specified index with specified name.
    /// </summary>
    /// <param name="index">Index to insert at.</param>
    /// <param name="name">Name.</param>
    /// <returns>The newly added item</returns>
    public override PresenceDetectionGroup InsertNew(int index, string name)
    {
        PresenceDetectionGroup presenceSystem = PresenceDetectionGroup.Create(name, OwnerOfTheList);
        Insert(index, presenceSystem);
        return presenceSystem;
    }

    /// <summary>
    /// Fetches this instance.
    /// </summary>
    /// <exception cref="BelridorException">Parent is null.</exception>
    public override void Fetch()
    {
        // A list without an owner cannot be fetched, because the owner's id selects the rows.
        if (OwnerOfTheList == null)
        {
            throw new BelridorException(I18NStringKey.ParentNotSet);
        }

        // There is race condition if this is not done. 
        // The machine does not init the parent until it fetches the list again.
        if (OwnerOfTheList.ObjectType == ObjectType.RentableSpace)
        {
            // Only a RentableSpace owner is fetched again; any other owner type goes straight to
            // the query with its current instance.
            OwnerOfTheList = RentableSpace.Fetch(OwnerOfTheList.Id);
        }

        FetchPresenceDetectionGroupList(OwnerOfTheList.Id);
    }

    private void FetchPresenceDetectionGroupList(uint parentSystemId)
    {
        // A new owner has no stored rows, so no query runs and the list is left as it is.
        if (!OwnerOfTheList!.IsNew)
        {
            using IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_PresenceDetectionGroupInRentableSpace");

            dbProvider.Add("@ParentID", parentSystemId);

            IBelridorDataReader reader = dbProvider.ExecuteReader();

            while (reader.Read())
            {
                // Returns the cached instance when there is one, so a group loaded elsewhere ends
                // up in this list as the same object.
                PresenceDetectionGroup presenceSystem = PresenceDetectionGroup.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                
                Add(presenceSystem);        
            }
        }
    }
}
