/*
 * Holds the zone associations owned by one area. Fetch fills the list from the database through
 * the association's cache-aware factory, and AddNew creates, names and adds a fresh association.
 */
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    internal class HvacZoneAreaAssociationList : DomainObjectListBase<HvacZoneAreaAssociation, Area>
    {
        #region ctor
        public HvacZoneAreaAssociationList(Area parent, string listName) : base(parent, listName) 
        {
            DefaultItemBaseName = "HvacZoneAreaAssociationList";
        }
        #endregion

        #region Fetch and DBFetch
        public override void Fetch()
        {
            uint parentAreaId = OwnerOfTheList.Id;
            FetchHvacZoneAreaAssociationList(parentAreaId);
        }

        private void FetchHvacZoneAreaAssociationList(uint parentAreaId)
        {
            // An area that has not been saved has no stored rows, so nothing is queried and the
            // list stays as it is.
            if (!OwnerOfTheList.IsNew)
            {
                using (IDBProvider helper = DataAccessManager.NewProjectProvider("sel_AssociationsForAreaId"))
                {
                    helper.Add("@AreaID", parentAreaId);

                    IBelridorDataReader reader = helper.ExecuteReader();
                    // List-changed events on the owning area are suppressed during the bulk load
                    // and turned back on after the last row.
                    OwnerOfTheList.SuppressListChangedEvent = true;
                    while (reader.Read())
                    {
                        // Objects already in the cache are reused rather than reloaded from the
                        // row.
                        HvacZoneAreaAssociation fetchedItem = HvacZoneAreaAssociation.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        this.Add(fetchedItem);
                    }
                    OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }
        #endregion

        #region AddNew
        public override HvacZoneAreaAssociation AddNew()
        {
            // The new association is created with the owning area as its parent, so it starts
            // listening for that area's renames.
            HvacZoneAreaAssociation association = HvacZoneAreaAssociation.Create(GetNextObjectName(3), OwnerOfTheList);
            Add(association);
            return association;
        }
        #endregion
    }
}
