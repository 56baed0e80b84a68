/*
 * Lays out a paginated flow report from two data tables: one with a row per room template, drawn
 * as stacked labelled sections, and one with a row per template holding area-scene groups, drawn
 * as grids. CreateDocument measures the usable height, creates a column container and walks the
 * rows. Each section method refills the shared scratch dataTable, and DrawReportMap then compares
 * it with availableheight minus ReportDocument.RunningHeight to place it whole, split it or break
 * first. Every break goes through InsertBreak, which tries a column break before a page break, and
 * the caller then repeats the template header through ShowTemplateHeader. SetPageProperties must
 * run before CreateDocument, because the header visual, page size and pageType come from it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.Tracing;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.DomainObjects.Reports.RuntimeReports;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Quote.Common;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Layout state is shared across all drawing methods, so calls must follow the order
    /// CreateDocument uses: measure the page, create the column container, then draw templates one
    /// after another.
    /// </summary>
    public class SequenceOfOperationsReportDocument : FlowReportDocumentBase
    {
        #region Private Property
        /// <summary>
        /// Used by GetAreaDisplayName to join a parent name and an area name with a backslash, for
        /// example "Level 1\Kitchen".
        /// </summary>
        readonly String stringFormat = "{0}\\{1}";
        /// <summary>
        /// Set once in CreateDocument; every fit test compares it with ReportDocument.RunningHeight
        /// to get the space left in the current page or column.
        /// </summary>
        private double availableheight;
        /// <summary>
        /// Page width minus the left and right margins; handed to ReportDocument.ContentWidth and
        /// to every new ReportColumnContainer.
        /// </summary>
        private double availablewidth;
        /// <summary>
        /// Scratch table of Value/Header rows. A new one is made per template, it is cleared before
        /// each section, and DrawReportMap reads it.
        /// </summary>
        private DataTable dataTable;
        /// <summary>
        /// Rebuilt by CreateColumnAccessors on every draw; when a header accessor is present it is
        /// always at index 0.
        /// </summary>
        private List<IReportColumnAccessor> accesorsList;
        /// <summary>
        /// Captured at the start of CreateDocument and polled inside the long loops so a cancelled
        /// report stops mid-layout.
        /// </summary>
        private CancellationToken cancellationToken;
        /// <summary>
        /// Read from the page-size preference; LargeSheetsPortrait turns off column and section
        /// breaks, so every break becomes a page break.
        /// </summary>
        private FloorPlanReportPageType pageType;
        /// <summary>
        /// The current container. It is replaced after each page break, and its column width drives
        /// every default text measurement.
        /// </summary>
        private ReportColumnContainer columnContainer;
        private const string sequenceOfOperationsPreferenceGroup = "SequenceOfOperationsReportPreferences";
        private const string hideBOMErrorMessagePreference = "HideBOMErrorMessageInformation";
        private const string hideAssignmentWarning = "HideAssignmentWarning";
        /// <summary>
        /// When the running height is below this value, the difference becomes top padding on
        /// containers with more than one column.
        /// </summary>
        private const double ColumnContainerMargin = 40.0; // columncontainer margin in inches
        /// <summary>
        /// Default space that must remain below a template header. It is also the header height of
        /// the Quantum and affected-area sections.
        /// </summary>
        private const double MinHeightOfAreaHeader = 88.0;
        #endregion

        #region Public Property

        /// <summary>
        /// The cover page always uses the large portrait sheet size, whatever page size the
        /// preference selects for the body.
        /// </summary>
        public override Size CoverPageSize
        {
            get
            {
                return FloorPlanReportPageTypeExtenstionMethods.GetSize(FloorPlanReportPageType.LargeSheetsPortrait);
            }
        }

        public FormattedText AreaSceneHeaderText { get; private set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Only the cover and area-scene header texts are built here, in the report culture. Page
        /// size, header text and footer height are set later by SetPageProperties.
        /// </summary>
        public SequenceOfOperationsReportDocument(bool printCoverPage, bool isPartOfReportPackage, params ReportTemplateModelView[] reportTemplates)
            : base(printCoverPage, isPartOfReportPackage, reportTemplates)
        {
            // Create the initial formatted text string.
            this.CoverPageHeaderText = new FormattedText(ReportDocumentBase.languageManager.GetString(I18NStringKey.SequenceOfOperationsHeader, ReportUtilities.ReportCultureInfo), ReportUtilities.ReportCultureInfo, this.CurrentCultureFlowDirection, coverPageHeaderHeadingTypeface, coverPageHeaderFontSize, Brushes.Black, 1);
            AreaSceneHeaderText = new FormattedText(ReportDocumentBase.languageManager.GetString(I18NStringKey.AreaScene, ReportUtilities.ReportCultureInfo), ReportUtilities.ReportCultureInfo, this.CurrentCultureFlowDirection, headerHeadingTypeface, headerFontSize, Brushes.Black, 1);
        }

        #endregion

        #region Measuring Methods

        /// <summary>
        /// Measures the wrapped height of text in a 12-point regular-font data cell with 6 units of
        /// top and bottom padding. With no width given it uses the column width minus 60, the same
        /// width CreateNewGrid gives the content column of the remote-device grid. It reads
        /// columnContainer, so it must only be called after CreateColumnContainer has run.
        /// </summary>
        private double CalculateTextHeight(string text, double? availableWidth = null)
        {
            if (availableWidth == null)
            {
                availableWidth = this.columnContainer.GetColumnWidth() - 60;
            }
            // The DataCellStyle is applied before measuring, so any padding or font the style sets
            // is part of the returned height.
            TableCell cell = new TableCell(ReportDocument.CreateDataBlock(text, new Thickness(0, 6, 0, 6), TextAlignment.Left, 12, ReportConstants.ReportRegularFont)) { Style = ReportUtility.GetResource<Style>("DataCellStyle") };
            return ReportDocument.CalculateCellHeight(cell, availableWidth.Value);
        }
        #endregion

        #region Create Report Elements

        /// <summary>
        /// Draws one template's sections in a fixed order. A fresh dataTable is made per template,
        /// and each section clears it before adding its own rows, so rows never carry over from one
        /// section to the next.
        /// </summary>
        private void CreateBlockForTemplate(DataRow datarow)
        {
            // Create DataTable
            this.dataTable = new DataTable();
            // The invariant locale keeps string handling in the scratch table independent of the
            // machine culture.
            dataTable.Locale = System.Globalization.CultureInfo.InvariantCulture;
            // Define DataTable Columns
            dataTable.Columns.Add("Value", typeof(string));
            dataTable.Columns.Add("Header", typeof(string));

            // The first header uses the default minimum, so it breaks to a new column or page when
            // fewer than MinHeightOfAreaHeader units would remain below it.
            ShowTemplateHeader(datarow, false, 0);
            
            // The affected-area list and the notes use the custom-text path, which can split long
            // text across pages. The other sections go through DrawReportMap directly.
            AddAffectedAreaList(datarow);
  
            AddLightControlsSection(datarow);

            AddShadeSection(datarow);

            AddAdditionalFunctionsSection(datarow);

            AddQuantumSections(datarow);

            AddGuestPresenceDetectionSections(datarow);

            AddNotesSection(datarow);

            AddManualTemperatureControlsSection(datarow);

            // Drawn last. It expects the DeviceControlledAreas column to hold an
            // AreaTemplateRemoteDevices instance.
            AddRemoteControlDevices(datarow);
        }

        /// <summary>
        /// Reserves room for the first group's name cell below the header, so the header is not
        /// left alone at the bottom of a column. The reservation is capped at what a fresh column
        /// can hold: with availableheight 700, StartPoint 50 and a name needing 800, it becomes 700
        /// − 50 − 24 = 626.
        /// </summary>
        private void ShowTemplateHeaderForAreaScene(DataRow datarow, string firstAreaSceneGroupName)
        {
            var firstAreaSceneGroupNameHeight = CalculateTextHeight(firstAreaSceneGroupName, AREA_SCENE_GROUP_NAME_COLUMN_WIDTH);

            if (firstAreaSceneGroupNameHeight > this.availableheight - this.columnContainer.StartPoint - AREA_SCENE_TEMPLATE_HEADER_HEIGHT)
            {
                firstAreaSceneGroupNameHeight = this.availableheight - this.columnContainer.StartPoint - AREA_SCENE_TEMPLATE_HEADER_HEIGHT;
            }

            ShowTemplateHeader(datarow, false, firstAreaSceneGroupNameHeight);
        }

        /// <summary>
        /// Reads the AreaScenes cell as a list of groups and indexes the first one, so each
        /// area-scene row is expected to hold at least one group.
        /// </summary>
        private void CreateBlockForAreaScenes(DataRow dataRow)
        {
            List<AreaSceneGroup> areaSceneGroups = dataRow["AreaScenes"] as List<AreaSceneGroup>;

            ShowTemplateHeaderForAreaScene(dataRow, areaSceneGroups[0].Name);

            foreach (AreaSceneGroup areaSceneGroup in areaSceneGroups)
            {
                // Cancellation is checked between groups, because one group can span several
                // pages.
                this.cancellationToken.ThrowIfCancellationRequested();
                CreateBlockForAreaSceneGroup(areaSceneGroup, dataRow);
            }
        }

        /// <summary>
        /// The name column is 120 wide and the zone column 100 wide. Whatever width remains is
        /// shared among the scene columns.
        /// </summary>
        private const double AREA_SCENE_GROUP_NAME_COLUMN_WIDTH = 120;
        private const double AREA_SCENE_GROUP_ZONE_COLUMN_WIDTH = 100;
        /// <summary>
        /// Height allowed for the repeated template header when capping the group name cell against
        /// a fresh column.
        /// </summary>
        private const double AREA_SCENE_TEMPLATE_HEADER_HEIGHT = 24;

        /// <summary>
        /// Draws one group as a grid. Column 0 holds the group name spanning all rows, column 1
        /// holds zone names under a "blank" label in row 0, and each further column is one scene,
        /// with its name in row 0 and its zone values below. When the rows do not fit, the pass
        /// draws as many as fit, sets insertNewRow and loops to draw the rest after a break.
        /// </summary>
        private void CreateBlockForAreaSceneGroup(AreaSceneGroup areaSceneGroup, DataRow dataRow)
        {
            bool insertNewRow = false;
            // Running count of zone rows already drawn in earlier passes; it is both the key
            // offset and the amount to take off the next pass's row count.
            int remainingAreaSceneZoneValueMapKeyCount = 0;
            do
            {
                var grid = new Grid();

                Border zoneCellBorder;
                int rowCounter;
                int currentZoneValueMapKeyIndex = 0;
                // This starting value is overwritten when the scene-column loop below starts at 2.
                int colCounter = areaSceneGroup.AreaScenes.Count + 2;
                // The rows come from the first scene's keys. Every other scene's values are read
                // by the same index, so all scenes are expected to share the first scene's zone
                // order.
                int areaSceneZoneValueMapKeyCount = areaSceneGroup.AreaScenes[0].ZoneValueMap.Keys.Count + 1; //+1 for the row header

                // A continuation pass repeats the header and drops the rows already drawn. For
                // example, 10 zones give 11 rows; if the first pass fits a header row plus 5
                // zones, the second pass draws 11 − 5 = 6 rows (header plus zones 5–9), starting
                // at key 5.
                if (insertNewRow)
                {
                    this.InsertBreak();
                    this.ShowTemplateHeader(dataRow, true, 0);
                    areaSceneZoneValueMapKeyCount -= remainingAreaSceneZoneValueMapKeyCount;
                    currentZoneValueMapKeyIndex = remainingAreaSceneZoneValueMapKeyCount;
                    insertNewRow = false;
                }

                // The localized blank label fills the top cell of the zone column, and its
                // measured height is the base height of every row in the grid.
                ICellValueProvider blankCellValueProvider = CellValueProviderFactory.CreateProvider(languageManager.GetString(I18NStringKey.Blank, ReportUtilities.ReportCultureInfo));
                var blankCellHeight = this.CalculateTextHeight((string)blankCellValueProvider.GetValue());

                // The name cell needs its wrapped text height at width 120 plus one extra row
                // height.
                var areaSceneGroupNameCellHeight = this.CalculateTextHeight(areaSceneGroup.Name, AREA_SCENE_GROUP_NAME_COLUMN_WIDTH) + blankCellHeight;

                // One row height is added back to the free space, the same allowance the +1 in
                // maxRowCount makes below.
                var availableSpace = this.availableheight - ReportDocument.RunningHeight + blankCellHeight;

                // A name taller than a whole fresh column is capped to that column. A name that
                // merely does not fit the space left causes a break, a repeated header and a new
                // measurement of the space.
                if (areaSceneGroupNameCellHeight > this.availableheight - this.columnContainer.StartPoint - AREA_SCENE_TEMPLATE_HEADER_HEIGHT)
                {
                    areaSceneGroupNameCellHeight = this.availableheight - this.columnContainer.StartPoint - AREA_SCENE_TEMPLATE_HEADER_HEIGHT;
                }
                else if (areaSceneGroupNameCellHeight > availableSpace)
                {
                    this.InsertBreak();
                    this.ShowTemplateHeader(dataRow, true, 0);
                    availableSpace = this.availableheight - ReportDocument.RunningHeight + blankCellHeight;
                }

                // When the rows do not all fit, this pass is cut to maxRowCount rows. For example,
                // availableheight 700, RunningHeight 520 and row height 30 give 180 / 30 + 1 = 7
                // rows (a header row plus 6 zones), and 6 is added to the remaining count.
                if (blankCellHeight * areaSceneZoneValueMapKeyCount > availableSpace)
                {
                    int maxRowCount = (int)((this.availableheight - ReportDocument.RunningHeight) / blankCellHeight) + 1; //+1 Since the RunningHeight (Header's Height) is not included in the ReportDocuments.. Hence availableheight will contain a portion of header's height

                    insertNewRow = true;
                    remainingAreaSceneZoneValueMapKeyCount += maxRowCount - 1; //-1 for the row header
                    areaSceneZoneValueMapKeyCount = maxRowCount;
                }

                // The name cell and the rows are made the same height. If the rows are taller, the
                // name cell grows to match them; otherwise the rows are stretched to share the
                // name height evenly. For example, a 150-high name over 3 rows of 30 makes each
                // row 50.
                var page1CellCount = blankCellHeight * areaSceneZoneValueMapKeyCount;

                if(page1CellCount > areaSceneGroupNameCellHeight)
                {
                    areaSceneGroupNameCellHeight = page1CellCount;
                }
                else
                {
                    blankCellHeight = areaSceneGroupNameCellHeight/areaSceneZoneValueMapKeyCount;
                }

                grid.ColumnDefinitions.Add(new ColumnDefinition());
                grid.ColumnDefinitions.Add(new ColumnDefinition());
                grid.ColumnDefinitions[0].Width = new GridLength(AREA_SCENE_GROUP_NAME_COLUMN_WIDTH);
                grid.ColumnDefinitions[1].Width = new GridLength(AREA_SCENE_GROUP_ZONE_COLUMN_WIDTH);

                // The scene columns share the width left after the two fixed columns equally. For
                // example, a column 700 wide with 4 scenes gives (700 − 220) / 4 = 120 each.
                var columnWidth = this.columnContainer.GetColumnWidth() - AREA_SCENE_GROUP_NAME_COLUMN_WIDTH - AREA_SCENE_GROUP_ZONE_COLUMN_WIDTH;

                columnWidth /= areaSceneGroup.AreaScenes.Count;
                // Row 0 keeps the blank label. Row r takes the key at currentZoneValueMapKeyIndex
                // + r − 1, so a continuation pass carries on from the first key not yet drawn.
                for (rowCounter = 0; rowCounter < areaSceneZoneValueMapKeyCount; rowCounter++)
                {
                    grid.RowDefinitions.Add(new RowDefinition());
                    grid.RowDefinitions.Last().Height = new GridLength(blankCellHeight);
                    if (rowCounter > 0)
                    {
                        blankCellValueProvider = CellValueProviderFactory.CreateProvider(areaSceneGroup.AreaScenes[0].ZoneValueMap.Keys.ElementAt(rowCounter + currentZoneValueMapKeyIndex - 1));
                    }
                    zoneCellBorder = GetContentCellBorder(blankCellValueProvider, blankCellHeight, true);
                    Grid.SetRow(zoneCellBorder, rowCounter);
                    Grid.SetColumn(zoneCellBorder, 1);
                    grid.Children.Add(zoneCellBorder);
                }

                // The group name is repeated in every pass, spanning all of that pass's rows.
                zoneCellBorder = GetContentCellBorder(CellValueProviderFactory.CreateProvider(areaSceneGroup.Name), areaSceneGroupNameCellHeight, true);

                Grid.SetRowSpan(zoneCellBorder, areaSceneZoneValueMapKeyCount);
                Grid.SetRow(zoneCellBorder, 0);
                Grid.SetColumn(zoneCellBorder, 0);
                grid.Children.Add(zoneCellBorder);

                // Adds one column per scene, starting at grid column 2.
                for (colCounter = 2; colCounter < ((areaSceneGroup.AreaScenes.Count) + 2); colCounter++)
                {
                    AreaSceneDTO areaScene = areaSceneGroup.AreaScenes[colCounter - 2];
                    grid.ColumnDefinitions.Add(new ColumnDefinition());
                    grid.ColumnDefinitions.Last().Width = new GridLength(columnWidth);
                    ICellValueProvider currentZoneValueCellProviderValue = CellValueProviderFactory.CreateProvider(areaScene.Name);

                    zoneCellBorder = GetContentCellBorder(currentZoneValueCellProviderValue, blankCellHeight, true);
                    Grid.SetRow(zoneCellBorder, 0);
                    Grid.SetColumn(zoneCellBorder, colCounter);
                    grid.Children.Add(zoneCellBorder);

                    // Holds the value of the run now open, starting at the first zone of this
                    // pass.
                    currentZoneValueCellProviderValue = areaScene.ZoneValueMap.Values.ElementAt(currentZoneValueMapKeyIndex);
                    rowCounter = 1;
                    int currentZoneRowSpan = 1;

                    // Equal values next to each other are merged into one cell. Step i compares
                    // the value of row i+1 and writes out the open run when it differs or when i
                    // is the last index; reads past the end of the map count as empty. Tracing A,
                    // A, B over rows 1–3: the first A run closes at i=2 with span 2 at row 1, and
                    // B is written at i=3 with span 1 at row 3.
                    for (int i = 1; i < areaSceneZoneValueMapKeyCount; i++)
                    {
                        ICellValueProvider zoneValueCellProvider = areaScene.ZoneValueMap.Values.Count <= i + currentZoneValueMapKeyIndex ? CellValueProviderFactory.CreateProvider(string.Empty) : areaScene.ZoneValueMap.Values.ElementAt(i + currentZoneValueMapKeyIndex);
                        if (!currentZoneValueCellProviderValue.Equals(zoneValueCellProvider) || (i == areaSceneZoneValueMapKeyCount - 1))
                        {
                            zoneCellBorder = GetContentCellBorder(currentZoneValueCellProviderValue, blankCellHeight * currentZoneRowSpan, false);
                            Grid.SetRowSpan(zoneCellBorder, currentZoneRowSpan);
                            Grid.SetRow(zoneCellBorder, rowCounter);
                            Grid.SetColumn(zoneCellBorder, colCounter);
                            grid.Children.Add(zoneCellBorder);
                            rowCounter = i + 1;
                            currentZoneRowSpan = 1;
                            currentZoneValueCellProviderValue = zoneValueCellProvider;
                        }
                        else
                        {
                            currentZoneRowSpan++;
                        }
                    }
                }
                // The inserted height is the name-cell height, which after the adjustment above
                // equals the total height of the rows drawn in this pass.
                ReportDocument.InsertUIElement(grid, this.availableheight, areaSceneGroupNameCellHeight, new Thickness(0));
            } while (insertNewRow);
        }

        /// <summary>
        /// Wraps a 12-point value centred both ways inside a fixed-height cell with a 0.5 black
        /// border; bold is used for scene names, zone names and group names.
        /// </summary>
        private static Border GetContentCellBorder(ICellValueProvider cellValue, double cellheight, bool isFontBold = false)
        {
            FrameworkElement uiContent = (FrameworkElement)ReportFlowDocument.CreateUIElementForReport(cellValue.GetValue(), new Thickness(0), TextAlignment.Left, 12, ReportConstants.ReportRegularFont, string.Empty, isFontBold);
            uiContent.HorizontalAlignment = HorizontalAlignment.Center;
            uiContent.VerticalAlignment = VerticalAlignment.Center;
            Border border = new Border
            {
                BorderThickness = new Thickness(0.5),
                BorderBrush = Brushes.Black,
                Height = cellheight,
                Child = uiContent,
            };
            return border;
        }


        /// <summary>
        /// Draws a single-row section, with 83 as the minimum header height, only when the
        /// additional-controls text is not empty.
        /// </summary>
        private void AddAdditionalFunctionsSection(DataRow datarow)
        {
            double minHeight = 83.0; //In inches
            ResetDataRowList();
            if (!string.IsNullOrEmpty(datarow["AdditionalControls"].ToString()))
            {
                string sectionHeader = languageManager.GetString(I18NStringKey.PCSMAdditionalControlForShadesHeader, ReportUtilities.ReportCultureInfo);
                AddValuesInDataRowList(datarow["AdditionalControls"].ToString(), sectionHeader);
                this.DrawReportMap(1, false, minHeight, datarow);
            }
        }

        /// <summary>
        /// Same single-row pattern as the other optional sections, using the area-header minimum as
        /// the header height.
        /// </summary>
        private void AddQuantumSections(DataRow datarow)
        {
            double minHeight = MinHeightOfAreaHeader;
            ResetDataRowList();
            if (!string.IsNullOrEmpty(datarow["Quantum"].ToString()))
            {
                string sectionHeader = languageManager.GetString(I18NStringKey.SequenceOfOperationsQuantumHeader, ReportUtilities.ReportCultureInfo);
                AddValuesInDataRowList(datarow["Quantum"].ToString(), sectionHeader);
                this.DrawReportMap(1, false, minHeight, datarow);
            }
        }

        /// <summary>
        /// Single-row section for manual temperature controls, drawn only when that column has
        /// text; the header needs at least 108.
        /// </summary>
        private void AddManualTemperatureControlsSection(DataRow datarow)
        {
            double minHeight = 108.0; //Inches
            ResetDataRowList();
            if (!string.IsNullOrEmpty(datarow["ManualTemperatureControls"].ToString()))
            {
                string sectionHeader = languageManager.GetString(I18NStringKey.ManualControlsHeader, ReportUtilities.ReportCultureInfo);
                AddValuesInDataRowList(datarow["ManualTemperatureControls"].ToString(), sectionHeader);
                this.DrawReportMap(1, false, minHeight, datarow);
            }
        }

        /// <summary>
        /// Single-row section for guest presence detection, with a minimum header height of 113.
        /// </summary>
        private void AddGuestPresenceDetectionSections(DataRow datarow)
        {
            double minHeight = 113.0; //Inches
            ResetDataRowList();
            if (!string.IsNullOrEmpty(datarow["GuestPresenceDetection"].ToString()))
            {
                string sectionHeader = languageManager.GetString(I18NStringKey.SequenceOfOperationsGuestPresenceDetectionHeader, ReportUtilities.ReportCultureInfo);
                AddValuesInDataRowList(datarow["GuestPresenceDetection"].ToString(), sectionHeader);
                this.DrawReportMap(1, false, minHeight, datarow);
            }
        }

        /// <summary>
        /// Notes go through the splitting path with a 60-high header, so long notes can continue on
        /// later pages under a "continued" template header.
        /// </summary>
        private void AddNotesSection(DataRow datarow)
        {
            string sectionHeader = languageManager.GetString(I18NStringKey.RDBNotes, ReportUtilities.ReportCultureInfo);
            AddCustomTextSection(datarow, "CustomText", 60, sectionHeader);
        }

        /// <summary>
        /// Writes free text in pieces that fit. If even the header does not fit, it breaks. If the
        /// whole text fits, it is drawn once. Otherwise it finds a split point at a paragraph and
        /// then a word boundary, draws the prefix, trims line breaks from the rest, breaks and
        /// repeats. When no split point above 0 is found, nothing is drawn on this page and the
        /// text starts after the break.
        /// </summary>
        private void AddCustomTextSection(DataRow datarow, string contentColumnName, double heightOfHeader, string sectionHeader)
        {
            // A zero offset means every check below compares directly with the space left.
            double minHeight = 0; //Inches
            ResetDataRowList();
            if (!string.IsNullOrEmpty(datarow[contentColumnName].ToString()))
            {
                string customText = datarow[contentColumnName].ToString();

                while (!string.IsNullOrEmpty(customText))
                {
                    bool newPage = false;
                    if (heightOfHeader > (availableheight - ReportDocument.RunningHeight - minHeight))
                    {
                        newPage = true;
                    }
                    else if (CalculateTextHeight(customText) <= availableheight - ReportDocument.RunningHeight - minHeight)
                    {
                        ResetDataRowList();
                        AddValuesInDataRowList(customText, sectionHeader);
                        this.DrawReportMap(1, false, heightOfHeader, datarow);
                        customText = string.Empty;
                    }
                    else
                    {
                        int index = 0;
                        index = GetIndexOfLastCharUptoWhichTextCanBeAddedInPage(customText, minHeight);

                        if (index > 0)
                        {
                            // The returned index is the last character to keep, so the prefix
                            // length is index + 1.
                            string temptext2 = customText.Substring(0, index + 1);
                            ResetDataRowList();
                            // Only carriage returns and line feeds are trimmed, so the next piece
                            // does not start with an empty line; leading spaces are kept.
                            customText = customText.Remove(0, temptext2.Length).Trim(new char[] { '\r', '\n' });
                            AddValuesInDataRowList(temptext2, sectionHeader);
                            this.DrawReportMap(1, false, heightOfHeader, datarow);
                        }

                        // As long as text remains, the loop breaks and repeats the header marked
                        // as continued before drawing the next piece.
                        newPage = !string.IsNullOrEmpty(customText);
                    }

                    if (newPage)
                    {
                        this.InsertBreak();
                        this.ShowTemplateHeader(datarow, true, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Returns −1 when the whole text fits. Otherwise it first cuts back to a paragraph
        /// boundary that fits, then extends word by word from there.
        /// </summary>
        private int GetIndexOfLastCharUptoWhichTextCanBeAddedInPage(string customText, double pageOffset)
        {
            int index = -1;
            if (this.CalculateTextHeight(customText) > availableheight - ReportDocument.RunningHeight - pageOffset)
            {
                index = GetIndexOfParaThatCanBeAddedToPage(customText, pageOffset);
                index = GetIndexOfLastWordThatCanbeAddedToPage(customText, pageOffset, index);
            }
            return index;
        }

        /// <summary>
        /// The candidate index is the character just before the last line break, using CRLF when
        /// one is present and a bare LF otherwise. For "ab\r\ncd" that is 1, giving the prefix
        /// "ab". If the prefix is still too tall, the search repeats on the prefix, trying an
        /// earlier break.
        /// </summary>
        private int GetIndexOfParaThatCanBeAddedToPage(string customText, double pageOffset)
        {
            //Handles both \r\n and \n used for new line..
            int index = customText.LastIndexOf("\r\n") != -1 ? customText.LastIndexOf("\r\n") - 1 : Math.Max(customText.LastIndexOf("\n") - 1, -1);
            if (index != -1)
            {
                string temptext1 = customText.Substring(0, index + 1);
                if (this.CalculateTextHeight(temptext1) > availableheight - ReportDocument.RunningHeight - pageOffset)
                {
                    index = GetIndexOfParaThatCanBeAddedToPage(temptext1, pageOffset);
                }
            }
            return index;
        }

        /// <summary>
        /// Adds words (split on single spaces) after charIndex while the prefix stays strictly
        /// below the free height. Each accepted word moves the index by its length, plus one for
        /// the following space unless it is the last word. Starting from −1 with "one two three"
        /// where only two words fit, it returns 7, so the caller keeps "one two " and "three" goes
        /// to the next page.
        /// </summary>
        private int GetIndexOfLastWordThatCanbeAddedToPage(string customText, double pageOffset, int charIndex)
        {
            string[] wordArray = customText.Substring(charIndex + 1).Split(' ');
            if (wordArray.Length > 0)
            {
                int counter = 0;
                while (counter < wordArray.Length && this.CalculateTextHeight(customText.Substring(0, charIndex + wordArray[counter].Length + 1)) < availableheight - ReportDocument.RunningHeight - pageOffset)
                {
                    charIndex += wordArray[counter].Length;
                    if (counter < wordArray.Length - 1)
                    {
                        charIndex++;
                    }
                    counter++;
                }
            }
            return charIndex;
        }

        /// <summary>
        /// Drawn only when one of the three main shade columns has text. Hyperion, NLO and the
        /// control rows are added only inside that condition. All rows share one header, and
        /// passing the row count as rowSpan makes the header span them all.
        /// </summary>
        private void AddShadeSection(DataRow datarow)
        {
            double minHeight = 73.0; //In inches

            ResetDataRowList();
            if (!string.IsNullOrEmpty(datarow["Shades"].ToString()) ||
                !string.IsNullOrEmpty(datarow["ManualShades"].ToString()) ||
                !string.IsNullOrEmpty(datarow["DraperyShades"].ToString()))
            {
                string sectionHeader = languageManager.GetString(I18NStringKey.PCSMShadesHeader, ReportUtilities.ReportCultureInfo);
                if (!string.IsNullOrEmpty(datarow["Shades"].ToString()))
                {
                    AddValuesInDataRowList(datarow["Shades"].ToString(), sectionHeader);
                }
                if (!string.IsNullOrEmpty(datarow["ManualShades"].ToString()))
                {
                    AddValuesInDataRowList(datarow["ManualShades"].ToString(), sectionHeader);
                }
                if (!string.IsNullOrEmpty(datarow["DraperyShades"].ToString()))
                {
                    AddValuesInDataRowList(datarow["DraperyShades"].ToString(), sectionHeader);
                }


                // The Hyperion row has its localized label and a space placed before the value;
                // the wall and remote rows below add their label directly before the value.
                if (!string.IsNullOrEmpty(datarow["Hyperion"].ToString()))
                {
                    AddValuesInDataRowList(languageManager.GetString(I18NStringKey.PCSMHyperionShadesHeader, ReportUtilities.ReportCultureInfo) + " " + datarow["Hyperion"].ToString(), sectionHeader);
                }

                // DBNull gives an empty string from ToString, so this test matches the
                // IsNullOrEmpty checks around it.
                if (datarow["NLO"].ToString() != string.Empty)
                {
                    AddValuesInDataRowList(datarow["NLO"].ToString(), sectionHeader);
                }

                if (datarow["Weather Aware NLO"].ToString() != string.Empty)
                {
                    AddValuesInDataRowList(datarow["Weather Aware NLO"].ToString(), sectionHeader);
                }

                if (!string.IsNullOrEmpty(datarow["ManualWallControlforShades"].ToString()))
                {
                    AddValuesInDataRowList(languageManager.GetString(I18NStringKey.PCSMRemoteOnOffHeader, ReportUtilities.ReportCultureInfo) + datarow["ManualWallControlforShades"].ToString(), sectionHeader);
                }
                if (!string.IsNullOrEmpty(datarow["ManualRemoteControlforShades"].ToString()))
                {
                    AddValuesInDataRowList(languageManager.GetString(I18NStringKey.PCSMRemoteControlHeader, ReportUtilities.ReportCultureInfo) + datarow["ManualRemoteControlforShades"].ToString(), sectionHeader);
                }
                if (!string.IsNullOrEmpty(datarow["ManualTouchScreenControlforShades"].ToString()))
                {
                    AddValuesInDataRowList(datarow["ManualTouchScreenControlforShades"].ToString(), sectionHeader);
                }

               

                this.DrawReportMap(dataTable.Rows.Count, false, minHeight, datarow);
            }
        }

        /// <summary>
        /// Drawn only when lighting-controlled or colour-temperature text exists. The timeclock,
        /// daylighting, manual-control and occupancy rows are added only inside that condition, in
        /// this order.
        /// </summary>
        private void AddLightControlsSection(DataRow datarow)
        {
            double minHeight = 73.0; //Inches
            ResetDataRowList();
            if (!string.IsNullOrEmpty(datarow["LightControlled"].ToString()) ||
                !string.IsNullOrEmpty(datarow["ColorTemperature"].ToString()))
            {
                string sectionHeader = languageManager.GetString(I18NStringKey.PCSMLightingHeader, ReportUtilities.ReportCultureInfo);
                if (!string.IsNullOrEmpty(datarow["LightControlled"].ToString()))
                {
                    AddValuesInDataRowList(languageManager.GetString(I18NStringKey.PCSMLightingControlledHeader, ReportUtilities.ReportCultureInfo) + datarow["LightControlled"].ToString(), sectionHeader);
                }

                if (!string.IsNullOrEmpty(datarow["ColorTemperature"].ToString()))
                {
                    AddValuesInDataRowList(languageManagerUI.GetString(I18NStringKey.PCSMColorTemperatureHeader, ReportUtilities.ReportCultureInfo) + " " + datarow["ColorTemperature"].ToString(), sectionHeader);
                }

                if (!string.IsNullOrEmpty(datarow["Timeclock"].ToString()))
                {
                    AddValuesInDataRowList(languageManager.GetString(I18NStringKey.PCSMTimeClockHeader, ReportUtilities.ReportCultureInfo) + datarow["Timeclock"].ToString(), sectionHeader);
                }
                if (!string.IsNullOrEmpty(datarow["Daylighting"].ToString()))
                {
                    AddValuesInDataRowList(languageManager.GetString(I18NStringKey.PCSMDaylightingOverrideHeader, ReportUtilities.ReportCultureInfo) + datarow["Daylighting"].ToString(), sectionHeader);
                }
                if (!string.IsNullOrEmpty(datarow["ManualWallControlforlight"].ToString()))
                {
                    AddValuesInDataRowList(languageManager.GetString(I18NStringKey.PCSMRemoteOnOffHeader, ReportUtilities.ReportCultureInfo) + datarow["ManualWallControlforlight"].ToString(), sectionHeader);
                }
                if (!string.IsNullOrEmpty(datarow["ManualRemoteControlforlight"].ToString()))
                {
                    AddValuesInDataRowList(languageManager.GetString(I18NStringKey.PCSMRemoteControlHeader, ReportUtilities.ReportCultureInfo) + datarow["ManualRemoteControlforlight"].ToString(), sectionHeader);
                }
                if (!string.IsNullOrEmpty(datarow["ManualTouchScreenControlforlight"].ToString()))
                {
                    AddValuesInDataRowList(datarow["ManualTouchScreenControlforlight"].ToString(), sectionHeader);
                }
                if (!string.IsNullOrEmpty(datarow["Occupancy"].ToString()))
                {
                    // The occupancy label is taken from the OccupancyHeader column of the data row
                    // instead of a localized string.
                    AddValuesInDataRowList(datarow["OccupancyHeader"].ToString() + datarow["Occupancy"].ToString(), sectionHeader);
                }
                this.DrawReportMap(dataTable.Rows.Count, false, minHeight, datarow);
            }
        }

        /// <summary>
        /// Uses the splitting path with the area-header minimum, so a long list of affected areas
        /// can run over several pages.
        /// </summary>
        private void AddAffectedAreaList(DataRow datarow)
        {
            string sectionHeader = languageManager.GetString(I18NStringKey.AffectedAreaList, ReportUtilities.ReportCultureInfo);
            AddCustomTextSection(datarow, "AreaList", MinHeightOfAreaHeader, sectionHeader);
        }

        /// <summary>
        /// Each call adds one row that DrawReportMap turns into a content row; the header text is
        /// stored on every row, even though it is the same within a section.
        /// </summary>
        private void AddValuesInDataRowList(string content, string Header)
        {
            DataRow tempDatarow = dataTable.NewRow();
            tempDatarow["Value"] = content;
            tempDatarow["Header"] = Header;
            dataTable.Rows.Add(tempDatarow);
        }

        /// <summary>
        /// To Display An Error Message In Reports If There Is An Error While Fetching BOM.
        /// </summary>
        private void ShowBOMErrorMessage()
        {
                // The message size comes from the HideBOMErrorMessageStyle resource, and its
                // Height is what gets added to the running height.
                var uiContent = new ContentControl { Style = ReportUtility.GetResource<Style>("HideBOMErrorMessageStyle") };
                // The block is added straight to the flow document before CreateColumnContainer
                // runs, so the container's StartPoint starts below the message.
                ReportDocument.FlowDocument.Blocks.Add(new BlockUIContainer(uiContent));

                //Using running height only, as this method is called outside the document creation logic..And here we Just need to render the message, hence this would suffice.
                ReportDocument.RunningHeight += uiContent.Height;
            }
        #endregion

        /// <summary>
        /// Builds one or more outer grids, each with a 60-wide column for a vertical header and a
        /// content column. The content column first holds the child-control-devices table and then
        /// a table of controlling devices not already listed as child devices, and it can end with
        /// an assignment-warning row. When content overflows, the current grid is inserted, a new
        /// grid is started and a break with a repeated header follows. At the end every grid
        /// receives a vertical header cell sized to its tracked height.
        /// </summary>
        private void AddRemoteControlDevices(DataRow dataRow)
        {
            AreaTemplateRemoteDevices areaTemplateDevices = dataRow["DeviceControlledAreas"] as AreaTemplateRemoteDevices;
            if (areaTemplateDevices.ChildControlDevices.Any() || areaTemplateDevices.ControllingRemoteDevices.Any())
            {
                int childRowIndex = 0;
                // Minimum height of a lone table and of the last grid, so the rotated vertical
                // header always has at least this much room.
                double min_ContentCell_Height = 118;

                // Starts at 0 when both tables will be drawn. It becomes the content minimum when
                // only one table will appear, and after any break in the second table.
                double min_firstRow_Height = 0;
                double requiredHeight = 0;

                double controlledAreaColumnWidth = columnContainer.GetColumnWidth() - 60;
                // After each table call, null means the table finished. A non-null value is the
                // device and area where the next page resumes; (0, 0) means not even the first
                // area fitted.
                IndexPosition nextPageStartIndex = null;
                // GetRemoteDeviceContentGrid also writes to this object, moving ControlDeviceIndex
                // to the last device it processed and AreaIndex back to 0.
                IndexPosition startPostionOfNextPage = new IndexPosition(0, 0);

                IList<Grid> gridCollection = new List<Grid>();
                IList<double> gridHeightCollection = new List<double>();

                // Runs parallel to gridCollection and holds the height used so far in each outer
                // grid; the last entry belongs to the grid now being filled.
                gridHeightCollection.Add(0);
                this.CreateNewGrid(gridCollection, controlledAreaColumnWidth);

                // Keeps only controlling devices whose controllable matches no child device's, so
                // each device is listed in one table only.
                var remainingControllingRemoteDevices = areaTemplateDevices.ControllingRemoteDevices
                    .Where(rd => !areaTemplateDevices.ChildControlDevices.Exists(cd => cd.RemoteAreaControllable.Equals(rd.RemoteAreaControllable))).ToList();

                //If there are no child controlling devices, just leave enough margin, for the second table that displays all the controlling devices the first table is empty
                if (areaTemplateDevices.ChildControlDevices.Count == 0 || remainingControllingRemoteDevices.Count == 0)
                {
                    min_firstRow_Height = min_ContentCell_Height;
                }

                if (areaTemplateDevices.ChildControlDevices.Count > 0)
                {
                    do
                    {
                        nextPageStartIndex = null;
                        requiredHeight = 0;

                        Grid tempGrid = GetRemoteDeviceContentGrid(languageManagerUI.GetString(I18NStringKey.PCSMChildControlDevicesParagraphHeader, ReportUtilities.ReportCultureInfo), areaTemplateDevices.ChildControlDevices, ref requiredHeight, min_firstRow_Height, ref nextPageStartIndex, startPostionOfNextPage, gridHeightCollection.Last());

                        // A (0, 0) break position means nothing fitted, so the empty table is
                        // dropped and the same content is tried again after the break.
                        if (!(nextPageStartIndex != null && nextPageStartIndex.AreaIndex == 0 && nextPageStartIndex.ControlDeviceIndex == 0))
                        {
                            Grid.SetColumn(tempGrid, 1);
                            // The table's height becomes the height of the outer grid's current
                            // row and is added to that grid's running total.
                            gridCollection.Last().RowDefinitions.Last().Height = new GridLength(requiredHeight);
                            gridCollection.Last().Children.Add(tempGrid);
                            gridHeightCollection[gridHeightCollection.Count - 1] += requiredHeight;
                            childRowIndex++;
                        }

                        if(nextPageStartIndex != null)
                        {
                            startPostionOfNextPage.AreaIndex = nextPageStartIndex.AreaIndex;
                            startPostionOfNextPage.ControlDeviceIndex = nextPageStartIndex.ControlDeviceIndex;

                            // The grid is inserted and replaced only when something was placed.
                            // After a (0, 0) result the same empty grid is reused on the next
                            // page.
                            if (nextPageStartIndex.ControlDeviceIndex != 0 || nextPageStartIndex.AreaIndex != 0)
                            {
                                ReportDocument.InsertUIElement(gridCollection.Last(), availableheight, gridHeightCollection.Last(), new Thickness(0));
                                gridHeightCollection.Add(0);

                                CreateNewGrid(gridCollection, controlledAreaColumnWidth);
                            }

                            InsertBreak();
                            ShowTemplateHeader(dataRow, true, 0);
                            childRowIndex = 0;
                        }
                    } while (nextPageStartIndex != null);
                }
                
                // The second table starts from its own first device, regardless of where the child
                // table stopped.
                startPostionOfNextPage.AreaIndex = 0;
                startPostionOfNextPage.ControlDeviceIndex = 0;
                if (remainingControllingRemoteDevices.Any())
                {
                    // When a child table is present, the second table needs its own row in the
                    // outer grid; childRowIndex points to that row.
                    if (areaTemplateDevices.ChildControlDevices.Count > 0)
                    {
                        gridCollection.Last().RowDefinitions.Add(new RowDefinition());
                    }

                    do
                    {
                        nextPageStartIndex = null;
                        double tempused_ChildDeviceHeight2 = 0;

                        Grid headerGrid = GetRemoteDeviceContentGrid(languageManagerUI.GetString(I18NStringKey.PCSMRemoteControlDevicesParagraphHeader, ReportUtilities.ReportCultureInfo), remainingControllingRemoteDevices, ref tempused_ChildDeviceHeight2, min_firstRow_Height, ref nextPageStartIndex, startPostionOfNextPage, gridHeightCollection.Last());

                        // Same drop-and-retry rule as the child table when nothing fitted.
                        if (!(nextPageStartIndex != null && nextPageStartIndex.AreaIndex == 0 && nextPageStartIndex.ControlDeviceIndex == 0))
                        {
                            Grid.SetColumn(headerGrid, 1);
                            Grid.SetRow(headerGrid, childRowIndex);

                            gridCollection.Last().RowDefinitions.Last().Height = new GridLength(tempused_ChildDeviceHeight2);
                            gridHeightCollection[gridHeightCollection.Count - 1] += tempused_ChildDeviceHeight2;
                            gridCollection.Last().Children.Add(headerGrid);
                        }

                        if (nextPageStartIndex != null)
                        {
                            startPostionOfNextPage.AreaIndex = nextPageStartIndex.AreaIndex;
                            startPostionOfNextPage.ControlDeviceIndex = nextPageStartIndex.ControlDeviceIndex;

                            // Unlike the child loop, the grid is always inserted here, and
                            // continuation tables are given the content minimum height.
                            ReportDocument.InsertUIElement(gridCollection.Last(), availableheight,  gridHeightCollection.Last(), new Thickness(0));
                            childRowIndex = 0;
                            min_firstRow_Height = min_ContentCell_Height;
                            gridHeightCollection.Add(0);
                            this.CreateNewGrid(gridCollection, controlledAreaColumnWidth);
                            InsertBreak();
                            this.ShowTemplateHeader(dataRow, true, 0);
                        }
                    } while (nextPageStartIndex != null);
                    // Moves past the second table's row so the warning row, if any, is placed
                    // below it.
                    childRowIndex++;
                }
                
                // The last grid is made at least the content minimum high.
                requiredHeight = gridHeightCollection.Last();

                if (requiredHeight < min_ContentCell_Height)
                {
                    requiredHeight = min_ContentCell_Height;
                }
                
                // The warning row appears only when the preference does not hide it and some
                // device in either table has assignment warnings enabled.
                if(!Convert.ToBoolean(Singleton<PreferenceManager>.Instance.GetPreferenceValue(sequenceOfOperationsPreferenceGroup, hideAssignmentWarning, PreferenceTypes.Application)))
                {
                    if (areaTemplateDevices.ChildControlDevices.Any(d => d.RemoteAreaControllable.IsAssignmentWarningEnabled) || remainingControllingRemoteDevices.Any(d => d.RemoteAreaControllable.IsAssignmentWarningEnabled))
                    {
                        double paraSeparatorHeight = 30;

                        // When the 30-high warning row does not fit, the current grid is inserted,
                        // and the row moves to a new grid after a break, with its height raised to
                        // at least the content minimum.
                        if (paraSeparatorHeight >= availableheight - ReportDocument.RunningHeight)
                        {
                            ReportDocument.InsertUIElement(gridCollection.Last(), availableheight, gridHeightCollection.Last(), new Thickness(0));
                            paraSeparatorHeight = Math.Max(paraSeparatorHeight, min_ContentCell_Height);
                            gridHeightCollection.Add(0);
                            this.CreateNewGrid(gridCollection, controlledAreaColumnWidth);

                            InsertBreak();
                            this.ShowTemplateHeader(dataRow, true, 0);
                        }
                        // The last grid's height becomes the floored height from above plus the
                        // warning row's height.
                        gridHeightCollection[gridHeightCollection.Count - 1] = requiredHeight + paraSeparatorHeight;

                        gridCollection.Last().RowDefinitions.Add(new RowDefinition());
                        // GetWarningContentCell places the icon before the text and can raise
                        // paraSeparatorHeight to the measured text height.
                        Border zoneCellBorder = new Border
                        {
                            BorderThickness = new Thickness(0.5),
                            BorderBrush = Brushes.Black,
                            Child = this.GetWarningContentCell(languageManagerUI.GetString(I18NStringKey.PCSMDeviceWithAssignmentWarningHeader, ReportUtilities.ReportCultureInfo), ref paraSeparatorHeight, true)
                        };
                        Grid.SetColumn(zoneCellBorder, 1);
                        Grid.SetRow(zoneCellBorder, childRowIndex);
                        gridCollection.Last().Children.Add(zoneCellBorder);
                    }
                }
 
                // The last grid is inserted whether or not a warning row was added.
                ReportDocument.InsertUIElement(gridCollection.Last(), availableheight, gridHeightCollection.Last(), new Thickness(0));

                // Every grid, including ones already inserted, gets a bordered vertical header in
                // column 0 that spans all its rows. The grid's height is fixed to its tracked
                // total.
                for (int index = 0; index < gridCollection.Count; index++)
                {
                    ContentControl verticalHeader = new ContentControl { Style = ReportUtility.GetResource<Style>("VerticalHeaderStyle"), Content = languageManagerUI.GetString(I18NStringKey.PCSMControlDevicesParagraphHeader, ReportUtilities.ReportCultureInfo), Height = gridHeightCollection[index]};
                    Border zoneCellBorder = new Border
                    {
                        BorderThickness = new Thickness(0.5),
                        BorderBrush = Brushes.Black,
                        Child = verticalHeader
                    };
                    Grid.SetColumn(zoneCellBorder, 0);
                    Grid.SetRowSpan(zoneCellBorder, gridCollection[index].RowDefinitions.Count);
                    gridCollection[index].Children.Add(zoneCellBorder);
                    gridCollection[index].Height = gridHeightCollection[index];
                }
            }
        }

        /// <summary>
        /// New outer grids start with one row, a 60-wide header column and a content column as wide
        /// as the given width.
        /// </summary>
        private void CreateNewGrid(IList<Grid> gridList, double remainingWidth)
        {
            gridList.Add(new Grid());
            Grid newGrid = gridList[gridList.Count - 1];
            newGrid.RowDefinitions.Add(new RowDefinition());
            newGrid.ColumnDefinitions.Add(new ColumnDefinition());
            newGrid.ColumnDefinitions.Add(new ColumnDefinition());
            newGrid.ColumnDefinitions[0].Width = new GridLength(60);
            newGrid.ColumnDefinitions[1].Width = new GridLength(remainingWidth);
        }

        /// <summary>
        /// Builds the inner table's top. The columns take 20/30/20/30 % of the content width. Row 0
        /// holds the title across all four columns, and row 1 holds bold column headers as high as
        /// the tallest header text. The caller's first-row height and the header row height are
        /// added to requiredHeight.
        /// </summary>
        private Grid GetRemoteDeviceContentGridTopBorder(string headerString, ref double requiredHeight, double firstRowHeight)
        {
            Grid innerGrid = new Grid();
            ColumnDefinition deviceNameDefinition = new ColumnDefinition();
            deviceNameDefinition.Width = new GridLength(this.GetDeviceNameColumnWidth());
            innerGrid.ColumnDefinitions.Add(deviceNameDefinition);

            ColumnDefinition deviceLocationDefinition = new ColumnDefinition();
            deviceLocationDefinition.Width = new GridLength(this.GetDeviceLocationColumnWidth());
            innerGrid.ColumnDefinitions.Add(deviceLocationDefinition);

            ColumnDefinition deviceFunctionDefinition = new ColumnDefinition();
            deviceFunctionDefinition.Width = new GridLength(this.GetDeviceFunctionColumnWidth());
            innerGrid.ColumnDefinitions.Add(deviceFunctionDefinition);

            ColumnDefinition controlledAreaDefinition = new ColumnDefinition();
            controlledAreaDefinition.Width = new GridLength(this.GetControlledAreaColumnWidth());
            innerGrid.ColumnDefinitions.Add(controlledAreaDefinition);

            Border zoneCellBorder = GetRemoteDeviceContentCell(headerString);
            Grid.SetColumnSpan(zoneCellBorder, 4);

            innerGrid.RowDefinitions.Add(new RowDefinition());
            innerGrid.RowDefinitions.Last().Height = new GridLength(1, GridUnitType.Star);

            innerGrid.Children.Add(zoneCellBorder);

            requiredHeight += firstRowHeight;
            innerGrid.RowDefinitions.Add(new RowDefinition());

            var columnHeight = 0.0;
            zoneCellBorder = GetRemoteDeviceHeaderCell(languageManagerUI.GetString(I18NStringKey.PCSMDeviceNameHeader, ReportUtilities.ReportCultureInfo), ref columnHeight);
            Grid.SetRow(zoneCellBorder, 1);
            innerGrid.Children.Add(zoneCellBorder);

            zoneCellBorder = this.GetRemoteDeviceHeaderCell(languageManager.GetString(I18NStringKey.PCSMDeviceLocationHeader, ReportUtilities.ReportCultureInfo), ref columnHeight);
            Grid.SetRow(zoneCellBorder, 1);
            Grid.SetColumn(zoneCellBorder, 1);
            innerGrid.Children.Add(zoneCellBorder);

            zoneCellBorder = this.GetRemoteDeviceHeaderCell(languageManagerUI.GetString(I18NStringKey.PCSMDeviceFunctionHeader, ReportUtilities.ReportCultureInfo), ref columnHeight);
            Grid.SetRow(zoneCellBorder, 1);
            Grid.SetColumn(zoneCellBorder, 2);
            innerGrid.Children.Add(zoneCellBorder);

            zoneCellBorder = this.GetRemoteDeviceHeaderCell(languageManagerUI.GetString(I18NStringKey.PCSMControlledAreaHeader, ReportUtilities.ReportCultureInfo), ref columnHeight);
            Grid.SetRow(zoneCellBorder, 1);
            Grid.SetColumn(zoneCellBorder, 3);
            innerGrid.Children.Add(zoneCellBorder);

            innerGrid.RowDefinitions.Last().Height = new GridLength(columnHeight);

            requiredHeight += columnHeight;
            return innerGrid;
        }

        /// <summary>
        /// The four columns fill the content width together. For a column 700 wide: 640 × 0.2 = 128
        /// for name and function, and 640 × 0.3 = 192 for location and controlled area.
        /// </summary>
        private double GetDeviceNameColumnWidth()
        {
            var controlledAreaColumnWidth = columnContainer.GetColumnWidth() - 60;

            return 0.2 * controlledAreaColumnWidth;
        }

        private double GetDeviceLocationColumnWidth()
        {
            var controlledAreaColumnWidth = columnContainer.GetColumnWidth() - 60;

            return 0.3 * controlledAreaColumnWidth;
        }

        private double GetDeviceFunctionColumnWidth()
        {
            return this.GetDeviceNameColumnWidth();
        }

        private double GetControlledAreaColumnWidth()
        {
            return this.GetDeviceLocationColumnWidth();
        }

        /// <summary>
        /// Uses the default parent floor's name when there is one, and otherwise BelridorParent's
        /// name, joined to the area name with stringFormat.
        /// </summary>
        private string GetAreaDisplayName(Area area)
        {
            string temp = string.Empty;
            if (area.DefaultParentFloor != null)
            {
                temp = area.DefaultParentFloor.Name;
            }
            else
            {
                temp = area.BelridorParent.Name;
            }
            return string.Format(this.stringFormat, temp, area.Name);
        }

        /// <summary>
        /// Writes one device's function (column 2), name (column 0) and location (column 1), each
        /// spanning that device's area rows. The name cell shows the warning icon only when the
        /// device's flag and the preference both allow it. Every cell can grow rowHeight to fit its
        /// text.
        /// </summary>
        private void SetRemoteDeviceContentGridBottomBorder(Grid innerGrid, string displayString, AreaControllingDeviceDTO controllingDevice, bool showAssignmentWarning, int firstRowIndex, int rowSpan, ref double rowHeight)
        {
            Border zoneCellBorder = this.GetRemoteDeviceContentCell(displayString, ref rowHeight);
            Grid.SetRow(zoneCellBorder, firstRowIndex);
            Grid.SetRowSpan(zoneCellBorder, rowSpan);
            Grid.SetColumn(zoneCellBorder, 2);
            innerGrid.Children.Add(zoneCellBorder);

            displayString = controllingDevice.RemoteAreaControllable.RemoteAreaControllableName;
            zoneCellBorder = this.GetRemoteDeviceContentCell(displayString, ref rowHeight, controllingDevice.RemoteAreaControllable.IsAssignmentWarningEnabled && showAssignmentWarning);
            Grid.SetRow(zoneCellBorder, firstRowIndex);
            Grid.SetRowSpan(zoneCellBorder, rowSpan);
            innerGrid.Children.Add(zoneCellBorder);

            zoneCellBorder = this.GetRemoteDeviceContentCell(GetAreaDisplayName(controllingDevice.ParentArea), ref rowHeight);
            Grid.SetRow(zoneCellBorder, firstRowIndex);
            Grid.SetRowSpan(zoneCellBorder, rowSpan);
            Grid.SetColumn(zoneCellBorder, 1);
            innerGrid.Children.Add(zoneCellBorder);
        }

        /// <summary>
        /// Fills an inner table starting at the saved device and area position, with content rows
        /// beginning at row 2 below the title and header. Area rows are added one at a time,
        /// checking the height used so far plus usedHeight against the free space. On overflow the
        /// last row is removed, its position is stored in pageBreakPosition and the loop stops. The
        /// table is never shorter than minHeight.
        /// </summary>
        private Grid GetRemoteDeviceContentGrid(string headerString, List<AreaControllingDeviceDTO> areaTemplateDevices, ref double requiredHeight, double minHeight, ref IndexPosition pageBreakPosition, IndexPosition startPostionOfNextPage, double usedHeight = 0)
        {
            // The 30 is the title row height counted into requiredHeight. It is reset to 0 below
            // and then reused as each device's block height.
            double firstRowHeight = 30;

            Grid innerGrid = GetRemoteDeviceContentGridTopBorder(headerString, ref requiredHeight, firstRowHeight);

            double deviceNameColumnWidth = GetDeviceNameColumnWidth();

            double deviceLocationColumnWidth = GetDeviceLocationColumnWidth();

            double deviceFunctionColumnWidth = GetDeviceFunctionColumnWidth();

            double controlledAreaColumnWidth = GetControlledAreaColumnWidth();

            // Read on every call, so the device-name and area icons follow the current preference.
            bool showAssignmentWarning = !Convert.ToBoolean(Singleton<PreferenceManager>.Instance.GetPreferenceValue(sequenceOfOperationsPreferenceGroup, hideAssignmentWarning, PreferenceTypes.Application));
            int remainingControlDeviceIndex = 2;

            bool insertPageBreak = false;
            bool firstAreaIsAlreadyAccomodated = false;

            // Resumes at the saved device. Devices before it were drawn on earlier pages.
            foreach (AreaControllingDeviceDTO controllingDevice in areaTemplateDevices.Skip(startPostionOfNextPage.ControlDeviceIndex))
            {
                if (insertPageBreak == true)
                {
                    break;
                }

                int firstRowIndex = remainingControlDeviceIndex;

                double childDeviceContentHeight = controllingDevice.ControlledAreas.Skip(startPostionOfNextPage.AreaIndex).Sum(area => CalculateTextHeight(GetAreaDisplayName(area), controlledAreaColumnWidth));
                string deviceNameString = controllingDevice.RemoteAreaControllable.RemoteAreaControllableName;
                string deviceFunctionString = string.Join(", ", controllingDevice.DeviceFunctions);

                double deviceNameContentHeight = this.CalculateTextHeight(deviceNameString, deviceNameColumnWidth);
                double deviceLocationContentHeight = this.CalculateTextHeight(GetAreaDisplayName(controllingDevice.ParentArea), deviceLocationColumnWidth);
                double deviceFunctionContentHeight = this.CalculateTextHeight(deviceFunctionString, deviceFunctionColumnWidth);

                double controllingElementHeight = Math.Max(deviceNameContentHeight, Math.Max(deviceLocationContentHeight, deviceFunctionContentHeight));

                int areaCount = controllingDevice.ControlledAreas.Skip(startPostionOfNextPage.AreaIndex).Count();

                // When the device's own columns are taller than its area rows, the difference is
                // shared evenly among the area rows. For example, a name needing 60 over two areas
                // totalling 40 gives each row 10 extra.
                double heightPerArea = childDeviceContentHeight > controllingElementHeight ? 0 : ((controllingElementHeight - childDeviceContentHeight) / areaCount);

                firstRowHeight = 0;

                int contentRowCount = 0;
                foreach (Area area in controllingDevice.ControlledAreas.Skip(startPostionOfNextPage.AreaIndex))
                {
                    // The per-area icon needs the device's association for this area to report
                    // assignment warnings and the preference not to hide them.
                    bool showAssignmentWarningIcon = controllingDevice.RemoteAreaControllable.ObservableAssignedRemoteAreaAssociation.FirstOrDefault(raa => raa.AssociatedArea.Equals(area)).GetAssignmentWarningsStatus() && showAssignmentWarning;
                    double tempHeight = this.CalculateTextHeight(GetAreaDisplayName(area), controlledAreaColumnWidth) + heightPerArea;
                    innerGrid.RowDefinitions.Add(new RowDefinition());
                    Border zoneCellBorder = this.GetRemoteDeviceContentCell(GetAreaDisplayName(area), ref tempHeight, showAssignmentWarningIcon);
                    Grid.SetRow(zoneCellBorder, remainingControlDeviceIndex);
                    Grid.SetColumn(zoneCellBorder, 4);
                    innerGrid.RowDefinitions.Last().Height = new GridLength(tempHeight);
                    innerGrid.Children.Add(zoneCellBorder);
                    firstRowHeight += tempHeight;
                    contentRowCount++;
                    remainingControlDeviceIndex++;
                    // Overflow test: the table height so far, plus this device's rows, plus the
                    // outer grid's used height, against the free page space.
                    if ((requiredHeight + firstRowHeight + usedHeight) >= (availableheight - ReportDocument.RunningHeight))
                    {
                        insertPageBreak = true;
                        innerGrid.RowDefinitions.RemoveAt(innerGrid.RowDefinitions.Count - 1);
                        innerGrid.Children.Remove(zoneCellBorder);
                        firstRowHeight -= tempHeight;
                        // The area index is counted within all of the device's controlled areas,
                        // not only the skipped remainder, so it can be reused directly as the Skip
                        // offset.
                        pageBreakPosition = new IndexPosition(areaTemplateDevices.IndexOf(controllingDevice), controllingDevice.ControlledAreas.ToList().IndexOf(area));
                        // A break at a device's first area means none of its rows stayed, so its
                        // name, location and function cells are not written.
                        if (pageBreakPosition.AreaIndex == 0)
                        {
                            firstAreaIsAlreadyAccomodated = true;
                        }
                        contentRowCount--;
                        remainingControlDeviceIndex--;
                        break;
                    }
                }

                if (!firstAreaIsAlreadyAccomodated)
                {
                    SetRemoteDeviceContentGridBottomBorder(innerGrid, deviceFunctionString, controllingDevice, showAssignmentWarning, firstRowIndex, contentRowCount, ref firstRowHeight);
                }

                // SetRemoteDeviceContentGridBottomBorder can enlarge firstRowHeight through its
                // ref argument, and that enlarged height is what gets added here.
                requiredHeight += firstRowHeight;

                startPostionOfNextPage.ControlDeviceIndex = areaTemplateDevices.IndexOf(controllingDevice);
                startPostionOfNextPage.AreaIndex = 0;
            }

            // The floor means a table with few rows still takes up at least the height chosen by
            // the caller.
            if (requiredHeight < minHeight)
            {
                requiredHeight = minHeight;
            }

            innerGrid.Height = requiredHeight;

            return innerGrid;
        }

        /// <summary>
        /// Raises rowHeight to the text's measured height at the default width and gives the cell
        /// that fixed, top-aligned height, so neighbouring cells passing the same ref end up at
        /// least as tall.
        /// </summary>
        private Border GetRemoteDeviceContentCell(string headerString, ref double rowHeight, bool showWarningIcon = false)
        {
            double personHeight = this.CalculateTextHeight(headerString);
            rowHeight = Math.Max(rowHeight, personHeight);
            Border zoneCellBorder = GetRemoteDeviceContentCell(headerString, showWarningIcon);
            zoneCellBorder.Height = rowHeight;
            zoneCellBorder.VerticalAlignment = VerticalAlignment.Top;
            return zoneCellBorder;
        }

        /// <summary>
        /// Builds a wrapping 12-point text block with 3 units of padding inside a 0.5 black border,
        /// wrapped with a warning icon when asked.
        /// </summary>
        private static Border GetRemoteDeviceContentCell(string headerString, bool showWarningIcon = false)
        {
            var textBlock = new TextBlock
            {
                Text = headerString,
                Padding = new Thickness(3),
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Center,
                TextWrapping = TextWrapping.Wrap,
                Margin = new Thickness(),
                TextAlignment = TextAlignment.Left,
                FontSize = 12,
                FontFamily = ReportConstants.ReportRegularFont,
                Foreground = Brushes.Black
            };

            var rowCell = new Border
            {
                BorderThickness = new Thickness(0.5),
                BorderBrush = Brushes.Black,
            };

            if (showWarningIcon)
            {
                UIElement cell = GetContentWithWarning(textBlock);
                rowCell.Child = cell;
            }
            else
            {
                rowCell.Child = textBlock;
            }

            return rowCell;
        }

        /// <summary>
        /// Puts the content and an exclamation icon side by side in a left-aligned two-column grid.
        /// The icon column is auto-sized and the content takes the other. The icon goes after the
        /// content unless placeWarningBeforeContent is true.
        /// </summary>
        private static UIElement GetContentWithWarning(UIElement content, bool placeWarningBeforeContent = false)
        {
            //Content Alignment
            int columnWithContentIndex = placeWarningBeforeContent == true ? 1 : 0;
            int columnWithWarningIndex = placeWarningBeforeContent == false ? 1 : 0;

            var warningWrapper = new Grid
            {
                HorizontalAlignment = HorizontalAlignment.Left,
                ColumnDefinitions =
                {
                    new ColumnDefinition(),
                    new ColumnDefinition()
                },
            };
            warningWrapper.ColumnDefinitions[columnWithWarningIndex].Width = GridLength.Auto;

            warningWrapper.Children.Add(content);
            Grid.SetColumn(content, columnWithContentIndex);

            ContentControl exclamationControl = new ContentControl { Style = ReportUtility.GetResource<Style>("ExclamationIconContentStyle") };
            warningWrapper.Children.Add(exclamationControl);
            Grid.SetColumn(exclamationControl, columnWithWarningIndex);

            return warningWrapper;
        }

        /// <summary>
        /// Bold header text whose border takes the height grown by GetHeaderTextBlock, so all four
        /// headers share the tallest height through the same ref.
        /// </summary>
        private Border GetRemoteDeviceHeaderCell(string headerString, ref double rowHeight, bool showWarningIcon = false)
        {
            TextBlock textBlock = this.GetHeaderTextBlock(headerString, ref rowHeight);
            textBlock.FontWeight = FontWeights.Bold;

            Border rowCell = GetContainerBorder(rowHeight);

            if (showWarningIcon)
            {
                UIElement cell = GetContentWithWarning(textBlock);
                rowCell.Child = cell;
            }
            else
            {
                rowCell.Child = textBlock;
            }

            return rowCell;
        }

        private static Border GetContainerBorder(double rowHeight)
        {
            return new Border
            {
                BorderThickness = new Thickness(0.5),
                BorderBrush = Brushes.Black,
                VerticalAlignment = VerticalAlignment.Top,
                Height = rowHeight
            };
        }

        /// <summary>
        /// Raises rowHeight to the measured text height before building a wrapping block with 1
        /// unit of padding.
        /// </summary>
        private TextBlock GetHeaderTextBlock(string headerString, ref double rowHeight)
        {
            double personHeight = this.CalculateTextHeight(headerString);
            rowHeight = Math.Max(rowHeight, personHeight);
            return new TextBlock
            {
                Text = headerString,
                Padding = new Thickness(1),
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Center,
                TextWrapping = TextWrapping.Wrap,
                Foreground = Brushes.Black
            };
        }

        /// <summary>
        /// Same as a header cell but not bold, with a 5-unit left margin and the icon placed before
        /// the text.
        /// </summary>
        private Border GetWarningContentCell(string headerString, ref double rowHeight, bool showWarningIcon = false)
        {
            TextBlock textBlock = this.GetHeaderTextBlock(headerString, ref rowHeight);
            textBlock.Margin = new Thickness(5, 0, 0, 0);
            Border rowCell = GetContainerBorder(rowHeight);

            if (showWarningIcon)
            {
                UIElement cell = GetContentWithWarning(textBlock, true);
                rowCell.Child = cell;
            }
            else
            {
                rowCell.Child = textBlock;
            }

            return rowCell;
        }

        #region Private Methods

        /// <summary>
        /// Draws a light-grey band with an optional coloured label badge and the template name,
        /// plus a continued suffix when asked. A null row draws nothing. It breaks first when the
        /// band plus heightOffset (or MinHeightOfAreaHeader when that is 0) would not fit. For
        /// example, 100 free, a 20-high band and the default 88 cause a break.
        /// </summary>
        private void ShowTemplateHeader(DataRow datarow, bool appendContinuedText = false, double heightOffset = 0)
        {
            if (datarow == null)
            {
                return;
            }

            string tempText = " " + datarow["Name"].ToString();
            if (appendContinuedText)
            {
                tempText += ReportDocumentBase.languageManager.GetString(I18NStringKey.AreaTemplateContinued, ReportUtilities.ReportCultureInfo);
            }

            Border tempBorderVal = new Border();
            // Color must be text that ColorConverter can parse. A badge with a label longer than
            // one character is widened by 2.3 for each character.
            if (!string.IsNullOrEmpty(datarow["Color"].ToString()))
            {
                tempBorderVal.Style = ReportUtility.GetResource<Style>("AreaTemplateLabelShapeStyle");
                if (datarow["Label"].ToString().Length > 1)
                {
                    tempBorderVal.Width += datarow["Label"].ToString().Length * 2.3;
                }
                tempBorderVal.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(datarow["Color"].ToString()));
                // Two more leading spaces keep the name clear of the badge.
                tempText = "  " + tempText;
            }
            else
            {
                tempBorderVal.Visibility = Visibility.Collapsed;
            }

            TextBlock tempTextVal = new TextBlock();
            tempTextVal.Style = ReportUtility.GetResource<Style>("AreaTemplateLabelTextStyle");
            tempTextVal.Text = datarow["Label"].ToString();
            tempTextVal.FontWeight = FontWeights.Bold;
            tempBorderVal.Child = tempTextVal;

            TextBlock texttotal = new TextBlock();
            texttotal.Text = tempText;
            texttotal.Foreground = Brushes.Black;
            texttotal.FontFamily = ReportUtility.GetFontFamily("ReportFontFamilyStyle");

            // Measured at the default column width, so a very long name takes up the same wrapped
            // height it would in a data cell.
            double blockHeight = this.CalculateTextHeight(tempText);

            DockPanel tempPanel = new DockPanel();
            tempPanel.Children.Add(tempBorderVal);
            tempPanel.Children.Add(texttotal);
            tempPanel.Background = Brushes.LightGray;
            tempPanel.Height = blockHeight;

            Thickness padding = new Thickness(0.5, 0.5, 0.5, 0);

            // Only the top padding of 0.5 counts, because the bottom padding is 0.
            double elementHeight = blockHeight + padding.Top + padding.Bottom;

            double minHeight = heightOffset > 0 ? heightOffset : MinHeightOfAreaHeader;

            if ((availableheight - ReportDocument.RunningHeight) < (elementHeight + minHeight))
            {
                InsertBreak();
            }
            ReportDocument.InsertUIElement(tempPanel, availableheight, blockHeight, padding);
        }

        /// <summary>
        /// Places the scratch rows as a group: a header accessor spanning rowSpan rows (when
        /// rowSpan is not 0) plus a content accessor. The header height is the larger of 0.75 × the
        /// rows' text height and heightOfContentControl; for example, 200 of text with a minimum of
        /// 73 gives 150. The rows are added in one of three ways: all at once, all after a break,
        /// or split once across a break.
        /// </summary>
        private void DrawReportMap(int rowSpan, bool colorBackground, double heightOfContentControl, DataRow dataRow = null)
        {
            string groupName = string.Empty;
            if (dataRow != null)
            {
                groupName = dataRow["Name"].ToString();
            }

            var rowsInOrder = this.dataTable.Select();

            double totRowHeight = 0;
            for (int i = 0; i < rowsInOrder.Length; i++)
            {
                cancellationToken.ThrowIfCancellationRequested();
                totRowHeight += CalculateTextHeight(rowsInOrder[i]["Value"].ToString());
            }

            // A negative running height skips every fit test and adds all rows at once.
            if (ReportDocument.RunningHeight < 0)//In case of a single template with data that spans multiple pages..This might not be required if multi template support is required..For now lets give preference to single template
            {
                cancellationToken.ThrowIfCancellationRequested();
                CreateColumnAccessors(rowSpan, colorBackground, ((totRowHeight * .75) > heightOfContentControl) ? (totRowHeight * .75) : heightOfContentControl);
                this.FillColumnDictionary(this.accesorsList);
                ReportDocument.ColumnDictionary = this.ColumnsNameWidthDictionary;
                ReportDocument.AddRowsInGroup(rowsInOrder.ToList(), this.accesorsList, groupName, this.availableheight, 0, true, false);
                return;
            }

            // With a header, the block needs the larger of the text height and the header minimum;
            // without a header, only the text height.
            double minHeight = rowSpan != 0 ? ((totRowHeight > heightOfContentControl) ? totRowHeight : heightOfContentControl) : totRowHeight;

            if (this.availableheight - ReportDocument.RunningHeight > minHeight)
            {
                cancellationToken.ThrowIfCancellationRequested();
                CreateColumnAccessors(rowSpan, colorBackground, ((minHeight == totRowHeight) && ((totRowHeight * .75) > heightOfContentControl)) ? (totRowHeight * .75) : heightOfContentControl);

                this.FillColumnDictionary(this.accesorsList);
                ReportDocument.ColumnDictionary = this.ColumnsNameWidthDictionary;
                ReportDocument.AddRowsInGroup(rowsInOrder.ToList(), this.accesorsList, groupName, this.availableheight, 0, true, false, this.accesorsList[0]);

                // When the text is shorter than the header, the running height is corrected by the
                // difference. For example, RunningHeight 300 with 40 of text under a 73 header
                // becomes 300 − 40 + 73 = 333.
                if (this.accesorsList.Count > 1)
                {
                    if (totRowHeight < heightOfContentControl)
                    {
                        ReportDocument.RunningHeight = ReportDocument.RunningHeight - totRowHeight + heightOfContentControl;
                    }
                    return;
                }
            }
            else
            {
                // The first row or the header minimum, whichever is taller, must fit; otherwise
                // the break comes before anything is drawn.
                double minHeightForZoneForPage2 = (heightOfContentControl > CalculateTextHeight(this.dataTable.Rows[0]["Value"].ToString()) ? heightOfContentControl : CalculateTextHeight(this.dataTable.Rows[0]["Value"].ToString()));

                double requiredHeight;

                if (this.availableheight - ReportDocument.RunningHeight < minHeightForZoneForPage2)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    InsertBreak();
                    ShowTemplateHeader(dataRow, true, 0);
                    requiredHeight = ((totRowHeight * .75) > heightOfContentControl) ? (totRowHeight * .75) : heightOfContentControl;
                    CreateColumnAccessors(rowSpan, colorBackground, requiredHeight);
                    this.FillColumnDictionary(this.accesorsList);
                    ReportDocument.ColumnDictionary = this.ColumnsNameWidthDictionary;
                    ReportDocument.AddRowsInGroup(rowsInOrder.ToList(), this.accesorsList, groupName, this.availableheight, 0, true, false);
                    return;
                }

                // Rows are gathered until their total height passes the free space tempY. Those
                // gathered before the overflowing row are drawn, then a break and header follow.
                // This happens once, so all later rows go to the next page. For example, free
                // space 100 and rows of 40, 50, 30: the first two are drawn and the third goes
                // after the break.
                double tempY = this.availableheight - ReportDocument.RunningHeight;

                double tempHeight = 0;

                DataTable tempDataTable = new DataTable();
                tempDataTable.Locale = System.Globalization.CultureInfo.InvariantCulture;
                tempDataTable.Columns.Add("Value", typeof(string));
                tempDataTable.Columns.Add("Header", typeof(string));

                bool isFirstPage2 = true;
                double maxRowHeight = 0;

                foreach (DataRow datarow in this.dataTable.Rows)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    tempHeight += CalculateTextHeight(datarow["Value"].ToString());
                    if (isFirstPage2 && tempY < tempHeight)
                    {
                        foreach (DataRow rowtemp in tempDataTable.Rows)
                        {
                            CancellationToken currentToken = Singleton<ReportCancellationTokenProvider>.Instance.Token;
                            currentToken.ThrowIfCancellationRequested();
                            maxRowHeight += CalculateTextHeight(rowtemp["Value"].ToString());
                        }
                        // The piece before the break gets a header sized to its own rows and
                        // spanning exactly its row count.
                        CreateColumnAccessors(tempDataTable.Rows.Count, false, ((maxRowHeight * .75) > heightOfContentControl) ? (maxRowHeight * .75) : heightOfContentControl);

                        this.FillColumnDictionary(this.accesorsList);
                        ReportDocument.ColumnDictionary = this.ColumnsNameWidthDictionary;
                        ReportDocument.AddRowsInGroup(tempDataTable.Select().ToList(), this.accesorsList, groupName, this.availableheight, 0, true, false, this.accesorsList[0]);

                        this.InsertBreak();
                        this.ShowTemplateHeader(dataRow, true, 0);
                        tempDataTable.Rows.Clear();
                        isFirstPage2 = false;
                    }

                    DataRow tempRow = tempDataTable.NewRow();
                    tempRow["Value"] = datarow["Value"].ToString();
                    tempRow["Header"] = datarow["Header"].ToString();
                    tempDataTable.Rows.Add(tempRow);
                }

                // The rows after the split get their own header, sized and spanned in the same
                // way.
                maxRowHeight = 0;

                foreach (var v in tempDataTable.Rows)
                {
                    maxRowHeight += CalculateTextHeight((((DataRow)v)["Value"]).ToString());
                }
                
                CreateColumnAccessors(tempDataTable.Rows.Count, false, ((maxRowHeight * .75) > heightOfContentControl) ? (maxRowHeight * .75) : heightOfContentControl);
                
                this.FillColumnDictionary(this.accesorsList);
                ReportDocument.ColumnDictionary = this.ColumnsNameWidthDictionary;
                ReportDocument.AddRowsInGroup(tempDataTable.Select().ToList(), this.accesorsList, groupName, this.availableheight, 0, true, false);
            }
        }

        /// <summary>
        /// Columns are sized to the current container's column width, so multi-column pages get
        /// narrower tables.
        /// </summary>
        protected override void FillColumnDictionary(IList<IReportColumnAccessor> columnAccessors)
        {
            this.FillColumnDictionary(columnAccessors, this.columnContainer.GetColumnWidth());
        }
        /// <summary>
        /// With rowSpan 0 only the content accessor is created, so section tables can be drawn
        /// without a header column.
        /// </summary>
        private void CreateColumnAccessors(int rowSpan, bool colorBackground, double headerHeight)
        {
            this.accesorsList = new List<IReportColumnAccessor>();
            if (rowSpan != 0)
            {
                this.accesorsList.Add(new SequenceOfOperationsHeaderAccessor(rowSpan, headerHeight));
            }
            this.accesorsList.Add(new SequenceOfOperationsContentAccessor(colorBackground));
        }

        /// <summary>
        /// Removes rows but keeps the Value and Header columns, so the same table can be refilled
        /// by the next section.
        /// </summary>
        private void ResetDataRowList()
        {
            this.dataTable.Rows.Clear();
        }
        #endregion

        #region Overridden Methods

        /// <summary>
        /// Draws the page header text inset by the padding, with a rule below it across the page
        /// width minus both margins. CreateDocument measures this visual's bounds to work out the
        /// usable height.
        /// </summary>
        public override DrawingVisual GetHeaderVisual()
        {
            var drawingVisual = new DrawingVisual();
            var drawingText = this.HeaderText;

            using (DrawingContext dc = drawingVisual.RenderOpen())
            {
                //Draw Title Box
                Pen pen = GetHeaderLinePen();
                dc.DrawLine(pen, new Point(pen.Thickness / 2, pen.Thickness / 2), new Point(pen.Thickness / 2, pen.Thickness / 2));
                dc.DrawText(drawingText, new Point(headerTextPadding, headerTextPadding));
                // The rule's y is half the pen width + text height + 2 + 2 × padding − 7. For
                // example, pen 1, text 20 and padding 5 give 0.5 + 20 + 2 + 10 − 7 = 25.5.
                dc.DrawLine(pen, new Point(pen.Thickness / 2, pen.Thickness / 2 + drawingText.Height + 2 + 2 * headerTextPadding - 7), new Point(pen.Thickness / 2 + PageSize.Width - RightMargin - LeftMargin, pen.Thickness / 2 + drawingText.Height + 2 + 2 * headerTextPadding - 7));
            } 

            return drawingVisual;
        }

        #endregion

        public override void SetPageProperties()
        {
            // The stored preference value is cast straight to the page-type enum; the result
            // controls whether column breaks are allowed.
            this.pageType = (FloorPlanReportPageType)Singleton<PreferenceManager>.Instance.GetPreferenceValue(Infrastructure.Utilities.PreferenceInfoType.ReportPageSize, PreferenceTypes.Application);
            this.SetPageProperties(this.pageType);

            HeaderText = new FormattedText(ReportDocumentBase.languageManager.GetString(I18NStringKey.SequenceOfOperationsHeader, ReportUtilities.ReportCultureInfo), ReportUtilities.ReportCultureInfo, this.CurrentCultureFlowDirection, headerHeadingTypeface, headerFontSize, Brushes.Black, 1);

            //Double header height to account for two lines in header
            footerHeight = (footerFontSize + 10) * 2;
        }

        /// <summary>
        /// Computes the usable height and width, runs the first template's data set and draws the
        /// main template rows and then the area-scene rows into ReportDocument. Cancellation is
        /// checked between rows and again before returning.
        /// </summary>
        public override object CreateDocument()
        {
            this.cancellationToken = Singleton<ReportCancellationTokenProvider>.Instance.Token;
            double endFooterHeight = 0; //Right now this will be 0 as we only support header in seq ops report
            DrawingVisual drawingEndFooter = GetFooterVisual(0);
            if (drawingEndFooter != null)//else condition not required as this wuild mean that we havent called setPageProperties yet. this should not be the case
            {
                var boundsEnd = VisualTreeHelper.GetContentBounds(drawingEndFooter);
                endFooterHeight = boundsEnd.Height;
            }
            var bounds = VisualTreeHelper.GetContentBounds(this.GetHeaderVisual());
            double startFooterHeight = bounds.Height;

            // The fixed 30.5 is taken off in addition to the header, footer and margins. For
            // example, a 1056-high page with footer 0, header 30 and 48 margins gives 1056 − 0 −
            // 30 − 96 − 30.5 = 899.5.
            this.availableheight = this.PageSize.Height - endFooterHeight - startFooterHeight - TopMargin - BottomMargin - 30.5;
            this.availablewidth = this.PageSize.Width - LeftMargin - RightMargin;
            ReportDocument.ContentWidth = this.availablewidth;

            // Only the first report template is run. Its result is keyed by function-type name,
            // and both tables must be present.
            var dataSets = this.ReportTemplates[0].ExecuteDataSet();
            DataTable mainDataSet = dataSets[ReportFunctionType.SequenceOfOperationsReport.ToString()];
            DataTable areaSceneDataSet = dataSets[ReportFunctionType.AreaSceneReport.ToString()];


            int counter = 0;
            
            this.cancellationToken.ThrowIfCancellationRequested();

            // The report counts as empty only when both tables have no rows.
            this.IsEmpty = (mainDataSet.Rows.Count + areaSceneDataSet.Rows.Count) == 0;

            if (mainDataSet.Rows.Count > 0)
            {
                if (ReportDocument.RunningHeight < 0)
                {
                    ReportDocument.RunningHeight = 0;
                }

                // The flag stays true only when every row's AuditValidationResult is true. A
                // single false row sets it false, and the message is then shown when the hide
                // preference reads "0".
                bool hasValidationError = true;
                foreach (DataRow row in mainDataSet.Rows)
                {
                    if (!Convert.ToBoolean(row["AuditValidationResult"], System.Globalization.CultureInfo.InvariantCulture))
                    {
                        hasValidationError = false;
                        break;
                    }
                }

                if (((object)Singleton<PreferenceManager>.Instance.GetPreferenceValue(sequenceOfOperationsPreferenceGroup, hideBOMErrorMessagePreference, PreferenceTypes.Application)).ToString() == "0")
                {
                    if (!hasValidationError)
                    {
                        ShowBOMErrorMessage();
                    }
                }

                // The container is created after the optional message, so its start point sits
                // below the message.
                this.CreateColumnContainer();

                foreach (DataRow datarow in mainDataSet.Rows)
                {
                    this.cancellationToken.ThrowIfCancellationRequested();
                    if (counter != 0)
                    {
                        // Between templates, large portrait sheets always break. Other sizes try a
                        // section break in the container and break only when that fails.
                        if (this.pageType == FloorPlanReportPageType.LargeSheetsPortrait || !this.columnContainer.TryInsertSectionBreak(this.availableheight))
                        {
                            this.InsertBreak();
                        }
                    }
                    this.CreateBlockForTemplate(datarow);
                    counter++;
                }
            }

            // The counter shows whether main templates were drawn, and therefore whether the area
            // scenes need a separating break.
            if (areaSceneDataSet.Rows.Count > 0)
            {
                if (counter != 0)
                {
                    if (this.pageType == FloorPlanReportPageType.LargeSheetsPortrait || !this.columnContainer.TryInsertSectionBreak(this.availableheight))
                    {
                        this.InsertBreak();
                    }
                }

                if (ReportDocument.RunningHeight < 0)
                {
                    ReportDocument.RunningHeight = 0;
                }

                // A container is created here only when the main part did not already create one.
                if (mainDataSet.Rows.Count == 0)
                {
                    this.CreateColumnContainer();
                }

                foreach (DataRow datarow in areaSceneDataSet.Rows)
                {
                    this.cancellationToken.ThrowIfCancellationRequested();
                    this.CreateBlockForAreaScenes(datarow);
                    counter++;
                }

            }
            this.cancellationToken.ThrowIfCancellationRequested();
            return ReportDocument;
        }

        /// <summary>
        /// Starts a container at the current running height. Containers with more than one column
        /// get top padding so their content starts at ColumnContainerMargin; for example, a running
        /// height of 15 gives padding 25.
        /// </summary>
        private void CreateColumnContainer()
        {
            this.columnContainer = new ReportColumnContainer(availablewidth);
            this.columnContainer.StartPoint = ReportDocument.RunningHeight;
            if (this.columnContainer.NumberOfColumns > 1)
            {
                if (SequenceOfOperationsReportDocument.ColumnContainerMargin - ReportDocument.RunningHeight > 0)
                {
                    this.columnContainer.SetPadding(new Thickness(0, SequenceOfOperationsReportDocument.ColumnContainerMargin - ReportDocument.RunningHeight, 0, 0));
                }
            }
            ReportDocument.InsertColumnContainer(columnContainer);
        }

        /// <summary>
        /// Tries a column break unless the page type is LargeSheetsPortrait. A page break always
        /// creates a new container. Callers repeat the template header themselves when the break
        /// falls inside a template.
        /// </summary>
        private void InsertBreak()
        {
            if (this.pageType == FloorPlanReportPageType.LargeSheetsPortrait || !this.columnContainer.TryInsertColumnBreak())
            {
                ReportDocument.InsertPageBreak();
                this.CreateColumnContainer();
            }
        }

    }
}
