/*
 * Lays out and paints a fixture label as a set of child shapes under one composite shape.
 * RefreshDrawing is the single entry point. It picks a style provider and rebuilds the children
 * through RecreateChildShapes when the shape is flagged for recreation. It then restyles and
 * repositions the name plate, quantity badge, interface and ELCD image rows with their connecting
 * lines, loop names, daylight icon and zone border, fits the outer rectangle around the result and
 * draws it. The shape fields hold the children made by the last rebuild, are cleared together in
 * ResetLocalShapes, and parentShape marks the child that later pieces are anchored to.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using System.Collections.Generic;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using DomainObjects = Belridor.Gulliver.DomainObjects;
using System.Linq;
using SysWin = System.Windows;
using ContentAlignment = System.Drawing.ContentAlignment;
using System.ComponentModel;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.FloorPlan.Drawing.Strategies
{
    public class SwitchLegDrawingStrategy : DrawingStrategyBase
    {
        /// <summary>
        /// Appended to an image's brush key to look up an alternate interface or ELCD image while
        /// the zone background layer is on. If nothing is found under the suffixed key, the
        /// original image is kept.
        /// </summary>
        private const string InterfaceGrayPostBrushKey = "_GR";
        /// <summary>
        /// Minimum width forced on the fixture name text in AddFixtureTextShape when a system type
        /// icon is drawn and the name is not empty, so the plate is never narrower than this around
        /// the icon's notch.
        /// </summary>
        internal const double minimumWidthWithSystemTypeIcon = 13.42;
        private const int systemTypeIconGap = 2;
        /// <summary>
        /// Background plate behind the name. It is created only when the drawing type is not
        /// Undefined, so null means the name text itself carries the fill brush.
        /// </summary>
        private Polygon fixtureNamePolygon = null;
        private TextShape fixtureNameText = null;
        private TextShape fixtureQuantityText = null;
        private Circle fixtureQuantityCircle = null;
        /// <summary>
        /// One connector per image row, matched to childShapeInfos by index. When there are two or
        /// more rows, two more lines follow: the horizontal stub at index count and the vertical
        /// bar at index count + 1, which join the rows to the name plate.
        /// </summary>
        private List<Line> fixtureInterfaceAndELCDLines = null;
        /// <summary>
        /// Lines that join an ELCD image to the interface image beside it, indexed by row. They are
        /// created during refresh, only for rows that have both images, and are reused on later
        /// refreshes.
        /// </summary>
        private readonly List<Line> eLCDInterfaceLines = new List<Line>();

        /// <summary>
        /// One entry per child image reported by the data strategy, holding the interface, ELCD and
        /// system type icon shapes built for it. Any of the three can be null.
        /// </summary>
        private List<SwitchLegChildShapesInfo> childShapeInfos = null;

        /// <summary>
        /// Child that dependent pieces (ballast numbers, loop names, bottom-right components) are
        /// placed against. It is the fixture name text by default, or the last row's interface or
        /// ELCD image when RecreateChildShapes replaces it.
        /// </summary>
        private RectangleBase parentShape = null;
        /// <summary>
        /// Zone border drawn around the name plate and zone names. It exists only when
        /// CanAddBorderPolygon held at rebuild time, and it is attached to the shape only while the
        /// zone background layer is on.
        /// </summary>
        private Polygon borderPolygon = null;
        /// <summary>
        /// The composite shape's own rectangle, resized on every refresh to the union of the child
        /// bounds.
        /// </summary>
        private RectangleBase outerRectangle = null;

        /// <summary>
        /// The data strategy handed to the base constructor, cast back to its concrete type. The
        /// cast gives null if the base holds a different type.
        /// </summary>
        private SwitchLegDrawingDataStrategy SwitchLegDrawingDataStrategy
        {
            get
            {
                return this.DrawingStrategyData as SwitchLegDrawingDataStrategy;
            }
        }

        /// <summary>
        /// Reports false for every instance; the outer size is instead recomputed from the children
        /// on each refresh.
        /// </summary>
        public override bool IsResizable
        {
            get { return false; }
        }

        /// <summary>
        /// Anchor used when the label is drawn at an absolute position: the name text is centered
        /// on the shape's single point.
        /// </summary>
        private ContentAlignment FixedPointPosition
        {
            get { return ContentAlignment.MiddleCenter; }
        }

        /// <summary>
        /// Backing field for LayerControllerType. Methods that read this field directly see null
        /// until the property has been read at least once.
        /// </summary>
        private LayerControlerType? layerControllerType = null;

        private ILoopNameShapeGenerator loopNameShapeGenerator = null;
      
        /// <summary>
        /// Built on first use and then kept. The generator type follows the first link found on the
        /// parent graphical item, checked in the order below, and the last branch is the fallback
        /// when no link is assigned.
        /// </summary>
        private ILoopNameShapeGenerator LoopNameShapeGenerator
        {
            get
            {
                if (this.loopNameShapeGenerator == null)
                {
                    if (this.Shape.ParentGraphicalItem.GetAssignedLimelightLink() != null)
                    {
                        this.loopNameShapeGenerator = new LimelightNetNameShapeGenerator(this.Shape.ParentGraphicalItem, DrawingStrategyType.SwitchlegDrawingStrategy);
                    }
                    else if (this.Shape.ParentGraphicalItem.GetAssignedOblaniaLink() != null)
                    {
                        this.loopNameShapeGenerator = new OblaniaNetNameShapeGenerator(this.Shape.ParentGraphicalItem, DrawingStrategyType.SwitchlegDrawingStrategy);
                    }
                    else if (this.Shape.ParentGraphicalItem.GetAssignedClearConnectXLink() != null)
                    {
                        this.loopNameShapeGenerator = new ClearConnectTypeXNameShapeGenerator(this.Shape.ParentGraphicalItem, DrawingStrategyType.SwitchlegDrawingStrategy);              
                    }
                    else
                    {
                      this.loopNameShapeGenerator = new EcoDaliLoopNameShapeGenerator(this.Shape.ParentGraphicalItem, DrawingStrategyType.SwitchlegDrawingStrategy);
                    }
                }
                return this.loopNameShapeGenerator;
            }
        }
        private Dictionary<IZonable, LoopNameShape> switchLegToLoopNameShapeMap = null;
        /// <summary>
        /// Loop name shapes keyed by the zonable they label. Creation is deferred to the first
        /// read, so the property never returns null, and RecreateChildShapes replaces the whole map
        /// with the generator's result.
        /// </summary>
        private Dictionary<IZonable, LoopNameShape> SwitchLegToLoopNameShapeMap
        {
            get
            {
                if (this.switchLegToLoopNameShapeMap == null)
                {
                    this.switchLegToLoopNameShapeMap = new Dictionary<IZonable, LoopNameShape>();
                }
                return this.switchLegToLoopNameShapeMap;
            }
        }

        /// <summary>
        /// Controller type of the canvas the shape sits on. It is cached once a value is found;
        /// while the shape has no canvas it stays null and is looked up again on the next read.
        /// </summary>
        private LayerControlerType? LayerControllerType
        {
            get
            {
                if (!this.layerControllerType.HasValue)
                {
                    this.layerControllerType = this.Shape.GetParentDrawingCanvas()?.DrawingLayerController.ControllerType;
                }
                return this.layerControllerType;
            }
        }

        /// <summary>
        /// Helper that creates and positions zone names, the merge shape and the ballast or load
        /// number texts. RefreshDrawing re-initializes it with the current style provider before
        /// anything else uses it.
        /// </summary>
        private readonly ShapeLoadInfoDecorator shapeLoadDecorator = null;

        /// <summary>
        /// Hands the drawing inputs to a new data strategy for the base class and starts with empty
        /// line and child lists, so the first refresh can run RecreateChildShapes on them.
        /// </summary>
        public SwitchLegDrawingStrategy(SwitchlegDrawingType switchlegDrawingType, string fixtureName, Dictionary<ProjectDomainObjectBase, CanvasImage> interfaceImages, Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo loadModelInfo, DrawingType drawingType = DrawingType.DrawingOnCanvas)
            : base(new SwitchLegDrawingDataStrategy(switchlegDrawingType, fixtureName, interfaceImages, drawingType,loadModelInfo), drawingType)
        {
            this.drawingType = drawingType;
            this.shapeLoadDecorator = new ShapeLoadInfoDecorator();
            this.fixtureInterfaceAndELCDLines = new List<Line>();
            this.eLCDInterfaceLines = new List<Line>();
            this.childShapeInfos = new List<SwitchLegChildShapesInfo>();     
        }

        /// <summary>
        /// Same as the main constructor, with no model info.
        /// </summary>
        public SwitchLegDrawingStrategy(SwitchlegDrawingType switchlegDrawingType, string fixtureName, Dictionary<ProjectDomainObjectBase, CanvasImage> interfaceImages, DrawingType drawingType = DrawingType.DrawingOnCanvas) : this(switchlegDrawingType, fixtureName, interfaceImages,null,drawingType)
        {

        }

        #region Refresh Drawing

        /// <summary>
        /// Chosen again at the start of every refresh from the layer controller and drawing type.
        /// The Add methods read its configurations, so it must be set before child shapes are
        /// recreated.
        /// </summary>
        private SwitchLegStyleProvider switchLegStyleProvider = null;

        /// <summary>
        /// Daylight icon and row number. The text exists only for per-row daylighting with a
        /// positive row number, and the pair is repositioned on refresh only when both are
        /// non-null.
        /// </summary>
        private Ellipse daylightRowEllipse = null;
        private TextShape daylightRowText = null;

        /// <summary>
        /// Order matters here: styles and decorator first, then an optional rebuild, then the name
        /// plate, from which every later position is computed, and last the outer bounds, which can
        /// only be measured once all children are placed.
        /// </summary>
        public override void RefreshDrawing(DrawingContext drawingContext, Brush fillBrush)
        {
            switchLegStyleProvider = SwitchLegDrawingDataStrategy.GetSwitchLegStyleProvider(LayerControllerType, drawingType);

            //refresh required property info for decorator methods
            shapeLoadDecorator.Initialize(this.Shape, this.SwitchLegDrawingDataStrategy, switchLegStyleProvider, drawingType);

            // Captured on each refresh because SetOuterRectangleBounds and GetRotationAnchorPoint
            // work on it.
            outerRectangle = this.Shape.Shape as RectangleBase;

            RecreateChildShapesIfRequired();

            //refresh fixture name shape
            var fixtureNameStyle = switchLegStyleProvider.GetFixtureNameStyle(SwitchLegDrawingDataStrategy.ZoneDescription.First().Value, SwitchLegDrawingDataStrategy.SwitchlegDrawingType);
            // The style comes from the first zone description entry, so ZoneDescription must not
            // be empty; Enumerable.First throws on an empty sequence.
            this.fixtureNameText.TextForegroundColor = fixtureNameStyle.Foreground;

            // With a plate, the hexagon points are rebuilt from the current text bounds before the
            // brush is made, because the brush geometry is read from those points. Without a
            // plate, the text box is filled directly.
            if (this.fixtureNamePolygon != null)
            {
                this.UpdateBackgroundPolygonPoints();
                this.fixtureNamePolygon.FillBrush = GetNonSmartFixtureIconBrush(fixtureNameStyle.Background, fixtureNameStyle.EmergencyBackground);
            }
            else
            {
                this.fixtureNameText.FillBrush = GetSmartFixtureIconBrush(fixtureNameStyle.Background, fixtureNameStyle.EmergencyBackground);
            }

            // The quantity text is refreshed first because the circle radius and the text
            // centering both depend on the text's new size.
            if (this.fixtureQuantityCircle != null && this.fixtureQuantityText != null)
            {
                this.fixtureQuantityText.RefreshText(SwitchLegDrawingDataStrategy.FixtureQuantity.ToString());
                this.UpdateFixtureQuantityShapeStyle();
                this.SetFixtureQtyCirclePosition();
                this.UpdateFixtureQtyTextPosition();
            }
            else if (SwitchLegDrawingDataStrategy.ParentGraphicalItem is SwitchLeg)
            {
                //Update the bounds of Merge Shape along with fixtureNamepolygon if it is SwitchLeg
                this.shapeLoadDecorator.RefreshMergeShape(this.fixtureNameText.GetBounds());
            }

            // set new position for zone shapes
            this.shapeLoadDecorator.ResetZoneNamePositions(this.fixtureNameText.DrawingRectangle);

            //refresh fixture interface image shape
            RectangleData fixtureNameShapeBounds = null;
            // Declared outside the row loop so the border step further down can raise the icon
            // above the border.
            Rectangle systemTypeIconShape = null;

            // Row layout: each row puts its ELCD image, then its interface image, to the right of
            // the plate, and the rows are stacked symmetrically around the plate's vertical
            // center.
            if (this.childShapeInfos.Any())
            {
                UpdateInterfaceImageShapeStyle();

                int count;
                // Connectors exist only when child images can be shown. Without them the rows are
                // not repositioned here, and only the system type icon step below runs.
                if (this.fixtureInterfaceAndELCDLines.Any())
                {
                    var imageRows = this.childShapeInfos.Where(info => info.InterfaceShape != null || info.ELCDShape != null).ToList();
                    count = imageRows.Count;
                    fixtureNameShapeBounds = GetFixtureNameShapeBounds();

                    // With one row the connector starts at the plate edge. With two or more it
                    // starts one line width further out, which leaves room for the joining stub.
                    double difference = 0,
                        differenceFromCenterPoint = 0,
                        elcdWidth = 0,
                        interfaceWidth = 0,
                        elcdHeight = 0,
                        interfaceHeight = 0,
                        height = 0,
                        lineGap = (count > 1 ? FloorPlanShapeConfigurationManager.Instance.FixtureInterfaceLineWidth : 0); // currently fixed gap of distance between line and left and right shapes
                    // Each row is offset by (child - (count + 1) / 2) times the configured
                    // difference plus that row's height. For count 3 the factors are -1, 0 and 1;
                    // for count 2 they are -0.5 and 0.5, so the rows spread evenly above and below
                    // the plate center. The height is taken per row as the taller of its two
                    // images.
                    for (int child = 1; child <= count; child++)
                    {
                        // Reset for every row so that a missing image contributes zero width and
                        // height.
                        elcdHeight = interfaceHeight = elcdWidth = interfaceWidth = differenceFromCenterPoint = 0;
                        systemTypeIconShape = null;
                        
                        var interfaceAndELCDLine = this.fixtureInterfaceAndELCDLines[child - 1];
                        var interfaceShape = imageRows[child - 1].InterfaceShape;
                        var elcdShape = imageRows[child - 1].ELCDShape;
                        if (elcdShape != null)
                        {
                            elcdWidth = elcdShape.Right - elcdShape.Left;
                            elcdHeight = elcdShape.Bottom - elcdShape.Top;
                        }

                        if (interfaceShape != null)
                        {
                            interfaceWidth = interfaceShape.Right - interfaceShape.Left;
                            interfaceHeight = interfaceShape.Bottom - interfaceShape.Top;
                        }

                        height = ((interfaceHeight > elcdHeight) ? interfaceHeight : elcdHeight); // height should be on greater of two image height
                        difference = (child - (count + 1) / 2.0) * FloorPlanShapeConfigurationManager.Instance.FixtureInterfacesDifference;

                        differenceFromCenterPoint = (child - (count + 1) / 2.0) * height;
                        difference = difference + differenceFromCenterPoint;

                        // Example with plate right 100, line width 5 and two rows, so the gap is
                        // 5: the connector runs from 105 to 110, an ELCD 8 wide spans 110 to 118,
                        // and the interface starts at 100 + 5 + 8 + 10 = 123, which leaves a
                        // 5-unit space for the joining line.
                        if (elcdShape != null)
                        {
                            elcdShape.Left = fixtureNameShapeBounds.Right + lineGap + FloorPlanShapeConfigurationManager.Instance.FixtureInterfaceLineWidth;
                            elcdShape.Right = elcdShape.Left + elcdWidth;
                            elcdShape.Top = fixtureNameShapeBounds.CenterPoint.Y - elcdHeight / 2 + difference;
                            elcdShape.Bottom = elcdShape.Top + elcdHeight;
                        }

                        if (interfaceShape != null)
                        {
                            // Without an ELCD the width term is zero and only one line width is
                            // added, so the interface sits right at the end of the connector,
                            // where the ELCD would otherwise be.
                            double otherImageGap = elcdShape != null ? lineGap + elcdWidth + 2 * FloorPlanShapeConfigurationManager.Instance.FixtureInterfaceLineWidth : lineGap + elcdWidth + FloorPlanShapeConfigurationManager.Instance.FixtureInterfaceLineWidth;
                            interfaceShape.Left = fixtureNameShapeBounds.Right + otherImageGap;
                            interfaceShape.Right = interfaceShape.Left + interfaceWidth;
                            interfaceShape.Top = fixtureNameShapeBounds.CenterPoint.Y - interfaceHeight / 2 + difference;
                            interfaceShape.Bottom = interfaceShape.Top + interfaceHeight;
                        }

                        interfaceAndELCDLine.LineWidth = FloorPlanShapeConfigurationManager.Instance.FixtureInterfaceLineHeight;
                        interfaceAndELCDLine.Start = new SysWin.Point(fixtureNameShapeBounds.Right + lineGap, fixtureNameShapeBounds.CenterPoint.Y + difference);
                        interfaceAndELCDLine.End = new SysWin.Point(fixtureNameShapeBounds.Right + lineGap + FloorPlanShapeConfigurationManager.Instance.FixtureInterfaceLineWidth, interfaceAndELCDLine.Start.Y);

                        // When both images are present, a short line bridges the gap from the
                        // ELCD's right edge to the interface's left edge, at the ELCD's center
                        // height.
                        if (elcdShape != null && interfaceShape != null)
                        {
                            Line newLine = null;
                            // Lines are reused by row index across refreshes. A row without an
                            // existing entry gets a new line, which is also added to the shape.
                            while (this.eLCDInterfaceLines.Count < child)
                            {
                                this.eLCDInterfaceLines.Add(null);
                            }
                            newLine = this.eLCDInterfaceLines[child - 1];

                            if (newLine == null)
                            {
                                newLine = new Line() { LineWidth = FloorPlanShapeConfigurationManager.Instance.FixtureInterfaceLineHeight };
                                if (this.drawingType.ShouldAddToLayer())
                                {
                                    newLine.LayerType = this.Shape.LayerType;
                                    newLine.SupportedFeatureType = SupportedFeatureTypeExtensions.GetAllShapeTransfroms();
                                }
                                this.eLCDInterfaceLines[child - 1] = newLine;
                                this.Shape.AddShape(newLine,ChildRelationType.DirectChild);
                            }

                            newLine.Start = new SysWin.Point(elcdShape.Right, elcdShape.GetCentroid().Y);
                            newLine.End = new SysWin.Point(interfaceShape.Left, elcdShape.GetCentroid().Y);
                        }
                    }

                    // Index count is the stub from the plate edge to the bar. Index count + 1 is
                    // the vertical bar from the first row's connector start to the last row's,
                    // stretched by half a line height at each end so the corners close.
                    if (count > 1)
                    {
                        //Set start-end point of plus+minus line
                        var plusMinusLine = this.fixtureInterfaceAndELCDLines[count];
                        plusMinusLine.LineWidth = FloorPlanShapeConfigurationManager.Instance.FixtureInterfaceLineHeight;
                        plusMinusLine.Start = new SysWin.Point(fixtureNameShapeBounds.Right, fixtureNameShapeBounds.CenterPoint.Y);
                        plusMinusLine.End = new SysWin.Point(fixtureNameShapeBounds.Right + FloorPlanShapeConfigurationManager.Instance.FixtureInterfaceLineWidth, plusMinusLine.Start.Y);


                        //Below are line for plus and minus symbol
                        plusMinusLine = this.fixtureInterfaceAndELCDLines[count + 1];
                        plusMinusLine.LineWidth = FloorPlanShapeConfigurationManager.Instance.FixtureInterfaceLineHeight;
                        plusMinusLine.Start = new SysWin.Point(this.fixtureInterfaceAndELCDLines[0].Start.X, this.fixtureInterfaceAndELCDLines[0].Start.Y - FloorPlanShapeConfigurationManager.Instance.FixtureInterfaceLineHeight / 2);
                        plusMinusLine.End = new SysWin.Point(this.fixtureInterfaceAndELCDLines[count - 1].Start.X, this.fixtureInterfaceAndELCDLines[count - 1].Start.Y + FloorPlanShapeConfigurationManager.Instance.FixtureInterfaceLineHeight / 2);
                    }
                }

                // The system type icon is centered horizontally on the plate and straddles its
                // bottom edge, half above and half below. Only the last row that has an icon is
                // placed.
                if (this.childShapeInfos.Any(info => info.SystemTypeIconShape != null))
                {
                    systemTypeIconShape = this.childShapeInfos.Last(info => info.SystemTypeIconShape != null).SystemTypeIconShape;

                    fixtureNameShapeBounds = GetFixtureNameShapeBounds();

                    double height = 0;
                    double width = 0;

                    if (systemTypeIconShape != null)
                    {
                        width = systemTypeIconShape.Right - systemTypeIconShape.Left;
                        height = systemTypeIconShape.Bottom - systemTypeIconShape.Top;

                        systemTypeIconShape.Left = fixtureNameShapeBounds.CenterPoint.X - width / 2;
                        systemTypeIconShape.Right = fixtureNameShapeBounds.CenterPoint.X + width / 2;
                        systemTypeIconShape.Top = fixtureNameShapeBounds.Bottom - height / 2;
                        systemTypeIconShape.Bottom = fixtureNameShapeBounds.Bottom + height / 2;
                    }
                }
            }

            // Ballast numbers follow parentShape, which may be the last row's image rather than
            // the name text.
            this.shapeLoadDecorator.UpdateBallastNumberPositionAndStyle(this.parentShape.DrawingRectangle, true);

            // refresh the switchleg loop name shapes
            if (this.SwitchLegDrawingDataStrategy.CanShowChildImages() && this.childShapeInfos.Any())
            {
                // Loop names are anchored to the image rows with the interface configuration when
                // child images are shown and exist; otherwise they use the fixture configuration
                // and anchor to parentShape.
                this.LoopNameShapeGenerator.UpdatePointDataForFixtureLoopNameContainerShape(this.parentShape, this.childShapeInfos, FloorPlanShapeConfigurationManager.Instance.LoopNameOnInterfaceConfiguration);
            }
            else
            {
                this.LoopNameShapeGenerator.UpdatePointDataForFixtureLoopNameContainerShape(this.parentShape, FloorPlanShapeConfigurationManager.Instance.LoopNameOnFixtureConfiguration);
            }

            // Loop name colors are restyled only for drawing types that keep connections, the same
            // condition under which RecreateChildShapes filled the map.
            if (drawingType.PreserveConnections())
            {
                foreach (var switchLegToLoopName in this.SwitchLegToLoopNameShapeMap)
                {
                    this.UpdateLoopNameShapeStyle(switchLegToLoopName.Key, switchLegToLoopName.Value.TextShape, switchLegToLoopName.Value.ContainerShape);
                }
            }

            //refresh daylight shape
            if (daylightRowEllipse != null && daylightRowText != null)
            {
                // Style is applied before position, and the text is centered on the ellipse only
                // after the ellipse has moved.
                UpdateDaylightRowShapeStyle(this.SwitchLegDrawingDataStrategy.GetDaylightable());
                this.SetDaylightRowEllipsePosition();
                this.UpdateDaylightRowTextPosition();
            }

            //refresh backGroundPolygon
            if (this.borderPolygon != null)
            {
                // remove this first to avoid any extra offset while getting the bounds of border polygon
                if (this.Shape.Children.Contains(this.borderPolygon))
                {
                    // Removed before measuring so the old border does not affect the bounds used
                    // for the new points. It is added back only while the zone background layer is
                    // on.
                    this.Shape.Children.Remove(this.borderPolygon);
                    this.Shape.RemoveShape(this.borderPolygon);
                }

                if (this.LayerControllerType.HasValue && LayerInfoManager.Instance.GetLayerInfo(this.LayerControllerType.Value, LayerType.SwitchLegZoneBackground).LayerState == LayerState.On)
                {
                    // Re-added as a direct child before its points are computed, so it sits in the
                    // child list behind the shapes that are moved to the top below.
                    this.Shape.AddShape(this.borderPolygon,ChildRelationType.DirectChild);

                    UpdateBackgroundPointsForBorderPolygon();

                    // The points are computed without a transform, so the shape's current
                    // transform is applied to line the border up with the other children.
                    this.borderPolygon.ApplyTransform(this.Shape.ShapeTransform);
                    // Removing and re-adding these shapes puts them after the border in the child
                    // order, so they are drawn over it.
                    if (systemTypeIconShape != null)
                    {
                        this.MoveToTop(systemTypeIconShape);
                    }

                    var fixtureLengthShapeComponent = this.childShapeComponents.OfType<FixtureLengthShapeComponent>().FirstOrDefault();
                    if (fixtureLengthShapeComponent != null)
                    {
                        foreach (var shape in fixtureLengthShapeComponent.GetShapes())
                        {
                            this.MoveToTop(shape);
                        }
                    }

                    var fixtureOrderNumberShapeComponent = this.childShapeComponents.OfType<FixtureOrderNumberShapeComponent>().FirstOrDefault();
                    if (fixtureOrderNumberShapeComponent != null)
                    {
                        foreach (var shape in fixtureOrderNumberShapeComponent.GetShapes())
                        {
                            this.MoveToTop(shape);
                        }
                    }
                }
            }

            // Top-left before the refit. It is used to shift all children back so the label's
            // corner stays put. Example: if the new left is 45 and the old one was 50, the shape
            // moves by +5.
            double currentLeft = this.outerRectangle.Left;
            double currentTop = this.outerRectangle.Top;

            SetOuterRectangleBounds();

            // In absolute mode the name text is pinned to the shape's single point at the
            // middle-center anchor instead of being shifted back.
            if (this.drawingType.ShouldDrawAtAbsolutePosition())
            {
                UpdateShapePositionForSinglePointData(this.fixtureNameText, FixedPointPosition, this.Shape.ShapeData as SinglePointData);
            }
            else
            {
                this.Shape.Move(currentLeft - this.outerRectangle.Left, currentTop - this.outerRectangle.Top);
            }

            // The outer rectangle is drawn first so the children paint over it. In absolute mode
            // the children redraw themselves instead of drawing into this context.
            this.outerRectangle.Draw(drawingContext);

            if (!this.drawingType.ShouldDrawAtAbsolutePosition())
            {
                foreach (var shape in this.Shape.ChildShapes)
                {
                    shape.Draw(drawingContext);
                }
            }
            else
            {
                foreach (var childShape in this.Shape.ChildShapes)
                {
                    childShape.RefreshDrawing();
                }
            }
        }
        
        /// <summary>
        /// Computes the union of the child bounds, skipping shapes on the zone border layer. It
        /// starts from inverted extremes, so with no qualifying child the rectangle ends up with
        /// Left = double.MaxValue and Right = double.MinValue.
        /// </summary>
        private void SetOuterRectangleBounds()
        {
            var outerBounds = new RectangleData
            {
                Top = double.MaxValue,
                Bottom = double.MinValue,
                Left = double.MaxValue,
                Right = double.MinValue
            };

            // Only children registered on the composite shape are measured. The outer rectangle
            // itself is the composite's own shape and is not in this list.
            foreach (var shape in this.Shape.ChildShapes)
            {
                if(!this.ShouldIncludeShapeInBounds(shape))
                    continue;

                var bounds = shape.GetBounds();
                if (bounds.Bottom > outerBounds.Bottom)
                    outerBounds.Bottom = bounds.Bottom;
                if (bounds.Top < outerBounds.Top)
                    outerBounds.Top = bounds.Top;
                if (bounds.Left < outerBounds.Left)
                    outerBounds.Left = bounds.Left;
                if (bounds.Right > outerBounds.Right)
                    outerBounds.Right = bounds.Right;
            }

            this.outerRectangle.Left = outerBounds.Left;
            this.outerRectangle.Right = outerBounds.Right;
            this.outerRectangle.Top = outerBounds.Top;
            this.outerRectangle.Bottom = outerBounds.Bottom;
        }

        /// <summary>
        /// Shapes on the zone border layer are left out, so the outer rectangle follows the label
        /// content and not the border drawn around it.
        /// </summary>
        private bool ShouldIncludeShapeInBounds(IDrawableShape shape)
        {
            return shape.LayerType != LayerType.SwitchLegZoneBorder;
        }

        /// <summary>
        /// Removes the shape from the visual children and from the shape list, then adds it back as
        /// a direct child. This places it last, so it draws on top.
        /// </summary>
        private void MoveToTop(IDrawableShape systemTypeIconImage)
        {
            this.Shape.Children.Remove(systemTypeIconImage as Visual);
            this.Shape.RemoveShape(systemTypeIconImage);
            this.Shape.AddShape(systemTypeIconImage,ChildRelationType.DirectChild);
        }

        /// <summary>
        /// Clears the local shape references after the base cleanup and then disposes every child
        /// component. The component list is emptied so no disposed component stays registered.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            ResetLocalShapes();

            this.childShapeComponents.ForEach(component =>
            {
                component.Dispose();
            });

            this.childShapeComponents.Clear();
        }
 
        /// <summary>
        /// This will the function to be called to calculate the Centroid of the first Shape
        /// because move switchleg function uses this for moving child.
        /// </summary>
        public override System.Windows.Point GetCentroid()
        {
            // Throws if no TextShape child exists. The first TextShape is the fixture name,
            // because RecreateChildShapes adds it before the zone texts and other texts.
            return this.Shape.ChildShapes.OfType<TextShape>().First().GetCentroid();
        }
        /// <summary>
        /// The point lies above the middle of the outer rectangle by half the tracker width.
        /// Example: left 10, right 30, top 50 and tracker width 8 give (20, 46).
        /// </summary>
        public override Point GetRotationAnchorPoint()
        {
            RectangleData rect = outerRectangle.GetBounds();
            double midX = (rect.Left + rect.Right) / 2;
            double topY = rect.Top - FloorPlanShapeConfigurationManager.Instance.TrackerShapeConfiguration.ShapeDimension.Width / 2;
            return new Point(midX, topY);
        }

        /// <summary>
        /// Returns only the first text child's geometry, whatever geometryType is requested.
        /// </summary>
        public override System.Windows.Media.Geometry GetShapeGeometry(ShapeGeometryTypes geometryType = ShapeGeometryTypes.CompleteShapeGeometry)
        {
            return this.Shape.ChildShapes.OfType<TextShape>().First().GetShapeGeometry();
        }

        protected override void Shape_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.Shape_PropertyChanged(sender, e);
            // Reacts only to a change of ParentGraphicalItem that leaves a valid parent. Fixture
            // length components are rebound to the new assignment, and then a full rebuild is
            // forced.
            if (e.PropertyName == "ParentGraphicalItem" && this.SwitchLegDrawingDataStrategy.IsParentGraphicalObjectValid)
            {
                if (this.SwitchLegDrawingDataStrategy.ParentGraphicalItem is GraphicalFixtureAssignment graphicalFixtureAssignment)
                {
                    this.childShapeComponents.OfType<FixtureLengthShapeComponent>().ForEach(component =>
                    {
                        component.SetParentGraphicalItem(graphicalFixtureAssignment);
                    });
                }

                // The flag makes the next RefreshDrawing run RecreateChildShapes, which clears it
                // again.
                this.Shape.IsChildShapeRecreationRequired = true;
                this.Shape.RefreshDrawing();
            }
        }
        #endregion

        #region Recreation

        /// <summary>
        /// Adds at most one warning component. It is added only when the object has no associated
        /// fixture controller and the warning component accepts it for this drawing type.
        /// </summary>
        private void AddWarningShapeIfNeeded(GraphicalDomainObjectBase graphicalDomainObjectBase)
        {
            if (graphicalDomainObjectBase != null
                && !this.childShapeComponents.OfType<WarningShapeComponent>().Any())
            {
                var controller = graphicalDomainObjectBase.GetAssociatedFixtureController();
                if (controller == null && WarningShapeComponent.IsValidForWarning(graphicalDomainObjectBase, drawingType))
                {
                    var warningShapeComponent = new WarningShapeComponent(graphicalDomainObjectBase, this.Shape, true);
                    this.AddChildShapeComponent(warningShapeComponent);
                }
            }
        }

        /// <summary>
        /// Hands the previous zone-layer text shapes to the loop name generator so that new loop
        /// shapes can take over their transforms relative to parentShape.
        /// </summary>
        public override void ApplyTransformOnNewChildShapes(IEnumerable<IDrawableShape> oldChildShapes)
        {
            IEnumerable<TextShape> zoneLoopNameShapes = oldChildShapes.
                Where(s => s.LayerType == LayerType.SwitchLegZone).
                OfType<TextShape>();
            this.LoopNameShapeGenerator.ApplyTransformOnNewLoopShapes(this.parentShape, zoneLoopNameShapes);
        }

        /// <summary>
        /// Snapping uses the name plate alone: the polygon when one exists, else the name text.
        /// Every other bounds type falls through to the base.
        /// </summary>
        public override RectangleData GetBounds(ShapeBoundsTypes shapeBoundsType = ShapeBoundsTypes.Default)
        {
            if (shapeBoundsType == ShapeBoundsTypes.Snapping)
            {
                if (this.fixtureNamePolygon != null)
                {
                    return this.fixtureNamePolygon.GetBounds();
                }
                return this.fixtureNameText.GetBounds();
            }
            return base.GetBounds(shapeBoundsType);
        }

        /// <summary>
        /// Rebuilds the plate from the text box in a fixed point order: top-left, left middle,
        /// bottom-left, bottom-right, right middle, top-right. GetNonSmartFixtureIconBrush relies
        /// on this order and on there being exactly six points.
        /// </summary>
        private void UpdateBackgroundPolygonPoints()
        {
            fixtureNamePolygon.ShapeData.Points.Clear();

            // Mixed type: the two bottom corners are pushed outward by the displacement, giving a
            // flat, wider base with pointed sides only above it.
            if (this.SwitchLegDrawingDataStrategy.SwitchlegDrawingType == SwitchlegDrawingType.Mixed)
            {
                fixtureNamePolygon.AddPoint(new Point(this.fixtureNameText.Left, this.fixtureNameText.Top));
                fixtureNamePolygon.AddPoint(new Point(this.fixtureNameText.Left - FloorPlanShapeConfigurationManager.Instance.FixtureHexagonDisplacement, (this.fixtureNameText.Top + this.fixtureNameText.Bottom) / 2));
                fixtureNamePolygon.AddPoint(new Point(this.fixtureNameText.Left - FloorPlanShapeConfigurationManager.Instance.FixtureHexagonDisplacement, this.fixtureNameText.Bottom));
                fixtureNamePolygon.AddPoint(new Point(this.fixtureNameText.Right + FloorPlanShapeConfigurationManager.Instance.FixtureHexagonDisplacement, this.fixtureNameText.Bottom));
                fixtureNamePolygon.AddPoint(new Point(this.fixtureNameText.Right + FloorPlanShapeConfigurationManager.Instance.FixtureHexagonDisplacement, (this.fixtureNameText.Top + this.fixtureNameText.Bottom) / 2));
                fixtureNamePolygon.AddPoint(new Point(this.fixtureNameText.Right, this.fixtureNameText.Top));
            }
            else
            {
                // Other types: a symmetric hexagon whose side points stick out by the displacement
                // at mid-height.
                fixtureNamePolygon.AddPoint(new Point(this.fixtureNameText.Left, this.fixtureNameText.Top));
                fixtureNamePolygon.AddPoint(new Point(this.fixtureNameText.Left - FloorPlanShapeConfigurationManager.Instance.FixtureHexagonDisplacement, (this.fixtureNameText.Top + this.fixtureNameText.Bottom) / 2));
                fixtureNamePolygon.AddPoint(new Point(this.fixtureNameText.Left, this.fixtureNameText.Bottom));
                fixtureNamePolygon.AddPoint(new Point(this.fixtureNameText.Right, this.fixtureNameText.Bottom));
                fixtureNamePolygon.AddPoint(new Point(this.fixtureNameText.Right + FloorPlanShapeConfigurationManager.Instance.FixtureHexagonDisplacement, (this.fixtureNameText.Top + this.fixtureNameText.Bottom) / 2));
                fixtureNamePolygon.AddPoint(new Point(this.fixtureNameText.Right, this.fixtureNameText.Top));
            }
        }

        /// <summary>
        /// Updates fixtureQuantity text position with reference to fixture qty circle position
        /// Assuming circle center is already correctly setup.
        /// </summary>
        void UpdateFixtureQtyTextPosition()
        {
            // Centering uses the text's drawing size. Example: a text 6 wide and 8 high on a
            // circle centered at (20, 30) gets left 17 and top 26.
            fixtureQuantityText.Left = this.fixtureQuantityCircle.Center.X - fixtureQuantityText.DrawingRectangle.Width / 2;
            fixtureQuantityText.Top = this.fixtureQuantityCircle.Center.Y - fixtureQuantityText.DrawingRectangle.Height / 2;
            fixtureQuantityText.RefreshDrawing();
        }

        void UpdateDaylightRowTextPosition()
        {
            // Same centering as the quantity text, applied to the daylight ellipse.
            daylightRowText.Left = daylightRowEllipse.Center.X - daylightRowText.DrawingRectangle.Width / 2;
            daylightRowText.Top = daylightRowEllipse.Center.Y - daylightRowText.DrawingRectangle.Height / 2;
            daylightRowText.RefreshDrawing();
        }

        /// <summary>
        /// Update position of fixture quantity Circle and position text vertically with reference to chosen alignment.
        /// We are assuming that Fixture name text width and position is already correct.
        /// </summary>
        void SetFixtureQtyCirclePosition()
        {
            FixtureShapeConfiguration circleConfig = switchLegStyleProvider.FixtureQuantityConfig;
            // The alignment comes from the provider chosen in this refresh, so the badge can move
            // when the layer controller or drawing type changes.
            ContentAlignment quantityAlignment = circleConfig.Alignment.ParentAlignmentPoint;

            // Only the four corner alignments are handled. Any other value leaves the circle's
            // center where it was, though the radius is still recomputed afterwards.
            switch (quantityAlignment)
            {
                case ContentAlignment.TopRight:
                    fixtureQuantityCircle.Center = new Point(fixtureNameText.Right + circleConfig.Alignment.OffsetX,
                        fixtureNameText.Top + circleConfig.Alignment.OffsetY);
                    break;
                case ContentAlignment.TopLeft:
                    fixtureQuantityCircle.Center = new Point(fixtureNameText.Left + circleConfig.Alignment.OffsetX,
                      fixtureNameText.Top + circleConfig.Alignment.OffsetY);
                    break;
                case ContentAlignment.BottomRight:
                    // We are assuming merge zone shape is already right aligned to fixture name, because that will be a mix of both fixture qty circle and merge zone shape
                    // this result in smaller merge shape overlapping larger one thus giving flatter look to overall change.
                    IShapeComponent fixtureNamePlate = GetShapeAllComponents().FirstOrDefault(shapeComponent => shapeComponent.GetContentAlignment() == ContentAlignment.BottomRight);
                    if (fixtureNamePlate != null)
                    {
                        // The circle sits 2 units to the right of the matching component's right
                        // edge and 6 units above its top edge.
                        double circleX = fixtureNamePlate.GetShapes().Max(shape => shape.GetBounds().Right) + 2;
                        double circleY = fixtureNamePlate.GetShapes().Max(shape => shape.GetBounds().Top) - 6;

                        fixtureQuantityCircle.Center = new Point(circleX, circleY);
                    }
                    else
                        fixtureQuantityCircle.Center = new Point(fixtureNameText.Right + circleConfig.Alignment.OffsetX,
                                fixtureNameText.Bottom + circleConfig.Alignment.OffsetY);
                    break;
                case ContentAlignment.BottomLeft:
                    fixtureQuantityCircle.Center = new Point(fixtureNameText.Left + circleConfig.Alignment.OffsetX,
                      fixtureNameText.Bottom + circleConfig.Alignment.OffsetY);
                    break;
               
            }

            // Just ensure radius is proper.
            fixtureQuantityCircle.Radius = CalcualteRadiusOfFixtureQuantityCircle();
        }

        /// <summary>
        /// The circle circumscribes the text box, so its radius is half the box diagonal. Example:
        /// a text 6 wide and 8 high gives sqrt(36 + 64) / 2 = 5.
        /// </summary>
        double CalcualteRadiusOfFixtureQuantityCircle()
        {
            double circumCircleHeight = fixtureQuantityText.DrawingRectangle.Height;
            double circumCircleWidth = fixtureQuantityText.DrawingRectangle.Width;
            return Math.Sqrt(circumCircleHeight * circumCircleHeight + circumCircleWidth * circumCircleWidth) / 2;
        }

        /// <summary>
        /// Default anchor: to the right of the name text by OffsetX, and above its top by OffsetY.
        /// </summary>
        void SetDaylightRowEllipsePosition()
        {
            FixtureShapeConfiguration circleConfig = switchLegStyleProvider.DaylightRowConfig;
            double left = fixtureNameText.Right + circleConfig.Alignment.OffsetX;
            double top = fixtureNameText.Top - circleConfig.Alignment.OffsetY;

            // && binds tighter than ||, so the anchor moves when there is more than one ballast
            // text and either the channel load value layer is on or some ballast text is on the
            // channel number layer.
            if(layerControllerType.HasValue && 
               LayerInfoManager.Instance.GetLayerInfo(layerControllerType.Value, LayerType.SwitchLegChannelLoadValue).LayerState == LayerState.On && shapeLoadDecorator.BallastNumberTextList.Count > 1 ||
               shapeLoadDecorator.BallastNumberTextList.Count > 1 && shapeLoadDecorator.BallastNumberTextList.Any(ballast => ballast.Value.LayerType == LayerType.SwitchLegChannelNumber))
            {
                // Anchors to the last ballast text in the list's enumeration order.
                var channelNumberOfFixture = shapeLoadDecorator.BallastNumberTextList.ElementAt(shapeLoadDecorator.BallastNumberTextList.Count - 1).Value;
                left = channelNumberOfFixture.Right + circleConfig.Alignment.OffsetX;
                top = channelNumberOfFixture.Top - circleConfig.Alignment.OffsetY;
            }

            daylightRowEllipse.Center = new Point(left, top);
        }

        /// <summary>
        /// Shared by every instance. It is used to look up alternate interface and ELCD images by
        /// brush key.
        /// </summary>
        private static XAMLIconProvider xamlIconProvider = new XAMLIconProvider();

        /// <summary>
        /// Paints the plate polygon into a DrawingBrush. When a system type icon exists, its
        /// rectangle is cut out of the fill, and emergency fixtures get a second color over part of
        /// the plate.
        /// </summary>
        private Brush GetNonSmartFixtureIconBrush(Color background, Color emergencyBackground)
        {
            DrawingGroup drawingGroup = new DrawingGroup();
            using (DrawingContext drawingContext = drawingGroup.Open())
            {
                // Reads points 0 to 5, so UpdateBackgroundPolygonPoints must have run first; an
                // empty point list would throw here.
                Point start = fixtureNamePolygon.ShapeData.Points[0];
                System.Windows.Media.LineSegment[] lineSegments = new System.Windows.Media.LineSegment[]
                {
                    new System.Windows.Media.LineSegment(fixtureNamePolygon.ShapeData.Points[1], isStroked: true),
                    new System.Windows.Media.LineSegment(fixtureNamePolygon.ShapeData.Points[2], isStroked: true),
                    new System.Windows.Media.LineSegment(fixtureNamePolygon.ShapeData.Points[3], isStroked: true),
                    new System.Windows.Media.LineSegment(fixtureNamePolygon.ShapeData.Points[4], isStroked: true),
                    new System.Windows.Media.LineSegment(fixtureNamePolygon.ShapeData.Points[5], isStroked: true)
                };
                PathFigure figures = new PathFigure(start, lineSegments, closed: true);
                var geometry = new PathGeometry(new PathFigure[] { figures });
                // Leaves a notch where the system type icon sits, so the icon is not drawn over
                // the background color.
                RectangleGeometry geometryToExcludeForSystemTypeIcon = GetGeometryToExcludeForSystemIcon();
                if(geometryToExcludeForSystemTypeIcon != null)
                {
                    geometry = Geometry.Combine(geometry, geometryToExcludeForSystemTypeIcon, GeometryCombineMode.Exclude, Transform.Identity);
                }
                drawingContext.DrawGeometry(new SolidColorBrush(background), null, geometry);
                //Draw emergency if emergency
                if (this.SwitchLegDrawingDataStrategy.IsEmergencyFixture || (this.drawingType == DrawingType.DrawingForGhostImage && this.SwitchLegDrawingDataStrategy.IsAppendFixtureOfNewStyle && this.SwitchLegDrawingDataStrategy.IsAppendFixtureEmergencyType))
                {
                    // The emergency region runs from point 2 through points 3, 4 and 5 and closes
                    // back to 2, which covers the part of the plate below the line from the
                    // bottom-left point to the top-right point. Ghost images of new-style
                    // emergency append fixtures get it as well.
                    start = fixtureNamePolygon.ShapeData.Points[2];
                    System.Windows.Media.LineSegment[] emergencyLineSegments = new System.Windows.Media.LineSegment[]
                    {
                        new System.Windows.Media.LineSegment(fixtureNamePolygon.ShapeData.Points[3], isStroked: true),
                        new System.Windows.Media.LineSegment(fixtureNamePolygon.ShapeData.Points[4], isStroked: true),
                        new System.Windows.Media.LineSegment(fixtureNamePolygon.ShapeData.Points[5], isStroked: true)
                    };
                    PathFigure emergencyFigures = new PathFigure(start, emergencyLineSegments, closed: true);
                    drawingContext.DrawGeometry(new SolidColorBrush(emergencyBackground), null, new PathGeometry(new PathFigure[] { emergencyFigures }));
                }

            }
            DrawingBrush drawingbrush_10 = new DrawingBrush(drawingGroup);

            return drawingbrush_10;
        }

        /// <summary>
        /// Same as the plate brush, but built on the text's drawing rectangle. The emergency region
        /// is the triangle top-right, bottom-right, bottom-left, the lower-right half of the box.
        /// </summary>
        private Brush GetSmartFixtureIconBrush(Color background, Color emergencyBackground)
        {
            DrawingGroup drawingGroup = new DrawingGroup();

            using (DrawingContext drawingContext = drawingGroup.Open())
            {
                Point start = fixtureNameText.DrawingRectangle.TopLeft;
                System.Windows.Media.LineSegment[] lineSegments = new System.Windows.Media.LineSegment[]
                {
                    new System.Windows.Media.LineSegment(fixtureNameText.DrawingRectangle.TopRight,isStroked:true),
                    new System.Windows.Media.LineSegment(fixtureNameText.DrawingRectangle.BottomRight,isStroked:true),
                    new System.Windows.Media.LineSegment(fixtureNameText.DrawingRectangle.BottomLeft,isStroked:true)
                };

                PathFigure figures = new PathFigure(start, lineSegments, true);

                var geometry = new PathGeometry(new PathFigure[] { figures });

                RectangleGeometry geometryToExcludeForSystemTypeIcon = GetGeometryToExcludeForSystemIcon();

                if (geometryToExcludeForSystemTypeIcon != null)
                {
                    geometry = Geometry.Combine(geometry, geometryToExcludeForSystemTypeIcon, GeometryCombineMode.Exclude, Transform.Identity);
                }

                drawingContext.DrawGeometry(new SolidColorBrush(background), null, geometry);
                if (this.SwitchLegDrawingDataStrategy.IsEmergencyFixture)
                {
                    start = fixtureNameText.DrawingRectangle.TopRight;
                    System.Windows.Media.LineSegment[] emergencyLineSegments = new System.Windows.Media.LineSegment[]
                    {
                        new System.Windows.Media.LineSegment(fixtureNameText.DrawingRectangle.BottomRight,isStroked:true),
                        new System.Windows.Media.LineSegment(fixtureNameText.DrawingRectangle.BottomLeft,isStroked:true)
                    };
                    PathFigure emergencyFigures = new PathFigure(start, emergencyLineSegments, true);
                    drawingContext.DrawGeometry(new SolidColorBrush(emergencyBackground), null, new PathGeometry(new PathFigure[] { emergencyFigures }));
                }
            }

            DrawingBrush drawingbrush_10 = new DrawingBrush(drawingGroup);

            return drawingbrush_10;
        }

        /// <summary>
        /// Gives null when no row has an icon. Otherwise it gives a rectangle 2 units wider and
        /// taller than the last icon, centered on the plate's horizontal center and on its bottom
        /// edge, which matches where RefreshDrawing puts the icon.
        /// </summary>
        private RectangleGeometry GetGeometryToExcludeForSystemIcon()
        {
            if(this.childShapeInfos.Any(info => info.SystemTypeIconShape != null))
            {
                var bounds = GetFixtureNameShapeBounds();
                Rectangle systemTypeIconShape = this.childShapeInfos.Last(info => info.SystemTypeIconShape != null).SystemTypeIconShape;

                double width = systemTypeIconShape.Right - systemTypeIconShape.Left+ 2;
                double height = systemTypeIconShape.Bottom - systemTypeIconShape.Top + 2;

                // Example: plate center x 50, bottom 20 and an icon 10 by 6 give a 12 by 8 cut
                // from (44, 16) to (56, 24).
                return new RectangleGeometry(new Rect(bounds.CenterPoint.X - width / 2, bounds.Bottom - height / 2, width, height));
            }
            return null;
        }

        /// <summary>
        /// Drops every reference to the children of the last build so a rebuild starts clean. The
        /// line and child lists are cleared in place, not replaced.
        /// </summary>
        private void ResetLocalShapes()
        {
            this.shapeLoadDecorator.Reset();
            this.fixtureNamePolygon = null;
            this.fixtureNameText = null;
            this.fixtureQuantityCircle = null;
            this.fixtureQuantityText = null;
            this.borderPolygon = null;
            this.fixtureInterfaceAndELCDLines.Clear();
            this.childShapeInfos.Clear();
            this.eLCDInterfaceLines.Clear();
            // Reading the property creates the generator if it was not built yet, so this clears
            // even a fresh one.
            this.LoopNameShapeGenerator.Clear();
            this.SwitchLegToLoopNameShapeMap.Clear();
            this.parentShape = null;
        }

        private void RecreateChildShapesIfRequired()
        {
            // Rebuilds only when the shape is flagged, then clears the flag, so later refreshes
            // only restyle and reposition.
            if (this.Shape.IsChildShapeRecreationRequired)
            {
                ResetLocalShapes();
                RecreateChildShapes();
                this.Shape.IsChildShapeRecreationRequired = false;
            }
        }

        /// <summary>
        /// True whenever the application clipboard holds any data, whatever kind it is.
        /// </summary>
        public bool IsCopyInProgress
        {
            get
            {
                if (Belridor.Gulliver.UIFramework.WpfCore.Clipboard.Instance.ClipboardData.Count > 0)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Builds the children from scratch in a fixed order: plate and name, zone texts, quantity
        /// badge, border, image rows, components, then loop names, numbers, daylight and coverage.
        /// Later steps depend on fixtureNameText and parentShape being set by the earlier ones.
        /// </summary>
        private void RecreateChildShapes()
        {
            this.Shape.ClearAllChildShapes();

            // Undefined type: no plate and no quantity badge, and zone names are added whenever
            // they may be shown, even if no zone exists.
            if (this.SwitchLegDrawingDataStrategy.SwitchlegDrawingType == SwitchlegDrawingType.Undefined)
            {
                this.fixtureNameText = AddFixtureTextShape();
                if (SwitchLegDrawingDataStrategy.CanShowZoneName())
                {
                    shapeLoadDecorator.AddZoneTextShapes();
                }
            }
            else
            {
                // The plate is added before the text so that it sits beneath it in the child
                // order.
                this.fixtureNamePolygon = AddFixturePolygon();
                this.fixtureNameText = AddFixtureTextShape();
                if (SwitchLegDrawingDataStrategy.IsZoneExists && this.SwitchLegDrawingDataStrategy.CanShowZoneName())
                {
                    shapeLoadDecorator.AddZoneTextShapes();
                }

                // The badge is created only when the drawing type shows quantities and the data
                // strategy asks for it; otherwise both quantity fields stay null and
                // RefreshDrawing skips them.
                if (this.drawingType.ShowFixtureQuantity() && this.SwitchLegDrawingDataStrategy.IsFixtureQuantityShapeRequired)
                {
                    this.fixtureQuantityCircle = AddFixtureQuantityCircle();
                    this.fixtureQuantityText = AddFixtureQuantityTextShape(SwitchLegDrawingDataStrategy.FixtureQuantity);
                }
            }

            // The default anchor, kept unless the image rows replace it below.
            this.parentShape = this.fixtureNameText;

            // The border is only built here. RefreshDrawing sets its points and decides whether it
            // is attached.
            if (CanAddBorderPolygon())
            {
                this.borderPolygon = new Polygon()
                {
                    LineWidth = FloorPlanShapeConfigurationManager.Instance.BackgroundColorInZoneModeConfiguration.Border.BorderWidth,
                    BorderColor = FloorPlanShapeConfigurationManager.Instance.BackgroundColorInZoneModeConfiguration.Border.BorderColor,
                    LayerType = this.Shape.LayerType,
                };
                this.borderPolygon.SupportedFeatureType = SupportedFeatureTypeExtensions.GetAllShapeTransfroms();
            }

            if (this.SwitchLegDrawingDataStrategy.CanShowChildImages())
            {
                // Connector lines are created only when child images can be shown. Otherwise the
                // list keeps its cleared, empty state.
                this.fixtureInterfaceAndELCDLines = AddLineForInterfaceAndELCDS();
            }
            this.childShapeInfos = AddChildShapesImageShape();

            // White tuning objects keep the name text as anchor. Otherwise the last row's
            // interface image is used, or its ELCD image if it has no interface.
            if (!this.SwitchLegDrawingDataStrategy.IsWhiteTuningGraphicalObject)
            {
                SwitchLegChildShapesInfo switchLegChildShapesInfo = this.childShapeInfos.LastOrDefault();
                if (switchLegChildShapesInfo != null)
                {
                    Rectangle newParentShape = switchLegChildShapesInfo.InterfaceShape != null ? switchLegChildShapesInfo.InterfaceShape : switchLegChildShapesInfo.ELCDShape;
                    if (newParentShape != null)
                    {
                        this.parentShape = newParentShape;
                    }
                }
            }

            // fixture length
            CreateFixtureLengthComponent();

            //Add warning shape when there is no containing controller
            this.AddWarningShapeIfNeeded(this.Shape.ParentGraphicalItem as GraphicalDomainObjectBase);

            // Ghost images of fixtures in a circuit get ballast numbers only. Loop names and
            // daylight icons are added only for valid parents in drawing types that keep
            // connections.
            if (drawingType == DrawingType.DrawingForGhostImage && this.SwitchLegDrawingDataStrategy.SupportFixtureInCircuit)
            {
                this.shapeLoadDecorator.AddBallastNumberShapeForGhostImage(parentShape.DrawingRectangle);
            }
            // Show loop name, merge zone name, interface, loop numbers if parent graphical object not null and displaying is on fixture drawing and if it is the interface fixture
            else if (this.SwitchLegDrawingDataStrategy.IsParentGraphicalObjectValid && drawingType.PreserveConnections())
            {
                // Loop names and numbers are built when child images are shown, or for the first
                // fixture assignment when no interface is assigned.
                if (this.SwitchLegDrawingDataStrategy.CanShowChildImages() ||
                    (this.SwitchLegDrawingDataStrategy.IsFirstFixtureAssignment && !this.SwitchLegDrawingDataStrategy.IsInterfaceAssigned()))
                {
                    var userControllers = this.SwitchLegDrawingDataStrategy.ParentGraphicalItem.GetZonables();
                    var linkColorAssociations = new List<IZonable>();
                    // A smart lamp gets its own load number and takes the emitters among the
                    // zonables for its loop names.
                    var smartLamp = ((IGraphicalDomainObject)this.SwitchLegDrawingDataStrategy.ParentGraphicalItem).GetAssociatedDomainObject() as SmartLamp;
                    if (smartLamp != null)
                    {
                        this.shapeLoadDecorator.AddLoadNumberShape(new List<SmartLamp>() {smartLamp});
                        linkColorAssociations.AddRange(userControllers.OfType<Emitter>());
                    }
                    else if (this.SwitchLegDrawingDataStrategy.ParentGraphicalItem.IsHerculesFixtureAssignment())
                    {
                        // This branch numbers every zonable that is a project domain object and
                        // passes all zonables on for loop names.
                        this.shapeLoadDecorator.AddLoadNumberShape(userControllers.OfType<ProjectDomainObjectBase>());
                        linkColorAssociations.AddRange(userControllers);
                    }
                    else
                    {
                        // Default path: ballast numbers for all zonables, then loop names for only
                        // one zonable per distinct link color association.
                        this.shapeLoadDecorator.AddBallastNumberShape(userControllers);

                        var graphicalColorAssocs = new List<GraphicalLinkColorAssociation>();
                        foreach (var uc in userControllers)
                        {
                            // Uses each zonable's first fixture assignment. Example: if zonables A
                            // and B share one color association, only A is kept, so the loop name
                            // appears once.
                            var graphicalColorAssoc = uc.GetFixtureAssignments().FirstOrDefault()?.AssociatedGraphicalLinkColorAssociation;
                            if (graphicalColorAssoc != null && !linkColorAssociations.Contains(uc) && !graphicalColorAssocs.Contains(graphicalColorAssoc))
                            {
                                linkColorAssociations.Add(uc);
                                graphicalColorAssocs.Add(graphicalColorAssoc);
                            }
                        }
                    }


                    // Replaces the lazily created map, so anything in it before is dropped; each
                    // loop name's container is added before its text so the text draws on top.
                    this.switchLegToLoopNameShapeMap = this.LoopNameShapeGenerator.GetLoopNameShapes(linkColorAssociations);

                    foreach (var loopNameShape in this.SwitchLegToLoopNameShapeMap.Values)
                    {
                        this.Shape.AddShape(loopNameShape.ContainerShape, ChildRelationType.DirectChild);
                        this.Shape.AddShape(loopNameShape.TextShape, ChildRelationType.DirectChild);
                    }
                }

                // Only the last fixture assignment carries the daylight icon.
                if (this.SwitchLegDrawingDataStrategy.IsLastFixtureAssignment)//Handling of ballast numbering are automatically being done for devices also.
                {
                    IDaylightable daylightable = this.SwitchLegDrawingDataStrategy.GetDaylightable();
                    if (daylightable != null)
                    {
                        switch (daylightable.DaylightingDesignType)
                        {
                            // NoDaylighting shows an icon only when the in-fixture daylighting preference
                            // is on and the object supports it. InternalSensor always shows one, and
                            // other design types show nothing.
                            case DaylightingDesignType.NoDaylighting:
                                if (DaylightPreferences.Instance.IsInFixtureDaylightingFeatureEnabled && daylightable.SupportsInFixtureDaylighting())
                                {
                                    daylightRowEllipse = this.AddDaylightRowEllipse("InFixtureSensorDaylightGraySun");
                                }
                                break;
                            case DaylightingDesignType.InternalSensor:
                                daylightRowEllipse = this.AddDaylightRowEllipse("InFixtureSensorDaylightYellowSun");
                                break;
                            case DaylightingDesignType.ExternalSensor:
                                // Per-row daylighting needs a positive row number. Zero or less
                                // adds neither the icon nor the number.
                                int rowNum = this.SwitchLegDrawingDataStrategy.GetDaylightRowNumer();
                                if (rowNum > 0)
                                {
                                    daylightRowEllipse = this.AddDaylightRowEllipse("DaylightSun");
                                    daylightRowText = this.AddDaylightRowTextShape((uint)rowNum);
                                }
                                break;
                        }
                    }
                }

                //Update the canvasBoundsShape
                ((RectangleBase)this.Shape.Shape).BoundingFrame = new Rect(this.fixtureNameText.DrawingRectangle.TopLeft, this.fixtureNameText.DrawingRectangle.BottomRight);
                // These assignment helpers run only in this branch, after the bounding frame has
                // been set to the name text's rectangle.
                CreateAssignmentOrPowerInformationForDevice(this.SwitchLegDrawingDataStrategy.IsUnassignedIconNeeded());
                CreateCrossSystemAssignmentForDevice();
            }
            // Runs for every drawing type and parent state, after all other children.
            AddCoveragePatterns();
        }

        /// <summary>
        /// Reuses an existing fixture length component: it is placed again if still valid, and
        /// removed otherwise.
        /// </summary>
        private void CreateFixtureLengthComponent()
        {
            var fixtureLengthShapeComponent = this.childShapeComponents.OfType<FixtureLengthShapeComponent>().FirstOrDefault();
            if (fixtureLengthShapeComponent != null)
            {
                if (fixtureLengthShapeComponent.IsValid())
                {
                    this.AddShapes(fixtureLengthShapeComponent);
                }
                else
                {
                    RemoveChildShapeComponents(new List<IShapeComponent>() { fixtureLengthShapeComponent });
                }
            }
        }

        /// <summary>
        /// To show merge shape to mark zone of other fixture
        /// </summary>
        /// <param name="args"></param>
        public override void OnMouseOver(params object[] args)
        {
            // Passes the first argument when it is a drawable shape and null otherwise; a null
            // args array also gives null.
            shapeLoadDecorator.UpdateShapeForMerge(args?[0] as IDrawableShape);
        }

        /// <summary>
        /// called when fixture assignment data re-created(due to paste or undo delete action) and update switch leg image
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void ParentGraphicalItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // For these two property names on an assignment that is not new-style, the owning
            // composite is recreated and the base handler is skipped. Every other case goes to the
            // base.
            GraphicalFixtureAssignment gfa = sender as GraphicalFixtureAssignment;
            if ((e.PropertyName == "DrawingDataReCreated" || e.PropertyName == "IsSetAsEmergency"))
            {
                if (gfa != null && !gfa.IsNewStyleAssignment && this.Shape.GetOwnerShape() != null)
                {
                    (this.Shape.GetOwnerShape() as CompositeShape).ReCreateShape();
                    return;
                }
            }
            base.ParentGraphicalItem_PropertyChanged(sender, e);
        }
        /// <summary>
        /// The plate polygon's bounds when present, else the name text's bounds.
        /// </summary>
        private RectangleData GetFixtureNameShapeBounds()
        {
            var bounds = fixtureNameText.GetBounds();
            if (this.fixtureNamePolygon != null)
                bounds = this.fixtureNamePolygon.GetBounds();
            return bounds;
        }

        /// <summary>
        /// A borderless polygon whose points are set on refresh. It gets a layer and transforms
        /// only for drawing types that add shapes to layers.
        /// </summary>
        private Polygon AddFixturePolygon()
        {
            Polygon fixtureHexagonshape = new Polygon()
            {
                LineWidth = 0
            };

            if (this.drawingType.ShouldAddToLayer())
            {
                fixtureHexagonshape.SupportedFeatureType = SupportedFeatureTypeExtensions.GetAllShapeTransfroms();
                fixtureHexagonshape.LayerType = this.Shape.LayerType;
            }

            Shape.AddShape(fixtureHexagonshape, ChildRelationType.DirectChild);
            return fixtureHexagonshape;
        }

        /// <summary>
        /// Add shape which displays fixture name text
        /// </summary>
        /// <returns></returns>
        private TextShape AddFixtureTextShape()
        {
            TextShape fixtureTextShape = null;
            var fixtureName = this.SwitchLegDrawingDataStrategy.FixtureName;
            // An empty or null name switches to the undefined-name configuration.
            var fixtureNameShapeConfig = string.IsNullOrEmpty(fixtureName) ? this.switchLegStyleProvider.UndefinedFixtureNameConfig : this.switchLegStyleProvider.FixtureNameConfig;

            // Layer drawings build the text on an empty rectangle data and take the shape's layer.
            // Other drawing types use the constructor without one, at 0, 0, and take no layer.
            if (this.drawingType.ShouldAddToLayer())
            {
                fixtureTextShape = new TextShape(new RectangleData(), fixtureName, fixtureNameShapeConfig.ColorName.ForegroundColor, fixtureNameShapeConfig.Padding, fixtureNameShapeConfig.Font.FontSize, fixtureNameShapeConfig.Font.Typeface)
                {
                    LineWidth = 0,
                };
                fixtureTextShape.SupportedFeatureType = SupportedFeatureTypeExtensions.GetAllShapeTransfroms();
                fixtureTextShape.LayerType = this.Shape.LayerType;
            }
            else
            {
                fixtureTextShape = new TextShape(fixtureName, 0, 0, fixtureNameShapeConfig.ColorName.ForegroundColor, fixtureNameShapeConfig.Padding, fixtureNameShapeConfig.Font.FontSize, fixtureNameShapeConfig.Font.Typeface);
            }

            // Both conditions are needed; with an empty name the minimum width is not applied.
            if (this.SwitchLegDrawingDataStrategy.IsDrawingSystemTypeIcon() && !string.IsNullOrEmpty(fixtureName))
            {
                fixtureTextShape.MinWidth = minimumWidthWithSystemTypeIcon;
            }

            Shape.AddShape(fixtureTextShape, ChildRelationType.DirectChild);
            return fixtureTextShape;
        }

        /// <summary>
        /// Add circle shape for fixture qty when it is set
        /// </summary>
        /// <returns></returns>
        private Circle AddFixtureQuantityCircle()
        {
            // Borderless, with a fixed fill that RefreshDrawing replaces with the style color.
            // Outside ghost images it goes on the channel number layer instead of the shape's
            // layer.
            Circle newCircle = new Circle()
            {
                LineWidth = 0,
                FillColor = Color.FromRgb(237, 125, 15),
                LayerType = this.drawingType == DrawingType.DrawingForGhostImage ? this.Shape.LayerType : LayerType.SwitchLegChannelNumber,
            };
            newCircle.SupportedFeatureType = SupportedFeatureTypeExtensions.GetAllShapeTransfroms();

            Shape.AddShape(newCircle, ChildRelationType.DirectChild);
            return newCircle;
        }

        /// <summary>
        /// Builds an ellipse filled with a clone of the named icon's brush. Its radii equal the
        /// image's width and height, and it starts at the shape's top-right corner until
        /// RefreshDrawing repositions it.
        /// </summary>
        private Ellipse AddDaylightRowEllipse(string resourceName)
        {
            XAMLIconProvider xamlIconProvider = new XAMLIconProvider();
            CanvasImage image = xamlIconProvider.GetCanvasImage(new ControlStaticImageParam(resourceName));
            Brush imageClone = image.Image.Clone();
            Ellipse newEllipse = new Ellipse(new EllipseData())
            {
                FillBrush = imageClone,
                LineWidth = 0,
                BorderColor = Colors.Transparent,
            };
            newEllipse.SupportedFeatureType = SupportedFeatureTypeExtensions.GetAllShapeTransfroms();
            newEllipse.LayerType = LayerType.SwitchLegDaylight;
            RectangleData bounds = this.Shape.GetBounds();
            newEllipse.XRadius = image.Width; 
            newEllipse.YRadius = image.Height;
            newEllipse.Move(bounds.Right, bounds.Top);
            Shape.AddShape(newEllipse, ChildRelationType.DirectChild);
            return newEllipse;
        }

        /// <summary>
        /// The row number text lives on the daylight layer, like its ellipse.
        /// </summary>
        private TextShape AddDaylightRowTextShape(uint rowNumber)
        {
            FixtureShapeConfiguration daylightRowConfig = this.switchLegStyleProvider.DaylightRowConfig;
            TextShape fixtureQuantityShape = new TextShape(new RectangleData(),rowNumber.ToString(), daylightRowConfig.ColorName.ForegroundColor, daylightRowConfig.Padding,daylightRowConfig.Font.FontSize,daylightRowConfig.Font.Typeface);
            fixtureQuantityShape.SupportedFeatureType = SupportedFeatureTypeExtensions.GetAllShapeTransfroms();
            fixtureQuantityShape.LayerType = LayerType.SwitchLegDaylight;
            Shape.AddShape(fixtureQuantityShape, ChildRelationType.DirectChild);
            return fixtureQuantityShape;
        }
        /// <summary>
        /// Add shape which displays fixtureQty text
        /// </summary>
        /// <returns></returns>
        private TextShape AddFixtureQuantityTextShape(uint fixtureQty)
        {
            // The text is built from the configured color, padding and font. Its layer follows the
            // same rule as the circle, so the badge's two parts stay on one layer.
            FixtureShapeConfiguration fixtureQuantityConfig = this.switchLegStyleProvider.FixtureQuantityConfig;
            TextShape fixtureQuantityShape = new TextShape(new RectangleData(), fixtureQty.ToString(), fixtureQuantityConfig.ColorName.ForegroundColor, fixtureQuantityConfig.Padding, fixtureQuantityConfig.Font.FontSize, fixtureQuantityConfig.Font.Typeface);
            fixtureQuantityShape.SupportedFeatureType = SupportedFeatureTypeExtensions.GetAllShapeTransfroms();
            fixtureQuantityShape.LayerType = this.drawingType == DrawingType.DrawingForGhostImage ? this.Shape.LayerType : LayerType.SwitchLegChannelNumber;
            Shape.AddShape(fixtureQuantityShape, ChildRelationType.DirectChild);
            return fixtureQuantityShape;
        }

        /// <summary>
        /// One line per image entry that has an interface or ELCD image. Example: three such
        /// entries give five lines, with the stub at index 3 and the bar at index 4.
        /// </summary>
        private List<Line> AddLineForInterfaceAndELCDS()
        {
            List<Line> lines = new List<Line>();

            for (int i = 0; i < this.SwitchLegDrawingDataStrategy.CanvasChildImages.Count(info => info.InterfaceImage != null || info.ELCDImage != null); i++)
            {
                Line newLine = new Line();
                if (this.drawingType.ShouldAddToLayer())
                {
                    newLine.LayerType = this.Shape.LayerType;
                    newLine.SupportedFeatureType = SupportedFeatureTypeExtensions.GetAllShapeTransfroms();
                }
                lines.Add(newLine);
                Shape.AddShape(newLine,ChildRelationType.DirectChild);
            }

            // The stub and bar are added only when there are two or more rows; a single row has no
            // lines joining rows.
            if (lines.Count > 1)
            {
                //Last 2 Lines are for create plus minus symbol
                Line plusMinusLine = new Line() { FillColor = System.Windows.Media.Colors.Red };
                Line plusMinusLine2 = new Line() { FillColor = System.Windows.Media.Colors.Yellow };
                if (this.drawingType.ShouldAddToLayer())
                {
                    plusMinusLine.LayerType = this.Shape.LayerType;
                    plusMinusLine.SupportedFeatureType = SupportedFeatureTypeExtensions.GetAllShapeTransfroms();
                    plusMinusLine2.LayerType = this.Shape.LayerType;
                    plusMinusLine2.SupportedFeatureType = SupportedFeatureTypeExtensions.GetAllShapeTransfroms();
                }
                lines.Add(plusMinusLine);
                Shape.AddShape(plusMinusLine,ChildRelationType.DirectChild);
                lines.Add(plusMinusLine2);
                Shape.AddShape(plusMinusLine2,ChildRelationType.DirectChild);
            }
            return lines;
        }

        /// <summary>
        /// Creates one info per image entry, including entries with no images, so indexes match
        /// CanvasChildImages. Interface and ELCD shapes start empty and are sized by
        /// UpdateInterfaceImageShapeStyle.
        /// </summary>
        private List<SwitchLegChildShapesInfo> AddChildShapesImageShape()
        {
            List<SwitchLegChildShapesInfo> switchLegChildShapesInfos = new List<SwitchLegChildShapesInfo>();
            foreach (var info in this.SwitchLegDrawingDataStrategy.CanvasChildImages)
            {
                SwitchLegChildShapesInfo switchLegChildShapeInfo = new SwitchLegChildShapesInfo(info.DomainObject);
                switchLegChildShapesInfos.Add(switchLegChildShapeInfo);

                if(info.InterfaceImage != null)
                {
                    switchLegChildShapeInfo.InterfaceShape = GetEmptyImageShape();
                    Shape.AddShape(switchLegChildShapeInfo.InterfaceShape,ChildRelationType.DirectChild);
                }

                if (info.ELCDImage != null)
                {
                    switchLegChildShapeInfo.ELCDShape = GetEmptyImageShape();
                    Shape.AddShape(switchLegChildShapeInfo.ELCDShape, ChildRelationType.DirectChild);
                }

                // The icon shape starts at the origin with the image's size, so RefreshDrawing can
                // read its width and height before placing it.
                if(info.SystemTypeIconImage != null)
                {
                    double height = info.SystemTypeIconImage.Height;
                    double width = info.SystemTypeIconImage.Width;
                    switchLegChildShapeInfo.SystemTypeIconShape = GetEmptyImageShape();
                    switchLegChildShapeInfo.SystemTypeIconShape.Right = width;
                    switchLegChildShapeInfo.SystemTypeIconShape.Bottom = height;
                    Shape.AddShape(switchLegChildShapeInfo.SystemTypeIconShape, ChildRelationType.DirectChild);
                }
            }
            return switchLegChildShapesInfos;
        }

        /// <summary>
        /// Coverage shapes go on the parent canvas when the parent is valid and stay direct
        /// children otherwise. In ghost images, the first case allows only rotation and the second
        /// no transforms.
        /// </summary>
        private void AddCoveragePatterns()
        {
            var coveragePatterns= this.SwitchLegDrawingDataStrategy.GetCoverageDrawings(this.Shape, DrawingCommonData.Instance.SelectedFloor).ToList();

            if (this.SwitchLegDrawingDataStrategy.IsParentGraphicalObjectValid)
            {
                coveragePatterns.ForEach(childShape =>
                {
                    childShape.SupportedFeatureType = (drawingType == DrawingType.DrawingForGhostImage)? SupportedFeatureType.RotateTransform : childShape.SupportedFeatureType;
                    this.Shape.AddShape(childShape, ChildRelationType.ParentCanvasChild);
                });
            }
            else
            {
                coveragePatterns.ForEach(childShape =>
                {
                    childShape.SupportedFeatureType = (drawingType == DrawingType.DrawingForGhostImage) ? SupportedFeatureType.None : childShape.SupportedFeatureType;
                    this.Shape.AddShape(childShape, ChildRelationType.DirectChild);
                });
            }
        }

        #endregion

        #region Update Shape Style
        /// <summary>
        /// Colors the row number with the style for the daylightable treated as a zonable.
        /// </summary>
        private void UpdateDaylightRowShapeStyle(IDaylightable daylightable)
        {
            SwitchLegStyleVO daylightRowStyle = this.switchLegStyleProvider.GetDaylightRowStyle(daylightable as IZonable);
            this.daylightRowText.TextForegroundColor = daylightRowStyle.Foreground;
        }

        /// <summary>
        /// Colors are applied only when the cached generator is the fallback type chosen last in
        /// LoopNameShapeGenerator. That field is set by the time RefreshDrawing calls this, because
        /// the property is read earlier in the same refresh.
        /// </summary>
        private void UpdateLoopNameShapeStyle(IZonable zonable, TextShape textShape, IDrawableShape loopNameShape)
        {
            SwitchLegStyleVO fixtureBallastNumberStyle = this.switchLegStyleProvider.GetBallastNumberAndLoopNameStyle(zonable);
            if(this.loopNameShapeGenerator is EcoDaliLoopNameShapeGenerator)
            {
                textShape.TextForegroundColor = fixtureBallastNumberStyle.Foreground;
                (loopNameShape as Polygon).FillBrush = new SolidColorBrush(fixtureBallastNumberStyle.Background);
            }
           
         }

        /// <summary>
        /// called in refresh method to update the fixture Quantity shape style
        /// </summary>
        private void UpdateFixtureQuantityShapeStyle()
        {
            // Requires a non-empty ZoneDescription, as the name style does.
            SwitchLegStyleVO style = this.switchLegStyleProvider.GetFixtureQuantityStyle(this.SwitchLegDrawingDataStrategy.ZoneDescription.First().Value);
            if(fixtureQuantityCircle != null && fixtureQuantityText != null)
            {
                this.fixtureQuantityCircle.FillBrush = new SolidColorBrush(style.Background);
                this.fixtureQuantityText.TextForegroundColor = style.Foreground;
            }
        }

        /// <summary>
        /// called in refresh method to update the fixture interface image shape style
        /// </summary>
        private void UpdateInterfaceImageShapeStyle()
        {
            // Runs only when the image entries and the built infos still line up one to one; after
            // any change in count nothing is restyled until a rebuild.
            if (this.SwitchLegDrawingDataStrategy.CanvasChildImages.Count == this.childShapeInfos.Count)
            {
                SwitchLegChildShapesInfo switchLegChildShapesInfo = null;
                CanvasImage canvasImage = null, elcdCanvasImage = null, tuningCommentIconImage = null;
                for (int i = 0; i < this.childShapeInfos.Count; i++)
                {
                    SwitchLegChildShapeImageInfo info = this.SwitchLegDrawingDataStrategy.CanvasChildImages[i];
                    switchLegChildShapesInfo = this.childShapeInfos[i];
                    canvasImage = info.InterfaceImage;
                    elcdCanvasImage = info.ELCDImage;
                    tuningCommentIconImage = info.SystemTypeIconImage;

                    // Alternate images are used only for zoned objects in drawings that keep
                    // connections, and only while the zone background layer is on.
                    if (this.SwitchLegDrawingDataStrategy.IsZoneExists && this.drawingType.PreserveConnections())
                    {
                        if (this.layerControllerType.HasValue && LayerInfoManager.Instance.GetLayerInfo(this.layerControllerType.Value, LayerType.SwitchLegZoneBackground).LayerState == LayerState.On)
                        {
                            if (canvasImage != null)
                            {
                                canvasImage = xamlIconProvider.GetCanvasImage(new ControlStaticImageParam(canvasImage.BrushKey + InterfaceGrayPostBrushKey)) ?? canvasImage;
                            }
                            if (elcdCanvasImage != null)
                            {
                                elcdCanvasImage = xamlIconProvider.GetCanvasImage(new ControlStaticImageParam(elcdCanvasImage.BrushKey + InterfaceGrayPostBrushKey)) ?? elcdCanvasImage;
                            }
                        }
                    }
                    if (canvasImage != null && switchLegChildShapesInfo.InterfaceShape != null)
                    {
                        // Each shape gets its own brush clone. The size is reset from the image
                        // while the left and top edges are kept, so RefreshDrawing reads the real
                        // image sizes.
                        switchLegChildShapesInfo.InterfaceShape.FillBrush = CloneDrawingBrush(canvasImage.Image);
                        switchLegChildShapesInfo.InterfaceShape.Right = switchLegChildShapesInfo.InterfaceShape.Left + canvasImage.Width;
                        switchLegChildShapesInfo.InterfaceShape.Bottom = switchLegChildShapesInfo.InterfaceShape.Top + canvasImage.Height;
                    }

                    if (elcdCanvasImage != null && switchLegChildShapesInfo.ELCDShape != null)
                    {
                        switchLegChildShapesInfo.ELCDShape.FillBrush = CloneDrawingBrush(elcdCanvasImage.Image);
                        switchLegChildShapesInfo.ELCDShape.Right = switchLegChildShapesInfo.ELCDShape.Left + elcdCanvasImage.Width;
                        switchLegChildShapesInfo.ELCDShape.Bottom = switchLegChildShapesInfo.ELCDShape.Top + elcdCanvasImage.Height;
                    }

                    if(tuningCommentIconImage != null && switchLegChildShapesInfo.SystemTypeIconShape != null)
                    {
                        switchLegChildShapesInfo.SystemTypeIconShape.FillBrush = CloneDrawingBrush(tuningCommentIconImage.Image);
                        switchLegChildShapesInfo.SystemTypeIconShape.Right = switchLegChildShapesInfo.SystemTypeIconShape.Left + tuningCommentIconImage.Width;
                        switchLegChildShapesInfo.SystemTypeIconShape.Bottom = switchLegChildShapesInfo.SystemTypeIconShape.Top + tuningCommentIconImage.Height;
                    }
                }
            }
        }
        #endregion
        
        /// <summary>
        /// Gives the ballast or load number text for the domain object, or null when it has none.
        /// </summary>
        internal IDrawableShape GetShapeByDomainObject(ProjectDomainObjectBase projectDomainObject)
        {
            IDrawableShape shape = null;
            if (shapeLoadDecorator.BallastNumberTextList.ContainsKey(projectDomainObject))
            {
               shape = shapeLoadDecorator.BallastNumberTextList[projectDomainObject];
            }
            return shape;
        }

        /// <summary>
        /// Gives every ballast text when loads can be interacted with one by one, and an empty
        /// sequence otherwise.
        /// </summary>
        public IEnumerable<IDrawableShape> GetIndividualInteractingShape() 
        {
            if (this.SwitchLegDrawingDataStrategy.CanInteractWithIndividualLoads)
                return shapeLoadDecorator.BallastNumberTextList.Select(ballast => ballast.Value);
            return Enumerable.Empty<IDrawableShape>();
        }

        /// <summary>
        /// Border points are offset by half the border width, so the stroke lies just outside the
        /// text box.
        /// </summary>
        private void UpdateBackgroundPointsForBorderPolygon()
        {
            this.borderPolygon.ShapeData.Points.Clear();
            double offset = borderPolygon.LineWidth / 2;

            //Custom shape is created with respect to the merge shape and fixtureName position.
            if(this.SwitchLegDrawingDataStrategy.SwitchlegDrawingType == SwitchlegDrawingType.Undefined)
            {
                // Undefined type: a rectangle from the zone names' left edge to the name's right
                // edge, or around the name alone when there are no zone names.
                this.borderPolygon.AddPoint(new Point(this.fixtureNameText.ShapeData.Right + offset, this.fixtureNameText.ShapeData.Top - offset));
                if (this.shapeLoadDecorator.ZoneNameTexts.Any())
                {
                    this.borderPolygon.AddPoint(new Point(this.shapeLoadDecorator.GetZoneShapeLeftPoint() - offset, this.fixtureNameText.ShapeData.Top - offset));
                    this.borderPolygon.AddPoint(new Point(this.shapeLoadDecorator.GetZoneShapeLeftPoint() - offset, this.fixtureNameText.ShapeData.Bottom + offset));
                }
                else
                {
                    this.borderPolygon.AddPoint(new Point(this.fixtureNameText.Left - offset, this.fixtureNameText.ShapeData.Top - offset));
                    this.borderPolygon.AddPoint(new Point(this.fixtureNameText.Left - offset, this.fixtureNameText.ShapeData.Bottom + offset));
                }
                
                this.borderPolygon.AddPoint(new Point(this.fixtureNameText.ShapeData.Right + offset, this.fixtureNameText.ShapeData.Bottom + offset));
            }
            else if(this.SwitchLegDrawingDataStrategy.SwitchlegDrawingType.IsNonSmartOrHVAC() && !this.shapeLoadDecorator.ZoneNameTexts.Any())
            {
                // Non-smart or HVAC type without zone names: a hexagon around the name that
                // follows the plate's side points.
                this.borderPolygon.AddPoint(new Point(this.fixtureNameText.ShapeData.Right + offset, this.fixtureNameText.ShapeData.Top - offset));
                this.borderPolygon.AddPoint(new Point(this.fixtureNameText.Right + offset + FloorPlanShapeConfigurationManager.Instance.FixtureHexagonDisplacement, (this.fixtureNameText.Top + this.fixtureNameText.Bottom) / 2));
                this.borderPolygon.AddPoint(new Point(this.fixtureNameText.ShapeData.Right + offset, this.fixtureNameText.ShapeData.Bottom + offset));
                this.borderPolygon.AddPoint(new Point(this.fixtureNameText.ShapeData.Left - offset, this.fixtureNameText.ShapeData.Bottom + offset));
                this.borderPolygon.AddPoint(new Point(this.fixtureNameText.Left - offset - FloorPlanShapeConfigurationManager.Instance.FixtureHexagonDisplacement, (this.fixtureNameText.Top + this.fixtureNameText.Bottom) / 2));
                this.borderPolygon.AddPoint(new Point(this.fixtureNameText.Left - offset, this.fixtureNameText.Top));
            }
            else if(this.SwitchLegDrawingDataStrategy.SwitchlegDrawingType.IsNonSmartOrHVAC())
            {
                // Non-smart or HVAC type with zone names: it spans from the zone names to a point
                // beside the plate's right tip.
                this.borderPolygon.AddPoint(new Point(this.fixtureNameText.ShapeData.Right + offset, this.fixtureNameText.ShapeData.Top - offset));
                this.borderPolygon.AddPoint(new Point(this.shapeLoadDecorator.GetZoneShapeLeftPoint() - offset, this.fixtureNameText.ShapeData.Top - offset));
                this.borderPolygon.AddPoint(new Point(this.shapeLoadDecorator.GetZoneShapeLeftPoint() - offset, this.fixtureNameText.ShapeData.Bottom + offset));
                this.borderPolygon.AddPoint(new Point(this.fixtureNameText.ShapeData.Right + offset, this.fixtureNameText.ShapeData.Bottom + offset));
                this.borderPolygon.AddPoint(new Point(this.fixtureNameText.Right + offset + FloorPlanShapeConfigurationManager.Instance.FixtureHexagonDisplacement, (this.fixtureNameText.Top + this.fixtureNameText.Bottom) / 2));
            }
            else if(this.SwitchLegDrawingDataStrategy.SwitchlegDrawingType == SwitchlegDrawingType.Mixed)
            {
                // Mixed type: it spans from the zone names to the plate's widened right side. Any
                // other type leaves the polygon with no points.
                this.borderPolygon.AddPoint(new Point(this.fixtureNameText.Right + offset, this.fixtureNameText.Top - offset));
                this.borderPolygon.AddPoint(new Point(this.shapeLoadDecorator.GetZoneShapeLeftPoint() - offset, this.fixtureNameText.ShapeData.Top - offset));
                this.borderPolygon.AddPoint(new Point(this.shapeLoadDecorator.GetZoneShapeLeftPoint() - offset, this.fixtureNameText.ShapeData.Bottom + offset));
                this.borderPolygon.AddPoint(new Point(this.fixtureNameText.Right + FloorPlanShapeConfigurationManager.Instance.FixtureHexagonDisplacement + offset, this.fixtureNameText.Bottom + offset));
                this.borderPolygon.AddPoint(new Point(this.fixtureNameText.Right + FloorPlanShapeConfigurationManager.Instance.FixtureHexagonDisplacement + offset, (this.fixtureNameText.Top + this.fixtureNameText.Bottom) / 2));
            }
        }

        private bool CanAddBorderPolygon()
        {
            // Needs an existing zone and a drawing type that draws on the canvas or for a report.
            return this.SwitchLegDrawingDataStrategy.IsZoneExists && drawingType.DrawingOnCanvasOrForReport();
        }

        public override void AddChildShapeComponent(IShapeComponent shapeComponent)
        {
            // Auto-created components are registered once and their shapes are added as they are,
            // with no placement.
            if (shapeComponent.IsAutoCreated)
            {
                if (!this.childShapeComponents.Contains(shapeComponent))
                {
                    this.childShapeComponents.Add(shapeComponent);
                }
                base.AddShapes(shapeComponent.GetShapes());
            }
            else
            {
                // Other components are merged by type: an existing one of the same type is reused,
                // and a new one is kept only if it is valid.
                var existingComponent = this.childShapeComponents.FirstOrDefault(component => component.GetType() == shapeComponent.GetType());
                shapeComponent = existingComponent ?? (shapeComponent.IsValid() ? shapeComponent : null);

                if (shapeComponent != null)
                {
                    if (!this.childShapeComponents.Contains(shapeComponent))
                    {
                        this.childShapeComponents.Add(shapeComponent);
                    }
                    // Placement needs the name text, so shapes are laid out only once a TextShape
                    // child exists.
                    if (this.Shape.ChildShapes.OfType<TextShape>().Any())
                    {
                        AddShapes(shapeComponent);
                    }
                }
            }
        }

        /// <summary>
        /// Points the components of both graphical types at the current shape, so components
        /// carried over from another shape draw into this one.
        /// </summary>
        protected override void OnShapeChange()
        {
            base.OnShapeChange();

            // Required for updating the refrence shape in case of paste operation(when new drawing strategy is created for copied fixture).
            this.childShapeComponents.OfType<ShapeComponentBase<Belridor.Gulliver.DomainObjects.GraphicalFixtureAssignment>>().ForEach(sc =>
            {
                sc.UpdateContainerShape(this.Shape);
            });

            this.childShapeComponents.OfType<ShapeComponentBase<GraphicalSmartLamp>>().ForEach(sc =>
            {
                sc.UpdateContainerShape(this.Shape);
            });
        }

        /// <summary>
        /// Moves the component's shapes as a group so that their joint top-left corner lands on the
        /// placement point.
        /// </summary>
        private void AddShapes(IShapeComponent shapeComponent)
        {
            List<IDrawableShape> drawableShapes = shapeComponent.GetShapes();

            if (drawableShapes.Any())
            {
                ContentAlignment contentAlignment = shapeComponent.GetContentAlignment();

                Vector vector = this.GetContentOffset(shapeComponent);

                Point placementPosition = new Point();
                placementPosition += vector;

                // BottomRight components are measured from parentShape's bottom-right corner.
                // Other alignments use the offset alone, measured from the origin.
                if (contentAlignment == ContentAlignment.BottomRight)
                {
                    placementPosition.X += parentShape.DrawingRectangle.Right;
                    placementPosition.Y += parentShape.DrawingRectangle.Bottom;
                }

                Point leftTop = new Point();
                // Example: parent right 100, bottom 40, offset (-4, -3.5) and group top-left (0,
                // 0) move every shape by (96, 36.5).
                leftTop.X = drawableShapes.Min(shape => shape.GetShapeData().GetLeftTopPoint().Value.X);
                leftTop.Y = drawableShapes.Min(shape => shape.GetShapeData().GetLeftTopPoint().Value.Y);

                drawableShapes.ForEach(shape => shape.Move(placementPosition.X - leftTop.X, placementPosition.Y - leftTop.Y,true));
                
                base.AddShapes(drawableShapes);

            }
        }

        /// <summary>
        /// Fixed placement offsets per component type; any other type gets no offset.
        /// </summary>
        private Vector GetContentOffset(IShapeComponent shapeComponent)
        {
            Vector vector = new Vector(0, 0);

            if (shapeComponent is FixtureOrderNumberShapeComponent)
            {
                vector = new Vector(11, 5);
            }
            else if (shapeComponent is FixtureLengthShapeComponent)
            {
                vector = new Vector(-4, -3.5);
            }
            return vector;
        }
    }
}
