/*
 * Builds rounded, colored name labels for the Pegasus links found on devices or zonables, and
 * places them at the lower right of a parent shape. Each label pairs a text shape with a container
 * rectangle that is filled with the link's background color. Both GetLoopNameShapes overloads add
 * every label they build to one shared list, and the positioning methods walk that same list.
 * Clear must therefore be called before reuse, or labels from earlier calls are moved and returned
 * again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.FloorPlan.Drawing.Strategies;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Rectangle = Belridor.Gulliver.FloorPlan.Drawing.Shapes.Rectangle;
using DomainRectangle = Belridor.Gulliver.DomainObjects.RectangleData;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    /// <summary>
    /// Responsible for a generating clear connect type X name shapes and placing in appropriate
    /// locations.
    /// </summary>
    class ClearConnectTypeXNameShapeGenerator : ILoopNameShapeGenerator
    {
        internal DrawingStrategyType DrawingStrategyType { get; private set; }
        /// <summary>
        /// Owning graphical item. The layout for several links casts it to GraphicalControlStation,
        /// and when it is null every label is left without a fill brush.
        /// </summary>
        private GraphicalObjectBase parentGraphicalItem;

        /// <summary>
        /// Labels built so far, in creation order. The layout for several devices pairs them with
        /// control station devices by this order.
        /// </summary>
        private List<LoopNameShape> loopShapes;

        /// <summary>
        /// How far a label's vertical center sits above the parent's bottom edge: 4 for devices and
        /// 1 for fixtures.
        /// </summary>
        const double TopMarginForDevice = 4.0;
        const double TopMarginForFixture = 1.0;

        internal ClearConnectTypeXNameShapeGenerator(GraphicalObjectBase graphicalObject, DrawingStrategyType strategyType)
        {
            parentGraphicalItem = graphicalObject;
            DrawingStrategyType = strategyType;
            loopShapes = new List<LoopNameShape>();
        }

        /// <summary>
        /// Gets the loop shapes.
        /// </summary>
        /// <param name="parentShape">The parent shape.</param>
        /// <param name="devices">The devices.</param>
        /// <param name="loopNameConfiguration">The loop name configuration.</param>
        /// <returns></returns>
        public IEnumerable<LoopNameShape> GetLoopNameShapes(IDrawableShape parentShape, IEnumerable<DomainDeviceBase> devices, 
            FixtureShapeConfiguration loopNameConfiguration)
        {
            // Every Pegasus link of every device gets its own label, so two devices that share one
            // link produce two labels for it.
            foreach (var link in devices.SelectMany(device => GetPegasusLinks(device)))
            {
                //Using pegasusLink's, we are adding the child shapes for each Loop Name
                AddChildShapesForLoopName(link);
            }

            // Positioning runs only after all labels exist, because the choice of layout depends
            // on how many distinct links they carry.
            UpdatePointDataForDeviceLinkContainerShape(parentShape, loopNameConfiguration);
            // Returns the shared list itself, not a copy, so a later Clear or later additions show
            // through to the caller.
            return loopShapes;
        }

        /// <summary>
        /// Updates the point data for device link container shape.
        /// </summary>
        /// <param name="parentShape">The parent shape.</param>
        /// <param name="loopNameConfiguration">The loop name configuration.</param>
        private void UpdatePointDataForDeviceLinkContainerShape(IDrawableShape parentShape, FixtureShapeConfiguration loopNameConfiguration)
        {
            //Just 1 device, has only 1 clear connect type X link, so just use the parent rectangle
            if (loopShapes.Select(shape=>shape.Link).Distinct().Count() > 1)
            {
                //multiple devices and accordingly loop name for each device
                DomainRectangle rectangle = parentShape.GetBounds();
                //start with the left extreme of the parent
                double parentShapeLeft = rectangle.Left;
                //if we have a gap between the loop names, we need to identify which loop name
                //corresponds to which parent. This list of labels not placed yet serves that purpose
                List<LoopNameShape> unplacedLoopShapes = loopShapes.ToList();
                ((GraphicalControlStation)parentGraphicalItem).AssociatedDomainObject.ObservableControlStationDevices.ForEach(device=>
                {
                    // parentShapeLeft adds up device image widths, so after each step it is the
                    // right edge of that device within the parent. For example, a parent left of
                    // 10 with widths 30 and 40 gives 40 and then 80.
                    parentShapeLeft += device.GetCanvasImage().Width;
                    // Only devices whose first assigned link has a label get one placed: the first
                    // label not placed yet whose link is that link.
                    LoopNameShape loopShape = unplacedLoopShapes.FirstOrDefault(shape => shape.Link == device.GetLinksAssignedTo().FirstOrDefault());
                    if (loopShape != null)
                    {
                        //update point data for this container shape
                        UpdatePointDataForContainerShape(parentShapeLeft, rectangle.Bottom,
                        loopNameConfiguration, loopShape, TopMarginForDevice);
                        unplacedLoopShapes.Remove(loopShape);
                    }
                });
            }
            else
            {
                // With one distinct link, or none, every label goes to the parent's lower right
                // corner.
                loopShapes.ForEach(shape =>
                {
                    UpdatePointDataForContainerShape(parentShape, loopNameConfiguration, shape, TopMarginForDevice);
                });
            }
        }

        /// <summary>
        /// Gets the pegasus links.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns></returns>
        private IEnumerable<Link> GetPegasusLinks(DomainDeviceBase device)
        {
            // Link nodes with no assigned link, or with another link type, are skipped. The query
            // is lazy and runs when the caller enumerates it.
            return device.GetLinkNodes().Where(linkNode => linkNode.LinkAssignedTo != null &&
                linkNode.LinkType == LinkType.Pegasus).Select(linkNode => linkNode.LinkAssignedTo);
        }


        /// <summary>
        /// Updates the loop container shape point data.
        /// </summary>
        /// <param name="parentShape">The parent shape.</param>
        /// <param name="loopNameConfiguration">The loop name configuration.</param>
        /// <param name="loopShape">The loop shape.</param>
        private void UpdatePointDataForContainerShape(IDrawableShape parentShape, FixtureShapeConfiguration loopNameConfiguration,
                     LoopNameShape loopShape, double topMargin)
        {
            DomainRectangle rectangle = parentShape.GetBounds();
            // Anchors on the parent's right edge, so all labels placed through this overload land
            // at the same spot.
            UpdatePointDataForContainerShape(rectangle.Right, rectangle.Bottom, loopNameConfiguration, loopShape, topMargin);
        }

        /// <summary>
        /// Updates the point data for container shape.
        /// </summary>
        /// <param name="parentShapeRight">The parent shape right.</param>
        /// <param name="parentShapeBottom">The parent shape bottom.</param>
        /// <param name="loopNameConfiguration">The loop name configuration.</param>
        /// <param name="loopShape">The loop shape.</param>
        private void UpdatePointDataForContainerShape(double parentShapeRight, double parentShapeBottom,
                       FixtureShapeConfiguration loopNameConfiguration, LoopNameShape loopShape, double topMargin)
        {
            Rectangle containerShape = (Rectangle)(loopShape.ContainerShape);
            // Both values are computed as differences from the container's current edges. With
            // parent right 100 and container left 20, left is 75, which brings the container's
            // left edge to 95, 5 units inside the parent's right edge.
            double left = parentShapeRight - containerShape.Left - 5.0;
            // With parent bottom 50 and a container from top 10 to bottom 30, a device gives top =
            // 50 - 10 - 10 - 4 = 26. The container's top then goes to 36 and its center to 46,
            // which is topMargin above the parent's bottom.
            double top = parentShapeBottom - containerShape.Top - (containerShape.Bottom -containerShape.Top) / 2 - topMargin;

            //position container shape on the right bottom of parent shape
            loopShape.ContainerShape.Move(left, top, true);

            // Centroids are read after the container has moved, so the text follows the
            // container's new position.
            Point pointCShape = containerShape.GetCentroid();
            Point pointNShape = loopShape.TextShape.GetCentroid();
            //Align text shape's centroid with that of container shape
            left = pointCShape.X - pointNShape.X;
            top = pointCShape.Y - pointNShape.Y;
            // Moving by the difference of the two centroids centers the text inside its box.
            loopShape.TextShape.Move(left, top, true);
        }

        public Dictionary<IZonable, LoopNameShape> GetLoopNameShapes(IEnumerable<IZonable> zonables)
        {
            var shapes = new Dictionary<IZonable, LoopNameShape>();
            // Only zonables that are ProjectDomainObjectBase instances and have at least one
            // fixture supporting a smart lamp or with an integrated controller get a label.
            foreach (var zonable in zonables.Where(z=>z.GetAssociatedFixtures().Any(fixture=> fixture.LoadType.SupportsSmartLamp() || fixture.HasIntegratedController)).OfType<ProjectDomainObjectBase>())
            {
                Link link = null;
                // Only the first Pegasus link counts, and zonables without one are left out of the
                // result.
                link = zonable.GetLinksAssignedTo().FirstOrDefault(l => l.LinkInfo.LinkType == LinkType.Pegasus);
                if (link != null)
                {
                    var loopShape = AddChildShapesForLoopName(link);
                    // Dictionary.Add throws on a repeated key, so each zonable must appear only
                    // once in the input.
                    shapes.Add((IZonable)zonable, loopShape);
                }
            }

            return shapes;
        }

        /// <summary>
        /// Clears this instance.
        /// </summary>
        public void Clear()
        {
            // Only forgets the labels; shapes already handed to callers are neither deleted nor
            // detached.
            loopShapes.Clear();
        }
        /// <summary>
        /// Applies the transform on new loop shapes.
        /// </summary>
        /// <param name="parentShape">The parent shape.</param>
        /// <param name="oldLoopNameShapes">The old loop name shapes.</param>
        public void ApplyTransformOnNewLoopShapes(IDrawableShape parentShape,
            IEnumerable<IDrawableShape> oldLoopNameShapes)
        {
        }

        /// <summary>
        /// Adds the child shapes.
        /// </summary>
        /// <param name="clearConnectTypeXLink">The clear connect type X link.</param>
        private LoopNameShape AddChildShapesForLoopName(Link clearConnectTypeXLink)
        {
            LoopNameShape nameShape = GetLoopNameShape(clearConnectTypeXLink);
            // Every label is recorded in the shared list that the positioning methods later walk.
            loopShapes.Add(nameShape);
            return nameShape;
        }

        private Brush GetFillBrushForClearConnectTypeXLinkLink(Link clearConnectTypeXLink)
        {
            Brush fillBrush = null;
            // Returns null, leaving the container unfilled, when the parent item, the link or its
            // color info is missing.
            if (parentGraphicalItem != null && clearConnectTypeXLink != null && clearConnectTypeXLink.LinkColorInfo != null)
            {
                fillBrush = GetColorBrushFromString(clearConnectTypeXLink.LinkColorInfo.BackgroundColor);
            }
            return fillBrush;
        }

        private SolidColorBrush GetColorBrushFromString(string colorHexValue)
        {
            // ColorConverter accepts WPF color strings such as #RRGGBB or color names, and throws
            // on a string it cannot recognize.
            return new SolidColorBrush((Color)ColorConverter.ConvertFromString(colorHexValue));
        }

        private LoopNameShape GetLoopNameShape(Link clearConnectTypeXLink)
        {
            DomainRectangle rectangle = new DomainRectangle();
            // Font, padding and text color come from the shared loop-name-on-fixture
            // configuration, and device labels use it too.
            FixtureShapeConfiguration meshLoopNameOnFixtureConfig = FloorPlanShapeConfigurationManager.Instance.MeshLoopNameOnFixtureConfiguration;
            // The text shape starts from an empty rectangle, and its resulting bounds are then
            // read to size the container.
            TextShape textShape = new TextShape(rectangle, clearConnectTypeXLink.Name,
                meshLoopNameOnFixtureConfig.ColorName.ForegroundColor, meshLoopNameOnFixtureConfig.Padding, meshLoopNameOnFixtureConfig.Font.FontSize, meshLoopNameOnFixtureConfig.Font.Typeface);
            textShape.SupportedFeatureType = SupportedFeatureTypeExtensions.GetAllShapeTransfroms();
            textShape.LayerType = LayerType.LoopName;
            const int shapePadding = 3;
            // The container is the text width plus 3 on each side and the text height plus 1 above
            // and below. For example, text 40 by 12 gives a box of 46 by 14.
            double shapeWidth = textShape.Right - textShape.Left + (2 * shapePadding);
            double shapeHeight = textShape.Bottom - textShape.Top + (2 * (shapePadding / 3.0));
            // Built at the origin; the positioning methods later move it beside the parent.
            Rectangle containerShape = new Rectangle(0, 0, shapeWidth, shapeHeight);
            containerShape.SupportedFeatureType = SupportedFeatureTypeExtensions.GetAllShapeTransfroms();
            containerShape.LayerType = LayerType.LoopName;
            containerShape.CornerRadius = new CornerRadius(5.0);
            containerShape.FillBrush = GetFillBrushForClearConnectTypeXLinkLink(clearConnectTypeXLink);
            // Zero line width leaves the rounded box with no outline, only the link-color fill.
            containerShape.LineWidth = 0;

            // Keeps the link so the layout can count distinct links and match labels to devices.
            return new LoopNameShape(textShape, containerShape, clearConnectTypeXLink);
        }

        public void UpdatePointDataForFixtureLoopNameContainerShape(IDrawableShape parentShape, List<SwitchLegChildShapesInfo> childShapes, FixtureShapeConfiguration loopNameOnFixtureConfig)
        {
            UpdatePointDataForFixtureLoopNameContainerShape(parentShape, loopNameOnFixtureConfig);
        }
        public void UpdatePointDataForFixtureLoopNameContainerShape(IDrawableShape parentShape, FixtureShapeConfiguration loopNameOnFixtureConfig)
        {
            loopShapes.ForEach(loopShape =>
            {
                // Same placement as for a single device but with the fixture margin, so each
                // label's center sits 1 unit above the parent's bottom.
                UpdatePointDataForContainerShape(parentShape, loopNameOnFixtureConfig, loopShape, TopMarginForFixture);
            });
        }
    }
}
