/*
 * Builds the drawable shapes placed beside floor-plan items to show power and assignment state.
 * One shared instance loads the power shape configurations and a map of nine icon images, once.
 * Each public entry point turns a CompositeShape's bounds into positioned rectangles, triangles,
 * text and image shapes, tagged with the parent item, a layer and supported features. For power
 * markers, GetPowerInformations first sums the remaining supply and the unassigned draw of the
 * parent's devices into at most two entries. Each entry then becomes either a box with a bolt and
 * a number, or a triangle with a bolt and a label split into integer and decimal parts. Warning
 * icons are single image rectangles anchored at a corner of the parent's bounds, on a layer chosen
 * by the calling path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using ContentAlignment = System.Drawing.ContentAlignment;
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.FloorPlan.Drawing.Strategies;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    /// <summary>
    /// Holds the icon map and shape configurations and hands out lists of positioned shapes; each
    /// call builds new shapes and keeps no per-call state.
    /// </summary>
    public class AssignmentAndPowerInformationDrawingShapeProvider
    {
        /// <summary>
        /// Image keys below are both the lookup keys of assignmentAndPowerImageMap and the names
        /// passed to the icon provider when the map is filled.
        /// </summary>
        private const string PowerSupplyThunderBoltKey = "PowerSupplyThunder";
        private const string PowerDrawnThunderBoltKey = "PowerDrawnThunder";
        private const string PowerDrawnIntPartFontKey = "PowerDrawnIntergerPart";
        private const string PowerDrawnDecimalPartFontKey = "PowerDrawnDecimalPart";
        private const string MissingDeviceWarning = "MissingDeviceWarning";
        private const string UnusedDeviceWarning = "UnusedDeviceWarning";
        private const string UnassignedIconKey = "UnassignedIcon";
        /// <summary>
        /// Keys for the tape light warning and error icons and their dark variants; they are loaded
        /// into the map like the constants above, so callers may pass them as icon keys.
        /// </summary>
        private readonly string TapeLightWarning = "TenzingWarningIcon";
        private readonly string TapeLightWarningDark= "TenzingWarningIconDark";
        private readonly string TapeLightStrongWarning = "TenzingErrorIcon";
        private readonly string TapeLightStrongWarningDark = "TenzingErrorIconDark";
        /// <summary>
        /// Fixed nudges applied after centering: the bolt inside the triangle moves 1.6 left and
        /// 1.4 down, and the number text 1.25 down, with y growing downward as in WPF.
        /// </summary>
        private const double PowerDrawnArbitraryXAdjustmentOfBoltShape = -1.6;
        private const double PowerDrawnArbitraryYAdjustmentOfBoltShape = 1.4;
        private const double PowerDrawnArbitraryYAdjustmentForNumericsOnlyTextShape = 1.25;

        /// <summary>
        /// Created on first access to Instance, which also runs InitializeShapeConfigData; all
        /// later calls reuse the same configurations and images.
        /// </summary>
        private static AssignmentAndPowerInformationDrawingShapeProvider instance;
        public static AssignmentAndPowerInformationDrawingShapeProvider Instance
        {
            get
            {
                if (instance == null)
                    instance = new AssignmentAndPowerInformationDrawingShapeProvider();

                return instance;
            }
        }

        /// <summary>
        /// Private so that instances come only from Instance, and the images are fetched only once.
        /// </summary>
        private AssignmentAndPowerInformationDrawingShapeProvider()
        {
            InitializeShapeConfigData();
        }

        /// <summary>
        /// Set once by InitializeShapeConfigData; the supply configuration also supplies the border
        /// color of both triangle shapes.
        /// </summary>
        PowerShapeConfiguration powerSupplyShapeConfiguration;
        PowerShapeConfiguration powerDrawnShapeConfiguration;
        Dictionary<string, CanvasImage> assignmentAndPowerImageMap;

        /// <summary>
        /// Chooses between the unassigned marker and the power markers; when the unassigned marker
        /// is asked for, no power sums are computed at all.
        /// </summary>
        internal IList<IDrawableShape> GetPowerInformationOrUnassignInformationDrawings(
            CompositeShape parentShape,
            bool isUnassignIconNeeded)
        {
            if (isUnassignIconNeeded)
            {
                return GetUnAssignInformationDrawings(parentShape);
            }

            return GetPowerInformationDrawings(parentShape);
        }

        /// <summary>
        /// Returns an empty list, never null, when GetPowerInformations yields null or no entries,
        /// so callers can add the result without checks.
        /// </summary>
        private IList<IDrawableShape> GetPowerInformationDrawings(CompositeShape parentShape)
        {
            var powerShapes = new List<IDrawableShape>();
            var powerInfos = GetPowerInformations(parentShape);
            if (powerInfos != null &&
                powerInfos.Count > 0)
            {
                foreach (var powerInfo in powerInfos)
                {
                    // Each entry gives three or four shapes: box, bolt and text for supply;
                    // triangle, bolt and one or two text parts for draw.
                    var shapes = GetPowerInformationShapes(powerInfo, parentShape);
                    foreach (var item in shapes)
                    {
                        item.ParentGraphicalItem = parentShape.ParentGraphicalItem;
                        item.LayerType = LayerType.PowerAssignment;
                        item.SupportedFeatureType = SupportedFeatureType.RotateTransform;

                        // For a shade fixture whose shade is drawn, the markers lose rotation
                        // support and keep their orientation while the shade rotates.
                        if (((IGraphicalDomainObject)parentShape.ParentGraphicalItem).IsShadeFixture())
                        {
                            var graphicalShadeSwitchLeg = parentShape.ParentGraphicalItem as GraphicalShadeSwitchLeg;
                            if (graphicalShadeSwitchLeg.IsShadeDrawn)
                            {
                                item.SupportedFeatureType = SupportedFeatureType.None;
                            }
                        }
                    }
                    powerShapes.AddRange(shapes);
                }
            }
            return powerShapes;
        }

        /// <summary>
        /// Draws the same triangle as the power-drawn marker, but with the unassigned icon in place
        /// of a bolt and number, at the parent's top-right corner.
        /// </summary>
        private IList<IDrawableShape> GetUnAssignInformationDrawings(CompositeShape parentShape)
        {
            Point topRight;
            // An empty BoundingFrame falls back to the composite's computed bounds, so the anchor
            // is always a real corner.
            Rect bounds = (parentShape.Shape as RectangleBase).BoundingFrame;
            if (!bounds.IsEmpty)
            {
                topRight = new Point(bounds.Right, bounds.Top);
            }
            else
            {
                var shapeBounds = parentShape.GetBounds();
                topRight = new Point(shapeBounds.Right, shapeBounds.Top);
            }

            var unAssignShapes = new List<IDrawableShape>();
            // The triangle's lower-left corner sits 5 left of the right edge and 5 below the top
            // edge, so the marker overlaps the parent's corner.
            int xOffset = -5;
            int yOffset = 5;

            var powerDrawnUnAssignShapePoints = new List<Point>();
            double shapeSideLength = powerDrawnShapeConfiguration.ShapeDimension.Width;
            // Height of an equilateral triangle; for a configured width of 20 this is 20 × √3 / 2
            // ≈ 17.32, so the apex is 12.32 above the parent's top.
            double shapeHeight = shapeSideLength * Math.Sqrt(3) / 2;
            Point powerDrawnUnAssignShpaePoint = new Point(topRight.X + xOffset, topRight.Y - shapeHeight + yOffset);
            //create a upward facing equilateral triangle
            powerDrawnUnAssignShapePoints.Add(new Point(powerDrawnUnAssignShpaePoint.X + shapeSideLength / 2, powerDrawnUnAssignShpaePoint.Y));
            powerDrawnUnAssignShapePoints.Add(new Point(powerDrawnUnAssignShpaePoint.X, powerDrawnUnAssignShpaePoint.Y + shapeHeight));
            powerDrawnUnAssignShapePoints.Add(new Point(powerDrawnUnAssignShpaePoint.X + shapeSideLength, powerDrawnUnAssignShpaePoint.Y + shapeHeight));

            PowerDrawnInfoShape unassignPowerDrawnInfoShape = new PowerDrawnInfoShape(1d, powerDrawnUnAssignShapePoints.ToArray())
            {
                FillColor = powerDrawnShapeConfiguration.ColorName.FillColor,
                BorderColor = powerSupplyShapeConfiguration.Border.BorderColor,
                LineWidth = powerDrawnShapeConfiguration.Border.BorderWidth,
            };

            unAssignShapes.Add(unassignPowerDrawnInfoShape);


            // The icon starts 5 right of the triangle's left corner and 10 above its base, so it
            // sits inside the lower part of the triangle.
            var imageShape = GetUnassignedPowerImageShape(new Point(powerDrawnUnAssignShpaePoint.X + 5, powerDrawnUnAssignShpaePoint.Y + shapeHeight - 10), UnassignedIconKey);

            unAssignShapes.Add(imageShape);

            foreach (var item in unAssignShapes)
            {
                item.ParentGraphicalItem = parentShape.ParentGraphicalItem;
                item.LayerType = LayerType.PowerAssignment;
                item.SupportedFeatureType = SupportedFeatureType.RotateTransform;
            }

            // Set after the shared loop so the triangle carries the unassigned state that draw
            // markers otherwise get in GetPowerInformationShapes.
            unassignPowerDrawnInfoShape.PowerDrawnState = WarningIconType.UnAssigned;
            return unAssignShapes;
        }

        /// <summary>
        /// Places one icon 8 left and 7 above the parent's top-left corner, on the area template
        /// warning layer with no rotation or popup. iconKey must be one of the keys loaded into the
        /// map, or the lookup throws KeyNotFoundException.
        /// </summary>
        public IList<IDrawableShape> GetAreaTemplateWarningIcon(CompositeShape parentShape, string iconKey)
        {
            Point topLeft;
            Rect bounds = (parentShape.Shape as RectangleBase).BoundingFrame;
            if (!bounds.IsEmpty)
            {
                topLeft = new Point(bounds.Left, bounds.Top);
            }
            else
            {
                var shapeBounds = parentShape.GetBounds();
                topLeft = new Point(shapeBounds.Left, shapeBounds.Top);
            }

            var warningIconShape = new List<IDrawableShape>();

            int xOffset = 8;
            int yOffset = 7;
            
            Point iconShapePostion = new Point(topLeft.X - xOffset, topLeft.Y- yOffset);
            var imageShape = GetUnassignedPowerImageShape(new Point(iconShapePostion.X, iconShapePostion.Y), iconKey);

            warningIconShape.Add(imageShape);

            foreach (var item in warningIconShape)
            {
                item.ParentGraphicalItem = parentShape.ParentGraphicalItem;
                item.LayerType = LayerType.AreaTemplateWarning;
                item.SupportedFeatureType = SupportedFeatureType.None;
            }
            return warningIconShape;
        }

        /// <summary>
        /// Shows a top-left warning only when the parent's control station or enclosure has at
        /// least one device with IsAssignmentWarningEnabled; any other domain object leaves the
        /// device list empty, so the result is an empty list.
        /// </summary>
        public IList<IDrawableShape> GetAssignmentWarningIcon(CompositeShape parentShape)
        {
            IList<IDrawableShape> warningIconShape = new List<IDrawableShape>();
            IEnumerable<DomainDeviceBase> devices = new List<DomainDeviceBase>();
            var associatedDomainObject = ((IGraphicalDomainObject)parentShape.ParentGraphicalItem).GetAssociatedDomainObject();
            if(associatedDomainObject is ControlStation)
            {
                var controlStation = associatedDomainObject as ControlStation;
                devices = controlStation.ObservableControlStationDevices;
            }
            else if (associatedDomainObject is Enclosure)
            {
                var enclosure = associatedDomainObject as Enclosure;
                devices = enclosure.ObservableEnclosureDevices;
            }

            if ((parentShape.ParentGraphicalItem != null) && (devices.Count() > 0))
            {
                if(devices.Any(device => device.IsAssignmentWarningEnabled))
                {
                    warningIconShape = GetWarningIconWithDesiredLayer(parentShape, LayerType.PowerWarning);
                }
            }

            return warningIconShape;
        }

         /// <summary>
         /// Uses the defaults of GetWarningIconWithDesiredLayer: top-left anchor and the missing
         /// device image, on the device warning layer.
         /// </summary>
         public IList<IDrawableShape> GetDeviceWarningIcon(CompositeShape parentShape)
        {
            return GetWarningIconWithDesiredLayer(parentShape, LayerType.DeviceWarning);
        }
        /// <summary>
        /// LTE modems get their icon on a layer of their own and always with the missing device
        /// image, whatever key is passed; in report drawings they get no icon, and the empty list
        /// is returned.
        /// </summary>
        internal IList<IDrawableShape> GetDeviceWarningIcon(CompositeShape parentShape , ContentAlignment  warningIconPosition , string canvasImageKey = MissingDeviceWarning)
        {
            var layerType = LayerType.DeviceWarning;
            IList<IDrawableShape> warningIconShape = new List<IDrawableShape>();
            if (parentShape.ParentGraphicalItem.IsLTEModem())
            {
                if (parentShape.DrawingStrategy.DrawingType != DrawingType.DrawingForReport)
                {
                    layerType = LayerType.LTEWarningIcon;
                    warningIconShape = GetWarningIconWithDesiredLayer(parentShape, layerType, warningIconPosition,MissingDeviceWarning);
                }
            }
            else
            {
                warningIconShape = GetWarningIconWithDesiredLayer(parentShape, layerType, warningIconPosition, canvasImageKey);
            }
            return warningIconShape;
        }

        /// <summary>
        /// Anchors one image at a corner of the parent's bounds and offsets it 8 left and 7 up, so
        /// the icon straddles that corner. The icon supports both rotation and popups.
        /// </summary>
        private IList<IDrawableShape> GetWarningIconWithDesiredLayer(CompositeShape parentShape, LayerType layerType , ContentAlignment warningIconPosition=ContentAlignment.TopLeft,string canvasImageKey = MissingDeviceWarning)
        {
            List<IDrawableShape> warningIconShape = new List<IDrawableShape>();
            Point position;
            Rect bounds = (parentShape.Shape as RectangleBase).BoundingFrame;
            // Same fallback as the other anchors: the computed bounds replace an empty
            // BoundingFrame.
            if (bounds.IsEmpty)
            {
                bounds = parentShape.GetBounds().ToRect();
            }

            double xOffset = 8;
            double yOffset = 7;
            switch (warningIconPosition)
            {
                
                case ContentAlignment.TopCenter:
                    position = new Point((bounds.Left + bounds.Right)/2,(bounds.Top));
                    break;
                case ContentAlignment.TopRight:
                    position = new Point((bounds.Right),(bounds.Top));
                    break;
                // Every alignment other than TopCenter and TopRight, bottom and middle ones
                // included, anchors at the top-left corner.
                default:
                    position = new Point(bounds.Left, bounds.Top);
                    break;

            }


            Point iconShapePostion = new Point(position.X - xOffset, position.Y - yOffset);
            var imageShape = GetUnassignedPowerImageShape(new Point(iconShapePostion.X, iconShapePostion.Y), canvasImageKey);


            warningIconShape.Add(imageShape);

            foreach (var item in warningIconShape)
            {
                item.ParentGraphicalItem = parentShape.ParentGraphicalItem;
                item.LayerType = layerType;
                // The flags are combined, so the icon both rotates with the item and can open a
                // popup.
                item.SupportedFeatureType = SupportedFeatureType.RotateTransform| SupportedFeatureType.Popup;
            }
            return warningIconShape;
        }

        /// <summary>
        /// Runs once from the constructor: it copies both power shape configurations from the
        /// configuration manager and loads every image any method may look up. A key missing here
        /// makes GetUnassignedPowerImageShape throw.
        /// </summary>
        private void InitializeShapeConfigData()
        {
            XAMLIconProvider iconProvider = new XAMLIconProvider();
            this.powerSupplyShapeConfiguration = Singleton<FloorPlanShapeConfigurationManager>.Instance.CanvasPowerSupplyShapeConfiguration;
            this.powerDrawnShapeConfiguration = Singleton<FloorPlanShapeConfigurationManager>.Instance.PowerDrawnShapeConfiguration;
            assignmentAndPowerImageMap = new Dictionary<string, CanvasImage>();   
            assignmentAndPowerImageMap[PowerSupplyThunderBoltKey] = iconProvider.GetCanvasImage(new ControlStaticImageParam(PowerSupplyThunderBoltKey));
            assignmentAndPowerImageMap[PowerDrawnThunderBoltKey] = iconProvider.GetCanvasImage(new ControlStaticImageParam(PowerDrawnThunderBoltKey));
            assignmentAndPowerImageMap[MissingDeviceWarning] = iconProvider.GetCanvasImage(new ControlStaticImageParam(MissingDeviceWarning));
            assignmentAndPowerImageMap[UnassignedIconKey] = iconProvider.GetCanvasImage(new ControlStaticImageParam(UnassignedIconKey));
            assignmentAndPowerImageMap[UnusedDeviceWarning] = iconProvider.GetCanvasImage(new ControlStaticImageParam(UnusedDeviceWarning));
            assignmentAndPowerImageMap[TapeLightWarning] = iconProvider.GetCanvasImage(new ControlStaticImageParam(TapeLightWarning));
            assignmentAndPowerImageMap[TapeLightStrongWarning] = iconProvider.GetCanvasImage(new ControlStaticImageParam(TapeLightStrongWarning));
            assignmentAndPowerImageMap[TapeLightWarningDark] = iconProvider.GetCanvasImage(new ControlStaticImageParam(TapeLightWarningDark));
            assignmentAndPowerImageMap[TapeLightStrongWarningDark] = iconProvider.GetCanvasImage(new ControlStaticImageParam(TapeLightStrongWarningDark));

            
        }

        /// <summary>
        /// Both builders are anchored at the BoundingFrame's top-right corner, with no fallback to
        /// computed bounds; the parameter name parentShapeTopLeft in the draw builder receives this
        /// top-right point.
        /// </summary>
        private List<IDrawableShape> GetPowerInformationShapes(PowerShapeInformation powerInfo, CompositeShape parentShape)
        {
            Rect parentShapeBounds = (parentShape.Shape as RectangleBase).BoundingFrame;
            var parentShapeTopRight = new Point(parentShapeBounds.Right, parentShapeBounds.Top);

            if (powerInfo.IsPowerSupplyingDevice)
            {
                return GetPowerInfoShapeForPowerSupply(powerInfo, parentShapeTopRight);
            }
            else
            {
                return GetPowerInfoShapeForPowerDrawn(powerInfo, parentShapeTopRight);
            }
        }

        /// <summary>
        /// Builds a filled box holding the supply bolt and the supplied power as text. The image
        /// starts at x 2 and the text 2 past the image's right edge, both at y 0. The box is
        /// therefore image width + text width + 6 wide, with 2 on each side and between them.
        /// </summary>
        private List<IDrawableShape> GetPowerInfoShapeForPowerSupply(PowerShapeInformation powerInfo,
            Point parentShapeTopRight)
        {
            List<IDrawableShape> powerShape = new List<IDrawableShape>();
            var imageShape = GetUnassignedPowerImageShape(new Point(2, 0), PowerSupplyThunderBoltKey);
            var textShape = new TextShape(powerInfo.Power.ToString(),
                                          (imageShape.Right + 2),
                                          0,
                                          powerSupplyShapeConfiguration.ColorName.ForegroundColor,
                                          new Thickness(0),
                                          powerSupplyShapeConfiguration.Font.FontSize);
            textShape.LineWidth = 0;

            textShape.IsUsingLabel = false;

            // Heights are measured while both shapes still sit at the origin. The box height is
            // the taller of the two, and the shorter one is centered in it.
            double textShapeHeightWithMargin = textShape.Bottom - textShape.Top;
            double imageShapeHeightWithMargin = imageShape.Bottom - imageShape.Top;
            double rectWidthWithMarginAndLeftSpace = ((imageShape.Right - imageShape.Left) + (textShape.Right - textShape.Left)) + 6;

            // The box starts 4 left of the parent's right edge. Its bottom ends 2 below the
            // parent's top, since its top is the taller height above the top edge, plus 2.
            Point powerSuppltShapeTopLeft = new Point(parentShapeTopRight.X - 4, parentShapeTopRight.Y - ((textShapeHeightWithMargin > imageShapeHeightWithMargin) ? textShapeHeightWithMargin : imageShapeHeightWithMargin) + 2);
            var textShapeOldTop = powerSuppltShapeTopLeft.Y;
            var imageShapeOldTop = powerSuppltShapeTopLeft.Y;

            // Example: text 14 high and image 10 high gives an image top 2 below the box top; the
            // box stays 14 high.
            if (textShapeHeightWithMargin > imageShapeHeightWithMargin)
            {
                imageShapeOldTop = textShapeOldTop + (textShapeHeightWithMargin - imageShapeHeightWithMargin) / 2.0;
            }
            else if (imageShapeHeightWithMargin > textShapeHeightWithMargin)
            {
                // When the image is taller, the box height takes the image height so that the
                // image fits.
                textShapeOldTop = imageShapeOldTop + (imageShapeHeightWithMargin - textShapeHeightWithMargin) / 2.0;

                textShapeHeightWithMargin = imageShapeHeightWithMargin;
            }

            // The move amounts are computed as offsets from where the shapes were created at the
            // origin, which keeps the 2 margins set above.
            imageShape.Move(powerSuppltShapeTopLeft.X, imageShapeOldTop, false);
            textShape.Move(powerSuppltShapeTopLeft.X, textShapeOldTop, false);

            var powerSupplyInfoShape = new Rectangle(powerSuppltShapeTopLeft.X, 
                                                     powerSuppltShapeTopLeft.Y, 
                                                     powerSuppltShapeTopLeft.X + rectWidthWithMarginAndLeftSpace,
                                                     powerSuppltShapeTopLeft.Y + textShapeHeightWithMargin) 
                                                     {
                                                         FillColor = powerSupplyShapeConfiguration.ColorName.FillColor,
                                                         BorderColor = powerSupplyShapeConfiguration.Border.BorderColor,
                                                         LineWidth = powerSupplyShapeConfiguration.Border.BorderWidth
                                                     };

            // The box is added first, ahead of the image and text placed inside it.
            powerShape.Add(powerSupplyInfoShape);
            powerShape.Add(imageShape);
            powerShape.Add(textShape);

            return powerShape;
        }

        /// <summary>
        /// Builds an upward triangle at the parent's top-right, with the same geometry as the
        /// unassigned marker. The draw bolt is centered in its upper part and the drawn power is
        /// written along its base.
        /// </summary>
        private List<IDrawableShape> GetPowerInfoShapeForPowerDrawn(PowerShapeInformation powerInfo,
            Point parentShapeTopLeft)
        {
            List<IDrawableShape> shapes = new List<IDrawableShape>();

            var powerDrawnShapePoints = new List<Point>();
            double shapeSideLength = powerDrawnShapeConfiguration.ShapeDimension.Width;
            double shapeHeight = shapeSideLength * Math.Sqrt(3) / 2;
            int xOffset = -5;
            int yOffset = 5;
            Point powerDrawnShpaePoint = new Point(parentShapeTopLeft.X + xOffset, parentShapeTopLeft.Y - shapeHeight + yOffset);
            //create a upward facing equilateral triangle
            powerDrawnShapePoints.Add(new Point(powerDrawnShpaePoint.X + shapeSideLength / 2, powerDrawnShpaePoint.Y));
            powerDrawnShapePoints.Add(new Point(powerDrawnShpaePoint.X, powerDrawnShpaePoint.Y + shapeHeight));
            powerDrawnShapePoints.Add(new Point(powerDrawnShpaePoint.X + shapeSideLength, powerDrawnShpaePoint.Y + shapeHeight));

            PowerDrawnInfoShape powerDrawnInfoShape = new PowerDrawnInfoShape(1d, powerDrawnShapePoints.ToArray())
            {
                FillColor = powerDrawnShapeConfiguration.ColorName.FillColor,
                BorderColor = powerSupplyShapeConfiguration.Border.BorderColor,
                LineWidth = powerDrawnShapeConfiguration.Border.BorderWidth,
            };

            shapes.Add(powerDrawnInfoShape);

            // The triangle's bounds give the horizontal center used for the bolt and the text, and
            // the base line that the text sits on.
            var powerDrawnBounds = powerDrawnInfoShape.GetBounds();

            double centerXOfDrawnShape = powerDrawnBounds.CenterPoint.X;
            var imageShape = GetUnassignedPowerImageShape(new Point(0, powerDrawnBounds.Top), PowerDrawnThunderBoltKey);

            // The bolt starts at x 0, so its Right equals its width, and half of it is subtracted
            // to center it on the triangle.
            imageShape.Move(centerXOfDrawnShape - imageShape.Right / 2.0, 0, false);

            imageShape.Move(PowerDrawnArbitraryXAdjustmentOfBoltShape, PowerDrawnArbitraryYAdjustmentOfBoltShape, false);

            shapes.Add(imageShape);

            // The power is rounded to one decimal first, so 12.96 is drawn as 13; the cast then
            // truncates toward zero: 12.4 gives "12" as the integer label.
            var roundedPower = Math.Round(powerInfo.Power, 1, MidpointRounding.AwayFromZero);
            var integerPart = (int)roundedPower;

            var textShapeWithInteger = new TextShape(integerPart.ToString(),
                                          0,
                                          0,
                                          powerDrawnShapeConfiguration.ColorName.ForegroundColor,
                                          new Thickness(0),
                                          powerDrawnShapeConfiguration.Font.FontSize);

            textShapeWithInteger.LineWidth = 0;

            shapes.Add(textShapeWithInteger);

            // A whole number such as 12.0 is drawn as one centered text shape. Its bottom is
            // aligned to the triangle's base and then nudged down 1.25.
            if (roundedPower % 1 == 0.0)
            {
                textShapeWithInteger.Move(centerXOfDrawnShape - textShapeWithInteger.Right / 2.0, powerDrawnBounds.Bottom - textShapeWithInteger.Bottom, false);
                textShapeWithInteger.Move(0, PowerDrawnArbitraryYAdjustmentForNumericsOnlyTextShape, false);
            }
            else
            {
                // For 12.4 this is about 0.4, and the ".#" format writes ".4" with no leading
                // zero, so the two parts read "12" and ".4" side by side.
                var decimalPart = (roundedPower % 1);

                var textShapeWithDecimal = new TextShape(decimalPart.ToString(".#"),
                                                         0,
                                                         0,
                                                         powerDrawnShapeConfiguration.ColorName.ForegroundColor,
                                                         new Thickness(0),
                                                         powerDrawnShapeConfiguration.Font.FontSize);

                textShapeWithDecimal.LineWidth = 0;

                // Both texts still start at x 0, so their Right values are their widths, and their
                // sum is the width of the whole label to center.
                var widthOfText = (textShapeWithInteger.Right + textShapeWithDecimal.Right);

                textShapeWithInteger.Move(centerXOfDrawnShape - widthOfText / 2.0, powerDrawnBounds.Bottom - textShapeWithInteger.Bottom, false);

                // The decimal part starts where the integer part now ends, and both bottoms are
                // aligned to the triangle's base before the same downward nudge.
                textShapeWithDecimal.Move(textShapeWithInteger.Right, powerDrawnBounds.Bottom - textShapeWithDecimal.Bottom, false);

                textShapeWithInteger.Move(0, PowerDrawnArbitraryYAdjustmentForNumericsOnlyTextShape, false);
                textShapeWithDecimal.Move(0, PowerDrawnArbitraryYAdjustmentForNumericsOnlyTextShape, false);

                shapes.Add(textShapeWithDecimal);
            }

            if (!powerInfo.IsDevicesAssigned || !powerInfo.IsPowerSupplyingDevice)
            {
                powerDrawnInfoShape.PowerDrawnState = WarningIconType.UnAssigned;
            }
            return shapes;
        }

        /// <summary>
        /// Looks up the image by key (an unknown key throws KeyNotFoundException) and returns a
        /// borderless rectangle filled with that image's brush, sized to the image's width and
        /// height.
        /// </summary>
        private Rectangle GetUnassignedPowerImageShape(Point imageStartPoint, string canvasImageKey)
        {
            CanvasImage image = assignmentAndPowerImageMap[canvasImageKey];
            var shape = new Rectangle(new RectangleData(imageStartPoint.Y, imageStartPoint.X, imageStartPoint.X + image.Width, imageStartPoint.Y + image.Height));
            shape.FillBrush = image.Image;
            shape.LineWidth = 0;            
            return shape;
        }

        /// <summary>
        /// Returns null when the shape has no parent item. It returns an empty list when the
        /// product does not support TTap or when the details are skipped. Otherwise it returns up
        /// to two entries: supply first, then draw. Both entries carry the same assignment flag.
        /// </summary>
        public IList<PowerShapeInformation> GetPowerInformations(CompositeShape parentShape)
        {
            if (parentShape.ParentGraphicalItem != null)
            {
                var powerDrawnInfos = new List<PowerShapeInformation>();

                if (GulliverConfiguration.Instance.ProductType.IsTTapSupported())
                {
                    var associatedDomainObjects = new List<DomainDeviceBase>();
                    bool skipPowerDetails = false;
                    switch (parentShape.ParentGraphicalItem.GraphicalItemType)
                    {
                        case GraphicalItemType.ControlStation:

                            // Control stations contribute all their devices.
                            // ShouldSkipPowerAssignmentInformation can still suppress both entries
                            // for them.
                            var graphicalControlStation = (GraphicalControlStation)parentShape.ParentGraphicalItem;
                            associatedDomainObjects.AddRange(graphicalControlStation.AssociatedDomainObject.ObservableControlStationDevices);
                            skipPowerDetails = ShouldSkipPowerAssignmentInformation(graphicalControlStation);

                            break;

                        case GraphicalItemType.Enclosure:
                            // Device container enclosures leave out their power supply devices. LV
                            // DIN rail panels leave them out too, except processors. Other
                            // enclosures count every device.
                            if ((parentShape.ParentGraphicalItem as GraphicalEnclosure).IsDeviceContainer())
                            {
                                associatedDomainObjects.AddRange(((GraphicalEnclosure)parentShape.ParentGraphicalItem).AssociatedDomainObject.ObservableEnclosureDevices.Where(device => !device.IsPowerSupplyDevice()));
                            }
                            else if (((GraphicalEnclosure)parentShape.ParentGraphicalItem).AssociatedDomainObject.IsLVDinRailPanel)
                            {
                                associatedDomainObjects.AddRange(((GraphicalEnclosure)parentShape.ParentGraphicalItem).AssociatedDomainObject.ObservableEnclosureDevices.Where(dev => dev.IsProcessor || !dev.IsPowerSupplyDevice()));
                            }
                            else
                            {
                                associatedDomainObjects.AddRange(((GraphicalEnclosure)parentShape.ParentGraphicalItem).AssociatedDomainObject.ObservableEnclosureDevices);
                            }

                            break;

                        case GraphicalItemType.ShadeSwitchLeg:
                            ShadeSwitchLeg shadeSwitchLeg = ((GraphicalShadeSwitchLeg)parentShape.ParentGraphicalItem).AssociatedDomainObject;
                            // A shade leg contributes the parent of its assigned controller, and
                            // only when its communication type needs a power supply; otherwise
                            // nothing is counted and no entry is made.
                            if (shadeSwitchLeg.ZonableControllerAssignedTo != null && shadeSwitchLeg.ShadeCommunicationType.DoesRequirePowerSupply())
                            {
                                associatedDomainObjects.Add(shadeSwitchLeg.ZonableControllerAssignedTo.BelridorParent as EnclosureDevice);
                            }
                            break;
                    }
                    double powerSupply = 0d;
                    double powerDrawn = 0d;
                    if (!skipPowerDetails)
                    {
                        bool isAssigned = true;

                        // Supply devices add their positive remaining supply. Other devices add
                        // their link power draw only while no power supply output is assigned to
                        // them. Example: supplies with 20 and 0 remaining, plus two devices
                        // drawing 3.5 (unassigned) and 2 (assigned), give supply 20 and draw 3.5.
                        foreach (var item in associatedDomainObjects)
                        {
                            if (item.IsPowerSupplyDevice() && item.RemainingPowerSupply > 0d)
                                powerSupply += item.RemainingPowerSupply;
                            else if (item.PowerSupplyOutputAssignedTo == null && item.PowerDrawFromLink > 0 && !item.IsPowerSupplyDevice())
                                powerDrawn += item.PowerDrawFromLink;
                            
                            // The assignment flag starts true and is cleared by any supply device
                            // with no link associations, or by any connectable device whose link
                            // node is missing or has no assigned link.
                            if (item.IsPowerSupplyDevice())
                            {
                                isAssigned &= item.ObservablePowerSupplyLinkAssociations.Any();
                            }
                            else if (item is IConnectableOwner && ((IConnectableOwner)item).GetConnectables().Any())
                            {
                                isAssigned &= (item.LinkNodeToCommunicationsMasterDevice != null && item.LinkNodeToCommunicationsMasterDevice.LinkAssignedTo != null);
                            }
                        }

                        // Zero totals produce no entry, so an item with nothing to supply or draw
                        // gets no power marker.
                        if (powerSupply > 0d)
                        {
                            powerDrawnInfos.Add(new PowerShapeInformation(powerSupply, true, isAssigned));
                        }

                        if (powerDrawn > 0d)
                        {
                            powerDrawnInfos.Add(new PowerShapeInformation(powerDrawn, false, isAssigned));
                        }

                    }
                }
                return powerDrawnInfos;
            }

            return null;
        }

        /// <summary>
        /// Returns false, so details are shown, only when the station holds a VirtualStationPhoenix
        /// family device and none of its devices is a wireless transmitter. An empty station or one
        /// without such a device returns true and shows no power details.
        /// </summary>
        private static bool ShouldSkipPowerAssignmentInformation(GraphicalControlStation graphicalControlStation)
        {
            var controlStationDevices = graphicalControlStation.AssociatedDomainObject.ObservableControlStationDevices;
            if (controlStationDevices
                .Any(csd => csd.ModelInfo.FamilyCategoryInfoList
                .Any(info => info.FamilyType == FamilyType.VirtualStationPhoenix)))
            {
                return controlStationDevices.Any(csd => csd.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsWirelessTransmitter());
            }

            return true;
        }
    }
}
