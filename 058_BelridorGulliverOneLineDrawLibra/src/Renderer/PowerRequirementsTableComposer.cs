/*
 * Builds the two-column power requirements table (device and PDU count) for the drawing and
 * measures its size. The constructor loads the power requirements data and then fills the table:
 * one heading row per device category, followed by one row per device in that category. Every
 * style value comes from the public constants, so the layout is the same for every instance. The
 * table's bounds are measured only when first read and then cached for later reads.
 */
using System.Windows;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.OneLineDrawLibrary.Factory;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    /// <summary>
    ///  Table composer for power requirements
    /// </summary>
    public class PowerRequirementsTableComposer
    {
        /// <summary>
        /// Device and PDU widths are given to the two headers. PowerRequirementsTableWidth (35) is
        /// the separate overall width used only when measuring the bounds.
        /// </summary>
        public const double PowerRequirementsDeviceColumnWidth = 27.35;
        public const double PowerRequirementsPDUColumnWidth = 8;
        public const double PowerRequirementsHorizontalMarginBetweenCellText = 0.05;
        public const double PowerRequirementsVerticalMarginBetweenCellText = 0.05;
        public const double PowerRequirementsHeaderTextHeight = 0.12;
        /// <summary>
        /// Data text is 0.8 of the header text height: 0.12 × 0.8 = 0.096.
        /// </summary>
        public const double PowerRequirementsDataTextHeight = 0.096;
        public const double PowerRequirementsTableWidth = 35;

        /// <summary>
        /// Category-to-devices data, loaded once in the constructor and only read afterwards.
        /// </summary>
        private OnelinePowerRequirementsData powerRequirementsData;
        /// <summary>
        /// Cached bounds; null until Bound is first read.
        /// </summary>
        private Bounds bound;

        /// <summary>
        /// Initializes a new instance of the <see cref="PowerRequirementsTableComposer"/> class.
        /// </summary>
        public PowerRequirementsTableComposer()
        {
            // The data must be initialized before the drawable is built, because
            // InitializePowerRequirementsDrawable enumerates DevicesCategoryToPDUMap.
            this.powerRequirementsData = new OnelinePowerRequirementsData();
            this.powerRequirementsData.InitializePowerRequirementsData();
            this.InitializePowerRequirementsDrawable();
        }

        /// <summary>
        /// Gets or sets the insertion point.
        /// </summary>
        public Point InsertionPoint { get; set; }

        /// <summary>
        /// Gets the bounds of the power requirements table.
        /// </summary>
        public Bounds Bound
        {
            get
            {
                if (this.bound == null)
                {
                    // Measured once; later reads return the same object, so changes made to the
                    // table after the first read are not reflected.
                    this.bound = this.GetPowerRequirementsTableBounds();
                }

                return this.bound;
            }
        }

        /// <summary>
        /// Gets the power requirements table.
        /// </summary>
        public IBelridorTable PowerRequirementsTable { get; private set; }

        /// <summary>
        /// Reset the insertion point of drawing.
        /// </summary>
        /// <param name="insertionPoint">insert point.</param>
        public void ResetInsertionPoint(Point insertionPoint)
        {
            // Stores a copy of the coordinates; nothing in this class reads InsertionPoint.
            this.InsertionPoint = new Point(insertionPoint.X, insertionPoint.Y);
        }

        /// <summary>
        /// Generates the table elements of  power requirements table
        /// </summary>
        private void InitializePowerRequirementsDrawable()
        {
            this.PowerRequirementsTable = new BelridorTable(VisualIdManager.GetManager().GetString(I18NStringKey.TitlePowerRequirements, ReportUtilities.ReportCultureInfo).ToUpper());
            // Both headers are left-aligned at header text height, unlike the centred headers of
            // the services table.
            this.PowerRequirementsTable.AddHeader(this.GenerateHeader(VisualIdManager.GetManager().GetString(I18NStringKey.LabelDevice, ReportUtilities.ReportCultureInfo).ToUpper(), PowerRequirementsTableComposer.PowerRequirementsDeviceColumnWidth));
            this.PowerRequirementsTable.AddHeader(this.GenerateHeader(VisualIdManager.GetManager().GetString(I18NStringKey.LabelPDU, ReportUtilities.ReportCultureInfo).ToUpper(), PowerRequirementsTableComposer.PowerRequirementsPDUColumnWidth));

            BelridorDataRow row = null;
            // Categories appear in the key enumeration order of DevicesCategoryToPDUMap; an empty
            // map leaves a table with headers only.
            foreach (string deviceCategory in this.powerRequirementsData.DevicesCategoryToPDUMap.Keys)
            {
                row = new BelridorDataRow();
                // The category heading is centred at header text height, and the empty cell added
                // after it keeps the row at two entries, matching the two header columns.
                row.AddCellData(new BelridorTableCellContent(
                CellContentType.String,
                deviceCategory,
                new BelridorTableCellStyle
                {
                    HorizontalMargin = PowerRequirementsTableComposer.PowerRequirementsHorizontalMarginBetweenCellText,
                    VerticalMargin = PowerRequirementsTableComposer.PowerRequirementsVerticalMarginBetweenCellText,
                    TextHeight = PowerRequirementsTableComposer.PowerRequirementsHeaderTextHeight,
                    CellAlignment = TableCellAlignment.MiddleCenter,
                    Color = CellContentColor.White,
                    CellHeight = double.NaN
                },
                1,
                2));

                row.AddCellData(this.GetCellContent(string.Empty));
                this.PowerRequirementsTable.AddDataRow(row);

                // One row per device under its category heading, in the order of that category's
                // list; a category with no devices shows only its heading row.
                foreach (OnelinePowerRequirementsData.DeviceInformation device in this.powerRequirementsData.DevicesCategoryToPDUMap[deviceCategory])
                {
                    row = new BelridorDataRow();
                    row.AddCellData(this.GetCellContent(device.DeviceName));
                    // PDUCount is passed as the cell text unchanged, so any formatting must
                    // already be done by the data source.
                    row.AddCellData(this.GetCellContent(device.PDUCount));

                    this.PowerRequirementsTable.AddDataRow(row);
                }
            }
        }

        /// <summary>
        /// Standard data cell: middle-left alignment, white, at data text height.
        /// </summary>
        private BelridorTableCellContent GetCellContent(string content)
        {
            return new BelridorTableCellContent(
                CellContentType.String,
                content,
                new BelridorTableCellStyle
                {
                    HorizontalMargin = PowerRequirementsTableComposer.PowerRequirementsHorizontalMarginBetweenCellText,
                    VerticalMargin = PowerRequirementsTableComposer.PowerRequirementsVerticalMarginBetweenCellText,
                    TextHeight = PowerRequirementsTableComposer.PowerRequirementsDataTextHeight,
                    CellAlignment = TableCellAlignment.MiddleLeft,
                    Color = CellContentColor.White,
                    CellHeight = double.NaN
                },
                1,
                1);
        }

        /// <summary>
        /// Calculates the power requirements table bound with current configurations
        /// </summary>
        /// <returns>new bound</returns>
        private Bounds GetPowerRequirementsTableBounds()
        {
            // Returns null only when the table has not been built; the constructor always builds
            // it before Bound can be read.
            Bounds powerRequirementsTableBounds = null;
            if (this.PowerRequirementsTable != null)
            {
                // Measures the table at the fixed overall width of 35 with the power requirement
                // table style.
                powerRequirementsTableBounds = DxfDrawFactory.GetInstance().GetBoundsOfDxfTable(this.PowerRequirementsTable, PowerRequirementsTableComposer.PowerRequirementsTableWidth, TableStyle.PowerRequirementTable);
            }

            return powerRequirementsTableBounds;
        }

        /// <summary>
        /// Header cells always span one row and one column at header text height; only the label
        /// and column width vary.
        /// </summary>
        private BelridorHeader GenerateHeader(string headerText, double headerWidth)
        {
            return new BelridorHeader(
                CellContentType.String,
                headerText,
                new BelridorTableCellStyle
                {
                    HorizontalMargin = PowerRequirementsTableComposer.PowerRequirementsHorizontalMarginBetweenCellText,
                    VerticalMargin = PowerRequirementsTableComposer.PowerRequirementsVerticalMarginBetweenCellText,
                    TextHeight = PowerRequirementsTableComposer.PowerRequirementsHeaderTextHeight,
                    CellAlignment = TableCellAlignment.MiddleLeft,
                    Color = CellContentColor.White,
                    CellHeight = double.NaN
                },
                headerWidth,
                1,
                1);
        }
    }
}
