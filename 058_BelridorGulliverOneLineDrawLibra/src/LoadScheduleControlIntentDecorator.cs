/*
 * Builds the zone content table, or a fallback note, that sits under an area in the control-intent
 * report, and reports how much page space it takes. The constructor turns every
 * ZoneControlIntentItem into one table row straight away, so ZoneTable is either fully built or
 * null when the list is empty. Bound is measured from that table or from the note text on first
 * read and then cached. ControlIntentLoadScheduleComposer later reads ZoneTable, Bound,
 * InsertionPoint and the note properties to draw it, so the parent must call ResetInsertionPoint
 * first to place it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;
using Belridor.Gulliver.OneLineDrawLibrary.Report;

namespace Belridor.Gulliver.OneLineDrawLibrary
{
    /// <summary>
    /// This class will decorate the load Schedule Drawable.
    /// </summary>
    public class LoadScheduleControlIntentDecorator : IControlIntentDecorator
    {
        /// <summary>
        /// Rows to show, one per zone; must not be null, since the constructor calls Any() on it at
        /// once.
        /// </summary>
        private readonly IList<ZoneControlIntentItem> zoneControlIntentItems;
        /// <summary>
        ///  This variable is declared to hold the bounds of the whole decorator item.
        /// </summary>
        private Bounds bound = null;

        /// <summary>
        /// This property is used to return true if this object instance is used 
        /// to decorate zone in splitted area.
        /// </summary>
        public bool IsSplittedZoneDecorator { get; private set; }

        /// <summary>
        /// Constructs a decorator object for LoadScheduleReportDrawable class to allow drawing of 
        /// LoadSchedule on the drawing page.
        /// </summary>
        /// <param name="zoneControlIntentItems">Zone Content data to show in the table</param>
        /// <param name="isSplittedZoneDecorator">A bool that determines whether the zone content is for a splitted area</param>
        public LoadScheduleControlIntentDecorator(IList<ZoneControlIntentItem> zoneControlIntentItems, bool isSplittedZoneDecorator = false)
        {
            this.zoneControlIntentItems = zoneControlIntentItems;
            IsSplittedZoneDecorator = isSplittedZoneDecorator;
            // The table is built here, before Bound can first be read, so the lazily measured
            // bounds always see the final ZoneTable.
            InitializeLoadScheduleReportDrawable();
        }

        /// <summary>
        /// Gets or Sets the point from where this item should be drawn.
        /// </summary>
        public Point InsertionPoint { get; set; }

        /// <summary>
        /// Gets the Bounds of this item.
        /// </summary>
        public Bounds Bound
        {
            get
            {
                // Measured on first read and cached; ZoneTable is only set in the constructor, so
                // the cached value stays valid.
                if (bound == null)
                {
                    bound = GetLoadScheduleBounds();
                }
                return bound;
            }
        }

        /// <summary>
        /// Gets /Sets the Zone Table for Zone Content.
        /// </summary>
        public IBelridorTable ZoneTable { get; private set; }

        /// <summary>
        /// This property is used to return the note text if there is no zone content or all areas are high level status
        /// </summary>
        public string NoteText
        {
            get
            {
                // Read from the string resources in the report culture on every access and
                // upper-cased, like the table title and headers.
                return VisualIdManager.GetManager().GetString(I18NStringKey.SID_Sentence_DevicesGroupedByLoadScheduleArea, ReportUtilities.ReportCultureInfo).ToUpperInvariant();
            }
        }

        /// <summary>
        /// This property is used to return the insertion point where the note text will be drawn.
        /// </summary>
        public Point NoteTextTableInsertionPoint
        {
            get
            {
                // Insets the note from the top-left corner of its box by the cell text margin on
                // both axes; Y is reduced because the box lies below InsertionPoint. For example,
                // InsertionPoint (100, 200) with a margin of 1.5 gives (101.5, 198.5).
                double x = InsertionPoint.X + PageProperties.HorizontalMarginBetweenCellText;
                double y = InsertionPoint.Y - PageProperties.HorizontalMarginBetweenCellText;
                return new Point(x, y);
            }
        }

        /// <summary>
        /// This property is used to return the area rectangle where the note text will be drawn.
        /// </summary>
        public Rect NoteTextDrawingRectangle
        {
            get
            {
                // The border spans the full Bound below InsertionPoint: with InsertionPoint (0,
                // 50) and a Bound of 150 by 12, it runs from x 0 to 150 and y 38 to 50. Reading
                // Bound here triggers the measurement if it has not yet run.
                return new Rect(InsertionPoint.X, InsertionPoint.Y - Bound.Height, Bound.Width, Bound.Height);
            }
        }

        /// <summary>
        /// This method sets the InsertionPoint for current decorator
        /// </summary>
        /// <param name="parentInsertionPoint">The parent insertion point from where this decorator should draw</param>
        public void ResetInsertionPoint(Point parentInsertionPoint)
        {
            // Indents the schedule from the parent by the small report margin horizontally only;
            // its top edge stays level with the parent's insertion point.
            double x = parentInsertionPoint.X + PageProperties.SmallMarginForReport;
            double y = parentInsertionPoint.Y;
            InsertionPoint = new Point(x, y);
        }

        /// <summary>
        /// With an empty list no table is created and ZoneTable stays null, which
        /// GetLoadScheduleBounds and the composer take as the signal to use the note instead.
        /// Header order must match the cell order in CreateDataRowFor, since each cell sits under
        /// the header at the same position.
        /// </summary>
        private void InitializeLoadScheduleReportDrawable()
        {
            if (zoneControlIntentItems.Any())
            {
                ZoneTable = new BelridorTable(VisualIdManager.GetManager().GetString(I18NStringKey.SID_Text_ZoneContent, ReportUtilities.ReportCultureInfo).ToUpperInvariant());

                ZoneTable.AddHeader(GenerateHeader(VisualIdManager.GetManager().GetString(I18NStringKey.SID_Text_Name, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), PageProperties.NameAndFixQTYHeaderWidthInZoneTable));
                ZoneTable.AddHeader(GenerateHeader(VisualIdManager.GetManager().GetString(I18NStringKey.SID_Text_Fixture, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), PageProperties.NameAndFixQTYHeaderWidthInZoneTable));
                ZoneTable.AddHeader(GenerateHeader(VisualIdManager.GetManager().GetString(I18NStringKey.SID_Text_ControlType, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), PageProperties.ControlTypeHeaderWidthInZoneTable));
                ZoneTable.AddHeader(GenerateHeader(VisualIdManager.GetManager().GetString(I18NStringKey.SID_Text_Wattage, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), PageProperties.WattageHeaderWidthInZoneTable));
                ZoneTable.AddHeader(GenerateHeader(VisualIdManager.GetManager().GetString(I18NStringKey.SID_Text_EMService, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), PageProperties.EmergencyHeaderWidthInZoneTable));
                ZoneTable.AddHeader(GenerateHeader(VisualIdManager.GetManager().GetString(I18NStringKey.SID_Text_ControlDevices, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), PageProperties.DeviceHeaderWidthInZoneTable));
                ZoneTable.AddHeader(GenerateHeader(VisualIdManager.GetManager().GetString(I18NStringKey.SID_Text_Interface, ReportUtilities.ReportCultureInfo).ToUpperInvariant(), PageProperties.InterfaceHeaderWidthInZoneTable));

                foreach (var zoneContent in zoneControlIntentItems)
                {
                    ZoneTable.AddDataRow(CreateDataRowFor(zoneContent));
                }
            }
        }

        private BelridorDataRow CreateDataRowFor(ZoneControlIntentItem zoneContent)
        {
            var dataRow = new BelridorDataRow();

            // Seven cells, one per header added in InitializeLoadScheduleReportDrawable, in the
            // same order.
            dataRow.AddCellData(GetCellContent(zoneContent.Label));
            dataRow.AddCellData(GetCellContent(zoneContent.FixtureType));
            dataRow.AddCellData(GetCellContent(zoneContent.ControlType));
            dataRow.AddCellData(GetCellContent(zoneContent.TotalWattage));
            dataRow.AddCellData(GetCellContent(zoneContent.Emergency));
            // Backslashes are doubled because DXF multiline text reads a single backslash as the
            // start of a formatting code. ControlEquipment and Interface must not be null, or
            // Replace throws.
            dataRow.AddCellData(GetCellContent(zoneContent.ControlEquipment.Replace(@"\", @"\\")));
            dataRow.AddCellData(GetCellContent(zoneContent.Interface.Replace(@"\", @"\\")));

            return dataRow;
        }

        #region Table section methods
        private BelridorHeader GenerateHeader(string content, double width)
        {
            return new BelridorHeader(CellContentType.String,
                               content,
                               new BelridorTableCellStyle{ HorizontalMargin = PageProperties.HorizontalMarginBetweenCellText,
                                                                     VerticalMargin = PageProperties.VerticalMarginBetweenCellText,
                                                                     TextHeight = PageProperties.HeaderTextHeight,
                                                                     CellAlignment = TableCellAlignment.MiddleLeft,
                                                                     Color = CellContentColor.White,
                                                                     CellHeight = double.NaN },
                              width, 1, 1);
        }

        /// <summary>
        /// Uses the same margins, middle-left alignment and white colour as GenerateHeader, but
        /// with DataTextHeight, and it carries no width of its own.
        /// </summary>
        private BelridorTableCellContent GetCellContent(string content)
        {
            return new BelridorTableCellContent(CellContentType.String,
                                              content, 
                                              new BelridorTableCellStyle{ HorizontalMargin = PageProperties.HorizontalMarginBetweenCellText, 
                                                                    VerticalMargin = PageProperties.VerticalMarginBetweenCellText, 
                                                                    TextHeight = PageProperties.DataTextHeight, 
                                                                    CellAlignment = TableCellAlignment.MiddleLeft, 
                                                                    Color = CellContentColor.White,
                                                                    CellHeight = double.NaN },
                                             1, 1);
        }
        #endregion

        #region Method
        private Bounds GetLoadScheduleBounds()
        {
            Bounds bound = null;
            // With a table, the draw factory measures it at the fixed report width in the zone
            // table style, the same width and style the composer draws it with.
            if (ZoneTable != null)
            {
                bound = DxfDrawFactory.GetInstance().GetBoundsOfDxfTable(ZoneTable, PageProperties.LoadScheduleReportWidth, TableStyle.ZoneTable);
            }
            else
            {
                // Without a table the width is still the full report width. The height is the note
                // text wrapped to LoadScheduleNoteTextWidth, plus one vertical cell margin above
                // and one below, so a note 10 high with a margin of 1 gives 12. A split-area
                // decorator draws no note, so its height is left as the Bounds default.
                bound = new Bounds();
                bound.Width = PageProperties.LoadScheduleReportWidth;
                if (!IsSplittedZoneDecorator)
                {
                    // vertical margins/paddings added similar to ZoneReport(refer GetBoundsOfDxfTable method)
                    var noteTextBound = DxfDrawFactory.GetInstance().GetBoundsOfText(NoteText, PageProperties.DefaultFont, PageProperties.TitleTextHeight, PageProperties.LoadScheduleNoteTextWidth);
                    bound.Height = noteTextBound.Height + 2 * PageProperties.VerticalMarginBetweenCellText;
                }
            }
            return bound;
        }

        #endregion
    }
}
