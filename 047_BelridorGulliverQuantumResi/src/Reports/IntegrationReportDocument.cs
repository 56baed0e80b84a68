/*
 * Builds the integration report as a paginated flow document and as CSV, one table per report
 * template. For each template, CreateColumnAccessors picks a column set from the template's
 * function type, and the template's Execute call supplies the rows. CreateDocument lays those rows
 * out through DrawReportMap, while WriteReport streams them to a CSV writer. Two pieces of shared
 * state shape every table: the product configuration decides whether integration ID columns exist,
 * and the component-information preference decides both the device columns and the page height
 * DrawReportMap allows. HeaderText, which GetHeaderVisual draws, is set in SetPageProperties.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Integration report document that adds CSV export and supplies its own document building, CSV
    /// writing and page header drawing.
    /// </summary>
    public class IntegrationReportDocument : FlowReportDocumentBase
    {
        /// <summary>
        /// Preference group and key for showing device component columns, read by
        /// CreateDeviceColumnAccessors and DrawReportMap. DeviceNameDataAccessor declares the same
        /// two strings separately, so all three places must change together.
        /// </summary>
        private const string integrationReportPreferenceGroup = "IntegrationReportPreferences";
        private const string displayComponentInformationPreference = "DisplayIntegrationReportComponentInformation";

        /// <summary>
        /// Passes the options to the base and sets the cover page heading to the localized
        /// integration report title, looked up in the report culture.
        /// </summary>
        public IntegrationReportDocument(bool printCoverPage, bool isPartOfReportPackage, params ReportTemplateModelView[] reportTemplates)
            : base(printCoverPage, isPartOfReportPackage, reportTemplates)
        {
            CoverPageHeaderText = new FormattedText(languageManager.GetString(I18NStringKey.Integration_Report_Header, ReportUtilities.ReportCultureInfo),
                   System.Globalization.CultureInfo.CurrentCulture, CurrentCultureFlowDirection, coverPageHeaderHeadingTypeface, coverPageHeaderFontSize, Brushes.Black, 1);

        }

        #region Data accessors creation section

        /// <summary>
        /// Variable table columns: variable name, then integration ID when the product shows it,
        /// then ID.
        /// </summary>
        private IList<IReportColumnAccessor> CreateVariableColumnAccessors()
        {
            IList<IReportColumnAccessor> columnAccessors = new List<IReportColumnAccessor>();
            IReportColumnAccessor dataAccessor;
            dataAccessor = new VariableNameDataAccessor();
            columnAccessors.Add(dataAccessor);
            AddIntegrationIdAccessor(columnAccessors);
            AddIdAccessor(columnAccessors);
            return columnAccessors;

        }
        /// <summary>
        /// OR-ing the flag keeps every format the base offers and adds CSV.
        /// </summary>
        public override ExportTo ExportFormats
        {
            get { return base.ExportFormats | ExportTo.Csv; }
        }
        /// <summary>
        /// Maps a template's function type to its column set, with each case replacing the starting
        /// list. A function type not listed here falls through and returns the empty list created
        /// first.
        /// </summary>
        private IList<IReportColumnAccessor> CreateColumnAccessors(ReportFunctionInfo functionInfo)
        {
            IList<IReportColumnAccessor> columnAccessors = new List<IReportColumnAccessor>();
            switch (functionInfo.FunctionType)
            {
                case ReportFunctionType.DeviceIntegrationReport:
                    columnAccessors = CreateDeviceColumnAccessors();
                    break;
                case ReportFunctionType.ZoneIntegrationReport:
                    columnAccessors = CreateZoneColumnAccessors();
                    break;
                case ReportFunctionType.AreaIntegrationReport:
                    columnAccessors = CreateAreaColumnAccessors();
                    break;

                case ReportFunctionType.ShadeIntegrationReport:
                    columnAccessors = CreateShadeColumnAccessors();
                    break;
                case ReportFunctionType.TimeClockIntegrationReport:
                        columnAccessors = CreateTimeClockColumnAccessors();
                    break;
                case ReportFunctionType.VariableIntegrationReport:
                    columnAccessors = CreateVariableColumnAccessors();
                    break;
                case ReportFunctionType.ShadeGroupIntegrationReport:
                        columnAccessors = CreateShadeGroupColumnAccessors();
                        break;
                case ReportFunctionType.HVACZoneIntegrationReport:
                        columnAccessors = CreateHVACZoneColumnAccessors();
                        break;
                case ReportFunctionType.SequenceIntegrationReport:
                        columnAccessors = CreateSequenceColumnAccessors();
                        break;
                case ReportFunctionType.PartitionWallIntegrationReport:
                    columnAccessors = CreatePartitionWallColumnAccessors();
                    break;
                case ReportFunctionType.ThermostatModeIntegrationReport:
                    columnAccessors = CreateThermostatModeColumnAccessors();
                    break;
                case ReportFunctionType.AreaSceneIntegrationReport:
                        columnAccessors = CreateAreaSceneColumnAccessors();
                        break;
            }
            return columnAccessors;
        }
        /// <summary>
        /// Device table columns: name and model, then integration ID and ID using the WithRowSpan
        /// accessor classes rather than the plain ones other tables use, then component, component
        /// number and component name when the preference is on.
        /// </summary>
        private IList<IReportColumnAccessor> CreateDeviceColumnAccessors()
        {

            IList<IReportColumnAccessor> columnAccessors = new List<IReportColumnAccessor>();

            IReportColumnAccessor dataAccessor;
            //add the name of the device to each datarow
            dataAccessor = new DeviceNameDataAccessor();
            columnAccessors.Add(dataAccessor);


            dataAccessor = new DeviceModelDataAccessor();
            columnAccessors.Add(dataAccessor);

            // Integration ID is added here directly, not through AddIntegrationIdAccessor, because
            // the device table uses the WithRowSpan class. The product check is the same.
            if (GulliverConfiguration.Instance.ProductType.IsIntegrationIdShownInReport())
            {
                dataAccessor = new IntegrationIDDataAccessorWithRowSpan();
                columnAccessors.Add(dataAccessor);
            }

            dataAccessor = new IDDataAccessorWithRowSpan();
            columnAccessors.Add(dataAccessor);

            // The preference value is compared as text, so only the exact string "1" adds the
            // component columns. DrawReportMap tests the same value, keeping the columns and the
            // page height in step.
            if (Singleton<PreferenceManager>.Instance.GetPreferenceValue(integrationReportPreferenceGroup, displayComponentInformationPreference).ToString() == "1")
            {
                dataAccessor = new DeviceComponentDataAccessor();
                columnAccessors.Add(dataAccessor);

                dataAccessor = new DeviceComponentNumberDataAccessor();
                columnAccessors.Add(dataAccessor);

                dataAccessor = new DeviceComponentNameDataAccessor();
                columnAccessors.Add(dataAccessor);
            }

            return columnAccessors;
        }
        /// <summary>
        /// Area table columns: area name, integration ID when the product shows it, then ID.
        /// </summary>
        private IList<IReportColumnAccessor> CreateAreaColumnAccessors()
        {
            IList<IReportColumnAccessor> columnAccessors = new List<IReportColumnAccessor>();
            IReportColumnAccessor dataAccessor;
            dataAccessor = new AreaNameDataAccessor();
            columnAccessors.Add(dataAccessor);
            AddIntegrationIdAccessor(columnAccessors);
            AddIdAccessor(columnAccessors);
            return columnAccessors;

        }
        /// <summary>
        /// Zone table columns follow the same pattern: name, optional integration ID, then ID.
        /// </summary>
        private IList<IReportColumnAccessor> CreateZoneColumnAccessors()
        {
            IList<IReportColumnAccessor> columnAccessors = new List<IReportColumnAccessor>();
            IReportColumnAccessor dataAccessor;
            dataAccessor = new ZoneNameDataAccessor();
            columnAccessors.Add(dataAccessor);
            AddIntegrationIdAccessor(columnAccessors);
            AddIdAccessor(columnAccessors);
            return columnAccessors;
        }
        /// <summary>
        /// Area scenes get only name and ID; no integration ID column is added here, whatever the
        /// product setting.
        /// </summary>
        private IList<IReportColumnAccessor> CreateAreaSceneColumnAccessors()
        {
            IList<IReportColumnAccessor> columnAccessors = new List<IReportColumnAccessor>();
            IReportColumnAccessor dataAccessor;
            dataAccessor = new AreaSceneNameDataAccessor();
            columnAccessors.Add(dataAccessor);
            AddIdAccessor(columnAccessors);

            return columnAccessors;

        }
        /// <summary>
        /// Shade table columns: shade name, optional integration ID, then ID.
        /// </summary>
        private IList<IReportColumnAccessor> CreateShadeColumnAccessors()
        {
            IList<IReportColumnAccessor> columnAccessors = new List<IReportColumnAccessor>();

            IReportColumnAccessor dataAccessor;
            dataAccessor = new ShadeNameDataAccessor();
            columnAccessors.Add(dataAccessor);
            AddIntegrationIdAccessor(columnAccessors);

            AddIdAccessor(columnAccessors);

            return columnAccessors;
        }
        /// <summary>
        /// Time clock table columns: name, optional integration ID, then ID.
        /// </summary>
        private IList<IReportColumnAccessor> CreateTimeClockColumnAccessors()
        {
            IList<IReportColumnAccessor> columnAccessors = new List<IReportColumnAccessor>();

            IReportColumnAccessor dataAccessor;
            dataAccessor = new TimeClockNameDataAccessor();
            columnAccessors.Add(dataAccessor);
            AddIntegrationIdAccessor(columnAccessors);
            AddIdAccessor(columnAccessors);

            return columnAccessors;
        }
        /// <summary>
        /// Shade group table columns: name, optional integration ID, then ID.
        /// </summary>
        private IList<IReportColumnAccessor> CreateShadeGroupColumnAccessors()
        {
            IList<IReportColumnAccessor> columnAccessors = new List<IReportColumnAccessor>();
            IReportColumnAccessor dataAccessor;

            dataAccessor = new ShadeGroupNameDataAccessor();
            columnAccessors.Add(dataAccessor);
            AddIntegrationIdAccessor(columnAccessors);
            AddIdAccessor(columnAccessors);

            return columnAccessors;
        }
        /// <summary>
        /// Partition wall table columns: name, optional integration ID, then ID.
        /// </summary>
        private IList<IReportColumnAccessor> CreatePartitionWallColumnAccessors()
        {
            IList<IReportColumnAccessor> columnAccessors = new List<IReportColumnAccessor>();
            IReportColumnAccessor dataAccessor;

            dataAccessor = new PartitionWallNameDataAccessor();
            columnAccessors.Add(dataAccessor);
            AddIntegrationIdAccessor(columnAccessors);
            AddIdAccessor(columnAccessors);

            return columnAccessors;
        }
        /// <summary>
        /// HVAC zone table columns: name, optional integration ID, then ID.
        /// </summary>
        private IList<IReportColumnAccessor> CreateHVACZoneColumnAccessors()
        {
            IList<IReportColumnAccessor> columnAccessors = new List<IReportColumnAccessor>();

            IReportColumnAccessor dataAccessor;
            dataAccessor = new HVACZoneNameDataAccessor();
            columnAccessors.Add(dataAccessor);
            AddIntegrationIdAccessor(columnAccessors);
            AddIdAccessor(columnAccessors);

            return columnAccessors;
        }

        /// <summary>
        /// Thermostat mode table columns: name, optional integration ID, then ID.
        /// </summary>
        private IList<IReportColumnAccessor> CreateThermostatModeColumnAccessors()
        {
            IList<IReportColumnAccessor> columnAccessors = new List<IReportColumnAccessor>();

            IReportColumnAccessor dataAccessor;

            dataAccessor = new ThermostatModeNameDataAccessor();
            columnAccessors.Add(dataAccessor);
            AddIntegrationIdAccessor(columnAccessors);
            AddIdAccessor(columnAccessors);

            return columnAccessors;
        }
         
        /// <summary>
        /// Appends the plain integration ID column when the configured product type shows
        /// integration IDs in reports, and otherwise leaves the list unchanged. The list is
        /// modified in place.
        /// </summary>
        public void AddIntegrationIdAccessor(IList<IReportColumnAccessor> reportColumnAccesors)
        {
            if (GulliverConfiguration.Instance.ProductType.IsIntegrationIdShownInReport())
            {
                
                IReportColumnAccessor dataAccessor = new IntegrationIDDataAccessor();
                reportColumnAccesors.Add(dataAccessor);
            }
        }

        /// <summary>
        /// Appends the ID column unconditionally; every table except the device table ends with
        /// this accessor.
        /// </summary>
        public void AddIdAccessor(IList<IReportColumnAccessor> reportColumnAccesors)
        {
            IReportColumnAccessor dataAccessor = new IDTextDataAccessor();
            reportColumnAccesors.Add(dataAccessor);
        }

        #endregion

        /// <summary>
        /// For each template in order, registers its columns, runs its query and draws its rows.
        /// IsEmpty starts true and turns false once any template returns a row, so it tells whether
        /// the whole document has data, not a single table.
        /// </summary>
        public override object CreateDocument()
        {
            // Content width is the page width less both side margins; for example, 816 wide with
            // 48 on each side leaves 720.
            ReportDocument.ContentWidth = PageSize.Width - LeftMargin - RightMargin;

            IsEmpty = true;
            foreach (ReportTemplateModelView reportTemplate in ReportTemplates)
            {
                IList<IReportColumnAccessor> columnAccessors;
                columnAccessors = CreateColumnAccessors(reportTemplate.ReportFunction);
                ReportDocument.AddColumns(columnAccessors);
                DataTable reportItems = reportTemplate.Execute();
                // DataTable.Select() with no filter returns the current rows, so a table holding
                // only deleted rows still counts as empty.
                if (reportItems.Select().Any())
                {
                    IsEmpty = false;
                }
                DrawReportMap(reportItems.Select().ToList(), columnAccessors);
            }
             
            return ReportDocument;
        }
        /// <summary>
        /// Works out the page height the rows may use and hands them to AddRowsInGroup. That height
        /// is the page height minus the footer and header content heights and the top and bottom
        /// margins; for example, 1056 − 40 − 30 − 48 − 48 leaves 890.
        /// </summary>
        private void DrawReportMap(List<DataRow> reportItems, IList<IReportColumnAccessor> accesorsList)
        {
            // The footer height stays 0 when GetFooterVisual returns null, so only the header and
            // the margins are then subtracted.
            double footerVisualHeight = 0;
            Visual footerVisual = GetFooterVisual(0);
            if (footerVisual != null)
            {
                footerVisualHeight = VisualTreeHelper.GetContentBounds(footerVisual).Height;
            }
            DrawingVisual headerVisual = GetHeaderVisual();
            double headerVisualVisualHeight = VisualTreeHelper.GetContentBounds(headerVisual).Height;

            // The width dictionary is rebuilt from this template's accessors and assigned before
            // rows are added, so each table is sized from its own columns.
            FillColumnDictionary(accesorsList);
            ReportDocument.ColumnDictionary = ColumnsNameWidthDictionary;

            // With component columns shown, a further 30.5 comes off the usable height and the
            // first flag passed is true; for example, 890 becomes 859.5. The other two flags are
            // the same in both branches.
            if (Singleton<PreferenceManager>.Instance.GetPreferenceValue(integrationReportPreferenceGroup, displayComponentInformationPreference).ToString() == "1")
            {
                ReportDocument.AddRowsInGroup<DataRow>(reportItems, accesorsList, string.Empty, PageSize.Height - footerVisualHeight - headerVisualVisualHeight - TopMargin - BottomMargin - 30.5, 0d, true, true, false);                                             
            }
            else
            {
                ReportDocument.AddRowsInGroup<DataRow>(reportItems, accesorsList, string.Empty, PageSize.Height - footerVisualHeight - headerVisualVisualHeight - TopMargin - BottomMargin, 0d, false, true, false);
            }
           
        }

        /// <summary>
        /// After the base setup, sizes the table header row, sets the localized running header and
        /// fixes the footer height. The header row is the column font size plus padding on both
        /// sides, for example 10 + 4 × 2 = 18. The footer is the footer font size plus 10, times
        /// three, for example (8 + 10) × 3 = 54.
        /// </summary>
        public override void SetPageProperties()
        {
            base.SetPageProperties();
            tableHeaderFontSize = ReportUtility.GetFontSize("ReportColumnFontStyle");
            headerTableColumnHt = tableHeaderFontSize + headerTextPadding * 2;
            HeaderText = new FormattedText(languageManager.GetString(I18NStringKey.Integration_Report_Header, ReportUtilities.ReportCultureInfo),
                System.Globalization.CultureInfo.CurrentCulture, CurrentCultureFlowDirection, headerHeadingTypeface, headerFontSize, Brushes.Black, 1);
            footerHeight = (footerFontSize + 10) * 3;
        }
        double tableHeaderFontSize = 0.0;
        double headerTableColumnHt = 0.0;

        /// <summary>
        /// For a CSV writer, writes the localized title and two line breaks, then the shared CSV
        /// header. It then writes one table per template, each followed by a line break, then one
        /// more break and the shared CSV footer. Every writer type then goes on to the base
        /// WriteReport.
        /// </summary>
        protected override object WriteReport(IList<IReportColumnAccessor> columnAccessors, IReportWriter reportWriter)
        {
            // A writer whose Type is Csv is cast to CsvWriter so that UTF-8 can be set before
            // anything is appended.
            if (reportWriter.Type.Equals(WriteTo.Csv))
            {
                ((CsvWriter)reportWriter).FileEncoding = System.Text.Encoding.UTF8;                
                string stringToWrite = languageManager.GetString(I18NStringKey.Integration_Report_Header, ReportUtilities.ReportCultureInfo);
                reportWriter.AppendData(stringToWrite + Environment.NewLine + Environment.NewLine, false);

                reportWriter.AppendData(ReportUtility.GetReportHeaderForCSV(), false);
                IList<IReportColumnAccessor> reportColumnAccesors = null;                
                foreach (ReportTemplateModelView reportTemplate in ReportTemplates)
                {
                    // Accessors are rebuilt only when the template returns rows. For a template
                    // with none, the variable keeps the previous template's accessors, or null
                    // before any were built, and DrawTable still runs with an empty row list.
                    DataTable dt = reportTemplate.Execute();
                    if (dt.Rows.Count > 0)
                        reportColumnAccesors = CreateColumnAccessors(reportTemplate.ReportFunction);
                    var dr = new List<DataRow>();
                    // Each cell is overwritten in the DataTable row with its text, with line feeds
                    // turned into spaces. A name such as "Kitchen\nIsland" is therefore written as
                    // "Kitchen Island" on one CSV line.
                    foreach (DataRow item in dt.Rows)
                    {
                        for (int i = 0; i < dt.Columns.Count; i++)
                            item[i] = item[i].ToString().Replace('\n', ' ');
                        dr.Add(item);
                    }

                    reportWriter.DrawTable<DataRow>(dr, reportColumnAccesors, string.Empty, false);
                    reportWriter.AppendData(Environment.NewLine, false);
                }
                reportWriter.AppendData(Environment.NewLine, false);

                reportWriter.AppendData(ReportUtility.GetReportFooterForCsv(), false);
            }   
            return base.WriteReport(columnAccessors, reportWriter);
        }
         
        /// <summary>
        /// Draws the running header into a new DrawingVisual: a line with the header pen, then
        /// HeaderText inset by headerTextPadding. DrawReportMap measures this visual, so anything
        /// drawn here reduces the room left for rows.
        /// </summary>
        public override DrawingVisual GetHeaderVisual()
        {
            DrawingVisual visual = new DrawingVisual();
            using (DrawingContext drawingContext = visual.RenderOpen())
            {
                GetHeaderDrawingBrush();

                var pen = GetHeaderLinePen();
                drawingContext.DrawLine(pen, new System.Windows.Point(pen.Thickness / 2, pen.Thickness / 2), new System.Windows.Point(pen.Thickness / 2, pen.Thickness / 2));

                drawingContext.DrawText(HeaderText, new System.Windows.Point(headerTextPadding, headerTextPadding));
            }
             
            return visual;
        }

        #region Data accessors creation section

        /// <summary>
        /// Sequence table columns: sequence name, optional integration ID, then ID.
        /// </summary>
        private IList<IReportColumnAccessor> CreateSequenceColumnAccessors()
        {
            IList<IReportColumnAccessor> columnAccessors = new List<IReportColumnAccessor>();
            IReportColumnAccessor dataAccessor;
            dataAccessor = new SequenceNameDataAccessor();
            columnAccessors.Add(dataAccessor);
            AddIntegrationIdAccessor(columnAccessors);
            AddIdAccessor(columnAccessors);
            return columnAccessors;

        }

        #endregion
    }
}
