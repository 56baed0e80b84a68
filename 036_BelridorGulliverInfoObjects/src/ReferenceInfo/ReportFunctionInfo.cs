/*
 * Describes one report function as read-only reference data: its function type, chart type,
 * category, source type and whether users see it, plus the parameters it takes. Fetch looks the
 * object up in the shared reference cache by id and, on a miss, loads it through DBFetch and
 * InitializeFromDatabase, then caches it if the id is valid. The parameter list is loaded
 * separately, on first access, by a second stored-procedure call keyed on this object's Id. Each
 * of its rows goes through ReportFunctionParameterInfo.CreateNew, so parameter objects are shared
 * through the same cache.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;

using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.ReportingFramework;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public class ReportFunctionInfo : ReferenceInfoObjectBase
    {
        /// <summary>
        /// Protected so that instances come from Fetch, which keeps one cached object per id.
        /// </summary>
        protected ReportFunctionInfo() : base(ReferenceInfoObjectType.ReportFunctionInfo) { }

        /// <summary>
        /// Null until ReportFunctionParameters is first read; after that it holds the loaded list
        /// for the life of this cached object.
        /// </summary>
        List<ReportFunctionParameterInfo> reportFunctionParameters;
        public virtual ReadOnlyCollection<ReportFunctionParameterInfo> ReportFunctionParameters
        {
            get
            {

                if (reportFunctionParameters == null)
                {
                    List<ReportFunctionParameterInfo> loadedParameters = new List<ReportFunctionParameterInfo>();
                    // Rows come back for this object's Id, so Id must already be set by
                    // InitializeFromDatabase.
                    using (IDBProvider provider = DataAccessManager.NewReferenceInfoProvider("sel_RptFuncParamsByRptFuncInfo", true))
                    {
                        provider.Add("@InpReportFunctionInfoId", Id);
                        IBelridorDataReader reader = provider.ExecuteReader();

                        while (reader.Read())
                        {
                            loadedParameters.Add(ReportFunctionParameterInfo.CreateNew(reader));
                        }
                    }
                    reportFunctionParameters = loadedParameters;

                }

                // The read-only wrapper stops callers adding or removing parameters in the cached
                // list.
                return reportFunctionParameters.AsReadOnly();
            }
        }

        ReportFunctionType functionType;
        public virtual ReportFunctionType FunctionType { get { return functionType; } }

        ChartType chartType;
        public virtual ChartType ChartType { get { return chartType; } }
        
        ReportCategory reportCategory;
        public virtual ReportCategory ReportCategory { get { return reportCategory; } }

        bool displayToUser;
        public virtual bool DisplayToUser { get { return displayToUser; } }

        ReportSourceType reportSourceType;
        public virtual ReportSourceType ReportSourceType { get { return reportSourceType; } }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            Id = reader.GetNotNullUInt32("ReportFunctionInfoID");
            DescriptionStringKey = reader.GetNotNullI18NStringKey("DescriptionStringKey", "DescriptionStringID");
            functionType = (ReportFunctionType)reader.GetNotNullInt32("FunctionType");
            chartType = (ChartType)reader.GetNotNullInt32("ChartType");
            reportCategory = (ReportCategory)reader.GetNotNullInt32("ReportCategory");
            displayToUser = reader.GetBool("DisplayToUser");
            reportSourceType = (ReportSourceType)reader.GetNotNullInt32("ReportSourceType");
        }

        /// <summary>
        /// Objects without a valid id are returned as null and not cached, so a later call for the
        /// same id queries the database again.
        /// </summary>
        public static ReportFunctionInfo Fetch(uint id)
        {
            ReportFunctionInfo info =
                (ReportFunctionInfo)ReferenceInfoObjectCache.GetCache().Cache.Get(ReferenceInfoObjectType.ReportFunctionInfo, id);

            if (info == null)
            {
                info = new ReportFunctionInfo();
                info.DBFetch(id);
                if (!info.HasValidId)
                    info = null;
                else
                    ReferenceInfoObjectCache.GetCache().Cache.Add(info);
            }
            return info;
        }

        /// <summary>
        /// Fecth object from database. This is only for internal use.
        /// </summary>
        /// <param name="id"></param>
        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewReferenceInfoProvider("sel_ReportFunctionInfo", true))
            {
                provider.Add("@InpReportFunctionInfoId", id);
                IBelridorDataReader reader = provider.ExecuteReader();
                // Only the first row is read; with no row the object is left as constructed.
                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }
    }
}
