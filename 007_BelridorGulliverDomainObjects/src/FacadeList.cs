/*
 * Keeps the facades owned by one parent object. Fetch loads them through sel_AllFacadesInObject,
 * reusing cached Facade instances, and AddNew creates and adds new facades in memory. Fetch
 * requires an owner, and a new owner skips the database read.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;
namespace Belridor.Gulliver.DomainObjects
{
    public class FacadeList : DomainObjectListBase<Facade, ProjectDomainObjectBase>
    {
        public FacadeList(ProjectDomainObjectBase parent, string listName)
            : base(parent, listName)
        {
            // The default item base name is the localized "Facade" string.
            DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Facade, null);
        }

        public override void Fetch()
        {
            if (base.OwnerOfTheList == null)
            {
                throw new BelridorException(I18NStringKey.OwnerOfTheListIsNull);
            }
            this.FetchFacadeList(base.OwnerOfTheList.Id);
        }

        private void FetchFacadeList(uint parentId)
        {
            // A new owner has no stored facades, so nothing is queried.
            if (!base.OwnerOfTheList.IsNew)
            {
                using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_AllFacadesInObject"))
                {
                    dbProvider.Add("@ParentID", parentId);
                    IBelridorDataReader belridorDataReader = dbProvider.ExecuteReader();
                    // List-changed events on the owner are suppressed while the rows are added in
                    // bulk, then enabled again after the loop.
                    base.OwnerOfTheList.SuppressListChangedEvent = true;
                    while (belridorDataReader.Read())
                    {
                        Facade facade = Facade.CreateNewIfNotInCacheElseReturnCachedVersion(belridorDataReader);
                        base.Add(facade);
                    }
                    base.OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }

        public Facade AddNew(FacadeType facadeType)
        {
            // The facade is created in memory with the owner as parent. It is not written to the
            // database here.
            Facade t = Facade.Create(base.OwnerOfTheList, base.GetNextObjectName(3), facadeType);
            base.Add(t);
            return t;
        }
    }
}
