/*
 * Works out where a control station's combined device image sits on a floor plan: when it is first
 * placed, after a device is added or removed, and for each device laid out in a row. The station's
 * footprint is the sum of its device images' widths, less OverlapMargin for each neighbouring
 * pair, by the height of the tallest image. GetDefaultShapeData finds the parent graphical area
 * and asks the base class for a centred point inside it. GetUpdatedShapeData and
 * GetRelativeShapeData shift an existing centre. When IsValidSinglePointData rejects the new
 * point, they keep the old X and apply only the new Y.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Belridor.Gulliver.DomainObjects
{
    public class GraphicalControlStationShapeDataProvider : GraphicalShapeDataProvider
    {
        /// <summary>
        /// Width that two neighbouring device images share in the station's row; it is subtracted
        /// once per adjacent pair, so n images lose (n - 1) × 0.5.
        /// </summary>
        public const double OverlapMargin = 0.5;
        /// <summary>
        /// Extra gap added for each preceding device when GetRelativeShapeData spreads individual
        /// devices along the row.
        /// </summary>
        private const double DisplacementMarginOnUngang = 0.5;

        private ControlStation controlStation;

        public GraphicalControlStationShapeDataProvider(ControlStation controlStation)
        {
            this.controlStation = controlStation;
        }

        /// <summary>
        /// Looks up the station's ancestor Area and computes a position only when that area's
        /// default graphical object is a GraphicalArea; otherwise, or with no station, an empty
        /// SinglePointData is returned.
        /// </summary>
        internal IShapeData GetDefaultShapeData()
        {
            SinglePointData defaultData = new SinglePointData();
            if (controlStation != null)
            {
                var parentArea = controlStation.GetAncestorObject(ObjectType.Area) as Area;
                if (parentArea.DefaultAssignedGraphicalObject is GraphicalArea parentGraphicalArea)
                {
                    defaultData = (SinglePointData)GetDefaultShapeData(parentGraphicalArea);
                }
            }

            return defaultData;
        }

        internal override IShapeData GetDefaultShapeData(GraphicalArea parentGraphicalArea)
        {
            SinglePointData defaultData = new SinglePointData();
            if (controlStation != null && parentGraphicalArea != null)
            {
                // Keys are positions in ObservableControlStationDevices, so entries follow the
                // order of the devices in the station.
                var imageDictionary = controlStation.ObservableControlStationDevices.ToDictionary(device => controlStation.ObservableControlStationDevices.IndexOf(device), device => device.GetCanvasImage());
                // Example: images 10, 12 and 10 wide give 32 - 2 × 0.5 = 31.
                double width = imageDictionary.Values.Sum(image => image.Width) - (imageDictionary.Count - 1) * OverlapMargin;
                double height = imageDictionary.Values.Max(image => image.Height);
                defaultData = GetDefaultSinglePointData(parentGraphicalArea, width, height);
            }
            // Runs whatever the inputs, so the empty SinglePointData returned for a null station
            // or area is also passed to the connection data manager.
            Belridor.Gulliver.CoreInfrastructure.Singleton<GraphicalDeviceConnectionDataManager>.Instance.SetOrAddFirstConnectionInfoData(defaultData, true);

            return defaultData;
        }

        /// <summary>
        /// Re-centres the station's existing point after its device list changed, keeping the left
        /// and bottom edges of the row in place. When adding, the passed device must already be in
        /// the list; when removing, its image is added back to rebuild the old size. Example: old
        /// images 10 and 10 wide, 20 high, centred at (100, 50), plus a 12 by 24 image give an old
        /// width of 19.5, a left edge of 90.25, a new width of 31 and a new centre of (105.75, 48).
        /// Removing it again from (105.75, 48) gives back (100, 50).
        /// </summary>
        internal IShapeData GetUpdatedShapeData(ControlStationDevice controlStationDevice, bool isDeviceAdded)
        {
            // The object held as the station's DrawingData is changed and returned, so the
            // station's own drawing data moves with it.
            SinglePointData shapeData = (SinglePointData)((GraphicalControlStation)controlStation.DefaultAssignedGraphicalObject).DrawingData;
            Point centroidOfShape = shapeData.Point;
            var imageDictionary = controlStation.ObservableControlStationDevices.ToDictionary(device => controlStation.ObservableControlStationDevices.IndexOf(device), device => device.GetCanvasImage());

            double widthOfShape = imageDictionary.Values.Sum(image => image.Width) - (imageDictionary.Count - 1) * OverlapMargin;
            double heightOfShape = imageDictionary.Values.Max(image => image.Height);

            double previousExtrapolationWidth = 0;
            double newExtrapolationHeight = 0;
            double newDisplacementWidth = 0;
            double newDisplacementHeight = 0;
            double leftTopWidth;
            double leftTopHeight;

            if (isDeviceAdded)
            {
                //Calculated the previous extrapolationWidth
                int addedDeviceIndex = controlStation.ObservableControlStationDevices.IndexOf(controlStationDevice);
                // Row width before the addition: every image except the new one, with one overlap
                // margin fewer.
                previousExtrapolationWidth = imageDictionary.Where(kv => kv.Key != addedDeviceIndex).Select(kv => kv.Value).Sum(image => image.Width) - (imageDictionary.Count - 2) * OverlapMargin;

                //Calculated the newExtrapolationHeight
                var imagesExceptAddedDevice = imageDictionary.Where(kv => kv.Key != addedDeviceIndex).Select(kv => kv.Value);
                // With no other device the old height stays 0, so the whole new height counts as
                // displacement.
                if (imagesExceptAddedDevice.Count() > 0)
                {
                    newExtrapolationHeight = imagesExceptAddedDevice.Max(image => image.Height);
                }

                //Calculate the newDisplacementHeight
                newDisplacementHeight = heightOfShape - newExtrapolationHeight;
            }
            else
            {
                //Calculated the extrapolationWidth
                CanvasImage currentDeviceImage = controlStationDevice.GetCanvasImage();
                // Rebuilds the old row width by adding the removed device's image back, less one
                // overlap margin.
                previousExtrapolationWidth = widthOfShape + (currentDeviceImage.Width - OverlapMargin);

                //Calculated the newExtrapolationHeight
                newExtrapolationHeight = Math.Max(heightOfShape, currentDeviceImage.Height);

                //Calculate the newDisplacementWidth
                newDisplacementWidth = newExtrapolationHeight - heightOfShape;
            }

            // The old left edge is reused for the new row. In the add case the top is raised by
            // the height gained, and in the remove case newDisplacementWidth pushes the centre
            // down by the height lost, so the bottom edge does not move.
            leftTopWidth = centroidOfShape.X - previousExtrapolationWidth / 2;
            leftTopHeight = centroidOfShape.Y - newExtrapolationHeight / 2 - newDisplacementHeight;

            Point newCentroidPoint = new Point((leftTopWidth * 2 + widthOfShape) / 2, (leftTopHeight * 2 + heightOfShape) / 2 + newDisplacementWidth);

            //Check if changed co-ordinate of SinglePointData is valid. We are doing this because if CSDevice is present at the extremes then
            //moving this point resulted into connection bending point crossing the region of Area.
            Area parentArea = (Area)controlStation.BelridorParent;
            // If the new centre falls outside the area, only Y is applied and the old X is kept.
            if (IsValidSinglePointData(parentArea, newCentroidPoint))
            {
                shapeData.Point = newCentroidPoint;
            }
            else
            {
                //If new X of newCentroidPoint moves out of region then only change Y of SinglePointData of CSDevice.
                shapeData.Point = new Point(shapeData.Point.X, newCentroidPoint.Y);
            }

            return shapeData;
        }

        /// <summary>
        /// Places one device of a station, given by its index in imageDictionary, along a row
        /// centred on previousCentroid. Each image's centre is lowered by half of how much shorter
        /// it is than the tallest image, so the bottoms line up. Example: widths 10, 12 and 10 with
        /// heights 20, 24 and 20 around (100, 50) put index 0 at (89.5, 52) and index 1 at (101,
        /// 50). The dictionary must be non-empty and contain index as a key.
        /// </summary>
        internal IShapeData GetRelativeShapeData(Area parentArea, Dictionary<int, CanvasImage> imageDictionary, Point previousCentroid, int index)
        {

            //We reset the Singlepointdata here to bounding point
            SinglePointData shapeData = new SinglePointData(previousCentroid, System.Drawing.ContentAlignment.MiddleCenter);

            double widthOfShape = imageDictionary.Values.Sum(image => image.Width) - (imageDictionary.Count - 1) * OverlapMargin;
            
            // The two OverlapMargin terms for each preceding device cancel, so each device moves
            // right by the widths before it plus index × DisplacementMarginOnUngang; for index 1
            // above, 84.5 + 10 + 0.5 = 95.
            double leftTopWidth = previousCentroid.X - widthOfShape / 2 + imageDictionary.Values.Take(index).Sum(image => image.Width) - (index * OverlapMargin) + (index * DisplacementMarginOnUngang) + (index * OverlapMargin);
            double newDisplacementHeight = (imageDictionary.Values.Max(image => image.Height) - imageDictionary[index].Height) / 2;

            Point newCentroidPoint = new Point((leftTopWidth * 2 + imageDictionary[index].Width) / 2, previousCentroid.Y + newDisplacementHeight);
            if (IsValidSinglePointData(parentArea, newCentroidPoint))
            {
                shapeData.Point = newCentroidPoint;
            }
            else
            {
                // A rejected point keeps previousCentroid.X, since shapeData was built from it.
                shapeData.Point = new Point(shapeData.Point.X, newCentroidPoint.Y);
            }

            Belridor.Gulliver.CoreInfrastructure.Singleton<GraphicalDeviceConnectionDataManager>.Instance.SetOrAddFirstConnectionInfoData(shapeData, true);

            return shapeData;
        }

        internal IShapeData UpdateDrawingDataToSinglePointData(IShapeData drawingData)
        {
            if (drawingData is CompositeShapeData)
            {
                RectangleData rectangleData = ((CompositeShapeData)drawingData).ShapeData as RectangleData;
                return GetSinglePointData(rectangleData);
            }

            return drawingData;
        }

        /// <summary>
        /// When the area has its own graphical shape, the point must lie inside any one of its
        /// assigned graphical objects. When it has none, the point is valid only if it lies outside
        /// every graphical area on the parent floor.
        /// </summary>
        private bool IsValidSinglePointData(Area parentArea, Point newCentroid)
        {
            bool isValid;

            //Newly added new control station position should be inside the area graphical object.
            if (parentArea.DefaultAssignedGraphicalObject is GraphicalArea)
            {
                isValid = false;

                //checking every area graphical object taking array because checking every multiple graphics object
                foreach (var graphicalObject in parentArea.AssignedGraphicalObjectReadOnlyCollection)
                {
                    // Every assigned graphical object is cast to GraphicalArea, so the collection
                    // is expected to hold only those.
                    if (((GraphicalArea)graphicalObject).DrawingData.IsPointWithinShape(newCentroid))
                    {
                        isValid = true;
                        break;
                    }
                }
            }
            else
            {
                if (parentArea.DefaultParentFloor.ObservableGraphicalObjects.OfType<GraphicalArea>().Any(item => item.DrawingData.IsPointWithinShape(newCentroid)))
                {
                    isValid = false;
                }
                else
                {
                    isValid = true;
                }
            }

            return isValid;
        }
    }
}
