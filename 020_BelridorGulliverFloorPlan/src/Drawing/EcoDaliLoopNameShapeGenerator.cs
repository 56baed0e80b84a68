/*
 * Builds the octagon-framed loop name labels for EcoDali devices and fixtures, then sizes and
 * places them. Each label pairs a TextShape holding the link name with a Polygon container; both
 * are kept in one list whose order drives every layout step. The device path places labels in
 * pairs around the parent shape's edges. The fixture paths place the first label at a configured
 * corner and the rest in rows next to it. Each text shape must be positioned before its octagon
 * points are rebuilt, because the octagon is derived from the text bounds and later siblings are
 * measured from earlier octagons' points. ApplyTransformOnNewLoopShapes then moves only the labels
 * added since the previous set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using ContentAlignment = System.Drawing.ContentAlignment;
using Point = System.Windows.Point;
using Rectangle = Belridor.Gulliver.DomainObjects.RectangleData;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.FloorPlan.Drawing.Strategies;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    /// <summary>
    /// Loop name shapes generator for EcoDali device
    /// </summary>
    internal class EcoDaliLoopNameShapeGenerator : ILoopNameShapeGenerator
    {
        #region Private members

        /// <summary>
        /// Drawing owner of the labels; it is checked for null before fill colours are applied, and
        /// whether it is a lighting fixture with a ballast interface decides which side the moving
        /// transform targets.
        /// </summary>
        private GraphicalObjectBase parentGraphicalItem;
        /// <summary>
        /// Accumulates every label built by either GetLoopNameShapes overload in creation order;
        /// nothing removes entries except Clear, so repeated calls without Clear add duplicates.
        /// </summary>
        private List<LoopNameShape> textShapeToPolygonList;
        /// <summary>
        /// Distance, in drawing units, by which the transform target is pulled in from the parent's
        /// left or right edge in the switch-leg strategy.
        /// </summary>
        private const uint LoopNameAnimationOffset = 10;
        #endregion

        #region Propeties
        /// <summary>
        /// Chooses between the EcoDali device layout, done inside GetLoopNameShapes, and the
        /// switch-leg target rule in ApplyLoopNameTransform.
        /// </summary>
        internal DrawingStrategyType DrawingStrategyType { get; private set; }

        /// <summary>
        /// Exposes the live list rather than a snapshot, so callers enumerating it later see shapes
        /// added or cleared since.
        /// </summary>
        internal IEnumerable<LoopNameShape> TextShapeToPolygonList => textShapeToPolygonList.AsEnumerable();
        #endregion
        #region Constructors
        internal EcoDaliLoopNameShapeGenerator(GraphicalObjectBase graphicalObject, DrawingStrategyType strategyType)
        {
            parentGraphicalItem = graphicalObject;
            textShapeToPolygonList = new List<LoopNameShape>();
            this.DrawingStrategyType = strategyType;
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Gets the loop name shapes for EccoDali devices
        /// </summary>
        /// <param name="parentShape">Parent device shape</param>
        /// <param name="devices">List of associated devices</param>
        /// <param name="loopNameConfiguration">Target configuration</param>
        /// <returns>Loop name shapes</returns>
        public IEnumerable<LoopNameShape> GetLoopNameShapes(IDrawableShape parentShape, IEnumerable<DomainDeviceBase> devices, FixtureShapeConfiguration loopNameConfiguration)
        {
            //Get ballast to loop assignments
            foreach (var link in devices.SelectMany(device => device.GetDigitalLinks()).Where

            (link =>
            {
                // Keeps only links for which IsGraphicalLinkColorAssociationRequired(false) holds
                // and that reach at least one non-null graphical object through their assigned
                // switch legs or emitters; other links get no label.
                return link.IsGraphicalLinkColorAssociationRequired(false)
                && (link.GetAssignedSwitchLegsOnLink(true).SelectMany(swl => swl.GetAssignedGraphicalObjects()).Any(gdo => gdo != null)
                     || link.GetAssignedEmittersOnLink().SelectMany
                     (em => em.GetAssignedGraphicalObjects()).Any(gdo => gdo != null)
                    );
            }
            ))
            {
                // Each qualifying link gets its own text and octagon pair appended to the shared
                // list; a link reached through two devices is added twice.
                AddChildShapesForLoopName(link);
            }

            //Update the points based on parent polygon
            if (DrawingStrategyType == DrawingStrategyType.EccoDaliDrawingStrategy)
                UpdatePointDataForDeviceLoopNamePolygon(parentShape, loopNameConfiguration);

            // Returns every shape in the list, including those from earlier calls. Labels are
            // positioned only under EccoDaliDrawingStrategy; otherwise they keep empty text bounds
            // and no polygon points until a fixture layout method runs.
            return TextShapeToPolygonList;
        }
        /// <summary>
        /// Gets the loop name shape for EcoDali zonables.
        /// </summary>
        /// <param name="zonables">List of zonables</param>
        /// <returns>LoopNameShape</returns>
        public Dictionary<IZonable, LoopNameShape> GetLoopNameShapes(IEnumerable<IZonable> zonables)
        {
            // Maps each zonable to its label so the caller can attach it to that zonable's
            // drawing.
            var loopShapeDictionary = new Dictionary<IZonable, LoopNameShape>();

            foreach (var zonable in zonables)
            {
                // Only the first fixture assignment's ballast link is used; zonables without
                // assignments or without a ballast link are left out of the result.
                var ballastLink = zonable.GetFixtureAssignments().FirstOrDefault()?.AssociatedBallastLink;

                if (ballastLink != null)
                {
                    LoopNameShape loopNameShape = AddChildShapesForLoopName(ballastLink);
                    // Dictionary.Add throws if the same zonable appears twice in the input. The
                    // shape is also appended to the shared list, so the fixture layout methods
                    // will include it.
                    loopShapeDictionary.Add(zonable, loopNameShape);
                }
            }

            return loopShapeDictionary;
        }
        /// <summary>
        /// Cleans cached values
        /// </summary>
        public void Clear()
        {
            // Must run before building a fresh set of labels, since both GetLoopNameShapes
            // overloads append rather than replace.
            textShapeToPolygonList.Clear();
        }

        /// <summary>
        /// Applies transform on new shapes to match its relative position wrt previously created loop shapes
        /// </summary>
        /// <param name="parentShape">Parent shape to which new shapes are to be aligned</param>
        /// <param name="oldLoopNameShapes">List of shapes relative to which the matching is required</param>
        public void ApplyTransformOnNewLoopShapes(IDrawableShape parentShape, IEnumerable<IDrawableShape> oldLoopNameShapes)
        {
            // Only TextShape entries matter here; old labels are matched to new ones by their text
            // alone.
            var oldTextShapes = oldLoopNameShapes.OfType<TextShape>();

            // Update position of newly added shape only. Keep other shape's position intact.
            var flag = false;
            foreach (var loopNameShape in textShapeToPolygonList)
            {
                // Once one new label's text is missing from the old set, the flag stays on, so
                // that label and every later one in the list are moved. Example: old texts {14-1},
                // new {14-1, 14-2}: only 14-2 moves. With old {14-2} and new {14-1}, the first
                // entry already differs, so it moves.
                if (!flag && !oldTextShapes.Any(s => s.Text.Equals(loopNameShape.TextShape.Text)))
                    flag = true;

                // Labels before the first unmatched text keep their existing position and
                // transform.
                if (flag)
                    ApplyLoopNameTransform(parentShape, loopNameShape);

                //Above flag is used to handle cases like,
                //14-1 => 14-1, 14-2 and
                //14-2 => 14-1
                //In above cases, we need to update position of both textshape and its parent container
            }
        }

        #endregion

        #region Private methods

        private void ApplyLoopNameTransform(IDrawableShape parentShape, LoopNameShape loopNameShape)
        {
            // Resets both shapes' transforms; it is handed to DrawingStyleFactory together with
            // the moving transform built below.
            Action transformOperations = () =>
            {
                loopNameShape.TextShape.ApplyTransform(null);
                loopNameShape.ContainerShape.ApplyTransform(null);
            };

            // By default the labels move towards the parent's centroid.
            Point centroid = parentShape.GetCentroid();

            // In the switch-leg strategy, the target X moves to an inner edge of the parent.
            // Example: bounds Left 0, Right 100, centroid X 50. A lighting fixture with a ballast
            // interface targets X 90 (right edge minus 10); anything else targets X 10. The target
            // changes only when that edge point lies beyond the centroid in that direction.
            if (this.DrawingStrategyType == DrawingStrategyType.SwitchlegDrawingStrategy)
            {
                Rectangle parentBound = parentShape.GetBounds();

                if (parentGraphicalItem is GraphicalFixtureAssignment graphicalFixtureAssignment &&
                    graphicalFixtureAssignment.AssociatedFixture != null &&
                    graphicalFixtureAssignment.AssociatedFixture.IsLightingFixture && graphicalFixtureAssignment.AssociatedFixture.BallastInterface != null)
                {

                    // Skipped when the parent is narrower than the offset allows, i.e. Right - 10
                    // is not right of the centroid.
                    if (parentBound.Right - LoopNameAnimationOffset > centroid.X)
                        centroid = new Point(parentBound.Right - LoopNameAnimationOffset, centroid.Y);
                }
                else if (parentBound.Left + LoopNameAnimationOffset < centroid.X)
                {
                    // Mirrors the fixture case against the left edge.
                    centroid = new Point(parentBound.Left + LoopNameAnimationOffset, centroid.Y);
                }
            }

            // The movement runs from the text's centroid to the chosen target, so it assumes the
            // text has already been positioned.
            Transform transform = DrawingStyleFactory.GetMovingTransform(centroid, loopNameShape.TextShape.GetCentroid(), transformOperations);

            // The same transform instance goes to the text and its octagon so they move together.
            loopNameShape.TextShape.ApplyTransform(transform);
            loopNameShape.ContainerShape.ApplyTransform(transform);
        }

        private LoopNameShape AddChildShapesForLoopName(Link ballastLink)
        {
            LoopNameShape loopNameShape = GetLoopNameShape(ballastLink);
            // Appending keeps creation order, which later decides pairing around devices and row
            // order on fixtures.
            textShapeToPolygonList.Add(loopNameShape);

            return loopNameShape;
        }

        private LoopNameShape GetLoopNameShape(Link ballastLink)
        {
            TextShape loopNameText = GetLoopNameTextShape(ballastLink);
            Polygon loopNamePolygon = GetLoopNamePolygon(ballastLink);

            // The container is always the Polygon built here; later code relies on casting
            // ContainerShape back to Polygon.
            return new LoopNameShape(loopNameText, loopNamePolygon, ballastLink);
        }

        private Polygon GetLoopNamePolygon(Link ballastLink)
        {
            // Starts with no points; UpdateLoopNamePolygonPoints adds the eight octagon vertices
            // once the text is positioned. FillBrush is null when the link has no colour
            // association.
            return new Polygon()
            {
                LineWidth = 0.1,
                SelectedBorderColor = Colors.White,
                BorderColor = Colors.White,
                SupportedFeatureType = SupportedFeatureTypeExtensions.GetAllShapeTransfroms(),
                LayerType = LayerType.WhereIts,
                FillBrush = GetFillBrushForBallastNumberAndLoopName(ballastLink)
            };
        }

        private TextShape GetLoopNameTextShape(Link ballastLink)
        {
            // Empty bounds: the text is placed later by one of the position methods.
            Rectangle bounds = new DomainObjects.RectangleData();
            // Padding and font always come from the loop-name-on-fixture configuration, even when
            // the device path is given another configuration for layout.
            FixtureShapeConfiguration configuration = Singleton<FloorPlanShapeConfigurationManager>.Instance.LoopNameOnFixtureConfiguration;

            TextShape shape = new TextShape(bounds, ballastLink.Name, Colors.White, configuration.Padding,
                configuration.Font.FontSize,
                configuration.Font.Typeface)
            {
                SupportedFeatureType = SupportedFeatureTypeExtensions.GetAllShapeTransfroms(),
                LayerType = LayerType.WhereIts,
                TextForegroundColor = GetForegroundColorForSwitchLeg(ballastLink)
            };

            return shape;
        }

        /// <summary>
        /// Returns null, so there is no fill, when there is no owner, no link or no colour
        /// association.
        /// </summary>
        private Brush GetFillBrushForBallastNumberAndLoopName(Link ballastLink)
        {
            Brush fillBrush = null;

            if (parentGraphicalItem != null && ballastLink != null && ballastLink.AssociatedGraphicalLinkColorAssociation != null)
            {
                // The background colour string must be parsable by ColorConverter (a named colour
                // or a # hex value); anything else makes the conversion throw.
                fillBrush = GetColorBrushFromString(ballastLink.AssociatedGraphicalLinkColorAssociation.LinkColorInfo.BackgroundColor);
            }

            return fillBrush;
        }

        private Color GetForegroundColorForSwitchLeg(Link ballastLink)
        {
            // Falls back to the fixture rectangle's configured foreground colour when the link has
            // no colour association.
            Color foregroundColor = Singleton<FloorPlanShapeConfigurationManager>.Instance.FixtureRectangleConfiguration.ColorName.ForegroundColor;

            if (ballastLink != null && ballastLink.AssociatedGraphicalLinkColorAssociation != null)
            {
                // Uses the association's font colour string, with the same parsing rule as the
                // background colour.
                foregroundColor = (Color)ColorConverter.ConvertFromString(ballastLink.AssociatedGraphicalLinkColorAssociation.LinkColorInfo.FontColor);
            }

            return foregroundColor;
        }
        private SolidColorBrush GetColorBrushFromString(string colorHexValue)
        {
            // Produces a new brush on each call, so labels never share a brush instance.
            SolidColorBrush colorBrush = new SolidColorBrush(
           (Color)ColorConverter.ConvertFromString(colorHexValue));
            return colorBrush;
        }

        private void UpdateLoopNamePolygonPoints(Polygon loopNamePolygon, TextShape loopNameText, FixtureShapeConfiguration configuration)
        {
            // Rebuilds the octagon from scratch, so calling it again after moving the text gives a
            // fresh shape rather than extra points.
            loopNamePolygon.ShapeData.Points.Clear();

            double textWidth = loopNameText.Right - loopNameText.Left;
            double textHeight = loopNameText.Bottom - loopNameText.Top;

            double octagonWidth = 0, octagonHeight = 0;

            // Only a one-character name uses the single-letter size; empty, two-character and
            // longer names all use the double-letter size.
            if (loopNameText.Text.Length == 1)
            {
                octagonHeight = configuration.ShapeDimension.SingleLetterOctagonHeight;
                octagonWidth = configuration.ShapeDimension.SingleLetterOctagonWidth;
            }
            else
            {
                octagonHeight = configuration.ShapeDimension.DoubleLetterOctagonHeight;
                octagonWidth = configuration.ShapeDimension.DoubleLetterOctagonWidth;
            }

            // Offset along each axis for the 45-degree corner edges; each corner edge is then
            // octagonHeight long, as long as the vertical sides. Total outer size is octagonWidth
            // + octagonHeight·√2 by octagonHeight·(√2 + 1), the same target size the position
            // methods use.
            double gapBtwnOctangonLines = (octagonHeight / Math.Sqrt(2));


            //Octagon coordinate exp:
            // textShapeBounds Left = 100 & Top = 100.
            // Consider the LoopNameTextPadding & octagonHeight as 5 & 25

            //Form C
            // Left = 100 - (25 * Math.Sqrt(2) + 50 - textWidth) / 2 and
            // Top = 100 - ((Math.Sqrt(2) + 1) * 25 - textHeight) / 2 + (25 / Math.Sqrt(2))


            Point startingPoint = new Point(loopNameText.Left - ((octagonHeight * Math.Sqrt(2) + octagonWidth - textWidth) / 2),
                                            loopNameText.Top - (((Math.Sqrt(2) + 1) * octagonHeight - textHeight) / 2) + gapBtwnOctangonLines);

            // The start point is the top of the left vertical side. Subtracting half the spare
            // width and height centres the octagon on the text. Example: text 10 wide and 8 tall
            // at (100, 100), octagonHeight 10, octagonWidth 20: outer size is about 34.14 by
            // 24.14, start is near (87.93, 99.00), top edge at 91.93, and the centre lands on the
            // text centre (105, 104).
            loopNamePolygon.AddPoint(startingPoint);
            // Vertices run clockwise: up-right corner edge, top side of octagonWidth, down-right
            // corner edge, right side of octagonHeight.
            startingPoint = new Point(startingPoint.X + gapBtwnOctangonLines, startingPoint.Y - gapBtwnOctangonLines);
            loopNamePolygon.AddPoint(startingPoint);
            startingPoint = new Point(startingPoint.X + octagonWidth, startingPoint.Y);
            loopNamePolygon.AddPoint(startingPoint);
            startingPoint = new Point(startingPoint.X + gapBtwnOctangonLines, startingPoint.Y + gapBtwnOctangonLines);
            loopNamePolygon.AddPoint(startingPoint);
            startingPoint = new Point(startingPoint.X, startingPoint.Y + octagonHeight);
            loopNamePolygon.AddPoint(startingPoint);
            // Then down-left corner edge, bottom side and up-left corner edge; the polygon closes
            // back to the start along the left side.
            startingPoint = new Point(startingPoint.X - gapBtwnOctangonLines, startingPoint.Y + gapBtwnOctangonLines);
            loopNamePolygon.AddPoint(startingPoint);
            startingPoint = new Point(startingPoint.X - octagonWidth, startingPoint.Y);
            loopNamePolygon.AddPoint(startingPoint);
            startingPoint = new Point(startingPoint.X - gapBtwnOctangonLines, startingPoint.Y - gapBtwnOctangonLines);
            loopNamePolygon.AddPoint(startingPoint);
        }

        private void UpdatePointDataForDeviceLoopNamePolygon(IDrawableShape parentShape, FixtureShapeConfiguration loopNameConfiguration)
        {
            // Captured by the TakeWhile lambda below and reset after each pair.
            var count = 0;
            Dock dock;

            // Labels are handled two at a time, one pair per side of the parent.
            for (int i = 0; i < textShapeToPolygonList.Count; i += 2)
            {
                // Takes at most two shapes starting at i; the last pair holds one shape when the
                // count is odd.
                List<LoopNameShape> shapeList = textShapeToPolygonList.Skip(i).TakeWhile(e => ++count <= 2).ToList();
                // With WPF Dock values Left 0, Top 1, Right 2, Bottom 3, pairs go in list order to
                // Bottom, Right, Top, then Left.
                dock = (Dock)(3 - i / 2);
                count = 0;

                IList<TextShape> textShape = shapeList.Select(shape => shape.TextShape).ToList();

                // For Right and Top the pair's order is swapped before placement, so the second
                // label of the pair takes index 0 there.
                if (dock == Dock.Right || dock == Dock.Top)
                    textShape = textShape.Reverse().ToList();

                // Text positions must be final before the octagons are rebuilt, because each
                // octagon is derived from its text bounds.
                SetPositionForDeviceLoopNames(parentShape, loopNameConfiguration, textShape, dock);

                foreach (LoopNameShape loopNameShape in shapeList)
                {
                    UpdateLoopNamePolygonPoints((Polygon)loopNameShape.ContainerShape, loopNameShape.TextShape, loopNameConfiguration);
                }
            }
        }

        /// <summary>
        /// Places up to two text shapes side by side (Top, Bottom) or stacked (Left, Right),
        /// centred on one reference point and kept away from the matching parent edge by the
        /// configured offset. Each text keeps its width and height; only its position changes.
        /// </summary>
        private void SetPositionForDeviceLoopNames(IDrawableShape parentShape, FixtureShapeConfiguration configuration, IList<TextShape> childShapes, Dock dock)
        {
            var widthHeightDictionary = new Dictionary<int, double[]>();

            double totalWidth = 0;
            double totalHeight = 0;

            double startingTop = 0.0;
            double startingRight = 0.0;
            //Get parent boundary & targeted alignment values

            Rectangle parentBound = parentShape.GetBounds();
            // For Top and Bottom, the vertical reference is that edge and the horizontal one is
            // the parent's horizontal centre. For Left and Right, the horizontal reference is that edge
            // and the vertical one is the parent's vertical centre. Other Dock values match no case
            // and leave both at zero.
            switch (dock)
            {
                case Dock.Bottom:
                    startingTop = parentBound.Bottom;
                    startingRight = (parentBound.Right + parentBound.Left) / 2;
                    break;
                case Dock.Right:
                    startingTop = (parentBound.Bottom + parentBound.Top) / 2;
                    startingRight = parentBound.Right;
                    break;
                case Dock.Top:
                    startingTop = parentBound.Top;
                    startingRight = (parentBound.Right + parentBound.Left) / 2;
                    break;
                case Dock.Left:
                    startingTop = (parentBound.Bottom + parentBound.Top) / 2;
                    startingRight = parentBound.Left;
                    break;
            }


            //Calculates targeted width & height for all childshapes
            var count = 0;
            // Records each child's outer octagon size by its index in childShapes, using the same
            // single-letter or double-letter rule as the octagon builder.
            foreach (var childShape in childShapes)
            {
                double targetWidth = 0, targetHeight = 0;
                if (childShape.Text.Length == 1)
                {
                    targetWidth = configuration.ShapeDimension.SingleLetterOctagonWidth;
                    targetHeight = configuration.ShapeDimension.SingleLetterOctagonHeight;
                }
                else
                {
                    targetWidth = configuration.ShapeDimension.DoubleLetterOctagonWidth;
                    targetHeight = configuration.ShapeDimension.DoubleLetterOctagonHeight;
                }

                //if single letter
                //targetwidth = 82 (width = 42 + height * Math.Sqrt(2)) which is from 100 1 to 100 & gap between octagon lines
                //targetheigth = 50 (heigth = (1 + sqrt(2) ) * hieght from point 100 1 to 100 2)


                targetWidth = (targetHeight * Math.Sqrt(2)) + targetWidth;
                // Converts the configured side lengths into the octagon's full extent: width h·√2
                // + w and height (√2 + 1)·h.
                targetHeight = (Math.Sqrt(2) + 1) * targetHeight;

                // Keys follow childShapes order, so index 0 is always the first shape passed in.
                widthHeightDictionary[count] = new[] { targetWidth, targetHeight };
                count++;
            }

            //Calculation to get adjust all shapes towards center(if dock is left or right) or middle (if dock is top or bottom)
            //QC Child1 - Child3 to Parent
            //Consider H = 100, W = 100 & Targeted W & H => 80, 50

            //     +------------------------+
            //     |                        |
            //     |                        |
            //     | +---+   +---+   +---+  |
            //     | | 1 | | 2 | | 3 |      |
            //     | +---+   +---+   +---+  |
            //     |                        |
            //     +------------------------+


            double width, height, marginTopFactor, marginLeftFactor;
            width = 0;
            height = 0;
            marginTopFactor = 0;
            marginLeftFactor = 0;

            //Get height & width of each child
            if (dock == Dock.Bottom || dock == Dock.Top)
            {
                //Get total width of all child shapes for bottom & top dock
                widthHeightDictionary.Values.ToList().ForEach(e => totalWidth += e[0]);

            }
            else if (dock == Dock.Right || dock == Dock.Left)
            {
                //Get total height of all child shapes for right & left dock
                widthHeightDictionary.Values.ToList().ForEach(e => totalHeight += e[1]);
            }


            // The total width or height summed above is the span the pair is centred across.
            foreach (var index in widthHeightDictionary.Keys)
            {
                var childShape = childShapes[index];

                // Width and height are taken before any edge is moved; setting one edge alone
                // would change them, and the second switch uses them to restore the size.
                width = childShape.Right - childShape.Left;
                height = childShape.Bottom - childShape.Top;

                //Margin Adjustment factor

                if (dock == Dock.Bottom || dock == Dock.Top)
                {
                    // Example: two octagons 40 wide, texts 10 wide, reference X = R. Total is 80.
                    // Index 0 gets factor 40 - 15 = 25, so text Left = R - 25 and its octagon
                    // spans R - 40 to R. Index 1 gets 25 - 40 = -15, so text Left = R + 15 and its
                    // octagon spans R to R + 40.
                    marginLeftFactor = totalWidth / 2 - (widthHeightDictionary[index][0] - width) / 2;

                    // Only the first shape's extent is subtracted; the caller passes at most two
                    // shapes, which is enough to put the second one beside the first.
                    if (index > 0)
                    {
                        //{ child1.W = 50 }, { child2.W = 30, child3.W = 50 }

                        //Consider H = 100, W = 100 & Targeted W & H => 80, 50
                        //Actual Width Adjustment values
                        // Child1 = 0,  Child2 = 15, Child3 = 55

                        //     +--+--+--+  
                        //     |  |  |  |  
                        //     |  |  |  |  
                        //     |   1 | 2| 3|  
                        //     |  |  |  |  
                        //     |  |  |  |  
                        //     +--+--+--+  

                        //But since the previous child is traversed,
                        //      Child1 remains at position 0 
                        //      Child2 moves towards 15, 
                        //      Child3 moves towards 55 & is reduced by Previous child(1) width

                        //     +--+-----+--+  
                        //     |  |     |  |  
                        //     |  |   2 |  |  
                        //     |   1     |3 |  
                        //     |  |     |  |  
                        //     |  |     |  |  
                        //     +--+-----+--+  
                        marginLeftFactor -= widthHeightDictionary[0][0];
                    }

                    // Gap between the octagon's top and the text's top, so the octagon edge, not
                    // the text, sits at the configured offset from the parent edge.
                    marginTopFactor = (widthHeightDictionary[index][1] - height) / 2;
                }
                else if (dock == Dock.Right || dock == Dock.Left)
                {
                    // Same centring as the horizontal case, applied along Y for labels stacked
                    // beside the parent.
                    marginTopFactor = totalHeight / 2 - (widthHeightDictionary[index][1] - height) / 2;
                    if (index > 0)
                    {
                        marginTopFactor -= widthHeightDictionary[0][1];
                    }

                    // Keeps the octagon's near edge, rather than the text's, at the offset from
                    // the parent's side.
                    marginLeftFactor = (widthHeightDictionary[index][0] - width) / 2;
                }


                // Top is set from the parent edge for Bottom, Right and Left; for Top the text's
                // Bottom is anchored above the parent instead. Left is set for Bottom, Right and
                // Top; for Left the Right edge is anchored.
                switch (dock)
                {
                    case Dock.Bottom:
                        childShape.Top = startingTop + configuration.Alignment.OffsetY + marginTopFactor;
                        childShape.Left = startingRight - marginLeftFactor;
                        break;
                    case Dock.Right:
                        childShape.Top = startingTop - marginTopFactor;
                        childShape.Left = startingRight + configuration.Alignment.OffsetX + marginLeftFactor;
                        break;
                    case Dock.Top:
                        childShape.Bottom = startingTop - configuration.Alignment.OffsetY - marginTopFactor;
                        childShape.Left = startingRight - marginLeftFactor;
                        break;
                    case Dock.Left:
                        childShape.Top = startingTop - marginTopFactor;
                        childShape.Right = startingRight - configuration.Alignment.OffsetX - marginLeftFactor;
                        break;
                }

                // Restores the opposite edges from the saved width and height so every text shape
                // keeps its size.
                switch (dock)
                {
                    case Dock.Bottom:
                        childShape.Bottom = childShape.Top + height;
                        childShape.Right = childShape.Left + width;
                        break;
                    case Dock.Right:
                        childShape.Bottom = childShape.Top + height;
                        childShape.Right = childShape.Left + width;
                        break;
                    case Dock.Top:
                        childShape.Top = childShape.Bottom - height;
                        childShape.Right = childShape.Left + width;
                        break;
                    case Dock.Left:
                        childShape.Left = childShape.Right - width;
                        childShape.Bottom = childShape.Top + height;
                        break;
                }
            }

        }

        /// <summary>
        /// Switch-leg labels go to their interface shape first; all remaining labels are then laid
        /// out in rows on the fixture. MaxLoopPerRow must be positive: with zero, the modulo throws
        /// as soon as a second remaining label is placed.
        /// </summary>
        public void UpdatePointDataForFixtureLoopNameContainerShape(IDrawableShape parentShape, List<SwitchLegChildShapesInfo> childShapes, FixtureShapeConfiguration loopNameOnFixtureConfig)
        {
            Boolean isFirstChildUpdated = false;
            var index = 0;
            LoopNameShape previousSiblingShape = null, currentShape = null;


            if (textShapeToPolygonList.Any())
            {
                foreach (var childShape in childShapes)
                {
                    // Only the first label whose link owns this switch leg is found; a switch leg
                    // with no label is skipped.
                    currentShape = GetLoopNameShapes(childShape.DomainObject);

                    //set polygon for childshapes
                    if (currentShape != null)
                    {
                        // Prefers the interface shape, then the ELCD shape, then the fixture
                        // itself as the anchor.
                        IDrawableShape interfaceParentShape = childShape.InterfaceShape != null ? childShape.InterfaceShape :
                                    childShape.ELCDShape;
                        //If no interface is added, set parent shape as device shape which is fixture for eco dali
                        interfaceParentShape = interfaceParentShape ?? parentShape;

                        // Each switch-leg label is placed on its own anchor with the first-child
                        // rule, so labels on different anchors never form rows with each other.
                        SetPositionForFirstChildOnFixture(interfaceParentShape, loopNameOnFixtureConfig, currentShape.TextShape);
                        UpdateLoopNamePolygonPoints((Polygon)currentShape.ContainerShape, currentShape.TextShape, loopNameOnFixtureConfig);
                    }
                }
            }

            // Render loop name for those textShape whose link is not
            // assigned to the fixture itself.
            foreach (var textShapeToPolygon in textShapeToPolygonList)
            {
                // Labels whose link has any switch leg among childShapes were placed above and are
                // excluded here.
                if (!textShapeToPolygon.Link.GetAssignedSwitchLegsOnLink(true).Any(swl => childShapes.Any(item => item.DomainObject == swl)))
                {
                    // The first remaining label anchors to the fixture and becomes the first row's
                    // start.
                    if (!isFirstChildUpdated)
                    {
                        previousSiblingShape = textShapeToPolygon;
                        SetPositionForFirstChildOnFixture(parentShape, loopNameOnFixtureConfig,
                            previousSiblingShape.TextShape);

                        isFirstChildUpdated = true;
                    }
                    else
                    {
                        // The row start advances one label late: with MaxLoopPerRow 3, the fourth
                        // label (index 3 in the callee) wraps below the first, and on the next
                        // label the caller sees index 3 and makes the fourth label the new row
                        // start.
                        if (index >= loopNameOnFixtureConfig.MaxLoopPerRow && index % loopNameOnFixtureConfig.MaxLoopPerRow == 0)
                        {
                            previousSiblingShape = currentShape;
                        }

                        // currentShape is the label placed just before, whose octagon points
                        // already exist; ++index passes the 1-based position among non-first
                        // labels.
                        SetPositionForNonFirstChildOnFixture(
                            (Polygon)currentShape.ContainerShape, loopNameOnFixtureConfig,
                            textShapeToPolygon.TextShape, (Polygon)previousSiblingShape.ContainerShape, ++index, false);
                    }

                    // The octagon is rebuilt right away because the next label is measured from
                    // this one's points.
                    currentShape = textShapeToPolygon;
                    UpdateLoopNamePolygonPoints((Polygon)textShapeToPolygon.ContainerShape, textShapeToPolygon.TextShape,
                        loopNameOnFixtureConfig);
                }
            }

        }

        /// <summary>
        /// Returns null when no label's link lists this domain object among its assigned switch
        /// legs.
        /// </summary>
        private LoopNameShape GetLoopNameShapes(ProjectDomainObjectBase projectDomainObjectBase)
        {
            return textShapeToPolygonList.FirstOrDefault(textShapeToPolygon => textShapeToPolygon.Link.GetAssignedSwitchLegsOnLink(true).Contains(projectDomainObjectBase));
        }

        /// <summary>
        /// Updates point data for loop name container shapes for ballasts (as parent) and associated switch-legs
        /// </summary>
        /// <param name="parentShape">Parent drawable shape</param>
        /// <param name="loopNameOnFixtureConfig">Fixture shape configuration</param>
        public void UpdatePointDataForFixtureLoopNameContainerShape(IDrawableShape parentShape, FixtureShapeConfiguration loopNameOnFixtureConfig)
        {
            var isFirstChild = false;
            var index = 0;
            LoopNameShape previousSiblingShape = null, currentShape = null;

            //if only ballasts are present
            foreach (LoopNameShape textShapeToPolygon in textShapeToPolygonList)
            {
                // Lays out every label in the list in rows, with no switch-leg anchors: the first
                // label goes to the configured corner of the parent.
                if (!isFirstChild)
                {
                    previousSiblingShape = textShapeToPolygon;

                    SetPositionForFirstChildOnFixture(parentShape, loopNameOnFixtureConfig,
                        previousSiblingShape.TextShape);

                    isFirstChild = true;
                }
                else
                {
                    // Same late row-start update as the switch-leg overload; for example, with
                    // three per row, labels 1–3 form row one and labels 4–6 form row two under
                    // label 1.
                    if (index >= loopNameOnFixtureConfig.MaxLoopPerRow && index % loopNameOnFixtureConfig.MaxLoopPerRow == 0)
                    {
                        previousSiblingShape = currentShape;
                    }

                    // Relies on currentShape and previousSiblingShape having rebuilt octagon
                    // points from earlier iterations.
                    SetPositionForNonFirstChildOnFixture(
                        (Polygon)currentShape.ContainerShape, loopNameOnFixtureConfig,
                        textShapeToPolygon.TextShape, (Polygon)previousSiblingShape.ContainerShape, ++index, false);
                }

                currentShape = textShapeToPolygon;
                // Must follow the placement so the next label can read this octagon's extreme
                // points.
                UpdateLoopNamePolygonPoints((Polygon)textShapeToPolygon.ContainerShape, textShapeToPolygon.TextShape, loopNameOnFixtureConfig);
            }
        }

        /// <summary>
        /// Places the text so that its octagon's chosen corner, rather than the text's corner,
        /// lands on the parent's chosen corner plus the configured offsets.
        /// </summary>
        private void SetPositionForFirstChildOnFixture(IDrawableShape parentShape, FixtureShapeConfiguration configuration, TextShape childShape)
        {
            double targetWidth, targetHeight;
            var parentShapeBounds = parentShape.GetBounds();

            //if single letter
            //targetwidth = 82 (width = 42 + height * Math.Sqrt(2)) which is from 100 1 to 100 & gap between octagon lines
            //targetheigth = 50 (heigth = (1 + sqrt(2) ) * hieght from point 100 1 to 100 2)
            if (childShape.Text.Length == 1) //single letter
            {
                targetWidth = Math.Sqrt(2) * configuration.ShapeDimension.SingleLetterOctagonHeight +
                    configuration.ShapeDimension.SingleLetterOctagonWidth;
                targetHeight = (Math.Sqrt(2) + 1) * configuration.ShapeDimension.SingleLetterOctagonHeight;
            }
            else //double letter
            {
                targetWidth = Math.Sqrt(2) * configuration.ShapeDimension.DoubleLetterOctagonHeight +
                    configuration.ShapeDimension.DoubleLetterOctagonWidth;
                targetHeight = (Math.Sqrt(2) + 1) * configuration.ShapeDimension.DoubleLetterOctagonHeight;
            }

            double alignPointX = 0, alignPointY = 0;

            //Get parent shape alignment values

            double textWidth = childShape.Right - childShape.Left;
            double textHeight = childShape.Bottom - childShape.Top;

            double valueToAlignVertical = targetHeight - textHeight;
            //hieght of octagon from point C to D is textShapeHeight
            //therefore for centered margin,  we need - (targetedHeight - textHeight) / 2
            //as centre of the octagon is top point 100 2
            //(targetHeight - textHeight) / 2

            double valueToAlignHorizontal = targetWidth - textWidth;
            //targeted width is calculated based on backward calcuation for Text = 1 & Text = 2
            //B4 - Text = 1
            // front margin => targetWidth - textShape Width / 2
            // back margin => targetWidth - textShape Width / 2


            var topMargin = valueToAlignVertical / 2;
            var horizontalMargin = valueToAlignHorizontal / 2;

            // Only the four corner alignments are handled; any other ContentAlignment leaves the
            // anchor at (0, 0).
            switch (configuration.Alignment.ParentAlignmentPoint)
            {
                case ContentAlignment.TopLeft:
                    alignPointY = parentShapeBounds.Top;
                    alignPointX = parentShapeBounds.Left;
                    break;
                case ContentAlignment.TopRight:
                    alignPointY = parentShapeBounds.Top;
                    alignPointX = parentShapeBounds.Right;
                    break;
                case ContentAlignment.BottomLeft:
                    alignPointY = parentShapeBounds.Bottom;
                    alignPointX = parentShapeBounds.Left;
                    break;
                case ContentAlignment.BottomRight:
                    alignPointY = parentShapeBounds.Bottom;
                    alignPointX = parentShapeBounds.Right;
                    break;
            }

            // Example: parent BottomRight at (200, 100), child TopRight, offsets (-5, 3), octagon
            // 34.14 by 24.14 and text 10 by 8. Margins are about 8.07 and 12.07, so text Top ≈
            // 111.07 and Right ≈ 182.93. The octagon's top-right box corner is then (195, 103).
            // Other child alignments leave the text unmoved.
            switch (configuration.Alignment.ChildAlignmentPoint)
            {
                case ContentAlignment.TopLeft:
                    childShape.Top = alignPointY + configuration.Alignment.OffsetY + topMargin;
                    childShape.Left = alignPointX + configuration.Alignment.OffsetX + horizontalMargin;
                    break;
                case ContentAlignment.TopRight:
                    childShape.Top = alignPointY + configuration.Alignment.OffsetY + topMargin;
                    childShape.Right = alignPointX + configuration.Alignment.OffsetX - horizontalMargin;
                    break;
                case ContentAlignment.BottomLeft:
                    childShape.Bottom = alignPointY + configuration.Alignment.OffsetY - topMargin;
                    childShape.Left = alignPointX + configuration.Alignment.OffsetX + horizontalMargin;
                    break;
                case ContentAlignment.BottomRight:
                    childShape.Bottom = alignPointY + configuration.Alignment.OffsetY - topMargin;
                    childShape.Right = alignPointX + configuration.Alignment.OffsetX - horizontalMargin;
                    break;
            }

            // Restores the opposite edges from the text's original size, which was read before any
            // edge was changed.
            switch (configuration.Alignment.ChildAlignmentPoint)
            {
                case ContentAlignment.TopLeft:
                    childShape.Bottom = childShape.Top + textHeight;
                    childShape.Right = childShape.Left + textWidth;
                    break;
                case ContentAlignment.TopRight:
                    childShape.Bottom = childShape.Top + textHeight;
                    childShape.Left = childShape.Right - textWidth;
                    break;
                case ContentAlignment.BottomLeft:
                    childShape.Top = childShape.Bottom - textHeight;
                    childShape.Right = childShape.Left + textWidth;
                    break;
                case ContentAlignment.BottomRight:
                    childShape.Top = childShape.Bottom - textHeight;
                    childShape.Left = childShape.Right - textWidth;
                    break;
            }
        }

        /// <summary>
        /// Places a label next to the previous one, or at the start of a new row under the row's
        /// first label, using the real octagon points of those containers. The text is offset by
        /// the centring margins so its own octagon lands on the computed edges.
        /// </summary>
        private void SetPositionForNonFirstChildOnFixture(Polygon previousSiblingShape,
            FixtureShapeConfiguration configuration, TextShape childShape, Polygon firstChild, int index, bool isBallastNum)
        {
            //targetwidth = 82 (width = 42 + height * Math.Sqrt(2)) which is from 100 1 to 100 & gap between octagon lines
            //targetheigth = 50 (heigth = (1 + sqrt(2) ) * hieght from point 100 1 to 100 2)

            //Previous Siblings are always previous container shape

            // Column Index x left/right align to 0/maxwidth
            // Row/column based on index
            //3 2 1 
            //6 5 4
            //9 8 7
            //1- 3/2 1/1
            //4 - 6/2 1/2

            //Calculation for first & second columns for 
            // end of the page y-cordinate remains same as previous columns

            double targetWidth, targetHeight;

            // Read before moving any edge, so the text keeps its size.
            var textWidth = childShape.Right - childShape.Left;
            var textHeight = childShape.Bottom - childShape.Top;

            if (childShape.Text.Length == 1) //single letter
            {
                targetWidth = Math.Sqrt(2) * configuration.ShapeDimension.SingleLetterOctagonHeight +
                    configuration.ShapeDimension.SingleLetterOctagonWidth;
                targetHeight = (Math.Sqrt(2) + 1) * configuration.ShapeDimension.SingleLetterOctagonHeight;
            }
            else //double letter
            {
                targetWidth = Math.Sqrt(2) * configuration.ShapeDimension.DoubleLetterOctagonHeight +
                    configuration.ShapeDimension.DoubleLetterOctagonWidth;
                targetHeight = (Math.Sqrt(2) + 1) * configuration.ShapeDimension.DoubleLetterOctagonHeight;
            }

            // For vertical alignment
            double topMargin = (targetHeight - textHeight) / 2;
            double horizontalMargin = (targetWidth - textWidth) / 2;

            // Only Left and Right sibling docks move the text horizontally; other values leave X
            // unchanged.
            switch (configuration.Alignment.SiblingDock)
            {
                case Dock.Left:
                    // A new row starts when the 1-based index is a positive multiple of
                    // MaxLoopPerRow; the octagon's right edge then lines up with the row start's
                    // right edge.
                    if (index >= configuration.MaxLoopPerRow && index % configuration.MaxLoopPerRow == 0)
                    {
                        var topMostleftPoint = firstChild.ShapeData.Points.OrderBy(point => point.X);
                        childShape.Right = topMostleftPoint.Last().X - horizontalMargin;
                    }
                    else
                    {
                        // Otherwise the octagon's right edge sits SiblingGap left of the previous
                        // octagon's leftmost point, so rows grow leftwards.
                        var topMostleftPoint = previousSiblingShape.ShapeData.Points.OrderBy(point => point.X);
                        childShape.Right = topMostleftPoint.First().X - configuration.Alignment.SiblingGap - horizontalMargin;
                    }

                    childShape.Left = childShape.Right - textWidth;
                    break;
                case Dock.Right:
                    // The Right dock mirrors Left: new rows line up left edges, and rows otherwise
                    // grow rightwards with SiblingGap between octagons.
                    if (index >= configuration.MaxLoopPerRow && index % configuration.MaxLoopPerRow == 0)
                    {
                        var topMostleftPoint = firstChild.ShapeData.Points.OrderBy(point => point.X);
                        childShape.Left = topMostleftPoint.First().X + horizontalMargin;
                    }
                    else
                    {
                        var topMostleftPoint = previousSiblingShape.ShapeData.Points.OrderBy(point => point.X);
                        childShape.Left = topMostleftPoint.Last().X + configuration.Alignment.SiblingGap + horizontalMargin;
                    }

                    childShape.Right = childShape.Left + textWidth;
                    break;
            }

            // For a new row, the octagon's top sits SiblingGap below the lowest point of the row's
            // first octagon.
            if (index >= configuration.MaxLoopPerRow && index % configuration.MaxLoopPerRow == 0)
            {
                var topMostfirstPoints = firstChild.ShapeData.Points.OrderBy(point => point.Y);

                childShape.Top = topMostfirstPoints.Last().Y + configuration.Alignment.SiblingGap + topMargin;
                childShape.Bottom = childShape.Top + textHeight;
            }
            else
            {
                // Within a row, the octagon's top matches the previous octagon's top, so labels of
                // different heights share a top line.
                var topMostleftPoint = previousSiblingShape.ShapeData.Points.OrderBy(point => point.Y);

                childShape.Top = topMostleftPoint.First().Y + topMargin;
                childShape.Bottom = childShape.Top + textHeight;
            }
        }
        #endregion
    }
}
