/*
 * Builds the BACnet identifier report in two forms that share one data source. CreateDocument
 * measures the usable page height once and appends four parts to ReportDocument in order: network
 * settings, the device ID table, per-area dynamic objects and the fixed-object appendix. Export
 * writes the same sections as quoted CSV text. Printed tables go through AddDataTableToReport or
 * DrawDynamicObjectAreaGroup, which read the reportDataTable and reportColumnAccessors fields that
 * each section sets just before the call. SetPageProperties must run before CreateDocument,
 * because the header text and footer height it sets feed the page-height calculation.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Media;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Point = System.Windows.Point;
using static Belridor.Gulliver.Infrastructure.I18N.I18NStringKeys;
using BelridorI18NReader = Belridor.Gulliver.Infrastructure.I18N.BelridorI18NReader;
using ReportUtilities = Belridor.Gulliver.DomainObjects.Reports.ReportUtilities;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// This class defines functionality for the Report document for BACNet ID feature, it creates the flow document which is used by 
    /// paginator to display result.It displays all the settings which are in NetworkSettingDialog and all devices present in gulliver
    /// along with their BACNETID, MSTP NetworkNumber, IPNetworkNumber
    /// </summary>
    public class BACnetReportDocument : FlowReportDocumentBase
    {
        /// <summary>
        /// Rows of the table currently being printed. Each section method overwrites it just before
        /// calling AddDataTableToReport, which is its only reader.
        /// </summary>
        private DataTable reportDataTable;

        /// <summary>
        /// Columns of the table currently being printed. DrawDynamicObjectAreaGroup also replaces
        /// it, once per area, because each area's first column is built from that area's path.
        /// </summary>
        private IList<IReportColumnAccessor> reportColumnAccessors;

        /// <summary>
        /// Creating an object of <see cref="BACnetReportDocument"/>
        /// </summary>
        /// <param name="printCoverPage"></param>
        /// <param name="isPartOfReportPackage"></param>
        /// <param name="reportTemplates"></param>
        public BACnetReportDocument(bool printCoverPage, bool isPartOfReportPackage, params ReportTemplateModelView[] reportTemplates)
            : base(printCoverPage, isPartOfReportPackage, reportTemplates)
        {
            // The cover page title is the same localized report name used for the page header. It
            // is looked up in the report culture, but laid out with the current UI culture and
            // flow direction.
            CoverPageHeaderText = new FormattedText(BelridorI18NReader.GetReader().GetInstance().GetString(BACNetReport,
                ReportUtilities.ReportCultureInfo), CultureInfo.CurrentCulture, CurrentCultureFlowDirection, 
                coverPageHeaderHeadingTypeface, coverPageHeaderFontSize, Brushes.Black, 1d);
        }

        /// <summary>
        /// Gets formats in which report can be generated 
        /// </summary>
        public override ExportTo ExportFormats => base.ExportFormats | ExportTo.Csv;

        /// <summary>
        /// This function generates the header visual which appears at top of each page, it displays "BACNet ID" Heading at 
        /// left top corner of a page, with line after heading and above footer
        /// </summary>
        /// <returns></returns>
        public override DrawingVisual GetHeaderVisual()
        {
            //Get the header visual from the DrawingVisual created out of this
            var visual = new DrawingVisual();
            // Drawing commands are stored in the visual only when the context is closed, so the
            // visual is returned only after the using block ends.
            using (var drawingContext = visual.RenderOpen())
            {
                // set the Pen thickness
                var pen = GetHeaderLinePen();

                //First draw line
                drawingContext.DrawLine(pen, new Point(pen.Thickness / 2, pen.Thickness / 2), new Point(pen.Thickness / 2, pen.Thickness / 2));

                // Note - There is some space between header text and pen

                // set the starting position for header
                var textStartPoint = new Point(headerTextPadding, headerTextPadding);
                // The header text is inset by headerTextPadding on both axes from the page's
                // top-left content corner.
                drawingContext.DrawText(HeaderText, textStartPoint);

                // The rule sits under the text. With a pen thickness of 2, text height 20 and
                // padding 5, it lies at y = 1 + 20 + 10 - 7 = 24.
                var secondLinePoint1 = new Point(pen.Thickness / 2, pen.Thickness / 2 + HeaderText.Height + 2 
                    * headerTextPadding - 7);
                // The rule spans the content width, offset by half the pen. On an 816-wide page
                // with 48 margins each side and a pen of 2, it ends at x = 1 + 816 - 48 - 48 =
                // 721.
                var secondLinePoint2 = new Point(pen.Thickness / 2 + PageSize.Width - RightMargin - LeftMargin, 
                    pen.Thickness / 2 + HeaderText.Height + 2 * headerTextPadding - 7);
                drawingContext.DrawLine(pen, secondLinePoint1, secondLinePoint2);
            }

            return visual;
        }

        /// <summary>
        /// This function performs export of the file in CSV format
        /// </summary>
        /// <param name="defaultFileName">Filename to be used for the exported file, if left blank, it shall use the default file name</param>
        public override void Export(string defaultFileName)
        {
            // Asks the user for a target path through the file service, limited to the CSV filter
            // and extension.
            var filePath = UtilityFunctions.GetFileNameFromFileService(csvFilterString, defaultFileName, true, csvFileExtension);
            // A null or empty path means no file was chosen, so nothing is written or opened.
            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }

            // The file is fully written and closed before it is opened, because
            // ExportReportToCSVFormat disposes its writer in a finally block.
            ExportReportToCSVFormat(filePath);
            UtilityFunctions.OpenFile(filePath);
        }

        /// <summary>
        /// Called by print manager class, sets property of the report according to the printing options selected
        /// </summary>
        public override void SetPageProperties()
        {
            // The base settings come first; the header text below replaces whatever the base set,
            // so the order matters.
            base.SetPageProperties();
            // GetHeaderVisual draws this HeaderText, and CreateDocument measures that visual, so
            // CreateDocument needs this call to have run first.
            HeaderText = new FormattedText(languageManagerUI.GetString(BACNetReport, ReportUtilities.ReportCultureInfo),
                            CultureInfo.CurrentCulture, CurrentCultureFlowDirection, headerHeadingTypeface, headerFontSize, Brushes.Black, 1d);

            // Reserves three rows of footer text plus 10 units each. For example, a footer font
            // size of 8 gives (8 + 10) × 3 = 54.
            footerHeight = (footerFontSize + 10) * 3;
        }

        /// <summary>
        /// called by print manager, it basically encapsulate the functionality for creating 
        /// a UI friendly(in the form of FlowDocument as a part of ReportDocument property) 
        /// view of the report document
        /// </summary>
        public override object CreateDocument()
        {
            // Tables are laid out across the page width minus the side margins.
            ReportDocument.ContentWidth = PageSize.Width - LeftMargin - RightMargin;

            // Calculate the height from top to bottom according to page size
            var headerheight = System.Windows.Media.VisualTreeHelper.GetContentBounds(GetHeaderVisual()).Height;
            // Height left for body content on each page. For example, 1056 − 54 footer − 30 header
            // − 48 − 48 gives 876. Every section receives this value for its page-fit decisions.
            var availableheight = PageSize.Height - footerHeight - headerheight - TopMargin - BottomMargin;

            // The data set must contain the three named tables used below; a missing name yields
            // null and the section call then fails on Rows.
            var bacNetIdReportDataSet = BACNetIdManager.GetManager().GetReportData();

            // Sections are appended to ReportDocument in call order, so this order is the page
            // order of the report.
            CreateNetworkSettingSection(bacNetIdReportDataSet.Tables["NetworkSettingTable"], availableheight);

            CreateBACNetIDSection(bacNetIdReportDataSet.Tables["BacNetIdReport"], availableheight);

            CreateDynamicObjectSection(bacNetIdReportDataSet.Tables["DynamicObjectReport"], availableheight);

            CreateAppendixSection(availableheight);

            return ReportDocument;
        }

        /// <summary>
        /// This function writes the report data to a CSV file at the given file path
        /// </summary>
        /// <param name="filePath">file path where the CSV file is to be generated</param>
        private void ExportReportToCSVFormat(string filePath)
        {
            // Declared outside the try so the finally block can dispose it even if the constructor
            // or a later write throws.
            StreamWriter streamWriter = null;
            try
            {
                // Overwrites any existing file (append is false) and writes UTF-8 with a byte
                // order mark.
                streamWriter = new StreamWriter(filePath, false, new System.Text.UTF8Encoding(true));

                // The first line of the file is the localized report title.
                streamWriter.Write(languageManagerUI.GetString(BACNetReport, ReportUtilities.ReportCultureInfo));
                streamWriter.Write(streamWriter.NewLine);

                // The data is fetched again here, independently of CreateDocument, so the CSV
                // reflects the project state at export time.
                var bacNetIdReportDataSet = BACNetIdManager.GetManager().GetReportData();

                // Each writer starts with its own newline, and a newline follows each call here.
                // The last row is therefore ended and one blank line separates consecutive
                // sections.
                WriteNetworkSettingReportDataToCSV(bacNetIdReportDataSet.Tables["NetworkSettingTable"], ref streamWriter);
                streamWriter.Write(streamWriter.NewLine);

                WriteBACNetReportDataToCSV(bacNetIdReportDataSet.Tables["BacNetIdReport"], ref streamWriter);
                streamWriter.Write(streamWriter.NewLine);

                WriteDynamicObjectReportDataToCSV(bacNetIdReportDataSet.Tables["DynamicObjectReport"], ref streamWriter);
                streamWriter.Write(streamWriter.NewLine);

                WriteAppendixToCSVFile(ref streamWriter);
            }
            finally
            {
                // The null check covers a constructor failure, when no writer was created.
                streamWriter?.Close();
                streamWriter?.Dispose();
            }
        }

        /// <summary>
        /// Writes the network settings block: a blank line, the quoted section title, the column
        /// names and one line per processor. Nothing is written when the table is empty, matching
        /// the printed report.
        /// </summary>
        private void WriteNetworkSettingReportDataToCSV(DataTable networkSettingDataTable, ref StreamWriter streamWriter) 
        {
            if (networkSettingDataTable.Rows.Count > 0)
            {
                streamWriter.Write(streamWriter.NewLine);
                streamWriter.Write("\"" + languageManagerUI.GetString(BACNetIDSettingsHeader, ReportUtilities.ReportCultureInfo) + "\"");

                streamWriter.Write(streamWriter.NewLine);
                // Column names come from the same accessors the printed table uses, so headings
                // match the print.
                streamWriter.Write(
                    "\"" + string.Join("\",\"", CreateNetworkSettingColumnAccessors().Select(column => column.Name))
                    + "\"");

                foreach (DataRow row in networkSettingDataTable.Rows)
                {
                    streamWriter.Write(streamWriter.NewLine);
                    // Fields must stay in the same order as CreateNetworkSettingColumnAccessors,
                    // or values fall under the wrong heading. A null cell is DBNull, whose
                    // ToString gives an empty field.
                    streamWriter.Write("\"" + row["ProcessorName"]?.ToString()?.Replace("\"", "\"\"") + "\",\""
                        + row["NetworkNumber"]?.ToString() + "\",\"" + row["Port"]?.ToString() + "\",\""
                        + row["BBMDIPAddress"]?.ToString() + "\",\"" + row["BBMDTimeToLive"]?.ToString() + "\"");
                }
            }
        }

        /// <summary>
        /// Writes the dynamic objects as nested blocks. Each new area adds a blank line, its path
        /// and a column heading line; each new category within an area adds a category line; then
        /// each object adds its name and ID. For example, rows A/Zone Levels, A/Zone Levels,
        /// A/Shade Groups, B/Zone Levels give one area line for A with two categories, then one for
        /// B.
        /// </summary>
        [SuppressMessage("Globalization", "CA1314:Use ordinal StringComparer methods", Justification = "manged code")]
        private void WriteDynamicObjectReportDataToCSV(DataTable dynamicObjectsDataTable, ref StreamWriter streamWriter)
        {
            if (dynamicObjectsDataTable.Rows.Count == 0)
            {
                return;
            }

            streamWriter.Write(streamWriter.NewLine);

            streamWriter.Write("\"" + languageManagerUI.GetString(ZoneLevelsSectionHeader, ReportUtilities.ReportCultureInfo) + "\"");

            streamWriter.Write(streamWriter.NewLine);

            // Grouping compares each row only with the previous row, so rows of one area, and
            // categories within it, must be adjacent in the table.
            uint? lastAreaId = null;
            string lastCategoryName = null;
            foreach (DataRow row in dynamicObjectsDataTable.Rows)
            {
                // The unbox needs AreaId stored as uint and CategoryName as string; DBNull or
                // another type throws InvalidCastException.
                var areaId = (uint)row["AreaId"];
                var categoryName = (string)row["CategoryName"];
                if (areaId != lastAreaId)
                {
                    lastAreaId = areaId;
                    // Clearing the category forces a category line at the start of every area,
                    // even when the category name repeats the previous area's.
                    lastCategoryName = null;
                    streamWriter.Write(streamWriter.NewLine);
                    streamWriter.Write("\"" + row["AreaPath"]?.ToString()?.Replace("\"", "\"\"") + "\"");
                    streamWriter.Write(streamWriter.NewLine);
                    var objectNameHeader = languageManagerUI.GetString(BACNetIdZoneNameColumnHeader, ReportUtilities.ReportCultureInfo);
                    // The first column heading is built from the localized zone-name text here,
                    // whereas the printed section builds it from the area path.
                    streamWriter.Write(
                        "\"" + string.Join("\",\"", CreateDynamicObjectColumnAccessors(objectNameHeader).Select(column => column.Name))
                        + "\"");
                }

                if (categoryName != lastCategoryName)
                {
                    lastCategoryName = categoryName;
                    streamWriter.Write(streamWriter.NewLine);
                    streamWriter.Write("\"" + GetDynamicObjectCategoryDisplayText(categoryName) + "\"");
                }

                streamWriter.Write(streamWriter.NewLine);

                // Only the object name and ID are written; the area and category are implied by
                // the lines above.
                streamWriter.Write("\"" + row["ObjectName"]?.ToString()?.Replace("\"", "\"\"") + "\",\"" + row["BACNetID"]?.ToString() + "\"");
            }
        }

        /// <summary>
        /// Writes the device ID block with a title and heading line even when the table has no
        /// rows, matching the printed section, which is also always added.
        /// </summary>
        private void WriteBACNetReportDataToCSV(DataTable bacNetIdDataTable, ref StreamWriter streamWriter)
        {
            streamWriter.Write(streamWriter.NewLine);

            streamWriter.Write("\"" + languageManagerUI.GetString(BACNetReportHeader, ReportUtilities.ReportCultureInfo) + "\"");

            streamWriter.Write(streamWriter.NewLine);

            streamWriter.Write(
                "\"" + string.Join("\",\"", CreateBACNetIdColumnAccessors().Select(column => column.Name))
                + "\"");

            foreach (DataRow row in bacNetIdDataTable.Rows)
            {
                streamWriter.Write(streamWriter.NewLine);

                // Field order must match CreateBACNetIdColumnAccessors: device name, full path,
                // network number, ID.
                streamWriter.Write("\"" + row["DomainControlBaseObjectName"]?.ToString()?.Replace("\"", "\"\"") + "\",\""
                    + row["DomainControlBaseObjectFullPath"]?.ToString()?.Replace("\"", "\"\"") + "\",\"" + row["NetworkNumber"]?.ToString()?.Replace("\"", "\"\"") + "\",\""
                    + row["BACNetID"]?.ToString()?.Replace("\"", "\"\"") + "\"");
            }
        }

        /// <summary>
        /// Writes the fixed-object appendix. The system table heading is always written, and the
        /// global-variables row is added only for product types where IsQuantumResiOrRadioRa3 is
        /// false. This follows the same product condition as CreateAppendixSection.
        /// </summary>
        private static void WriteAppendixToCSVFile(ref StreamWriter streamWriter)
        {
            streamWriter.Write(streamWriter.NewLine);
            streamWriter.Write("\"" + languageManager.GetString(SystemFixedObjectInstancesHeader, ReportUtilities.ReportCultureInfo) + "\"");
            streamWriter.Write(streamWriter.NewLine);
            streamWriter.Write(
                "\"" + string.Join("\",\"", CreateSystemFixedObjectsColumnAccessors().Select(column => column.Name))
                + "\"");
            if (!GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
            {
                streamWriter.Write(streamWriter.NewLine);
                // The ID is the fixed value 2, the same value DrawSystemFixedObjectsAppedix puts
                // in the printed table.
                streamWriter.Write("\"" + languageManager.GetString(GlobalVariablesName, ReportUtilities.ReportCultureInfo) + "\",\"2\"");
            }
            streamWriter.Write(streamWriter.NewLine);
            // Two newlines end the last system row and leave a blank line before the area table.
            streamWriter.Write(streamWriter.NewLine);
            // The area heading line is written even when no area property flag is set; rows follow
            // only for flags that are set.
            streamWriter.Write(
                "\"" + string.Join("\",\"", CreateAreaFixedObjectsColumnAccessors().Select(column => column.Name))
                + "\"");

            var bacnetAreaProperties = Project.Fetch().BACNetAreaProperties;
            // Walks every defined area property type and keeps those whose flag is set in the
            // project's BACNetAreaProperties.
            foreach (var areaPropertyType in BACnetAreaPropertyTypeExtensionMethods.GetAllValuesOfBACnetAreaPropertyTypeEnum())
            {
                if (!bacnetAreaProperties.HasFlag(areaPropertyType))
                {
                    continue;
                }

                // The display name comes from the enum value's I18N attribute in the report
                // culture, and the ID comes from its BACnet ID attribute.
                var propertyName = areaPropertyType.GetValueString(typeof(I18NInformationAttribute), ReportUtilities.ReportCultureInfo);
                var id = areaPropertyType.GetValueOfBACNetIDfAttribute();
                streamWriter.Write(streamWriter.NewLine);
                streamWriter.Write("\"" + propertyName + "\",\"" + id.ToString() + "\"");
            }
        }

        /// <summary>
        /// This function is used to create section for network setting which will contain the table of settings done in NetworkSettingDialog
        /// and a custom notes section to display notes
        /// </summary>
        /// <param name="networkSettingDataTable"></param>
        /// <param name="availableheight"></param>
        private void CreateNetworkSettingSection(DataTable networkSettingDataTable, double availableheight)
        {
            // The section, including its note and spacer line, is skipped entirely when there are
            // no network settings rows.
            if (networkSettingDataTable.Rows.Count > 0)
            {
                var header = languageManagerUI.GetString(BACNetIDSettingsHeader, ReportUtilities.ReportCultureInfo);
                // This field must be set before AddDataTableToReport, which reads it.
                reportDataTable = networkSettingDataTable;
                reportColumnAccessors = CreateNetworkSettingColumnAccessors();
                AddDataTableToReport(availableheight, header);

                // The note follows the table directly in the flow document, so it prints after the
                // last settings row.
                var notes = languageManagerUI.GetString(BacNetNetworkNote, ReportUtilities.ReportCultureInfo);
                ReportDocument.AddCustomNotes(notes, true, false);
                ReportDocument.AddEmptyLineIfAvailable(availableheight);
            }
        }

        private void CreateBACNetIDSection(DataTable bacNetIdDataTable, double availableheight)
        {
            // Processors are read from the project tree only to decide whether the note below is
            // shown; the table itself always comes from bacNetIdDataTable.
            var devices = Project.Fetch().GetRootArea().GetAllProcessors();
            var header = languageManagerUI.GetString(BACNetReportHeader, ReportUtilities.ReportCultureInfo);
            reportDataTable = bacNetIdDataTable;
            reportColumnAccessors = CreateBACNetIdColumnAccessors();
            // The table and its header are added even with zero rows, so the section heading
            // always appears.
            AddDataTableToReport(availableheight, header);

            if (devices != null && devices.Count > 0)
            {
                var notes = languageManagerUI.GetString(BACNetReportNote, ReportUtilities.ReportCultureInfo);
                ReportDocument.AddCustomNotes(notes, true, false);
            }
        }

        /// <summary>
        /// Prints the dynamic objects on a new page, one grouped table per area. Each area's rows
        /// are collected with synthetic category header rows placed before each category's first
        /// object. For example, rows A/ZL, A/ZL, A/SG, B/ZL give group A = [ZL header, r1, r2, SG
        /// header, r3] and group B = [ZL header, r4].
        /// </summary>
        private void CreateDynamicObjectSection(DataTable dynamicObjectsDataTable, double availableheight)
        {
            if (dynamicObjectsDataTable.Rows.Count <= 0)
            {
                return;
            }

            ReportDocument.InsertPageBreak();
            var sectionHeader = languageManagerUI.GetString(ZoneLevelsSectionHeader, ReportUtilities.ReportCultureInfo);

            // Grouping only compares each row with the previous one, so the rows of one area must
            // be adjacent; an area that reappears later forms a second group.
            uint? lastAreaId = null;
            string lastAreaPath = null;
            string lastCategoryName = null;
            var currentAreaRows = new List<DataRow>();
            foreach (DataRow row in dynamicObjectsDataTable.Rows)
            {
                var areaId = (uint)row["AreaId"];
                var categoryName = (string)row["CategoryName"];
                // A group is flushed only when the area changes and rows are pending, which keeps
                // the first row from flushing an empty group.
                if (areaId != lastAreaId && currentAreaRows.Count > 0)
                {
                    DrawDynamicObjectAreaGroup(lastAreaPath, currentAreaRows, availableheight, sectionHeader);
                    // The section title is passed only to the first area group, so it prints once
                    // at the top of the section.
                    sectionHeader = string.Empty;
                    currentAreaRows = new List<DataRow>();
                    // Resetting the category makes the next area begin with its own category
                    // header row.
                    lastCategoryName = null;
                }

                // This check runs after a possible flush, so a new area always gets a header row
                // for its first category.
                if (categoryName != lastCategoryName)
                {
                    currentAreaRows.Add(CreateCategoryHeaderRow(dynamicObjectsDataTable, categoryName));
                    lastCategoryName = categoryName;
                }

                // lastAreaPath is updated on every row, so the flush above labels the finished
                // group with the previous area's path before this line overwrites it.
                lastAreaId = areaId;
                lastAreaPath = (string)row["AreaPath"];
                currentAreaRows.Add(row);
            }

            // The final area is never flushed inside the loop, so it is drawn here. The early
            // return above guarantees at least one pending row.
            DrawDynamicObjectAreaGroup(lastAreaPath, currentAreaRows, availableheight, sectionHeader);
        }

        /// <summary>
        /// Builds a marker row with the table's schema, carrying only the category name and
        /// IsCategoryHeader set to true. NewRow does not add the row to the table, so it exists
        /// only in the group list. The table must have an IsCategoryHeader column, or the
        /// assignment throws.
        /// </summary>
        private static DataRow CreateCategoryHeaderRow(DataTable dynamicObjectsDataTable, string categoryName)
        {
            var row = dynamicObjectsDataTable.NewRow();
            row["CategoryName"] = categoryName;
            row["IsCategoryHeader"] = true;
            return row;
        }

        internal static string GetDynamicObjectCategoryDisplayText(string categoryName)
        {
            // Maps the three known category keys to localized headings. Any other value, including
            // null, is returned unchanged.
            var categoryDisplayText = categoryName switch
            {
                "Zone Levels" => languageManagerUI.GetString(DynamicObjectZoneLevelsCategoryHeader, ReportUtilities.ReportCultureInfo),
                "CCT Zone Levels" => languageManagerUI.GetString(DynamicObjectCctZoneLevelsCategoryHeader, ReportUtilities.ReportCultureInfo),
                "Shade Groups" => languageManagerUI.GetString(DynamicObjectShadeGroupsCategoryHeader, ReportUtilities.ReportCultureInfo),
                _ => categoryName,
            };

            return categoryDisplayText;
        }

        /// <summary>
        /// Each area is drawn as its own table. Its column accessors are rebuilt with the area
        /// path, and the width dictionary is refreshed before the rows are added.
        /// </summary>
        private void DrawDynamicObjectAreaGroup(string areaPath, List<DataRow> areaRows, double availableheight, string sectionHeader)
        {
            reportColumnAccessors = CreateDynamicObjectColumnAccessors(areaPath);
            FillColumnDictionary(reportColumnAccessors);
            ReportDocument.ColumnDictionary = ColumnsNameWidthDictionary;
            ReportDocument.AddRowsInGroup(areaRows, reportColumnAccessors, sectionHeader, availableheight);
        }

        /// <summary>
        /// This function is used to create the appendix section which display section header and tables for System fixed object
        /// </summary>
        /// <param name="availableheight"></param>
        private void CreateAppendixSection(double availableheight)
        {
            var header = languageManager.GetString(SystemFixedObjectInstancesHeader, ReportUtilities.ReportCultureInfo);
            // Holds the negation of IsQuantumResiOrRadioRa3, so the blocks guarded by it run for
            // the other product types.
            var isQuantumOrRadioRa3 = !GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3();

            // For those product types, the appendix starts on a new page with the system table
            // under the appendix header. The header is then cleared so the area table that may
            // follow carries no second title.
            if (isQuantumOrRadioRa3)
            {
                ReportDocument.InsertPageBreak();

                DrawSystemFixedObjectsAppedix(availableheight, header);
                header = string.Empty;
            }

            // A zero value means no area property flag is set, so the area table is omitted
            // entirely.
            if ((int)Project.Fetch().BACNetAreaProperties != 0)
            {
                // When the system table was skipped, the area table opens the appendix itself, so
                // the page break and the header move to it.
                if (!isQuantumOrRadioRa3)
                {
                    ReportDocument.InsertPageBreak();
                }

                DrawAreaFixedObjectsAppendix(availableheight, header);
            }

            // The fixed processor objects note is added only in the same product case as the
            // system table.
            if (isQuantumOrRadioRa3)
            {
                var notes = languageManagerUI.GetString(FixedProcessorBACnetObjectsNote, ReportUtilities.ReportCultureInfo);
                ReportDocument.AddCustomNotes(notes, true, false);
            }          
        }

        private void DrawSystemFixedObjectsAppedix(double availableheight, string header)
        {
            reportDataTable = InitializeReturnDataTable("Name", "ID");
            reportColumnAccessors = CreateSystemFixedObjectsColumnAccessors();
            // Single row with a fixed ID of 2; Rows.Add converts the int into the string column.
            reportDataTable.Rows.Add(languageManager.GetString(GlobalVariablesLabel, ReportUtilities.ReportCultureInfo), 2);

            AddDataTableToReport(availableheight, header);
        }

        private void DrawAreaFixedObjectsAppendix(double availableheight, string header)
        {
            var project = Project.Fetch();
            // Rows are added in the enum's value order, filtered to the flags set on the project,
            // matching the CSV writer.
            var allAreaProperyValues = BACnetAreaPropertyTypeExtensionMethods.GetAllValuesOfBACnetAreaPropertyTypeEnum();

            reportDataTable = InitializeReturnDataTable("Name", "ID");
            reportColumnAccessors = CreateAreaFixedObjectsColumnAccessors();
            foreach (var areaPropertyType in allAreaProperyValues)
            {
                if (!project.BACNetAreaProperties.HasFlag(areaPropertyType))
                {
                    continue;
                }

                var propertyName = areaPropertyType.GetValueString(typeof(I18NInformationAttribute), ReportUtilities.ReportCultureInfo);
                var id = areaPropertyType.GetValueOfBACNetIDfAttribute();
                // Both cells are stored as strings, because InitializeReturnDataTable creates only
                // string columns.
                reportDataTable.Rows.Add(propertyName, id);
            }

            AddDataTableToReport(availableheight, header);
        }

        /// <summary>
        /// Prints the table held in the shared fields. Callers must set reportDataTable and
        /// reportColumnAccessors first. The column width dictionary is rebuilt from the accessors,
        /// so a table never inherits the previous table's columns.
        /// </summary>
        private void AddDataTableToReport(double availableheight, string header)
        {
            FillColumnDictionary(reportColumnAccessors);
            ReportDocument.ColumnDictionary = ColumnsNameWidthDictionary;
            // Select() with no filter returns every row of the table.
            ReportDocument.AddRowsInGroup(reportDataTable.Select().ToList(), reportColumnAccessors, header, availableheight);
        }

        private static DataTable InitializeReturnDataTable(params string[] columnNames)
        {
            // The invariant locale keeps the table's string comparisons and formatting independent
            // of the user's culture.
            var dt = new DataTable
            {
                Locale = CultureInfo.InvariantCulture
            };
            foreach (var item in columnNames)
            {
                // Every column is typed string, so numeric IDs added later are converted to text
                // on insert.
                dt.Columns.Add(item, typeof(string));
            }

            return dt;
        }

        /// <summary>
        /// This function creates a list of column accessor for network setting table in report, it is used by createbacnetSetting table to 
        /// created table and this function is called to get column name of networkSetting report while generating an CSV file
        /// </summary>
        /// <returns>list of column accessor for Network setting table</returns>
        private static IList<IReportColumnAccessor> CreateNetworkSettingColumnAccessors()
        {
            // The order here sets both the printed column order and the CSV heading order, and the
            // CSV row writer relies on it.
            var reportColumnAccessors = new List<IReportColumnAccessor>();
            reportColumnAccessors.Add(new ProcessorNameAccessor());
            reportColumnAccessors.Add(new NetworkNumberAccessor());
            reportColumnAccessors.Add(new PortAccessor());
            reportColumnAccessors.Add(new BBMDIPAddressAccessor());
            reportColumnAccessors.Add(new BBMDTimeToLiveAccessor());

            return reportColumnAccessors;
        }

        /// <summary>
        /// This function creates a list of column accessor for Bacnet Id table in report, it is used by createBacnetIDTale to 
        /// created table and this function is called to get column name of BACnetId Report while generating an CSV file
        /// </summary>
        /// <returns>list of column accessor for BACNet Id table</returns>
        private static IList<IReportColumnAccessor> CreateBACNetIdColumnAccessors()
        {
            // This order must match the field order written by WriteBACNetReportDataToCSV.
            // NetworkNumberAccessor is shared with the network settings table, so both tables need
            // a NetworkNumber column.
            var reportColumnAccessors = new List<IReportColumnAccessor>();
            reportColumnAccessors.Add(new DeviceNameAccessor());
            reportColumnAccessors.Add(new DevicePathAccessor());
            reportColumnAccessors.Add(new NetworkNumberAccessor());
            reportColumnAccessors.Add(new BACNetIdAccessor());

            return reportColumnAccessors;
        }

        private static IList<IReportColumnAccessor> CreateDynamicObjectColumnAccessors(string groupHeaderName)
        {
            // The first column is built from the caller's heading text: the area path when
            // printing, the zone-name heading when exporting.
            var reportColumnAccessors = new List<IReportColumnAccessor>();
            reportColumnAccessors.Add(new DynamicObjectGroupHeaderAccessor(groupHeaderName));
            reportColumnAccessors.Add(new DynamicObjectInstanceIdAccessor());

            return reportColumnAccessors;
        }

        private static IList<IReportColumnAccessor> CreateSystemFixedObjectsColumnAccessors()
        {
            var reportColumnAccessors = new List<IReportColumnAccessor>();
            // Both appendix tables share InstanceIdAccessor for the ID column and differ only in
            // the name column.
            reportColumnAccessors.Add(new SystemFixedObjectInstanceAccessor());
            reportColumnAccessors.Add(new InstanceIdAccessor());

            return reportColumnAccessors;
        }

        private static IList<IReportColumnAccessor> CreateAreaFixedObjectsColumnAccessors()
        {
            var reportColumnAccessors = new List<IReportColumnAccessor>();
            reportColumnAccessors.Add(new AreaFixedObjectInstanceAccessor());
            reportColumnAccessors.Add(new InstanceIdAccessor());

            return reportColumnAccessors;
        }
    }
}
