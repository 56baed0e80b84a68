/*
 * Builds the load schedule report: each area's rows from the template's data table are sorted by
 * zone name or number and added as one group to the printable document, and for CSV export the
 * same groups are written as text tables. CreateColumnAccessors reads the template's view and sort
 * parameters and the saved column-options preference into fields, then returns the ordered column
 * list. Both CreateDocument and WriteReport call it before GetSortedRows runs, because sorting
 * depends on the sortOption it sets. SetPageProperties prepares the header text and font sizes
 * that GetHeaderVisual and DrawReportMap measure. CreateDocument checks a shared cancellation
 * token between steps and logs each step's duration.
 */
using static Belridor.Gulliver.DomainObjects.Preferences.PreferenceEnumerations;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.ModelViews;

using PreferenceEnumerations = Belridor.Gulliver.DomainObjects.Preferences.PreferenceEnumerations;
using CoreInfrastructure = Belridor.Gulliver.CoreInfrastructure;
using ReferenceInfoPreferenceTypes = Belridor.Gulliver.InfoObjects.ReferenceInfo.PreferenceTypes;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Represents report which lists non-emergency attributes of all loads.
    /// </summary>
    [BelridorLogging]
    public class LoadScheduleReportDocument : FlowReportDocumentBase
    {
        #region fields

        /// <summary>
        /// view option for reports.
        /// </summary>
        private LoadScheduleReportViewOptions viewOption;

        /// <summary>
        /// User selected column options.
        /// </summary>
        private LoadScheduleReportColumnOptions columnOptions;

        /// <summary>
        /// Ordered column list, rebuilt from scratch on every CreateColumnAccessors call and also
        /// returned by it.
        /// </summary>
        private IList<IReportColumnAccessor> columnAccessors;
        /// <summary>
        /// Defaults to zone name and changes only when a template parameter of type
        /// Choice_Sort_Option_Zone is read.
        /// </summary>
        private LoadScheduleReportSortOptions sortOption = LoadScheduleReportSortOptions.SortByZoneName;
        /// <summary>
        /// Page width minus both margins and a fixed 18.14; GetHeaderVisual adds the 18.14 back for
        /// the header rule.
        /// </summary>
        private double availableContentWidth;
        /// <summary>
        /// Data-table column names used by GetSortedRows; the zone number column is read as ushort.
        /// </summary>
        private const string SortByZoneName = @"ZoneName";
        private const string SortByZoneNumber = @"ZoneNumber";
        /// <summary>
        /// Both set in SetPageProperties; headerTableColumnHt is the font size plus padding above
        /// and below.
        /// </summary>
        private double tableHeaderFontSize;
        private double headerTableColumnHt;
        #endregion
        #region constants

        // Constants for Area Preference
        private const string loadScheduleReportColumnsOptionPreferenceGroup = @"ShowColumnsOptionsInLoadScheduleReport";
        /// <summary>
        /// Group and name together identify the UI preference whose value is cast to
        /// LoadScheduleReportColumnOptions flags.
        /// </summary>
        private const string loadScheduleReportColumnsOptionPreferenceName = @"ShowLoadScheduleReportColumnsOptions";

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="LoadScheduleReportDocument"/> class with the specified print cover page option
        /// and report Template parameter view model.
        /// </summary>
        /// <param name="printCoverPage">Whether or not to print a cover page.</param>
        /// <param name="isPartOfReportPackage">Whether or not the report being created is part of report package.</param>
        /// <param name="reportTemplates">The report template to use.</param>
        public LoadScheduleReportDocument(bool printCoverPage, bool isPartOfReportPackage, params ReportTemplateModelView[] reportTemplates) : base(printCoverPage,
             isPartOfReportPackage, reportTemplates)
        {
            // Uses the same string key as the page header set in SetPageProperties.
            this.CoverPageHeaderText = new FormattedText(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Massive_Loadinfo), CultureInfo.CurrentCulture, this.CurrentCultureFlowDirection, this.coverPageHeaderHeadingTypeface,
                this.coverPageHeaderFontSize, Brushes.Black, 1d);

            // Computed only here, so it reflects PageSize and the margins as they are at
            // construction.
            availableContentWidth = PageSize.Width - LeftMargin - RightMargin - 18.14;
        }

        /// <summary>
        /// Access the parameter for sorting order.
        /// </summary>
        /// <param name="reportTemplate">template view model provide the parameter to set.</param>
        private void SetReportParameters(ReportTemplateModelView reportTemplate)
        {
            // Every parameter is visited, so a later parameter of the same type overrides an
            // earlier one; other parameter types are ignored.
            foreach (var parameterValues in reportTemplate.ReportTemplateParameterValueModelViewCollection)
            {
                // The stored parameter type is narrowed to byte before being cast to
                // ReportFunctionParameterType.
                switch ((ReportFunctionParameterType)((byte)parameterValues.ReportFunctionParameterInfo.ParameterType))
                {
                    case ReportFunctionParameterType.LoadScheduleReportViewOption:
                        // Enum.Parse throws if the stored value names no member of the enum, which
                        // aborts report creation.
                        viewOption = (LoadScheduleReportViewOptions)Enum.Parse(typeof(LoadScheduleReportViewOptions), parameterValues.Value);
                        break;
                    case ReportFunctionParameterType.LoadScheduleReportSortOption:
                        sortOption = (LoadScheduleReportSortOptions)Enum.Parse(typeof(LoadScheduleReportSortOptions), parameterValues.Value);
                        break;
                }
            }
        }

        #region overrided members

        /// <summary>
        /// Creates the list of report Column accessors.
        /// </summary>
        /// <param name="reportTemplate">report template to use.</param>
        /// <returns>Returns the list of report Column accessors.</returns>
        private IList<IReportColumnAccessor> CreateColumnAccessors(ReportTemplateModelView reportTemplate)
        {
            // A new list each call keeps columns from piling up when both CreateDocument and
            // WriteReport build accessors.
            columnAccessors = new List<IReportColumnAccessor>();
            // Must run before viewOption is tested below; when the template has no view parameter,
            // viewOption keeps its earlier value.
            SetReportParameters(reportTemplate);
            var zoneNameColumn = new LoadScheduleZoneNameAccessor();
            // Get selected column option value from area Preference.
            columnOptions = (LoadScheduleReportColumnOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue(loadScheduleReportColumnsOptionPreferenceGroup,
                                                loadScheduleReportColumnsOptionPreferenceName, ReferenceInfoPreferenceTypes.UI);


            // Two layouts: the zone view places the name before the description, while the load
            // view reverses that and has a smaller column set. Any value other than GroupByZone
            // takes the load branch.
            if (viewOption == LoadScheduleReportViewOptions.GroupByZone)
            {
                // Optional columns are added only when their bit is set; for example, with options
                // ZoneNumber | Voltage, only those two optional columns join the always-present
                // ones.
                if ((columnOptions & LoadScheduleReportColumnOptions.ZoneNumber) == LoadScheduleReportColumnOptions.ZoneNumber)
                {
                    columnAccessors.Add(new LoadScheduleZoneNumberAccessor());
                }
                // Product type chooses between two accessor families for the same column; the
                // HWQS-prefixed accessors are used outside the Quantum, stand-alone and MyRoom
                // group.
                if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
                {
                    columnAccessors.Add(zoneNameColumn);
                }
                else
                {
                    columnAccessors.Add(new HWQSLoadScheduleZoneNameAccessor());
                }

                // The shared helper keeps the description choice identical in both views, while
                // the position is set by the calling branch.
                AddZoneDescriptionColumnAccessor(columnAccessors, columnOptions);

                if ((columnOptions & LoadScheduleReportColumnOptions.RaiseLowerConfiguration) == LoadScheduleReportColumnOptions.RaiseLowerConfiguration)
                {
                    columnAccessors.Add(new LoadScheduleRaiseLowerConfigurationAccessor());
                }
                if ((columnOptions & LoadScheduleReportColumnOptions.OutputNumber) ==
                    LoadScheduleReportColumnOptions.OutputNumber)
                { 
                    if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
                    {
                        columnAccessors.Add(new LoadScheduleOutputNumberAccessor());
                    }
                    else
                    {
                        columnAccessors.Add(new HWQSLoadScheduleOutputNumberAccessor());
                    }
                }
                // The controllable output column is always added in the zone view, whatever the
                // options.
                if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
                {
                    columnAccessors.Add(new LoadScheduleControllableOutputAccessor());
                }
                else
                {
                    columnAccessors.Add(new HWQSLoadScheduleControllableOutputAccessor());
                }
                // Needs both the flag and a product in the Quantum, HWQS or RadioRa3 group.
                if ((columnOptions & LoadScheduleReportColumnOptions.LoadAddress) == LoadScheduleReportColumnOptions.LoadAddress &&
                    GulliverConfiguration.Instance.ProductType.IsQuantumOrHWQSOrRadioRa3())
                {
                    columnAccessors.Add(new LoadScheduleAddressAccessor());
                }
                if ((columnOptions & LoadScheduleReportColumnOptions.Feed) == LoadScheduleReportColumnOptions.Feed)
                {
                    columnAccessors.Add(new LoadScheduleFeedAccessor());
                }
                if ((columnOptions & LoadScheduleReportColumnOptions.CustomerCircuit) == LoadScheduleReportColumnOptions.CustomerCircuit)
                {
                    columnAccessors.Add(new LoadScheduleCustomerCircuitAccessor());
                }
                if ((columnOptions & LoadScheduleReportColumnOptions.FixtureName) == LoadScheduleReportColumnOptions.FixtureName)
                {
                    columnAccessors.Add(new LoadScheduleFixtureNameAccessor());
                }
                if ((columnOptions & LoadScheduleReportColumnOptions.Voltage) == LoadScheduleReportColumnOptions.Voltage)
                {
                    columnAccessors.Add(new LoadScheduleVoltageAccessor());
                }
                // Load type is always present, in both views.
                columnAccessors.Add(new LoadScheduleLoadTypeAccessor());

                // Walks every leaf area of the project on each call; the column appears only when
                // at least one SmartLamp exists.
                if (Project.Fetch().GetRootArea().GetAllLeafAreas(false).SelectMany(area => area.GetSmartLamps().OfType<SmartLamp>()).Any())
                {
                    columnAccessors.Add(new LoadScheduleFixtureProductTypeAccessor());
                }

                // Added only when the product check and the AssignedTo flag are both true.
                if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() && ((columnOptions & LoadScheduleReportColumnOptions.AssignedTo) == LoadScheduleReportColumnOptions.AssignedTo))
                {
                    columnAccessors.Add(new LoadScheduleAssignedToAccessor());
                }
                if ((columnOptions & LoadScheduleReportColumnOptions.Wattage) == LoadScheduleReportColumnOptions.Wattage)
                {
                    if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
                    {
                        columnAccessors.Add(new LoadScheduleWattageAccessor());
                    }
                    else
                    {
                        columnAccessors.Add(new HWQSLoadScheduleWattageAccessor());
                    }
                }
                // Total wattage is always present, regardless of the Wattage flag.
                if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
                {
                    columnAccessors.Add(new LoadScheduleTotalWattageAccessor());
                }
                else
                {
                    columnAccessors.Add(new HWQSLoadScheduleTotalWattageAccessor());
                }
                if ((columnOptions & LoadScheduleReportColumnOptions.Interface) == LoadScheduleReportColumnOptions.Interface)
                {
                    if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
                    {
                        columnAccessors.Add(new LoadScheduleInterfaceAccessor());
                    }
                    else
                    {
                        columnAccessors.Add(new HWQSLoadScheduleInterfaceAccessor());
                    }
                }
                if ((columnOptions & LoadScheduleReportColumnOptions.InterfaceQuantity) == LoadScheduleReportColumnOptions.InterfaceQuantity)
                {
                    if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
                    {
                        columnAccessors.Add(new LoadScheduleInterfaceQuantityAccessor());
                    }
                    else
                    {
                        columnAccessors.Add(new HWQSLoadScheduleInterfaceQuantityAccessor());
                    }
                }
                // The AFCI column is offered only for products outside the Quantum, stand-alone
                // and MyRoom group.
                if (!GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct() && (columnOptions
                        & LoadScheduleReportColumnOptions.ArcFaultCircuitInterrupter) == LoadScheduleReportColumnOptions.ArcFaultCircuitInterrupter)
                {
                    columnAccessors.Add(new LoadScheduleAFCIAccessor());
                }
                // The && short-circuits, so the project-wide switch-leg walk runs only when the
                // flag is set.
                if ((columnOptions & LoadScheduleReportColumnOptions.LoadContactorDeviceModelInfo)
                    == LoadScheduleReportColumnOptions.LoadContactorDeviceModelInfo && ProjectHasAnySwitchlegWithALCR)
                {
                    columnAccessors.Add(new LoadScheduleELCDModelInfoAccessor());
                }
            }
            else
            {
                // group by Load
                if ((columnOptions & LoadScheduleReportColumnOptions.ZoneNumber) == LoadScheduleReportColumnOptions.ZoneNumber)
                {
                    columnAccessors.Add(new LoadScheduleZoneNumberAccessor());
                }
                // In the load view the description comes before the zone name.
                AddZoneDescriptionColumnAccessor(columnAccessors, columnOptions);
                if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
                {
                    columnAccessors.Add(zoneNameColumn);
                }
                else
                {
                    columnAccessors.Add(new HWQSLoadScheduleZoneNameAccessor());
                }
                if ((columnOptions & LoadScheduleReportColumnOptions.LoadAddress) == LoadScheduleReportColumnOptions.LoadAddress &&
                    GulliverConfiguration.Instance.ProductType.IsQuantumOrHWQSOrRadioRa3())
                {
                    columnAccessors.Add(new LoadScheduleAddressAccessor());
                }
                if ((columnOptions & LoadScheduleReportColumnOptions.RaiseLowerConfiguration) == LoadScheduleReportColumnOptions.RaiseLowerConfiguration)
                {
                    columnAccessors.Add(new LoadScheduleRaiseLowerConfigurationAccessor());
                }
                if ((columnOptions & LoadScheduleReportColumnOptions.CustomerCircuit) == LoadScheduleReportColumnOptions.CustomerCircuit)
                {
                    columnAccessors.Add(new LoadScheduleCustomerCircuitAccessor());
                }
                if ((columnOptions & LoadScheduleReportColumnOptions.FixtureName) == LoadScheduleReportColumnOptions.FixtureName)
                {
                    columnAccessors.Add(new LoadScheduleFixtureNameAccessor());
                }
                if ((columnOptions & LoadScheduleReportColumnOptions.Voltage) == LoadScheduleReportColumnOptions.Voltage)
                {
                    columnAccessors.Add(new LoadScheduleVoltageAccessor());
                }
                columnAccessors.Add(new LoadScheduleLoadTypeAccessor());

                if (Project.Fetch().GetRootArea().GetAllLeafAreas(false).SelectMany(area => area.GetSmartLamps().OfType<SmartLamp>()).Any())
                {
                    columnAccessors.Add(new LoadScheduleFixtureProductTypeAccessor());
                }

                if ((columnOptions & LoadScheduleReportColumnOptions.Wattage) == LoadScheduleReportColumnOptions.Wattage)
                {
                    if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
                    {
                        columnAccessors.Add(new LoadScheduleWattageAccessor());
                    }
                    else
                    {
                        columnAccessors.Add(new HWQSLoadScheduleWattageAccessor());
                    }
                }
                // Fixture quantity exists only for products outside the Quantum, stand-alone and
                // MyRoom group, and only in the load view.
                if ((columnOptions & LoadScheduleReportColumnOptions.FixtureQuantity) == LoadScheduleReportColumnOptions.FixtureQuantity &&
                    !GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
                {
                    columnAccessors.Add(new HWQSLoadScheduleTotalFixtureQuantityAccessor());
                }
                if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
                {
                    columnAccessors.Add(new LoadScheduleTotalWattageAccessor());
                }
                else
                {
                    columnAccessors.Add(new HWQSLoadScheduleTotalWattageAccessor());
                }
            }
            // These trailing columns are appended after either branch, so they always follow the
            // view-specific columns.
            if ((columnOptions & LoadScheduleReportColumnOptions.HighEnd) == LoadScheduleReportColumnOptions.HighEnd)
            {
                columnAccessors.Add(new LoadScheduleHighEndAccessor());
            }
            if ((columnOptions & LoadScheduleReportColumnOptions.LowEnd) == LoadScheduleReportColumnOptions.LowEnd)
            {
                columnAccessors.Add(new LoadScheduleLowEndAccessor());
            }
            if ((columnOptions & LoadScheduleReportColumnOptions.ManualOverride) == LoadScheduleReportColumnOptions.ManualOverride)
            {
                columnAccessors.Add(new LoadScheduleManualOverrideAccessor());
            }
            if ((columnOptions & LoadScheduleReportColumnOptions.ElectronicBypass) == LoadScheduleReportColumnOptions.ElectronicBypass)
            {
                columnAccessors.Add(new LoadScheduleElectronicBypassAccessor());
            }
            if ((columnOptions & LoadScheduleReportColumnOptions.ChicagoSettings) == LoadScheduleReportColumnOptions.ChicagoSettings)
            {
                columnAccessors.Add(new LoadScheduleChicagoSettingsAccessor());
            }
            if ((columnOptions & LoadScheduleReportColumnOptions.EmergencyOverride) == LoadScheduleReportColumnOptions.EmergencyOverride)
            {
                columnAccessors.Add(new LoadScheduleEmergencyAccessor());
            }
            // Nightlight is excluded only for ProductType.QuantumHwqs, even when its flag is set.
            if ((columnOptions & LoadScheduleReportColumnOptions.Nightlight) == LoadScheduleReportColumnOptions.Nightlight && GulliverConfiguration.Instance.ProductType != ProductType.QuantumHwqs)
            {
                columnAccessors.Add(new LoadScheduleNightlightAccessor());
            }
            return columnAccessors;
        }

        /// <summary>
        /// Adds nothing when the ZoneDescription bit is clear; otherwise adds one accessor chosen
        /// by product type.
        /// </summary>
        private void AddZoneDescriptionColumnAccessor(IList<IReportColumnAccessor> columnAccessors, LoadScheduleReportColumnOptions columnOptions)
        {
            if ((columnOptions & LoadScheduleReportColumnOptions.ZoneDescription) == LoadScheduleReportColumnOptions.ZoneDescription)
            {
                if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
                {
                    columnAccessors.Add(new LoadScheduleZoneDescriptionAccessor());
                }
                else
                {
                    columnAccessors.Add(new HWQSLoadScheduleZoneDescriptionAccessor());
                }
            }
        }

        #endregion

        #region Overriden methods

        /// <summary>
        /// Creates the report document which can be passed on to a report viewer.
        /// </summary>
        /// <returns></returns>
        public override object CreateDocument()
        {
            // Measures the whole method; separate stopwatches time accessor creation and data
            // retrieval.
            var totalStopWatch = Stopwatch.StartNew();
            Log.LogInformation("Load Schedule: Starting report generation");

            // Token from the shared provider; each ThrowIfCancellationRequested raises
            // OperationCanceledException, so a cancelled run returns no document.
            var cancellationToken = Singleton<ReportCancellationTokenProvider>.Instance.Token;
            // Records area IDs already drawn so each area is grouped once, even though many rows
            // share it; only the keys are consulted.
            var alreadyProcessedArea = new Dictionary<int, string>();

            // Set before columns and rows are added to the document.
            ReportDocument.ContentWidth = availableContentWidth;

            ReportTemplateModelView reportTemplate = null;
            // Only the first template is used; any others are ignored here.
            if (ReportTemplates != null && ReportTemplates.Count > 0)
            {
                reportTemplate = ReportTemplates[0];
            }

            cancellationToken.ThrowIfCancellationRequested();
            var accessorStopWatch = Stopwatch.StartNew();
            // Besides returning the columns, this sets viewOption, sortOption and columnOptions,
            // which GetSortedRows relies on below.
            var reportItems = CreateColumnAccessors(reportTemplate);
            cancellationToken.ThrowIfCancellationRequested();
            accessorStopWatch.Stop();
            Log.LogInformation("Load schedule: Column accessors created - count = {count}, Duration = {durationMS}ms", reportItems.Count, accessorStopWatch.ElapsedMilliseconds);
        
            // Columns are registered before any rows are grouped.
            ReportDocument.AddColumns(reportItems);

            var dataRetrievalStopwatch = Stopwatch.StartNew();
            // Retrieval runs after the columns are set, and its time is logged separately.
            var dataTable = reportTemplate.Execute();
            dataRetrievalStopwatch.Stop();
            Log.LogInformation("Load schedule: Data Retrieval completed in {durationMS}ms", dataRetrievalStopwatch.ElapsedMilliseconds);
            cancellationToken.ThrowIfCancellationRequested();

            // A null or row-less table marks the report IsEmpty and returns the document with
            // columns but no groups.
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                foreach (DataRow dr in dataTable.Rows)
                {
                    // Check for cancellation on each iteration for maximum responsiveness
                    cancellationToken.ThrowIfCancellationRequested();

                    // The area name becomes the group header; grouping itself is by numeric
                    // AreaID.
                    var areaName = dr["AreaName"].ToString();
                    var areaId = Convert.ToInt32(dr["AreaID"]);
                    // Groups appear in the order each area first occurs: rows with AreaID 7, 3, 7
                    // yield group 7, then group 3, and the second 7 is skipped.
                    if (!alreadyProcessedArea.ContainsKey(areaId))
                    {
                        // Add a new item in the dictionary for the processed room name.
                        alreadyProcessedArea.Add(areaId, areaId.ToString());

                        // Find all rows for give room and call draw method for those rows using columnAccessors provider by caller.
                        var dataRowsInArea = dataTable.Select("AreaID=" + areaId.ToString());
                        // The filter "AreaID=" plus the ID returns every row of that area, so each
                        // new area scans the whole table once; the result is sorted and drawn
                        // under the area name.
                        DrawReportMap(GetSortedRows(dataRowsInArea.AsEnumerable()), reportItems, areaName);
                    }
                }
                // Final check so cancellation during the last area still stops the report before
                // it is returned.
                cancellationToken.ThrowIfCancellationRequested();
            }
            else
            {
                IsEmpty = true;
            }

            totalStopWatch.Stop();
            Log.LogInformation("Load schedule: Report Generation completed in {durationMS}ms", totalStopWatch.ElapsedMilliseconds);
            // Returns the shared ReportDocument that the columns and groups were added to.
            return ReportDocument;
        }

        /// <summary>
        /// OrderBy is stable, so rows with equal keys keep their table order. Field&lt;ushort&gt;
        /// requires the ZoneNumber column to hold ushort values. The name sort uses the default
        /// string comparer, which places null names first.
        /// </summary>
        private List<DataRow> GetSortedRows(IEnumerable<DataRow> dataRows)
        {
            List<DataRow> sortedDataRows;
            if (sortOption == LoadScheduleReportSortOptions.SortByZoneNumber)
            {
                sortedDataRows = dataRows.OrderBy(column => column.Field<ushort>(SortByZoneNumber)).ToList();
            }
            else
            {
                sortedDataRows = dataRows.OrderBy(column => column.Field<string>(SortByZoneName)).ToList();
            }

            return sortedDataRows;
        }
        #endregion

        #region private methods

        /// <summary>
        /// Draws a report map for the give area.
        /// </summary>
        /// <param name="reportItems">Report items which is data rows for the give area.</param>
        /// <param name="accesorsList">Accessor list which provide data for each Column.</param>
        /// <param name="header"></param>
        private void DrawReportMap(List<DataRow> reportItems, IList<IReportColumnAccessor> accesorsList, string header)
        {
            // Stays 0 when there is no footer visual.
            double footerDrawingVisualHeight = 0;

            // The page-0 footer is measured as the height used for every page.
            var footerDrawingVisual = GetFooterVisual(0);
            if (footerDrawingVisual is object)
            {
                footerDrawingVisualHeight = VisualTreeHelper.GetContentBounds(footerDrawingVisual).Height;
            }

            var headerDrawingVisualHeight = VisualTreeHelper.GetContentBounds(GetHeaderVisual()).Height;
            // Example: page height 1056, footer 40, header 30 and margins 48 each give 1056 − 40 −
            // 30 − 48 − 48 − 30.5 = 859.5 for rows per page.
            var contentDrawHeight = PageSize.Height - footerDrawingVisualHeight - headerDrawingVisualHeight - TopMargin - BottomMargin - 30.5;

            // Runs again for every area with the same accessor list, before
            // ColumnsNameWidthDictionary is handed to the document.
            FillColumnDictionary(accesorsList);
            ReportDocument.ColumnDictionary = ColumnsNameWidthDictionary;
            // Passes the sorted rows, columns, area name and per-page height together, so the
            // document can lay out this group.
            ReportDocument.AddRowsInGroup(reportItems, accesorsList, header, contentDrawHeight);
        }

        /// <summary>
        /// Runs the template query again and groups the rows by area name rather than ID, so two
        /// areas that share a name merge into one CSV group. Returns an empty dictionary when there
        /// is no template or no table.
        /// </summary>
        private IDictionary<string, List<DataRow>> GetLoadInfoDictionary()
        {
            IDictionary<string, List<DataRow>> loadInfo = new Dictionary<string, List<DataRow>>();
            DataTable dt = null;
            if (ReportTemplates != null && ReportTemplates.Count > 0)
            {
                dt = ReportTemplates[0].Execute();
            }
            if (dt != null)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    string areaName = dr["AreaName"].ToString();
                    if (!loadInfo.Keys.Contains(areaName))
                    {
                        loadInfo.Add(areaName, new List<DataRow>());
                    }
                    loadInfo[areaName].Add(dr);
                }
            }
            return loadInfo;
        }
        #endregion

        /// <summary>
        /// Sets the page properties of the report.
        /// </summary>
        /// <remarks>Used by UI consumers.</remarks>
        public override void SetPageProperties()
        {
            // Base properties are set first, then this report's header fields overwrite or extend
            // them.
            base.SetPageProperties();
            tableHeaderFontSize = ReportUtility.GetFontSize("ReportColumnFontStyle");
            // Example: font size 10 and headerTextPadding 4 give 10 + 2 × 4 = 18.
            headerTableColumnHt = tableHeaderFontSize + 2 * headerTextPadding;

            this.HeaderText = new FormattedText(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Massive_Loadinfo), CultureInfo.CurrentCulture,
                this.CurrentCultureFlowDirection, this.headerHeadingTypeface, this.headerFontSize, Brushes.Black, 1d);
            // Example: footerFontSize 8 gives (8 + 10) × 2 = 36.
            this.footerHeight = (this.footerFontSize + 10)*2;
        }

        /// <summary>
        /// True when any leaf area has a switch leg whose ELCDModelInfo is non-null; it walks the
        /// whole project on each read.
        /// </summary>
        private bool ProjectHasAnySwitchlegWithALCR
        {
            get
            {
                return Project.Fetch().GetRootArea().GetAllLeafAreas(false).Any(area => area.GetAllSwitchLegs().Any(switchleg => switchleg.ELCDModelInfo is object));
            }
        }
        /// <summary>
        /// Gets the Header visual for the report.
        /// </summary>
        /// <returns>Return the Header visual as a DrawingVisual.</returns>
        public override DrawingVisual GetHeaderVisual()
        {
            // Adds back the 18.14 subtracted in the constructor, so the rule spans the page width
            // minus the margins.
            var headerWidth = availableContentWidth + 18.14;

            DrawingVisual drawingVisual = new DrawingVisual();
            using (var drawingContext = drawingVisual.RenderOpen())
            {
                this.GetHeaderDrawingBrush();
                var pen = this.GetHeaderLinePen();
                // Head Text
                drawingContext.DrawLine(pen, new Point(pen.Thickness / 2, pen.Thickness / 2),
                                     new Point(pen.Thickness / 2, pen.Thickness / 2));
                drawingContext.DrawText(HeaderText, new Point(headerTextPadding, headerTextPadding));
                // The rule sits at y = half pen + text height + 2 × padding − 7, inset by half the
                // pen so the stroke is not clipped; for example, pen 2, text 20 and padding 4 give
                // 1 + 20 + 8 − 7 = 22.
                drawingContext.DrawLine(pen, new Point(pen.Thickness / 2, pen.Thickness / 2 + HeaderText.Height + (2 * headerTextPadding) - 7), new Point(pen.Thickness / 2 + headerWidth, pen.Thickness / 2 + HeaderText.Height + (2 * headerTextPadding) - 7));
                
            }
            return drawingVisual;
        }

        /// <summary>
        /// Writes the report based on the report writer.
        /// </summary>
        /// <param name="columnAccessors">The list of Column accessors to be used for the report.</param>
        /// <param name="reportWriter">The report writer.</param>
        /// <returns>The report document object.</returns>
        protected override object WriteReport(IList<IReportColumnAccessor> columnAccessors, IReportWriter reportWriter)
        {
            // Only the CSV writer gets the custom content; every writer type still reaches
            // base.WriteReport afterwards.
            if (reportWriter.Type.Equals(WriteTo.Csv))
            {
                ((CsvWriter)reportWriter).FileEncoding = System.Text.Encoding.UTF8;
                var reportTitle = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Report_Load_Schedule);
                IList<IReportColumnAccessor> columnAccessorsForLoadScheduleReport = null;

                // The title is followed by a blank line before the common CSV header.
                reportWriter.AppendData(reportTitle + Environment.NewLine + Environment.NewLine, false);

                string Header = ReportUtility.GetReportHeaderForCSV();
                reportWriter.AppendData(Header, false);

                // Rows here come from a fresh template run grouped by area name, independent of
                // CreateDocument.
                var loadInfoDictionary = GetLoadInfoDictionary();
                // Accessors are built only when data exists; building them re-reads the template
                // parameters and the column preference, which also sets the sortOption used below.
                if (loadInfoDictionary.Count > 0)
                {
                    columnAccessorsForLoadScheduleReport = CreateColumnAccessors(ReportTemplates[0]);
                }
                foreach (var key in loadInfoDictionary.Keys)
                {
                    // The area name is passed through GetCSVCompatibleString and written on its
                    // own line as the group heading.
                    var csvStr1 = CsvWriter.GetCSVCompatibleString(key);
                    reportWriter.AppendData(csvStr1, false);
                    reportWriter.AppendData(Environment.NewLine, false);

                    var loadInfo = loadInfoDictionary[key];
                    // Each area's rows are sorted by the current sortOption and written as a table
                    // with the shared accessor list.
                    reportWriter.DrawTable(GetSortedRows(loadInfo), columnAccessorsForLoadScheduleReport, string.Empty, false);
                    reportWriter.AppendData(Environment.NewLine, false);
                }
                reportWriter.AppendData(ReportUtility.GetReportFooterForCsv(), false);
            }
            // Runs for every writer type, so for CSV the base output follows the custom content.
            return base.WriteReport(columnAccessors, reportWriter);
        }

        /// <summary>
        /// Gets the export types supported by the report document.
        /// </summary>
        /// <value>The export formats.</value>
        public override ExportTo ExportFormats
        {
            get
            {
                // Adds CSV to whatever formats the base class supports.
                return base.ExportFormats | ExportTo.Csv;
            }
        }
        /// <summary>
        /// Static logger obtained from BelridorLogging for this type.
        /// </summary>
        static ILogger<LoadScheduleReportDocument> Log
        {
            get => BelridorLogging<LoadScheduleReportDocument>.Log;
        }
    }
}
