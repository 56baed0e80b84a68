/*
 * Creates rounded, coloured name labels for Limelight links, taken from the link nodes of devices
 * or from the controllers of switch legs, and places them beside a parent shape. Each label pairs
 * a text shape with a Rectangle slightly larger than the text, both on the LIMELIGHTLINKNAME
 * layer. Labels accumulate in loopShapes until Clear. The device overload places them immediately,
 * while switch-leg labels wait for UpdatePointDataForFixtureLoopNameContainerShape. Every label
 * gets the same anchor: its left edge 5 units inside the parent's right edge and its centre a
 * margin above the parent's bottom edge.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.FloorPlan.Drawing.Strategies;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    /// This generates LimelightNet Name Shape for each linknode
    internal class LimelightNetNameShapeGenerator : ILoopNameShapeGenerator
    {
        /// <summary>
        /// Used only in a null check before a fill colour is chosen.
        /// </summary>
        private GraphicalObjectBase parentGraphicalItem;
        /// <summary>
        /// Holds every label made since the last Clear; the device overload hands this same list to
        /// its caller.
        /// </summary>
        private List<LoopNameShape> loopShapes;

        /// <summary>
        /// Distance of the label centre above the parent's bottom edge: 4 beside devices and 1
        /// beside fixtures.
        /// </summary>
        private const double TopMarginForDevice = 4d;
        private const double TopMarginForFixture = 1d;

        internal DrawingStrategyType DrawingStrategyType { get; private set; }

        internal LimelightNetNameShapeGenerator(GraphicalObjectBase graphicalObject, DrawingStrategyType strategyType)
        {
            parentGraphicalItem = graphicalObject;
            DrawingStrategyType = strategyType;
            loopShapes = new List<LoopNameShape>();
        }
        public IEnumerable<LoopNameShape> GetLoopNameShapes(IDrawableShape parentShape, IEnumerable<DomainDeviceBase> devices, FixtureShapeConfiguration loopNameConfiguration)
        {
            // A label is made for each Limelight link node, so one link on two nodes yields two
            // labels.
            devices.SelectMany(device => GetLimelightLinks(device))
                       .ForEach(link => AddChildShapesForLoopName(link));
            // Every label in the list, including any from earlier calls, is moved to the same
            // anchor.
            loopShapes.ForEach(shape =>
                               {
                                   UpdatePointDataForContainerShape(parentShape, loopNameConfiguration, shape,
                                                                    LimelightNetNameShapeGenerator.TopMarginForDevice);
                               });

            return loopShapes;
        }

        private IEnumerable<Link> GetLimelightLinks(DomainDeviceBase device)
        {
            // Keeps nodes with an assigned link whose node type is LimelightLink, and yields those
            // links.
            return device.GetLinkNodes()
               .Where(linkNode => linkNode.LinkAssignedTo != null && linkNode.LinkType == LinkType.LimelightLink)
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
            // Labels from GetLoopNameShape are always Rectangles.
            Rectangle containerShape = loopShape.ContainerShape as Rectangle;
            // The move values are offsets from the box's current position to its target, with the
            // target left edge at parentShapeRight - 5. For example, a right edge of 200 with the
            // box at x 0 gives 195.
            double left = parentShapeRight - containerShape.Left - 5d;

            // The target top leaves half the box height plus topMargin above parentShapeBottom, so
            // the box centre sits topMargin above that edge.
            double top = parentShapeBottom - containerShape.Top - (containerShape.Bottom - containerShape.Top) / 2 - topMargin;

            loopShape.ContainerShape.Move(left, top, true);

            // Read after the box has moved, so the text is centred in the box at its new place.
            Point containerShapeCentroid = containerShape.GetCentroid();
            Point textShapeCentroid = loopShape.TextShape.GetCentroid();

            left = containerShapeCentroid.X - textShapeCentroid.X;
            top = containerShapeCentroid.Y - textShapeCentroid.Y;
            loopShape.TextShape.Move(left, top, true);
        }


        public Dictionary<IZonable, LoopNameShape> GetLoopNameShapes(IEnumerable<IZonable> zonables)
        {
            // Labels made here are added to loopShapes as well, but are positioned later.
            Dictionary<IZonable, LoopNameShape> switchLegLoopMap = new Dictionary<IZonable, LoopNameShape>();

            foreach (IZonable zonable in zonables)
            {

                // Each zonable is used as a SwitchLeg. Legs without an assigned controller or a
                // Limelight link are skipped.
                SwitchLeg switchLeg = zonable as SwitchLeg;
                Link limelightLink = switchLeg.ZonableControllerAssignedTo?.GetLinksAssignedTo().FirstOrDefault(l => l.LinkInfo.LinkType == LinkType.LimelightLink);
                if (limelightLink != null)
                {
                    LoopNameShape loopShape = AddChildShapesForLoopName(limelightLink);
                    // Throws if a switch leg appears twice in zonables.
                    switchLegLoopMap.Add(switchLeg, loopShape);
                }
            }
            return switchLegLoopMap;
        }

        public void Clear()
        {
            // Without this, the next generation returns and repositions the old labels too.
            loopShapes.Clear();
        }

        /// <summary>
        /// No shape is changed by this generator.
        /// </summary>
        public void ApplyTransformOnNewLoopShapes(IDrawableShape parentShape, IEnumerable<IDrawableShape> oldLoopNameShapes)
        {
        }

        private LoopNameShape AddChildShapesForLoopName(Link limelightLink)
        {
            LoopNameShape loopShape = GetLoopNameShape(limelightLink);
            loopShapes.Add(loopShape);
            return loopShape;
        }

        private Brush GetFillBrushForLimelightLink(Link limelightLink)
        {
            // Null means an unfilled box; this is the result when the parent item, link or colour
            // information is missing.
            Brush fillBrush = null;

            if (parentGraphicalItem != null && limelightLink != null && limelightLink.LinkColorInfo != null)
            {
                fillBrush = GetColorBrushFromString(limelightLink.LinkColorInfo.BackgroundColor);
            }

            return fillBrush;
        }

        private SolidColorBrush GetColorBrushFromString(string colorHexValue)
        {
            // The string must be one the WPF ColorConverter can parse, such as a "#RRGGBB" value
            // or a named colour; otherwise this throws.
            return new SolidColorBrush((Color)ColorConverter.ConvertFromString(colorHexValue));
        }

        private LoopNameShape GetLoopNameShape(Link limelightLink)
        {
            RectangleData bounds = new RectangleData();
            // The style is taken from the shared MeshLoopNameOnFixtureConfiguration, not from any
            // configuration passed to the public methods.
            FixtureShapeConfiguration fixtureShapeConfiguration = Singleton<FloorPlanShapeConfigurationManager>.Instance.MeshLoopNameOnFixtureConfiguration;
            TextShape textShape = new TextShape(bounds, limelightLink.Name,
                    fixtureShapeConfiguration.ColorName.ForegroundColor,
                    fixtureShapeConfiguration.Padding,
                    fixtureShapeConfiguration.Font.FontSize,
                    fixtureShapeConfiguration.Font.Typeface);
            textShape.SupportedFeatureType = SupportedFeatureTypeExtensions.GetAllShapeTransfroms();
            textShape.LayerType = LayerType.LIMELIGHTLINKNAME;

            // Adds 6 to the text width and 2 to its height; for example, text of 50 by 10 gives a
            // 56 by 12 box.
            double rectWidth = textShape.Right - textShape.Left + 6d;
            double rectHeight = (textShape.Bottom - textShape.Top) + 2d;

            // Created at the origin and moved into place later.
            Rectangle containerShape = new Rectangle(0.0, 0.0, rectWidth, rectHeight);
            containerShape.SupportedFeatureType = SupportedFeatureTypeExtensions.GetAllShapeTransfroms();
            containerShape.LayerType = LayerType.LIMELIGHTLINKNAME;
            containerShape.CornerRadius = new CornerRadius(5.0);
            containerShape.FillBrush = GetFillBrushForLimelightLink(limelightLink);
            containerShape.LineWidth = 0.0;

            return new LoopNameShape(textShape, containerShape, limelightLink);
        }
        
        public void UpdatePointDataForFixtureLoopNameContainerShape(IDrawableShape parentShape, List<SwitchLegChildShapesInfo> childShapes, FixtureShapeConfiguration loopNameOnFixtureConfig)
        {
            // Ignores childShapes and forwards to the two-argument overload.
            UpdatePointDataForFixtureLoopNameContainerShape(parentShape, loopNameOnFixtureConfig);
        }

        public void UpdatePointDataForFixtureLoopNameContainerShape(IDrawableShape parentShape, FixtureShapeConfiguration loopNameOnFixtureConfig)
        {
            // Places every accumulated label with the 1-unit fixture margin.
            loopShapes.ForEach(loopShape =>
            {
                UpdatePointDataForContainerShape(parentShape, loopNameOnFixtureConfig, loopShape,
                              LimelightNetNameShapeGenerator.TopMarginForFixture);
            }); 
        }
    }
}
