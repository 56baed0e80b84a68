/*
 * Turns a report template into named DataTables for the report viewer.
 * RuntimeReportManager.GetReport rejects templates that are not database-sourced or that have any
 * parameter left unset. It then picks a DomainObjectReportBase subclass by the template's function
 * type and hands the template to that report's ExecuteDataset. Two of those reports are defined
 * here: one lists partition walls that carry an integration ID, and the other lists unfinished
 * RFIs numbered within each RFI type. Engraving and engraving BOM results are kept in static
 * fields shared across calls, and copies of them are served until ClearCache empties both fields.
 */
using System.Collections.Generic;
using System.Linq;
using System.Data;
using I18N = Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.Reports.RuntimeReports
{
    /// <summary>
    /// Produces one row per cached partition wall whose IntegrationId is set, with its short path,
    /// integration text and ID.
    /// </summary>
    internal class PartitionWallIntegrationReport : DomainObjectReportBase
    {
        private const string partitionWallNameColumnName = "PartitionWallName";

        internal override DataTable Execute(ReportTemplate reportTemplate)
        {
            ParseParameters(reportTemplate);
            return GetPartitionWallIntegrationReport();
        }

        private DataTable GetPartitionWallIntegrationReport()
        {
            DataTable returnDataTable = InitializeReturnDataTable();
            // The load has to run before the Cache.GetCache() read on the next line, because that
            // loop only enumerates what the cache holds at that moment.
            CacheLoader.CacheLoader.GetAllObjectsOfType(Infrastructure.DomainObjectFramework.ObjectType.PartitionWall);
            foreach (PartitionWall partitionWall in Infrastructure.CachingFramework.Cache.GetCache().GetAll(Infrastructure.DomainObjectFramework.ObjectType.PartitionWall))
            {
                // Null cache entries are skipped instead of throwing on the member accesses below.
                if (partitionWall is null)
                    continue;
                // Walls without an integration ID add no row, so a project with none still returns
                // the three-column table with zero rows.
                if (partitionWall.IntegrationId is not null)
                {
                    DataRow row = returnDataTable.NewRow();
                    // The display name is the wall's path with the root area and processor system
                    // name left out.
                    row[partitionWallNameColumnName] = partitionWall.Path.FullPathWithoutRootAreaAndProcessorSystemName;
                    row["ID"] = partitionWall.IntegrationText;
                    row["IntegrationID"] = partitionWall.IntegrationId;
                    returnDataTable.Rows.Add(row);
                }
            }
            return returnDataTable;
        }

        /// <summary>
        /// Defines the fixed schema; IntegrationID is typed uint, so the value assigned to it must
        /// convert to uint when the row is filled.
        /// </summary>
        private DataTable InitializeReturnDataTable()
        {
            DataTable returnDataTable = new DataTable();

            returnDataTable.Columns.Add(partitionWallNameColumnName, typeof(string));
            returnDataTable.Columns.Add("ID", typeof(string));
            returnDataTable.Columns.Add("IntegrationID", typeof(uint));
            return returnDataTable;
        }
    }

    /// <summary>
    /// Lists every RFI that is not Complete and has non-empty Details, sorted by type, with a
    /// running number that restarts at 1 for each type.
    /// </summary>
    internal class RFIReport : DomainObjectReportBase
    {
        /// <summary>
        /// Holds the table between InitializeReturnDataTable and GetRFIReportData, so it must be
        /// created before rows are added.
        /// </summary>
        private DataTable returnDataTable;

        /// <summary>
        /// nameof makes each constant's value equal its own name, and these strings serve as the
        /// column names.
        /// </summary>
        private const string RFIID = nameof(RFIID);
        private const string RFIDescription = nameof(RFIDescription);
        private const string RFIType = nameof(RFIType);
        private const string RFITypeValue = nameof(RFITypeValue);

        internal override DataTable Execute(ReportTemplate reportTemplate)
        {
            // The order matters: GetRFIReportData calls NewRow on the field, which is only set by
            // this call.
            InitializeReturnDataTable(reportTemplate);
            GetRFIReportData();

            return returnDataTable;
        }

        private void GetRFIReportData()
        {
            Project currentProject = Project.Fetch();

            // displayIndex and currentRFIType carry state from one loop pass to the next, so the
            // numbering depends on rows of the same type arriving together.
            int displayIndex = 0;
            Gulliver.DomainObjects.RFIType currentRFIType = Gulliver.DomainObjects.RFIType.None;
            // OrderBy groups same-type RFIs together, and because it is a stable sort, RFIs of one
            // type keep the order they have in ObservableRFIs. RFIs with empty Details are dropped
            // even when they are still open.
            foreach (RFI rFI in currentProject.ObservableRFIs.Where(rfi => rfi.RFIStatus != RFIStatus.Complete && !string.IsNullOrEmpty(rfi.Details)).OrderBy(obj => obj.RFIType))
            {
                DataRow row = returnDataTable.NewRow();

                // Worked example: RFIs of types A, A, B in sorted order get IDs "1.", "2." and
                // "1.", because the switch to B resets the counter.
                if (currentRFIType != rFI.RFIType)
                {
                    displayIndex = 1;
                    currentRFIType = rFI.RFIType;
                }
                else
                    displayIndex++;

                // The ID is the number followed by a period, for example "3.", and it is stored as
                // text rather than as an int.
                row[RFIID] = string.Format("{0}.", displayIndex);
                row[RFIDescription] = rFI.Details;
                // The type column holds the localized enum text followed by a colon, while the
                // next column keeps the raw enum value.
                row[RFIType] = string.Format("{0}:", I18N.BelridorEnum.GetValueString(rFI.RFIType, null));
                // currentRFIType equals rFI.RFIType at this point, because the branch above has
                // just synchronized it.
                row[RFITypeValue] = currentRFIType;

                returnDataTable.Rows.Add(row);
            }
        }

        private void InitializeReturnDataTable(ReportTemplate reportTemplate)
        {
            returnDataTable = new DataTable();

            returnDataTable.Columns.Add(RFIID, typeof(string));
            returnDataTable.Columns.Add(RFIDescription, typeof(string));
            returnDataTable.Columns.Add(RFIType, typeof(string));
            returnDataTable.Columns.Add(RFITypeValue, typeof(Gulliver.DomainObjects.RFIType));
        }
    }

    /// <summary>
    /// Chooses and runs the report for a template and serves engraving results from static caches
    /// that live until ClearCache.
    /// </summary>
    public static class RuntimeReportManager
    {
        /// <summary>
        /// Shared by Engraving and EngravingStandard;
        /// null means the next request of either type runs EngravingReport again.
        /// </summary>
        private static DataTable engravingReportCacheData;
        /// <summary>
        /// Shared by EngravingBOMReport and EngravingBOMReportStandard in the same way; null
        /// means no cached result.
        /// </summary>
        private static DataTable engravingBomReportCacheData;

        internal static Dictionary<string, DataTable> GetReport(ReportTemplate reportTemplate)
        {
            // Only RuntimeReport templates are accepted, and any other source throws before the
            // parameters are checked.
            if (reportTemplate.ReportFunction.ReportSourceType != Gulliver.InfoObjects.ReferenceInfo.ReportSourceType.RuntimeReport)
                throw new Infrastructure.ExceptionFramework.BelridorException(I18N.Message.GUL_ERR_REPORT_RUNTIME_REPORT_INVALID_REPORT_SOURCE);

            // Stays null when the function type matches no case, because the default branch
            // creates no report and the method then returns null.
            Dictionary<string, DataTable> returnDataSet = null;

            // The first parameter value that has not been set throws, and the message names that
            // parameter's type, so no report runs with missing input.
            foreach (ReportTemplateParameterValue reportTemplateParameterValue in reportTemplate.GetReportTemplateParameterValues())
            {
                if (!reportTemplateParameterValue.HasValueBeenSet())
                {
                    throw new Infrastructure.ExceptionFramework.BelridorException(I18N.Message.GUL_ERR_REPORT_RUNTIME_UNSPEFICIED_PARM_VALUE_IN_TEMPLATE, reportTemplateParameterValue.ReportFunctionParameterInfo.ParameterType.ToString());
                }
            }

            DomainObjectReportBase report = null;
            switch (reportTemplate.ReportFunction.FunctionType)
            {
                case Infrastructure.ReportingFramework.ReportFunctionType.SystemDiagnosticsByArea:
                    report = new DiagnosticsReport();
                    break;
                case Infrastructure.ReportingFramework.ReportFunctionType.SensorConnectionStatusByArea:
                    report = new SensorConnectionReport();
                    break;
                case Infrastructure.ReportingFramework.ReportFunctionType.LampFailureByArea:
                    report = new LampFailureByAreaReport();
                    break;
                case Infrastructure.ReportingFramework.ReportFunctionType.InstantaneousPowerSavingsByArea:
                    report = new AreaInstantaneousPowerSavingReport();
                    break;
                case Infrastructure.ReportingFramework.ReportFunctionType.LoadSchedule:
                    report = new LoadScheduleReport();
                    break;
                case Infrastructure.ReportingFramework.ReportFunctionType.DevicesReport:
                    report = new DevicesReport();
                    break;
                case Infrastructure.ReportingFramework.ReportFunctionType.Engraving:
                    // On a cache hit a copy is returned under this report's key, and IsStandard is
                    // forced to false on every row. Because the rows are rewritten on the copy,
                    // the cached table keeps its own values.
                    if (engravingReportCacheData != null)
                    {
                        returnDataSet = [];
                        returnDataSet.Add(Infrastructure.ReportingFramework.ReportFunctionType.Engraving.ToString(), engravingReportCacheData.Copy());

                        foreach (DataRow row in returnDataSet.Values.First().Rows)
                        {
                            row["IsStandard"] = false;
                        }
                    }
                    else
                        report = new EngravingReport();
                    break;
                case Infrastructure.ReportingFramework.ReportFunctionType.EngravingStandard:
                    // The same cached table serves this type too, but here every row of the copy
                    // gets IsStandard set to true.
                    if (engravingReportCacheData != null)
                    {
                        returnDataSet = [];
                        returnDataSet.Add(Infrastructure.ReportingFramework.ReportFunctionType.EngravingStandard.ToString(), engravingReportCacheData.Copy());

                        foreach (DataRow row in returnDataSet.Values.First().Rows)
                        {
                            row["IsStandard"] = true;
                        }
                    }
                    else
                        report = new EngravingReport();
                    break;
                case Infrastructure.ReportingFramework.ReportFunctionType.DeviceIntegrationReport:
                    report = new DeviceIntegrationReport();
                    break;
                case Infrastructure.ReportingFramework.ReportFunctionType.ZoneIntegrationReport:
                    report = new ZoneIntegrationReport();
                    break;
                case Infrastructure.ReportingFramework.ReportFunctionType.AreaSceneIntegrationReport:
                    report = new AreaSceneIntegrationReport();
                    break;
                case Infrastructure.ReportingFramework.ReportFunctionType.AreaIntegrationReport:
                    report = new AreaIntegrationReport();
                    break;
                case Infrastructure.ReportingFramework.ReportFunctionType.ShadeIntegrationReport:
                    report = new ShadeIntegrationReport();
                    break;
                case Infrastructure.ReportingFramework.ReportFunctionType.WiringReport:
                    report = new WiringReport();
                    break;
                case Infrastructure.ReportingFramework.ReportFunctionType.ShadeSchedule:
                    report = new ShadeScheduleReport();
                    break;
                case Infrastructure.ReportingFramework.ReportFunctionType.TimeClockIntegrationReport:
                    report = new TimeClockIntegrationReport();
                    break;
                case Infrastructure.ReportingFramework.ReportFunctionType.VacationModeTimeClockEventsReport:
                    report = new VacationModeTimeClockEventsReport();
                    break;
                case Infrastructure.ReportingFramework.ReportFunctionType.DMXChannelReport:
                    report = new DMXChannelReport();
                    break;
                case Infrastructure.ReportingFramework.ReportFunctionType.DeviceInstallationReport:
                    report = new DeviceInstallationReport();
                    break;
                case Infrastructure.ReportingFramework.ReportFunctionType.EngravingBOMReport:
                    // A BOM cache hit returns an unmodified copy, so both BOM function types get
                    // the same rows, each under its own key.
                    if (engravingBomReportCacheData != null)
                    {
                        returnDataSet = [];
                        returnDataSet.Add(Infrastructure.ReportingFramework.ReportFunctionType.EngravingBOMReport.ToString(), engravingBomReportCacheData.Copy());
                    }
                    else
                        report = new EngravingBOMReport();
                    break;
                case Infrastructure.ReportingFramework.ReportFunctionType.EngravingBOMReportStandard:
                    if (engravingBomReportCacheData != null)
                    {
                        returnDataSet = [];
                        returnDataSet.Add(Infrastructure.ReportingFramework.ReportFunctionType.EngravingBOMReportStandard.ToString(), engravingBomReportCacheData.Copy());
                    }
                    else
                        report = new EngravingBOMReport();
                    break;
                case Infrastructure.ReportingFramework.ReportFunctionType.SequenceOfOperationsReport:
                    report = new SequenceOfOperationsReport();
                    break;
                case Infrastructure.ReportingFramework.ReportFunctionType.BallastLinkScheduleReport:
                    report = new BallastLinkScheduleReport();
                    break;
                case Infrastructure.ReportingFramework.ReportFunctionType.PanelScheduleReport:
                    report = new PanelScheduleReport();
                    break;
                case Infrastructure.ReportingFramework.ReportFunctionType.VariableIntegrationReport:
                    report = new VariableIntegrationReport();
                    break;
                case Infrastructure.ReportingFramework.ReportFunctionType.ShadeGroupIntegrationReport:
                    report = new ShadeGroupIntegrationReport();
                    break;
                case Infrastructure.ReportingFramework.ReportFunctionType.HVACZoneIntegrationReport:
                    report = new HVACZoneIntegrationReport();
                    break;
                case Infrastructure.ReportingFramework.ReportFunctionType.LoadWiringReport:
                    report = new LoadWiringReport();
                    break;
                case Infrastructure.ReportingFramework.ReportFunctionType.SequenceIntegrationReport:
                    report = new SequencesIntegrationReport();
                    break;
                case Infrastructure.ReportingFramework.ReportFunctionType.PartitionWallIntegrationReport:
                    report = new PartitionWallIntegrationReport();
                    break;
                case Infrastructure.ReportingFramework.ReportFunctionType.DMXScheduleReport:
                    report = new DMXScheduleReport();
                    break;
                case Infrastructure.ReportingFramework.ReportFunctionType.KeypadProgrammingReport:
                    report = new KeypadProgrammingReport();
                    break;
                case Infrastructure.ReportingFramework.ReportFunctionType.FixtureAssumptionsReport:
                    report = new FixtureAssumptionsReport();
                    break;
                case Infrastructure.ReportingFramework.ReportFunctionType.RFIReport:
                    report = new RFIReport();
                    break;
                case Infrastructure.ReportingFramework.ReportFunctionType.ThermostatModeIntegrationReport:
                    report = new ThermostatModeIntegrationReport();
                    break;
                default:
                    break;
            }

            // report is null both after a cache hit and for an unmatched function type, so no
            // report runs in either case.
            if (report != null)
            {
                // A fresh run replaces any dictionary built above and stores its first table in
                // the matching cache.
                returnDataSet = report.ExecuteDataset(reportTemplate);

                if (reportTemplate.ReportFunction.FunctionType == Infrastructure.ReportingFramework.ReportFunctionType.Engraving 
                    || reportTemplate.ReportFunction.FunctionType == Infrastructure.ReportingFramework.ReportFunctionType.EngravingStandard)
                {
                    // The cache keeps the same table object that goes back to the caller, not a
                    // copy, so later cache hits copy whatever that table holds by then. First()
                    // throws if ExecuteDataset returned an empty dictionary.
                    engravingReportCacheData = returnDataSet.Values.First();
                }
                else if (reportTemplate.ReportFunction.FunctionType == Infrastructure.ReportingFramework.ReportFunctionType.EngravingBOMReport 
                    || reportTemplate.ReportFunction.FunctionType == Infrastructure.ReportingFramework.ReportFunctionType.EngravingBOMReportStandard)
                {
                    engravingBomReportCacheData = returnDataSet.Values.First();
                }
            }

            return returnDataSet;
        }

        /// <summary>
        /// Nulls both caches, so the next engraving or engraving BOM request builds a fresh table
        /// instead of copying a cached one.
        /// </summary>
        public static void ClearCache()
        {
            engravingReportCacheData = null;
            engravingBomReportCacheData = null;
        }
    }
}
