/*
 * Holds the space types of one domain and loads them from the project database. Fetch reloads the
 * owning domain, queries sel_SpaceTypesInDomain for it, and adds each row through SpaceType's
 * cache-aware loader. It then sets the owner back to the domain fetched at the start. The AddNew
 * and InsertNew overloads create a space type under the domain owner, with either a given name or
 * the next generated name, and then append or insert it.
 */
using System.Text;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// The owner is always a Domain: the constructor takes one, and the add and insert methods cast
    /// back to it.
    /// </summary>
    internal class SpaceTypeList : DomainObjectListBase<SpaceType, ProjectDomainObjectBase>
    {
        #region Constructor
        public SpaceTypeList(Domain parent, string listName)
            : base(parent, listName)
        {
            this.DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Map_DefaultSpaceType);
        }

        #endregion

        /// <summary>
        /// The domain is fetched before the list loads and is set as owner again afterwards. As a
        /// result, the owner ends up as the domain for this id even when FetchSpaceTypeList makes
        /// no query.
        /// </summary>
        public override void Fetch()
        {
            uint ownerId = this.OwnerOfTheList.Id;
            Domain localOwner = Domain.Fetch(ownerId);
            this.FetchSpaceTypeList(ownerId);
            this.OwnerOfTheList = localOwner;
        }

        private void FetchSpaceTypeList(uint parentDomainId)
        {
            // A new domain has nothing stored, so the query is skipped. While rows are added,
            // list-change events on the owner are suppressed and restored at the end.
            if (!this.OwnerOfTheList.IsNew)
            {
                using (IDBProvider databaseProvider = DataAccessManager.NewProjectProvider("sel_SpaceTypesInDomain"))
                {
                    databaseProvider.Add("@DomainID", parentDomainId);

                    IBelridorDataReader reader = databaseProvider.ExecuteReader();

                    //need a handle on the object to push the property setting to its persistent store.
                    //It is okay to load the parent (i.e. call fetch on it) since it should be in the cache
                    this.OwnerOfTheList = Domain.Fetch(parentDomainId);

                    //Turned on to avoid the raise of property changed events because he combox controlling the UI combobox will try to set the selecteditem and 
                    //this will result in the call for the setproperty to be used to push the property set on to the the database itself.  
                    //We do not need the code to do since this is not an actual set but loading of object.
                    this.OwnerOfTheList.SuppressListChangedEvent = true;

                    while (reader.Read())
                    {
                        SpaceType spaceType = SpaceType.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        //We call base since we know the item is not in the list and we do not need to check again.
                        base.Add(spaceType);
                    }
                    //Turn the BelridorParent flag back on.
                    this.OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }

        /// <summary>
        /// The name comes from GetNextObjectName(3), and the color is passed to SpaceType.Create
        /// unchanged.
        /// </summary>
        public SpaceType AddNew(int color)
        {
            SpaceType newHolderToReturn = SpaceType.Create(this.GetNextObjectName(3), color, (Domain)this.OwnerOfTheList);
            this.Add(newHolderToReturn);
            return newHolderToReturn;
        }

        /// <summary>
        /// Works the same as AddNew but places the space type at index instead of at the end.
        /// </summary>
        public SpaceType InsertNew(int index, int color)
        {
            SpaceType newHolderToReturn = SpaceType.Create(this.GetNextObjectName(3), color, (Domain)this.OwnerOfTheList);
            this.Insert(index, newHolderToReturn);
            return newHolderToReturn;
        }

        /// <summary>
        /// Uses the caller's name exactly as given, with no generated name.
        /// </summary>
        public SpaceType AddNew(string name, int color)
        {
            SpaceType newHolderToReturn = SpaceType.Create(name, color, (Domain)this.OwnerOfTheList);
            this.Add(newHolderToReturn);
            return newHolderToReturn; ;
        }

        public SpaceType InsertNew(int index, string name, int color)
        {
            SpaceType newHolderToReturn = SpaceType.Create(name, color, (Domain)this.OwnerOfTheList);
            this.Insert(index, newHolderToReturn);
            return newHolderToReturn;
        }
    }
}
