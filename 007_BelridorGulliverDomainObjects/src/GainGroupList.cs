/*
 * Loads, holds and creates the gain groups of one daylighting region. Fetch runs a stored query
 * keyed by the region's id and adds each row's group, reusing a cached instance where there is
 * one. List-changed events on the region are switched off while the rows are added. The four add
 * and insert overloads all build a group with GainGroup.Create under the list's owner; they differ
 * only in where the group goes and whether its name is generated or given.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.PCDesigner.DatabaseAccessServices;

    /// <summary>
    /// Items are GainGroup objects owned by a DaylightingRegion; the owner reference is replaced
    /// during Fetch.
    /// </summary>
    internal class GainGroupList : DomainObjectListBase<GainGroup, DaylightingRegion>
    {
        public GainGroupList(DaylightingRegion parent, string listName) : base(parent, listName)
        {
            // Generated names for new items start from this localized gain group header.
            this.DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.HeaderGainGroup);
        }

        public override void Fetch()
        {
            // The id is taken before OwnerOfTheList is reassigned, so the query below runs against
            // the region the list was built for.
            uint parentDaylightingRegionId = this.OwnerOfTheList.Id;
            DaylightingRegion parent = DaylightingRegion.Fetch(parentDaylightingRegionId);
            FetchGainGroupList(parentDaylightingRegionId);
            // Fetch ends with the owner set to the instance returned by DaylightingRegion.Fetch
            // for the same id.
            this.OwnerOfTheList = parent;
        }

        private void FetchGainGroupList(uint parentDaylightingRegionId)
        {
            // A region not yet saved has no stored gain groups, so nothing is queried and the list
            // stays as it is.
            if (!this.OwnerOfTheList.IsNew)
            {
                using IDBProvider provider = DataAccessManager.NewProjectProvider("sel_GainGroupsInDLRegion");
                provider.Add("@DaylightingRegionID", parentDaylightingRegionId);
                IBelridorDataReader reader = provider.ExecuteReader();
                this.OwnerOfTheList = DaylightingRegion.Fetch(parentDaylightingRegionId);
                // Events are silenced on the owner while each row is added, then restored once the
                // reader is exhausted.
                this.OwnerOfTheList.SuppressListChangedEvent = true;
                while (reader.Read())
                {
                    // The reader is on a row here; a group already in the cache is returned
                    // instead of being built again.
                    GainGroup item = GainGroup.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    this.Add(item);
                }
                this.OwnerOfTheList.SuppressListChangedEvent = false;
            }
        }

        /// <summary>
        /// Adds the new.
        /// </summary>
        /// <returns></returns>
        public override GainGroup AddNew()
        {
            // The name comes from GetNextObjectName, so repeated calls give distinct generated
            // names.
            GainGroup item = GainGroup.Create(this.GetNextObjectName(ObjectType.GainGroup), this.OwnerOfTheList);
            this.Add(item);
            return item;
        }

        /// <summary>
        /// Inserts a new gain group into this gain group list at the specified position.
        /// </summary>
        /// <returns>A GainGroup object added to the gain group list at the specified position.</returns>
        public override GainGroup InsertNew(int index)
        {
            GainGroup item = GainGroup.Create(this.GetNextObjectName(ObjectType.GainGroup), this.OwnerOfTheList);
            this.Insert(index, item);
            return item;
        }

        /// <summary>
        /// Adds a gain group to this gain group list with a specific name.
        /// </summary>
        /// <param name="name">The name of the GainGroup object to be returned.</param>
        /// <returns>A GainGroup object added to the gain group list with a specified name.</returns>
        public override GainGroup AddNew(string name)
        {
            // The name is used exactly as given; this method does no check for duplicates.
            GainGroup item = GainGroup.Create(name, this.OwnerOfTheList);
            this.Add(item);
            return item;
        }

        /// <summary>
        /// Inserts a new gain group with a specific name into this gain group list at the specified position.
        /// </summary>
        /// <param name="name">The name of the GainGroup object to be returned.</param>
        /// <returns>A GainGroup object added to the gain group list at the specified position.</returns>
        public override GainGroup InsertNew(int index, string name)
        {
            GainGroup item = GainGroup.Create(name, this.OwnerOfTheList);
            this.Insert(index, item);
            return item;
        }
    }
}
