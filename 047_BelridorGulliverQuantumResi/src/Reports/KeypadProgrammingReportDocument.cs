/*
 * Turns the report template's data set into a WPF flow document. It prints one group per control
 * station: a heading built from the station's first data row, then a heading and table for each
 * button preset, and afterwards an addendum page for every other table in the data set.
 * CreateDocument drives everything. It pulls a dictionary of DataTables keyed by HeaderType names,
 * enriches the rows with model views through PreProcess, and picks column accessors per
 * programming type from the map GetProgramTypeInfo builds. Every table goes through the same calls
 * in order: AddColumns, FillColumnDictionary, assign ColumnDictionary, then AddRowsInGroup or
 * AddHeaderSummary. The fields addendum, colon and availableHeight carry state from CreateDocument
 * into the addendum helpers, so those helpers only produce a proper title after CreateDocument has
 * set them.
 */
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.DomainObjects.Reports.RuntimeReports;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Report document for keypad programming. The base class supplies page size, margins, header
    /// fonts, the ReportDocument flow builder and ColumnsNameWidthDictionary, the shared width map
    /// that each table reads its column widths from.
    /// </summary>
    public class KeypadProgrammingReportDocument : FlowReportDocumentBase
    {
        /// <summary>
        /// Pairs the column accessors that print a preset's rows with the header type used for the
        /// heading above them, so one lookup by ProgrammingType gives both.
        /// </summary>
        class ProgramTypeAccessorData
        {
            IList<IReportColumnAccessor> reportColumnAccessor;
            HeaderType headerType;

            public ProgramTypeAccessorData(IList<IReportColumnAccessor> columnAccessor, HeaderType headerType)
            {
                this.reportColumnAccessor = columnAccessor;
                this.headerType = headerType;
            }

            public IList<IReportColumnAccessor> ReportColumnAccessor
            {
                get { return reportColumnAccessor; }
            }


            public HeaderType HeaderType
            {
                get { return headerType; }
            }
        }

        /// <summary>
        /// Localized addendum word and colon, set in CreateDocument just before any addendum helper
        /// runs; each helper joins them with its own section name to build the first heading of its
        /// section.
        /// </summary>
        private string addendum;
        private string colon;
        /// <summary>
        /// Page height left for content, passed to every AddRowsInGroup and AddHeaderSummary call;
        /// CreateDocument sets it from the measured page header, and AddFormattedString resets it
        /// after the addendum title block.
        /// </summary>
        private double availableHeight;

        /// <summary>
        /// Passes the print flags and templates to the base and builds the cover page title from
        /// the localized report name in the report culture.
        /// </summary>
        public KeypadProgrammingReportDocument(bool printCoverPage, bool isPartOfReportPackage, params Belridor.Gulliver.ModelViews.ReportTemplateModelView[] reportTemplates)
            : base(printCoverPage, isPartOfReportPackage, reportTemplates)
        {
            CoverPageHeaderText = new FormattedText(ReportDocumentBase.languageManager.GetString(I18NStringKey.filter_simple_ReportKeypadProgrammingReport, ReportUtilities.ReportCultureInfo), CultureInfo.CurrentCulture, CurrentCultureFlowDirection, coverPageHeaderHeadingTypeface, coverPageHeaderFontSize, Brushes.Black, 1.0);
        }

        /// <summary>
        /// Draws the running page header: the title text inset by headerTextPadding, then a rule
        /// below it as wide as the page less both margins. The rule's Y is half the pen thickness
        /// plus the measured title height plus twice the padding, minus 7. For example, a title 20
        /// high with padding 5 and a pen 1 wide puts the rule at 0.5 + 30 - 7 = 23.5.
        /// CreateDocument measures this visual's content bounds to learn how much page height the
        /// header takes.
        /// </summary>
        public override DrawingVisual GetHeaderVisual()
        {

            double actualHeaderHeight = (headerTextPadding * 2) + headerFontSize;
            double topTextPadding = headerTextPadding;
            double contentWidth = (PageSize.Width);
            double LeftMarginForHeader = LeftMargin;
            double RightMarginForHeader = RightMargin;

            DrawingVisual headerVisual = new DrawingVisual();
            using (DrawingContext dc = headerVisual.RenderOpen())
            {
                Brush headerBrush = GetHeaderDrawingBrush();
                Pen headerLinePen = GetHeaderLinePen();

                // Offsetting by half the pen thickness keeps the whole stroke inside the visual,
                // since WPF centres a stroke on its geometry.
                double horizontalLineXPoint = headerLinePen.Thickness / 2;
                double horizontalLineYPoint = headerLinePen.Thickness / 2;
                double textXPoint = 0;
                double textYPoint = 0;
                double terminationPoint = horizontalLineXPoint + contentWidth - RightMarginForHeader - LeftMarginForHeader;

                dc.DrawLine(headerLinePen, new Point(horizontalLineXPoint, horizontalLineYPoint), new Point(horizontalLineXPoint, horizontalLineYPoint));

                textXPoint = headerTextPadding;
                textYPoint = topTextPadding;

                dc.DrawText(HeaderText, new Point(textXPoint, textYPoint));

                // Recomputed from the real text height, so a title with a larger font or several
                // lines still gets its rule drawn below it.
                actualHeaderHeight = (HeaderText.Height + (2 * headerTextPadding));

                horizontalLineXPoint = headerLinePen.Thickness / 2;
                horizontalLineYPoint = (headerLinePen.Thickness / 2) + actualHeaderHeight - 7;

                dc.DrawLine(headerLinePen, new Point(horizontalLineXPoint, horizontalLineYPoint), new Point(horizontalLineXPoint + (PageSize.Width - RightMargin - LeftMargin), horizontalLineYPoint));
            }

            return headerVisual;
        }

        /// <summary>
        /// After the base sets up the page, builds HeaderText with the same localized text,
        /// typeface and size as the cover title, so GetHeaderVisual has a title to draw on each
        /// page.
        /// </summary>
        public override void SetPageProperties()
        {
            base.SetPageProperties();
            HeaderText = new FormattedText(ReportDocumentBase.languageManager.GetString(I18NStringKey.filter_simple_ReportKeypadProgrammingReport, ReportUtilities.ReportCultureInfo), CultureInfo.CurrentCulture, CurrentCultureFlowDirection, coverPageHeaderHeadingTypeface, coverPageHeaderFontSize, Brushes.Black, 1.0);
        }

        /// <summary>
        /// Builds the whole document and returns the template the data came from. Only the first
        /// template is read. Its ExecuteDataSet result must hold a table named after
        /// HeaderType.KeypadProgrammingReport (the key 007's writer files it under), because that key is indexed without a check. When that table
        /// has no rows, IsEmpty is set, but addendum tables are still printed if the data set holds
        /// any.
        /// </summary>
        public override object CreateDocument()
        {
            // Printable width between the margins; tables size their columns against it.
            ReportDocument.ContentWidth = PageSize.Width - LeftMargin - RightMargin;
            Belridor.Gulliver.ModelViews.ReportTemplateModelView reportTemplate = null;
            if (ReportTemplates != null && ReportTemplates.Count > 0)
            {
                reportTemplate = ReportTemplates[0];
            }
            // A single accessor prints the per-station heading row above each station's buttons.
            IList<IReportColumnAccessor> accessors = GetColumnAccessorsForControlStation();
            
            Dictionary<string, DataTable> dataSet = reportTemplate.ExecuteDataSet();

            // Station, button and preset ids repeat across rows; each combination can span several
            // rows, which the loops below group back together.
            DataTable reportData = dataSet[HeaderType.KeypadProgrammingReport.ToString()];
            if (reportData.Rows.Count > 0)
            {
                var programTypeInfo = GetProgramTypeInfo();

                // Distinct keeps first-seen order, so stations print in the order their first row
                // appears in the table.
                var deviceList = reportData.AsEnumerable().Select(dr => (uint)dr["ControlStationDeviceId"]).Distinct();

                // FindResource throws if the key is missing; the as-cast gives null only when the
                // resource exists but is not a Style.
                Style tableStyle = Application.Current.FindResource("AddendumTableStyle") as Style;

                foreach (uint controlStationDeviceId in deviceList)
                {
                    // This station's buttons, in the order they first appear in the table.
                    List<uint> buttonIdList = reportData.AsEnumerable().Where(dr => (uint)dr["ControlStationDeviceId"] == controlStationDeviceId).Select(dr => (uint)dr["ButtonId"]).Distinct().ToList();
                    List<DataRow> headerRow = new List<DataRow>();
                    // Only the station's first row feeds the heading, so any station-level values
                    // are read from that row. It is wrapped in a list because AddRowsInGroup takes
                    // a list of rows.
                    headerRow.Add(reportData.AsEnumerable().Where(dr => (uint)dr["ControlStationDeviceId"] == controlStationDeviceId).FirstOrDefault());

                    // Columns are set per table, so each station switches back to the station
                    // accessor before its heading is added.
                    ReportDocument.AddColumns(accessors);



                    // Attaches device model views and faceplate info to the rows before the
                    // accessors read them; it walks every row of the table, not only this
                    // station's rows.
                    PreProcess(reportData);

                    // Height left for content is the page height less both margins less the
                    // measured header. For example, 1056 - 48 - 48 - 30 leaves 930.
                    double headerHeight = VisualTreeHelper.GetContentBounds(GetHeaderVisual()).Height;
                    availableHeight = PageSize.Height - TopMargin - BottomMargin - headerHeight;
                    // FillColumnDictionary rebuilds the shared width map for this accessor set,
                    // and the map is then assigned to ColumnDictionary before any rows go in;
                    // every table in this class follows that order.
                    FillColumnDictionary(accessors);
                    
                    

                    ReportDocument.ColumnDictionary = ColumnsNameWidthDictionary;
                    ReportDocument.AddRowsInGroup(headerRow, accessors, String.Empty, availableHeight, true);
                    foreach (uint buttonId in buttonIdList)
                    {
                        // Rows are matched on ButtonId alone, so this relies on each button id
                        // belonging to one station only.
                        List<uint> presetIdList = reportData.AsEnumerable().Where(dr => (uint)dr["ButtonId"] == buttonId).Select(dr => (uint)dr["PresetId"]).Distinct().ToList();

                        foreach (uint presetId in presetIdList)
                        {
                            // The programming type of the first matching row chooses the accessors
                            // and heading for the whole preset.
                            ProgrammingType type = GetProgrammingType(reportData, presetId, buttonId);

                            // Style name for the preset heading; the data table below uses the
                            // resolved Style object instead.
                            string style = "AddendumTableStyle";

                            IList<DataRow> datarows = null;
                            // Low end trim and both phase presets print as a single line, so only
                            // the first matching row is kept; every other type lists all matching
                            // rows.
                            if (type == ProgrammingType.LowEndTrim || type == ProgrammingType.ReversePhasePreset || type == ProgrammingType.ForwardPhasePreset)
                            {
                                datarows = new List<DataRow>() { reportData.AsEnumerable().Where(dr => (uint)dr["ButtonId"] == buttonId && (uint)dr["PresetId"] == presetId).FirstOrDefault() };
                            }
                            else
                            {
                                datarows = reportData.AsEnumerable().Where(dr => (uint)dr["ButtonId"] == buttonId && (uint)dr["PresetId"] == presetId).ToList();
                            }

                            // programTypeInfo must hold every type the data can contain; a type
                            // missing from GetProgramTypeInfo makes the dictionary indexer throw
                            // KeyNotFoundException here.
                            ReportDocument.AddColumns(programTypeInfo[type].ReportColumnAccessor);

                            // Heading first, then the table, both sized against the height worked
                            // out for this station. ElementAt(0) always finds a row, because the
                            // ids were collected from these same rows.
                            AddHeaderSection(datarows.ElementAt(0), programTypeInfo[type].HeaderType, false, style, availableHeight);

                            FillColumnDictionary(programTypeInfo[type].ReportColumnAccessor);

                            ReportDocument.ColumnDictionary = ColumnsNameWidthDictionary;
                            ReportDocument.AddRowsInGroup(datarows, programTypeInfo[type].ReportColumnAccessor, String.Empty, availableHeight, tableStyle, true);
                        }
                    }
                }
            }
            else
            {
                IsEmpty = true;
            }

            #region Addendum
            // The addendum runs whenever the data set holds any table besides the control station
            // one, even when every such table is empty. Each helper skips its own empty table, so
            // the addendum page can end up holding only its title.
            if (dataSet.Keys.Any(x => x != HeaderType.KeypadProgrammingReport.ToString()))
            {
                // The addendum always starts on a new page.
                ReportDocument.InsertPageBreak();
                // Left 5 and top 10 for the title; AddFormattedString counts the top 10 into the
                // running height.
                Thickness thickness = new Thickness(5, 10, 0, 0);

                // Both strings use ReportUtilities.ReportCultureInfo, the culture every label in
                // this report is looked up in.
                addendum = VisualIdManager.GetManager().GetString(I18NStringKey.filter_all_Addendum, ReportUtilities.ReportCultureInfo);
                colon = VisualIdManager.GetManager().GetString(I18NStringKey.filter_all_colon, ReportUtilities.ReportCultureInfo);

                AddFormattedString(addendum, thickness);

                // Sections print in this fixed order whatever the dictionary order is; keys
                // missing from the data set are skipped.
                if (dataSet.ContainsKey(HeaderType.SharedScene.ToString()))
                {
                    AddSharedSceneAddendum(dataSet[HeaderType.SharedScene.ToString()]);
                }

                if (dataSet.ContainsKey(HeaderType.Sequences.ToString()))
                {
                    AddSequencesAddendum(dataSet[HeaderType.Sequences.ToString()]);
                }

                if (dataSet.ContainsKey(HeaderType.ShadePreset.ToString()))
                {
                    AddShadePresetAddendum(dataSet[HeaderType.ShadePreset.ToString()]);
                }

                if (dataSet.ContainsKey(HeaderType.AreaScene.ToString()))
                {
                    AddAreaSceneAddendum(dataSet[HeaderType.AreaScene.ToString()]);
                }

                if (dataSet.ContainsKey(HeaderType.LoadShed.ToString()))
                {
                    AddLoadShedAddendum(dataSet[HeaderType.LoadShed.ToString()]);
                }

                if (dataSet.ContainsKey(HeaderType.VacationMode.ToString()))
                {
                    AddVacationModeAddendum(dataSet[HeaderType.VacationMode.ToString()]);
                }

                if (dataSet.ContainsKey(HeaderType.SecurityMode.ToString()))
                {
                    AddSecurityModeAddendum(dataSet[HeaderType.SecurityMode.ToString()]);
                }
            }

            #endregion Addendum

            return reportTemplate;
        }

        /// <summary>
        /// Maps each programming type to its columns and heading. Shared scene and plain preset
        /// share one preset accessor list but use different headings. Low end trim and the two
        /// phase presets each get a one-column list built for their own type, and both phase
        /// presets use the PhasePreset heading.
        /// </summary>
        Dictionary<ProgrammingType, ProgramTypeAccessorData> GetProgramTypeInfo()
        {
            Dictionary<ProgrammingType, ProgramTypeAccessorData> programTypeInfo = new Dictionary<ProgrammingType, ProgramTypeAccessorData>();

            // Same five-column layout as the addenda; building it with ControlStation picks the
            // settings column rather than lift and tilt.
            IList<IReportColumnAccessor> presetColumnAccessors = GetColumnAccessorsForProgramming(HeaderType.ControlStation);

            programTypeInfo.Add(ProgrammingType.SharedScene, new ProgramTypeAccessorData(presetColumnAccessors, HeaderType.SharedScene));
            programTypeInfo.Add(ProgrammingType.Preset, new ProgramTypeAccessorData(presetColumnAccessors, HeaderType.ControlStation));

            IList<IReportColumnAccessor> raiseLowerColumnAccessors = GetColumnAccessorsForRaiseLower();
            programTypeInfo.Add(ProgrammingType.RaiseLower, new ProgramTypeAccessorData(raiseLowerColumnAccessors, HeaderType.RaiseLower));

            IList<IReportColumnAccessor> lowEndTrimAccessor = GetColumnAcessorForOneLineContent(ProgrammingType.LowEndTrim);

            programTypeInfo.Add(ProgrammingType.LowEndTrim, new ProgramTypeAccessorData(lowEndTrimAccessor, HeaderType.ControlStation));

            IList<IReportColumnAccessor> forwardOrPhasePresetColumnAccessors = GetColumnAcessorForOneLineContent(ProgrammingType.ForwardPhasePreset);

            programTypeInfo.Add(ProgrammingType.ForwardPhasePreset, new ProgramTypeAccessorData(forwardOrPhasePresetColumnAccessors, HeaderType.PhasePreset));

            IList<IReportColumnAccessor> reversePresetColumnAccessors = GetColumnAcessorForOneLineContent(ProgrammingType.ReversePhasePreset);
            programTypeInfo.Add(ProgrammingType.ReversePhasePreset, new ProgramTypeAccessorData(reversePresetColumnAccessors, HeaderType.PhasePreset));
            
            return programTypeInfo;
        }

        /// <summary>
        /// Adds a left-aligned 12-point text block and books its height. The height counted is the
        /// top margin plus two row heights; for example, a top of 10 and a row height of 15 add 40
        /// to RunningHeight. availableHeight is then reset to the page height less both margins and
        /// this block.
        /// </summary>
        private void AddFormattedString(string text, System.Windows.Thickness thickness)
        {
            Block addendumTextBlock = ReportDocument.CreateFormattedDataBlock(text, thickness, TextAlignment.Left, false, string.Empty, true, 12);
            ReportDocument.FlowDocument.Blocks.Add(addendumTextBlock);

            double AddendumBlockHeight = (thickness.Top) + (ReportFlowDocument.OneRowHeight * 2);
            ReportDocument.RunningHeight += AddendumBlockHeight;
            availableHeight = PageSize.Height - TopMargin - BottomMargin - AddendumBlockHeight;
        }

        /// <summary>
        /// Prints one heading and table per shared scene preset. Only the first heading carries the
        /// joined addendum title, so later headings show just their preset.
        /// </summary>
        private void AddSharedSceneAddendum(DataTable sharedSceneTable)
        {
            IList<IReportColumnAccessor> accessors = GetColumnAccessorsForProgramming(HeaderType.SharedScene);

            if (sharedSceneTable != null && sharedSceneTable.Rows != null && sharedSceneTable.Rows.Count > 0)
            {
                // One group per distinct PresetId, in first-seen order.
                List<uint> presetIdList = sharedSceneTable.AsEnumerable().Select(dr => (uint)dr["PresetId"]).Distinct().ToList();
                Style tableStyle = Application.Current.FindResource("AddendumTableStyle") as Style;
                // Heading style with extra top margin, which sets each preset's group apart from
                // the table above it.
                string tableStyleWithTopMargin = "AddendumTableStyleWithTopMargin";
                // Addendum word, colon and section name are joined with no spaces, in that order.
                string headerText = string.Format("{0}{1}{2}", addendum, colon, VisualIdManager.GetManager().GetString(I18NStringKey.gerund_SharedSceneAddendum, ReportUtilities.ReportCultureInfo));

                ReportDocument.AddColumns(accessors);
                foreach (uint presetId in presetIdList)
                {
                    List<DataRow> dataRows = sharedSceneTable.AsEnumerable().Where(dr => (uint)dr["PresetId"] == presetId).ToList();

                    AddHeaderSection(dataRows.ElementAt(0), HeaderType.SharedScene, false, tableStyleWithTopMargin, availableHeight, headerText);
                    // Cleared so only the first preset heading of the section shows the title.
                    headerText = null;

                    FillColumnDictionary(accessors);

                    ReportDocument.ColumnDictionary = ColumnsNameWidthDictionary;
                    ReportDocument.AddRowsInGroup(dataRows, accessors, true, String.Empty, String.Empty, availableHeight, tableStyle);
                }
            }
        }


        /// <summary>
        /// Adds two object columns and fills them for every row. One holds a one-item list with the
        /// row's device model view. The other holds the faceplate info of the parent control
        /// station model view, and only control station model views get one. The device kind comes
        /// from the row's ObjectType. The id in ControlStationDeviceId is fetched as that kind.
        /// Column accessors read these columns later.
        /// </summary>
        protected void PreProcess(DataTable reportData)
        {
            // Both columns are added together, so checking one is enough; later calls keep the
            // schema and only overwrite the values.
            if (!reportData.Columns.Contains("DeviceModelViewCollection"))
            {
                // Object-typed columns: each row keeps a reference to the list and the faceplate
                // info, not a copy.
                reportData.Columns.Add("DeviceModelViewCollection", typeof(List<Belridor.Gulliver.ModelViews.DeviceModelViewBase>));
                reportData.Columns.Add("FaceplateSystemInfo", typeof(Belridor.Gulliver.InfoObjects.ModelInfo.FaceplateSystemInfo));
            }

            foreach (System.Data.DataRow row in reportData.Rows)
            {
                // ControlStationDeviceId holds the id of whatever device kind ObjectType names,
                // not only control stations.
                uint ControlstationId = (uint)row["ControlStationDeviceId"];
                Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType objectType = (Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType)(uint)row["ObjectType"];

                List<Belridor.Gulliver.ModelViews.DeviceModelViewBase> deviceModelViews = new List<Belridor.Gulliver.ModelViews.DeviceModelViewBase>();
                Belridor.Gulliver.ModelViews.DeviceModelViewBase deviceModelViewBase = null;

                // Object types not listed leave the model view null, and the row then gets a list
                // holding a single null.
                switch (objectType)
                {
                    case Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.ControlStationDevice:
                        Belridor.Gulliver.DomainObjects.ControlStationDevice controlStationDevice = Belridor.Gulliver.DomainObjects.ControlStationDevice.Fetch(ControlstationId);
                        // Dynamic keypads get their own model view type; every other station uses
                        // the general control station model view.
                        if (controlStationDevice is Belridor.Gulliver.DomainObjects.DynamicKeypad)
                        {
                            deviceModelViewBase = Belridor.Gulliver.ModelViews.ModelViewCache.GetModelView<Belridor.Gulliver.ModelViews.DynamicKeypadModelView>(controlStationDevice);
                        }
                        else
                        {
                            deviceModelViewBase = Belridor.Gulliver.ModelViews.ModelViewCache.GetModelView<Belridor.Gulliver.ModelViews.ControlStationDeviceModelView>(controlStationDevice);
                        }
                        break;
                    case Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.EnclosureDevice:
                        deviceModelViewBase = Belridor.Gulliver.ModelViews.ModelViewCache.GetModelView<Belridor.Gulliver.ModelViews.EnclosureDeviceModelView>(Belridor.Gulliver.DomainObjects.EnclosureDevice.Fetch(ControlstationId));
                        break;
                    case Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.ThirdPartyDevice:
                        deviceModelViewBase = Belridor.Gulliver.ModelViews.ModelViewCache.GetModelView<Belridor.Gulliver.ModelViews.ThirdPartyDeviceModelView>(Belridor.Gulliver.DomainObjects.ThirdPartyDevice.FetchThirdPartyDevice(ControlstationId));
                        break;
                    case Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.Processor:
                        deviceModelViewBase = Belridor.Gulliver.ModelViews.ModelViewCache.GetModelView<Belridor.Gulliver.ModelViews.ProcessorModelView>(Belridor.Gulliver.DomainObjects.Processor.FetchProcessor(ControlstationId));
                        break;
                }

                // Faceplate info is read only for control station model views, through their
                // parent control station model view; for other device kinds that column keeps the
                // DBNull value a newly added column starts with.
                if (deviceModelViewBase is Belridor.Gulliver.ModelViews.ControlStationDeviceModelView)
                {
                    deviceModelViews.Add(deviceModelViewBase);
                    row["DeviceModelViewCollection"] = deviceModelViews;
                    row["FaceplateSystemInfo"] = ((Belridor.Gulliver.ModelViews.ControlStationModelView)(deviceModelViewBase.ParentModelView as Belridor.Gulliver.ModelViews.ControlStationModelView)).FaceplateSystemInfo;
                }
                else
                {
                    deviceModelViews.Add(deviceModelViewBase);
                    row["DeviceModelViewCollection"] = deviceModelViews;
                }
            }
        }

        /// <summary>
        /// Prints a one-row heading for a preset or addendum group through a single
        /// AddendumHeaderAccessor of the given type. It follows the same column setup order as the
        /// tables. A non-null headerText is passed through to AddHeaderSummary to appear with this
        /// heading. The availableHeight parameter hides the field of the same name, and callers
        /// pass the field's current value.
        /// </summary>
        private void AddHeaderSection(DataRow row, HeaderType addendumType, bool insertPageBreak, string style, double availableHeight, string headerText = null)
        {
            IList<IReportColumnAccessor> accessors = new List<IReportColumnAccessor>();
            accessors.Add(new AddendumHeaderAccessor(addendumType));

            ReportDocument.AddColumns(accessors);
            FillColumnDictionary(accessors);

            ReportDocument.ColumnDictionary = ColumnsNameWidthDictionary;

            List<DataRow> dataRows = new List<DataRow>();
            dataRows.Add(row);

            ReportDocument.AddHeaderSummary(dataRows, accessors, style, false, availableHeight, headerText);
        }

        private static string GetInputNumber(DataTable reportData, uint buttonId, uint presetId)
        {
            KeypadProgrammingReportData kprDataRow = new KeypadProgrammingReportData(reportData.AsEnumerable().Where(dr => (uint)dr["ButtonId"] == buttonId && (uint)dr["PresetId"] == presetId).FirstOrDefault());
            return kprDataRow.InputNumber;
        }

        private static string GetLedLogic(DataTable reportData, uint buttonId, uint presetId)
        {
            KeypadProgrammingReportData kprDataRow = new KeypadProgrammingReportData(reportData.AsEnumerable().Where(dr => (uint)dr["ButtonId"] == buttonId && (uint)dr["PresetId"] == presetId).FirstOrDefault());
            return kprDataRow.LedLogic;
        }

        private static string GetActionName(DataTable reportData, uint buttonId, uint presetId)
        {
            KeypadProgrammingReportData kprDataRow = new KeypadProgrammingReportData(reportData.AsEnumerable().Where(dr => (uint)dr["ButtonId"] == buttonId && (uint)dr["PresetId"] == presetId).FirstOrDefault());
            return kprDataRow.PresetName;
        }

        private static string GetClosureType(DataTable reportData, uint buttonId, uint presetId)
        {
            KeypadProgrammingReportData kprDataRow = new KeypadProgrammingReportData(reportData.AsEnumerable().Where(dr => (uint)dr["ButtonId"] == buttonId && (uint)dr["PresetId"] == presetId).FirstOrDefault());
            return kprDataRow.ClosureType;
        }

        private static string GetType(DataTable reportData, uint buttonId, uint presetId)
        {
            KeypadProgrammingReportData kprDataRow = new KeypadProgrammingReportData(reportData.AsEnumerable().Where(dr => (uint)dr["ButtonId"] == buttonId && (uint)dr["PresetId"] == presetId).FirstOrDefault());
            return kprDataRow.ButtonType;
        }

        private void AddPresetDetails(string labelText)
        {
            Table table = new Table();
            if (table.RowGroups.Count == 0) table.RowGroups.Add(new TableRowGroup());

            table.Margin = new Thickness(0, 0, 5, 0);

            TableRow row = new TableRow();
            TableCell cell;
            cell = new TableCell();
            Label label = new Label { Padding = new Thickness(0), HorizontalAlignment = System.Windows.HorizontalAlignment.Left };
            TextBlock label_textblock = new TextBlock();
            label_textblock.Text = labelText;
            label_textblock.TextAlignment = TextAlignment.Left;
            label_textblock.MaxWidth = 200;
            label_textblock.TextWrapping = TextWrapping.Wrap;
            label_textblock.FontFamily = ReportUtility.GetFontFamily("ReportFontFamilyStyle");
            label_textblock.FontSize = 12;
            label_textblock.Foreground = Application.Current.FindResource("PlainBlackBrush") as System.Windows.Media.SolidColorBrush;
            label.Content = label_textblock;

            BlockUIContainer blockContainer = new BlockUIContainer(label);
            blockContainer.LineHeight = 15;
            blockContainer.LineStackingStrategy = System.Windows.LineStackingStrategy.BlockLineHeight;
            cell.Blocks.Add(blockContainer);
            row.Cells.Add(cell);
            table.RowGroups[0].Rows.Add(row);


            ReportDocument.FlowDocument.Blocks.Add(table);
        }

        /// <summary>
        /// Reads ProgrammingType from the first row with this button and preset. At least one row
        /// must match, or ToList()[0] throws. The row must also be a typed
        /// KeypadProgrammingReportRow, or the as-cast gives null and reading from it throws. Note
        /// that presetId comes before buttonId here, the reverse of the other lookups in this
        /// class.
        /// </summary>
        static ProgrammingType GetProgrammingType(DataTable reportData, uint presetId, uint buttonId)
        {
            return (ProgrammingType)((reportData.AsEnumerable().Where(dr => (uint)dr["buttonId"] == buttonId && (uint)dr["PresetId"] == presetId).ToList()[0] as Belridor.Gulliver.DomainObjects.Reports.DomainObjectReports.RuntimeReports.ReportDataSet.KeypadProgrammingReportRow).ProgrammingType);
        }

        /// <summary>
        /// Groups the sequence table by SequenceStepId and prints a heading and table for each
        /// step. Only the first heading carries the joined addendum title.
        /// </summary>
        private void AddSequencesAddendum(DataTable sequenceTable)
        {
            if (sequenceTable != null && sequenceTable.Rows != null && sequenceTable.Rows.Count > 0)
            {
                IList<IReportColumnAccessor> accessors = GetColumnAccessorsForProgramming(HeaderType.Sequences);
                ReportDocument.AddColumns(accessors);


                string headerText = string.Format("{0}{1}{2}", addendum, colon, VisualIdManager.GetManager().GetString(I18NStringKey.gerund_SequenceAddendum, ReportUtilities.ReportCultureInfo));

                Style tableStyle = Application.Current.FindResource("AddendumTableStyle") as Style;
                
                // Steps print in the order they first appear in the table.
                List<uint> sequenceStepIdList = sequenceTable.AsEnumerable().Select(dr => (uint)dr["SequenceStepId"]).Distinct().ToList();

                foreach (uint sequenceStepId in sequenceStepIdList)
                {
                    string tableStyleWithTopMargin = "AddendumTableStyleWithTopMargin";

                    List<DataRow> dataRows = sequenceTable.AsEnumerable().Where(dr => (uint)dr["SequenceStepId"] == sequenceStepId).ToList();

                    AddHeaderSection(dataRows.ElementAt(0), HeaderType.Sequences, false, tableStyleWithTopMargin, availableHeight, headerText);
                    headerText = null;

                    FillColumnDictionary(accessors);

                    ReportDocument.ColumnDictionary = ColumnsNameWidthDictionary;
                    ReportDocument.AddRowsInGroup(dataRows, accessors, true, String.Empty, String.Empty, availableHeight, tableStyle);
                    tableStyleWithTopMargin = "AddendumTableStyle";
                }
            }
        }

        /// <summary>
        /// Groups rows first by SequenceId and then by PresetId, printing a heading and table for
        /// each preset. The first preset of each sequence gets the heading style with top margin,
        /// and later ones get the plain addendum style, so sequences stand apart while their
        /// presets sit close together. A preset's rows are matched on PresetId alone.
        /// </summary>
        private void AddLoadShedAddendum(DataTable sequenceTable)
        {
            if (sequenceTable != null && sequenceTable.Rows != null && sequenceTable.Rows.Count > 0)
            {
                IList<IReportColumnAccessor> accessors = GetColumnAccessorsForProgramming(HeaderType.LoadShed);
                ReportDocument.AddColumns(accessors);

                var sequenceIdList = sequenceTable.AsEnumerable().Select(dr => (uint)dr["SequenceId"]).Distinct().ToList();

                Style tableStyle = Application.Current.FindResource("AddendumTableStyle") as Style;
                string tableStyleWithTopMargin = "AddendumTableStyleWithTopMargin";
                string headerText = string.Format("{0}{1}{2}", addendum, colon, VisualIdManager.GetManager().GetString(I18NStringKey.gerund_LoadShedAddendum, ReportUtilities.ReportCultureInfo));

                foreach (uint sequenceId in sequenceIdList)
                {
                    // Reset for each sequence so its first preset gets the top-margin style.
                    tableStyleWithTopMargin = "AddendumTableStyleWithTopMargin";
                    var presetIdList = sequenceTable.AsEnumerable().Where(dr => (uint)dr["SequenceId"] == sequenceId).Select(dr => (uint)dr["PresetId"]).Distinct().ToList();
                    foreach (uint presetId in presetIdList)
                    {
                        accessors = GetColumnAccessorsForProgramming(HeaderType.LoadShed);
                        List<DataRow> dataRows = sequenceTable.AsEnumerable().Where(dr => (uint)dr["PresetId"] == presetId).ToList();

                        AddHeaderSection(dataRows.ElementAt(0), HeaderType.LoadShed, false, tableStyleWithTopMargin, availableHeight, headerText);
                        headerText = null;

                        FillColumnDictionary(accessors);

                        ReportDocument.ColumnDictionary = ColumnsNameWidthDictionary;
                        ReportDocument.AddRowsInGroup(dataRows, accessors, true, String.Empty, String.Empty, availableHeight, tableStyle);
                        // Later presets of this sequence sit under the plain style.
                        tableStyleWithTopMargin = "AddendumTableStyle";
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same sequence-then-preset grouping and style switching as the load shed
        /// addendum, with VacationMode headings. The accessor list is built once, and its widths
        /// are refilled before each preset's table.
        /// </summary>
        private void AddVacationModeAddendum(DataTable vacationTable)
        {
            if (vacationTable != null && vacationTable.Rows != null && vacationTable.Rows.Count > 0)
            {
                string headerText = string.Format("{0}{1}{2}", addendum, colon, VisualIdManager.GetManager().GetString(I18NStringKey.gerund_VacationAddendum, ReportUtilities.ReportCultureInfo));
                IList<IReportColumnAccessor> accessors = GetColumnAccessorsForProgramming(HeaderType.VacationMode);
                ReportDocument.AddColumns(accessors);
                var sequenceIdList = vacationTable.AsEnumerable().Select(dr => (uint)dr["SequenceId"]).Distinct().ToList();

                Style tableStyle = Application.Current.FindResource("AddendumTableStyle") as Style;
                string tableStyleWithTopMargin = "AddendumTableStyleWithTopMargin";

                foreach (var sequenceId in sequenceIdList)
                {
                    tableStyleWithTopMargin = "AddendumTableStyleWithTopMargin";
                    var presetIdList = vacationTable.AsEnumerable().Where(dr => (uint)dr["SequenceId"] == sequenceId).Select(dr => (uint)dr["PresetId"]).Distinct().ToList();
                    foreach (var presetId in presetIdList)
                    {
                        List<DataRow> dataRows = vacationTable.AsEnumerable().Where(dr => (uint)dr["PresetId"] == presetId).ToList();

                        AddHeaderSection(dataRows.ElementAt(0), HeaderType.VacationMode, false, tableStyleWithTopMargin, availableHeight, headerText);
                        headerText = null;

                        FillColumnDictionary(accessors);

                        ReportDocument.ColumnDictionary = ColumnsNameWidthDictionary;
                        ReportDocument.AddRowsInGroup(dataRows, accessors, true, String.Empty, String.Empty, availableHeight, tableStyle);
                        tableStyleWithTopMargin = "AddendumTableStyle";
                    }
                }
            }
        }

        /// <summary>
        /// Uses sequence-then-preset grouping with SecurityMode headings and its own localized
        /// section title. As in the other sequence addenda, a preset's rows are matched on PresetId
        /// alone.
        /// </summary>
        private void AddSecurityModeAddendum(DataTable sequenceTable)
        {
            if (sequenceTable != null && sequenceTable.Rows != null && sequenceTable.Rows.Count > 0)
            {
                IList<IReportColumnAccessor> accessors = GetColumnAccessorsForProgramming(HeaderType.SecurityMode);
                ReportDocument.AddColumns(accessors);

                var sequenceIdList = sequenceTable.AsEnumerable().Select(dr => (uint)dr["SequenceId"]).Distinct().ToList();

                Style tableStyle = Application.Current.FindResource("AddendumTableStyle") as Style;
                string tableStyleWithTopMargin = "AddendumTableStyleWithTopMargin";
                string headerText = string.Format("{0}{1}{2}", addendum, colon, VisualIdManager.GetManager().GetString(I18NStringKey.gerund_SecurityAddendum, ReportUtilities.ReportCultureInfo));


                foreach (var sequenceId in sequenceIdList)
                {
                    tableStyleWithTopMargin = "AddendumTableStyleWithTopMargin";
                    var presetIdList = sequenceTable.AsEnumerable().Where(dr => (uint)dr["SequenceId"] == sequenceId).Select(dr => (uint)dr["PresetId"]).Distinct().ToList();
                    foreach (var presetId in presetIdList)
                    {
                        List<DataRow> dataRows = sequenceTable.AsEnumerable().Where(dr => (uint)dr["PresetId"] == presetId).ToList();

                        AddHeaderSection(dataRows.ElementAt(0), HeaderType.SecurityMode, false, tableStyleWithTopMargin, availableHeight, headerText);
                        headerText = null;

                        FillColumnDictionary(accessors);

                        ReportDocument.ColumnDictionary = ColumnsNameWidthDictionary;
                        ReportDocument.AddRowsInGroup(dataRows, accessors, true, String.Empty, String.Empty, availableHeight, tableStyle);
                        tableStyleWithTopMargin = "AddendumTableStyle";
                    }
                }
            }
        }

        /// <summary>
        /// Uses sequence-then-preset grouping with AreaScenes headings. Only the very first heading
        /// of the section carries the addendum title, and each sequence's first preset gets the
        /// top-margin style.
        /// </summary>
        private void AddAreaSceneAddendum(DataTable sequenceTable)
        {
            if (sequenceTable != null && sequenceTable.Rows != null && sequenceTable.Rows.Count > 0)
            {
                IList<IReportColumnAccessor> accessors = GetColumnAccessorsForProgramming(HeaderType.AreaScene);
                ReportDocument.AddColumns(accessors);

                var sequenceIdList = sequenceTable.AsEnumerable().Select(dr => (uint)dr["SequenceId"]).Distinct().ToList();

                Style tableStyle = Application.Current.FindResource("AddendumTableStyle") as Style;
                string tableStyleWithTopMargin = "AddendumTableStyleWithTopMargin";
                string headerText = string.Format("{0}{1}{2}", addendum, colon, VisualIdManager.GetManager().GetString(I18NStringKey.gerund_AreaSceneAddendum, ReportUtilities.ReportCultureInfo));

                foreach (var sequenceId in sequenceIdList)
                {
                    tableStyleWithTopMargin = "AddendumTableStyleWithTopMargin";
                    var presetIdList = sequenceTable.AsEnumerable().Where(dr => (uint)dr["SequenceId"] == sequenceId).Select(dr => (uint)dr["PresetId"]).Distinct().ToList();
                    foreach (var presetId in presetIdList)
                    {
                        List<DataRow> dataRows = sequenceTable.AsEnumerable().Where(dr => (uint)dr["PresetId"] == presetId).ToList();

                        AddHeaderSection(dataRows.ElementAt(0), HeaderType.AreaScene, false, tableStyleWithTopMargin, availableHeight, headerText);
                        headerText = null;

                        FillColumnDictionary(accessors);

                        ReportDocument.ColumnDictionary = ColumnsNameWidthDictionary;
                        ReportDocument.AddRowsInGroup(dataRows, accessors, true, String.Empty, String.Empty, availableHeight, tableStyle);
                        tableStyleWithTopMargin = "AddendumTableStyle";
                    }
                }
            }
        }

        /// <summary>
        /// Uses sequence-then-preset grouping with ShadePreset headings. Its accessor list carries
        /// the lift and tilt column in place of settings, because GetColumnAccessorsForProgramming
        /// switches on ShadePreset.
        /// </summary>
        private void AddShadePresetAddendum(DataTable sequenceTable)
        {
            if (sequenceTable != null && sequenceTable.Rows != null && sequenceTable.Rows.Count > 0)
            {
                IList<IReportColumnAccessor> accessors = GetColumnAccessorsForProgramming(HeaderType.ShadePreset);
                ReportDocument.AddColumns(accessors);

                var sequenceIdList = sequenceTable.AsEnumerable().Select(dr => (uint)dr["SequenceId"]).Distinct().ToList();

                Style tableStyle = Application.Current.FindResource("AddendumTableStyle") as Style;
                string tableStyleWithTopMargin = "AddendumTableStyleWithTopMargin";
                string headerText = string.Format("{0}{1}{2}", addendum, colon, VisualIdManager.GetManager().GetString(I18NStringKey.gerund_ShadePresetAddendum, ReportUtilities.ReportCultureInfo));

                foreach (var sequenceId in sequenceIdList)
                {
                    tableStyleWithTopMargin = "AddendumTableStyleWithTopMargin";
                    var presetIdList = sequenceTable.AsEnumerable().Where(dr => (uint)dr["SequenceId"] == sequenceId).Select(dr => (uint)dr["PresetId"]).Distinct().ToList();
                    foreach (var presetId in presetIdList)
                    {
                        List<DataRow> dataRows = sequenceTable.AsEnumerable().Where(dr => (uint)dr["PresetId"] == presetId).ToList();

                        AddHeaderSection(dataRows.ElementAt(0), HeaderType.ShadePreset, false, tableStyleWithTopMargin, availableHeight, headerText);
                        headerText = null;

                        FillColumnDictionary(accessors);

                        ReportDocument.ColumnDictionary = ColumnsNameWidthDictionary;
                        ReportDocument.AddRowsInGroup(dataRows, accessors, true, String.Empty, String.Empty, availableHeight, tableStyle);
                        tableStyleWithTopMargin = "AddendumTableStyle";
                    }
                }
            }
        }

        /// <summary>
        /// Raise/lower buttons print through a single master accessor.
        /// </summary>
        private IList<IReportColumnAccessor> GetColumnAccessorsForRaiseLower()
        {
            List<IReportColumnAccessor> columnAccessors = new List<IReportColumnAccessor>();

            columnAccessors.Add(new KeypadProgrammingMasterRaiseLowerAccessor());

            return columnAccessors;
        }

        /// <summary>
        /// Single-column list for types that print on one line; the accessor receives the
        /// programming type it prints for.
        /// </summary>
        private static IList<IReportColumnAccessor> GetColumnAcessorForOneLineContent(ProgrammingType programmingType)
        {
            List<IReportColumnAccessor> columnAccessors = new List<IReportColumnAccessor>();

            columnAccessors.Add(new KeypadProgrammingSharedSceneAccessor(programmingType));

            return columnAccessors;
        }


        /// <summary>
        /// One accessor for the station heading row.
        /// </summary>
        private IList<IReportColumnAccessor> GetColumnAccessorsForControlStation()
        {
            List<IReportColumnAccessor> columnAccessors = new List<IReportColumnAccessor>();

            columnAccessors.Add(new KeypadProgrammingDataAccessor());

            return columnAccessors;
        }

        /// <summary>
        /// Builds the five columns shared by preset tables and addenda: object name, object path,
        /// then lift/tilt for shade presets or settings for all others, then fade and delay. Name
        /// and path are 230 wide each, the third column 220, and fade and delay 120 each, which
        /// gives a width of 920 in all.
        /// </summary>
        private IList<IReportColumnAccessor> GetColumnAccessorsForProgramming(HeaderType type)
        {
            int settingsColWidth = 120;
            int presetNameColWidth = 230;

            IList<IReportColumnAccessor> columnAccessors = new List<IReportColumnAccessor>();
            IReportColumnAccessor presetNameColumn = new KeypadProgrammingReportAssignableObjectAccessor(presetNameColWidth);
            columnAccessors.Add(presetNameColumn);
            IReportColumnAccessor presetPathNameColumn = new KeypadProgrammingReportAssignableObjectPathAccessor(presetNameColWidth);
            columnAccessors.Add(presetPathNameColumn);

            if (type == HeaderType.ShadePreset)
            {
                IReportColumnAccessor liftTiltColumn = new KeypadProgrammingReportLiftTiltAccessor(presetNameColWidth - 10);
                columnAccessors.Add(liftTiltColumn);
            }
            else
            {
                IReportColumnAccessor presetSettingsColumn = new KeypadProgrammingReportSettingsAccessor(presetNameColWidth - 10);
                columnAccessors.Add(presetSettingsColumn);
            }
            IReportColumnAccessor presetFadeColumn = new KeypadProgrammingReportFadeAccessor(settingsColWidth);
            columnAccessors.Add(presetFadeColumn);
            IReportColumnAccessor presetDelayColumn = new KeypadProgrammingReportDelayAccessor(settingsColWidth);
            columnAccessors.Add(presetDelayColumn);

            return columnAccessors;
        }


    }

}
