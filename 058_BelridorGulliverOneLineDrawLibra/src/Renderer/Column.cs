/*
 * Holds one column of the diagram grid: eight rows, each with a list of placed symbol decorators,
 * plus the column's width and a height for each row. Layout code calls AddItemInColumn and
 * UpdateCellSize as it places symbols. Connection code later reads the first item of a cell and
 * the column width to find where wires attach. The width only grows, and a separate load width
 * leaves out growth caused by the device row, so a column holding an interface symbol reports the
 * narrower value through CalculatedWidth. Row heights are kept in a concurrent dictionary keyed by
 * row number.
 */
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer.OneLineItemDecorators;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    public class Column
    {
        /// <summary>
        /// Largest cell width seen so far. UpdateCellSize only raises it, while the Width setter
        /// can set it to any value.
        /// </summary>
        double width;
        /// <summary>
        /// <para>Width from column data, till second last row.</para>
        /// <para>Used to adjust width, if MarginForInterfaces placed at last row</para>
        /// </summary>
        private double widthOfLoad;

        /// <summary>
        /// Fixed number of rows. ColumnData is sized from it, so row numbers passed to the methods
        /// must be 0 to 7 or the array index throws.
        /// </summary>
        int rowCount = 8;
        /// <summary>
        /// Row index of the device row, taken as the numeric value of OneLineItemType.Device.
        /// Updates on this row do not change widthOfLoad.
        /// </summary>
        int deviceRow = (int)OneLineItemType.Device;

        /// <summary>
        /// Height per row number. Entries exist only for rows that UpdateCellSize has been called
        /// for.
        /// </summary>
        public ConcurrentDictionary<int, double> RowsHeightList;
        /// <summary>
        /// One list per row, created on first add, so a null entry means the row holds nothing.
        /// </summary>
        protected List<PhysicalPositionAwareDecorator>[] ColumnData;

        public Column()
        {
            ColumnData = new List<PhysicalPositionAwareDecorator>[rowCount];
            RowsHeightList = new ConcurrentDictionary<int, double>();
        }
        /// <summary>
        /// Current column belongs to which pagesection
        /// </summary>
        public PageSection PageSection { get; set; }

        public double Width
        {
            get { return width; }
            set { width = value; }
        }

        /// <summary>
        /// True once any row has received an item, because row lists are only created by
        /// AddItemInColumn.
        /// </summary>
        public bool IsNonEmpty { get { return ColumnData.Any(row => row != null); } }

        public int RowCount { get { return rowCount; } }

        public bool IsSingleRow { get; set; }
        /// <summary>
        /// <para>Flag set if one-line-item on column Y needs additional margin (MarginfirstColumnOnPage) to add or not</para>
        /// <para>Needed for Zone-sign on D-size page</para>
        /// <para>ReSetting this flag is essential while continuing on another page</para>
        /// </summary>
        public bool NeedExtraMargin { get; set; }
        /// <summary>
        /// <para>Set if Ballast-Interface or PowerBooster or ControlModule is placed at the last-row of current rendering column</para>
        /// </summary>
        public bool IsInterfacePlaced { get; private set; }

        #region Methods

        /// <summary>
        /// Appends the item to the given row and creates the row list on first use. Placing a power
        /// booster, ballast interface or ELCD decorator sets IsInterfacePlaced. Nothing in this
        /// class clears it, so CalculatedWidth returns the load width from then on.
        /// </summary>
        public void AddItemInColumn(PhysicalPositionAwareDecorator item, int rowNumber)
        {
            List<PhysicalPositionAwareDecorator> contents = ColumnData[rowNumber];
            if (contents == null)
            {
                contents = new List<PhysicalPositionAwareDecorator>();
                ColumnData[rowNumber] = contents;
            }
            contents.Add(item);
            if (item is PowerBoosterDecorator || item is BallastInterfaceDecorator || item is ELCDDecorator)
            {
                IsInterfacePlaced = true;
            }
        }
        /// <summary>
        /// Returns first OneLineItem from list. Or null if list is empty. If type is passed, then it returns First item from list of type that type..
        /// </summary>
        public PhysicalPositionAwareDecorator GetFirstOrDefaultOneLineItem(int rowNumber, OneLineItemType type = OneLineItemType.UnKnown)
        {
            List<PhysicalPositionAwareDecorator> contentList = GetColumnContent(rowNumber);
            PhysicalPositionAwareDecorator required = null;
            if (contentList != null)
            {
                // Default means "any type": only a type other than Default filters the row.
                if (type != OneLineItemType.UnKnown)
                {
                    required = contentList.FirstOrDefault(content => content.OneLineItemType == type);
                }
                else
                {
                    required = contentList.FirstOrDefault();
                }
            }
            return required;
        }

        public List<PhysicalPositionAwareDecorator> GetColumnContent(int rowNumber)
        {
            return ColumnData[rowNumber];
        }

        /// <summary>
        /// Records a placed symbol's bounds. The width becomes the larger of the current and the
        /// new width, and after any non-device row the load width copies it. Example: a load 2.0
        /// wide followed by a device 3.5 wide gives width 3.5 and load width 2.0.
        /// </summary>
        public void UpdateCellSize(Bounds bound, int rowNumber, bool IsUpdateHeightRequired)
        {
            double rowHeight = bound.Height;
            width = System.Math.Max(width, bound.Width);
            if (rowNumber != deviceRow)
            {
                widthOfLoad = width;
            }

            // A row's first height is always stored as given. Later heights replace it when
            // IsUpdateHeightRequired is false, or keep the larger value when it is true. Example:
            // with 1.2 stored and a new 0.8, the row ends at 0.8 or 1.2 respectively.
            if (!RowsHeightList.ContainsKey(rowNumber) || !IsUpdateHeightRequired)
            {
                RowsHeightList.AddOrUpdate(rowNumber, rowHeight, (int key, double value) => { return rowHeight; });
            }
            else
            {
                RowsHeightList[rowNumber] = System.Math.Max(RowsHeightList[rowNumber], rowHeight);
            }
        }

        /// <summary>
        /// Sums the heights of rows 0 up to the key count minus two, leaving out one row: with keys
        /// 0 to 7 it adds rows 0 to 6. Each of those rows needs an entry, or the indexer throws
        /// KeyNotFoundException.
        /// </summary>
        public double CalculateAssignedItemsHeight()
        {
            double height = 0;
            for (int i = 0; i < RowsHeightList.Keys.Count - 1; i++)
            {
                height += RowsHeightList[i];
            }
            return height;
        }

        /// <summary>
        /// Adds MarginBetweenRows to every row with a positive height, and empty rows stay at zero.
        /// All eight rows need a height entry before this is called, because the indexer throws for
        /// a missing key.
        /// </summary>
        public void AddMarginBetweenRows()
        {
            for (int rowNumber = 0; rowNumber < rowCount; rowNumber++)
            {
                if (RowsHeightList[rowNumber] > 0)
                {
                    RowsHeightList[rowNumber] += OneLineDrawingConstants.MarginBetweenRows;
                }
            }
        }

        /// <summary>
        /// Returns the load width once an interface symbol has been placed, otherwise the full
        /// width.
        /// </summary>
        public double CalculatedWidth()
        {
            return IsInterfacePlaced ? widthOfLoad : width;
        }
        #endregion Methods
    }
}
