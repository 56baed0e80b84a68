/*
 * Lists the partition walls of an area. Fetch loads them from the database through the walls'
 * cache-or-create path. The AddNew and InsertNew methods create walls owned by the area, either
 * auto-named or with a given name. Every add uses base.Add or base.Insert directly.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.ExceptionFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// List of PartitionWalls in an Area
    /// </summary>
    internal class PartitionWallList : DomainObjectListBase<PartitionWall, Area>
    {
        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parent">owner domain object of this list</param>
        /// <param name="listName">The name of this list</param>
        public PartitionWallList(Area parent, string listName)
            : base(parent, listName)
        {
            // The default base name is read with a null culture.
            this.DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DefaultPWallBaseName, (System.Globalization.CultureInfo)null);
        }
        #endregion


        #region Fetching

        /// <summary>
        /// Populates this DomainObjects list from the Database
        /// with objects based on the owning object
        /// </summary>
        public override void Fetch()
        {
            uint id = this.OwnerOfTheList.Id;
            // The owner area is fetched before the list is filled, and is assigned as owner again
            // afterwards. The owner therefore ends as the instance from Area.Fetch even though
            // FetchPartitionWallList also replaces it.
            Area ownerOfTheList = Area.Fetch(id);
            FetchPartitionWallList(id);
            this.OwnerOfTheList = ownerOfTheList;
        }

        /// <summary>
        /// Fetch all the PWs in this Area
        /// </summary>
        /// <param name="parentAreaId"></param>
        private void FetchPartitionWallList(uint parentAreaId)
        {
            // A new, unsaved area has no stored walls, so no query runs.
            if (!this.OwnerOfTheList.IsNew)
            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_PartitionWallsInArea"))
                {
                    provider.Add("@AreaID", (uint?)parentAreaId);
                    var reader = provider.ExecuteReader();

                    // Create the owner of the list with the Id of the owner of this list
                    // because we need a DomainObject as an owner, not a DomainObjectId
                    // Note: Possibility of the owner getting fetched twice, first while fetching the tree and now?
                    this.OwnerOfTheList = Area.Fetch(parentAreaId);
                    // List events on the area are suppressed while each row's wall is added.
                    this.OwnerOfTheList.SuppressListChangedEvent = true;
                    while (reader.Read())
                    {
                        // A wall already in the cache is reused, not rebuilt from the row.
                        PartitionWall partitionWall = PartitionWall.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        base.Add(partitionWall);
                    }
                    this.OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }
        #endregion
        #region AddNew Methods
        public override PartitionWall AddNew()
        {
            // The auto-named forms take the name from GetNextObjectName. The named forms use the
            // caller's name unchanged.
            string name = base.GetNextObjectName(3);
            PartitionWall partitionWall = PartitionWall.Create(name, this.OwnerOfTheList);
            base.Add(partitionWall);

            return partitionWall;
        }

        public override PartitionWall InsertNew(int index)
        {
            string name = base.GetNextObjectName(3);
            PartitionWall partitionWall = PartitionWall.Create(name, this.OwnerOfTheList);
            // Places the new wall at the given index instead of appending it.
            base.Insert(index, partitionWall);
            return partitionWall;
        }

        public override PartitionWall AddNew(string name)
        {
            PartitionWall partitionWall = PartitionWall.Create(name, this.OwnerOfTheList);
            base.Add(partitionWall);
            return partitionWall;
        }

        public override PartitionWall InsertNew(int index, string name)
        {
            PartitionWall partitionWall = PartitionWall.Create(name, this.OwnerOfTheList);
            base.Insert(index, partitionWall);
            return partitionWall;
        }
        #endregion
    }
}
