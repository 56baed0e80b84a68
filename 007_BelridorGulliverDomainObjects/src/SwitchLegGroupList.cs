/*
 * Holds the switch leg groups owned by one Area, and keeps their names consistent as groups are
 * loaded, created or moved in from another Area. Fetch runs a stored procedure for the owner's Id,
 * takes each group from the object cache when it is there, and keeps only groups whose parent
 * equals the owning Area. AddNew and InsertNew create a group parented by the owning Area,
 * deriving a name when none is given. The InsertItem override records the item's previous Area
 * before inserting, then renames the item if that Area differs from the owner.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.ExceptionFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.PCDesigner.DatabaseAccessServices;

    /// <summary>
    /// Class to hold a list of SwitchLegGroups
    /// </summary>
    public class SwitchLegGroupList : DomainObjectListBase<SwitchLegGroup, Area>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="listName"></param>
        public SwitchLegGroupList(Area parent, string listName)
            : base(parent, listName)
        {
            DefaultItemBaseName = "SwitchLegGroup";
        }

        /// <summary>
        /// Method to fetch the SwitchLegGroups in the owning Area
        /// </summary>
        public override void Fetch()
        {
            // Fetch needs the owner's Id, so a list with no owner throws instead of querying.
            if (OwnerOfTheList == null)
            {
                throw new BelridorException(I18NStringKey.MsgListOwnerNotSet);
            }
            uint id = OwnerOfTheList.Id;
            // The rows are read first, and then the owner is replaced with the instance Area.Fetch
            // returns for the same Id.
            FetchSwitchLegGroupList(id);
            OwnerOfTheList = Area.Fetch(id);
        }

        /// <summary>
        /// Method to add an instance of class SwitchLegGroup to the list with derived name
        /// </summary>
        /// <returns></returns>
        public override SwitchLegGroup AddNew()
        {
            // Derives the next name for the SwitchLegGroup object type, then passes it to
            // AddNew(string).
            return AddNew(GetNextObjectName((uint)(ObjectType.SwitchLegGroup)));
        }

        /// <summary>
        /// Method to add an instance of class SwitchLegGroup to the list with a name given as input
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public override SwitchLegGroup AddNew(string name)
        {
            // The group is created with the owning Area as its parent, so on insertion it never
            // counts as moved from another Area and keeps its name.
            var newSwitchLegGroup = SwitchLegGroup.Create(name, OwnerOfTheList);
            base.Add(newSwitchLegGroup);
            return newSwitchLegGroup;
        }

        /// <summary>
        /// Method to insert an instance of class SwitchLegGroup to the list with derived name
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public override SwitchLegGroup InsertNew(int index)
        {
            // Uses the same name derivation as AddNew(), but places the new group at the given
            // index.
            return InsertNew(index, GetNextObjectName((uint)(ObjectType.SwitchLegGroup)));
        }

        /// <summary>
        /// Method to insert an instance of class SwitchLegGroup to the list with a name given as inpput
        /// </summary>
        /// <param name="index"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public override SwitchLegGroup InsertNew(int index, string name)
        {
            var newSwitchLegGroup = SwitchLegGroup.Create(name, OwnerOfTheList);
            base.Insert(index, newSwitchLegGroup);
            return newSwitchLegGroup;
        }

        /// <summary>
        /// method to fetch the switchleg group list in an Area, given the Area Id
        /// </summary>
        /// <param name="parentSystemId"></param>
        private void FetchSwitchLegGroupList(uint parentSystemId)
        {
            // A new Area has no rows in the project database yet, so the query is skipped and the
            // list is left unchanged.
            if (OwnerOfTheList.IsNew)
            {
                return;
            }
            using (IDBProvider instance = DataAccessManager.NewProjectProvider(StoredProcedure.SelSwitchlegGroupInArea))
            {
                instance.Add(StoredProcedureArgument.InpAreaId, parentSystemId);
                IBelridorDataReader reader = instance.ExecuteReader();
                // The owner is refreshed before any row is read, so the parent check below
                // compares each group against this instance.
                OwnerOfTheList = Area.Fetch(parentSystemId);
                while (reader.Read())
                {
                    // A group already in the cache is returned as it is, and only an uncached row
                    // is built from the reader.
                    SwitchLegGroup newSwitchLegGroup = SwitchLegGroup.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    // A null result, or a group whose parent is a different Area, is skipped, so
                    // rows for other owners never enter this list.
                    if (newSwitchLegGroup != null && newSwitchLegGroup.BelridorParent.Equals(OwnerOfTheList))
                    {
                        base.Add(newSwitchLegGroup);
                    }
                }
            }
        }

        protected override void InsertItem(int index, SwitchLegGroup item)
        {
            // The previous parent must be read before the base insertion, because after that the
            // item can already belong to this list's Area.
            var oldArea = (Area)item.BelridorParent;
            base.InsertItem(index, item);
            RenameItemOnMove(item, oldArea);
        }

        /// <summary>
        /// To set the name of the item to be moved to the new Area, based on name duplication in new Area and 
        /// if Floor is mapped to Area
        /// </summary>
        /// <param name="item"></param>
        /// <param name="oldParent"></param>
        private void RenameItemOnMove(SwitchLegGroup item, Area oldParent)
        {
            // An item that stays in the same Area keeps its name.
            if (oldParent.Equals(OwnerOfTheList))
            {
                return;
            }
            // A group moving from an Area that has a graphical floor plan to one that has none
            // gets a freshly derived name.
            if ((oldParent.AssociatedGraphicalFloorPlan != null) && (OwnerOfTheList.AssociatedGraphicalFloorPlan == null))
            {
                // The moved item itself is ignored during name derivation, so its own current name
                // does not count as taken.
                IgnoreItemDelegate ignoreItemCheck = delegate(IDomainObject itemToIgnore) { return itemToIgnore.Equals(item); };
                item.Name = GetNextObjectName((uint)(ObjectType.SwitchLegGroup), ignoreItemCheck);
                return;
            }
            // In every other case the new name comes from GetNextAvailableNameIfExistsInList for
            // this item.
            item.Name = GetNextAvailableNameIfExistsInList(item);
        }
    }
}
