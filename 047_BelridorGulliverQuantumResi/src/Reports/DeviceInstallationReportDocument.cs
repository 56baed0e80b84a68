/*
 * Builds the flow document for the device installation report. It runs the first report template
 * to get a table with one control-station row and several device rows per ControlStationID. For
 * each station, in the order the IDs first appear, it adds the station row as a single full-width
 * cell holding a DeviceInstallationReportContent control. It then adds that station's device rows
 * as a grouped table whose columns depend on the user's column preference. PreProcess adds
 * model-view columns to the table, because the station cell's data object reads them. Header and
 * footer sizes come from SetPageProperties and are used to work out how tall each device group can
 * be.
 */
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
using Belridor.Gulliver.DomainObjects.Reports.RuntimeReports;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using System.Windows.Controls;
using PDB = Belridor.Gulliver.DomainObjects.Project;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Generate Flow Document for Device Installation Report
    /// </summary>
    public class DeviceInstallationReportDocument : FlowReportDocumentBase
    {
        #region constants

        private const string deviceInstallationReportColumnsOptionPreferenceGroup = "ShowColumnsOptionsInDeviceInstallationReport";

        private const string deviceInstallationReportColumnsOptionPreferenceName = "ShowDeviceInstallationReportColumnsOptions";
        private const string deviceInstallationReportColumnsOptionPreferenceNameForRA3 = "ShowDeviceInstallationReportColumnsOptionsForRA3";
        /// <summary>
        /// Picks which preference name stores the column choices. RadioRA 3 products use the
        /// "ForRA3" name, so they keep a separate setting from other products.
        /// </summary>
        private string DeviceInstallationReportColumnOptionPreferenceName { get { return (GulliverConfiguration.Instance.ProductType.IsRadioRa3Product() is false) ? deviceInstallationReportColumnsOptionPreferenceName : deviceInstallationReportColumnsOptionPreferenceNameForRA3; } }


        /// <summary>
        /// Bit flags of the optional columns to show. They are refreshed from preferences each time
        /// the device column list is built.
        /// </summary>
        Gulliver.DomainObjects.Preferences.PreferenceEnumerations.DeviceInstallationReportColumnOptions columnOptions;

        /// <summary>
        /// Same value as the minimum cell height that DeviceInstallationDataAccessor gives the
        /// control-station cell.
        /// </summary>
        public const double ControlStationSummaryHeight = 110;

        #endregion

        #region constructors
        /// <summary>
        /// 
        /// </summary>
        /// <param name="printCoverPage">If cover page is printed</param>
        /// <param name="isPartOfReportPackage"></param>
        /// <param name="reportTemplates"></param>
        public DeviceInstallationReportDocument(bool printCoverPage, bool isPartOfReportPackage, params ReportTemplateModelView[] reportTemplates)
            : base(printCoverPage, isPartOfReportPackage, reportTemplates)
        {
            // The cover page title is the localized report name, drawn in black at a
            // pixels-per-dip of 1.0, in the current culture's flow direction.
            CoverPageHeaderText = new FormattedText(ReportDocumentBase.languageManager.
                           GetString(I18NStringKey.DeviceInstallationReportCoverPageHeader, //"Device Installation Report" 
                           DomainObjects.Reports.ReportUtilities.ReportCultureInfo),
                           CultureInfo.CurrentCulture, this.CurrentCultureFlowDirection,
                           coverPageHeaderHeadingTypeface,
                           coverPageHeaderFontSize,
                           Brushes.Black, 1.0);
        }
        #endregion

        #region IPageProperty implementation
        public override DrawingVisual GetHeaderVisual()
        {

            double headerHeight = headerTextPadding * 2 + headerFontSize;


            double headerTextVerticalPosition = headerTextPadding;
            double pageWidth = PageSize.Width;
            double pageLeftMargin = LeftMargin;
            double pageRightMargin = RightMargin;

            DrawingVisual headerVisual = new DrawingVisual();
            using (DrawingContext drawingContext = headerVisual.RenderOpen())
            {

                Brush brush = GetHeaderDrawingBrush();
                Pen pen = GetHeaderLinePen();

                // Both points are the same, so this first stroke covers a single spot of pen
                // width.
                drawingContext.DrawLine(pen, new Point((pen.Thickness / 2), (pen.Thickness / 2)),
                    new Point((pen.Thickness / 2), (pen.Thickness / 2)));

                // The title is placed one padding in from the left and one padding down from the
                // top.
                drawingContext.DrawText(HeaderText, new Point(headerTextPadding,
                    headerTextPadding));

                // Draws the rule under the title across the printable width, which is the page
                // width minus both margins. It sits at the text height plus two paddings, raised
                // by 7 units and offset by half the pen width.
                drawingContext.DrawLine(pen, new Point((pen.Thickness / 2), (pen.Thickness / 2) + this.HeaderText.Height + (2 * headerTextPadding) - 7),
                    new Point((pen.Thickness / 2) + pageWidth - pageRightMargin - pageLeftMargin, (pen.Thickness / 2) + this.HeaderText.Height + (2 * headerTextPadding) - 7));
            }
            return headerVisual;
        }

        public override Object CreateDocument()
        {
            // Sets the table content to the printable width, so star-sized columns share only the
            // space between the margins.
            ReportDocument.ContentWidth = PageSize.Width - LeftMargin - RightMargin;

            ReportTemplateModelView reportTemplateModelView = null;
            if ((ReportTemplates != null) && (ReportTemplates.Count > 0))
            {
                reportTemplateModelView = ReportTemplates[0];
            }
            // The control-station columns go to the document's column set. The device accessors
            // are kept aside and are passed to AddRowsInGroup for each station.
            IList<IReportColumnAccessor> controlStationColumnAccessors = GetColumnAccessorsForControlStation();
            ReportDocument.AddColumns(controlStationColumnAccessors);
            IList<IReportColumnAccessor> columnAccessors = GetColumnAccessorsForControlStationDevices();

            // The template yields one flat table in which the RowType column tells control-station
            // rows apart from device rows.
            DataTable reportData = reportTemplateModelView.Execute();

            if (reportData.Rows.Count > 0)
            {
                Dictionary<uint, List<uint>> ControlStationDictionary = new Dictionary<uint, List<uint>>();


                // Distinct keeps the order in which station IDs first appear, so stations print in
                // the template's row order.
                List<uint> StationList = System.Data.DataTableExtensions.AsEnumerable(reportData).Select(dr => (uint)dr["ControlStationID"]).Distinct().ToList();
                // False only for the first station, so control-station headings print once at the
                // top and are skipped for every later station.
                bool skipHeadings = false;

                Style deviceInstallationReportTableStyle = Application.Current.FindResource("DeviceInstallationReportTableStyle") as Style;

                foreach (uint controlStationId in StationList)
                {
                    List<DataRow> controlStationDataRow = new List<DataRow>();

                    List<DataRow> reportRows = System.Data.DataTableExtensions.AsEnumerable(reportData).Where(dr => (uint)dr["ControlStationID"] == controlStationId).ToList();

                    // Exactly one row per station is expected to have the ControlStationData
                    // RowType. That row becomes the summary cell.
                    DataRow controlStationRow = reportRows.Where(dr => dr["RowType"].ToString() == DeviceInstallationReportDataRowType.ControlStationDataRow.ToString()).FirstOrDefault();

                    //Preprocess report data to populate content not present in the report row
                    PreProcess(reportData);


                    controlStationDataRow.Add(controlStationRow);
                    ReportDocument.AddRows(controlStationDataRow, controlStationColumnAccessors, skipHeadings);

                    List<DataRow> deviceRows = reportRows.Where(r => r["RowType"].ToString() == DeviceInstallationReportDataRowType.ControlStationDeviceDataRow.ToString()).ToList<DataRow>();

                    // Measures the header that GetHeaderVisual draws, so the space it takes on
                    // each page can be subtracted below.
                    double scHeaderHeight = System.Windows.Media.VisualTreeHelper.GetContentBounds(GetHeaderVisual()).Height;

                    FillColumnDictionary(columnAccessors);
                    ReportDocument.ColumnDictionary = this.ColumnsNameWidthDictionary;
                    // The height passed is what a page leaves for a device group: page height
                    // minus footer, header and top margin. For example, with a 1056-unit page, a
                    // 54-unit footer, a 40-unit header and a 48-unit top margin, 914 units are
                    // left.
                    ReportDocument.AddRowsInGroup(deviceRows, columnAccessors, true, String.Empty, String.Empty, PageSize.Height - footerHeight - scHeaderHeight - TopMargin, deviceInstallationReportTableStyle);

                    skipHeadings = true;

                }
            }
            else
            {
                // An empty template result leaves the document without rows and marks it empty.
                IsEmpty = true;
            }

            return ReportDocument;

        }

        /// <summary>
        /// Preprocess report data to populate content not present to data base
        /// </summary>
        /// <param name="reportData"></param>
        protected void PreProcess(DataTable reportData)
        {
            // The two columns are added together the first time only. Later calls on the same
            // table just refill the values.
            if (!reportData.Columns.Contains("DeviceModelViewCollection"))
            {
                reportData.Columns.Add("DeviceModelViewCollection", typeof(List<DeviceModelViewBase>));
                reportData.Columns.Add("FaceplateSystemInfo", typeof(Gulliver.InfoObjects.ModelInfo.FaceplateSystemInfo));
            }

            foreach (DataRow dr in reportData.Rows)
            {
                // Looks up each row's control station in the model-view cache by its
                // ControlStationID. Every row of a station, device rows included, gets the same
                // station data.
                ControlStationModelView csModelView = ModelViewCache.GetModelView((uint)dr["ControlStationID"], typeof(ControlStationModelView)) as ControlStationModelView;
                // ToList stores a new list in the row, so the row holds the devices as they were
                // when PreProcess ran.
                dr["DeviceModelViewCollection"] = csModelView.DeviceModelViewCollection.ToList<DeviceModelViewBase>();
                dr["FaceplateSystemInfo"] = csModelView.FaceplateSystemInfo;
            }
        }

        private IList<IReportColumnAccessor> GetColumnAccessorsForControlStation()
        {
            IList<IReportColumnAccessor> columnAccessors = new List<IReportColumnAccessor>();
            IReportColumnAccessor accessor = new DeviceInstallationDataAccessor();
            columnAccessors.Add(accessor);

            return columnAccessors;
        }

        private IList<IReportColumnAccessor> GetColumnAccessorsForControlStationDevices()
        {
            IList<IReportColumnAccessor> columnAccessors = new List<IReportColumnAccessor>();

            IReportColumnAccessor accessor = null;

            accessor = new DeviceInstallationReportGangIDAccessor();
            columnAccessors.Add(accessor);
            // The preference value is cast straight to the column-option flags. Bits that are not
            // set leave their column out.
            columnOptions = (Gulliver.DomainObjects.Preferences.PreferenceEnumerations.DeviceInstallationReportColumnOptions)PreferenceManager.Instance.GetPreferenceValue(deviceInstallationReportColumnsOptionPreferenceGroup, DeviceInstallationReportColumnOptionPreferenceName, PreferenceTypes.User);
            accessor = new DeviceInstallationReportZoneAccessor();
            columnAccessors.Add(accessor);

            // A column is added only when its full flag bit is set. Gang, Zone and Model always
            // appear, with Load placed after Zone and the booster column after Model.
            if ((columnOptions & Gulliver.DomainObjects.Preferences.PreferenceEnumerations.DeviceInstallationReportColumnOptions.LoadNumber) == Gulliver.DomainObjects.Preferences.PreferenceEnumerations.DeviceInstallationReportColumnOptions.LoadNumber)
            {
                accessor = new DeviceInstallationReportLoadNumberAccessor();
                columnAccessors.Add(accessor);
            }
            accessor = new DeviceInstallationReportModelNumberAccessor();
            columnAccessors.Add(accessor);

            if ((columnOptions & Gulliver.DomainObjects.Preferences.PreferenceEnumerations.DeviceInstallationReportColumnOptions.PowerBooter) == Gulliver.DomainObjects.Preferences.PreferenceEnumerations.DeviceInstallationReportColumnOptions.PowerBooter)
            {
                accessor = new DeviceInstallationReportPowerBooterAccessor();
                columnAccessors.Add(accessor);
            }


            return columnAccessors;
        }

        public override void SetPageProperties()
        {
            // Base page properties are set first. The header text and footer height set next
            // replace any values the base gives them.
            base.SetPageProperties();
            double fontSize = ReportUtility.GetFontSize("ReportColumnFontStyle");
            double padding = headerTextPadding;

            HeaderText = new FormattedText(ReportDocumentBase.languageManager.
                           GetString(I18NStringKey.DeviceInstallationReportCoverPageHeader, 
                           DomainObjects.Reports.ReportUtilities.ReportCultureInfo),
                           CultureInfo.CurrentCulture, this.CurrentCultureFlowDirection,
                           headerHeadingTypeface,
                           headerFontSize,
                           Brushes.Black, 1.0);

            // Allows room for three footer lines, each as tall as the footer font plus 10. A
            // 10-unit font, for example, gives a 60-unit footer.
            footerHeight = (footerFontSize + 10) * 3; // 3 lines
        }

        #endregion
    }
}
