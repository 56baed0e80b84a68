/*
 * Holds the area associations owned by one RentableSpace. Fetch first replaces the owner with its
 * fetched instance and then loads the owner's stored associations. It skips the query for an owner
 * that is still new. Both AddNew overloads create the association through
 * RentableSpaceAreaAssociation.Create with the list owner as parent and append it.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    public class RentableSpaceAreaAssociationList : DomainObjectListBase<RentableSpaceAreaAssociation, RentableSpace>
    {
        public RentableSpaceAreaAssociationList(RentableSpace parent, string listName)
            : base(parent, listName)
        {
            DefaultItemBaseName = "RentableSpaceAreaAssociation";
        }
        public override void Fetch()
        {
            if (OwnerOfTheList == null)
            {
                throw new BelridorException(I18NStringKey.CreationFramework_DomainObjectsAreNull);
            }

            // Swaps the owner for the instance RentableSpace.Fetch returns, so the list is tied to
            // that object from here on.
            OwnerOfTheList = RentableSpace.Fetch(OwnerOfTheList.Id);

            FetchRentableSpaceAreaAssociationList(OwnerOfTheList.Id);
        }
        private void FetchRentableSpaceAreaAssociationList(uint parentId)
        {
            // A new owner has no stored rows, so the query is skipped and the list keeps its
            // current items.
            if (OwnerOfTheList.IsNew == false)
            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_AreaRSAssn_In_RS"))
                {
                    provider.Add("@ParentID", parentId);

                    IBelridorDataReader reader = provider.ExecuteReader();
                    // The owner's list-changed events are turned off while rows are added, so the
                    // batch load does not raise one event per item.
                    OwnerOfTheList.SuppressListChangedEvent = true;
                    while (reader.Read())
                    {
                        RentableSpaceAreaAssociation rentableSpaceAreaAssociation = RentableSpaceAreaAssociation.CreateNewIfNotInCacheElseReturnCachedVersion(reader);

                        Add(rentableSpaceAreaAssociation);
                    }
                    OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }

        public RentableSpaceAreaAssociation AddNew(Area associatedArea)
        {
            // The name comes from GetNextObjectName with IDPrefix.System, using the
            // DefaultItemBaseName set in the constructor.
            RentableSpaceAreaAssociation rentableSpaceAreaAssociation = RentableSpaceAreaAssociation.Create(GetNextObjectName(IDPrefix.System), associatedArea, OwnerOfTheList) ;
            Add(rentableSpaceAreaAssociation);
            return rentableSpaceAreaAssociation;
        }

        public RentableSpaceAreaAssociation AddNew(string name, Area associatedArea)
        {
            RentableSpaceAreaAssociation rentableSpaceAreaAssociation = RentableSpaceAreaAssociation.Create(name, associatedArea, OwnerOfTheList);
            Add(rentableSpaceAreaAssociation);
            return rentableSpaceAreaAssociation;
        }
    }
}
