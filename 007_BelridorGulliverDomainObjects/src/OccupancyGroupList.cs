/*
 * Keeps the list of occupancy groups owned by a domain or processor system: it reloads its owner,
 * then reads the owner's groups from the project database, and it creates new groups that are
 * either named automatically or given a name, then appended or inserted at an index. Loaded rows
 * go through the occupancy group cache, so a group already in memory is reused rather than built
 * again from its row. Every creating method passes the list's owner as the new group's parent and
 * adds the group to this list before returning it.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    internal class OccupancyGroupList : DomainObjectListBase<OccupancyGroup, ProjectDomainObjectBase>
    {
        /// <summary>
        /// The cast throws InvalidCastException when the parent does not implement IRootAreaParent,
        /// so only root-area parents can own this list. The parent's own check then runs before the
        /// localized occupancy-group item name is set as the default base name.
        /// </summary>
        public OccupancyGroupList(ProjectDomainObjectBase parent, string listName)
            : base(parent,listName)
        {           
            ((Interfaces.IRootAreaParent)parent).ValidateAsParentForCurrentProductType();
            DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ItemName_OccupancyGroup);
        }

        public override void Fetch()
        {
            // The id is read before the switch because the owner object may be replaced below.
            uint parentId = OwnerOfTheList.Id;
            // Domains and processor systems are fetched again by id, so the list points at the
            // fetched instance; any other owner type is kept as it is.
            switch (OwnerOfTheList.ObjectType)
            {
                case ObjectType.Domain:
                    OwnerOfTheList = Domain.Fetch(parentId);
                    break;

                case ObjectType.BelridorSystem:
                    OwnerOfTheList = ProcessorSystem.Fetch(parentId);
                    break;
            }
            FetchOccupancyGroupList(parentId);
        }

        private void FetchOccupancyGroupList(uint parentId)
        {
            // A new owner has no rows in the database yet, so nothing is read and the list stays
            // empty.
            if (!OwnerOfTheList.IsNew)
            {
                using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_OccupancyGroupsInObject"))
                {
                    dbProvider.Add("@ObjectID", parentId);

                    IBelridorDataReader reader = dbProvider.ExecuteReader();
                    // The owner's list-changed events are turned off while rows are added one by
                    // one, and turned back on after the last row.
                    OwnerOfTheList.SuppressListChangedEvent = true;
                    while (reader.Read())
                    {        
                        // A group already in the cache is returned as it is, whatever values the
                        // row holds.
                        OccupancyGroup occupancyGroup = OccupancyGroup.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        Add(occupancyGroup);
                    }

                    OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }

        public override OccupancyGroup AddNew()
        {
            // GetNextObjectName in the base list supplies a name of the number kind, and the group
            // is appended at the end of the list.
            OccupancyGroup occupancyGroup = OccupancyGroup.Create(GetNextObjectName((int)ItemNameType.Number), OwnerOfTheList);
            Add(occupancyGroup);
            return occupancyGroup;
        }

        public override OccupancyGroup InsertNew(int index)
        {
            OccupancyGroup occupancyGroup = OccupancyGroup.Create(GetNextObjectName((int)ItemNameType.Number), OwnerOfTheList);
            // Insert places the group at the given position, and the elements from that index on
            // move one place down.
            Insert(index, occupancyGroup);
            return occupancyGroup;
        }

        public override OccupancyGroup AddNew(string name)
        {
            OccupancyGroup occupancyGroup = OccupancyGroup.Create(name, OwnerOfTheList);
            Add(occupancyGroup);
            return occupancyGroup;            
        }

        /// <summary>
        /// Creates a group with explicit levels and timeouts and appends it; the overload below
        /// adds the grace period and precondition flags.
        /// </summary>
        public OccupancyGroup AddNew(string name,int occupiedLevel,int unoccupiedLevel,int warningLevel,int timeout, int afterHoursTimeout, int warningLevelTimeoutInMinutes)
        {
            OccupancyGroup occupancyGroup = OccupancyGroup.Create(name, OwnerOfTheList, occupiedLevel, timeout, unoccupiedLevel, warningLevel,afterHoursTimeout,warningLevelTimeoutInMinutes);
            Add(occupancyGroup);
            return occupancyGroup;
        }

        public OccupancyGroup AddNew(string name, int occupiedLevel, int unoccupiedLevel, int warningLevel, int timeout, 
            int afterHoursTimeout, int warningLevelTimeoutInMinutes, bool gracePeriod, bool preCondition)
        {
            OccupancyGroup occupancyGroup = OccupancyGroup.Create(name, OwnerOfTheList, occupiedLevel, timeout, unoccupiedLevel, warningLevel,
                afterHoursTimeout, warningLevelTimeoutInMinutes, gracePeriod, preCondition);
            Add(occupancyGroup);
            return occupancyGroup;
        }

        public override OccupancyGroup InsertNew(int index, string name)
        {
            OccupancyGroup occupancyGroup = OccupancyGroup.Create(name, OwnerOfTheList);
            Insert(index,occupancyGroup);
            return occupancyGroup;
        }

        public OccupancyGroup InsertNew(int index,string name, int occupiedLevel, int unoccupiedLevel, int warningLevel, int timeout,
            int afterHoursTimeout, int warningLevelTimeoutInMinutes)
        {
            OccupancyGroup occupancyGroup = OccupancyGroup.Create(name, OwnerOfTheList, occupiedLevel, timeout, unoccupiedLevel, warningLevel,
                afterHoursTimeout, warningLevelTimeoutInMinutes);
            Insert(index, occupancyGroup);
            return occupancyGroup;
        }

        public OccupancyGroup InsertNew(int index, string name, int occupiedLevel, int unoccupiedLevel, int warningLevel, int timeout,
            int afterHoursTimeout, int warningLevelTimeoutInMinutes, bool gracePeriod, bool preCondition)
        {
            OccupancyGroup occupancyGroup = OccupancyGroup.Create(name, OwnerOfTheList, occupiedLevel, timeout, unoccupiedLevel, warningLevel,
                afterHoursTimeout, warningLevelTimeoutInMinutes, gracePeriod, preCondition);
            Insert(index, occupancyGroup);
            return occupancyGroup;
        }
    }
}
