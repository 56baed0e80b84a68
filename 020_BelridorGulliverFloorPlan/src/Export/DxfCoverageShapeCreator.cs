/*
 * Adds sensor and wireless coverage hatches into a device's block in a page model. For each model,
 * the code keeps only the sensor coverages that CoverageShapeDimensionHelper says are needed at
 * the given area height. It then draws each of their drawing infos as a circle, rectangle or
 * sector hatch. All hatches are anchored to the block's bounds, which are measured once before
 * anything is added. Fill colour comes from a style configuration selected by numeric style id,
 * and the target layer is picked from the coverage type. The helpers hold no state; the style
 * configurations are read from the FloorPlanShapeConfigurationManager singleton.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.OneLineDrawLibrary;
using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;
using Point = System.Windows.Point;


namespace Belridor.Gulliver.FloorPlan.Export
{
    internal class DxfCoverageShapeCreator
    {
        /// <summary>
        /// Creates the coverage shape for graphical device.
        /// </summary>
        /// <param name="pageModel">The pageModel.</param>
        /// <param name="pageComponent">The pageComponent.</param>
        /// <param name="deviceModelInfos">The deviceModelInfos.</param>
        /// <param name="areaHeight">The areaheight.</param>
        /// <param name="coverageScaleFactor">The coverageScaleFactor.</param>
        internal static void CreateCoverageShapeForGraphicalDevice(IDxfPageModel pageModel, IDxfPageComponent pageComponent, IList<ModelInfo> deviceModelInfos, double areaHeight, double coverageScaleFactor)
        {
            // One drawing service instance from the factory is used for measuring and for every
            // hatch added in this call.
            IDxfDraw dxfDraw = DxfDrawFactory.GetInstance();
            // Bounds are taken before any hatch is added, so every anchor below refers to the
            // block's original extent and not to an extent grown by earlier hatches.
            Bounds bounds = dxfDraw.GetBoundsOfDxfBlock(pageComponent, null);

            foreach (var deviceInfo in deviceModelInfos)
            {
                // IsCoverageRequired filters coverages against areaHeight, so one device can show
                // different coverage sets in areas of different heights.
                foreach (var sensorCoverage in deviceInfo.SensorCoverageInfos.Where(coverageInfo => CoverageShapeDimensionHelper.IsCoverageRequired(coverageInfo, areaHeight)))
                {
                    foreach (var coverageDrawingInfo in sensorCoverage.CoverageDrawingInfos)
                    {
                        // Starts at (0,0). The circular case never sets it, and a rectangle whose
                        // alignment matches none of the three handled positions keeps this origin.
                        Point coverageBasePoint = new Point();
                        var coverageDrawingData = coverageDrawingInfo.DrawingData;
                        // Looks up the style by the drawing info's CoverageStyleID. The lookup
                        // only knows ids 1 to 8.
                        var coverageStyleconfiguration = DxfCoverageShapeCreator.GetCoverageStyleConfiguration(coverageDrawingInfo.CoverageStyleData.CoverageStyleID);
                        // Rebuilds the configured colour as a System.Drawing.Color with the same
                        // alpha, red, green and blue channels, keeping the configured
                        // transparency.
                        Color fillColor = Color.FromArgb(coverageStyleconfiguration.FillColor.A, coverageStyleconfiguration.FillColor.R, coverageStyleconfiguration.FillColor.G, coverageStyleconfiguration.FillColor.B);
                        switch (coverageDrawingData.ShapeType)
                        {
                            case ShapeType.Circular:
                                // The radius is scaled by coverageScaleFactor and depends on
                                // areaHeight, and the circle is centred on the block's base point.
                                double radius = CoverageShapeDimensionHelper.GetCoverageCircleRadius(coverageDrawingData as CircularPatternDrawingData, coverageScaleFactor, areaHeight);
                                dxfDraw.AddCircleHatchToBlock(pageModel, pageComponent, radius, bounds.BasePoint, fillColor, GetLayerName(coverageDrawingInfo.CoverageType));
                                break;
                            case ShapeType.Rectangular:
                                // Remains the enum default when CoverageAlignment is not TopLeft,
                                // MiddleLeft or Centroid.
                                DxfBlockBasepointPositon dxfBlockBasepointPositon = default(DxfBlockBasepointPositon);
                                var rectangularData = coverageDrawingData as RectanglePatternDrawingData;
                                var heightWidth = CoverageShapeDimensionHelper.GetCoverageRectanglHeightWidth(rectangularData, coverageScaleFactor, areaHeight);
                                switch (rectangularData.CoverageAlignment)
                                {
                                    case OriginPosition.TopLeft:
                                        coverageBasePoint = new Point(bounds.MinX, bounds.MinY);
                                        dxfBlockBasepointPositon = DxfBlockBasepointPositon.TopLeft;
                                        break;
                                    case OriginPosition.MiddleLeft:
                                        // Left edge at the vertical midpoint of the bounds. For
                                        // example, MinX 1, MinY 2 and MaxY 6 give the anchor (1,
                                        // 4).
                                        coverageBasePoint = new Point(bounds.MinX, (bounds.MaxY + bounds.MinY) / 2.0);
                                        dxfBlockBasepointPositon = DxfBlockBasepointPositon.LeftCenter;
                                        break;
                                    case OriginPosition.Centroid:
                                        coverageBasePoint = bounds.BasePoint;
                                        dxfBlockBasepointPositon = DxfBlockBasepointPositon.Centre;
                                        break;
                                }
                                // Height, width and ClippingAngle are passed as given. The
                                // alignment tells the drawing layer which corner or centre of the
                                // rectangle sits on coverageBasePoint.
                                dxfDraw.AddRectangleHatchToBlock(pageModel, pageComponent, heightWidth.Height, heightWidth.Width, rectangularData.ClippingAngle, dxfBlockBasepointPositon, coverageBasePoint, fillColor, GetLayerName(coverageDrawingInfo.CoverageType));
                                break;
                            case ShapeType.Sectoral:
                                var sectorialData = coverageDrawingData as SectorPatternDrawingData;
                                var sectorRadius = CoverageShapeDimensionHelper.GetCoverageSectorRadius(sectorialData, coverageScaleFactor, areaHeight);
                                // Converts degrees to radians and adds π, which rotates the sector
                                // half a turn. For example, StartAngle 30 gives 210°, which is
                                // 7π/6.
                                var startAngle = (sectorialData.StartAngle * Math.PI / 180) + Math.PI;
                                // The end angle is the start plus the sector span. With StartAngle
                                // 30 and SectorAngle 60, the end is 270°, which is 3π/2.
                                var endAngle = (sectorialData.SectorAngle * Math.PI / 180) + startAngle;
                                // The sector apex sits at the left edge of the block, halfway
                                // between MinY and MaxY, matching the MiddleLeft rectangle anchor.
                                coverageBasePoint = new Point(bounds.MinX, (bounds.MaxY + bounds.MinY) / 2.0);
                                dxfDraw.AddSectorHatchToBlock(pageModel, pageComponent, sectorRadius, startAngle, endAngle, coverageBasePoint, fillColor, GetLayerName(coverageDrawingInfo.CoverageType));
                                break;
                            case ShapeType.Polygonal:
                                // Each entry pairs an angle (Key) with a distance (Value) from the
                                // anchor, already scaled by coverageScaleFactor and areaHeight.
                                var sortedPolygonPoints = CoverageShapeDimensionHelper.GetCoveragePolygonPoints(coverageDrawingData as PolygonPatternDrawingData, coverageScaleFactor, areaHeight);
                                coverageBasePoint = new Point(bounds.MinX, (bounds.MaxY + bounds.MinY) / 2.0);
                                var polygonCoveragePoints = new List<Point>();

                                foreach (var sortedPoints in sortedPolygonPoints)
                                {
                                    // Subtracting the cosine and sine terms mirrors each point
                                    // through the anchor. For example, an anchor of (10, 4) with
                                    // angle 0 and distance 5 gives (5, 4).
                                    polygonCoveragePoints.Add(new Point(coverageBasePoint.X - (sortedPoints.Value * Math.Cos(sortedPoints.Key)), coverageBasePoint.Y - (sortedPoints.Value * Math.Sin(sortedPoints.Key))));
                                }

                                // The anchor itself is appended as the last point, after all the
                                // angle-based points.
                                polygonCoveragePoints.Add(coverageBasePoint);
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the name of the layer.
        /// </summary>
        /// <param name="coverageType">The coverageType.</param>
        /// <returns>Layer name.</returns>
        private static string GetLayerName(CoverageType coverageType)
        {
            // Coverage types not listed in the switch fall through and return string.Empty.
            var layerName = string.Empty;
        
            // Each Major and Minor pair shares one range layer, so both extents of the same kind
            // of coverage sit on the same layer. CoverageType.RF and CoverageType.CCXMajor each
            // map to a layer of their own.
            switch (coverageType)
            {
                case CoverageType.RF:
                    // The layer name is the string value that BelridorEnum.GetValueString returns
                    // for the DxfCanvasLayerType member.
                    layerName = BelridorEnum.GetValueString(DxfCanvasLayerType.RFRange);
                    break;
                case CoverageType.OblaniaMajor:
                case CoverageType.OblaniaMinor:
                    layerName = BelridorEnum.GetValueString(DxfCanvasLayerType.OblaniaNetRange);
                    break;     
                case CoverageType.LimelightMajor:
                case CoverageType.LimelightMinor:
                    layerName = BelridorEnum.GetValueString(DxfCanvasLayerType.LimelightRange);
                    break;
                case CoverageType.Major:
                case CoverageType.Minor:
                    layerName = BelridorEnum.GetValueString(DxfCanvasLayerType.OccupancyRange);
                    break;
                case CoverageType.CCXMajor:                
                    layerName = BelridorEnum.GetValueString(DxfCanvasLayerType.CCXHubRange);
                    break;
            }

            return layerName;
        }

        /// <summary>
        /// Gets the coverage style configuration.
        /// </summary>
        /// <param name="coverageStyleId">The coverageStyleId.</param>
        /// <returns>The Converage Style Configuration.</returns>
        private static CoverageStyleConfiguration GetCoverageStyleConfiguration(uint coverageStyleId)
        {
            // Ids 1 to 8 each select one named configuration from
            // FloorPlanShapeConfigurationManager.Instance. Any other id leaves this null.
            CoverageStyleConfiguration coverageStyleConfiguration = null;

            switch (coverageStyleId)
            {
                // Ids 1 to 4 select the four sensor motion styles: infrared and ultrasonic, each
                // with a major and a minor variant.
                case 1:
                    coverageStyleConfiguration = FloorPlanShapeConfigurationManager.Instance.InfraredMajorMotionConfiguration;
                    break;

                case 2:
                    coverageStyleConfiguration = FloorPlanShapeConfigurationManager.Instance.InfraredMinorMotionConfiguration;
                    break;

                case 3:
                    coverageStyleConfiguration = FloorPlanShapeConfigurationManager.Instance.UltrasonicMajorMotionConfiguration;
                    break;

                case 4:
                    coverageStyleConfiguration = FloorPlanShapeConfigurationManager.Instance.UltrasonicMinorMotionConfiguration;
                    break;
                // Ids 5 to 8 select the range styles, where 6 and 7 choose the square and circular
                // variants of the same hub range.
                case 5:
                    coverageStyleConfiguration = FloorPlanShapeConfigurationManager.Instance.QSMRangeConfiguration;
                    break;
                case 6:
                    coverageStyleConfiguration = FloorPlanShapeConfigurationManager.Instance.ViveHubSquareRangeConfiguration;
                    break;
                case 7:
                    coverageStyleConfiguration = FloorPlanShapeConfigurationManager.Instance.ViveHubCircularRangeConfiguration;
                    break;
                 case 8:
					coverageStyleConfiguration = FloorPlanShapeConfigurationManager.Instance.OblaniaHubCircularRangeConfiguration;
					break;
			}

            // The configuration is read from the singleton on every call and is not cached, so a
            // change to the manager's configurations shows up in the next hatch drawn.
            return coverageStyleConfiguration;
        }
    }
}
