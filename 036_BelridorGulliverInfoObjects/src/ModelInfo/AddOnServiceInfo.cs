/*
 * Add-on service offerings from the model catalogue. GetAllServiceInfos runs a list query once and
 * builds the full set by calling Fetch for each ID. Fetch uses the model-info cache, and on a miss
 * runs its own single-row query. Each service takes its description from its parent ModelInfo.
 * GetFilteredServiceInfos narrows the full set to services whose parent model is among the
 * licences available for a location.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class AddOnServiceInfo : ModelInfoComponentObjectBase
    {
        private AddOnServiceType addOnServiceType;
        private AddOnServiceParentType addOnServiceParentType;
        private string description;
        private int sortOrder;
        /// <summary>
        /// Shared by all callers and filled once, on the first GetAllServiceInfos call.
        /// </summary>
        private static ReadOnlyCollection<AddOnServiceInfo> allServiceInfos;

        private AddOnServiceInfo()
            : base(ModelInfoObjectType.AddOnServiceInfo)
        {
        }

        public AddOnServiceType AddOnServiceType
        {
            get { return addOnServiceType; }
        }

        public AddOnServiceParentType AddOnServiceParentType
        {
            get { return addOnServiceParentType; }
        }

        public string Description
        {
            get { return description; }
        }

        public int SortOrder
        {
            get { return sortOrder; }
        }

        /// <summary>
        /// A property despite its method-like name. The first get loads everything; later gets
        /// return the cached collection.
        /// </summary>
        public static ReadOnlyCollection<AddOnServiceInfo> GetAllServiceInfos
        {

            get
            {
                if (allServiceInfos == null)
                {
                    List<AddOnServiceInfo> allAddonList = new List<AddOnServiceInfo>();
                    using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_AddOnServiceInfos", true))
                    {
                        IBelridorDataReader reader = provider.ExecuteReader();
                        while (reader.Read())
                        {
                            // Each uncached row costs one more query inside Fetch. A row's entry
                            // is whatever Fetch returns for its ID.
                            allAddonList.Add(Fetch(reader.GetNotNullUInt32("AddOnServiceTypeID")));
                        }
                    }
                    // Kept for the life of the process. An empty query result is cached as an
                    // empty collection and is not retried.
                    allServiceInfos = allAddonList.AsReadOnly();
                }
                return allServiceInfos;
            }
        }

        public static AddOnServiceInfo Fetch(uint id)
        {
            AddOnServiceInfo serviceInfo = (AddOnServiceInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.AddOnServiceInfo, id);
            if (serviceInfo == null)
            {
                serviceInfo = new AddOnServiceInfo();
                serviceInfo.DBFetch(id);
                if (serviceInfo.HasValidId)
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(serviceInfo);
                }
                else
                {
                    serviceInfo = null;
                }
            }
            return serviceInfo;
        }

        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_AddOnServiceInfo", true))
            {
                // The lookup key is the service type ID, the same value the list query returns.
                provider.Add("@InpAddOnServiceTypeID", id);

                IBelridorDataReader reader = provider.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            Id = reader.GetNotNullUInt32("AddOnServiceTypeID");
            // The row ID doubles as the AddOnServiceType value, so stored IDs must match the
            // enum's numbers.
            addOnServiceType = (AddOnServiceType)Id;
            addOnServiceParentType = (AddOnServiceParentType)reader.GetNotNullInt32("AddOnServiceParentTypeID");
            uint modelInfoId = reader.GetNotNullUInt32("ModelInfoID");
            SetModelInfo(modelInfoId);
            // The parent model is fetched again here only to copy its description, which is taken
            // once and not refreshed.
            description = ModelInfo.Fetch(modelInfoId).Description;
            sortOrder = reader.GetNotNullInt32("SortOrder");
        }

        public static List<AddOnServiceInfo> GetFilteredServiceInfos(LocationCountryInfo locationCountry)
        {
            List<uint> availableLicensesModelInfoIds = ProductInfo.Instance.GetListOfAvailableLicensesModelInfoIdsForLocation(locationCountry);
            // Keeps catalogue order and returns a new list each call. If no licence matches the
            // location, the list is empty.
            return GetAllServiceInfos.Where(service => availableLicensesModelInfoIds.Contains(service.ModelInfo.Id)).ToList();
        }
    }
}
