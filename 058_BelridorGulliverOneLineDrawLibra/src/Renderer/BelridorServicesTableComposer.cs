/*
 * Builds a fixed services table for the one-line drawing and measures its size. The constructor
 * loads the service data, then fills a three-column table (quantity, model number, description).
 * The table starts with a title row, then has one group heading per add-on service parent type
 * followed by that type's services. After that come a maintenance-and-support heading with its
 * services and a closing development-tools heading. Each cell style comes from the injected
 * configuration, so one composer class serves both the one-line and the riser presets. The table's
 * bounds are measured only when first read and then reused.
 */
using System.Windows;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.OneLineDrawLibrary.Factory;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    /// <summary>
    /// Table composer for Belridor services table
    /// </summary>
    public class BelridorServicesTableComposer
    {
        /// <summary>
        /// Supplies every margin, text height and column width used by the cell builders below, so
        /// it must be assigned before InitializeBelridorServicesDrawable runs, as the constructor
        /// does.
        /// </summary>
        private BelridorServicesTableConfiguration config;
        /// <summary>
        /// Source of the grouped service rows and the maintenance-and-support rows; populated once
        /// in the constructor and then only read.
        /// </summary>
        private OnelineServicesData serviceDataProvider;
        /// <summary>
        /// Cached result of the bounds measurement; null until Bound is first read.
        /// </summary>
        private Bounds bound;

        /// <summary>
        /// Initializes a new instance of the <see cref="BelridorServicesTableComposer"/> class.
        /// </summary>
        /// <param name="config">table configuration.</param>
        public BelridorServicesTableComposer(BelridorServicesTableConfiguration config)
        {
            // Order matters: config and the loaded service data must both exist before the table
            // is built, because every row reads them.
            this.config = config;
            serviceDataProvider = new OnelineServicesData();
            serviceDataProvider.InitializeServiceData();
            InitializeBelridorServicesDrawable();
        }

        /// <summary>
        /// Gets or sets the insertion point.
        /// </summary>
        public Point InsertionPoint { get; set; }

        /// <summary>
        /// Gets the bounds of the table.
        /// </summary>
        public Bounds Bound
        {
            get
            {
                // The measurement runs once; later reads return the same Bounds object even if the
                // table or configuration has changed since.
                if (bound == null)
                {
                    bound = GetBelridorServicesTableBounds();
                }
                return bound;
            }
        }

        /// <summary>
        /// Gets the table.
        /// </summary>
        public IBelridorTable BelridorServicesTable { get; private set; }

        /// <summary>
        /// Reset the start point of drawing.
        /// </summary>
        /// <param name="insertionPoint">insert point.</param>
        public void ResetInsertionPoint(Point insertionPoint)
        {
            // Stores a fresh Point with the given coordinates; nothing in this class reads
            // InsertionPoint, so it only carries the position for callers.
            this.InsertionPoint = new Point(insertionPoint.X, insertionPoint.Y);
        }

        /// <summary>
        /// Generates the table elements of Belridor services table
        /// </summary>
        private void InitializeBelridorServicesDrawable()
        {
            // The table title is the localized services label in upper case; all header and
            // heading labels below are upper-cased the same way.
            BelridorServicesTable = new BelridorTable(VisualIdManager.GetManager().GetString(I18NStringKey.LabelServices, ReportUtilities.ReportCultureInfo).ToUpper());
            // The quantity header is given rowSpan 2, while model number and description use
            // rowSpan 1.
            BelridorServicesTable.AddHeader(GenerateHeader(VisualIdManager.GetManager().GetString(I18NStringKey.QtyColHeader, ReportUtilities.ReportCultureInfo).ToUpper(), config.BelridorServicesQuantityColumnWidth, 2, 1));
            BelridorServicesTable.AddHeader(GenerateHeader(VisualIdManager.GetManager().GetString(I18NStringKey.LabelModelNo, ReportUtilities.ReportCultureInfo).ToUpper(), config.BelridorServicesModelNumberColumnWidth, 1, 1));
            BelridorServicesTable.AddHeader(GenerateHeader(VisualIdManager.GetManager().GetString(I18NStringKey.LabelDescription, ReportUtilities.ReportCultureInfo).ToUpper(), config.BelridorServicesDescriptionColumnWidth, 1, 1));

            // The first data row puts the localized Belridor services heading between two empty
            // cells, with middle-left alignment at data text height. Every row in this table gets
            // three cell entries, one per header column.
            BelridorDataRow row = new BelridorDataRow();
            row.AddCellData(GetCellContent(string.Empty, CellContentColor.White));
            row.AddCellData(new BelridorTableCellContent(
                CellContentType.String,

                VisualIdManager.GetManager().GetString(I18NStringKey.LabelServicesBelridorHeader, ReportUtilities.ReportCultureInfo).ToUpper(),
                new BelridorTableCellStyle
                {
                    HorizontalMargin = config.BelridorServicesHorizontalMarginBetweenCellText,
                    VerticalMargin = config.BelridorServicesVerticalMarginBetweenCellText,
                    TextHeight = config.BelridorServicesDataTextHeight,
                    CellAlignment = TableCellAlignment.MiddleLeft,
                    Color = CellContentColor.White,
                    CellHeight = double.NaN
                },
                1,
                2));
            row.AddCellData(GetCellContent(string.Empty, CellContentColor.White));
            BelridorServicesTable.AddDataRow(row);

            // One block per parent type, in the key order of ServiceParentToServicesContentMap: a
            // white heading row first, then one row per service of that type.
            foreach (AddOnServiceParentType parentType in serviceDataProvider.ServiceParentToServicesContentMap.Keys)
            {
                // Panel headings get a second line: the MText codes \P and \H0.0768; start a new
                // paragraph and set the text height to 0.0768 for the panel-type label that
                // follows.
                if (parentType == AddOnServiceParentType.Panel)
                {
                    row = new BelridorDataRow();
                    row.AddCellData(
                        new BelridorTableCellContent(
                        CellContentType.String,

                        string.Format("{0}\\P\\H0.0768;{1}", this.GetServiceParentTypeString(parentType), VisualIdManager.GetManager().GetString(I18NStringKey.LabelPanelTypeHeader, ReportUtilities.ReportCultureInfo).ToUpper()),
                        new BelridorTableCellStyle
                        {
                            HorizontalMargin = config.BelridorServicesHorizontalMarginBetweenCellText,
                            VerticalMargin = config.BelridorServicesVerticalMarginBetweenCellText,
                            TextHeight = config.BelridorServicesHeaderTextHeight,
                            CellAlignment = TableCellAlignment.MiddleCenter,
                            Color = CellContentColor.White,
                            CellHeight = double.NaN
                        },
                        1,
                        3));
                    row.AddCellData(GetCellContent(string.Empty, CellContentColor.White));
                    row.AddCellData(GetCellContent(string.Empty, CellContentColor.White));
                    BelridorServicesTable.AddDataRow(row);
                }
                else
                {
                    // Gateway and Network headings use only the label from
                    // GetServiceParentTypeString; a type that method does not handle gets an empty
                    // heading.
                    row = new BelridorDataRow();
                    row.AddCellData(
                        new BelridorTableCellContent(
                        CellContentType.String,

                        this.GetServiceParentTypeString(parentType),
                        new BelridorTableCellStyle
                        {
                            HorizontalMargin = config.BelridorServicesHorizontalMarginBetweenCellText,
                            VerticalMargin = config.BelridorServicesVerticalMarginBetweenCellText,
                            TextHeight = config.BelridorServicesHeaderTextHeight,
                            CellAlignment = TableCellAlignment.MiddleCenter,
                            Color = CellContentColor.White,
                            CellHeight = double.NaN
                        },
                        1,
                        3));

                    row.AddCellData(GetCellContent(string.Empty, CellContentColor.White));
                    row.AddCellData(GetCellContent(string.Empty, CellContentColor.White));

                    BelridorServicesTable.AddDataRow(row);
                }

                // Service rows use the larger quantity text height for the first cell and the
                // standard data cell style for model number and description.
                foreach (OnelineServicesData.ServiceContent serviceData in serviceDataProvider.ServiceParentToServicesContentMap[parentType])
                {
                    // The whole row is coloured by quantity alone: a service whose Quantity is ""
                    // is drawn blue, and one with "1" is drawn yellow. A null Quantity is not
                    // equal to "", so it also gives yellow.
                    CellContentColor cellColor = (serviceData.Quantity == string.Empty) ? CellContentColor.Blue : CellContentColor.Yellow;

                    row = new BelridorDataRow();
                    row.AddCellData(
                        new BelridorTableCellContent(
                        CellContentType.String,
                        serviceData.Quantity,
                        new BelridorTableCellStyle
                        {
                            HorizontalMargin = config.BelridorServicesHorizontalMarginBetweenCellText,
                            VerticalMargin = config.BelridorServicesVerticalMarginBetweenCellText,
                            TextHeight = config.BelridorServicesQuantityTextHeight,
                            CellAlignment = TableCellAlignment.MiddleCenter,
                            Color = cellColor,
                            CellHeight = double.NaN
                        },
                        1,
                        1));
                    row.AddCellData(GetCellContent(serviceData.ModelNumber, cellColor));
                    row.AddCellData(GetCellContent(serviceData.Description, cellColor));
                    BelridorServicesTable.AddDataRow(row);
                }
            }

            // The maintenance-and-support heading row always appears after all parent-type blocks,
            // even when its list is empty.
            row = new BelridorDataRow();
            row.AddCellData(
                new BelridorTableCellContent(
                CellContentType.String,

                VisualIdManager.GetManager().GetString(I18NStringKey.LabelMaintenanceAndSupportHeader, ReportUtilities.ReportCultureInfo).ToUpper(),
                new BelridorTableCellStyle
                {
                    HorizontalMargin = config.BelridorServicesHorizontalMarginBetweenCellText,
                    VerticalMargin = config.BelridorServicesVerticalMarginBetweenCellText,
                    TextHeight = config.BelridorServicesHeaderTextHeight,
                    CellAlignment = TableCellAlignment.MiddleCenter,
                    Color = CellContentColor.White,
                    CellHeight = double.NaN
                },
                1,
                3));
            row.AddCellData(GetCellContent(string.Empty, CellContentColor.White));
            row.AddCellData(GetCellContent(string.Empty, CellContentColor.White));
            BelridorServicesTable.AddDataRow(row);

            foreach (OnelineServicesData.ServiceContent maintenanceServicedata in serviceDataProvider.MaintenanceAndSupportServices)
            {
                // Uses the same blue/yellow rule as the service rows above.
                CellContentColor cellColor = (maintenanceServicedata.Quantity == string.Empty) ? CellContentColor.Blue : CellContentColor.Yellow;

                row = new BelridorDataRow();
                row.AddCellData(
                    new BelridorTableCellContent(
                    CellContentType.String,
                    maintenanceServicedata.Quantity,
                    new BelridorTableCellStyle
                    {
                        HorizontalMargin = config.BelridorServicesHorizontalMarginBetweenCellText,
                        VerticalMargin = config.BelridorServicesVerticalMarginBetweenCellText,
                        TextHeight = config.BelridorServicesQuantityTextHeight,
                        CellAlignment = TableCellAlignment.MiddleCenter,
                        Color = cellColor,
                        CellHeight = double.NaN
                    },
                    1,
                    1));
                row.AddCellData(GetCellContent(maintenanceServicedata.ModelNumber, cellColor));
                row.AddCellData(GetCellContent(maintenanceServicedata.Description, cellColor));
                BelridorServicesTable.AddDataRow(row);
            }

            // The development-tools heading is the last row, and no data rows follow it.
            row = new BelridorDataRow();
            row.AddCellData(
                new BelridorTableCellContent(
                    CellContentType.String,

                VisualIdManager.GetManager().GetString(I18NStringKey.LabelDevelopmentToolsHeader, ReportUtilities.ReportCultureInfo).ToUpper(),
                new BelridorTableCellStyle
                {
                    HorizontalMargin = config.BelridorServicesHorizontalMarginBetweenCellText,
                    VerticalMargin = config.BelridorServicesVerticalMarginBetweenCellText,
                    TextHeight = config.BelridorServicesHeaderTextHeight,
                    CellAlignment = TableCellAlignment.MiddleCenter,
                    Color = CellContentColor.White,
                    CellHeight = double.NaN
                },
                1,
                3));
            row.AddCellData(GetCellContent(string.Empty, CellContentColor.White));
            row.AddCellData(GetCellContent(string.Empty, CellContentColor.White));
            BelridorServicesTable.AddDataRow(row);
        }

        /// <summary>
        /// Standard data cell: top-left alignment at data text height, one unit in each trailing
        /// count, coloured by the caller.
        /// </summary>
        private BelridorTableCellContent GetCellContent(string content, CellContentColor contentColor)
        {
            return new BelridorTableCellContent(
                        CellContentType.String,
                        content,
                        new BelridorTableCellStyle
                        {
                            HorizontalMargin = config.BelridorServicesHorizontalMarginBetweenCellText,
                            VerticalMargin = config.BelridorServicesVerticalMarginBetweenCellText,
                            TextHeight = config.BelridorServicesDataTextHeight,
                            CellAlignment = TableCellAlignment.TopLeft,
                            Color = contentColor,
                            CellHeight = double.NaN
                        },
                        1,
                        1);
        }

        /// <summary>
        /// Calculates the belridor services table bound with current configurations
        /// </summary>
        /// <returns>new bound</returns>
        private Bounds GetBelridorServicesTableBounds()
        {
            // Returns null only if the table has not been built; since the constructor always
            // builds it, Bound is normally non-null.
            Bounds belridorServicesTableBounds = null;
            if (this.BelridorServicesTable != null)
            {
                // The drawing factory measures the table at the configured overall width (64 for
                // the one-line preset, 100 for the riser preset) using the services table style.
                belridorServicesTableBounds = DxfDrawFactory.GetInstance().GetBoundsOfDxfTable(this.BelridorServicesTable, config.BelridorServicesTableWidth, TableStyle.BelridorServicesTable);
            }

            return belridorServicesTableBounds;
        }

        /// <summary>
        /// Header cells are always white, centred and drawn at header text height, with width and
        /// spans supplied by the caller.
        /// </summary>
        private BelridorHeader GenerateHeader(string headerText, double headerWidth, int rowSpan, int colSpan)
        {
            return new BelridorHeader(
                            CellContentType.String,
                            headerText,
                            new BelridorTableCellStyle
                            {
                                HorizontalMargin = config.BelridorServicesHorizontalMarginBetweenCellText,
                                VerticalMargin = config.BelridorServicesVerticalMarginBetweenCellText,
                                TextHeight = config.BelridorServicesHeaderTextHeight,
                                CellAlignment = TableCellAlignment.MiddleCenter,
                                Color = CellContentColor.White,
                                CellHeight = double.NaN
                            },
                            headerWidth,
                            rowSpan,
                            colSpan);
        }

        private string GetServiceParentTypeString(AddOnServiceParentType addOnServiceParentType)
        {
            string addOnServiceParentTypeString = string.Empty;
            // Gives the localized upper-case label for Gateway, Panel and Network; any other value
            // leaves the result as string.Empty.
            switch (addOnServiceParentType)
            {
                case AddOnServiceParentType.Gateway:
                    addOnServiceParentTypeString = VisualIdManager.GetManager().GetString(I18NStringKey.LabelLightingControlHeader, ReportUtilities.ReportCultureInfo).ToUpper();
                    break;
                case AddOnServiceParentType.Panel:
                    addOnServiceParentTypeString = VisualIdManager.GetManager().GetString(I18NStringKey.LabelPanelHeader, ReportUtilities.ReportCultureInfo).ToUpper();
                    break;
                case AddOnServiceParentType.Network:
                    addOnServiceParentTypeString = VisualIdManager.GetManager().GetString(I18NStringKey.LabelNetworkingHeader, ReportUtilities.ReportCultureInfo).ToUpper();
                    break;
            }

            return addOnServiceParentTypeString;
        }
    }
}
