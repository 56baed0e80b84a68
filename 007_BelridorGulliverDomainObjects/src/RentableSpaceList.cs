/*
 * Holds the RentableSpace objects under a project object. Fetch refreshes the owner only when it
 * is a ProcessorSystem. It then always queries sel_RentableSpaceInProcessorSystem with the owner's
 * id, whatever the owner type. The AddNew and InsertNew overloads create a space with either a
 * generated name or the given one, and then append it or insert it at an index.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    class RentableSpaceList : DomainObjectListBase<RentableSpace, ProjectDomainObjectBase>
    {
        public RentableSpaceList(ProjectDomainObjectBase parent, string listName)
            : base(parent, listName)
        {
            // Base name that GetNextObjectName uses when it generates names for new spaces.
            DefaultItemBaseName = "RentableSpace";
        }

        public override RentableSpace AddNew()
        {
            RentableSpace space = RentableSpace.Create(GetNextObjectName(IDPrefix.System), OwnerOfTheList);
            Add(space);
            return space;
        }

        public override RentableSpace AddNew(string name)
        {
            RentableSpace space = RentableSpace.Create(name, OwnerOfTheList);
            Add(space);
            return space;
        }

        /// <summary>
        /// Same as AddNew, but the space is placed at the given index instead of the end.
        /// </summary>
        public override RentableSpace InsertNew(int index)
        {
            RentableSpace space = RentableSpace.Create(GetNextObjectName(IDPrefix.System), OwnerOfTheList);
            Insert(index, space);
            return space;
        }

        public override RentableSpace InsertNew(int index, string name)
        {
            RentableSpace space = RentableSpace.Create(name, OwnerOfTheList);
            Insert(index, space);
            return space;
        }

        public override void Fetch()
        {
            if (OwnerOfTheList == null)
            {
                throw new BelridorException(I18NStringKey.CreationFramework_DomainObjectsAreNull);
            }
            // Owners of any other type are kept as they are and not refetched before the query.
            if (OwnerOfTheList.ObjectType == ObjectType.ProcessorSystem)
            {
                OwnerOfTheList = ProcessorSystem.Fetch(OwnerOfTheList.Id);
            }

            FetchRentableSpaceList(OwnerOfTheList.Id);
        }
        private void FetchRentableSpaceList(uint parentSystemId)
        {
            // Unsaved owners have no stored spaces, so no query runs for them.
            if (OwnerOfTheList.IsNew == false)
            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_RentableSpaceInProcessorSystem"))
                {
                    provider.Add("@ParentID", parentSystemId);

                    IBelridorDataReader reader = provider.ExecuteReader();
                    while (reader.Read())
                    {
                        // A space already in the cache is reused instead of being rebuilt from the
                        // row.
                        RentableSpace rentableSpace = RentableSpace.CreateNewIfNotInCacheElseReturnCachedVersion(reader);

                        Add(rentableSpace);
                    }
                }
            }
        }
    }
}
