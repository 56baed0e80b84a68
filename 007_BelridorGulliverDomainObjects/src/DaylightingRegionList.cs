/*
 * Loads and creates the daylighting regions that belong to one area. Fetch reads the area's rows
 * through the sel_DaylightingRegionsInArea query and reuses any region already in the cache. The
 * AddNew and InsertNew overloads create new regions parented to the owning area, named either by
 * the caller or by the base list's name generator.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.PCDesigner.DatabaseAccessServices;

    /// <summary>
    /// This is the DaylightingRegionList class
    /// </summary>
    internal class DaylightingRegionList : DomainObjectListBase<DaylightingRegion, Area>
    {
        /// <summary>
        /// Initializes a new instance of the DaylightingRegionList class.
        /// </summary>
        /// <param name="parent">Parent object</param>
        /// <param name="listName">List name</param>
        public DaylightingRegionList(Area parent, string listName)
            : base(parent, listName)
        {
            // This is the base name the list's name generator builds on when AddNew or InsertNew
            // is called without a name, taken from the localized strings.
            this.DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DaylightingRegion);
        }

        /// <summary>
        /// Fetches the daylightingregion list
        /// </summary>
        public override void Fetch()
        {
            uint parentAreaId = this.OwnerOfTheList.Id;
            // The helper below reassigns OwnerOfTheList to the result of a second Area.Fetch, so
            // the owner looked up here is put back afterwards and is what the list ends up
            // holding.
            Area existingOwner = Area.Fetch(parentAreaId);

            this.FetchDaylightingRegionList(parentAreaId);

            this.OwnerOfTheList = existingOwner;
        }

        /// <summary>
        /// Fetches DaylightingRegion List
        /// </summary>
        /// <param name="parentAreaId">Parent area Id</param>
        private void FetchDaylightingRegionList(uint parentAreaId)
        {
            // A new area has no rows in the database yet, so no query is run and the list is left
            // as it was.
            if (!this.OwnerOfTheList.IsNew)
            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_DaylightingRegionsInArea"))
                {
                    provider.Add("@AreaID", parentAreaId);
                    IBelridorDataReader reader = provider.ExecuteReader();
                    this.OwnerOfTheList = Area.Fetch(parentAreaId);
                    // List-changed events on the area are held off while the rows are added, and
                    // switched back on once the reader has no more rows.
                    this.OwnerOfTheList.SuppressListChangedEvent = true;
                    while (reader.Read())
                    {
                        // A region already in the cache is reused rather than rebuilt, so the list
                        // holds the same instance that other fetches of that id return.
                        DaylightingRegion item = DaylightingRegion.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        this.Add(item);
                    }

                    this.OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }

        /// <summary>
        /// AddNew
        /// </summary>
        /// <returns>DaylightingRegion</returns>
        public override DaylightingRegion AddNew()
        {
            // With no name given, the name comes from the base list's generator, which builds on
            // the DefaultItemBaseName set in the constructor; Add appends the new region at the
            // end.
            DaylightingRegion newItem = DaylightingRegion.Create(this.GetNextObjectName(3), this.OwnerOfTheList);
            this.Add(newItem);
            return newItem;
        }

        /// <summary>
        /// InsertNew
        /// </summary>
        /// <param name="index">index</param>
        /// <returns>DaylightingRegion</returns>
        public override DaylightingRegion InsertNew(int index)
        {
            DaylightingRegion newItem = DaylightingRegion.Create(this.GetNextObjectName(3), this.OwnerOfTheList);
            // Insert places the new region at the given position instead of appending it.
            this.Insert(index, newItem);
            return newItem;
        }

        /// <summary>
        /// AddNew
        /// </summary>
        /// <param name="name">name</param>
        /// <returns>DaylightingRegion</returns>
        public override DaylightingRegion AddNew(string name)
        {
            // The caller's name is used as given, without going through the name generator.
            DaylightingRegion newItem = DaylightingRegion.Create(name, this.OwnerOfTheList);
            this.Add(newItem);
            return newItem;
        }

        /// <summary>
        /// InsertNew
        /// </summary>
        /// <param name="index">index</param>
        /// <param name="name">name</param>
        /// <returns>DaylightingRegion</returns>
        public override DaylightingRegion InsertNew(int index, string name)
        {
            DaylightingRegion newItem = DaylightingRegion.Create(name, this.OwnerOfTheList);
            this.Insert(index, newItem);
            return newItem;
        }
    }
}
