/*
 * Loads service plan products, each linked to a model info record whose description it copies, and
 * offers the full plan list and a list filtered by location. Fetch uses the shared model-info
 * cache like the other info objects. The full list is kept in a static field that is filled once
 * from SEL_SERVICEPLANMODELINFOMAPS, with each id resolved through Fetch.
 * GetFilteredServicePlanAndDurationInfos keeps only the plans whose model info id is among the ids
 * ProductInfo returns for a country.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class ServicePlanAndDurationInfo : ModelInfoComponentObjectBase
    {
        /// <summary>
        /// Returned by GetMaximumProratedYears; no code here changes it.
        /// </summary>
        private static uint maximumProratedYears = 7;
        #region Private Members
        
        private ServiceResponseTimeType serviceResponseTimeType;
        private bool isProratedSelected;
        private bool isBasePlan;
        private string description;
        /// <summary>
        /// Static and shared by all callers: it is loaded on first access and never refreshed, so
        /// later database changes are not picked up.
        /// </summary>
        private static ReadOnlyCollection<ServicePlanAndDurationInfo> allServicePlanAndDurationInfo;
        #endregion
        
        #region Constructor
        
        private ServicePlanAndDurationInfo()
            : base(ModelInfoObjectType.ServicePlanAndDurationInfo)
        {
        }
        
        #endregion

        #region Public Members

        public ServiceResponseTimeType ServiceResponseTimeType
        {
            get
            {
                return serviceResponseTimeType;
            }
        }

        public bool IsProratedSelected
        {
            get
            {
                return isProratedSelected;
            }
        }

        public bool IsBasePlan
        {
            get
            {
                return isBasePlan;
            }
        }

        public string Description
        {
            get
            {
                return description;
            }
        }

        public static ReadOnlyCollection<ServicePlanAndDurationInfo> GetAllServicePlanAndDurationInfo
        {
            get 
            {
                if (allServicePlanAndDurationInfo == null)
                {
                    List<ServicePlanAndDurationInfo> servicePlanAndDurationInfoList = new List<ServicePlanAndDurationInfo>();

                    using (IDBProvider selectServicePlanAndDurationInfo = DataAccessManager.NewModelInfoProvider("SEL_SERVICEPLANMODELINFOMAPS", true))
                    {
                        IBelridorDataReader reader = selectServicePlanAndDurationInfo.ExecuteReader();

                        while (reader.Read())
                        {
                            // Each plan id is resolved through Fetch, so the list shares instances
                            // with the object cache; plans appear in the query's row order.
                            servicePlanAndDurationInfoList.Add(ServicePlanAndDurationInfo.Fetch(reader.GetNotNullUInt32("ServicePlanID")));
                        }
                    }
                    allServicePlanAndDurationInfo = servicePlanAndDurationInfoList.AsReadOnly();
                }
                
                return allServicePlanAndDurationInfo;
            }
        }
        #endregion
        
        #region Public Static Fetch Methods
                
        public static ServicePlanAndDurationInfo Fetch(uint id)
        {
            // Cache lookup by type and id comes first, so each plan id maps to one shared
            // instance.
            ServicePlanAndDurationInfo servicePlanAndDurationInfo = (ServicePlanAndDurationInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.ServicePlanAndDurationInfo, id);

            if (servicePlanAndDurationInfo == null)
            {
                servicePlanAndDurationInfo = new ServicePlanAndDurationInfo();
                servicePlanAndDurationInfo.DBFetch(id);

                // With no matching row, Id stays unset and null is returned without caching.
                if (!servicePlanAndDurationInfo.HasValidId)
                {
                    servicePlanAndDurationInfo = null;
                }
                else
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(servicePlanAndDurationInfo);
                }
            }

            return servicePlanAndDurationInfo;
        }
        
        #endregion

        #region Protected/Private Methods
        
        protected void DBFetch(uint id)
        {
            using (IDBProvider selectServicePlanAndDurationInfo = DataAccessManager.NewModelInfoProvider("SEL_SERVICEPLANMODELINFOMAP", true))
            {
                selectServicePlanAndDurationInfo.Add("@InpServicePlanID", id);

                IBelridorDataReader reader = selectServicePlanAndDurationInfo.ExecuteReader();

                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }
        
        protected override void InitializeFromDatabase(Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader)
        {
            Id = reader.GetNotNullUInt32("ServicePlanID");
            serviceResponseTimeType = (ServiceResponseTimeType)reader.GetNotNullUInt32("ServiceResponseTimeID");
            isProratedSelected = reader.GetBool("IsProrated");
            isBasePlan = reader.GetBool("IsBasePlan");

            // SetModelInfo links the base object; the description is then read from a separate
            // ModelInfo.Fetch of the same id, not from this row.
            uint modelInfoID = reader.GetNotNullUInt32("ModelInfoID");
            SetModelInfo(modelInfoID);
            description = Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo.Fetch(modelInfoID).Description;
        }
        public static uint GetMaximumProratedYears()
        {
            return maximumProratedYears;
        }        
        public static List<ServicePlanAndDurationInfo> GetFilteredServicePlanAndDurationInfos(LocationCountryInfo locationCountry)
        {
            // The allowed list holds model info ids, so it is compared with service.ModelInfo.Id
            // rather than the plan's own Id.
            List<uint> allowedListOfServicePlanIDBasedOnSalesRegion = ProductInfo.Instance.GetListOfAvailableLicensesModelInfoIdsForLocation(locationCountry);
            // Order follows GetAllServicePlanAndDurationInfo, and a new list is returned on each
            // call. List.Contains is a linear search, so the work grows with the product of the
            // two list sizes.
            return GetAllServicePlanAndDurationInfo.Where(service => allowedListOfServicePlanIDBasedOnSalesRegion.Contains(service.ModelInfo.Id)).ToList();
        }           

        #endregion
    }
}
