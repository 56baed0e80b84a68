/*
 * Holds the placement logic shared by the shape data providers. It fits a rectangle of a given
 * width and height against the top-left point of an area's drawing, and turns a rectangle into its
 * centre point. Derived providers work out the size from their own images or text, call
 * GetDefaultSinglePointData or GetDefaultBoundingRectangleData, and override GetDefaultShapeData
 * for the graphical-area case.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Drawing;
using System.Windows;
using Point = System.Windows.Point;

namespace Belridor.Gulliver.DomainObjects
{
    public class GraphicalShapeDataProvider
    {
        #region Protected Method

        /// <summary>
        /// An area whose default graphical object is not a GraphicalArea gets an empty
        /// RectangleData.
        /// </summary>
        protected static RectangleData GetDefaultBoundingRectangleData(Area parentArea, double width, double height)
        {
            var defaultData = new RectangleData();
            if (parentArea.DefaultAssignedGraphicalObject is GraphicalArea parentGraphicalArea)
            {
                defaultData = GetDefaultBoundingRectangleData(parentGraphicalArea, width, height);
            }

            return defaultData;
        }

        /// <summary>
        /// Tries three anchorings of the rectangle at the top-left point of the area drawing:
        /// OriginPosition.Left first, then Top, keeping the first whose centre lies inside the area
        /// shape. TopLeft is returned without any check as the last choice. With no top-left point,
        /// an empty RectangleData is the result.
        /// </summary>
        protected static RectangleData GetDefaultBoundingRectangleData(GraphicalArea parentGraphicalArea, double width, double height)
        {
            RectangleData defaultData = new RectangleData();
            if (parentGraphicalArea != null)
            {
                IShapeData drawingData = parentGraphicalArea.DrawingData;
                Point? leftTopPoint = drawingData.GetLeftTopPoint();
                if(leftTopPoint.HasValue)
                {
                    defaultData = new RectangleData(leftTopPoint.Value.X, leftTopPoint.Value.Y, width, height, OriginPosition.Left);
                    Point centroidPoint = new Point((defaultData.Left + defaultData.Right) / 2, (defaultData.Top + defaultData.Bottom) / 2);
                    if (drawingData.IsPointWithinShape(centroidPoint))
                    {
                        return defaultData;
                    }

                    defaultData = new RectangleData(leftTopPoint.Value.X, leftTopPoint.Value.Y, width, height, OriginPosition.Top);
                    centroidPoint = new Point((defaultData.Left + defaultData.Right) / 2, (defaultData.Top + defaultData.Bottom) / 2);
                    if (drawingData.IsPointWithinShape(centroidPoint))
                    {
                        return defaultData;
                    }

                    return new RectangleData(leftTopPoint.Value.X, leftTopPoint.Value.Y, width, height, OriginPosition.TopLeft);
                }               
            }
            return defaultData;
        }

        /// <summary>
        /// Overload for an Area: only areas whose default graphical object is a GraphicalArea get a
        /// real rectangle before it is turned into a point.
        /// </summary>
        protected SinglePointData GetDefaultSinglePointData(Area parentArea, double width, double height, ContentAlignment pointPosition = ContentAlignment.MiddleCenter)
        {
            var rectangleData = GetDefaultBoundingRectangleData(parentArea, width, height);
            return GetSinglePointData(rectangleData, pointPosition);
        }

        protected SinglePointData GetDefaultSinglePointData(GraphicalArea parentArea, double width, double height, ContentAlignment pointPosition = ContentAlignment.MiddleCenter)
        {
            var rectangleData = GetDefaultBoundingRectangleData(parentArea, width, height);
            return GetSinglePointData(rectangleData, pointPosition);
        }

        /// <summary>
        /// Only MiddleCenter is handled: any other pointPosition returns a SinglePointData with its
        /// default point and position.
        /// </summary>
        protected SinglePointData GetSinglePointData(RectangleData rectangleData, ContentAlignment pointPosition = ContentAlignment.MiddleCenter)
        {
            SinglePointData singlePointData = new SinglePointData();
            if (pointPosition == ContentAlignment.MiddleCenter)
            {
                singlePointData.Point = rectangleData.CenterPoint;
                singlePointData.PointPosition = pointPosition;
            }
            return singlePointData;
        }
        #endregion

        /// <summary>
        /// The base returns null; the control station, device and switch leg providers override
        /// this, while the shade switch leg provider does not.
        /// </summary>
        internal virtual IShapeData GetDefaultShapeData(GraphicalArea graphicalArea)
        {
            return null;
        }
    }
}
