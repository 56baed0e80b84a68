/*
 * Builds a rounded, coloured name label for each Oblania link found on a set of devices or on the
 * controllers of switch legs, and moves the labels beside a parent shape. Each label is a
 * LoopNameShape pairing a text shape with a Rectangle sized around it. All labels pile up in
 * loopShapes until Clear is called, and the placement methods walk that whole list. The device
 * overload of GetLoopNameShapes places labels at once, while labels made from switch legs are
 * placed later through UpdatePointDataForFixtureLoopNameContainerShape.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.FloorPlan.Drawing.Strategies;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    /// <summary>
    /// This generates OblaniaNet Name Shape for each linknode
    /// </summary>
    internal class OblaniaNetNameShapeGenerator : ILoopNameShapeGenerator
    {
        /// <summary>
        /// Treated as a GraphicalControlStation when labels for several links are laid out, and
        /// checked for null before a fill colour is chosen.
        /// </summary>
        private GraphicalObjectBase parentGraphicalItem;
        /// <summary>
        /// Accumulates labels across calls. The device overload returns this list itself, so a
        /// later Clear or generation also changes what the caller holds.
        /// </summary>
        private List<LoopNameShape> loopShapes;

        /// <summary>
        /// The label's centre is placed this far above the parent's bottom edge: 4 beside devices
        /// and 1 beside fixtures.
        /// </summary>
        private const double TopMarginForDevice = 4d;
        private const double TopMarginForFixture = 1d;
        
        internal DrawingStrategyType DrawingStrategyType { get; private set; }

        internal OblaniaNetNameShapeGenerator(GraphicalObjectBase graphicalObject, DrawingStrategyType strategyType)
        {
            parentGraphicalItem = graphicalObject;
            DrawingStrategyType = strategyType;
            loopShapes = new List<LoopNameShape>();
        }

        public IEnumerable<LoopNameShape> GetLoopNameShapes(IDrawableShape parentShape,
                                    IEnumerable<DomainDeviceBase> devices, FixtureShapeConfiguration loopNameConfiguration)
        {
            // Makes one label per link node, so a link assigned to two nodes gets two labels;
            // labels left from earlier calls stay in the list and are placed again below.
            devices.SelectMany(device => GetOblaniaLinks(device))
                       .ForEach(link => AddChildShapesForLoopName(link));

            UpdatePointDataForDeviceLinkContainerShape(parentShape, loopNameConfiguration);
            
            return loopShapes;
        }

        private void UpdatePointDataForDeviceLinkContainerShape(IDrawableShape parentShape,
            FixtureShapeConfiguration loopNameConfiguration)
        {
            // With labels for two or more distinct links, each label goes beside a device of the
            // control station instead of all sharing one anchor at the parent's right edge.
            if (loopShapes.Select(shape => shape.Link).Distinct().Count() > 1)
            {
                var rectangle = parentShape.GetBounds();
                var parentShapeLeft = rectangle.Left;

                // The cast below throws unless the parent item is a GraphicalControlStation;
                // unplacedLoopShapes holds the labels not placed so far.
                List<LoopNameShape> unplacedLoopShapes = loopShapes.ToList();
                ((GraphicalControlStation) parentGraphicalItem).AssociatedDomainObject.ObservableControlStationDevices.ForEach(device =>
                {
                    // Each device's image width is added before it is tested, so the running x is
                    // that device's right edge; for example, a parent left of 100 and widths of 20
                    // and 30 give 120, then 150.
                    parentShapeLeft += device.GetCanvasImage().Width;
                    LoopNameShape loopShape = unplacedLoopShapes.FirstOrDefault(shape => shape.Link == device.GetLinksAssignedTo().FirstOrDefault());
                    if (loopShape != null)
                    {
                        UpdatePointDataForContainerShape(parentShapeLeft, rectangle.Bottom, loopNameConfiguration,
                                                         loopShape,
                                                         OblaniaNetNameShapeGenerator.TopMarginForDevice);
                        // Each device takes the first label not yet placed whose link is its first
                        // assigned link, so two devices on one link get one label each.
                        unplacedLoopShapes.Remove(loopShape);
                    }
                });
                // Returns so the single-anchor layout below is not applied on top.
                return;
            }
            // With zero or one distinct link, every label is moved to the same anchor at the
            // parent's right and bottom edges.
            loopShapes.ForEach(shape =>
            {
                UpdatePointDataForContainerShape(parentShape, loopNameConfiguration, shape,
                                                 OblaniaNetNameShapeGenerator.TopMarginForDevice);
            });
        }

        private IEnumerable<Link> GetOblaniaLinks(DomainDeviceBase device)
        {
            // Keeps only nodes that have a link assigned and whose node type is OblaniaLink, and
            // yields the assigned link of each.
            return device.GetLinkNodes()
               .Where(linkNode => linkNode.LinkAssignedTo != null && linkNode.LinkType == LinkType.OblaniaLink)
               .Select(linkNode => linkNode.LinkAssignedTo);
        }

        private void UpdatePointDataForContainerShape(IDrawableShape parentShape,
                                    FixtureShapeConfiguration loopNameConfiguration,
                                    LoopNameShape loopShape,
                                    double topMargin)
        {
            
            RectangleData parentBounds = parentShape.GetBounds();
            // The anchor is the parent's right and bottom edges.
            UpdatePointDataForContainerShape(parentBounds.Right, parentBounds.Bottom, loopNameConfiguration, loopShape, topMargin);
        }

        private void UpdatePointDataForContainerShape(double parentShapeRight, double parentShapeBottom, FixtureShapeConfiguration loopNameConfiguration,
            LoopNameShape loopShape, double topMargin)
        {
            // Labels built by GetLoopNameShape always hold a Rectangle here.
            Rectangle containerShape = loopShape.ContainerShape as Rectangle;
            // left and top are distances from the box's current corner to its target; the target
            // left edge is 5 units inside parentShapeRight.
            double left = parentShapeRight - containerShape.Left - 5d;
          
            // The target top is parentShapeBottom minus half the box height minus topMargin, which
            // puts the box centre topMargin above the bottom. For example, a box at (0,0) that is
            // 14 high, with a bottom of 100 and a margin of 4, gives top = 100 - 0 - 7 - 4 = 89,
            // with the centre at 96.
            double top = parentShapeBottom - containerShape.Top - (containerShape.Bottom - containerShape.Top)/2 - topMargin;

            loopShape.ContainerShape.Move(left, top, true);

            // Centroids are read after the box has moved, so the text is centred on the box's new
            // position; swapping the steps would centre it on the old one.
            Point containerShapeCentroid = containerShape.GetCentroid();
            Point textShapeCentroid = loopShape.TextShape.GetCentroid();

            left = containerShapeCentroid.X - textShapeCentroid.X;
            top = containerShapeCentroid.Y - textShapeCentroid.Y;
            loopShape.TextShape.Move(left, top, true);
        }

       
        public Dictionary<IZonable, LoopNameShape> GetLoopNameShapes(IEnumerable<IZonable> zonables)
        {
            // Maps each switch leg to its label. The labels are also added to loopShapes but are
            // not positioned here.
            Dictionary<IZonable, LoopNameShape> switchLegLoopMap = new Dictionary<IZonable, LoopNameShape>();

            foreach (IZonable zonable in zonables)
            {
              
                // Every zonable is used as a SwitchLeg. Legs with no assigned controller or no
                // Oblania link get no entry.
                SwitchLeg switchLeg = zonable as SwitchLeg;
                // Takes the first assigned link whose LinkInfo type is OblaniaLink.
                Link oblaniaLink = switchLeg.ZonableControllerAssignedTo?.GetLinksAssignedTo().FirstOrDefault(l => l.LinkInfo.LinkType == LinkType.OblaniaLink);
                if (oblaniaLink != null)
                {
                    LoopNameShape loopShape = AddChildShapesForLoopName(oblaniaLink);
                    // Dictionary.Add throws if the same switch leg appears twice in zonables.
                    switchLegLoopMap.Add(switchLeg, loopShape);
                }
            }
            return switchLegLoopMap;
        }

        public void Clear()
        {
            // Call this before generating again; otherwise old labels are returned and
            // repositioned together with the new ones.
            loopShapes.Clear();
        }

        /// <summary>
        /// Leaves every shape unchanged in this generator.
        /// </summary>
        public void ApplyTransformOnNewLoopShapes(IDrawableShape parentShape, IEnumerable<IDrawableShape> oldLoopNameShapes)
        {
        }
       
        private LoopNameShape AddChildShapesForLoopName(Link oblaniaLink)
        {
            LoopNameShape loopShape = GetLoopNameShape(oblaniaLink);
            loopShapes.Add(loopShape);
            return loopShape;
        }

        private Brush GetFillBrushForOblaniaLink(Link oblaniaLink)
        {
            // Stays null, leaving the box unfilled, when there is no parent item, no link or no
            // colour information.
            Brush fillBrush = null;

            if (parentGraphicalItem != null && oblaniaLink != null && oblaniaLink.LinkColorInfo != null)
            {
                fillBrush = GetColorBrushFromString(oblaniaLink.LinkColorInfo.BackgroundColor);
            }

            return fillBrush;
        }

        private SolidColorBrush GetColorBrushFromString(string colorHexValue)
        {
            // ColorConverter accepts WPF colour strings such as "#FF8000" or named colours, and
            // throws on text it cannot parse.
            return new SolidColorBrush((Color)ColorConverter.ConvertFromString(colorHexValue));
        }

        private LoopNameShape GetLoopNameShape(Link oblaniaLink)
        {
            RectangleData bounds = new RectangleData();
            // The text style always comes from the shared MeshLoopNameOnFixtureConfiguration,
            // whatever configuration the public methods receive.
            FixtureShapeConfiguration fixtureShapeConfiguration = Singleton<FloorPlanShapeConfigurationManager>.Instance.MeshLoopNameOnFixtureConfiguration;
            TextShape textShape = new TextShape(bounds, oblaniaLink.Name,
                    fixtureShapeConfiguration.ColorName.ForegroundColor,
                    fixtureShapeConfiguration.Padding,
                    fixtureShapeConfiguration.Font.FontSize,
                    fixtureShapeConfiguration.Font.Typeface);
            textShape.SupportedFeatureType = SupportedFeatureTypeExtensions.GetAllShapeTransfroms();
            textShape.LayerType = LayerType.LINKNAME;

            // The box is 6 wider and 2 taller than the text, so a 40 by 12 text gives a 46 by 14
            // box.
            double rectWidth = textShape.Right - textShape.Left + 6d;
            double rectHeight = (textShape.Bottom - textShape.Top) + 2d;

            // Built at the origin; UpdatePointDataForContainerShape later moves it beside the
            // parent.
            Rectangle containerShape = new Rectangle(0.0, 0.0, rectWidth, rectHeight);
            containerShape.SupportedFeatureType = SupportedFeatureTypeExtensions.GetAllShapeTransfroms();
            containerShape.LayerType = LayerType.LINKNAME;
            containerShape.CornerRadius = new CornerRadius(5.0);
            containerShape.FillBrush = GetFillBrushForOblaniaLink(oblaniaLink);
            containerShape.LineWidth = 0.0;

            return new LoopNameShape(textShape, containerShape, oblaniaLink);
        }

        public void UpdatePointDataForFixtureLoopNameContainerShape(IDrawableShape parentShape, List<SwitchLegChildShapesInfo> childShapes, FixtureShapeConfiguration loopNameOnFixtureConfig)
        {
            // childShapes plays no part; the call is forwarded to the two-argument overload.
            UpdatePointDataForFixtureLoopNameContainerShape(parentShape, loopNameOnFixtureConfig);
        }

        public void UpdatePointDataForFixtureLoopNameContainerShape(IDrawableShape parentShape, FixtureShapeConfiguration loopNameOnFixtureConfig)
        {
            // Places every accumulated label beside the parent using the 1-unit fixture margin.
            loopShapes.ForEach(loopShape =>
            {
                UpdatePointDataForContainerShape(parentShape, loopNameOnFixtureConfig, loopShape,
                              OblaniaNetNameShapeGenerator.TopMarginForFixture);
            }); 

        }
    }
}
