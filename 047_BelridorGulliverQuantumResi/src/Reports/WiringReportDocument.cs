/*
 * Turns one report template's data table into a flow document that lists wiring by power panel.
 * CreateDocument runs the template and walks the rows in order, using PanelId to group them. For a
 * spec-grade panel, it gathers all of that panel's module rows once, sorted by SerialNum, draws
 * them as one table and follows it with wattage totals per phase. For any other panel, the panel's
 * first row emits the panel heading and its path. Each later distinct DeviceId then pulls that
 * device's rows and draws its module rows. Column sets are rebuilt from the user's column-option
 * preference, and DrawReportMap sizes each table from the header and footer visuals.
 */
using static Belridor.Gulliver.DomainObjects.Preferences.PreferenceEnumerations;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.DomainObjects.Reports.RuntimeReports;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Paged wiring report built on FlowReportDocumentBase, which supplies the page geometry,
    /// fonts, header and footer helpers used below.
    /// </summary>
    public class WiringReportDocument : FlowReportDocumentBase
    {
        public const double PanelSummaryHeight = 110;
        /// <summary>
        /// Preference group and name that hold the column-option bit flags read in
        /// GetColumnAccessorsForPowerPanelDevices.
        /// </summary>
        private const string wiringReportColumnsOptionPreferenceGroup = "ShowColumnsOptionsInWiringReport";
        private const string wiringReportColumnsOptionPreferenceName = "ShowWiringReportColumnsOptions";
        /// <summary>
        /// Name of the data column whose per-row wattage text is summed for the phase totals.
        /// </summary>
        private const string wattageConsumedByDevice = "TotalWattageConsumedByDevice";
        /// <summary>
        /// Overwritten on every GetColumnAccessorsForPowerPanelDevices call, so it always holds the
        /// flags read most recently.
        /// </summary>
        private WiringReportColumnOptions columnOptions;
        /// <summary>
        /// If the leftover width for the zone-name column falls below this, every column is
        /// switched to wrapped text.
        /// </summary>
        private const double wiringZoneNameMinWidth = 100;
        /// <summary>
        /// Taken off the printable width before the zone-name column's share is worked out.
        /// </summary>
        private const double moduleMargin = 20;
        /// <summary>
        /// Rebuilt on each call; it holds the column list built most recently.
        /// </summary>
        private IList<IReportColumnAccessor> reportColumnAccesors;
        /// <summary>
        /// Extra height reserved above a table when DrawReportMap is asked for a module summary
        /// page.
        /// </summary>
        public const double ModuleSummaryHeight = 80;
        /// <summary>
        /// Both values are set in SetPageProperties; the row height is the font size plus padding
        /// on both sides, e.g. 12 pt with a padding of 4 gives 20.
        /// </summary>
        private double tableHeaderFontSize = 0.0;
        private double headerTableColumnHt = 0.0;

        /// <summary>
        /// The cover-page heading uses a string looked up in the report culture, while text shaping
        /// uses the current UI culture and flow direction.
        /// </summary>
        public WiringReportDocument(bool printCoverPage, bool isPartOfReportPackage, params ReportTemplateModelView[] reportTemplates)
            : base(printCoverPage, isPartOfReportPackage, reportTemplates)
        {
            CoverPageHeaderText = new FormattedText(ReportDocumentBase.languageManager.GetString(I18NStringKey.ID_4410, ReportUtilities.ReportCultureInfo),
                CultureInfo.CurrentCulture, CurrentCultureFlowDirection, coverPageHeaderHeadingTypeface, coverPageHeaderFontSize, Brushes.Black, 1);
        }

        /// <summary>
        /// Refreshes the report heading and the size values that depend on user font settings.
        /// </summary>
        public override void SetPageProperties()
        {
            base.SetPageProperties();
            tableHeaderFontSize = ReportUtility.GetFontSize("ReportColumnFontStyle");
            headerTableColumnHt = tableHeaderFontSize + (headerTextPadding * 2);
            HeaderText = new FormattedText(ReportDocumentBase.languageManager.GetString(I18NStringKey.ID_4410, ReportUtilities.ReportCultureInfo),
                CultureInfo.CurrentCulture, CurrentCultureFlowDirection, headerHeadingTypeface, headerFontSize, Brushes.Black, 1);
            // Reserves three footer lines, each the footer font size plus 10; a 10 pt footer font
            // gives (10 + 10) * 3 = 60.
            footerHeight = (footerFontSize + 10) * 3;
        }

        /// <summary>
        /// Draws the page heading text and a horizontal rule under it. DrawReportMap measures this
        /// visual's content bounds to find out how much page height the header uses.
        /// </summary>
        public override DrawingVisual GetHeaderVisual()
        {
            double headerColumnHT = (headerTextPadding * 2) + headerFontSize;
            double headerColumnWidth = headerTextPadding;
            double headerTableWidth = PageSize.Width - LeftMargin - RightMargin;
            DrawingVisual drawingVisual = new DrawingVisual();
            using (DrawingContext dc = drawingVisual.RenderOpen())
            {
                Brush headerDrawingBrush = GetHeaderDrawingBrush();
                Pen headerLinePen = GetHeaderLinePen();

                // Coordinates are offset by half the pen thickness because a WPF pen stroke is
                // centred on its path, so the offset keeps the whole stroke inside the visual.
                dc.DrawLine(headerLinePen, new Point(headerLinePen.Thickness / 2, headerLinePen.Thickness / 2), new Point(headerLinePen.Thickness / 2, headerLinePen.Thickness / 2));
                dc.DrawText(HeaderText, new Point(headerTextPadding, headerTextPadding));
                // The rule spans the full content width, which is the page width minus both
                // margins, at a height based on the text height plus top and bottom padding.
                dc.DrawLine(headerLinePen, new Point(headerLinePen.Thickness / 2, (headerLinePen.Thickness / 2) + HeaderText.Height + (2 * headerTextPadding) - 7), new Point((headerLinePen.Thickness / 2) + (PageSize.Width - RightMargin - LeftMargin), (headerLinePen.Thickness / 2) + HeaderText.Height + (2 * headerTextPadding) - 7));
            }
            return drawingVisual;
        }

        /// <summary>
        /// Builds the whole document in one pass over the template's rows. The order of rows in the
        /// DataTable decides the order of panels and devices in the output.
        /// </summary>
        public override object CreateDocument()
        {
            // Tables are laid out against the printable width between the left and right margins.
            ReportDocument.ContentWidth = PageSize.Width - LeftMargin - RightMargin;

            ReportTemplateModelView report = null;
            if (ReportTemplates != null && ReportTemplates.Count > 0)
            {
                // Only the first template is used, because each report type carries a single
                // template.
                report = ReportTemplates[0];//we will have only one report for every report type
            }
            // Panel headings use a one-column layout that is registered with the document once,
            // before any rows are added.
            IList<IReportColumnAccessor> powerPanelColumnAccessorList = GetColumnAccessorsForPowerPanel();
            ReportDocument.AddColumns(powerPanelColumnAccessorList);

            DataTable reportData = report.Execute();
            // For each non-spec-grade panel, this holds the device ids whose rows have already
            // been drawn, so a device is never drawn twice.
            Dictionary<UInt32, List<UInt32>> deviceSortedWithPanel = new Dictionary<UInt32, List<UInt32>>();
            // Spec-grade panels are drawn in full on their first row, so later rows of the same
            // panel are skipped by checking this list.
            List<uint> specGradeProcessedPanels = new List<uint>();

            IList<IReportColumnAccessor> devicePanelColumnAccesorList = null;
            // Taken from the first row of each non-spec panel and kept for all later rows until
            // another panel starts.
            bool isModularPanel = false;
            // Set for each device of a modular panel, so DrawReportMap reserves module-summary
            // space; cleared once that device has been drawn.
            bool checkIfDeviceIsModular = false;
            if (reportData != null && reportData.Rows.Count > 0)
            {
                // Declared outside the loop so the path read from a panel's heading row stays
                // available while that panel's devices are drawn.
                string systemPanelPath = string.Empty;
                foreach (DataRow r in reportData.Rows)
                {
                    uint panelId = Convert.ToUInt32(r["PanelId"]);
                    List<DataRow> rowForPanel = new List<DataRow>();
                    if (Convert.ToBoolean(r["IsSpecGradePanel"]) == true)//Spec Grade Panel
                    {
                        // Enum.Parse throws ArgumentException if the FeedType text is not a member
                        // name of PowerPanelFeedType.
                        PowerPanelFeedType powerPanelType = (PowerPanelFeedType)Enum.Parse(typeof(PowerPanelFeedType), r["FeedType"].ToString());
                        // Rebuilt for every spec-grade row, including rows that are skipped
                        // because their panel is already done.
                        devicePanelColumnAccesorList = GetColumnAccessorsForPowerPanelDevices(powerPanelType); // Model Specification Panel & Spec Grade Panel have same Columns
                        if (!specGradeProcessedPanels.Contains(panelId))
                        {
                            specGradeProcessedPanels.Add(panelId);
                            // Pulls only this panel's Module rows and orders them by SerialNum as
                            // integers, so "10" comes after "9" instead of after "1"; int.Parse
                            // throws on non-numeric text.
                            rowForPanel = reportData.Select("PanelId=" + panelId.ToString() + "AND DataRowState=" + ((int)WiringReportDataRowType.Module).ToString()).OrderBy(dataRow => int.Parse(dataRow.Field<string>("SerialNum"))).ToList();

                            // The last AddRows argument is false only when this heading comes from
                            // the table's very first row, and true for every later panel heading.
                            if (reportData.Rows.IndexOf(r) != 0)
                            {
                                ReportDocument.AddRows(new List<DataRow> { r }, powerPanelColumnAccessorList, true);
                            }
                            else
                            {
                                ReportDocument.AddRows(new List<DataRow> { r }, powerPanelColumnAccessorList, false);
                            }
                            // Passes no header names or wattage, and asks for module-summary space
                            // so the available height shrinks by ModuleSummaryHeight.
                            DrawReportMap(rowForPanel, devicePanelColumnAccesorList, true, string.Empty, string.Empty, null, true);
                            // The totals are appended straight after the panel's table, so they
                            // belong to this panel.
                            CreateSummarySectionForTotalWattageOnEachPhase(rowForPanel);
                        }
                    }
                    else //Any other panels
                    {
                        // Non-spec panels use the feed-type-none layout: a serial number column
                        // first and the plain wattage column.
                        devicePanelColumnAccesorList = GetColumnAccessorsForPowerPanelDevices(PowerPanelFeedType.none); // Device Panel Columns
                        UInt32 deviceId = Convert.ToUInt32(r["DeviceId"]);
                        // A panel's first row only produces the heading. Its DeviceId is not
                        // recorded, so that device's rows are drawn when a later row for it
                        // arrives.
                        if (!deviceSortedWithPanel.ContainsKey(panelId))
                        {
                            deviceSortedWithPanel.Add(panelId, new List<uint>());
                            isModularPanel = Convert.ToBoolean(r["IsModularPanel"]);
                            // Only a Device row produces the heading and updates systemPanelPath.
                            if (((WiringReportDataRowType)r["DataRowState"]) == WiringReportDataRowType.Device)
                            {
                                rowForPanel.Add(r);

                                if (reportData.Rows.IndexOf(r) != 0)
                                {
                                    ReportDocument.AddRows(rowForPanel, powerPanelColumnAccessorList, true);
                                }
                                else
                                {
                                    ReportDocument.AddRows(rowForPanel, powerPanelColumnAccessorList, false);
                                }

                                // Used as the header name of every device table drawn under this
                                // panel.
                                systemPanelPath = r["PanelFullPath"].ToString(); // take only single panel reference since this is all devices for PowerPanel
                            }
                        }
                        else if (!deviceSortedWithPanel[panelId].Contains(deviceId))
                        {
                            deviceSortedWithPanel[panelId].Add(deviceId);
                            // Fetches every row of this device on this panel, of all row types; it
                            // is then split into module rows and output rows below.
                            rowForPanel = reportData.Select("PanelId=" + panelId.ToString() + "AND DeviceId=" + deviceId.ToString()).ToList();
                            bool isNewDeviceWithModule = false;
                            // True only for the first device recorded under the panel; it is
                            // passed to DrawReportMap as pageBreakNotRequired.
                            if (deviceSortedWithPanel[panelId].IndexOf(deviceId) == 0)
                            {
                                isNewDeviceWithModule = true;
                            }
                            // Only module rows become table rows; output rows only supply the
                            // wattage shown with the table.
                            List<DataRow> moduleList = rowForPanel.Where(r => (WiringReportDataRowType)r["DataRowState"] == WiringReportDataRowType.Module).ToList();
                            List<DataRow> outputsList = rowForPanel.Where(r => (WiringReportDataRowType)r["DataRowState"] == WiringReportDataRowType.Output).ToList();
                            string modelNumber = string.Empty;
                            // For modular panels the device's model number is shown as the table
                            // header, and module-summary space is reserved.
                            if (isModularPanel)
                            {
                                modelNumber = r["ModelNumber"].ToString();
                                checkIfDeviceIsModular = true;
                            }
                            // The ID_SPEC_9566 string, formatted with 0, is compared exactly with
                            // the first output's Wattage text; when they match, the NA string is
                            // shown instead.
                            string ledDriverModelNumber = languageManager.GetString(I18NStringKey.ID_SPEC_9566, ReportUtilities.ReportCultureInfo, new object[] { 0 });

                            // A device with no output rows is still recorded as handled but draws
                            // nothing.
                            if (outputsList.Count > 0)
                            {
                                string wattage = outputsList[0]["Wattage"].ToString();
                                if (ledDriverModelNumber.Equals(wattage))
                                {
                                    wattage = languageManager.GetString(I18NStringKey.ID_NA, ReportUtilities.ReportCultureInfo);
                                }
                                DrawReportMap(moduleList, devicePanelColumnAccesorList, isNewDeviceWithModule, systemPanelPath, modelNumber, wattage, checkIfDeviceIsModular);
                                if (checkIfDeviceIsModular)
                                {
                                    checkIfDeviceIsModular = false; // only required for first module and no further modules for the device
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // With no rows, the document is flagged empty and returned without tables.
                IsEmpty = true;
            }
            return ReportDocument;
        }

        /// <summary>
        /// The panel heading layout is a single WiringDataAccessor column.
        /// </summary>
        private IList<IReportColumnAccessor> GetColumnAccessorsForPowerPanel()
        {
            List<IReportColumnAccessor> columns = new List<IReportColumnAccessor>();
            IReportColumnAccessor panelNameColumn = new WiringDataAccessor();
            columns.Add(panelNameColumn);

            return columns;
        }

        /// <summary>
        /// Builds the ordered device columns for one feed type and sizes the zone-name column to
        /// fill the remaining width. The leading columns depend on feed type: special gives output
        /// number plus an optional feed circuit, none gives serial number, and any other type gives
        /// breaker and phase. The optional columns follow, in fixed order, according to the
        /// preference flags.
        /// </summary>
        private IList<IReportColumnAccessor> GetColumnAccessorsForPowerPanelDevices(PowerPanelFeedType feedType)
        {
            reportColumnAccesors = new List<IReportColumnAccessor>();
            // The stored preference is an integer that is read as WiringReportColumnOptions bit
            // flags, with each bit testing one optional column.
            columnOptions = (WiringReportColumnOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue(wiringReportColumnsOptionPreferenceGroup, wiringReportColumnsOptionPreferenceName, PreferenceTypes.Int);//this will break if type is changed in dictionary
            // Starts from the printable width minus moduleMargin; the other columns' widths are
            // subtracted from it below.
            WiringZoneNameAccessor zoneNameAccessor = new WiringZoneNameAccessor()
            {
                Width = PageSize.Width - (LeftMargin + RightMargin + moduleMargin)
            };

            if (feedType == PowerPanelFeedType.special)
            {
                reportColumnAccesors.Add(new WiringOutputNumberAccessor());//Feed Circuit Number            
                // With the FeedCircuit flag set, a special feed gets both this column and the feed
                // number column added later on.
                if ((columnOptions & WiringReportColumnOptions.FeedCircuit) != 0)
                {
                    reportColumnAccesors.Add(new WiringFeedCircuitAccessor());
                }
            }
          else if (feedType == PowerPanelFeedType.none)
            {
                reportColumnAccesors.Add(new WiringSerialNumberAccessor());//Serial Number
            }
            else
            {
                reportColumnAccesors.Add(new WiringBreakerNumberAccessor());//Breaker Number            
                reportColumnAccesors.Add(new WiringPhaseAccessor());//Phase
            }
            if ((columnOptions & WiringReportColumnOptions.Zone) != 0)
            {
                reportColumnAccesors.Add(new WiringZoneNumberAccessor());//Zone #
            }                        
            reportColumnAccesors.Add(zoneNameAccessor);//Zone Name
            reportColumnAccesors.Add(new WiringSwitchLegNameAccessor());//Switch Leg Name          
            if ((columnOptions & WiringReportColumnOptions.ControllableOutput) != 0)
            {
                reportColumnAccesors.Add(new WiringControllableOuputNumberAccessor());//Controllable Output #
            }
            if ((columnOptions & WiringReportColumnOptions.FeedType) != 0)
            {
                reportColumnAccesors.Add(new WiringFeedTypeAccessor());//Feed Type
            }
            if ((columnOptions & WiringReportColumnOptions.FeedCircuit) != 0)
            {
                reportColumnAccesors.Add(new WiringFeedAccessor());//Feed #
            }
            if ((columnOptions & WiringReportColumnOptions.AFCI) != 0)
            {
                reportColumnAccesors.Add(new WiringAFCIAccessor());
            }
            if ((columnOptions & WiringReportColumnOptions.Voltage) != 0)
            {
                reportColumnAccesors.Add(new WiringVoltageAccessor());
            }
            if ((columnOptions & WiringReportColumnOptions.LoadType) != 0)
            {
                reportColumnAccesors.Add(new WiringLoadTypeAccessor());//Load Type
            }
            if ((columnOptions & WiringReportColumnOptions.FixtureWattage) != 0)
            {
                reportColumnAccesors.Add(new WiringFixtureWattageAccessor());
            }
            if ((columnOptions & WiringReportColumnOptions.Quantity) != 0)
            {
                reportColumnAccesors.Add(new WiringFixtureQuantityAccessor());
            }
            // Spec-grade feed types use their own wattage accessor; feed type none uses the plain
            // one.
            if (feedType == PowerPanelFeedType.none)
            {
                reportColumnAccesors.Add(new WiringWattageAccessor());//Wattage
            }
            else
            {
                reportColumnAccesors.Add(new WiringWattageAccessorForSpecGradePanel());//Wattage
            }
            if ((columnOptions & WiringReportColumnOptions.Interface) != 0)
            {
                reportColumnAccesors.Add(new WiringInterfaceAccessor());
            }
            if ((columnOptions & WiringReportColumnOptions.InterfaceQuantity) != 0)
            {
                reportColumnAccesors.Add(new WiringInterfaceQuantityAccessor());
            }
            (reportColumnAccesors as List<IReportColumnAccessor>).ForEach((IReportColumnAccessor accessor) =>
            {
                // Every column except the zone name itself takes its width from the zone name's
                // share. For example, 540 − 20 = 520, and 450 of other columns leaves 70.
                if (accessor != zoneNameAccessor)
                {
                    zoneNameAccessor.Width -= accessor.GetColumnWidth().Value;
                }
            });

            // In the example, 70 is below the 100 minimum, so every column, not only the zone
            // name, is set to wrap its text.
            if (zoneNameAccessor.Width < wiringZoneNameMinWidth)
            {
                (reportColumnAccesors as List<IReportColumnAccessor>).ForEach((IReportColumnAccessor accessor) =>
                {
                    accessor.IsWrapText = true;
                });
            }

            return reportColumnAccesors;
        }

        /// <summary>
        /// Works out the body height left on a page and hands rows, columns and that height to the
        /// document. Available height = page height − footer bounds − header bounds (plus
        /// ModuleSummaryHeight when asked) − top and bottom margins. For example, 1056 − 60 − (30 +
        /// 80) − 48 − 48 = 790.
        /// </summary>
        private void DrawReportMap(List<DataRow> reportItems, IList<IReportColumnAccessor> accesorsList, bool pageBreakNotRequired, string HeaderName, string header, string totalWattage, bool isModuleSummaryPage)
        {
            //Table column header will be 38pt. Normal font size 12pt. Font Size will keep on increasing if user modifies the font size for report. since tableHeaderFontSize solely depends on user
            double contentHeight = 0;
            // The footer visual is measured with page index 0; if no footer visual is returned, it
            // takes no height.
            Visual footerVisual = GetFooterVisual(0);
            if (footerVisual != null)
            {
                contentHeight = VisualTreeHelper.GetContentBounds(footerVisual).Height;
            }

            double headerHeight = VisualTreeHelper.GetContentBounds(GetHeaderVisual()).Height;
            if (isModuleSummaryPage)
            {
                headerHeight += ModuleSummaryHeight;
            }

            // FindResource throws if the WiringReportTableStyle resource cannot be found in the
            // application resources.
            Style styleToUse = Application.Current.FindResource("WiringReportTableStyle") as Style;

            // The column name and width map must be filled and assigned before AddRowsInGroup, so
            // the group is laid out with these columns.
            FillColumnDictionary(accesorsList);
            ReportDocument.ColumnDictionary = ColumnsNameWidthDictionary;
            ReportDocument.AddRowsInGroup(reportItems, accesorsList, pageBreakNotRequired, HeaderName, header, PageSize.Height - contentHeight - headerHeight - TopMargin - BottomMargin, styleToUse , totalWattage);

        }

        /// <summary>
        /// Appends one total line per phase for a spec-grade panel. The feed type is read from the
        /// first row, so a panel without rows adds no totals. Rows whose wattage is empty or the NA string
        /// are skipped, and the rest are parsed as Int32 with NumberFormat. A sum of 0 prints as
        /// NA; otherwise it prints as the number, a space and the ID_5093 string.
        /// </summary>
        private void CreateSummarySectionForTotalWattageOnEachPhase(List<DataRow> dataRows)
        {
            if (dataRows.Count == 0)
            {
                return;
            }
            PowerPanelFeedType panelType = (PowerPanelFeedType)Enum.Parse(typeof(PowerPanelFeedType), dataRows[0].Field<string>("FeedType"));
            switch(panelType)
            {
                // A single feed sums every row without checking the Phase column; e.g. "120", NA
                // and "60" give 180.
                case PowerPanelFeedType.Single:
                    int totalWattageBySummingUpDevicesOnL1 = dataRows.Where(load => !string.IsNullOrEmpty(load.Field<string>(wattageConsumedByDevice)) && load.Field<string>(wattageConsumedByDevice) != languageManager.GetString(I18NStringKey.ID_NA, ReportUtilities.ReportCultureInfo)).Sum(load => Convert.ToInt32(load.Field<string>(wattageConsumedByDevice), ReportDocumentBase.NumberFormat));
                    string phaseLabel = languageManager.GetString(I18NStringKey.ID_SINGLE_L1, ReportUtilities.ReportCultureInfo);
                    string totalWattage = (totalWattageBySummingUpDevicesOnL1 == 0) ? languageManager.GetString(I18NStringKey.ID_NA, ReportUtilities.ReportCultureInfo) : totalWattageBySummingUpDevicesOnL1.ToString(ReportDocumentBase.NumberFormat) + " " + languageManager.GetString(I18NStringKey.ID_5093);
                    AddPhaseTotal(languageManager.GetString(I18NStringKey.ID_6843, ReportUtilities.ReportCultureInfo, new object[] { phaseLabel, totalWattage }));
                    break;
                // A split feed sums only the rows whose Phase text equals the localized L1 label,
                // then does the same for L2, giving two lines.
                case PowerPanelFeedType.split:
                    string l1PhaseLabelToSum = languageManager.GetString(I18NStringKey.ID_SINGLE_L1, ReportUtilities.ReportCultureInfo);
                    int totalWattageyBySummingUpDevicesOnL1 = dataRows.Where(load => !string.IsNullOrEmpty(load.Field<string>(wattageConsumedByDevice)) && load.Field<string>(wattageConsumedByDevice) != languageManager.GetString(I18NStringKey.ID_NA, ReportUtilities.ReportCultureInfo) && load.Field<string>("Phase") == l1PhaseLabelToSum).Sum(load => Convert.ToInt32(load.Field<string>(wattageConsumedByDevice), ReportDocumentBase.NumberFormat));
                    totalWattage = (totalWattageyBySummingUpDevicesOnL1 == 0) ? languageManager.GetString(I18NStringKey.ID_NA, ReportUtilities.ReportCultureInfo) : totalWattageyBySummingUpDevicesOnL1.ToString(ReportDocumentBase.NumberFormat) + " " + languageManager.GetString(I18NStringKey.ID_5093);
                    AddPhaseTotal(languageManager.GetString(I18NStringKey.ID_6843, ReportUtilities.ReportCultureInfo, new object[] { l1PhaseLabelToSum, totalWattage }));

                    string l2PhaseLableToSum = languageManager.GetString(I18NStringKey.ID_SINGLE_L2, ReportUtilities.ReportCultureInfo);
                    int totalWattagebySummingUpDevicesOnL2 = dataRows.Where(load => !string.IsNullOrEmpty(load.Field<string>(wattageConsumedByDevice)) && load.Field<string>(wattageConsumedByDevice) != languageManager.GetString(I18NStringKey.ID_NA, ReportUtilities.ReportCultureInfo) && load.Field<string>("Phase") == l2PhaseLableToSum).Sum(load => Convert.ToInt32(load.Field<string>(wattageConsumedByDevice), ReportDocumentBase.NumberFormat));
                    totalWattage = (totalWattagebySummingUpDevicesOnL2 == 0) ? languageManager.GetString(I18NStringKey.ID_NA, ReportUtilities.ReportCultureInfo) : totalWattagebySummingUpDevicesOnL2.ToString(ReportDocumentBase.NumberFormat) + " " + languageManager.GetString(I18NStringKey.ID_5093);
                    AddPhaseTotal(languageManager.GetString(I18NStringKey.ID_6843, ReportUtilities.ReportCultureInfo, new object[] { l2PhaseLableToSum, totalWattage }));
                    break;
                // A three-phase feed gives three lines, matching Phase text against the localized
                // A, B and C labels in turn.
                case PowerPanelFeedType.ThreePhase:
                    string phaseAToSum = languageManager.GetString(I18NStringKey.ID_PHASE_A, ReportUtilities.ReportCultureInfo);
                    string phaseBToSum = languageManager.GetString(I18NStringKey.ID_PHASE_B, ReportUtilities.ReportCultureInfo);
                    string phaseCToSum = languageManager.GetString(I18NStringKey.ID_PHASE_C, ReportUtilities.ReportCultureInfo);
                    int totalWattageBySummingDevicesOnThreePhaseA = dataRows.Where(load => !string.IsNullOrEmpty(load.Field<string>(wattageConsumedByDevice)) && load.Field<string>(wattageConsumedByDevice) != languageManager.GetString(I18NStringKey.ID_NA, ReportUtilities.ReportCultureInfo) && load.Field<string>("Phase") == phaseAToSum).Sum(load => Convert.ToInt32(load.Field<string>(wattageConsumedByDevice), ReportDocumentBase.NumberFormat));
                    totalWattage = (totalWattageBySummingDevicesOnThreePhaseA == 0) ? languageManager.GetString(I18NStringKey.ID_NA, ReportUtilities.ReportCultureInfo) : totalWattageBySummingDevicesOnThreePhaseA.ToString(ReportDocumentBase.NumberFormat) + " " + languageManager.GetString(I18NStringKey.ID_5093);
                    AddPhaseTotal(languageManager.GetString(I18NStringKey.ID_6843, ReportUtilities.ReportCultureInfo, new object[] { phaseAToSum, totalWattage }));

                    int totalWattageBySummingDevicesOnThreePhaseB = dataRows.Where(load => !string.IsNullOrEmpty(load.Field<string>(wattageConsumedByDevice)) && load.Field<string>(wattageConsumedByDevice) != languageManager.GetString(I18NStringKey.ID_NA, ReportUtilities.ReportCultureInfo) && load.Field<string>("Phase") == phaseBToSum).Sum(load => Convert.ToInt32(load.Field<string>(wattageConsumedByDevice), ReportDocumentBase.NumberFormat));
                    totalWattage = (totalWattageBySummingDevicesOnThreePhaseB == 0) ? languageManager.GetString(I18NStringKey.ID_NA, ReportUtilities.ReportCultureInfo) : totalWattageBySummingDevicesOnThreePhaseB.ToString(ReportDocumentBase.NumberFormat) + " " + languageManager.GetString(I18NStringKey.ID_5093);
                    AddPhaseTotal(languageManager.GetString(I18NStringKey.ID_6843, ReportUtilities.ReportCultureInfo, new object[] { phaseBToSum, totalWattage }));

                    int totalWattageBySummingDevicesOThreePhasenC = dataRows.Where(load => !string.IsNullOrEmpty(load.Field<string>(wattageConsumedByDevice)) && load.Field<string>(wattageConsumedByDevice) != languageManager.GetString(I18NStringKey.ID_NA, ReportUtilities.ReportCultureInfo) && load.Field<string>("Phase") == phaseCToSum).Sum(load => Convert.ToInt32(load.Field<string>(wattageConsumedByDevice), ReportDocumentBase.NumberFormat));
                    totalWattage = (totalWattageBySummingDevicesOThreePhasenC == 0) ? languageManager.GetString(I18NStringKey.ID_NA, ReportUtilities.ReportCultureInfo) : totalWattageBySummingDevicesOThreePhasenC.ToString(ReportDocumentBase.NumberFormat) + " " + languageManager.GetString(I18NStringKey.ID_5093);
                    AddPhaseTotal(languageManager.GetString(I18NStringKey.ID_6843, ReportUtilities.ReportCultureInfo, new object[] { phaseCToSum, totalWattage }));
                    break;
                // A special feed sums all rows and uses the ID_6844 format, which takes only the
                // total and no phase label. Feed types not listed here add no totals.
                case PowerPanelFeedType.special:
                    int totalSum = dataRows.Where(load => !string.IsNullOrEmpty(load.Field<string>(wattageConsumedByDevice)) && load.Field<string>(wattageConsumedByDevice) != languageManager.GetString(I18NStringKey.ID_NA, ReportUtilities.ReportCultureInfo)).Sum(load => Convert.ToInt32(load.Field<string>(wattageConsumedByDevice), ReportDocumentBase.NumberFormat));
                    totalWattage = (totalSum == 0) ? languageManager.GetString(I18NStringKey.ID_NA, ReportUtilities.ReportCultureInfo) : totalSum.ToString(ReportDocumentBase.NumberFormat) + " " + languageManager.GetString(I18NStringKey.ID_5093);
                    AddPhaseTotal(languageManager.GetString(I18NStringKey.ID_6844, ReportUtilities.ReportCultureInfo, new object[] { totalWattage }));
                    break;
            }
        }

        /// <summary>
        /// Appends a one-cell, borderless table with the given text after the current end of the
        /// flow document. The text wraps at 200 units and uses the report font family at a fixed 12
        /// pt, not the user's column font size.
        /// </summary>
        private void AddPhaseTotal(string labelText)
        {
            Table table = new Table();
            if (table.RowGroups.Count == 0)
                table.RowGroups.Add(new TableRowGroup());

            table.Margin = new Thickness(0, 0, 5, 0);

            TableRow tableRow = new TableRow();

            TableCell tableCell = new TableCell();
            // The label is right-aligned inside the cell, while the text inside it is
            // left-aligned.
            Label label = new Label() { Padding = new Thickness(0), HorizontalAlignment = HorizontalAlignment.Right};
            TextBlock textblock = new TextBlock();
            textblock.Text = labelText;
            textblock.TextAlignment = TextAlignment.Left;
            textblock.MaxWidth = 200;
            textblock.TextWrapping = TextWrapping.Wrap;
            textblock.FontFamily = ReportUtility.GetFontFamily("ReportFontFamilyStyle");
            textblock.FontSize = 12;

            label.Content = textblock;

            BlockUIContainer container = new BlockUIContainer(label);
            // BlockLineHeight makes every line take exactly 15 units, whatever the font metrics
            // are.
            container.LineHeight = 15;
            container.LineStackingStrategy = LineStackingStrategy.BlockLineHeight;
            
            tableCell.Blocks.Add(container);
            tableRow.Cells.Add(tableCell);

            table.RowGroups[0].Rows.Add(tableRow);
            ReportDocument.FlowDocument.Blocks.Add(table);
        }
    }
}
