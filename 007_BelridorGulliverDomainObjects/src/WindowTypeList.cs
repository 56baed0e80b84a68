/*
 * Loads and creates the window types belonging to one parent. Loaded window types are reused from
 * the cache, and the first window type added to an empty list becomes the default.
 */
using System.Data;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    class WindowTypeList : DomainObjectListBase<WindowType, HyperionInfo>
    {
        public WindowTypeList(HyperionInfo parent, string listName) : base(parent, listName)
        {
            DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().
            GetString(I18NStringKey.DefaultWindowTypeName);
        }

        #region Fetch
        public override void Fetch()
        {
            // The owner is fetched again by id and then reassigned after loading, so the list
            // points at the cached parent instance.
            uint parentHyperionInfoId = this.OwnerOfTheList.Id;
            HyperionInfo parentHyperionInfo = HyperionInfo.Fetch(parentHyperionInfoId);
            FetchWindowTypeList(parentHyperionInfoId);
            this.OwnerOfTheList = parentHyperionInfo;
        }

        private void FetchWindowTypeList(uint parentHyperionInfoId)
        {
            // A new owner has nothing stored, so nothing is queried.
            if (!OwnerOfTheList.IsNew)
            {

                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_WindowTypesInHyperionInfo"))
                {
                    provider.Add("@HyperionInfoID", parentHyperionInfoId);
                    IBelridorDataReader reader = provider.ExecuteReader();
                    this.OwnerOfTheList = HyperionInfo.Fetch(parentHyperionInfoId);
                    // List-changed events on the owner are suppressed while rows are added and
                    // turned back on afterwards.
                    this.OwnerOfTheList.SuppressListChangedEvent = true;
                    while (reader.Read())
                    {
                        // Reuses the cached instance for any window type that is already loaded.
                        WindowType childObject = WindowType.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        this.Add(childObject);
                    }
                    this.OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }
        #endregion Fetch
        #region AddNew
        public override WindowType AddNew()
        {
            // The name comes from the default base name set in the constructor.
            return AddNew(GetNextObjectName(3));
        }

        public override WindowType AddNew(string name)
        {
            WindowType windowType;
            //Handle default case and sort orders
            if (Count == 0)
                windowType = WindowType.Create(name, OwnerOfTheList, true);
            else
                windowType = WindowType.Create(name, OwnerOfTheList);

            this.Add(windowType);

            return windowType;
        }
        #endregion AddNew
    }
}
