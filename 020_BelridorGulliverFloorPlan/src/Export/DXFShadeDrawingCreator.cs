/*
 * Draws one shade into a DXF page model: a hatched fabric panel as long as the summed window
 * widths, zig-zag drape lines for drape types, a drive tube shape, a coupler at each joint between
 * windows, and a callout block joined to the drive by a leader line. Every canvas point is turned
 * into a DXF point by DXFShapeHelper, which multiplies by the scale factor and flips Y against the
 * scaled floor height. Because of that flip, canvas angles are applied as 360 minus the angle. A
 * creator is built for one shade leg and scale factor, and one call to CreateShapeForDrawnShade
 * draws everything and returns the drive tube shape.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.OneLineDrawLibrary;
using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;

namespace Belridor.Gulliver.FloorPlan.Export
{
    /// <summary>
    /// This class provides the methods to draw shapes and callout blocks for Drawn shade(fabric and drivetube).
    /// </summary>
    class DXFShadeDrawingCreator
    {
        IDxfDraw dxfDrawUtility = DxfDrawFactory.GetInstance();
        FloorPlanShapeConfigurationManager floorPlanConfig = Singleton<FloorPlanShapeConfigurationManager>.Instance;
        /// <summary>
        /// The scale factor multiplies canvas lengths into DXF units. canvasHeight is the scaled
        /// floor height that every Y coordinate is flipped against.
        /// </summary>
        double dxfCanvasFloorPlanScaleFactor, canvasHeight;
        GraphicalShadeSwitchLeg graphicalShadeSwitchLeg;

        private const double InchesToMillimeter = 25.4;
        private const string ShadeCalloutBlock = "Shade_Callout";
        private const string ShadeCalloutBlock_Large = "Shade_Callout_Large";
        private const string ShadeCalloutBlock_XLarge = "Shade_Callout_XLarge";
        /// <summary>
        /// Both limits are compared with the length of the longest callout attribute value to
        /// choose one of the three callout block names.
        /// </summary>
        private const int smallBlockSizeLimit = 10;
        private const int mediumBlockSizeLimit = 25;

        /// <summary>
        /// The leg must have a DefaultParentFloor, because its height fixes the Y flip for every
        /// point drawn by this instance.
        /// </summary>
        internal DXFShadeDrawingCreator(GraphicalShadeSwitchLeg graphicalShadeSwlg, double scaleFactor)
        {
            dxfCanvasFloorPlanScaleFactor = scaleFactor;
            canvasHeight = graphicalShadeSwlg.DefaultParentFloor.Size.Height * scaleFactor;
            graphicalShadeSwitchLeg = graphicalShadeSwlg;
        }

        /// <summary>
        /// This method is called to draw the shade fabric panel and return drive tube
        /// </summary>
        internal DxfCanvasShape CreateShapeForDrawnShade(IDxfPageModel pageModel)
        {
            string layerName = BelridorEnum.GetValueString(DxfCanvasLayerType.Shades, null);
            var drawingData = graphicalShadeSwitchLeg.DrawingData as CompositeShapeData;
            var location = drawingData.ShapeData as SinglePointData;
            // The DXF Y axis points the other way from the canvas, so the same visual rotation
            // needs the opposite angle.
            var rotationAngle = 360d - location.RotationAngle;

            // Window widths are used as DXF lengths as they are, with no scale factor, for the
            // panel and drape. The coupler loop divides them by the scale factor to get canvas
            // offsets.
            IEnumerable<double> windowWidths = graphicalShadeSwitchLeg.AssociatedDomainObject.WindowWidths;
            //Changing Window Width as per DXF units
            if (pageModel.DXFDrawingUnit == MeasurementUnit.mm)
                windowWidths = graphicalShadeSwitchLeg.AssociatedDomainObject.WindowWidths.Select(width => width * InchesToMillimeter);

            //A trailing zero width can be ignored.
            if (windowWidths.Last() == 0)
                windowWidths = windowWidths.Take(windowWidths.Count() - 1);

            // The configured border width is scaled into DXF units. It sets the panel thickness
            // and the drape offsets.
            var borderWidth = DXFShapeHelper.GetValueInSelectedUnits(floorPlanConfig.DXFExportShadeFabricPanelConfiguration.Border.BorderWidth,
                                                    dxfCanvasFloorPlanScaleFactor);
            Point startPoint = DXFShapeHelper.GetDxfPoint(location.Point, dxfCanvasFloorPlanScaleFactor, canvasHeight);
            // The panel starts at the shade's anchor point and runs along its rotated axis for the
            // total window width.
            var panelPoints = GetShadePanelPoints(startPoint,
                windowWidths.Sum(), rotationAngle, borderWidth);

            // The panel is filled with the colour picked from the fabric type.
            dxfDrawUtility.DrawPolygonHatch(pageModel, panelPoints, GetShadePanelColor(graphicalShadeSwitchLeg), new DxfLayerInfo(layerName));

            // Only the two drape shade types get zig-zag lines over the panel.
            if (graphicalShadeSwitchLeg.AssociatedDomainObject.ShadeType == ShadeType.STHEAVYDRAPE ||
                graphicalShadeSwitchLeg.AssociatedDomainObject.ShadeType == ShadeType.STLIGHTDRAPE)
            {
                // The drape starts 3/4 of the border width along the panel, the same inset as the
                // panel's flat end. It sits 1.5 border widths below the anchor and is shortened by
                // the inset. Its points are then rotated about the anchor like the panel.
                var partialBoxWidth = (borderWidth * 3) / 4;
                var shadeDrapePoints = Drawing.DrawingUtilityFactory.GetDrawingUtility.GetZigZagPoints(new Point(startPoint.X + partialBoxWidth, startPoint.Y - 1.5 * borderWidth),
                   windowWidths.Sum() - partialBoxWidth, borderWidth, 8d).Select(p => GetTransformedPoint(p, startPoint, rotationAngle));
                var drapeFillColor = System.Drawing.Color.FromArgb(floorPlanConfig.ShadeDrapeConfiguration.DrapeLineColor.FillColor.A,
                                                    floorPlanConfig.ShadeDrapeConfiguration.DrapeLineColor.FillColor
                                                               .R, floorPlanConfig.ShadeDrapeConfiguration.DrapeLineColor.FillColor.G,
                                                    floorPlanConfig.ShadeDrapeConfiguration.DrapeLineColor.FillColor.B);
                dxfDrawUtility.DrawLines(shadeDrapePoints.ToList().AsReadOnly(), pageModel, new DxfLayerInfo(layerName), drapeFillColor);
            }

            // If no drive shape is created, this stays at the origin. The leader line below then
            // starts at (0,0).
            var driveTubeLocation = new Point(0, 0);
            var driveTubeDimension = floorPlanConfig.DXFExportShadeDriveConfiguration.ShapeDimension.Width;
            var driveTubeShape = DxfCanvasShapeCreator.CreateShapeForShadeDrive(pageModel, driveTubeDimension,
                                                                                floorPlanConfig.DXFExportShadeDriveConfiguration.ColorName.FillColor.ToString(),
                                                                                floorPlanConfig.DXFExportShadeDriveConfiguration.Border.BorderWidth,
                                                                                floorPlanConfig.DXFExportShadeDriveConfiguration.Border.BorderColor.ToString());
            if (driveTubeShape != null)
            {
                // The drive centre is offset by half its width along the unrotated canvas X axis,
                // then rotated about the shade anchor and converted to DXF.
                driveTubeLocation = DXFShapeHelper.GetRotatedDxfPoint(new Point(location.Point.X + driveTubeDimension / 2,
                                                                    location.Point.Y),
                                                          location.Point,
                                                          location.RotationAngle,
                                                          dxfCanvasFloorPlanScaleFactor,
                                                          canvasHeight);

                driveTubeShape.Location = driveTubeLocation;
            }

            var couplerHorizontalOffset = 0.0;

            // The rectangle is centred on (0,0), so the insertion point of the coupler is its
            // middle.
            var couplerBound = new Rect(new Point(-(floorPlanConfig.DXFExportCouplerConfiguration.ShapeDimension.Width / 2.0), -(floorPlanConfig.DXFExportCouplerConfiguration.ShapeDimension.Height / 2.0)),
                                        new Point(floorPlanConfig.DXFExportCouplerConfiguration.ShapeDimension.Width / 2.0, floorPlanConfig.DXFExportCouplerConfiguration.ShapeDimension.Height / 2.0));


            // Couplers are filled with the drive configuration's colour, not a coupler colour.
            var couplerShape = DxfCanvasShapeCreator.CreateShapeForShadeCoupler(pageModel, couplerBound, floorPlanConfig.DXFExportShadeDriveConfiguration.ColorName.FillColor.ToString());

            //draw couplers
            if (graphicalShadeSwitchLeg.AssociatedDomainObject.OperatorSideType == OperatorSideType.MOTORISED)
                windowWidths = windowWidths.Reverse();
            // Each width except the last ends at a joint, so there is one coupler per joint. For
            // example, widths 30, 40, 50 with scale 2 give canvas offsets 15 and 35, which are DXF
            // positions 30 and 70. For a motorised shade the widths are reversed, giving offsets
            // 25 and 45.
            foreach (var windowWidth in windowWidths.Take(windowWidths.Count() - 1))
            {
                // Offsets build up in canvas units, because GetRotatedDxfPoint multiplies by the
                // scale factor again.
                couplerHorizontalOffset += windowWidth / dxfCanvasFloorPlanScaleFactor;

                if (couplerShape != null)
                {
                    couplerShape.Location = DXFShapeHelper.GetRotatedDxfPoint(new Point(location.Point.X + couplerHorizontalOffset,
                                                          location.Point.Y),
                                                          location.Point,
                                                          location.RotationAngle,
                                                          dxfCanvasFloorPlanScaleFactor,
                                                          canvasHeight);
                    // One coupler shape object is reused. Its location and angle are overwritten
                    // before each insert, so every insert gets the current values.
                    couplerShape.RotationAngle = rotationAngle;
                    dxfDrawUtility.InsertComponentInPageModel(couplerShape.PageComponent, pageModel, couplerShape.Location,
                                                              BelridorEnum.GetValueString(couplerShape.DxfCanvasLayerType),
                                                              couplerShape.RotationAngle,
                                                              new ScaleFactor(dxfCanvasFloorPlanScaleFactor));
                }
            }

            // The callout position comes from the first child shape data of the composite drawing
            // data.
            var calloutShapeLocation = DXFShapeHelper.GetDxfPoint(((SinglePointData)drawingData.ChildShapeDatas.FirstOrDefault()).Point,
                                                                  dxfCanvasFloorPlanScaleFactor, canvasHeight);

            var calloutBlockAttributes = DXFShapeHelper.GetDxfShadeCallOutAttributes(graphicalShadeSwitchLeg);

            // For example, if the longest value has 18 characters, it is above 10 but not above
            // 25, so the Large block is used.
            int maxAttributeValueLength = calloutBlockAttributes.Max(kv => kv.Value.Length);
            var calloutBlockName = maxAttributeValueLength > mediumBlockSizeLimit ? ShadeCalloutBlock_XLarge
                : maxAttributeValueLength > smallBlockSizeLimit ? ShadeCalloutBlock_Large
                : ShadeCalloutBlock;
            var calloutShape = DxfCanvasShapeCreator.CreateShapeForShadeCallout(pageModel, calloutBlockName);
            if (calloutShape != null)
            {
                calloutShape.Location = calloutShapeLocation;
            }

            var calloutBlockBounds = DxfCanvasShapeCreator.GetBoundsOfShadeCallout(
                dxfCanvasFloorPlanScaleFactor,
                calloutBlockName);
            // The leader line ends half the block's width to the right of the insertion point and
            // half its height below it. Y goes down here because DXF Y grows upward.
            calloutShapeLocation = new Point(calloutShapeLocation.X + calloutBlockBounds.Width / 2.0,
                calloutShapeLocation.Y - calloutBlockBounds.Height / 2.0);

            var lines = new List<Point>();
            lines.Add(driveTubeLocation);
            lines.Add(calloutShapeLocation);
            dxfDrawUtility.DrawLines(lines.AsReadOnly(), pageModel, new DxfLayerInfo(layerName), null);

            // The callout is inserted at angle 0, so it stays upright whatever the shade's
            // rotation. Its attribute values fill the block's EDU, NAME and TYPE tags.
            if (calloutShape != null)
            {
                dxfDrawUtility.InsertComponentInPageModel(calloutShape.PageComponent, pageModel, calloutShape.Location,
                                                BelridorEnum.GetValueString(calloutShape.DxfCanvasLayerType),
                                                0,
                                                new ScaleFactor(dxfCanvasFloorPlanScaleFactor),
                                                calloutBlockAttributes);
            }

            // Only the drive tube shape is returned, and it may be null. The panel, drape,
            // couplers, leader and any callout have already been written to the page model.
            return driveTubeShape;
        }

        /// <summary>
        /// This method returns the particular color according to the fabric type.
        /// </summary>
        System.Windows.Media.Color GetShadePanelColor(GraphicalShadeSwitchLeg graphicalShadeSwitchLeg)
        {
            // BLACKOUT and SHEER each have their own configured colour. Every other fabric uses
            // the default shade colour.
            switch (graphicalShadeSwitchLeg.AssociatedDomainObject.Fabric)
            {
                case FabricType.Blackout:
                    return floorPlanConfig.DXFExportBlackoutRollerShadeColorConfiguration.ColorName.FillColor;
                case FabricType.Sheer:
                    return floorPlanConfig.DXFExportSheerRollerShadeColorConfiguration.ColorName.FillColor;
                default:
                    return floorPlanConfig.DXFExportDefaultShadeColorConfiguration.ColorName.FillColor;
            }
        }

        /// <summary>
        /// This method returns the list of points for shade fabric panel.
        /// </summary>
        List<Point> GetShadePanelPoints(Point startPoint, double panelLength, double rotationAngle, double panelThickness)
        {
            List<Point> lpPoints = new List<Point>();
            // When the length is zero or negative, an empty point list is returned.
            if (panelLength > 0)
            {
                // Seen before rotation, relative to the start, with thickness t and inset v =
                // 3t/4, the points are (v, t/2), (L, t/2), (L+v, 0), (L, -t/2) and (v, -t/2). This
                // is a flat-ended bar with a pointed far end. For example, t=4 and L=100 give
                // (3,2), (100,2), (103,0), (100,-2) and (3,-2).
                double halfPanelThickness = panelThickness / 2.0;
                double pointsVariation = ( panelThickness * 3) / 4;
                lpPoints.Add(GetTransformedPoint(new Point(startPoint.X + pointsVariation, startPoint.Y + halfPanelThickness), startPoint, rotationAngle));
                lpPoints.Add(GetTransformedPoint(new Point(startPoint.X + pointsVariation + panelLength - pointsVariation, startPoint.Y + halfPanelThickness), startPoint, rotationAngle));
                lpPoints.Add(GetTransformedPoint(new Point(startPoint.X + pointsVariation + panelLength , startPoint.Y), startPoint, rotationAngle));
                lpPoints.Add(GetTransformedPoint(new Point(startPoint.X + pointsVariation + panelLength - pointsVariation, startPoint.Y - halfPanelThickness), startPoint, rotationAngle));
                lpPoints.Add(GetTransformedPoint(new Point(startPoint.X + pointsVariation, startPoint.Y - halfPanelThickness), startPoint, rotationAngle));
            }
            return lpPoints;
        }

        /// <summary>
        /// This method returns transformed point after rotatation.
        /// </summary>
        Point GetTransformedPoint(Point pointToRotate, Point referencePoint, double rotationAngle)
        {
            // A point equal to the reference is returned as a new Point with the same coordinates
            // and is not rotated.
            if (pointToRotate.X != referencePoint.X || pointToRotate.Y != referencePoint.Y)
            {
                double angleInRadians = rotationAngle * (Math.PI / 180);
                double cosTheta = Math.Cos(angleInRadians);
                double sinTheta = Math.Sin(angleInRadians);
                // This is the standard rotation by the angle in degrees about the reference point.
                // For example, (10,0) rotated 90 degrees about (0,0) gives about (0,10).
                return new Point(
                    (cosTheta * (pointToRotate.X - referencePoint.X) - sinTheta * (pointToRotate.Y - referencePoint.Y) + referencePoint.X),
                    (sinTheta * (pointToRotate.X - referencePoint.X) + cosTheta * (pointToRotate.Y - referencePoint.Y) + referencePoint.Y));
            }
            else
                return new Point(pointToRotate.X, pointToRotate.Y);
        }
    }

    /// <summary>
    /// This is the helper class containing supported methods to help create Shapes
    /// </summary>
    class DXFShapeHelper
    {
        /// <summary>
        /// This method converts the length in specified unit.
        /// </summary>
        internal static double GetValueInSelectedUnits(double length, double dxfCanvasFloorPlanScaleFactor)
        {
            // Only the scale factor is applied here. No unit conversion happens.
            return (length * dxfCanvasFloorPlanScaleFactor);
        }

        /// <summary>
        /// This method converts a Canvas Point to DXF Point. With scaling and negative Y coordinates
        /// </summary>
        internal static Point GetDxfPoint(Point? canvasPoint, double dxfCanvasFloorPlanScaleFactor, double canvasHeight)
        {
            // For example, canvas point (10,20) with scale 2 and canvasHeight 400 becomes
            // (20,360). A null point becomes the origin.
            if (canvasPoint != null)
            {
                var x = GetValueInSelectedUnits(((Point)canvasPoint).X, dxfCanvasFloorPlanScaleFactor);
                var y = canvasHeight - GetValueInSelectedUnits(((Point)canvasPoint).Y, dxfCanvasFloorPlanScaleFactor);
                return new Point(x, y);
            }
            return new Point(0, 0);
        }

        /// <summary>
        /// This method rotates the canvas point and converts it to DXF Point
        /// </summary>
        internal static Point GetRotatedDxfPoint(Point canvasPointToRotate, Point canvasReferencePoint, double canvasAngle, double dxfCanvasFloorPlanScaleFactor, double canvasHeight)
        {
            var dxfPointToRotate = GetDxfPoint(canvasPointToRotate, dxfCanvasFloorPlanScaleFactor, canvasHeight);
            var dxfReferencePoint = GetDxfPoint(canvasReferencePoint, dxfCanvasFloorPlanScaleFactor, canvasHeight);
            // Both points are converted before rotating, and the angle is complemented to match
            // the flipped Y axis, just as CreateShapeForDrawnShade does for the panel.
            return Drawing.DrawingUtilityFactory.GetDrawingUtility.RotatePointAroundAnotherPoint(dxfPointToRotate, dxfReferencePoint, 360 - canvasAngle);
        }

        /// <summary>
        /// This method returns a dictionary with Attribute and it's corresponding value which needs to be added in the Callout Shape
        /// </summary>
        internal static IDictionary<string, string> GetDxfShadeCallOutAttributes(GraphicalShadeSwitchLeg graphicalShadeSwitchLeg)
        {
            // The keys must match the attribute tags of the callout blocks. EDU gets the localised
            // manual or motorised text. NAME and TYPE pass through GetValidBlockName, and TYPE
            // uses the first assigned fixture.
            return new Dictionary<string, string>
            {
                { "EDU", graphicalShadeSwitchLeg.AssociatedDomainObject.IsManualShade ? VisualIdManager.GetManager().GetString(I18NStringKey.STRING_MANUAL_SHADE) : VisualIdManager.GetManager().GetString(I18NStringKey.STRING_MOTORIZED_SHADE)},
                { "NAME", DxfReportUtility.GetValidBlockName(graphicalShadeSwitchLeg.Name) },
                { "TYPE", DxfReportUtility.GetValidBlockName(graphicalShadeSwitchLeg.AssociatedDomainObject.AssignedFixture[0].Name)}
            };
        }
    }
}
