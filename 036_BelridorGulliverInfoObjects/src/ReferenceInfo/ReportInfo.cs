/*
 * Holds, as a process-wide singleton, the list of report functions available to the current
 * product. The list is built on first access from the ids returned by one query, each resolved
 * through ReportFunctionInfo.Fetch and its cache. It is dropped whenever the configured product
 * type changes, so the next read rebuilds it for the new type.
 */
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public class ReportInfo : Singleton<ReportInfo>
    {
        private ReportInfo()
        {
            // The subscription lasts until OnCleanUp removes it.
            GulliverConfiguration.Instance.ProductTypeChanged += GulliverConfiguration_ProductTypeChanged;
        }

        private List<ReportFunctionInfo> reportFunctionInfos;
        public ReadOnlyCollection<ReportFunctionInfo> ReportFunctionInfos
        {
            get
            {
                if (reportFunctionInfos == null)
                {
                    List<ReportFunctionInfo> loadedInfos = new List<ReportFunctionInfo>();
                    using (IDBProvider provider = DataAccessManager.NewReferenceInfoProvider("sel_ReportFunctionInfoIds", true))
                    {
                        IBelridorDataReader reader = provider.ExecuteReader();
                        while (reader.Read())
                        {
                            uint id = reader.GetNotNullUInt32("ReportFunctionInfoId");
                            loadedInfos.Add(ReportFunctionInfo.Fetch(id));
                        }
                    }
                    reportFunctionInfos = loadedInfos;

                    // For stand-alone products the first function whose type is
                    // RptFunctnWorkTmePeriod is taken out of the list after loading.
                    if (GulliverConfiguration.Instance.ProductType.IsStandAloneProduct())
                    {
                        ReportFunctionInfo reportFunctionInfo = reportFunctionInfos.Where(funcInfo => funcInfo.FunctionType == ReportFunctionType.RptFunctnWorkTmePeriod).FirstOrDefault();
                        if (reportFunctionInfo != null)
                            reportFunctionInfos.Remove(reportFunctionInfo);
                    }
                }
                return reportFunctionInfos.AsReadOnly();
            }
        }

        private void GulliverConfiguration_ProductTypeChanged()
        {
            // Only the list is dropped; the ReportFunctionInfo objects stay in the reference
            // cache, so a rebuild reruns the id query but finds each function in the cache.
            reportFunctionInfos = null;
        }

        protected override void OnCleanUp()
        {
            GulliverConfiguration.Instance.ProductTypeChanged -= GulliverConfiguration_ProductTypeChanged;
            base.OnCleanUp();
        }
    }

}
