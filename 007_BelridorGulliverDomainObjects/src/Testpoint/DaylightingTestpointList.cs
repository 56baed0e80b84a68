/*
 * Holds the daylighting testpoints of one Area. Fetch resolves the owning area by its id and then
 * runs one query for all testpoints in that area. Each row is turned into a testpoint through the
 * testpoint cache, so instances that are already loaded are reused. The AddNew and InsertNew
 * overloads create unsaved testpoints under the owner area, named either by the caller or by
 * GetNextObjectName, and then append or insert them into the list.
 */
#region USING DIRECTIVES

using System;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

#endregion

namespace Belridor.Gulliver.DomainObjects.Testpoint
{
    /// <summary>
    /// This object is the list that handles all DaylightingTestpoint domain objects.
    /// </summary>
    internal class DaylightingTestpointList : DomainObjectListBase<DaylightingTestpoint, Area>
    {
        public DaylightingTestpointList(Area parent, string listName)
            : base(parent, listName)
        {
            // The default base name for new items comes from the localized string for
            // DefaultDaylightingTestpointName.
            this.DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DefaultDaylightingTestpointName, null);
        }

        /// <summary>
        /// Executes the query to get the daylighting testpoints of this area from the database
        /// </summary>
        public override void Fetch()
        {
            // The owner's id is taken first. The area is then fetched again by that id, and the
            // result becomes the owner once the list is loaded.
            uint parentID = base.OwnerOfTheList.Id;
            Area parent = Area.Fetch(parentID);

            FetchDaylightingTestpointList(parentID);
            OwnerOfTheList = parent;
        }

        /// <summary>
        /// Performs a fetch query to get the childDaylightingTestpoints list for this Area from the database
        /// </summary>
        private void FetchDaylightingTestpointList(uint parentAreaId)
        {
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_DaylightingTestpointsInArea"))
            {
                provider.Add("@AreaID", parentAreaId);

                IBelridorDataReader reader = provider.ExecuteReader();
                // The owner is set from the database before suppression, so the flag below is set
                // on that fetched area.
                OwnerOfTheList = Area.Fetch(parentAreaId);
                // The owner's list-change events are suppressed while the rows are added. They are
                // turned back on after the loop.
                OwnerOfTheList.SuppressListChangedEvent = true;

                while (reader.Read())
                {
                    // Testpoints that are already cached are reused rather than rebuilt from the
                    // row.
                    DaylightingTestpoint item = DaylightingTestpoint.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    base.Add(item);
                }
                OwnerOfTheList.SuppressListChangedEvent = false;
            }
        }

        /// <summary>
        /// AddNew method for DaylightingTestpoints
        /// </summary>
        /// <returns>new DaylightingTestpoint object</returns>
        public override DaylightingTestpoint AddNew()
        {
            // The name comes from GetNextObjectName, and the item is parented to the list's
            // current owner.
            DaylightingTestpoint newItem = DaylightingTestpoint.Create(GetNextObjectName(3), OwnerOfTheList);
            base.Add(newItem);
            return newItem;
        }

        /// <summary>
        /// InsertNew method for DaylightingTestpoints
        /// </summary>
        /// <param name="index">Index to insert at</param>
        /// <returns>new DaylightingTestpoint</returns>
        public override DaylightingTestpoint InsertNew(int index)
        {
            DaylightingTestpoint newItem = DaylightingTestpoint.Create(GetNextObjectName(3), OwnerOfTheList);
            // Same as AddNew, but the item is placed at the given index.
            base.Insert(index, newItem);
            return newItem;
        }

        /// <summary>
        /// AddNew method for DaylightingTestpoints
        /// </summary>
        /// <returns>new DaylightingTestpoint object</returns>
        public override DaylightingTestpoint AddNew(string name)
        {
            // The caller's name is used unchanged.
            DaylightingTestpoint newItem = DaylightingTestpoint.Create(name, OwnerOfTheList);
            base.Add(newItem);
            return newItem;
        }

        /// <summary>
        /// InsertNew method for DaylightingTestpoints
        /// </summary>
        /// <param name="index">Index to insert at</param>
        /// <returns>new DaylightingTestpoint</returns>
        public override DaylightingTestpoint InsertNew(int index, string name)
        {
            DaylightingTestpoint newItem = DaylightingTestpoint.Create(name, OwnerOfTheList);
            // The caller's name is used, and the item is placed at the given index.
            base.Insert(index, newItem);
            return newItem;
        }
    }
}
