/*
 * Builds and lays out the small labels that decorate one composite load shape on the floor plan.
 * Initialize must run first; it stores the shape, strategy data, style provider and drawing type
 * that every other method reads. Zone tags are created by AddZoneTextShapes and chained leftwards
 * by ResetZoneNamePositions. Number tags are keyed by domain object in BallastNumberTextList, then
 * placed in rows and coloured by UpdateBallastNumberPositionAndStyle, which also places highlight
 * boxes for loads without a controller. Merge mode starts with UpdateShapeForMerge and is laid out
 * by RefreshMergeShape, with cross-floor state read from the SameCircuitLoadsStampingHandler
 * singleton; Reset clears the bookkeeping between redraws.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Rectangle = Belridor.Gulliver.FloorPlan.Drawing.Shapes.Rectangle;
using ContentAlignment = System.Drawing.ContentAlignment;
using Dock = System.Windows.Controls.Dock;

namespace Belridor.Gulliver.FloorPlan.Drawing.Strategies
{
    /// <summary>
    /// The decorator class which manages the zone and ballast number decoration of a shape
    /// </summary>
    public class ShapeLoadInfoDecorator
    {
        
        #region "Private Members"

        /// <summary>
        /// Each zone tag's right edge is set this far to the right of the previous left edge, so
        /// neighbouring tags overlap by half a unit instead of leaving a gap.
        /// </summary>
        private const double ZoneNameAndFixtureNameOverlapValue = 0.5;        

        /// <summary>
        /// Two characters to identify the zone name
        /// </summary>
        private const int ZoneNameCharsToShow = 2;
       
        /// <summary>
        /// Horizontal slot between source and target tags in the merge row; the 8-unit arrow plus
        /// 2-unit left padding leaves 2 units on the right, so the arrow sits centred in the slot.
        /// </summary>
        const double MergeIconRectangleWidth = 12.0; // Width for the rectangle with arrow
        const double MergeIconArrowWidth = 8.0; // Width of the arrow
        const double MergeIconArrowPadding = 2; // Padding around the arrow
        /// <summary>
        /// Margin added on each side of the cross-floor merge background; half of it also separates
        /// the caption from the tag row below.
        /// </summary>
        const double CrossFloorText_MergeIconDifference = 5;
        /// <summary>
        /// Groups the Zone name texts
        /// </summary>
        private IList<TextShape> zoneNameTexts = new List<TextShape>();

        /// <summary>Maintains <c>ProjectDomainObject</c> reference with respect to
        /// it's respective ballast number <c>TextShape</c></summary>
        private Dictionary<ProjectDomainObjectBase, TextShape> ballastNumberTextList;             

        /// <summary>
        /// Maintains <c>ProjectDomainObject</c> reference with respect to
        /// it's respective ballast highlighted shapes.
        /// </summary>
        private Dictionary<ProjectDomainObjectBase, Rectangle> ballastHighlightedShapes;

        /// <summary>
        /// Load drawing strategy data object
        /// </summary>
        private ILoadDrawingStrategyData drawingStrategyData;
        /// <summary>
        /// Chooses between ghost-image drawing and normal drawing, which changes tag text, layers
        /// and whether highlight boxes are created.
        /// </summary>
        private DrawingType drawingType;

        /// <summary>
        /// Shape which is added with the decoration shapes.
        /// </summary>
        private CompositeShape Shape;
        
        #endregion

        #region "Internal Members"

        /// <summary>
        /// Contains all the added zone name text shapes.
        /// </summary>
        public ReadOnlyCollection<TextShape> ZoneNameTexts
        {
            // Returns a new read-only wrapper over the live list on every call, so later Add or
            // Clear calls are visible through a wrapper already handed out.
            get { return new ReadOnlyCollection<TextShape>(zoneNameTexts); }
        }

        /// <summary>
        /// Highlight rectangles keyed by load; Dictionary.Add throws on a duplicate key, so each
        /// load can get only one highlight until Reset clears the map.
        /// </summary>
        internal Dictionary<ProjectDomainObjectBase, Rectangle> BallastHighlightedShapes
        {
            get
            {
                // Created lazily so Reset, ContainsKey and Add never run against a null
                // dictionary.
                if (ballastHighlightedShapes == null)
                {
                    ballastHighlightedShapes = new Dictionary<ProjectDomainObjectBase, Rectangle>();
                }
                return ballastHighlightedShapes;
            }
        }

        /// <summary>
        /// Number tags keyed by load. Layout walks this map by position with ElementAt, so tag
        /// placement follows the dictionary's enumeration order, and adding the same load twice
        /// throws.
        /// </summary>
        internal Dictionary<ProjectDomainObjectBase, TextShape> BallastNumberTextList
        {
            get
            {
                // Created lazily, as for the highlight map, so Reset can run before any tag was
                // added.
                if (ballastNumberTextList == null)
                {
                    ballastNumberTextList = new Dictionary<ProjectDomainObjectBase, TextShape>();
                }

                return ballastNumberTextList;
            }
        }

        /// <summary>
        /// Shape used for the merge decoration.
        /// </summary>
        internal IDrawableShape MergeFixtureShape { get { return mergeFixtureShape; } }

        /// <summary>
        /// Supplies BallastNumberConfig (font, padding, alignment, row size) and the colours for
        /// zone and number tags.
        /// </summary>
        private SwitchLegStyleProvider switchLegStyleProvider;

        /// <summary>
        /// Taken from the strategy data in Initialize and may be null; null versus non-null decides
        /// whether number tags are attached to Shape and whether the fixture layer rule applies.
        /// </summary>
        private GraphicalObjectBase ParentGraphicalItem { get; set; }

        /// <summary>
        /// Caption text for the cross-floor display; empty whenever the stamping handler is not in
        /// cross-floor mode.
        /// </summary>
        private String SourceFloorText
        {
            get
            {
                string sourceFloorText = string.Empty;

                if (SameCircuitLoadsStampingHandler.Instance.IsCrossFloor)
                {
                    // In cross-floor mode the handler's FixtureShapeToAppend, its parent item and
                    // that item's default floor are dereferenced without checks, so all must be
                    // set.
                    String sourceFloorName = SameCircuitLoadsStampingHandler.Instance.FixtureShapeToAppend.ParentGraphicalItem.DefaultParentFloor.Name;
                    // Joins the localized source word and the floor name with one space; for a
                    // floor named "Level 2" the result is the localized word followed by " Level
                    // 2".
                    sourceFloorText = string.Format("{0} {1}", VisualIdManager.GetManager().GetString(I18NStringKey.GlobalStrings_SourceText, new object[0]), sourceFloorName);
                }

                return sourceFloorText;
            }
        }
        /// <summary>
        /// Null means the shape is not in merge mode; while it is set and a parent item exists,
        /// AddBallastNumberTextShape creates tags without attaching them to Shape.
        /// </summary>
        private IDrawableShape mergeFixtureShape;

        #endregion

        #region "Public Methods"

        /// <summary>
        /// construcat the object of ShapeLoadInfoDecorator class
        /// </summary>
        public ShapeLoadInfoDecorator() { }

        /// <summary>
        /// Initializes the shape decorator
        /// </summary>
        /// <param name="shape">shape to which the decorations should be applied</param>
        /// <param name="strategyData">Strategy data interface for shape</param>
        /// <param name="switchLegStyleProvider">Decorator provider for fixtures and zone names</param>
        internal void Initialize(CompositeShape shape, ILoadDrawingStrategyData strategyData,
            SwitchLegStyleProvider switchLegStyleProvider, DrawingType drawingType)
        {
            this.Shape = shape;
            this.drawingStrategyData = strategyData;
            this.switchLegStyleProvider = switchLegStyleProvider;
            this.drawingType = drawingType;

            // The strategy data is cast with as and then dereferenced, so it must derive from
            // DrawingStrategyDataBase or this throws NullReferenceException.
            ParentGraphicalItem = (drawingStrategyData as DrawingStrategyDataBase).ParentGraphicalItem;
        }

        /// <summary>
        /// Operation to reset the zone texts lists.
        /// </summary>
        internal void Reset()
        {
            // Clears only the bookkeeping collections; shapes already added to Shape stay there.
            // Call before re-adding tags, since both maps reject duplicate keys.
            zoneNameTexts.Clear();
            BallastNumberTextList.Clear();
            BallastHighlightedShapes.Clear();
        }

        /// <summary>
        /// Adds zone text shapes
        /// </summary>
        internal void AddZoneTextShapes()
        {
            var zoneRectConfig = FloorPlanShapeConfigurationManager.Instance.ZoneRectangleConfiguration;
            TextShape zoneNameText = null;
            string shapeZoneName;
            // When the drawing type goes onto a layer, tags get a ZoneText layer and transform
            // support; otherwise a single plain tag is created at the origin.
            if (DrawingTypeExtension.ShouldAddToLayer(this.drawingType))
            {
                double fixtureLeft = 0;
                double fixtureTop = 0;
                double fixtureWidth = 0; // fixture_right -fixture_left (i.e., Common for all shapes)
                double fixtureHeight = 0;
                // One tag per ZoneDescription entry, built in reversed order; without zones only
                // the first entry's name is shown.
                if (this.drawingStrategyData.IsZoneExists)
                {
                    double shiftUp = 0;
                    foreach (var keyValuePair in drawingStrategyData.ZoneDescription.Reverse())
                    {
                        // All positions start at zero and only shiftUp grows, so these rectangles
                        // are provisional; ResetZoneNamePositions later overwrites each tag's left
                        // and right edges.
                        RectangleData zoneNameTextRect = new RectangleData(fixtureLeft, fixtureTop + shiftUp,
                            fixtureWidth + shiftUp, fixtureHeight);
                        shapeZoneName = ShapeLoadInfoDecorator.GetShapeZoneName(keyValuePair.Key);
                        zoneNameText = new TextShape(zoneNameTextRect, shapeZoneName,
                                zoneRectConfig.ColorName.ForegroundColor, zoneRectConfig.Padding, zoneRectConfig.Font.FontSize, zoneRectConfig.Font.Typeface);
                        zoneNameText.LineWidth = 0;
                        zoneNameText.SupportedFeatureType = SupportedFeatureTypeExtensions.GetAllShapeTransfroms();

                        zoneNameText.LayerType = LayerType.ZoneText;
                        this.zoneNameTexts.Add(zoneNameText);
                        // Accumulates the width of the tag just added, e.g. tags 10 and 12 wide
                        // give the second tag an offset of 10 and a third an offset of 22.
                        shiftUp += this.zoneNameTexts.Last().Right - this.zoneNameTexts.Last().Left;
                    }
                }
                else
                {
                    RectangleData zoneNameTextRect = new RectangleData();
                    // First() throws when ZoneDescription is empty, so this branch needs at least
                    // one entry; the tag uses zero padding instead of the configured padding.
                    shapeZoneName = GetShapeZoneName(this.drawingStrategyData.ZoneDescription.First().Key);
                    zoneNameText = new TextShape(zoneNameTextRect, shapeZoneName,
                            zoneRectConfig.ColorName.ForegroundColor, new Thickness(0), zoneRectConfig.Font.FontSize, zoneRectConfig.Font.Typeface);
                    zoneNameText.LineWidth = 0;
                    zoneNameText.SupportedFeatureType = SupportedFeatureTypeExtensions.GetAllShapeTransfroms();

                    zoneNameText.LayerType = LayerType.ZoneText;
                    this.zoneNameTexts.Add(zoneNameText);
                }
            }
            else
            {
                // Same single-entry requirement as above; this tag gets no layer type or feature
                // flags.
                shapeZoneName = GetShapeZoneName(this.drawingStrategyData.ZoneDescription.First().Key);
                zoneNameText = new TextShape(shapeZoneName, 0, 0,
                        zoneRectConfig.ColorName.ForegroundColor, zoneRectConfig.Padding, zoneRectConfig.Font.FontSize, zoneRectConfig.Font.Typeface);
                this.zoneNameTexts.Add(zoneNameText);
            }

            // Colours every tag and attaches it to Shape as a direct child; calling this twice
            // without Reset adds the tags again.
            for (int i = 0; i < zoneNameTexts.Count; i++)
            {
                // Looks the style up by position in the reversed description, which matches the
                // order tags were built in the multi-zone branch.
                SwitchLegStyleVO zoneNameStyle = switchLegStyleProvider.GetZoneNameStyle(this.drawingStrategyData.ZoneDescription.Reverse().ElementAt(i).Value);
                zoneNameTexts[i].FillBrush = new SolidColorBrush(zoneNameStyle.Background);
                zoneNameTexts[i].TextForegroundColor = zoneNameStyle.Foreground;
                this.Shape.AddShape(zoneNameTexts[i], ChildRelationType.DirectChild);
            }
        }



        /// <summary>Returns left position of zone shape.</summary>
        /// <returns>vertical value</returns>
        internal double GetZoneShapeLeftPoint()
        {
            // After ResetZoneNamePositions each tag sits left of the one before it, so the last
            // tag has the leftmost edge; Last() throws if no tags exist.
            return zoneNameTexts.Last().Left;
        }

        /// <summary>
        /// Sets the position of the zone name text
        /// </summary>
        /// <param name="referenceRectangle">rectangle reference for the text</param>
        internal void ResetZoneNamePositions(Rect referenceRectangle)
        {
            // update Zone Name position
            double prevShapeLeft = referenceRectangle.Left;
            // Chains tags right to left from the reference's left edge. With a left edge of 100
            // and widths 10 and 12, the first tag spans 90.5 to 100.5 and the second 79 to 91.
            foreach (TextShape zoneShape in zoneNameTexts)
            {
                double zoneshapeWidth = zoneShape.Right - zoneShape.Left;
                double zoneShapeHeight = zoneShape.Bottom - zoneShape.Top;
                // Vertical centring runs only when the heights differ; equal heights keep the
                // tag's current top and bottom.
                if (referenceRectangle.Height != zoneShapeHeight)
                {
                    // Centres on the reference, e.g. reference top 50 and height 20 with a 14-high
                    // tag give a top of 53.
                    zoneShape.Top = referenceRectangle.Top +
                                    (referenceRectangle.Height - zoneShapeHeight) / 2;
                    zoneShape.Bottom = zoneShape.Top + zoneShapeHeight;
                }
                zoneShape.Right = prevShapeLeft + ZoneNameAndFixtureNameOverlapValue;
                zoneShape.Left = zoneShape.Right - zoneshapeWidth;
                prevShapeLeft = zoneShape.Left;
            }
        }

        /// <summary>
        /// This operation positions the ballast number shapes.
        /// </summary>
        /// <param name="parentShapeBounds">Positioning reference for the first ballast number shape.</param>
        internal void UpdateBallastNumberPositionAndStyle(Rect parentShapeBounds, bool addAssignmentOnBallast)
        {
            // Two passes: the first places every tag and its highlight, the second colours all
            // tags once positions are final.
            TextShape previousBallastNumberShape = null;
            var ballastNumberConfiguration = switchLegStyleProvider.BallastNumberConfig;

            for (int ballastIndex = 0; ballastIndex < BallastNumberTextList.Count; ballastIndex++)
            {
                var loadItem = BallastNumberTextList.ElementAt(ballastIndex).Key;

                // The first tag is anchored to the parent bounds through the configured corner
                // alignment; every later tag is placed relative to earlier tags.
                if (ballastIndex == 0)
                {
                    previousBallastNumberShape = BallastNumberTextList.ElementAt(ballastIndex).Value;
                    SetPositionForFirstChild(switchLegStyleProvider.BallastNumberConfig, previousBallastNumberShape, parentShapeBounds);                    
                }
                else
                {      
                    // Tracks the first tag of the current row. With MaxLoopPerRow 4, at index 5
                    // this becomes tag 4, so the row break at index 8 stacks against tag 4 rather
                    // than tag 0. MaxLoopPerRow must be positive, or the modulo throws.
                    if (ballastIndex > ballastNumberConfiguration.MaxLoopPerRow &&
                       ((ballastIndex % ballastNumberConfiguration.MaxLoopPerRow) == FloorPlanConstants.OneValue))
                    {
                         previousBallastNumberShape = BallastNumberTextList.ElementAt(ballastIndex - 1).Value;
                    }

                    // The tag just before is the sibling reference and the row-start tag is the
                    // anchor for a new row; true makes new rows stack above the first.
                    SetPositionForNonFirstChild(
                        BallastNumberTextList.ElementAt(ballastIndex - 1).Value,
                        ballastNumberConfiguration,
                        BallastNumberTextList.ElementAt(ballastIndex).Value,
                        previousBallastNumberShape,
                        ballastIndex,
                        true);
                }
                var ballastNumberDomainObject = loadItem as SwitchLeg;
                // Highlights are skipped for ghost images and when the caller turns them off, as
                // the target side of a merge does.
                if (drawingType != DrawingType.DrawingForGhostImage &&
                    addAssignmentOnBallast)
                {
                    // A load that is not a SwitchLeg, or one without a zonable controller, counts
                    // as unassigned.
                    if (ballastNumberDomainObject == null || ballastNumberDomainObject.ZonableControllerAssignedTo == null)
                    {
                        if (drawingStrategyData.CanInteractWithIndividualLoads)
                        {
                            // Only moves and re-attaches a highlight that AddAssignmentOnBallast
                            // already created; loads without one are left alone.
                            UpdateAssignmentOnBallast(loadItem);
                        } 
                    }
                }
            }

            for (int ballastIndex = 0; ballastIndex < BallastNumberTextList.Count; ballastIndex++)
            {
                var item = BallastNumberTextList.ElementAt(ballastIndex);
                IZonable domainObject;

                // A SmartLamp is coloured through its Emitter; other keys are cast to IZonable
                // directly.
                if (item.Key is SmartLamp)
                {
                    domainObject = ((SmartLamp)item.Key).Emitter;
                }
                else
                {
                    domainObject = item.Key as IZonable;
                }

                UpdateBallastNumberShapeStyle(domainObject, item.Value);
            }
        }

        /// <summary>
        /// Adds the ballast shape for the individual loads and they are added with 
        /// different colors added with the OFF component shape based on their control status.
        /// </summary>
        /// <param name="zonables">Associated loads or control stations</param>
        internal void AddBallastNumberShape(IEnumerable<IZonable> zonables)
        {
            // set Ballast Number Text Shapes, if it does not have one
            // and add the newly created Ballast Number Text shape  to look and feel composite shape

            foreach (IZonable zonable in zonables)
            {
                // The load becomes both the text source and the dictionary key for its tag.
                var loadItem = zonable as ProjectDomainObjectBase;
                TextShape ballastNumberTextShape = AddBallastNumberTextShape(loadItem);
                // Here the tag's underlying object is the fixture assignment, unlike
                // AddLoadNumberShape, which uses the load itself.
                ballastNumberTextShape.UnderneathDomainObject = this.drawingStrategyData.GetFixtureAssignment(zonable);
                // Throws ArgumentException if this load already has a tag, so Reset must run
                // before tags are rebuilt.
                this.BallastNumberTextList.Add(loadItem, ballastNumberTextShape);
                if(drawingType != DrawingType.DrawingForGhostImage)
                {
                    // Only the first fixture assignment is checked; with none, the
                    // null-conditional makes the load count as unassigned.
                    var fixtureAssignment = zonable.GetFixtureAssignments().FirstOrDefault();

                    if (fixtureAssignment?.ControllerDevice == null && drawingStrategyData.CanInteractWithIndividualLoads)
                    {
                        // The highlight is created and stored now, but it is positioned and
                        // attached to Shape only later by UpdateAssignmentOnBallast.
                        AddAssignmentOnBallast(loadItem);
                    }
                }
                
            }

        }

        /// <summary>
        /// Adds the load number shape for the individual loads in a switchleg.
        /// </summary>
        /// <param name="domainObjects">Associated loads</param>
        internal void AddLoadNumberShape (IEnumerable<ProjectDomainObjectBase> domainObjects)
        {
            // Adds number tags with no highlight and no ghost-image check; placement and colour
            // come from a later UpdateBallastNumberPositionAndStyle call.
            foreach (var load in domainObjects)
            {
                TextShape ballastNumberTextShape = AddBallastNumberTextShape(load);
                ballastNumberTextShape.UnderneathDomainObject = load;
                this.BallastNumberTextList.Add(load, ballastNumberTextShape);
            }
        }

        /// <summary>
        /// Builds number tags for the switch legs of the fixture being appended. They are placed
        /// and coloured at once and never stored in BallastNumberTextList.
        /// </summary>
        internal void AddBallastNumberShapeForGhostImage(Rect parentShapeBounds)
        {
            if (SameCircuitLoadsStampingHandler.Instance.IsCrossFloor)
            {
                // Same attach rule as AddBallastNumberTextShape: a parent item outside merge mode,
                // or a ghost image with no parent.
                if ((ParentGraphicalItem != null && this.MergeFixtureShape == null) || (ParentGraphicalItem == null && drawingType == DrawingType.DrawingForGhostImage))
                {
                    // An existing caption is found as the first child carrying the ToolTip flag;
                    // when one is found, SetPostionForCrossFloorText creates nothing, so repeated
                    // calls do not add a second caption.
                    var crossfloorTextShape = this.Shape.ChildShapes.FirstOrDefault(child => (child.SupportedFeatureType & SupportedFeatureType.ToolTip) == SupportedFeatureType.ToolTip) as TextShape;
                    // The caption goes under the shape's bottom edge, centred on its centroid's x
                    // position.
                    SetPostionForCrossFloorText(this.Shape.GetBounds().Bottom, this.Shape.GetCentroid().X, ChildRelationType.DirectChild, crossfloorTextShape);
                }
                
            }

           

            var switchLegs = SameCircuitLoadsStampingHandler.Instance.GetGraphicalObjectSwitchLegs(SameCircuitLoadsStampingHandler.Instance.FixtureShapeToAppend.ParentGraphicalItem);
            TextShape ballastNumberTextShape;
            TextShape previousBallastNumberShape = null;
            TextShape firstBallastNubmerTextShape = null;
            for (var index = 0; index < switchLegs.Count(); index++)
            {
                ballastNumberTextShape = AddBallastNumberTextShape(switchLegs.ElementAt(index));
                ballastNumberTextShape.UnderneathDomainObject = switchLegs.ElementAt(index);

                // Unlike the stored-tag layout, every row break here is anchored to the first tag.
                if (index == 0)
                {
                    firstBallastNubmerTextShape = ballastNumberTextShape;

                    SetPositionForFirstChild(switchLegStyleProvider.BallastNumberConfig, ballastNumberTextShape, parentShapeBounds);
                }
                else
                {
                    SetPositionForNonFirstChild(previousBallastNumberShape, switchLegStyleProvider.BallastNumberConfig,
                        ballastNumberTextShape, firstBallastNubmerTextShape, index, true);
                }

                // Colours each tag immediately because this method has no second styling pass.
                UpdateBallastNumberShapeStyle(switchLegs.ElementAt(index), ballastNumberTextShape);
                previousBallastNumberShape = ballastNumberTextShape;
            }
        }

        /// <summary>
        /// Positions the merge shapes with respect to the reference rectangle.
        /// </summary>
        internal void RefreshMergeShape(RectangleData referenceRectangle)
        {
            bool isCrossFloor = SameCircuitLoadsStampingHandler.Instance.IsCrossFloor;
            TextShape crossFloorShape = null;
            // Does nothing until UpdateShapeForMerge has set a merge shape.
            if (this.MergeFixtureShape != null)
            {
                if (isCrossFloor)
                {
                    // The caption is built before layout but attached only if this shape is the
                    // one being appended to.
                    crossFloorShape = GetCrossFloorShape();
                }
                this.SetPositionForMerge(drawingStrategyData.IsSourceFixture, referenceRectangle);

                // Reference comparison with the handler's target shape; the caption group is added
                // as a parent-canvas child rather than a direct child.
                if(isCrossFloor && this.Shape == SameCircuitLoadsStampingHandler.Instance.FixtureShapeOnWhichToAppend)
                {
                    SetPostionForCrossFloorMergeText(referenceRectangle.Bottom, referenceRectangle.CenterPoint.X, ChildRelationType.ParentCanvasChild, crossFloorShape);
                }
            }
        }

        /// <summary>
        /// Sets the merge fixture shape and redraws the shape.
        /// </summary>
        internal void UpdateShapeForMerge(IDrawableShape shape)
        {
            // Stored first so that any rebuild triggered below already sees merge mode when number
            // tags are created.
            this.mergeFixtureShape = shape;
            this.Shape.IsChildShapeRecreationRequired = true;
            this.Shape.RefreshDrawing();
            // Re-applies rotation about the shape's rotation point using the angle in its shape
            // data, after the children have been rebuilt.
            this.Shape.ApplyTransform(
                DrawingStyleFactory.GetShapeRotationTransform(
                    this.Shape.GetShapeData().RotationAngle,
                    this.Shape.GetShapePointFor(ShapePointTypes.Rotation)));
        }
        #endregion

        #region "Public Static Methods"

        /// <summary>
        /// Operation to return a shape zone name based on configured characters showed
        /// </summary>
        /// <param name="zoneName">zone name</param>
        /// <returns>sub string of zone name</returns>
        public static string GetShapeZoneName(string zoneName)
        {
            // Null gives an empty string. Only leading whitespace is trimmed, e.g. "  Lobby"
            // becomes "Lo", "A" stays "A", and all-blank input gives an empty string.
            if (zoneName != null)
            {
                string trimmedZoneName = zoneName.TrimStart();
                int charactersToShow = trimmedZoneName.Length > ZoneNameCharsToShow ? ZoneNameCharsToShow : trimmedZoneName.Length;
                return trimmedZoneName.Substring(0, charactersToShow);
            }
            return string.Empty;
        }

        #endregion

        #region "Private Methods"


        /// <summary>
        /// Two-step anchoring: pick a corner of the parent, then pin the matching corner of the
        /// child to it plus the offset. For parent (10,20)-(50,40), BottomRight to TopLeft, offset
        /// (2,-1) and an 8x6 tag, the tag spans (52,39)-(60,45).
        /// </summary>
        private void SetPositionForFirstChild(FixtureShapeConfiguration configuration,
               TextShape childShape, Rect parentShapeBounds)
        {
            double parenAlignmentTop = 0;
            double parenAlignmentLeft = 0;

            double childTextWidth = childShape.Right - childShape.Left;
            double childTextHeight = childShape.Bottom - childShape.Top;

            // Alignments other than the four corners leave the anchor at (0,0).
            switch (configuration.Alignment.ParentAlignmentPoint)
            {
                case ContentAlignment.TopLeft:
                    parenAlignmentTop = parentShapeBounds.Top;
                    parenAlignmentLeft = parentShapeBounds.Left;
                    break;
                case ContentAlignment.TopRight:
                    parenAlignmentTop = parentShapeBounds.Top;
                    parenAlignmentLeft = parentShapeBounds.Right;
                    break;
                case ContentAlignment.BottomLeft:
                    parenAlignmentTop = parentShapeBounds.Bottom;
                    parenAlignmentLeft = parentShapeBounds.Left;
                    break;
                case ContentAlignment.BottomRight:
                    parenAlignmentTop = parentShapeBounds.Bottom;
                    parenAlignmentLeft = parentShapeBounds.Right;
                    break;
            }

            // Width and height were measured before any edge moves, so the tag keeps its size; a
            // child alignment other than the four corners leaves the tag where it was.
            switch (configuration.Alignment.ChildAlignmentPoint)
            {
                case ContentAlignment.TopLeft:
                    childShape.Top = parenAlignmentTop + configuration.Alignment.OffsetY;
                    childShape.Left = parenAlignmentLeft + configuration.Alignment.OffsetX;
                    childShape.Bottom = childShape.Top + childTextHeight;
                    childShape.Right = childShape.Left + childTextWidth;
                    break;
                case ContentAlignment.TopRight:
                    childShape.Top = parenAlignmentTop + configuration.Alignment.OffsetY;
                    childShape.Right = parenAlignmentLeft + configuration.Alignment.OffsetX;
                    childShape.Bottom = childShape.Top + childTextHeight;
                    childShape.Left = childShape.Right - childTextWidth;
                    break;
                case ContentAlignment.BottomLeft:
                    childShape.Bottom = parenAlignmentTop + configuration.Alignment.OffsetY;
                    childShape.Left = parenAlignmentLeft + configuration.Alignment.OffsetX;
                    childShape.Top = childShape.Bottom - childTextHeight;
                    childShape.Right = childShape.Left + childTextWidth;
                    break;
                case ContentAlignment.BottomRight:
                    childShape.Bottom = parenAlignmentTop + configuration.Alignment.OffsetY;
                    childShape.Right = parenAlignmentLeft + configuration.Alignment.OffsetX;
                    childShape.Top = childShape.Bottom - childTextHeight;
                    childShape.Left = childShape.Right - childTextWidth;
                    break;
            }
        }

        /// <summary>
        /// A new row starts when index is at least MaxLoopPerRow and a multiple of it, e.g. indexes
        /// 3 and 6 for a row size of 3; other indexes continue the row from the previous sibling.
        /// </summary>
        private void SetPositionForNonFirstChild(TextShape previousSiblingShape, FixtureShapeConfiguration configuration,
            TextShape childShape, TextShape firstChild, int index, bool isBallastNum)
        {

            double childWidth = childShape.Right - childShape.Left;
            double childHeight = childShape.Bottom - childShape.Top;

            Dock siblingDock = configuration.Alignment.SiblingDock;
            switch (siblingDock)
            {
                case Dock.Right:
                    // On a row break the tag aligns with the row anchor's left edge; number tags
                    // go above it by the gap plus their height, other tags go below by the gap.
                    if (index >= configuration.MaxLoopPerRow && ((index % configuration.MaxLoopPerRow) == FloorPlanConstants.ZeroValue))
                    {
                        if(isBallastNum)
                            childShape.Top = firstChild.Top - configuration.Alignment.SiblingGap - childHeight;
                        else
                            childShape.Top = firstChild.Bottom + configuration.Alignment.SiblingGap;
                        childShape.Left = firstChild.Left;
                    }
                    else
                    {
                        // Within a row, e.g. a previous right edge of 30 and a gap of 1 put this
                        // tag's left edge at 31.
                        childShape.Left = previousSiblingShape.Right + configuration.Alignment.SiblingGap;
                    }
                    childShape.Right = childShape.Left + childWidth;
                    break;

                case Dock.Left:
                    // Mirror of the right-docked case: rows grow leftwards and row breaks align
                    // right edges.
                    if (index >= configuration.MaxLoopPerRow && ((index % configuration.MaxLoopPerRow) == FloorPlanConstants.ZeroValue))
                    {
                        if(isBallastNum)
                            childShape.Top = firstChild.Top - configuration.Alignment.SiblingGap - childHeight;
                        else
                            childShape.Top = firstChild.Bottom + configuration.Alignment.SiblingGap;
                        childShape.Right = firstChild.Right;
                    }
                    else
                    {
                        childShape.Right = previousSiblingShape.Left - configuration.Alignment.SiblingGap;
                    }
                    childShape.Left = childShape.Right - childWidth;
                    break;
            }

            // A row break keeps the top chosen above; otherwise the tag copies the previous
            // sibling's top so the row stays level.
            if (index >= configuration.MaxLoopPerRow && ((index % configuration.MaxLoopPerRow) == FloorPlanConstants.ZeroValue))
            {
                childShape.Bottom = childShape.Top + childHeight;
            }
            else
            {
                childShape.Top = previousSiblingShape.Top;
                childShape.Bottom = childShape.Top + childHeight;
            }
            
        }

        /// <summary>
        /// Operation to update the swith leg ballast number shape style
        /// </summary>
        /// <param name="zonable"></param>
        /// <param name="ballastNumberTextShape"></param>
        private void UpdateBallastNumberShapeStyle(IZonable zonable, TextShape ballastNumberTextShape)
        {
            // HVAC switch legs all share one fixed style; other tags are coloured per zonable.
            SwitchLegStyleVO baseShapeStyle = (drawingStrategyData.SwitchlegDrawingType == SwitchlegDrawingType.HVAC) ? switchLegStyleProvider.GetHVACStyle() : switchLegStyleProvider.GetBallastNumberAndLoopNameStyle(zonable);
            ballastNumberTextShape.FillBrush = new SolidColorBrush(baseShapeStyle.Background);
            ballastNumberTextShape.TextForegroundColor = baseShapeStyle.Foreground;
        }

        /// <summary>
        /// Add highlight shape on ballast for fixture assignment's switch leg type.
        /// </summary>
        /// <param name="load">Underneath domain object of the ballast</param>
        private void AddAssignmentOnBallast(ProjectDomainObjectBase load)
        {
            // The indexer throws KeyNotFoundException, so the tag must already be in
            // BallastNumberTextList, as AddBallastNumberShape ensures.
            TextShape ballastShape = this.BallastNumberTextList[load];
            // The highlight starts from the tag's current bounds; UpdateAssignmentOnBallast moves
            // it once the tag is placed.
            RectangleData loadData = ballastShape.GetShapeData() as RectangleData;
            // Tags on the HVAC layer get the plain highlight layer; all others get the front
            // variant.
            var itemLayerType = ballastShape.LayerType == LayerType.SwitchLegHVAC ? LayerType.FixtureInSwitchlegHighlight : LayerType.FixtureInSwitchlegHighlightFront;
            var color = FloorPlanShapeConfigurationManager.Instance.PowerDrawnShapeConfiguration.ColorName.FillColor;
            var ballastHighlightedShape = DrawingShapeCreator.CreateBallastHighlightedShape(loadData, color, itemLayerType);
            ballastHighlightedShape.SupportedFeatureType = SupportedFeatureTypeExtensions.GetAllShapeTransfroms();
            // Throws if this load already has a highlight.
            this.BallastHighlightedShapes.Add(load, ballastHighlightedShape);
        }

        /// <summary>
        /// Update the ballast highlight shape position if exist else add and position it
        /// </summary>
        /// <param name="switchLeg">Ballast number shape's fixture underneath domain object</param>
        private void UpdateAssignmentOnBallast(ProjectDomainObjectBase switchLeg)
        {
            // Does nothing unless both the tag and its highlight exist.
            if (this.BallastNumberTextList.ContainsKey(switchLeg) && this.BallastHighlightedShapes.ContainsKey(switchLeg))
            {
                var ballastShapeBounds = (RectangleData)this.BallastNumberTextList[switchLeg].GetShapeData();
                var ballastHighLightedShape = this.BallastHighlightedShapes[switchLeg];
                var lineWidth = ballastHighLightedShape.GetShapeData().LineWidth;
                // Insets the box by half its stroke so the stroke stays inside the tag, e.g. a tag
                // from 10 to 30 with line width 2 gives a box from 11 to 29.
                var left = ballastShapeBounds.Left + lineWidth / 2;
                var top = ballastShapeBounds.Top + lineWidth / 2;
                var right = ballastShapeBounds.Right - lineWidth / 2;
                var bottom = ballastShapeBounds.Bottom - lineWidth / 2;

                ballastHighLightedShape.Left = left;
                ballastHighLightedShape.Top = top;
                ballastHighLightedShape.Right = right;
                ballastHighLightedShape.Bottom = bottom;
                // Removed before being added again so the highlight appears only once among the
                // children, however many times the layout reruns.
                if (this.Shape.ChildShapes.Contains(ballastHighLightedShape))
                {
                    this.Shape.RemoveShape(ballastHighLightedShape);
                }
                this.Shape.AddShape(ballastHighLightedShape, ChildRelationType.DirectChild);
            }
        }

        /// <summary>
        /// Method to get created ballast number text shape
        /// </summary>
        /// <returns>ballast number textshape</returns>
        private TextShape AddBallastNumberTextShape(ProjectDomainObjectBase projectDomainObject)
        {
            string ballastNameToShow = string.Empty;
            var switchleg = projectDomainObject as SwitchLeg;
            // For a ghost image that supports fixtures in a circuit, a non-switch-leg or
            // single-fixture switch leg shows the parent Area's first available load name instead
            // of its own name.
            if (drawingType == DrawingType.DrawingForGhostImage && this.drawingStrategyData.SupportFixtureInCircuit)
            {
                if (switchleg == null || switchleg.CanAllowSingleFixtureOnly)
                {
                    ballastNameToShow = LoadNameHelper.GetFirstAvailableLoadName(projectDomainObject.BelridorParent as Area);
                }
                else
                {
                    ballastNameToShow = projectDomainObject.Name;
                }
            }
            else
            {
                ballastNameToShow = projectDomainObject.Name;
            }
            var ballastNumberConfiguration = switchLegStyleProvider.BallastNumberConfig;

            RectangleData ballastNumTextRect = new RectangleData();
            // Starts with white text; the real colours are set later by
            // UpdateBallastNumberShapeStyle.
            TextShape ballastNumberTextShape = new TextShape(ballastNumTextRect, ballastNameToShow, Colors.White,
               ballastNumberConfiguration.Padding, ballastNumberConfiguration.Font.FontSize, ballastNumberConfiguration.Font.Typeface);
            ballastNumberTextShape.BorderColor = Colors.White;
            ballastNumTextRect.LineWidth = 0.1;
            ballastNumberTextShape.SupportedFeatureType = SupportedFeatureTypeExtensions.GetAllShapeTransfroms();
            // Interactive features are added only for grouped switch legs on a normal drawing with
            // individual-load interaction enabled.
            if (switchleg != null && switchleg.GetAssociatedSwitchLegGroups().Any() && this.drawingType != DrawingType.DrawingForGhostImage
                && this.drawingStrategyData.CanInteractWithIndividualLoads)
            {
                // Adds selection, connection, child, zoning and daylight flags on top of the
                // transform flags already set.
                ballastNumberTextShape.SupportedFeatureType |=
                    (ballastNumberTextShape.SupportedFeatureType | SupportedFeatureType.SelectableChild | SupportedFeatureType.Connection
                    | SupportedFeatureType.Child | SupportedFeatureType.Zoning | SupportedFeatureType.Daylight);
            }
            // Layer choice: ghost tags share the shape's layer; HVAC drawings and old-style
            // fixtures use the HVAC layer; everything else uses the loop layer.
            if (drawingType == DrawingType.DrawingForGhostImage)
            {
                ballastNumberTextShape.LayerType = Shape.LayerType;
            }
            else if (this.drawingStrategyData.SwitchlegDrawingType== SwitchlegDrawingType.HVAC
                || (ParentGraphicalItem != null && ParentGraphicalItem.GraphicalItemType == GraphicalItemType.Fixture && !drawingStrategyData.IsNewStyleFixture))
            {
                ballastNumberTextShape.LayerType = LayerType.SwitchLegHVAC;
            }
            else
            {
                //TargetFixtureInSwitchLegAssembly has a lower priority than SwitchLeg/Loop. A direct child of Switchleg will have a higher priority
                //and that is the reason for adding zoom to LayerType.
                ballastNumberTextShape.LayerType = LayerType.SwitchLegLoop; 
            }

            // Outside these cases the tag is returned without being attached, and the caller
            // decides where it goes.
            if ((this.ParentGraphicalItem != null && this.mergeFixtureShape == null) || (this.ParentGraphicalItem==null && drawingType== DrawingType.DrawingForGhostImage))
            {
                this.Shape.AddShape(ballastNumberTextShape, ChildRelationType.DirectChild);
            }



            return ballastNumberTextShape;
        }

        /// <summary>
        /// Operation to set position for merge shape
        /// </summary>
        /// <param name="isSource">source/target flag</param>
        private void SetPositionForMerge(bool isSource, RectangleData referenceRectangle)
        {
            // The source side draws one row above the reference: source tags, the merge icon, then
            // target tags. The target side lays out its own number tags instead.
            double loadWidth = 0;
            double loadHeight = 0;
            double leftShift;
            double top;
            if (isSource)
            {
                var sourceShapeList = GetMergeShapes(drawingStrategyData.SourceFixtures);
                var targetShapeList = GetMergeShapes(drawingStrategyData.TargetFixtures);

                // Both lists must be non-empty; otherwise nothing is drawn on the source side.
                if (sourceShapeList.Any() && targetShapeList.Any())
                {
                    Rectangle mergeIconShape = GetMergeIconShape();
                    loadWidth = sourceShapeList[0].DrawingRectangle.Width;
                    loadHeight = sourceShapeList[0].DrawingRectangle.Height;
                    // With the reference at left 100 and top 50 and 10x8 tags, the row top is 39
                    // and the first source tag spans 95 to 105.
                    top = referenceRectangle.Top - loadHeight - 3;
                    leftShift = referenceRectangle.Left - loadWidth / 2;
                    sourceShapeList.ForEach(sourceShape =>
                    {
                        loadWidth = sourceShape.DrawingRectangle.Width;
                        loadHeight = sourceShape.DrawingRectangle.Height;
                        sourceShape.Left = leftShift;
                        sourceShape.Top = top;
                        sourceShape.Right = sourceShape.Left + loadWidth;
                        sourceShape.Bottom = sourceShape.Top + loadHeight;
                        this.Shape.AddShape(sourceShape, ChildRelationType.DirectChild);
                        // Each tag starts where the previous one ended, so with 10-wide tags the
                        // second source tag spans 105 to 115.
                        leftShift += loadWidth;
                    });

                    // Merge icon between the source and target shapes
                    var mergeIconbackgroundRectangle = new Rectangle();
                    // Background for the icon slot; its height comes from the last source tag laid
                    // out.
                    mergeIconbackgroundRectangle.FillColor = Color.FromRgb(0x17, 0x7c, 0x60);
                    mergeIconbackgroundRectangle.BorderColor = Colors.Transparent;
                    mergeIconbackgroundRectangle.LineWidth = 0;
                    mergeIconbackgroundRectangle.Left = leftShift;
                    mergeIconbackgroundRectangle.Top = top;
                    mergeIconbackgroundRectangle.Right = leftShift + MergeIconRectangleWidth;
                    mergeIconbackgroundRectangle.Bottom = top + loadHeight;
                    mergeIconbackgroundRectangle.SupportedFeatureType = SupportedFeatureTypeExtensions.GetAllShapeTransfroms();
                    this.Shape.AddShape(mergeIconbackgroundRectangle, ChildRelationType.DirectChild);

                    // Continuing the example, the arrow spans 117 to 125 across and 41 to 45 down,
                    // and target tags start at 127.
                    mergeIconShape.Left = leftShift + MergeIconArrowPadding;
                    mergeIconShape.Top = top + MergeIconArrowPadding;
                    mergeIconShape.Right = mergeIconShape.Left + MergeIconArrowWidth;
                    mergeIconShape.Bottom = mergeIconShape.Top + loadHeight - MergeIconArrowPadding * 2;
                    this.Shape.AddShape(mergeIconShape, ChildRelationType.DirectChild);
                    leftShift += MergeIconRectangleWidth;

                    targetShapeList.ForEach(targetShape =>
                    {
                        loadWidth = targetShape.DrawingRectangle.Width;
                        loadHeight = targetShape.DrawingRectangle.Height;
                        targetShape.Left = leftShift;
                        targetShape.Top = top;
                        targetShape.Right = targetShape.Left + loadWidth;
                        targetShape.Bottom = targetShape.Top + loadHeight;
                        this.Shape.AddShape(targetShape, ChildRelationType.DirectChild);
                        leftShift += loadWidth;
                    });
                }
            }
            else
            {
                // The target side reuses the normal tag layout with highlights turned off,
                // converting the reference rectangle to a Rect.
                UpdateBallastNumberPositionAndStyle(new Rect(new System.Windows.Point(referenceRectangle.Left,
                           referenceRectangle.Top), new System.Windows.Point(referenceRectangle.Right,
                           referenceRectangle.Bottom)), false);
            }
        }

        /// <summary>
        /// Builds fresh, fully styled tags on every call, leaving out any switch leg with a fixture
        /// assignment whose fixture is a smart-load fixture.
        /// </summary>
        private List<TextShape> GetMergeShapes(List<SwitchLeg> switchLegs)
        {
            List<TextShape> shapesForMerge = new List<TextShape>();
            // An empty list gives an empty result; the list itself must not be null.
            if (switchLegs.Any())
            {
                switchLegs.ForEach(switchLeg =>
                {
                    if (!switchLeg.GetFixtureAssignments().Any(fixture => fixture.AssignedFixture.IsSmartLoadFixture))
                    {
                        shapesForMerge.Add(GetLoadNumberTextShape(switchLeg));
                    }
                });
            }

            return shapesForMerge;
        }
        /// <summary>
        /// Builds one framed group centred on the given x: the caption on top, and below it the
        /// source tags, arrow and target tags.
        /// </summary>
        private void SetPostionForCrossFloorMergeText(double top, double left, ChildRelationType addBehaviorType, TextShape crossfloorTextShape)
        {
            var mergeShapeBackground = new Rectangle();
            mergeShapeBackground.FillColor = Color.FromRgb(0x17, 0x7c, 0x60);
            mergeShapeBackground.BorderColor = Color.FromRgb(147, 147, 149);
            mergeShapeBackground.LineWidth = 1.0;
            var sourceShapeList = GetMergeShapes(drawingStrategyData.SourceFixtures);
            Rectangle mergeIconShape = GetMergeIconShape();
            var targetShapeList = GetMergeShapes(drawingStrategyData.TargetFixtures);
            var sourceWidth = sourceShapeList.Sum(mergeShape =>
            {
                return mergeShape.DrawingRectangle.Width;
            });
            // Source width includes the icon slot, so the row width is the source widths plus 12
            // plus the target widths.
            sourceWidth += MergeIconRectangleWidth;
            var targerWidth = targetShapeList.Sum(mergeTargetShape =>
            {
                return mergeTargetShape.DrawingRectangle.Width;
            });
            // Indexing the first source tag throws when every source switch leg was filtered out,
            // so at least one source tag is required.
            var sourceHeight = sourceShapeList[0].DrawingRectangle.Height;
            var shapeWidth = crossfloorTextShape.DrawingRectangle.Width;
            var shapeHeight = crossfloorTextShape.DrawingRectangle.Height;
            // Height is caption plus tag height plus two margins, e.g. 16 + 8 + 10 = 34.
            var height = shapeHeight + sourceHeight + CrossFloorText_MergeIconDifference * 2;
            // Width is the wider of the caption and the row plus two margins, e.g. a 60-wide
            // caption against a 42-wide row gives 70.
            var width = shapeWidth > sourceWidth + targerWidth ? shapeWidth : sourceWidth + targerWidth;
            width += CrossFloorText_MergeIconDifference * 2;
            mergeShapeBackground.Left = left - (width / 2);
            // Continuing the example with top 100 and centre x 200: the background spans 165 to
            // 235 across and 104.25 to 138.25 down.
            mergeShapeBackground.Top = top + height / 8;
            mergeShapeBackground.Right = mergeShapeBackground.Left + width;
            mergeShapeBackground.Bottom = mergeShapeBackground.Top + height;

            crossfloorTextShape.Left = left - shapeWidth / 2;
            crossfloorTextShape.Top = mergeShapeBackground.Top;
            crossfloorTextShape.Right = crossfloorTextShape.Left + shapeWidth;
            crossfloorTextShape.Bottom = crossfloorTextShape.Top + shapeHeight;

            var shapesToAdd = new List<IDrawableShape>();
            shapesToAdd.Add(crossfloorTextShape);
            // The row is centred on the same x, e.g. 200 minus 42/2 gives 179; its top is the
            // caption bottom plus half a margin.
            Double leftShift = left - ((sourceWidth + targerWidth) / 2);
            double loadWidth = 0;
            double loadHeight = 0;
            double top1 = crossfloorTextShape.Bottom + CrossFloorText_MergeIconDifference / 2;
            sourceShapeList.ForEach(sourceShape =>
            {
                loadWidth = sourceShape.DrawingRectangle.Width;
                loadHeight = sourceShape.DrawingRectangle.Height;
                sourceShape.Left = leftShift;
                sourceShape.Top = top1;
                sourceShape.Right = sourceShape.Left + loadWidth;
                sourceShape.Bottom = sourceShape.Top + loadHeight;
                shapesToAdd.Add(sourceShape);
                leftShift += loadWidth;
            });

            // No separate icon background is drawn here; the arrow sits directly on the group
            // background.
            mergeIconShape.Left = leftShift + MergeIconArrowPadding;
            mergeIconShape.Top = top1 + MergeIconArrowPadding;
            mergeIconShape.Right = mergeIconShape.Left + MergeIconArrowWidth;
            mergeIconShape.Bottom = mergeIconShape.Top + loadHeight - MergeIconArrowPadding * 2;
            shapesToAdd.Add(mergeIconShape);
            leftShift += MergeIconRectangleWidth;

            targetShapeList.ForEach(targetShape =>
            {
                loadWidth = targetShape.DrawingRectangle.Width;
                loadHeight = targetShape.DrawingRectangle.Height;
                targetShape.Left = leftShift;
                targetShape.Top = top1;
                targetShape.Right = targetShape.Left + loadWidth;
                targetShape.Bottom = targetShape.Top + loadHeight;
                shapesToAdd.Add(targetShape);
                leftShift += loadWidth;
            });

           // The background becomes the frame of a composite holding the caption and all tags,
           // added on the information layer with the caller's relation type.
           var merge = new CompositeShape(mergeShapeBackground, shapesToAdd, UIElementShapeType.ReferenceText);
            merge.LineWidth = 1.0;
            merge.LayerType = LayerType.FloorPlanInformation;
            this.Shape.AddShape(merge, addBehaviorType);
        }
        /// <summary>
        /// Builds a detached tag already coloured and placed on the shape's layer; callers set its
        /// position.
        /// </summary>
        private TextShape GetLoadNumberTextShape(IZonable zonable)
        {
            var ballastNumberConfiguration = switchLegStyleProvider.BallastNumberConfig;
            TextShape ballastNumberTextShape = new TextShape(new RectangleData(), zonable.Name, Colors.White,
                ballastNumberConfiguration.Padding, ballastNumberConfiguration.Font.FontSize, ballastNumberConfiguration.Font.Typeface);
            ballastNumberTextShape.BorderColor = Colors.White;
            ballastNumberTextShape.LineWidth = .1;
            ballastNumberTextShape.LayerType = this.Shape.LayerType;
            ballastNumberTextShape.SupportedFeatureType = SupportedFeatureTypeExtensions.GetAllShapeTransfroms();
            SwitchLegStyleVO baseShapeStyle = switchLegStyleProvider.GetBallastNumberAndLoopNameStyle(zonable);
            ballastNumberTextShape.FillBrush = new SolidColorBrush(baseShapeStyle.Background);
            ballastNumberTextShape.TextForegroundColor = baseShapeStyle.Foreground;
            return ballastNumberTextShape;
        }

        private Rectangle GetMergeIconShape()
        {
            XAMLIconProvider iconProvider = new XAMLIconProvider();
            #region Magic String Comment : MergeIcon
            // Clone gives each merge icon its own brush instance.
            Brush mergeIcon = iconProvider.GetCanvasImage(new ControlStaticImageParam("MergeIcon")).Image.Clone();
            #endregion
            Rectangle shape = new Rectangle()
            {
                FillBrush = mergeIcon,
                BorderColor = Colors.Transparent,
                SupportedFeatureType = SupportedFeatureTypeExtensions.GetAllShapeTransfroms()
            };
            return shape;
        }

        /// <summary>
        /// Creates and attaches a caption only when none is passed in; an existing caption is left
        /// as it is.
        /// </summary>
        private void SetPostionForCrossFloorText(double top, double left, ChildRelationType addBehaviorType, TextShape floorTextShape = null)
        {
            if (floorTextShape == null)
            {
                floorTextShape = GetCrossFloorShape();
                floorTextShape.FillColor = Color.FromRgb(0x17, 0x7c, 0x60);
                floorTextShape.BorderColor = Color.FromRgb(147, 147, 149);
                floorTextShape.LineWidth = 1;
                floorTextShape.SupportedFeatureType = SupportedFeatureType.ToolTip;
                floorTextShape.LayerType = LayerType.FloorPlanInformation;
                // Centres the caption horizontally on the given x and moves it down by half its
                // height from the given top.
                var shapeWidth = floorTextShape.DrawingRectangle.Width;
                var shapeHeight = floorTextShape.DrawingRectangle.Height;
                floorTextShape.Left = left - shapeWidth / 2;
                floorTextShape.Top = top + shapeHeight / 2;
                floorTextShape.Right = floorTextShape.Left + shapeWidth;
                floorTextShape.Bottom = floorTextShape.Top + shapeHeight;
                this.Shape.AddShape(floorTextShape, addBehaviorType);
            }
            
        }

        /// <summary>
        /// Caption with fixed styling: padding 4,2,4,2, size 11 and a light Arial typeface set
        /// after construction; its text is empty outside cross-floor mode.
        /// </summary>
        private TextShape GetCrossFloorShape()
        {
            var floorTextShape = new TextShape(new RectangleData(), SourceFloorText, Colors.White,
                new Thickness(4, 2, 4, 2), 11, null);
            var typeface = new Typeface(
            new FontFamily("Arial"),
            System.Windows.FontStyles.Normal,
            System.Windows.FontWeights.Light,
            System.Windows.FontStretches.Normal
            );
            floorTextShape.FontSize = 11;
            floorTextShape.TextTypeFace = typeface;
            floorTextShape.SupportedFeatureType = SupportedFeatureType.None;
            floorTextShape.LayerType = LayerType.FloorPlanInformation;
            return floorTextShape;
        }

        #endregion
    }
}
