/*
 * Builds the DMX schedule as a flow report. CreateDocument takes the first report template, and
 * CreateColumnAccessors reads the view option from that template's parameters and the column
 * preference to choose the table columns. The template's DataTable is then split into groups, and
 * DrawReportMap adds each group with a page break between groups. When the view option is
 * ByEngravingNumber, rows are grouped by DMXInputLinkId under a link-and-processor heading;
 * otherwise they are grouped by AreaId under the area name. SetDescription relies on the table
 * header font size that SetPageProperties sets. GetHeaderVisual draws the title and the matching
 * description, each followed by a rule.
 */
using static Belridor.Gulliver.DomainObjects.Preferences.PreferenceEnumerations;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Defines DMX Schedule Report document.
    /// </summary>
    public class DMXScheduleReportDocument : FlowReportDocumentBase
    {
        #region Data Members

        /// <summary>
        /// Grouping mode read from the template parameter. It decides both the column set and
        /// whether CreateDocument groups by link or by area.
        /// </summary>
        DMXScheduleReportViewOptions viewOption;
        /// <summary>
        /// Bit flags from the user preference. Only the Links and Controls_Links bits are tested,
        /// and only in the area view, to decide whether a link column is added.
        /// </summary>
        DMXScheduleReportColumnOptions columnOptions;
        /// <summary>
        /// Accessors built by the most recent CreateColumnAccessors call; each call replaces them.
        /// </summary>
        IList<IReportColumnAccessor> columnAccessors;

        /// <summary>
        /// Page width between the margins less 18.14. The header adds the 18.14 back, so its rules
        /// span the full width while the table and description stay a little narrower.
        /// </summary>
        double availableContentWidth;
        double tableHeaderFontSize;
        /// <summary>
        /// Group and name under which the integer preference behind columnOptions is stored.
        /// </summary>
        const string dmxScheduleReportColumnsOptionPreferenceGroup = "ShowColumnsOptionsInDMXScheduleReport";
        const string dmxScheduleReportColumnsOptionPreferenceName = "ShowDMXScheduleReportColumnsOptions";
        double headerTableColumnHt;

        #endregion Data Members

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DMXScheduleReportDocument"/> class. 
        /// </summary>
        /// <param name="printCoverPage">
        /// Prints cover page if true else no cover page is printed.
        /// </param>
        /// <param name="isPartOfReportPackage">
        /// True if the document is printed in report package else false.
        /// </param>
        /// <param name="reportTemplates">
        /// Report templates to be printed in the report.
        /// </param>
        public DMXScheduleReportDocument(bool printCoverPage, bool isPartOfReportPackage, params ReportTemplateModelView[] reportTemplates)
            : base(printCoverPage, isPartOfReportPackage, reportTemplates)
        {
            // The cover title is the localized DMX schedule text in the report culture, drawn in
            // black at the cover heading size.
            this.CoverPageHeaderText = new FormattedText(
                languageManager.GetString(I18NStringKey.DMXSchedule, ReportUtilities.ReportCultureInfo),
                CultureInfo.CurrentCulture,
                this.CurrentCultureFlowDirection,
                this.coverPageHeaderHeadingTypeface,
                this.coverPageHeaderFontSize,
                Brushes.Black,
                1);
            // For example, an 816-wide page with margins of 48 on each side leaves 816 - 96 -
            // 18.14 = 701.86 for the table and the description.
            this.availableContentWidth = this.PageSize.Width -
                this.LeftMargin - this.RightMargin - 18.14;
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets or sets the Description for the Report.
        /// </summary>
        public FormattedText Description { get; set; }

        #endregion Properties

        #region Methods - Implementation

        /// <summary>
        /// Determines the column Accessors. 
        /// </summary>
        /// <param name="reportTemplate">
        /// The <see cref="ReportTemplateModelView"/>.
        /// </param>
        /// <returns>
        /// The <see cref="IList{IReportColumnAccessor}"/>.
        /// </returns>
        private IList<IReportColumnAccessor> CreateColumnAccessors(ReportTemplateModelView reportTemplate)
        {
            // A fresh list is built on each call, so repeated document creation does not
            // accumulate columns.
            this.columnAccessors = new List<IReportColumnAccessor>();
            // Only the view option parameter is read; other parameter types fall through the
            // switch. If no such parameter exists, viewOption keeps its earlier value, which is
            // the enum default on a new document.
            foreach (var parameterValue in reportTemplate.ReportTemplateParameterValueModelViewCollection)
            {
                switch (parameterValue.ReportFunctionParameterInfo.ParameterType)
                {
                    case ReportFunctionParameterType.DMXScheduleReportViewOption:
                        {
                            // Enum.Parse throws if the stored text is neither a member name nor a
                            // number of DMXScheduleReportViewOptions.
                            this.viewOption = (DMXScheduleReportViewOptions)Enum.Parse(typeof(DMXScheduleReportViewOptions), parameterValue.Value);
                            break;
                        }
                }
            }

            // Runs after the parse so the description text matches the view option. It also uses
            // tableHeaderFontSize, so SetPageProperties needs to have run first.
            this.SetDescription();

            // The preference is stored as an integer and cast directly to the flags enum. Bits
            // other than the two tested below have no effect here.
            this.columnOptions = (DMXScheduleReportColumnOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue(
                                        dmxScheduleReportColumnsOptionPreferenceGroup,
                                        dmxScheduleReportColumnsOptionPreferenceName,
                                        Belridor.Gulliver.InfoObjects.ReferenceInfo.PreferenceTypes.Int);
            // Link view shows channel, zone and control type. The link already appears in the
            // group heading, so no link column is added.
            if (this.viewOption == DMXScheduleReportViewOptions.ByEngravingNumber)
            {
                this.columnAccessors.Add(new DMXScheduleChannelNumberAccessor());
                this.columnAccessors.Add(new DMXScheduleZoneAccessor());
                this.columnAccessors.Add(new DMXScheduleControlTypeAccessor());
            }
            else
            {
                // Area view puts zone name first. A link column is appended when all bits of
                // either Links or Controls_Links are set; for example, options that include Links
                // give four columns.
                this.columnAccessors.Add(new DMXScheduleZoneNameAccessor());
                this.columnAccessors.Add(new DMXScheduleChannelNumberAccessor());
                this.columnAccessors.Add(new DMXScheduleControlTypeAccessor());
                if ((this.columnOptions & DMXScheduleReportColumnOptions.Links) == DMXScheduleReportColumnOptions.Links
                    || (this.columnOptions & DMXScheduleReportColumnOptions.Controls_Links) == DMXScheduleReportColumnOptions.Controls_Links)
                {
                    this.columnAccessors.Add(new DMXInputLinkAccessor());
                }
            }

            return this.columnAccessors;
        }

        /// <summary>
        /// Creates the Document.
        /// </summary>
        /// <returns>
        /// The <see cref="object"/>.
        /// </returns>
        public override object CreateDocument()
        {
            // Ids of groups already drawn, so each link or area is emitted once, no matter how
            // many rows it has.
            List<uint> dmxInputLinkIdList = new List<uint>();
            List<uint> areaIdList = new List<uint>();
            // The table is laid out to the narrower width computed in the constructor.
            this.ReportDocument.ContentWidth = this.availableContentWidth;
            ReportTemplateModelView reportTemplate = null;
            if (ReportTemplates != null && ReportTemplates.Count > 0)
            {
                reportTemplate = ReportTemplates[0];
            }

            // Columns are registered with the document before any rows, in the order the accessors
            // were added.
            var accesorsList = this.CreateColumnAccessors(reportTemplate);
            this.ReportDocument.AddColumns(accesorsList);
            // Execute runs the template query. A null or row-less result marks the report empty
            // instead of drawing anything.
            var dataTableResults = reportTemplate.Execute();
            if (dataTableResults != null && dataTableResults.Rows.Count > 0)
            {
                if (this.viewOption == DMXScheduleReportViewOptions.ByEngravingNumber)
                {
                    int rowCount = 0;
                    // Walks the rows in table order. The first row with a new link id triggers one
                    // group holding every row with that id, including rows further down the table.
                    foreach (DataRow row in dataTableResults.Rows)
                    {
                        uint tempDmxInputLinkId = Convert.ToUInt32(row["DMXInputLinkId"]);
                        string tempDmxInputLinkName = row["DMXInputLinkName"].ToString();
                        string tempProcessorName = row["ProcessorName"].ToString();
                        if (!dmxInputLinkIdList.Contains(tempDmxInputLinkId))
                        {
                            // rowCount counts groups in this branch, so a page break separates
                            // links but none comes before the first link.
                            if (rowCount != 0)
                            {
                                this.ReportDocument.InsertPageBreak();
                            }

                            rowCount++;

                            dmxInputLinkIdList.Add(tempDmxInputLinkId);
                            // DataTable.Select with a numeric filter such as DMXInputLinkId=7
                            // returns all rows of that link in table order.
                            var linkRows = dataTableResults.Select("DMXInputLinkId=" + tempDmxInputLinkId);
                            // Two-line heading: the localized Link label and link name, then the
                            // Processor label and processor name. For example, link L1 on
                            // processor P1 gives "Link L1" over "Processor P1".
                            string header = string.Format(
                                "{0} {1}\n{2} {3}",
                                languageManager.GetString(I18NStringKey.Link, ReportUtilities.ReportCultureInfo),
                                tempDmxInputLinkName,
                                languageManager.GetString(I18NStringKey.Processor, ReportUtilities.ReportCultureInfo),
                                tempProcessorName);

                            this.DrawReportMap(linkRows.ToList(), accesorsList, header);
                        }
                    }
                }
                else
                {
                    int rowCount = 0;
                    foreach (DataRow row in dataTableResults.Rows)
                    {
                        if (rowCount != 0)
                        {
                            this.ReportDocument.InsertPageBreak();
                        }

                        rowCount++;
                        // Each area id is drawn only once. Its group holds every row with that
                        // AreaId and takes its title from the AreaName of the row where the id was
                        // first met.
                        uint tempAreaId = Convert.ToUInt32(row["AreaId"]);
                        if (!areaIdList.Contains(tempAreaId))
                        {
                            areaIdList.Add(tempAreaId);
                            DataRow[] areaRows = dataTableResults.Select("AreaId=" + tempAreaId);
                            this.DrawReportMap(areaRows.ToList(), accesorsList, row["AreaName"].ToString());
                        }
                    }
                }
            }
            else
            {
                // With no rows, the document is returned with its columns only and flagged as
                // empty.
                IsEmpty = true;
            }

            return this.ReportDocument;
        }

        /// <summary>
        /// Adds one group, sized to the space a page leaves for the table: page height minus
        /// footer, header, both margins and 30.5. For example, with no footer visual and a 90-high
        /// header, 1056 - 0 - 90 - 48 - 48 - 30.5 = 839.5.
        /// </summary>
        private void DrawReportMap(List<DataRow> reportItems, IList<IReportColumnAccessor> accesorsList, string header)
        {
            double footerHeight = 0;
            // Footer height is measured from the drawn visual and stays 0 when no footer visual is
            // returned.
            Visual footerVisual = GetFooterVisual(0);
            if (footerVisual != null)
            {
                Rect footerBounds = VisualTreeHelper.GetContentBounds(footerVisual);
                footerHeight = footerBounds.Height;
            }

            // The header is redrawn here only to measure it. Its height includes the description,
            // so a wrapped description leaves less room for rows.
            Rect headerBounds = VisualTreeHelper.GetContentBounds(GetHeaderVisual());
            var headerHeight = headerBounds.Height;
            var height = this.PageSize.Height - footerHeight - headerHeight - TopMargin - BottomMargin - 30.5;

            // The column width dictionary is rebuilt from the accessors and handed to the document
            // before every group.
            this.FillColumnDictionary(accesorsList);
            this.ReportDocument.ColumnDictionary = this.ColumnsNameWidthDictionary;
            this.ReportDocument.AddRowsInGroup(reportItems, accesorsList, header, height);
        }

        /// <summary>
        /// Set the Page Properties like Margin,Page Size,Padding,page orientation.
        /// </summary>
        public override void SetPageProperties()
        {
            // Base setup runs first, so the header text and footer height assigned below are the
            // values that remain.
            base.SetPageProperties();

            this.tableHeaderFontSize = ReportUtility.GetFontSize("ReportColumnFontStyle");
            // Height for a two-line column header. For example, font size 12 and padding 5 give 12
            // * 2 + 5 * 4 = 44.
            this.headerTableColumnHt = tableHeaderFontSize * 2 + headerTextPadding * 2 * 2;

            // The page header title is the same localized DMX schedule text as the cover, drawn at
            // the regular header size.
            this.HeaderText = new FormattedText(
                                languageManager.GetString(I18NStringKey.DMXSchedule, ReportUtilities.ReportCultureInfo),
                                CultureInfo.CurrentCulture,
                                this.CurrentCultureFlowDirection, // set this differently if language is Arabic
                                this.headerHeadingTypeface,
                                this.headerFontSize,
                                Brushes.Black,
                                1);

            // Footer area is sized for two lines. For example, footer font 8 gives (8 + 10) * 2 =
            // 36.
            footerHeight = (this.footerFontSize + 10) * 2;
        }

        /// <summary>
        /// Builds the header description from the localized Description label, followed by the
        /// by-link text for ByEngravingNumber or the by-zone text otherwise. It uses the header
        /// typeface at the table header size.
        /// </summary>
        private void SetDescription()
        {
            if (viewOption == DMXScheduleReportViewOptions.ByEngravingNumber)
            {
                this.Description = new FormattedText(
                            $"{languageManager.GetString(I18NStringKey.HL__Description, ReportUtilities.ReportCultureInfo)} {languageManager.GetString(I18NStringKey.DMXSchedule_By_DMXInputLinkInReport_Description, ReportUtilities.ReportCultureInfo)}",
                                        CultureInfo.CurrentCulture,
                                        this.CurrentCultureFlowDirection, // set this differently if language is Arabic
                                        this.headerHeadingTypeface,
                                        this.tableHeaderFontSize,
                                        Brushes.Black,
                                        1);
            }
            else
            {
                this.Description = new FormattedText(
                            $"{languageManager.GetString(I18NStringKey.HL__Description, ReportUtilities.ReportCultureInfo)} {languageManager.GetString(I18NStringKey.DMXSchedule_By_ZoneInReport_Description, ReportUtilities.ReportCultureInfo)}",
                                        CultureInfo.CurrentCulture,
                                        this.CurrentCultureFlowDirection, // set this differently if language is Arabic
                                        this.headerHeadingTypeface,
                                        this.tableHeaderFontSize,
                                        Brushes.Black,
                                        1);
            }

            // Wrapping at the content width lets a long description run over several lines.
            // Description.Height then grows, and GetHeaderVisual moves its last rule to match.
            this.Description.MaxTextWidth = this.availableContentWidth;
        }

        /// <summary>
        /// Gets the drawing for the header.
        /// </summary>
        /// <returns>
        /// The <see cref="DrawingVisual"/>.
        /// </returns>
        public override DrawingVisual GetHeaderVisual()
        {
            // Adds back the 18.14 subtracted in the constructor, so the rules reach the full width
            // between the margins.
            double linePos = this.availableContentWidth + 18.14;

            DrawingVisual drawingVisual = new DrawingVisual();
            using (DrawingContext drawingContext = drawingVisual.RenderOpen())
            {
                var headerLinePen = this.GetHeaderLinePen();
                drawingContext.DrawLine(
                    headerLinePen,
                    new Point(
                        headerLinePen.Thickness / 2, headerLinePen.Thickness / 2),
                    new Point(
                        headerLinePen.Thickness / 2, headerLinePen.Thickness / 2));
                // Title is drawn at the padding offset from the top-left corner.
                drawingContext.DrawText(
                    this.HeaderText,
                    new Point(this.headerTextPadding, this.headerTextPadding));

                // Rule under the title, placed 7 units above the bottom of the padded title box.
                drawingContext.DrawLine(
                    headerLinePen,
                    new Point(
                        headerLinePen.Thickness / 2, headerLinePen.Thickness / 2 + HeaderText.Height + 2 * this.headerTextPadding - 7),
                    new Point(
                        headerLinePen.Thickness / 2 + linePos, headerLinePen.Thickness / 2 + HeaderText.Height + 2 * this.headerTextPadding - 7));

                // The description starts just below that rule, at title height plus three paddings
                // less 12.
                drawingContext.DrawText(
                    this.Description,
                    new Point(this.headerTextPadding, headerLinePen.Thickness / 2 + HeaderText.Height + 2 * this.headerTextPadding - 12 + this.headerTextPadding));

                // When the description is taller than the title, as a wrapped one usually is, the
                // closing rule is pulled up by 22 instead of 10. For example, with a title of 20,
                // a description of 30 and padding 5, the rule sits at 30 * 2 + 15 - 22 = 53 plus
                // half the pen thickness.
                var linePosOffsetHgt = this.Description.Height > HeaderText.Height ? 22 : 10;
                drawingContext.DrawLine(
                    headerLinePen,
                    new Point(
                        headerLinePen.Thickness / 2, headerLinePen.Thickness / 2 + Description.Height * 2 + 3 * this.headerTextPadding - linePosOffsetHgt),
                    new Point(
                            headerLinePen.Thickness / 2 + linePos, headerLinePen.Thickness / 2 + Description.Height * 2 + 3 * this.headerTextPadding - linePosOffsetHgt));
            }

            // A new visual is built on every call, which is what lets DrawReportMap measure the
            // current header.
            return drawingVisual;
        }

        #endregion Methods - Implementation
    }
}
