/*
 * Computes where a wire attaches on a page from a cell's row, column and section. Each method
 * starts from the page's bottom-left cell origin and moves right by the widths of the columns
 * before the target column in the same section. The symbol placed in the cell then sets the final
 * point. It does so either through its own GetConnectionPoint, or through its offsets plus a fixed
 * attach point and a wire offset. The page size type is set to D within this class, so the D-page
 * origin is always used.
 */
using System.Collections.Concurrent;
using System.Windows;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.DomainObjects.OneLine;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    internal class ConnectionPointCalculator
    {
        /// <summary>
        /// Fixed attach points within a symbol cell; only their X values are read in this class.
        /// </summary>
        private static readonly Point DeviceRowLeftBottomConnectionPoint = new Point(0.6706, 1.14);
        private static readonly Point LoadRowLeftBottomConnectionPoint = new Point(0.6706, 0.125);
        private const double VerticalDistanceInLoadCell = 0.125;
        /// <summary>
        /// Assigned D here and not reassigned in this class.
        /// </summary>
        private static Belridor.Gulliver.OneLineDrawLibrary.Interfaces.PageSizeType PageSizeType = Belridor.Gulliver.OneLineDrawLibrary.Interfaces.PageSizeType.D;

        private static Point GetPhysicalPoint(int rowIndexInPage, int columnIndexInPage, double horizontalLoadWire,
            IPage page, int sectionIndex)
        {
            double x = PageSizeType == Belridor.Gulliver.OneLineDrawLibrary.Interfaces.PageSizeType.D ? OneLineDrawingConstants.DPageBottomLeftCellPointX : OneLineDrawingConstants.BottomLeftCellPointX;
            double y = PageSizeType == Belridor.Gulliver.OneLineDrawLibrary.Interfaces.PageSizeType.D ? OneLineDrawingConstants.DPageBottomLeftCellPointY : OneLineDrawingConstants.BottomLeftCellPointY;

            double allColumnSum = 0;

            for (int i = 0; i < columnIndexInPage; i++)
            {

                allColumnSum += page.Sections[sectionIndex].Columns[i].Width;
            }

            Point physicalPoint = new Point()
            {
                X = x + (allColumnSum),
            };
            var item = page.Sections[sectionIndex].Columns[columnIndexInPage].GetFirstOrDefaultOneLineItem(rowIndexInPage);
            if (item != null)
            {
                if (item.AttributeData.ContainsKey("1"))
                {
                    physicalPoint.X = item.InsertionPoint.X + item.AttributeData["1"].X;
                    physicalPoint.Y = item.InsertionPoint.Y + item.AttributeData["1"].Y;
                }
                else
                {
                    physicalPoint.X += item.HorizontalOffsetFromInsertionPoint + item.HorizontalOffsetForReference;
                    physicalPoint.Y = item.InsertionPoint.Y + item.VerticalOffsetFromInsertionPoint;
                    if (rowIndexInPage == OneLineDrawingConstants.DeviceRowIndex)
                    {
                        physicalPoint.X += DeviceRowLeftBottomConnectionPoint.X + horizontalLoadWire * OneLineDrawingConstants.SpaceBetweenTwoLoads;
                    }
                    else
                    {
                        physicalPoint.X += LoadRowLeftBottomConnectionPoint.X + horizontalLoadWire * OneLineDrawingConstants.SpaceBetweenTwoLoads;
                    }
                }
            }
            if (page.Sections[sectionIndex].Columns[columnIndexInPage].NeedExtraMargin) physicalPoint.X += OneLineDrawingConstants.MarginOfFirstColumnOnPage;
            return physicalPoint;
        }
        /// <summary>
        /// Given rowIndex and colIndexes
        /// </summary>
        /// <param name="attributeEssentials">parameter should be the  width of the load, or if rowindex=0, just pass null</param>
        internal static Point GetPhysicalPoint(int rowIndexInPage, int columnIndexInPage, int sectionIndex,
            IPage page, ConnectionTypeData attributeEssentials = null)
        {
            PhysicalPositionAwareDecorator oneLineDecorator = page.Sections[sectionIndex].Columns[columnIndexInPage].GetFirstOrDefaultOneLineItem(rowIndexInPage,OneLineItemType.UnKnown);
            return GetPhysicalPoint(rowIndexInPage, columnIndexInPage, sectionIndex, page, attributeEssentials, oneLineDecorator);
        }


        /// <summary>
        /// The base point has the column's left X and a Y of zero. When the cell holds an item,
        /// that item's GetConnectionPoint receives the wire data and the base point and returns the
        /// final point. With no item the base point is returned, so Y stays 0. This overload adds
        /// no NeedExtraMargin shift itself. Example: if the columns before the target are 2.0 and
        /// 3.0 wide, X = origin X + 5.0.
        /// </summary>
        internal static Point GetPhysicalPoint(int rowIndexInPage, int columnIndexInPage, int sectionIndex,
            IPage page, ConnectionTypeData attributeEssentials, PhysicalPositionAwareDecorator oneLineDecorator)
        {
            double x = PageSizeType == Belridor.Gulliver.OneLineDrawLibrary.Interfaces.PageSizeType.D ? OneLineDrawingConstants.DPageBottomLeftCellPointX : OneLineDrawingConstants.BottomLeftCellPointX;
            double y = PageSizeType == Belridor.Gulliver.OneLineDrawLibrary.Interfaces.PageSizeType.D ? OneLineDrawingConstants.DPageBottomLeftCellPointY : OneLineDrawingConstants.BottomLeftCellPointY;

            double allColumnSum = 0;

            // Uses Width, not CalculatedWidth, so each earlier column's full width counts here.
            for (int i = 0; i < columnIndexInPage; i++)
            {

                allColumnSum += page.Sections[sectionIndex].Columns[i].Width;
            }

            Point physicalPoint = new Point()
            {
                X = x + (allColumnSum),
            };

            if (oneLineDecorator is not null)
            {
                physicalPoint = oneLineDecorator.GetConnectionPoint(attributeEssentials, physicalPoint);
            }
            return physicalPoint;
        }

        /// <summary>
        /// Places a point from explicit horizontal and vertical wire offsets instead of the item's
        /// own connection logic.
        /// </summary>
        internal static Point GetPhysicalPoint(int rowIndexInPage, int columnIndexInPage, double horizontalLoadWire, double verticalLoadWire,
            int sectionIndex, IPage page)
        {
            PhysicalPositionAwareDecorator oneLineDecorator =
                page.Sections[sectionIndex].Columns[columnIndexInPage].GetFirstOrDefaultOneLineItem(rowIndexInPage);

            double x = PageSizeType == Belridor.Gulliver.OneLineDrawLibrary.Interfaces.PageSizeType.D ? OneLineDrawingConstants.DPageBottomLeftCellPointX : OneLineDrawingConstants.BottomLeftCellPointX;
            double y = PageSizeType == Belridor.Gulliver.OneLineDrawLibrary.Interfaces.PageSizeType.D ? OneLineDrawingConstants.DPageBottomLeftCellPointY : OneLineDrawingConstants.BottomLeftCellPointY;

            double allColumnSum = 0;

            for (int i = 0; i < columnIndexInPage; i++)
            {

                allColumnSum += page.Sections[sectionIndex].Columns[i].Width;
            }

            Point physicalPoint = new Point()
            {
                X = x + (allColumnSum),
            };

            if (oneLineDecorator != null)
            {
                // The item's horizontal offsets move X within the cell, and Y becomes its
                // insertion Y plus its vertical offset. With no item, Y stays 0.
                physicalPoint.X = physicalPoint.X + oneLineDecorator.HorizontalOffsetFromInsertionPoint +
                                  oneLineDecorator.HorizontalOffsetForReference;
                physicalPoint.Y = oneLineDecorator.InsertionPoint.Y + oneLineDecorator.VerticalOffsetFromInsertionPoint;
            }

            // Adds the fixed attach X plus one SpaceBetweenTwoLoads per horizontal wire. Example:
            // a horizontalLoadWire of 2 moves the point right by twice SpaceBetweenTwoLoads.
            if (rowIndexInPage == OneLineDrawingConstants.DeviceRowIndex)
            {
                physicalPoint.X += DeviceRowLeftBottomConnectionPoint.X + horizontalLoadWire * OneLineDrawingConstants.SpaceBetweenTwoLoads;
            }
            else
            {
                physicalPoint.X += LoadRowLeftBottomConnectionPoint.X + horizontalLoadWire * OneLineDrawingConstants.SpaceBetweenTwoLoads;
            }
            // verticalLoadWire is added directly as a distance, not scaled.
            physicalPoint.Y += verticalLoadWire;

            // A column flagged NeedExtraMargin shifts the point right by
            // MarginOfFirstColumnOnPage.
            if (page.Sections[sectionIndex].Columns[columnIndexInPage].NeedExtraMargin) physicalPoint.X += OneLineDrawingConstants.MarginOfFirstColumnOnPage;
            return physicalPoint;
        }
    }
}
