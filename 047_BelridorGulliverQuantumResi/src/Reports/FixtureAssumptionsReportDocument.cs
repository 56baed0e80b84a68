/*
 * Produces the fixture assumptions schedule both as a paged flow document and as CSV.
 * CreateDocument picks columns from a preference bit set through CreateColumnAccessors and runs
 * the first report template. Each data row then goes through BreakRowWithPages, which splits the
 * notes or description text over several rows so that no cell outruns a page, and the rows and
 * custom notes are handed to ReportDocument. The splitting shares runningHeightForRows across
 * rows, so rows must be processed in table order, and only after FillColumnDictionary has set the
 * column widths. WriteReport writes the same kind of columns unsplit for CSV, framed by title,
 * header and footer lines.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Diagnostics;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Documents;
    using System.Windows.Media;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.InfoObjects.ReferenceInfo;
    using Belridor.Gulliver.CoreInfrastructure.Logging;
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.DomainObjects.Preferences;
    using Belridor.Gulliver.DomainObjects.Reports;
    using Belridor.Gulliver.ModelViews;
    using Microsoft.Extensions.Logging;
#pragma warning disable 1591
    [BelridorLogging]
    public class FixtureAssumptionsReportDocument : FlowReportDocumentBase
    {
        /// <summary>
        /// Bit flags read from the column preference; each set flag may add a column in
        /// CreateColumnAccessors.
        /// </summary>
        PreferenceEnumerations.FixtureAssumptionsColumnOptions columnOptions;
        /// <summary>
        /// Filled and returned by CreateColumnAccessors; every call replaces the list, so the last
        /// caller's writer type decides which accessors it holds.
        /// </summary>
        IList<IReportColumnAccessor> columnAccessors;
        /// <summary>
        /// Preference group and name under which the column flags are stored.
        /// </summary>
        private const string fixtureAssumptionsReportColumnsOptionPreferenceGroup = "ShowColumnsOptionsInFixtureAssumptionsReport";
        private const string fixtureAssumptionsReportColumnsOptionPreferenceName = "ShowFixtureAssumptionsReportColumnsOptions";

        /// <summary>
        /// Removed from a column width before text is measured and added back to the measured
        /// height, so a data cell's height is its wrapped text height plus 7.
        /// </summary>
        private const double notesCellMarginOffset = 7;
        /// <summary>
        /// Space left on the current page for data rows; set in CreateDocument, consumed row by row
        /// as the taller text column is measured, and reset to a full page whenever a row spills
        /// onto the next one.
        /// </summary>
        private double runningHeightForRows;

        private static ILogger<FixtureAssumptionsReportDocument> Log => BelridorLogging<FixtureAssumptionsReportDocument>.Log;

        /// <summary>
        /// The cover title is localized with the report culture but shaped with the current
        /// culture, at a pixels-per-dip of 1.
        /// </summary>
        public FixtureAssumptionsReportDocument(bool printCoverPage, bool isPartOfReportPackage, params ReportTemplateModelView[] reportTemplates)
            : base(printCoverPage, isPartOfReportPackage, reportTemplates)
        {
            CoverPageHeaderText = new FormattedText(
                languageManager.GetString(I18NStringKey.FixtureAssumptions, ReportUtilities.ReportCultureInfo),
                System.Globalization.CultureInfo.CurrentCulture,
                CurrentCultureFlowDirection,
                coverPageHeaderHeadingTypeface,
                coverPageHeaderFontSize,
                Brushes.Black,
                1);
        }

        /// <summary>
        /// Adds CSV to whatever the base offers, because WriteReport handles that writer type here.
        /// </summary>
        public override ExportTo ExportFormats
        {
            get
            {
                return base.ExportFormats | ExportTo.Csv;
            }
        }

        /// <summary>
        /// Draws the page header: the title at the padding offset, then a rule spanning the content
        /// width (page width less both margins), placed at the title height plus twice the padding,
        /// less 7.
        /// </summary>
        public override DrawingVisual GetHeaderVisual()
        {
            DrawingVisual visual = new DrawingVisual();
            using (DrawingContext c = visual.RenderOpen())
            {
                /* Draw Header */
                GetHeaderDrawingBrush();
                Pen pen = GetHeaderLinePen();
                c.DrawLine(pen, new Point(pen.Thickness / 2, pen.Thickness / 2), new(pen.Thickness / 2, pen.Thickness / 2));
                c.DrawText(HeaderText, new Point(headerTextPadding, headerTextPadding));
                c.DrawLine(pen, new Point(pen.Thickness / 2, (pen.Thickness / 2) + this.HeaderText.Height + (2 * headerTextPadding) - 7), new((pen.Thickness / 2) + PageSize.Width - RightMargin - LeftMargin, (pen.Thickness / 2) + this.HeaderText.Height + (2 * headerTextPadding) - 7));
            }
            return visual;
        }

        /// <summary>
        /// Builds the paged document. Row heights are measured against the page only after
        /// FillColumnDictionary has filled the widths, because every height calculation looks its
        /// column width up.
        /// </summary>
        public override object CreateDocument()
        {
            Stopwatch stopwatch = Stopwatch.StartNew();
            Log.LogInformation("Fixture schedule: Report Generation started");
            ReportDocument.ContentWidth = PageSize.Width - LeftMargin - RightMargin;

            ReportTemplateModelView reportTemplate = null;

            // Only the first template is used.
            if (ReportTemplates != null && ReportTemplates.Count > 0)
            {
                reportTemplate = ReportTemplates[0];
            }

            // Each phase is timed and logged in milliseconds, alongside the total at the end.
            Stopwatch stopwatchForColumnCount = Stopwatch.StartNew();
            var columnAccessors = this.CreateColumnAccessors(reportTemplate, WriteTo.DocumentViewer);
            stopwatchForColumnCount.Stop();
            Log.LogInformation($"Fixture schedule: Column accessors created - count = {columnAccessors.Count}, Duration = {stopwatchForColumnCount.ElapsedMilliseconds}ms");

            // Columns are added before the data is fetched, so an empty result still yields a
            // document with column headers.
            ReportDocument.AddColumns(columnAccessors);
            Stopwatch stopwatchForData = Stopwatch.StartNew();
            DataTable dtMain = reportTemplate.Execute();
            stopwatchForData.Stop();
            Log.LogInformation($"Fixture schedule: Data Retrieval completed in {stopwatchForData.ElapsedMilliseconds}ms");

            if (dtMain != null && dtMain.Rows.Count > 0)
            {
                List<DataRow> reportItems = new List<DataRow>();
                // Widths must exist before any text height is measured below.
                FillColumnDictionary(columnAccessors);
                double footerHeight = 0;
                Visual footerVisual = this.GetFooterVisual(0);
                if (footerVisual != null)
                {
                    footerHeight = VisualTreeHelper.GetContentBounds(footerVisual).Height;
                }

                // Space for rows is the page height minus header, footer and both margins; for
                // example 1056 − 40 − 50 − 48 − 48 = 870.
                double headerHeight = VisualTreeHelper.GetContentBounds(this.GetHeaderVisual()).Height;
                double availableHeightForRows = PageSize.Height - footerHeight - headerHeight - TopMargin - BottomMargin;
                // From here headerHeight is the column header row, the tallest header cell; the
                // first page's running space excludes it (870 − 30 = 840), and so does each later
                // page passed to BreakRowWithPages.
                headerHeight = GetHeaderHeight(columnAccessors);
                runningHeightForRows = availableHeightForRows - headerHeight;
                // Order matters: each call consumes the runningHeightForRows left by the previous
                // row.
                foreach (DataRow dataRow in dtMain.Rows)
                {
                    reportItems.AddRange(BreakRowWithPages(dataRow, columnAccessors, dtMain, availableHeightForRows - headerHeight));
                }

                DrawReportMap(reportItems, columnAccessors, availableHeightForRows);
                // Custom notes come from a Reports preference and follow the table only when
                // non-empty; the CSV path reads the same preference.
                string customNotes = (string)Singleton<PreferenceManager>.Instance.GetPreferenceValue("Reports", "FixtureAssumptionsCustomNotes", PreferenceTypes.StringValue);
                if (!string.IsNullOrEmpty(customNotes))
                {
                    ReportDocument.AddCustomNotes(customNotes, true, false);
                }
            }
            else
            {
                // With no rows the document keeps its columns but no data, and IsEmpty marks it.
                IsEmpty = true;
            }

            Log.LogInformation($"Fixture schedule: Report Generation completed in {stopwatch.ElapsedMilliseconds}ms");
            return ReportDocument;
        }

        /// <summary>
        /// Sets the running header title and a footer height of two lines, each the footer font
        /// size plus 10; a size of 9 gives 38.
        /// </summary>
        public override void SetPageProperties()
        {
            base.SetPageProperties();
            HeaderText = new FormattedText(languageManager.GetString(I18NStringKey.FixtureAssumptions, ReportUtilities.ReportCultureInfo),
                System.Globalization.CultureInfo.CurrentCulture,
                CurrentCultureFlowDirection,
                headerHeadingTypeface,
                headerFontSize,
                Brushes.Black,
                1);

            footerHeight = (footerFontSize + 10) * 2;
        }

        /// <summary>
        /// For CSV writers only, appends in order the title and a blank line, the shared header,
        /// every template row unsplit, the quoted custom notes and the shared footer. The base
        /// implementation then runs for every writer type.
        /// </summary>
        protected override object WriteReport(IList<IReportColumnAccessor> columnAccessors, IReportWriter reportWriter)
        {
            if (reportWriter.Type.Equals(WriteTo.Csv))
            {
                (reportWriter as CsvWriter).FileEncoding = Encoding.UTF8;

                var title = languageManager.GetString(I18NStringKey.FixtureAssumptions, ReportUtilities.ReportCultureInfo);
                IList<IReportColumnAccessor> columnAccessorsCsv = null;
                reportWriter.AppendData(title + Environment.NewLine + Environment.NewLine, false);
                string header = ReportUtility.GetReportHeaderForCSV();
                reportWriter.AppendData(header, false);
                ReportTemplateModelView reportTemplate = null;

                if (this.ReportTemplates != null && this.ReportTemplates.Count > 0)
                {
                    reportTemplate = this.ReportTemplates[0];
                }

                DataTable dtMainCsv = reportTemplate.Execute();

                // Accessors are built only when the template returned rows.
                if (dtMainCsv.Rows.Count > 0)
                {
                    columnAccessorsCsv = this.CreateColumnAccessors(ReportTemplates[0], WriteTo.Csv);
                }

                // Rows reach the writer as they are; the page splitting used for the document does
                // not apply to CSV.
                List<DataRow> reportItems = new List<DataRow>();

                foreach (DataRow reportDataRow in dtMainCsv.Rows)
                {
                    reportItems.Add(reportDataRow);
                }

                reportWriter.DrawTable<DataRow>(reportItems, columnAccessorsCsv, string.Empty, false);
                string customNotes = (string)Singleton<PreferenceManager>.Instance.GetPreferenceValue("Reports", "FixtureAssumptionsCustomNotes", PreferenceTypes.StringValue);
                if (!string.IsNullOrEmpty(customNotes))
                {
                    // Wrapping in quotes keeps commas and line breaks in the notes within one CSV
                    // field.
                    customNotes = "\"" + customNotes.Replace("\"", "\"\"") + "\"";
                    reportWriter.AppendData(Environment.NewLine, false);
                    reportWriter.AppendData(customNotes, false);
                    reportWriter.AppendData(Environment.NewLine, false);
                }

                reportWriter.AppendData(Environment.NewLine, false);
                reportWriter.AppendData(ReportUtility.GetReportFooterForCsv(), false);
            }

            return base.WriteReport(columnAccessors, reportWriter);
        }

        /// <summary>
        /// Widths are spread over the content width, the page width less left and right margins.
        /// </summary>
        protected override void FillColumnDictionary(IList<IReportColumnAccessor> columnAccessors)
        {
            FillColumnDictionary(columnAccessors, PageSize.Width - LeftMargin - RightMargin);
        }

        /// <summary>
        /// Builds the column list in a fixed order: fixture id first, then the optional columns,
        /// with load type always present in the middle and total wattage then voltage always last.
        /// Each optional column needs its preference flag; model number, fixture type, length and
        /// integrated control also need the display options provider to allow it. Only the id,
        /// description and quantity accessors receive the writer type.
        /// </summary>
        IList<IReportColumnAccessor> CreateColumnAccessors(ReportTemplateModelView reportTemplate, WriteTo writeToType)
        {
            this.columnAccessors = new List<IReportColumnAccessor>();
            columnOptions = (PreferenceEnumerations.FixtureAssumptionsColumnOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue(
                fixtureAssumptionsReportColumnsOptionPreferenceGroup, fixtureAssumptionsReportColumnsOptionPreferenceName, PreferenceTypes.StringValue);
            columnAccessors.Add(new FixtureAssumptionFixtureIdAccessor(writeToType));
            // A column appears only if its bit is set in the stored flags.
            if ((columnOptions & PreferenceEnumerations.FixtureAssumptionsColumnOptions.FixtureDescription) == PreferenceEnumerations.FixtureAssumptionsColumnOptions.FixtureDescription)
            {
                columnAccessors.Add(new FixtureAssumptionFixtureDescriptionAccessor(writeToType));
            }

            if ((columnOptions & PreferenceEnumerations.FixtureAssumptionsColumnOptions.FixtureQuantity) == PreferenceEnumerations.FixtureAssumptionsColumnOptions.FixtureQuantity)
            {
                columnAccessors.Add(new FixtureAssumptionFixtureQuantityAccessor(writeToType));
            }

            if ((columnOptions & PreferenceEnumerations.FixtureAssumptionsColumnOptions.FixtureNotes) == PreferenceEnumerations.FixtureAssumptionsColumnOptions.FixtureNotes)
            {
                columnAccessors.Add(new FixtureAssumptionFixtureNotesAccessor());
            }

            if ((columnOptions & PreferenceEnumerations.FixtureAssumptionsColumnOptions.ModelNumber) == PreferenceEnumerations.FixtureAssumptionsColumnOptions.ModelNumber)
            {
                // A set flag is not enough here; the display options must also allow the column,
                // and the provider is asked again for each gated column.
                if (FixtureAssumptionsReportDisplayOptionsProvider.GetDisplayOptions().ShouldShowModelNumberColumn)
                {
                    this.columnAccessors.Add(new FixtureAssumptionModelNumber());
                }
            }

            if ((columnOptions & PreferenceEnumerations.FixtureAssumptionsColumnOptions.Type) == PreferenceEnumerations.FixtureAssumptionsColumnOptions.Type)
            {
                if (FixtureAssumptionsReportDisplayOptionsProvider.GetDisplayOptions().ShouldShowFixtureTypeColumn)
                {
                    this.columnAccessors.Add(new FixtureAssumptionFixtureTypeAccessor());
                }
            }

            // Load type has no flag and is always shown.
            columnAccessors.Add(new FixtureAssumptionFixtureLoadTypeAccessor());

            if ((columnOptions & PreferenceEnumerations.FixtureAssumptionsColumnOptions.Length) == PreferenceEnumerations.FixtureAssumptionsColumnOptions.Length)
            {
                if (FixtureAssumptionsReportDisplayOptionsProvider.GetDisplayOptions().ShouldShowFixtureLengthColumn)
                {
                    columnAccessors.Add(new FixtureAssumptionFixtureLengthAccessor());
                }
            }

            if ((columnOptions & PreferenceEnumerations.FixtureAssumptionsColumnOptions.FixtureInterface) == PreferenceEnumerations.FixtureAssumptionsColumnOptions.FixtureInterface)
            {
                columnAccessors.Add(new FixtureAssumptionFixtureInterfaceAccessor());
            }

            if ((columnOptions & PreferenceEnumerations.FixtureAssumptionsColumnOptions.IntegeratedFixtures) == PreferenceEnumerations.FixtureAssumptionsColumnOptions.IntegeratedFixtures)
            {
                if (FixtureAssumptionsReportDisplayOptionsProvider.GetDisplayOptions().ShouldShowIntegratedControlColumn)
                {
                    columnAccessors.Add(new FixtureAssumptionIntegeratedFixtureAccessor());
                }
            }

            // Total wattage and voltage have no flags and always end the list.
            columnAccessors.Add(new FixtureAssumptionFixtureTotalWattageAccessor());
            columnAccessors.Add(new FixtureAssumptionFixtureVoltageAccessor());
            return columnAccessors;
        }

        /// <summary>
        /// Hands the column widths to the document, then adds all the already split rows as one
        /// group with no group title.
        /// </summary>
        private void DrawReportMap(List<DataRow> reportItems, IList<IReportColumnAccessor> accesorsList, double availableheight)
        {
            ReportDocument.ColumnDictionary = ColumnsNameWidthDictionary;
            ReportDocument.AddRowsInGroup<DataRow>(reportItems, accesorsList, string.Empty, availableheight);
        }

        /// <summary>
        /// Returns one or more rows for a data row. With the notes column shown, whichever of notes
        /// or description is taller gets split across pages. If it splits and description is also
        /// shown, the shorter column's text is cut to fit beside the first fragment, and the rest
        /// moves to the second row. Without the notes column the row is returned unchanged and the
        /// running height is left alone.
        /// </summary>
        private List<DataRow> BreakRowWithPages(DataRow dataRow, IList<IReportColumnAccessor> accesorsList, DataTable dataTable, double availableheight)
        {
            List<DataRow> breakedRows = new List<DataRow>();

            var fixtureNotesAccessor = accesorsList.OfType<FixtureAssumptionFixtureNotesAccessor>().FirstOrDefault();
            var fixtureDescriptionAccessor = accesorsList.OfType<FixtureAssumptionFixtureDescriptionAccessor>().FirstOrDefault();

            double textHeight = 0;
            int breakIndex = 0;
            string textAfterBreak = string.Empty;
            // DataTable column names, which differ from the accessor Names that key the width
            // dictionary.
            string fixtureNotesName = "FixtureNotes";
            string fixtureDescriptionName = "FixtureDescription";

            if (fixtureNotesAccessor != null)
            {
                string biggerTextColumn = fixtureNotesAccessor.Name, smallerTextColumn = string.Empty;
                if (fixtureDescriptionAccessor != null)
                {
                    smallerTextColumn = fixtureDescriptionAccessor.Name;
                    // When the description is taller, both pairs swap, so from here
                    // fixtureNotesName holds the data column of the taller text and
                    // fixtureDescriptionName that of the shorter one.
                    if (CalculateTextHeight(dataRow[fixtureNotesName].ToString(), fixtureNotesAccessor.Name) < CalculateTextHeight(dataRow[fixtureDescriptionName].ToString(), fixtureDescriptionAccessor.Name))
                    {
                        biggerTextColumn = fixtureDescriptionAccessor.Name;
                        smallerTextColumn = fixtureNotesAccessor.Name;
                        fixtureNotesName = "FixtureDescription";
                        fixtureDescriptionName = "FixtureNotes";
                    }
                }

                GetRowsAfterPageBreak(fixtureNotesName, dataRow, dataTable, availableheight, breakedRows, biggerTextColumn);
                // The shorter text only needs cutting when the taller text was actually split.
                if (fixtureDescriptionAccessor != null && breakedRows.Count > 1)
                {
                    // The height of the first fragment bounds how much of the shorter text fits on
                    // the same page.
                    textHeight = CalculateTextHeight(breakedRows[0][fixtureNotesName].ToString(), biggerTextColumn);
                    textAfterBreak = breakedRows[0][fixtureDescriptionName].ToString();
                    breakIndex = GetIndexOfLastCharUptoWhichTextCanBeAddedInPage(textAfterBreak, textHeight, smallerTextColumn);
                    if (breakIndex > 0)
                    {
                        // The space at breakIndex is dropped; the remainder fills the second row's
                        // still empty cell, while later rows get none of the shorter text.
                        breakedRows[0][fixtureDescriptionName] = textAfterBreak.Substring(0, breakIndex);
                        breakedRows[1][fixtureDescriptionName] = textAfterBreak.Substring(breakIndex + 1);
                    }
                }
            }
            else
            {
                breakedRows.Add(dataRow);
            }

            return breakedRows;
        }

        /// <summary>
        /// Recursively splits columnName's text: the first fragment must fit the space left on the
        /// current page, and each later fragment a full page. Continuation rows come from
        /// dataTable.NewRow with only this column set and are never added to the table. For
        /// example, with 100 left, a 500 page and text 180 high, the first piece fits 100, the page
        /// resets to 500, and a remaining piece 85 high leaves 415.
        /// </summary>
        private void GetRowsAfterPageBreak(string columnName, DataRow dataRow, DataTable dataTable, double availableheight, List<DataRow> breakedRows, string columnOfReport)
        {
            double requiredHeight = 0;
            string text = dataRow[columnName].ToString();
            int breakIndex = GetIndexOfLastCharUptoWhichTextCanBeAddedInPage(text, this.runningHeightForRows, columnOfReport);

            if (breakIndex > 0)
            {
                // The space at breakIndex is dropped between fragments.
                dataRow[columnName] = text.Substring(0, breakIndex);
                breakedRows.Add(dataRow);
                // The next fragment starts a new page, so the full row area is available again.
                this.runningHeightForRows = availableheight;
                DataRow newRow = dataTable.NewRow();
                newRow[columnName] = text.Substring(breakIndex + 1);
                this.GetRowsAfterPageBreak(columnName, newRow, dataTable, availableheight, breakedRows, columnOfReport);
            }
            else
            {
                // Text that fits, or has no space to break at, is kept whole and its height is
                // charged to the page.
                requiredHeight = CalculateTextHeight(Convert.ToString(dataRow[columnName]), columnOfReport);
                runningHeightForRows -= requiredHeight;
                // A row that overruns is treated as starting the next page: the page is reset to
                // full and charged again.
                if (runningHeightForRows < 0)
                {
                    runningHeightForRows = availableheight;
                    runningHeightForRows -= requiredHeight;
                }

                breakedRows.Add(dataRow);
            }
        }

        /// <summary>
        /// Returns -1 when the whole text fits in availableHeight; otherwise it returns the index
        /// of a space from GetIndexOfParaThatCanBeAddedToPage, and callers cut the text around that
        /// space.
        /// </summary>
        private int GetIndexOfLastCharUptoWhichTextCanBeAddedInPage(string customText, double availableHeight, string columnOfReport)
        {
            int index = -1;
            if (CalculateTextHeight(customText, columnOfReport) > availableHeight)
            {
                index = GetIndexOfParaThatCanBeAddedToPage(customText, availableHeight, columnOfReport);
            }

            return index;
        }

        /// <summary>
        /// Walks back through the spaces: takes the last one, measures the text before it, and if
        /// that is still too tall recurses on that shorter text until a prefix fits. The returned
        /// index stays valid in the original text because each step works on a prefix. With no
        /// space left it returns -1, or 0 for a leading space, and callers then leave the text
        /// unsplit.
        /// </summary>
        private int GetIndexOfParaThatCanBeAddedToPage(string customText, double availableHeight, string columnOfReport)
        {
            int index = customText.LastIndexOf(" ");
            if (index > 0)
            {
                string text = customText.Substring(0, index);
                if (CalculateTextHeight(text, columnOfReport) > availableHeight)
                {
                    index = GetIndexOfParaThatCanBeAddedToPage(text, availableHeight, columnOfReport);
                }
            }

            return index;
        }

        /// <summary>
        /// Measures text as a 12-point regular data cell in DataCellStyle, laid out at the column
        /// width less the 7-unit offset, then adds the offset back. columnOfReport is an accessor
        /// Name and must already have a width from FillColumnDictionary.
        /// </summary>
        private double CalculateTextHeight(string text, string columnOfReport)
        {
            var textCell = new TableCell(ReportDocument.CreateDataBlock(text, new Thickness(), TextAlignment.Left, 12, ReportConstants.ReportRegularFont));
            textCell.Style = ReportUtility.GetResource<Style>("DataCellStyle");
            return ReportDocument.CalculateCellHeight(textCell, (this.ColumnsNameWidthDictionary[columnOfReport] - notesCellMarginOffset)) + notesCellMarginOffset;
        }

        /// <summary>
        /// Height of the column header row: the tallest accessor Name, each measured in its
        /// accessor's own style at the full column width, without the offset used for data cells.
        /// </summary>
        private double GetHeaderHeight(IList<IReportColumnAccessor> accessorsList)
        {
            double maximumHeight = 0;
            double currentHeight = 0;

            foreach (IReportColumnAccessor accessor in accessorsList)
            {
                TableCell textCell = new TableCell();
                textCell.Style = ReportUtility.GetResource<Style>(accessor.Style);
                textCell.Blocks.Add(this.ReportDocument.CreateDataBlock(accessor.Name, new Thickness(), TextAlignment.Left, 12, ReportConstants.ReportRegularFont));
                currentHeight = ReportDocument.CalculateCellHeight(textCell, this.ColumnsNameWidthDictionary[accessor.Name]);

                if (currentHeight > maximumHeight)
                {
                    maximumHeight = currentHeight;
                }
            }

            return maximumHeight;
        }
    }
#pragma warning restore 1591
}
