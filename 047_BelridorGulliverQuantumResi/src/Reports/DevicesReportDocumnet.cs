/*
 * Lays out the devices report as a paged flow document and as CSV. CreateDocument builds the
 * column list, which also stores the view option and user column flags, runs the first report
 * template, then draws one table group per distinct area id or processor id. DrawReportMap sizes
 * each group from the page height minus header, footer, margins and any template-area warning.
 * CreateColumnAccessors must run before the grouping loop, which reads the viewOption it sets.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Documents;
using PreferenceEnumerations = Belridor.Gulliver.DomainObjects.Preferences.PreferenceEnumerations;


namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Rows come from ReportTemplates[0].Execute(); each accessor reads its own named column from
    /// those rows, so the query result must carry every column the chosen accessors name.
    /// </summary>
    public class DevicesReportDocumnet : FlowReportDocumentBase
    {
        #region Constants & Enums

        public const string DefaultReportData = "--";

        #endregion Constants & Enums

        #region Construction & Finalization

        public DevicesReportDocumnet(bool printCoverPage,
                                  bool isPartOfReportPackage,
                                  params ReportTemplateModelView[] reportTemplates)
            : base(printCoverPage, isPartOfReportPackage, reportTemplates)
        {
            // The cover title text uses the report culture but formats with the current culture;
            // availableContentWidth set below is read later by CreateDocument and GetHeaderVisual.
            CoverPageHeaderText = new FormattedText(languageManager.GetString(I18NStringKey.Ruby_Reports_DevicesReport, ReportUtilities.ReportCultureInfo), System.Globalization.CultureInfo.CurrentCulture, this.CurrentCultureFlowDirection, this.coverPageHeaderHeadingTypeface, this.coverPageHeaderFontSize, System.Windows.Media.Brushes.Black, 1.0);

            //The '- 18.14'(sizeof 1 char) in the following expression is to avoid the text wrapping to the next line.
            availableContentWidth = PageSize.Width - this.LeftMargin - this.RightMargin - 18.14;
        }

        #endregion Construction & Finalization

        #region Methods

        /// <summary>
        /// Builds the printed columns in a fixed order and stores viewOption and columnOptions.
        /// Example: flags ActivationStatus, PanelName and ProcessorIP give Device name, Type,
        /// Serial, Status, Panel, IP by area, but Area name, Device name, Type, Serial, Status by
        /// processor.
        /// </summary>
        private IList<IReportColumnAccessor> CreateColumnAccessors(ReportTemplateModelView reportTemplate)
        {
            
            // set the columns based on the reporttemplate
            columnAccessors = new List<IReportColumnAccessor>();
            
            // Only DevicesReportViewOption parameters matter; if several exist the last one wins, and if none
            // exists viewOption keeps its previous value, the enum's zero value on first use.
            foreach (ReportTemplateParameterValueModelView reportParam in reportTemplate.ReportTemplateParameterValueModelViewCollection)
            {
                if (reportParam.ReportFunctionParameterInfo.ParameterType == Infrastructure.ReportingFramework.ReportFunctionParameterType.DevicesReportViewOption)
                {
                    // Enum.Parse expects a DevicesReportViewOptions member name or number and
                    // throws otherwise.
                    viewOption = (PreferenceEnumerations.DevicesReportViewOptions)Enum.Parse(typeof(PreferenceEnumerations.DevicesReportViewOptions), reportParam.Value);      
                }
            }
            
           // The user preference holds a set of DevicesReportColumnOptions flags, each tested
           // below with a bitwise AND.
           columnOptions = (Belridor.Gulliver.DomainObjects.Preferences.PreferenceEnumerations.DevicesReportColumnOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue(
                                       "ShowColumnsOptionsInDevicesReport",
                                       "ShowDevicesReportColumnsOptions",
                                       PreferenceTypes.User);

            if (viewOption == PreferenceEnumerations.DevicesReportViewOptions.View_By_Processor)
            {   
                // The by-processor view mixes devices from many areas in one group, so the area
                // name becomes a column; the by-area view puts it in the group header instead.
                this.columnAccessors.Add(new DevicesReportAreaNameAccessor());
            }
            
            this.columnAccessors.Add(new DevicesReportDeviceNameAccessor());
            this.columnAccessors.Add(new DevicesReportDeviceTypeAccessor());
            this.columnAccessors.Add(new DevicesReportSerialNumberAccessor());
            
            if ((columnOptions & PreferenceEnumerations.DevicesReportColumnOptions.ActivationStatus ) == PreferenceEnumerations.DevicesReportColumnOptions.ActivationStatus)
            {
                this.columnAccessors.Add(new DevicesReportActivationStatusAccessor());
            }

            // Equipment room, panel and processor are left out of the by-processor view because
            // its group header already joins those three values.
            if (viewOption != PreferenceEnumerations.DevicesReportViewOptions.View_By_Processor)
            {
                if ((columnOptions & PreferenceEnumerations.DevicesReportColumnOptions.EquipmentRoom) == PreferenceEnumerations.DevicesReportColumnOptions.EquipmentRoom)
                {
                   this.columnAccessors.Add(new DevicesReportEquipmentRoomAccessor());
                }

                if ((columnOptions & PreferenceEnumerations.DevicesReportColumnOptions.PanelName) == PreferenceEnumerations.DevicesReportColumnOptions.PanelName)
                {
                   this.columnAccessors.Add(new DevicesReportPanelAccessor());
                }

                if ((columnOptions & PreferenceEnumerations.DevicesReportColumnOptions.ProcessorName) == PreferenceEnumerations.DevicesReportColumnOptions.ProcessorName)
                {
                   this.columnAccessors.Add(new DevicesReportProcessorAccessor());
                }
            }

            // The link is the only optional location column shown in both views.
            if ((columnOptions & PreferenceEnumerations.DevicesReportColumnOptions.ProcessorLink) == PreferenceEnumerations.DevicesReportColumnOptions.ProcessorLink)
            {
                this.columnAccessors.Add(new DevicesReportProcessorLinkAccessor());
            }

            // IP is likewise left out of the by-processor view, whose group header ends with the
            // processor IP.
            if ((columnOptions & PreferenceEnumerations.DevicesReportColumnOptions.ProcessorIP) == PreferenceEnumerations.DevicesReportColumnOptions.ProcessorIP && viewOption != PreferenceEnumerations.DevicesReportViewOptions.View_By_Processor)
            {
                this.columnAccessors.Add(new DevicesReportProcessorIPAccessor());
            }

            return this.columnAccessors;
        }

        /// <summary>
        /// Returns every column, ignoring view and preferences, for the CSV export; it also
        /// replaces the columnAccessors field.
        /// </summary>
        private IList<IReportColumnAccessor> CreateAllColumnAccessors(ReportTemplateModelView reportTemplate)
        {
            // set the columns based on the reporttemplate
            columnAccessors = new List<IReportColumnAccessor>();
            columnAccessors.Add(new DevicesReportAreaNameAccessor());
            columnAccessors.Add(new DevicesReportDeviceNameAccessor());
            columnAccessors.Add(new DevicesReportDeviceTypeAccessor());
            columnAccessors.Add(new DevicesReportSerialNumberAccessor());
            columnAccessors.Add(new DevicesReportActivationStatusAccessor());
            columnAccessors.Add(new DevicesReportEquipmentRoomAccessor());
            columnAccessors.Add(new DevicesReportPanelAccessor());
            columnAccessors.Add(new DevicesReportProcessorAccessor());
            columnAccessors.Add(new DevicesReportProcessorLinkAccessor());
            columnAccessors.Add(new DevicesReportProcessorIPAccessor());

            return this.columnAccessors;
        }

        /// <summary>
        /// Draws Reportmap.
        /// </summary>
        private void DrawReportMap(List<DataRow> reportItems, IList<IReportColumnAccessor> accesorsList, string header)
        {
            //Get the height of the footer            
            double footerHeight = 0;

            // Only the footer of page 0 is measured; without a footer visual the footer height
            // stays 0.
            var footerVisual = this.GetFooterVisual(0);
            if (footerVisual != null)
            {
               footerHeight = VisualTreeHelper.GetContentBounds(footerVisual).Height;
            }

            //Get the height of the header
            double headerHeight = VisualTreeHelper.GetContentBounds(GetHeaderVisual()).Height;
      
            double templateWarningHt = 0;
            var projectList = Project.Fetch();
            var areaList = projectList.GetDomains()[0].GetAllAreas();

            // When any area of the first domain is a template area, the warning control's styled
            // height is reserved, matching the space ShowTemplateWarningMessage takes.
            if (areaList.Any(a => a.IsTemplateArea))
            {
               //This is a ContentControl
                FrameworkElement content = new ContentControl();               
                content.Style = ReportUtility.GetResource<Style>("GenerateTemplatesWarningMessageStyle");

                templateWarningHt = content.Height;
            }

            // Height left for rows. Example: page 1056, footer 40, header 50, no warning, margins
            // 48 and 48 give 1056 - 40 - 50 - 0 - 96 - 30.5 = 839.5.
            double availableHeight = PageSize.Height - footerHeight - headerHeight - templateWarningHt - this.TopMargin - this.BottomMargin - 30.5;
               
            //Need to reset this as the defaut values in columns are changed in AddColumns method (method of base class) based on the height of the reports.
            base.FillColumnDictionary(accesorsList);
            this.ReportDocument.ColumnDictionary = ColumnsNameWidthDictionary;
            // The group's header text, rows and computed height budget go to the document in one
            // call per group.
            this.ReportDocument.AddRowsInGroup(reportItems, accesorsList, header, availableHeight);           
        }

        /// <summary>
        /// Groups the first template's rows by AreaName text for the CSV export, so areas with the
        /// same name share one list; with no template or no result the dictionary is empty.
        /// </summary>
        private IDictionary<string, List<DataRow>> GetDeviceInfoDictionary()
        {
            IDictionary<string, List<DataRow>> reportValues = new Dictionary<string, List<DataRow>>();
            DataTable reportData = null;
            if (ReportTemplates != null && ReportTemplates.Count > 0)
            {
                reportData = ReportTemplates[0].Execute();
            }

            if (reportData != null)
            {
                foreach (DataRow dr in reportData.Rows)
                {
                    string key = dr["AreaName"].ToString();

                    if (!reportValues.Keys.Contains(key))
                    {
                        reportValues.Add(key, new List<DataRow>());
                    }

                    reportValues[key].Add(dr);
                }
            }

            return reportValues;
        }

        /// <summary>
        /// Adds the template-area warning as a block before any table and raises RunningHeight by
        /// its styled height, the same height DrawReportMap subtracts from each group's budget.
        /// </summary>
        private void ShowTemplateWarningMessage()
        {
            //This is a ContentControl
            var content = new ContentControl();
            content.Style = ReportUtility.GetResource<Style>("GenerateTemplatesWarningMessageStyle");
            ReportDocument.FlowDocument.Blocks.Add(new BlockUIContainer(content));
            this.ReportDocument.RunningHeight += content.Height;
        }

        /// <summary>
        /// Example: a column font size of 12 and header padding of 4 give a header row height of 12
        /// + 8 = 20; a footer font size of 10 gives a footer height of (10 + 10) * 2 = 40.
        /// </summary>
        public override void SetPageProperties()
        {
            //this values used for setting the height of the report table columns.
            base.SetPageProperties();
            tableHeaderFontSize = ReportUtility.GetFontSize("ReportColumnFontStyle");
            headerTableColumnHt = tableHeaderFontSize + this.headerTextPadding * 2;
            HeaderText = new FormattedText(languageManager.GetString(I18NStringKey.Ruby_Reports_DevicesReport, ReportUtilities.ReportCultureInfo), System.Globalization.CultureInfo.CurrentCulture, this.CurrentCultureFlowDirection, this.headerHeadingTypeface, this.headerFontSize, System.Windows.Media.Brushes.Black, 1.0);
            this.footerHeight = (this.footerFontSize + 10) * 2;
        }
        /// <summary>
        /// Creates the report document.
        /// </summary>
        /// <returns>
        /// The report document
        /// </returns>
        public override object CreateDocument()
        {
            // The shared token is checked between stages and for every row; a cancelled request
            // throws OperationCanceledException out of this method.
            CancellationToken cancelToken = Singleton<ReportCancellationTokenProvider>.Instance.Token;

            ReportDocument.ContentWidth = availableContentWidth;
            
            ReportTemplateModelView reportTemplate = null;
            if (ReportTemplates != null && ReportTemplates.Count > 0)
            {
                reportTemplate = ReportTemplates[0];
            }

            cancelToken.ThrowIfCancellationRequested();

            // Must run before the row loop: it sets viewOption, which picks the grouping below.
            IList<IReportColumnAccessor> accesorsList = this.CreateColumnAccessors(reportTemplate);

            cancelToken.ThrowIfCancellationRequested();

            ReportDocument.AddColumns(accesorsList);

            DataTable reportData = reportTemplate.Execute();

            cancelToken.ThrowIfCancellationRequested();

            // With no rows the report is marked empty and returned without tables.
            if (reportData != null && reportData.Rows.Count > 0)
            {
                var projectList  = Project.Fetch();
                var areaList = projectList.GetDomains()[0].GetAllAreas();

                // The warning is shown once at the top, and only when there are rows.
                if (areaList.Any(a => a.IsTemplateArea))
                {
                  ShowTemplateWarningMessage();
                }

                // Holds the ids of groups already drawn, area ids in the by-area view and
                // processor ids in the by-processor view; only its keys are consulted.
                Dictionary<int, string> areaIdDict = new Dictionary<int, string>();
                foreach (DataRow row in reportData.Rows)
                {
                    cancelToken.ThrowIfCancellationRequested();
                    // Each distinct area id draws one group on its first row. Example: rows with
                    // area ids 7, 3, 7 draw group 7, then group 3, and skip the third row; groups
                    // follow first appearance in the result.
                    if (viewOption == PreferenceEnumerations.DevicesReportViewOptions.View_By_Area)
                    {
                        string areaHeaderName = row[DomainObjects.Reports.ReportConstants.DevicesReportColumns.AreaName.Text].ToString();
                        int areaId = Convert.ToInt32(row[DomainObjects.Reports.ReportConstants.DevicesReportColumns.AreaId.Text]);
                        if (!areaIdDict.ContainsKey(areaId))
                        {
                            areaIdDict.Add(areaId, areaId.ToString());
                            DataRow[] areaRows = reportData.Select(DomainObjects.Reports.ReportConstants.DevicesReportColumns.AreaId.Text + "=" + areaId.ToString());
                            // Group rows are sorted by processor name; Field<string> turns DBNull
                            // into null, and the default string order puts those unassigned
                            // devices first.
                            DrawReportMap(areaRows.AsEnumerable().OrderBy(column => column.Field<string>(DomainObjects.Reports.ReportConstants.DevicesReportColumns.Processor.Text)).ToList(), accesorsList, areaHeaderName);
                        }
                    }
                    else if (viewOption == PreferenceEnumerations.DevicesReportViewOptions.View_By_Processor)
                    {
                        string processorHeaderName;
                        int processorId;
                        // Devices without a processor share id -1 and the localized unassigned
                        // header, so they form one group.
                        if (row[DomainObjects.Reports.ReportConstants.DevicesReportColumns.Processor.Text].Equals(System.DBNull.Value))
                        {
                            processorHeaderName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Ruby_Notification_UnassignedProcessor);
                            processorId = -1;
                        }
                        else
                        {
                            // Header joins equipment room, panel and processor with backslashes,
                            // then the IP after a dash, e.g. Room A\Panel 1\Proc 1 followed by a
                            // dash and the IP.
                            processorHeaderName = row[DomainObjects.Reports.ReportConstants.DevicesReportColumns.EquipmentRoom.Text].ToString() + "\\" +
                                                  row[DomainObjects.Reports.ReportConstants.DevicesReportColumns.Panel.Text].ToString() + "\\" +
                                                  row[DomainObjects.Reports.ReportConstants.DevicesReportColumns.Processor.Text].ToString() + " - " +
                                                  row[DomainObjects.Reports.ReportConstants.DevicesReportColumns.ProcessorIP.Text].ToString();
                            processorId = Convert.ToInt32(row[DomainObjects.Reports.ReportConstants.DevicesReportColumns.ProcessorId.Text]);
                        }
                        if (!areaIdDict.ContainsKey(processorId))
                        {
                            areaIdDict.Add(processorId, processorId.ToString());
                            // Selects all rows with this processor id by a DataTable filter
                            // expression, then sorts them like the area groups.
                            DataRow[] processorRows = reportData.Select(DomainObjects.Reports.ReportConstants.DevicesReportColumns.ProcessorId.Text + "=" + processorId.ToString());
                            DrawReportMap(processorRows.AsEnumerable().OrderBy(column => column.Field<string>(DomainObjects.Reports.ReportConstants.DevicesReportColumns.Processor.Text)).ToList(), accesorsList, processorHeaderName);
                        }
                    }
               }

                cancelToken.ThrowIfCancellationRequested();
            }
            else
            {
                IsEmpty = true;
            }

            return ReportDocument;
        }
        
        public override DrawingVisual GetHeaderVisual()
        {
            // Text sits one padding below the top; the underline spans the content width plus the
            // 18.14 the constructor subtracted, reaching from margin to margin.
            var actualTextPositionFromBottom = this.headerTextPadding;
            var lineLength = availableContentWidth + 18.14;
            DrawingVisual dw = new DrawingVisual();

            using (DrawingContext cont = dw.RenderOpen())
            {
                Brush brush = this.GetHeaderDrawingBrush();
                Pen headerLinePen = this.GetHeaderLinePen();
                cont.DrawLine(headerLinePen, new Point(headerLinePen.Thickness / 2, headerLinePen.Thickness / 2), new Point(headerLinePen.Thickness / 2, headerLinePen.Thickness / 2));
                cont.DrawText(this.HeaderText, new Point(this.headerTextPadding, actualTextPositionFromBottom));
                // Underline height: half the pen thickness plus text height plus twice the
                // padding, less 7; thickness 2, height 20, padding 5 give 1 + 20 + 10 - 7 = 24.
                // DrawReportMap measures this visual, so changes here alter each group's row
                // budget.
                cont.DrawLine(headerLinePen, new Point(headerLinePen.Thickness / 2, headerLinePen.Thickness / 2 + this.HeaderText.Height + 2 * headerTextPadding - 7), new Point(headerLinePen.Thickness / 2 + lineLength, headerLinePen.Thickness / 2 + this.HeaderText.Height + 2 * headerTextPadding-7));
            }

            return dw;
        }

        /// <summary>
        /// CSV gets one flat table of all columns: format heading, header info, the template
        /// warning when needed, the rows, a blank line and the footer. The base WriteReport then
        /// runs for every writer type, CSV included.
        /// </summary>
        protected override object WriteReport(IList<IReportColumnAccessor> columnAccessors, IReportWriter reportWriter)
        {
            // A Csv type is taken to mean a CsvWriter, whose encoding is set to UTF-8 before
            // anything is written.
            if (reportWriter.Type.Equals(WriteTo.Csv))
            {
                ((CsvWriter)reportWriter).FileEncoding = System.Text.Encoding.UTF8;

                var reportFormationHeading = languageManagerUI.GetString(I18NStringKey.HWS_REPORTS_ReportFormat_MsgDevice_ReportStructure, ReportUtilities.ReportCultureInfo);
                IList<IReportColumnAccessor> columnAccessorList = null;
                reportWriter.AppendData(reportFormationHeading + System.Environment.NewLine + System.Environment.NewLine, false);
                string info = ReportUtility.GetReportHeaderForCSV();
                reportWriter.AppendData(info, false);
                var overallList = new List<DataRow>();

                var projectList = Project.Fetch();
                var areaList = projectList.GetDomains()[0].GetAllAreas();

                if (areaList.Any(a => a.IsTemplateArea))
                   {
                        var templateMsg = languageManagerUI.GetString(I18NStringKey.HWS_REPORTS_MESSAGE_DEVICES_NOT_GENERATED, ReportUtilities.ReportCultureInfo) + " " +
                                      languageManagerUI.GetString(I18NStringKey.HWS_REPORTS_MESSAGE_MANUALLY_ADD_DEVICES, ReportUtilities.ReportCultureInfo) + System.Environment.NewLine + System.Environment.NewLine;

                        reportWriter.AppendData(templateMsg, false);
                }


                // Rows are regrouped by area name whatever the printed view option, and written
                // area by area.
                var reportValues = this.GetDeviceInfoDictionary();
                if (reportValues.Count > 0)
                {
                    // The column list is built only when rows exist; otherwise it stays null and
                    // DrawTable gets an empty row list.
                    columnAccessorList = this.CreateAllColumnAccessors(ReportTemplates[0]);
                }

                foreach (var key in reportValues.Keys)
                {
                    overallList.AddRange(reportValues[key]);
                }          

                reportWriter.DrawTable(overallList, columnAccessorList, string.Empty, false);

                reportWriter.AppendData(System.Environment.NewLine, false);

                reportWriter.AppendData(ReportUtility.GetReportFooterForCsv(), false);
            }

            return base.WriteReport(columnAccessors, reportWriter);
        }


        #endregion Methods

        #region Properties

        public override ExportTo ExportFormats
        {
            get
            {                
                return base.ExportFormats | ExportTo.Csv;
            }
        }

        #endregion Properties

        #region Fields

        /// <summary>
        /// Printable width between margins less 18.14, set in the constructor; read by
        /// CreateDocument and, with 18.14 added back, by GetHeaderVisual.
        /// </summary>
        private double availableContentWidth;
        /// <summary>
        /// Last list built by either Create method; each call replaces it.
        /// </summary>
        private IList<IReportColumnAccessor> columnAccessors;
        /// <summary>
        /// Set by CreateColumnAccessors from the template's ViewType parameter and read by
        /// CreateDocument's grouping loop.
        /// </summary>
        private PreferenceEnumerations.DevicesReportViewOptions viewOption;
        private PreferenceEnumerations.DevicesReportColumnOptions columnOptions;
        private double tableHeaderFontSize;
        private double headerTableColumnHt;

        #endregion
    }
}
