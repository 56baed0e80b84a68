/*
 * Draws a shade fixture as one composite shape made of a circular drive, a polyline whose segments
 * are the fabric panels, a rectangular coupler at each joint, one measurement label per panel,
 * optional drapery track brushes and a spinning validation indicator. Panel points are stored
 * unrotated on a horizontal line that starts at the drive, and the shape's rotation angle turns
 * them onto the canvas, so most methods project or rotate points through GetPointWithoutRotation
 * and the centroid. Interactive drawing calls AddNewFabricPanel, UpdateLastFabricPanel and
 * RevertLastFabricPanel, which change the polyline points and then call RefreshDrawingOnCanvas.
 * Whenever IsChildShapeRecreationRequired is set, AddChildShapes discards every child and rebuilds
 * it from the parent item's stored points. Property-change handlers on the shape, its parent item
 * and the floor plan image keep callouts, layers, colors and scaled lengths up to date.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.FloorPlan.Drawing.Providers;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.Infrastructure.Services;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.FloorPlan.Drawing.Strategies
{
    /// <summary>
    /// Drawing strategy for one shade switch leg; it also implements IAnimatable so that selection
    /// clicks shrink and regrow the drive, panels and couplers.
    /// </summary>
    public class ShadeSwitchLegDrawingStrategy : DrawingStrategyBase, IAnimatable
    {
        #region Private Variables
        /// <summary>
        /// Read once from the configuration singleton when the strategy is created; the coupler
        /// settings give the size and colors of each joint rectangle.
        /// </summary>
        private ShadeShapeConfiguration couplerConfig = Singleton<FloorPlanShapeConfigurationManager>.Instance.CouplerConfiguration;

        /// <summary>
        /// Border color and width of the panel polyline, plus the font, padding and colors of the
        /// measurement labels.
        /// </summary>
        private ShadeShapeConfiguration fabricPanelConfig = Singleton<FloorPlanShapeConfigurationManager>.Instance.ShadeFabricPanelConfiguration;

        /// <summary>
        /// Drive size and colors; its width also sets ShadeMotorRadius and therefore the snapping
        /// bounds.
        /// </summary>
        private ShadeShapeConfiguration shadeDriveConfig = Singleton<FloorPlanShapeConfigurationManager>.Instance.ShadeDriveConfiguration;

        /// <summary>
        /// Size, colors and stroke width of the spinning validation indicator.
        /// </summary>
        private ShadeShapeConfiguration validationIndicatorConfig = Singleton<FloorPlanShapeConfigurationManager>.Instance.ShadeValidationIndicatorConfiguration;

        /// <summary>
        /// The drive ellipse; it is null until AddChildShapes runs and after disposal, which is why
        /// the animation and connection-point code checks it first.
        /// </summary>
        private Ellipse motorShape;

        /// <summary>
        /// Exists only while the parent's validation state is NearSwitchLegCapacity;
        /// UpdateOuterRectangleCoordinatesWithChildShape leaves it out of the outer bounds.
        /// </summary>
        private CompositeShape validationIndicator;

        /// <summary>
        /// Panel polyline. Point 0 is the drive's left-top point and also serves as the centroid,
        /// and every point is stored unrotated with the centroid's Y. Each pair of neighbouring
        /// points is one panel, so N points mean N - 1 panels, and while drawing the last point is
        /// the one being dragged.
        /// </summary>
        private PolyLine fabricPanels;

        /// <summary>
        /// One coupler per interior polyline point, kept in point order; RevertLastFabricPanel
        /// removes from the end.
        /// </summary>
        private List<IDrawableShape> couplerShapes;

        /// <summary>
        /// One text label per panel, kept in segment order; AddChildShapes pairs entry i with
        /// segment i when it repositions them.
        /// </summary>
        private List<IDrawableShape> measurementShapes;

        /// <summary>
        /// Set only for drape fixtures; while it is null, no drapery track brush is painted on the
        /// panels.
        /// </summary>
        private ShadeDrapeConfiguration drapeConfiguration;

        /// <summary>
        /// Upper limit on the number of panels for this fixture, checked in IsLastPanelValid before
        /// another panel may be started.
        /// </summary>
        private int maximumAllowedPanels;

        /// <summary>
        /// Floor plan image whose scale changes are currently watched; null while none is.
        /// </summary>
        private FloorPlanImage hookedFloorPlanImage;
        #endregion

        #region Constructors
        /// <summary>
        /// Fixture-dependent limits are read here, while the shape itself is supplied later through
        /// the base class. The lists start empty so the refresh, revert and animation code can
        /// always enumerate them.
        /// </summary>
        public ShadeSwitchLegDrawingStrategy(DrawingType drawingType, ShadeFixture shadeFixture)
           : base(null, drawingType)
        {
            maximumAllowedPanels = DomainObjectUtilities.GetMaxNumberOfPanelsInShade(shadeFixture);
            couplerShapes = new List<IDrawableShape>();
            measurementShapes = new List<IDrawableShape>();
            if (shadeFixture.ShadeGroupType.Equals(ShadeGroupType.AlenaDrapery))
            {
                drapeConfiguration = Singleton<FloorPlanShapeConfigurationManager>.Instance.ShadeDrapeConfiguration;
            }
        }

        /// <summary>
        /// Half the configured drive width; for example, a width of 20 gives a radius of 10.
        /// </summary>
        private double ShadeMotorRadius
        {
            get { return this.shadeDriveConfig.ShapeDimension.Width / 2; }
        }
        #endregion

        #region Public Functions and Overloads
        /// <summary>
        /// Returns the central point of the Shade device.
        /// </summary>
        public override Point GetCentroid()
        {
            // Falls back to (0,0) until a panel polyline exists. Because the first panel point is
            // the drive's left-top point, the rotations of labels, the connection point and the
            // anchor point all pivot there.
            Point centroidPoint = new Point();

            if (fabricPanels != null)
            {
                centroidPoint = fabricPanels.ShapeData.Points[0];
            }

            return centroidPoint;
        }

        /// <summary>
        /// Returns the maximum outer Geometry of the shade fixture
        /// </summary>
        /// <param name="geometryType">Type of geometry to be captured</param>
        public override Geometry GetShapeGeometry(ShapeGeometryTypes geometryType = ShapeGeometryTypes.CompleteShapeGeometry)
        {
            // Returns only the drive ellipse's geometry, whatever geometry type is requested, so
            // callers get the drive outline and not the panels.
            return motorShape.GetShapeGeometry();
        }

        /// <summary>
        /// This method refreshes the drawing on screen or on the supplied drawing context; if the drawing context is not null
        /// </summary>
        /// <param name="drawingContext">Drawing context passed for drawing</param>
        /// <param name="fillBrush">Fill color to draw the Shapes</param>
        public override void RefreshDrawing(DrawingContext drawingContext, Brush fillBrush)
        {
            // AddChildShapes runs first because the children must exist and be current before the
            // outer rectangle is measured. The outer rectangle is then drawn on the given context,
            // and each child refreshes itself.
            AddChildShapes();

            UpdateOuterRectangleCoordinatesWithChildShape();
            ((Belridor.Gulliver.FloorPlan.Drawing.Shapes.Rectangle)Shape.Shape).Draw(drawingContext);

            foreach (IDrawableShape childShape in Shape.ChildShapes)
            {
                childShape.RefreshDrawing();
            }
        }

        /// <summary>
        /// Returns the point for the specified shape point type
        /// </summary>
        /// <param name="shapePointType">shape point type for which points needs to be retrieved</param>
        public override Point GetShapePointFor(ShapePointTypes shapePointType = ShapePointTypes.Default)
        {
            // The Connection point is the drive center rotated about the centroid by the shape's
            // rotation angle, which is where the drive actually appears; it stays (0,0) while the
            // drive does not exist. Every other point type is handled by the base class.
            Point pointForDriveToDriveLine = new Point();

            if (shapePointType == ShapePointTypes.Connection)
            {
                if (motorShape != null)
                {
                    pointForDriveToDriveLine = DrawingUtilityFactory.GetDrawingUtility.RotatePointAroundAnotherPoint(
                                            this.motorShape.Center,
                                            this.GetCentroid(),
                                            this.Shape.ShapeData.RotationAngle);
                }
            }
            else
            {
                pointForDriveToDriveLine = base.GetShapePointFor(shapePointType);
            }

            return pointForDriveToDriveLine;
        }

        /// <summary>
        /// Returns the rotation anchor point
        /// </summary>
        public override Point GetRotationAnchorPoint()
        {
            // Places the rotation anchor half a tracker width past the last panel point, on the
            // centroid's horizontal line, so the handle sits just beyond the far end of the
            // fabric. Example: last point X 300, tracker width 10 and centroid Y 50 give (305,
            // 50). This getter also sets AnchorAlignment to Right as a side effect, and without
            // panels the base anchor is used.
            if (fabricPanels != null && fabricPanels.ShapeData.Points.Count > 0)
            {
                this.Shape.AnchorAlignment = AnchorAlignment.Right;
                return new Point(this.fabricPanels.ShapeData.Points.Last().X +
                            Singleton<FloorPlanShapeConfigurationManager>.Instance.TrackerShapeConfiguration.ShapeDimension.Width / 2,
                            this.GetCentroid().Y);
            }

            return base.GetRotationAnchorPoint();
        }

        /// <summary>
        /// Property changed of shade callout shape
        /// </summary>
        private void ShadeCalloutShape_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Moving the callout changes data the parent item keeps, so the parent is asked to
            // update its graphical data.
            if (e.PropertyName == "Position")
            {
                this.Shape.ParentGraphicalItem.UpdateGraphicalData(false);
            }
        }

        /// <summary>
        /// Event handler to be triggered when Shape property is changed
        /// </summary>
        protected override void Shape_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The base handling runs first so the base state is current before this strategy
            // reacts.
            base.Shape_PropertyChanged(sender, e);

            if (e.PropertyName == "ParentGraphicalItem")
            {
                // True when the shape has just been detached. The hook call below then
                // unsubscribes instead of subscribing, releasing the image watched before the
                // detach.
                bool notifyCameFromNullParentGraphicalItem = this.Shape.ParentGraphicalItem == null;
                // A new parent brings its own stored panel points, so this flag makes the next
                // AddChildShapes rebuild every child instead of only moving the labels.
                this.Shape.IsChildShapeRecreationRequired = true;
                this.RefreshDrawingOnCanvas();
                this.HookPropertyChange(notifyCameFromNullParentGraphicalItem);

                GraphicalShadeSwitchLeg shadeLeg = this.Shape.ParentGraphicalItem as GraphicalShadeSwitchLeg;
                if (shadeLeg != null)
                {
                    // An undefined operator side is resolved once through the drive-side provider;
                    // GetShadeFabricPanelsWidths later orders the widths by this side.
                    if (shadeLeg.AssociatedDomainObject.OperatorSideType == OperatorSideType.UNDEFINED)
                    {
                        shadeLeg.AssociatedDomainObject.OperatorSideType = Singleton<ShadeDriveSideProvider>.Instance.GetOperatorSideType(this.Shape, null);
                    }

                    // Adds or removes the validation indicator to match the new parent's current
                    // state.
                    this.UpdateShadeValidationShape();
                }

                return;
            }

            if (e.PropertyName == "IsSelected")
            {
                // Measurement labels are visible only while the shade is selected.
                bool isSelected = this.Shape.IsSelected;
                this.ShowHideMeasurementShape(isSelected);
                return;
            }

            if (e.PropertyName == "IsDisposed")
            {
                // Unsubscribes from the floor plan image so a disposed shape no longer reacts to
                // scale changes.
                this.HookPropertyChange(true);
            }
        }

        /// <summary>
        /// Function to be called on dispose of the shape, release all the resources held here
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                measurementShapes = null;
                couplerShapes = null;
                motorShape = null;
                validationIndicator = null;

                // Callouts are separate dependent shapes, so they are deleted here explicitly. The
                // list is copied with ToList first so the dependent collection can change while
                // each callout is deleted.
                this.Shape.DependentShapes.ToList().ForEach((shape) =>
                {
                    if (shape.LayerType.IsLayerForEDUCallout())
                    {
                        shape.DeleteShape();
                    }
                });

                // Stops listening to floor plan image scale changes.
                HookPropertyChange(true);
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Returns the bounding rectangle of the shade based on shape bounds type
        /// </summary>
        /// <param name="shapeBoundsType">shape bounds type for which shape bounds need to be retrieved</param>
        public override RectangleData GetBounds(ShapeBoundsTypes shapeBoundsType = ShapeBoundsTypes.Default)
        {
            if (shapeBoundsType == ShapeBoundsTypes.Snapping)
            {
                // For snapping, a square two drive radii wide centred on the centroid is used
                // instead of the full extent. Example: radius 10 at centroid (100, 50) gives left
                // 90, right 110, top 40 and bottom 60. Every other bound type comes from the base
                // class.
                Point centroid = GetCentroid();

                return new RectangleData()
                {
                    Top = centroid.Y - this.ShadeMotorRadius,
                    Bottom = centroid.Y + this.ShadeMotorRadius,
                    Left = centroid.X - this.ShadeMotorRadius,
                    Right = centroid.X + this.ShadeMotorRadius,
                };
            }

            return base.GetBounds(shapeBoundsType);
        }

        /// <summary>
        /// Handles the transform update.
        /// </summary>
        public override void HandleTransformUpdate()
        {
            base.HandleTransformUpdate();
            // The spinning indicator is tied to the connection point, so its center and animation
            // are rebuilt after the base class applies a move or rotation.
            UpdateValidationIndicatorAnimation();
        }
        #endregion

        #region Private and Internal methods

        #region Internal Functions

        /// <summary>
        /// Function to be called when dragging the end point
        /// </summary>
        internal void AddNewFabricPanel(Point newPoint)
        {
            // The first call only creates the polyline with two identical points at the drive
            // start, which is one zero-width panel whose end the user then drags; nothing is
            // validated yet.
            if (this.fabricPanels == null)
            {
                PointData pointData = new PointData();
                Point firstPointFromDrive = this.GetFirstPointFromDrive();
                pointData.Points.Add(firstPointFromDrive);
                pointData.Points.Add(firstPointFromDrive);
                this.AddShadeFabricPanels(pointData);
                return;
            }

            // Do not include the preview point to decide if the last fabric panel is valid or not
            bool isLastPanelValid = IsLastPanelValid(newPoint);

            // An invalid last panel, meaning too many panels or a width that yields a warning,
            // leaves everything unchanged, so the click adds no panel.
            if (isLastPanelValid)
            {
                // Sets a flat end cap on the outer shape; AddChildShapes copies the outer end cap
                // onto the polyline on later refreshes.
                ((ShapeData)this.Shape.ShapeData).EndLineCap = PenLineCap.Flat;

                Point firstPoint = fabricPanels.ShapeData.Points.First();
                // While only the first panel exists, the direction of the click fixes the shade's
                // rotation angle, and later panels follow that angle.
                if (fabricPanels.ShapeData.Points.Count == 2)
                {
                    this.LockShadeRotationAngle(newPoint);
                }

                // The click is projected onto the horizontal line through the centroid at the same
                // distance, which is how all points are stored. Example: centroid (0,0) and click
                // (30,40) give (50,0).
                Point pointWithoutRotation = GetPointWithoutRotation(newPoint);

                if (fabricPanels.ShapeData.Points.Count >= 2)
                {
                    // The dragged end point is fixed at the projected click, a coupler is placed
                    // at that joint, and the label of the finished panel is recalculated.
                    this.fabricPanels.ShapeData.Points[this.fabricPanels.ShapeData.Points.Count - 1] = pointWithoutRotation;
                    this.AddCouplerShape(this.fabricPanels.ShapeData.Points[this.fabricPanels.ShapeData.Points.Count - 1]);
                    this.UpdateLastMeasurementTextPosition(fabricPanels);
                }

                // A new point at the same position starts the next, zero-width panel, which
                // UpdateLastFabricPanel then drags, and its label is created right away. Because
                // the projection keeps the centroid's Y, using firstPoint.Y gives the same point.
                fabricPanels.AddPoint(new Point(pointWithoutRotation.X, firstPoint.Y));
                this.AddFabricPanelMeasurementShape(fabricPanels.ShapeData.Points[fabricPanels.ShapeData.Points.Count - 2], fabricPanels.ShapeData.Points.Last());
                RefreshDrawingOnCanvas();
            }
        }

        /// <summary>
        /// Function to be called when dragging the end point
        /// </summary>
        internal bool UpdateLastFabricPanel(Point newPoint, bool isLastFabricPanelValid)
        {
            // Moves the dragged end point while drawing. The caller keeps the validity flag
            // between calls: this method takes the previous value and returns the new one. The end
            // point, track brush and label change only while the panel is valid or when it is
            // being snapped back.
            if (this.fabricPanels != null)
            {
                Point pointWithoutRotation = newPoint;

                bool isRevertOnInValidModification = false;

                // With a single panel, the pointer also steers the rotation angle, and a single
                // panel always counts as valid.
                if (this.fabricPanels.ShapeData.Points.Count == 2)
                {
                    this.LockShadeRotationAngle(newPoint);
                    pointWithoutRotation = GetPointWithoutRotation(newPoint);
                    isLastFabricPanelValid = true;
                }
                else if (this.fabricPanels.ShapeData.Points.Count > 2)
                {
                    Point firstPointRotated = this.fabricPanels.ShapeData.Points.First();
                    pointWithoutRotation = GetPointWithoutRotation(newPoint);
                    if (isLastFabricPanelValid)
                    {
                        // The direction is taken from the first point to the last fixed joint, and
                        // the pointer may not cross back over that joint.
                        Point lastValidPoint = this.fabricPanels.ShapeData.Points[this.fabricPanels.ShapeData.Points.Count - 2];

                        // Swtiching rules
                        bool isRightward = (lastValidPoint.X - firstPointRotated.X) > 0;

                        // If the pointWithoutRotation is going beyond the lastValidPoint, move the last point to lastValidPoint i.e., the second last point.
                        if ((isRightward && pointWithoutRotation.X - lastValidPoint.X < 0) 
                            || (!isRightward && pointWithoutRotation.X - lastValidPoint.X >0))
                        {
                            // Example: first X 0, last joint X 100 and projected pointer X 80
                            // while drawing rightward give 80 - 100 < 0, so the panel becomes
                            // invalid and its end is snapped onto the joint at X 100, leaving a
                            // zero-width panel.
                            isLastFabricPanelValid = false;
                            isRevertOnInValidModification = true;
                            pointWithoutRotation = this.fabricPanels.ShapeData.Points[this.fabricPanels.ShapeData.Points.Count - 2];
                        }
                    }
                    else
                    {
                        // Once invalid, the panel becomes valid again only when the pointer passes
                        // its current end point in the drawing direction; for example, an end
                        // snapped at X 100 and a pointer at X 110.
                        Point lastPoint = this.fabricPanels.ShapeData.Points[this.fabricPanels.ShapeData.Points.Count - 1];
                        bool isRightward = (lastPoint.X - firstPointRotated.X) > 0;

                        if ((isRightward && pointWithoutRotation.X - lastPoint.X > 0) 
                            || (!isRightward && pointWithoutRotation.X - lastPoint.X < 0))
                        {
                            isLastFabricPanelValid = true;
                        }
                    }
                }

                // The snap-back is written even though the result is invalid, so the panel visibly
                // collapses onto the joint.
                if (isLastFabricPanelValid || isRevertOnInValidModification)
                {
                    this.fabricPanels.ShapeData.Points[this.fabricPanels.ShapeData.Points.Count - 1] = pointWithoutRotation;
                    if (drapeConfiguration != null)
                    {
                        // The track brush depends on the overall length, so it is rebuilt for
                        // every new end point.
                        this.AddDraperyTracks(this.fabricPanels);
                    }
                    this.UpdateLastMeasurementTextPosition(this.fabricPanels);
                    this.RefreshDrawingOnCanvas();
                }
            }

            return isLastFabricPanelValid;
        }

        /// <summary>
        /// Reverts the fabric panel to previous point, while drawing by mouse move.
        /// </summary>
        /// <param name="isCommitingOnKeyDown">Check added to indicate that the revert call is from KeyDown of OperatorSideType</param>
        internal bool RevertLastFabricPanel(bool isCommitingOnKeyDown = false)
        {
            // Needs at least three points, so the first panel is never removed. The newest label
            // and coupler are taken out of their lists, the outer shape and its visual children,
            // and are then deleted.
            if (this.fabricPanels != null && this.fabricPanels.ShapeData.Points.Count > 2)
            {
                // While changing operator side, latest panel has to be removed, while mouse move (drawing) the last panel is at the lastPoint - 2.
                IDrawableShape measurementShapeToRemove = this.measurementShapes.LastOrDefault();
                if (measurementShapeToRemove != null)
                {
                    this.measurementShapes.Remove(measurementShapeToRemove);
                    this.Shape.RemoveShape(measurementShapeToRemove);
                    this.Shape.Children.Remove(measurementShapeToRemove as Visual);
                    measurementShapeToRemove.DeleteShape();
                }

                IDrawableShape couplerToRemove = this.couplerShapes.LastOrDefault();
                if (couplerToRemove != null)
                {
                    this.couplerShapes.Remove(couplerToRemove);
                    this.Shape.RemoveShape(couplerToRemove);
                    this.Shape.Children.Remove(couplerToRemove as Visual);
                    couplerToRemove.DeleteShape();
                }

                // During mouse-move drawing the trailing point is the live pointer, so the last
                // fixed joint at Count - 2 is removed and the pointer point becomes the end of the
                // previous panel; when committing on key down, the trailing point itself is
                // removed. Example with points at X 0, 100 and 180: drawing leaves 0 and 180,
                // while committing leaves 0 and 100.
                var lastOrSecondLastPointsIndex = isCommitingOnKeyDown ? this.fabricPanels.ShapeData.Points.Count - 1 : this.fabricPanels.ShapeData.Points.Count - 2;
                Point lastPointToRemove = this.fabricPanels.ShapeData.Points[lastOrSecondLastPointsIndex];

                this.fabricPanels.ShapeData.Points.Remove(lastPointToRemove);
                this.UpdateLastMeasurementTextPosition(this.fabricPanels);
                this.RefreshDrawingOnCanvas();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Acts only on an actual color change; the drapery track brush is rebuilt because its band
        /// is filled with the border color.
        /// </summary>
        internal void ResetFabricPanelColor(System.Windows.Media.Color color)
        {
            if (this.fabricPanels != null && this.fabricPanels.BorderColor != color)
            {
                this.fabricPanels.BorderColor = color;
                if (drapeConfiguration != null)
                {
                    this.AddDraperyTracks(this.fabricPanels);
                }
                this.fabricPanels.RefreshDrawing();
            }
        }

        /// <summary>
        /// Checks if the last fabric panel is of valid length, Condition: LastPoint - Second last point > Minimum PanelOpening
        /// </summary>
        internal bool IsLastPanelValid(Point lastPoint)
        {
            // Counts as valid when there is no polyline or fewer than two points. Otherwise the
            // panel count, Count - 1, must stay below the maximum: a maximum of 4 with 5 points (4
            // panels) fails. After that, the width from the last fixed joint to the projected
            // candidate point must produce no warning key.
            bool isLastPanelValid = true;
            if (this.fabricPanels != null && this.fabricPanels.ShapeData.Points.Count >= 2)
            {
                isLastPanelValid = this.fabricPanels.ShapeData.Points.Count - 1 < maximumAllowedPanels;

                if (isLastPanelValid)
                {
                    isLastPanelValid = DomainObjectUtilities.GetShadeSwitchlegWindowWidthValidationWarningStringKey(
                                            this.GetDistanceBetweenPointsInInches(this.fabricPanels.ShapeData.Points[this.fabricPanels.ShapeData.Points.Count - 2],
                                            this.GetPointWithoutRotation(lastPoint))) == null;
                }
            }

            return isLastPanelValid;
        }

        /// <summary>
        /// If all fabric panels are currently valid
        /// </summary>
        internal bool IsAllPanelsValid()
        {
            // Stops at the first width that yields a warning key; an empty width list counts as
            // all valid.
            bool allPanelsValid = true;
            foreach (double panelWidth in this.GetShadeFabricPanelsWidths())
            {
                if (!allPanelsValid)
                {
                    break;
                }

                allPanelsValid = DomainObjectUtilities.GetShadeSwitchlegWindowWidthValidationWarningStringKey(panelWidth) == null;
            }

            return allPanelsValid;
        }

        internal List<Double> GetShadeFabricPanelsWidths()
        {
            // Requires the polyline to exist. Widths in inches are measured between neighbouring
            // points from the drive outward, so points at X 0, 100 and 250 give two widths, for
            // the 100 and 150 unit gaps.
            List<Double> panelWidths = new List<double>();

            Point firstPointRotated = this.fabricPanels.ShapeData.Points.FirstOrDefault();
            for (int ctr = 1; ctr < this.fabricPanels.ShapeData.Points.Count; ctr++)
            {
                panelWidths.Add(this.GetDistanceBetweenPointsInInches(firstPointRotated, this.fabricPanels.ShapeData.Points[ctr]));
                firstPointRotated = this.fabricPanels.ShapeData.Points[ctr];
            }

            // For a right operator side the list is reversed, so the widths run from the far end
            // toward the drive.
            if (Shape.ParentGraphicalItem is GraphicalShadeSwitchLeg &&
                (Shape.ParentGraphicalItem as GraphicalShadeSwitchLeg).AssociatedDomainObject.OperatorSideType == OperatorSideType.Right)
            {
                panelWidths.Reverse();
            }
            return panelWidths;
        }

        /// <summary>
        /// Gets the last fabric panel starting point rotated.
        /// </summary>
        internal Point GetLastPointRotated()
        {
            // The second-to-last point is the start of the last panel; it is turned into canvas
            // coordinates about the centroid, which needs at least two points.
            Point lastPoint = this.fabricPanels.ShapeData.Points[this.fabricPanels.ShapeData.Points.Count - 2];
            return DrawingUtilityFactory.GetDrawingUtility.RotatePointAroundAnotherPoint(lastPoint, this.GetCentroid(), this.Shape.ShapeData.RotationAngle);
        }

        /// <summary>
        /// Gets the latest fabric panel end point rotated.
        /// </summary>
        internal Point GetLatestPointRotated()
        {
            // The end point of the last panel, rotated the same way; this needs at least one
            // point.
            Point latestPoint = this.fabricPanels.ShapeData.Points[this.fabricPanels.ShapeData.Points.Count - 1];
            return DrawingUtilityFactory.GetDrawingUtility.RotatePointAroundAnotherPoint(latestPoint, this.GetCentroid(), this.Shape.ShapeData.RotationAngle);
        }
        #endregion

        #region Private Functions

        /// <summary>
        /// This method is to be called to add the Visuals for Child Shapes
        /// This method returns the List of visuals
        /// </summary>
        private void AddChildShapes()
        {
            // The points are read before the fields are cleared, because without a parent leg
            // GetFabricPanelsPoints hands back the current polyline data.
            PointData fabricPanelsPoints = this.GetFabricPanelsPoints();
            if (this.Shape.IsChildShapeRecreationRequired)
            {
                // Clear all the existing lists to redraw the shapes
                this.motorShape = null;
                this.fabricPanels = null;
                this.validationIndicator = null;
                this.couplerShapes.Clear();
                this.measurementShapes.Clear();
                this.Shape.ClearAllChildShapes();

                this.CreateDriveShape(this.Shape.ShapeData.GetLeftTopPoint().Value);

                // Even a single point creates a polyline, with no couplers or labels; an empty
                // list leaves fabricPanels null.
                if (fabricPanelsPoints != null && fabricPanelsPoints.Points.Count > 0)
                {
                    this.AddShadeFabricPanels(fabricPanelsPoints);
                }

                this.Shape.AddShape(this.motorShape);
                GraphicalShadeSwitchLeg parentLeg = this.Shape.ParentGraphicalItem as GraphicalShadeSwitchLeg;
                if (parentLeg != null && parentLeg.ShadeValidationState == ShadeValidationState.NearSwitchLegCapacity)
                {
                    this.CreateValidationIndicator();
                    this.Shape.AddShape(this.validationIndicator);
                }
                CreateAssignmentOrPowerInformationForDevice();
                CreateCrossSystemAssignmentForDevice();
                // Clearing the flag keeps later refreshes on the cheaper repositioning path.
                this.Shape.IsChildShapeRecreationRequired = false;
            }
            else if (this.fabricPanels != null)
            {
                // Update measurement positions in case if the fabric panel is flipped or rotated
                Point previousPoint = fabricPanelsPoints.Points.First();
                Point lastPoint = previousPoint;
                // The polyline's end cap follows the outer shape, which AddNewFabricPanel sets to
                // Flat once a panel is valid.
                ((ShapeData)this.fabricPanels.ShapeData).EndLineCap = ((ShapeData)this.Shape.ShapeData).EndLineCap;

                // Label i belongs to the segment from point i-1 to point i and keeps its text;
                // labels with no matching segment are left where they are.
                int index = 1;
                foreach (IDrawableShape measurementShape in this.measurementShapes)
                {
                    if (index >= fabricPanelsPoints.Points.Count)
                    {
                        break;
                    }

                    lastPoint = fabricPanelsPoints.Points[index++];
                    this.UpdateMeasurementTextPosition(previousPoint, lastPoint, (TextShape)measurementShape);
                    previousPoint = lastPoint;
                }
            }

            // The callout is checked on both paths, because it depends only on the parent item and
            // not on the rebuild.
            DrawShadeCalloutIfRequired();
        }

        /// <summary>
        /// Gets the fabric panels points.
        /// </summary>
        private PointData GetFabricPanelsPoints()
        {
            // Returns the parent's stored points shifted to this drive, the current polyline data,
            // or a single drive point when no polyline exists.
            PointData pointsData = new PointData();
            if (this.Shape.IsChildShapeRecreationRequired && this.Shape.ParentGraphicalItem is GraphicalShadeSwitchLeg)
            {
                // To derive the panel opening from the left top point use the below vector difference
                GraphicalShadeSwitchLeg parentShade = (GraphicalShadeSwitchLeg)this.Shape.ParentGraphicalItem;
                IList<Point> panelPoints = parentShade.GetFabricPanelsPoints().Points;
                // The stored points are shifted by the difference between the parent's left-top
                // point and the current drive start. Example: parent left-top (200,100) and drive
                // start (210,100) give offset (-10,0), so each stored point moves 10 units right.
                Vector offset = parentShade.DrawingData.GetLeftTopPoint().Value - this.GetFirstPointFromDrive();

                panelPoints.ForEach(pt => pointsData.Points.Add(pt - offset));
            }
            else
            {
                // Fetch the point from the drive if recreation due to rotation or drive is the first panel
                Point firstPointFromDrive = this.GetFirstPointFromDrive();
                // A single drive point is the fallback when no polyline exists yet; otherwise the
                // polyline's own data replaces it.
                pointsData.Points.Add(firstPointFromDrive);

                if (this.fabricPanels != null)
                {
                    pointsData = this.fabricPanels.ShapeData;
                }
            }

            return pointsData;
        }

        /// <summary>
        /// Creates the drive shape.
        /// </summary>
        /// <param name="drivePosition">The drive position.</param>
        private void CreateDriveShape(Point drivePosition)
        {
            // Main point the shape is drawn around is on the border (not center point)
            drivePosition.X += this.ShadeMotorRadius - this.shadeDriveConfig.Border.BorderWidth / 2;

            // Example for the shift above: width 20 and border 2 give radius 10, so the center
            // sits 9 units right of the given point.
            this.motorShape = new Ellipse(
                drivePosition,
                this.ShadeMotorRadius,
                this.shadeDriveConfig.ShapeDimension.Height / 2)
            {
                SupportedFeatureType = SupportedFeatureType.RotateTransform | SupportedFeatureType.ScaleTransform | SupportedFeatureType.TranslateTransform,
                FillColor = this.shadeDriveConfig.ColorName.FillColor,
                BorderColor = this.shadeDriveConfig.Border.BorderColor,
                LayerType = LayerType.ShadeVisual,
                LineWidth = this.shadeDriveConfig.Border.BorderWidth
            };

            // The outer shape's bounding frame starts at the drive's bounds and takes the
            // configured drive size.
            RectangleData driveBounds = this.motorShape.GetBounds();
            this.Shape.Shape.BoundingFrame = new Rect(driveBounds.Left, driveBounds.Top, this.shadeDriveConfig.ShapeDimension.Width, this.shadeDriveConfig.ShapeDimension.Height);
        }

        /// <summary>
        /// Creates the validation indicator.
        /// </summary>
        private void CreateValidationIndicator()
        {
            // The indicator is a full ellipse plus a 0 to 120 degree arc around the connection
            // point, grouped in a composite whose own shape is a transparent rectangle; only the
            // children support rotation, and the animation rotates the whole group.
            Point indicatorPoint = GetShapePointFor(ShapePointTypes.Connection);
            double indicatorRadiusHeight = this.validationIndicatorConfig.ShapeDimension.Height / 2;
            double indicatorRadiusWidth = this.validationIndicatorConfig.ShapeDimension.Width / 2;

            Arc DashArc = new Arc(indicatorPoint, indicatorRadiusHeight, indicatorRadiusWidth, 0, 120)
            {
                SupportedFeatureType = SupportedFeatureType.RotateTransform,
                BorderColor = this.validationIndicatorConfig.ColorName.FillColor,
                LayerType = LayerType.ShadeVisual,
                LineWidth = this.validationIndicatorConfig.Border.BorderWidth
            };

            Ellipse BorderEllipse = new Ellipse(indicatorPoint, indicatorRadiusHeight, indicatorRadiusWidth)
            {
                SupportedFeatureType = SupportedFeatureType.RotateTransform,
                BorderColor = this.validationIndicatorConfig.Border.BorderColor,
                LayerType = LayerType.ShadeVisual,
                LineWidth = this.validationIndicatorConfig.Border.BorderWidth
            };

            this.validationIndicator = new CompositeShape(new Belridor.Gulliver.FloorPlan.Drawing.Shapes.Rectangle { BorderColor = System.Windows.Media.Colors.Transparent }, new List<IDrawableShape>{ BorderEllipse, DashArc })
            {
                LayerType = LayerType.ShadeVisual
            };

            // The composite itself supports no features;
            // UpdateOuterRectangleCoordinatesWithChildShape also excludes it explicitly.
            this.validationIndicator.SupportedFeatureType = SupportedFeatureType.None;
            this.UpdateValidationIndicatorAnimation();
        }

        /// <summary>
        /// Updates the validation indicator animation
        /// </summary>
        private void UpdateValidationIndicatorAnimation()
        {
            // Does nothing while the indicator does not exist. Otherwise both children move to the
            // current connection point and a new rotation about that point starts, turning 0 to
            // 360 degrees each second and repeating forever.
            if (this.validationIndicator != null)
            {
                Point centerPoint = this.GetShapePointFor(ShapePointTypes.Connection);
                this.validationIndicator.ChildShapes.OfType<Arc>().FirstOrDefault().Center = centerPoint;
                this.validationIndicator.ChildShapes.OfType<Ellipse>().FirstOrDefault().Center = centerPoint;

                var animatedRotationTransform = new RotateTransform(0, centerPoint.X, centerPoint.Y);
                var animation = new DoubleAnimation(0, 360, new Duration(TimeSpan.FromMilliseconds(1000)))
                {
                    RepeatBehavior = RepeatBehavior.Forever
                };

                // The animation is started on the transform before the transform is handed to the
                // indicator, so the indicator receives a rotation that is already running.
                animatedRotationTransform.BeginAnimation(RotateTransform.AngleProperty, animation, HandoffBehavior.Compose);

                this.validationIndicator.ApplyTransform(animatedRotationTransform);
            }
        }

        /// <summary>
        /// Adds the shade fabric panels.
        /// </summary>
        /// <param name="pointData">The point data.</param>
        private void AddShadeFabricPanels(PointData pointData)
        {
            // Builds the polyline from the given points, then derives its couplers and labels from
            // the same points.
            PolyLine fabricPanels = new PolyLine(pointData)
            {
                SupportedFeatureType = SupportedFeatureType.RotateTransform | SupportedFeatureType.ScaleTransform | SupportedFeatureType.TranslateTransform,
                BorderColor = this.fabricPanelConfig.Border.BorderColor,
                LineWidth = this.fabricPanelConfig.Border.BorderWidth,
                LayerType = LayerType.ShadeVisual
            };

            ((ShapeData)fabricPanels.ShapeData).StartLineCap = ((ShapeData)this.Shape.ShapeData).StartLineCap;

            if (this.Shape.ParentGraphicalItem is GraphicalShadeSwitchLeg)
            {
                // The end cap is copied only when a shade leg is the parent.
                ((ShapeData)fabricPanels.ShapeData).EndLineCap = ((ShapeData)this.Shape.ShapeData).EndLineCap;
            }

            if (this.Shape.IsChildShapeRecreationRequired && this.Shape.ParentGraphicalItem is GraphicalShadeSwitchLeg)
            {
                // On a rebuild, the panel color comes from the fixture of the leg's first fixture
                // assignment; a fixture that is not a shade keeps the configured border color.
                ShadeFixture shadeFixture = (this.Shape.ParentGraphicalItem as GraphicalShadeSwitchLeg).AssociatedDomainObject.ObservableFixtureAssignments[0].AssignedFixture as ShadeFixture;

                if (shadeFixture != null)
                {
                    fabricPanels.BorderColor = FloorPlanUtilities.GetShadeColor(shadeFixture);
                }
            }

            // The field is set before the tracks are drawn and the shape is added, so later
            // helpers read this polyline.
            this.fabricPanels = fabricPanels;
            if (drapeConfiguration != null)
            {
                AddDraperyTracks(fabricPanels);
            }
            this.Shape.AddShape(fabricPanels);

            Point previousPoint = pointData.Points.First();
            Point lastPoint = previousPoint;

            // Couplers go only at interior points, and each label covers the segment that ends at
            // that point; the last segment's label is added after the loop. Example: 4 points give
            // couplers at points 1 and 2 and labels for segments 0-1, 1-2 and 2-3, while 2 points
            // give no coupler and one label.
            for (int ctr = 1; ctr < pointData.Points.Count - 1; ctr++)
            {
                lastPoint = pointData.Points[ctr];
                AddCouplerShape(lastPoint);
                this.AddFabricPanelMeasurementShape(previousPoint, lastPoint);
                previousPoint = lastPoint;
            }

            if (pointData.Points.Count >= 2)
            {
                this.AddFabricPanelMeasurementShape(previousPoint, pointData.Points.Last());
            }

            // Subscribes to floor plan image scale changes; the unsubscribe inside
            // HookPropertyChange keeps repeated calls from stacking handlers.
            this.HookPropertyChange();
        }

        /// <summary>
        /// Adds the draperies track.
        /// </summary>
        /// <param name="panels">The panels.</param>
        private void AddDraperyTracks(PolyLine panels)
        { 
            // The track length is the distance from the first to the last point in inches. At
            // zero, as right after the first click, no brush is built and the pen keeps its
            // current brush.
            double distance = this.GetDistanceBetweenPointsInInches(panels.ShapeData.Points.First(), panels.ShapeData.Points.Last()); 

            if (distance != 0)
            {
                DrawingGroup tracksDrawing = new DrawingGroup();

                using (DrawingContext drawingContext = tracksDrawing.Open())
                {
                    var baseLength = drapeConfiguration.DrapeBaseLength;
                    // The band thickness is twice the panel border width, and the zigzag starts at
                    // the origin and spans the whole length.
                    double lineWidth = fabricPanelConfig.Border.BorderWidth*2;
                    List<Point> points = DrawingUtilityFactory.GetDrawingUtility.GetZigZagPoints(new Point(0, 0), distance, lineWidth, baseLength).ToList();

                    // A filled band in the panel color, one band thickness below the top, carries
                    // the zigzag.
                    RectangleGeometry topRectangleGeometry = new RectangleGeometry(new Rect(0, lineWidth, distance, lineWidth));
                    drawingContext.DrawGeometry(new SolidColorBrush(panels.BorderColor), null, topRectangleGeometry);

                    Pen pen = new Pen(new SolidColorBrush(drapeConfiguration.DrapeLineColor.FillColor), drapeConfiguration.DrapeLineWidth);
                    // Consecutive zigzag points are joined by line segments in the drape line
                    // color and width.
                    foreach (Point pt in points.Skip(1))
                    {
                        int index = points.IndexOf(pt);
                        drawingContext.DrawGeometry(null, pen, new LineGeometry(points[index - 1], pt));
                    }
                }

                // The drawing becomes the brush of the polyline's pen, so the track pattern is
                // painted along the panel stroke.
                panels.BorderPen.Brush = new DrawingBrush(tracksDrawing);
            }
        }

        /// <summary>
        /// Adds a coupler point to create rectangle
        /// </summary>
        /// <param name="position">coupler point</param>
        private void AddCouplerShape(Point position)
        {
            // A rectangle centred on the joint with the configured coupler size. Example: width 6
            // and height 10 at (50,20) span X 47 to 53 and Y 15 to 25.
            Belridor.Gulliver.FloorPlan.Drawing.Shapes.Rectangle coupler = new Belridor.Gulliver.FloorPlan.Drawing.Shapes.Rectangle(
                position.X - this.couplerConfig.ShapeDimension.Width / 2,
                position.Y - this.couplerConfig.ShapeDimension.Height / 2,
                position.X + this.couplerConfig.ShapeDimension.Width / 2,
                position.Y + this.couplerConfig.ShapeDimension.Height / 2)
            {
                SupportedFeatureType = SupportedFeatureType.RotateTransform | SupportedFeatureType.ScaleTransform | SupportedFeatureType.TranslateTransform,
                FillColor = this.couplerConfig.ColorName.FillColor,
                BorderColor = this.couplerConfig.Border.BorderColor,
                LineWidth = this.couplerConfig.Border.BorderWidth,
                LayerType = LayerType.ShadeVisual
            };

            // Kept in couplerShapes as well as in the outer shape so that the revert and
            // click-effect code can reach it.
            this.couplerShapes.Add(coupler);
            this.Shape.AddShape(coupler);
        }

        /// <summary>
        /// Adds the fabric panel measurement shape.
        /// </summary>
        /// <param name="previousPoint">The previous point.</param>
        /// <param name="lastPoint">The last point.</param>
        private void AddFabricPanelMeasurementShape(Point previousPoint, Point lastPoint)
        {
            // Created with empty text; the call below fills in the width and the position.
            TextShape measurementShape = new TextShape(new RectangleData(), string.Empty, this.fabricPanelConfig.ColorName.ForegroundColor, this.fabricPanelConfig.Padding, this.fabricPanelConfig.Font.FontSize)
            {
                FillColor = this.fabricPanelConfig.ColorName.FillColor,
                SupportedFeatureType = SupportedFeatureType.None,
                IsTransparencyAllowed = false
            };

            // Panel measurements get their own layer.
            measurementShape.LayerType = LayerType.ShadePanelMeasurement;

            this.UpdateMeasurementTextPosition(previousPoint, lastPoint, measurementShape, true);
            this.measurementShapes.Add(measurementShape);
            this.Shape.AddShape(measurementShape);
        }

        /// <summary>
        /// Updates the outer rectangle co-ordinates with child shape.
        /// </summary>
        private void UpdateOuterRectangleCoordinatesWithChildShape()
        {
            // The outer rectangle becomes the union of the bounds of the children that support
            // rotation, leaving out trackers and the validation indicator, so neither the labels,
            // which have no features, nor the spinning indicator enlarge it.
            RectangleData childBounds = new RectangleData();

            // Initialize with boundary values
            childBounds.Top = Double.MaxValue;
            // These extreme values make the first qualifying child set all four edges; if no child
            // qualifies, the rectangle keeps them.
            childBounds.Bottom = Double.MinValue;
            childBounds.Left = Double.MaxValue;
            childBounds.Right = Double.MinValue;

            foreach (IDrawableShape childShape in this.Shape.ChildShapes)
            {
                if (((childShape.SupportedFeatureType & SupportedFeatureType.RotateTransform) == SupportedFeatureType.RotateTransform)
                    && childShape.LayerType != LayerType.Tracker && childShape != this.validationIndicator)
                {
                    RectangleData tempCoords = childShape.GetBounds();

                    if (tempCoords.Bottom > childBounds.Bottom)
                    {
                        childBounds.Bottom = tempCoords.Bottom;
                    }

                    if (tempCoords.Top < childBounds.Top)
                    {
                        childBounds.Top = tempCoords.Top;
                    }

                    if (tempCoords.Left < childBounds.Left)
                    {
                        childBounds.Left = tempCoords.Left;
                    }

                    if (tempCoords.Right > childBounds.Right)
                    {
                        childBounds.Right = tempCoords.Right;
                    }
                }
            }

            Belridor.Gulliver.FloorPlan.Drawing.Shapes.Rectangle outerBoundingRectangle = (Belridor.Gulliver.FloorPlan.Drawing.Shapes.Rectangle)this.Shape.Shape;
            outerBoundingRectangle.Left = childBounds.Left;
            outerBoundingRectangle.Right = childBounds.Right;
            outerBoundingRectangle.Top = childBounds.Top;
            outerBoundingRectangle.Bottom = childBounds.Bottom;
        }

        /// <summary>
        /// Updates the last measurement text position.
        /// </summary>
        /// <param name="fabricPanels">The fabric panels.</param>
        private void UpdateLastMeasurementTextPosition(PolyLine fabricPanels)
        {
            // The newest label is recalculated from the last two points, so at least two points
            // must exist whenever a label exists.
            TextShape measurementShape = this.measurementShapes.LastOrDefault() as TextShape;
            if (measurementShape != null)
            {
                int lastPointIndex = fabricPanels.ShapeData.Points.Count - 1;
                this.UpdateMeasurementTextPosition(fabricPanels.ShapeData.Points[lastPointIndex - 1], fabricPanels.ShapeData.Points[lastPointIndex], measurementShape, true);
            }
        }

        /// <summary>
        /// Refreshes the drawing on canvas.
        /// </summary>
        private void RefreshDrawingOnCanvas()
        {
            // The bounds are recomputed before the rotation transform is applied around the
            // rotation point, so the rotation uses the current extent; then the outer shape
            // redraws.
            this.UpdateOuterRectangleCoordinatesWithChildShape();
            this.Shape.ApplyTransform(DrawingStyleFactory.GetShapeRotationTransform(this.Shape.ShapeData.RotationAngle, this.GetShapePointFor(ShapePointTypes.Rotation)));
            this.Shape.RefreshDrawing();
        }

        /// <summary>
        /// Locks rotation angle.
        /// </summary>
        /// <param name="newPoint">New fabric panel point.</param>
        private void LockShadeRotationAngle(Point newPoint)
        {
            // The angle in degrees from the centroid to the new point, computed with Atan2, so it
            // lies between -180 and 180. Example: centroid (0,0) and point (0,10) give 90.
            this.Shape.ShapeData.RotationAngle = Math.Atan2(newPoint.Y - this.GetCentroid().Y, newPoint.X - this.GetCentroid().X) * 180 / Math.PI;
        }

        /// <summary>
        /// Gets the fabric panel starting point from the motor.
        /// </summary>
        private Point GetFirstPointFromDrive()
        {
            // The drive's left-top point is where the first panel starts.
            return this.Shape.ShapeData.GetLeftTopPoint().Value;
        }

        /// <summary>
        /// Gets the fabric panel end point. Direction is not considered. This shape is always drawn from left to right.
        /// </summary>
        /// <param name="newPoint">The new point.</param>
        private Point GetPointWithoutRotation(Point newPoint)
        {
            // Keeps only the distance from the centroid and lays it along +X at the centroid's Y,
            // so stored points never fall left of the centroid; the rotation angle supplies the
            // direction.
            return new Point(this.GetCentroid().X + DrawingUtilityFactory.GetDrawingUtility.GetDistanceBetweenPoints(this.GetCentroid(), newPoint), this.GetCentroid().Y);
        }

        /// <summary>
        /// Updates the measurement text position.
        /// </summary>
        private void UpdateMeasurementTextPosition(Point previousPoint, Point lastPoint, TextShape textShape, bool recalculateLength = false)
        {
            //// Previous width is to be calculated before rotating the points, because rotation changes the values
            if (recalculateLength)
            {
                // The length is rounded to whole inches and shown with an inch mark; for example,
                // 47.6 becomes 48".
                textShape.Text = string.Format("{0}\"", (int)Math.Round(this.GetDistanceBetweenPointsInInches(previousPoint, lastPoint)));
            }

            // Rotating both ends about the centroid places the label on the drawn panel; at angle
            // zero the stored points are already in canvas position.
            if (this.Shape.ShapeData.RotationAngle != 0)
            {
                previousPoint = DrawingUtilityFactory.GetDrawingUtility.RotatePointAroundAnotherPoint(previousPoint, this.GetCentroid(), this.Shape.ShapeData.RotationAngle);
                lastPoint = DrawingUtilityFactory.GetDrawingUtility.RotatePointAroundAnotherPoint(lastPoint, this.GetCentroid(), this.Shape.ShapeData.RotationAngle);
            }

            // The label box is centred on the segment midpoint. Example: ends (0,0) and (100,0)
            // with a 40 by 20 box give left 30 and top -10.
            textShape.Top = (previousPoint.Y + lastPoint.Y) / 2 - (textShape.DrawingRectangle.Height / 2);
            textShape.Left = ((lastPoint.X + previousPoint.X) / 2) - (textShape.DrawingRectangle.Width / 2);
        }

        /// <summary>
        /// Gets the distance between points in inches after taking the scale factor into consideration.
        /// </summary>
        /// <returns></returns>
        private double GetDistanceBetweenPointsInInches(Point firstPoint, Point secondPoint)
        {
            // Converts the canvas distance using the scale factor from GetFloorScaleFactor.
            return FloorPlanUtilities.GetDistanceBetweenPointsInInches(firstPoint, secondPoint, this.GetFloorScaleFactor());
        }

        /// <summary>
        /// Gets the floor scale factor.
        /// </summary>
        /// <returns></returns>
        private double GetFloorScaleFactor()
        {
            DrawingCanvas drawingCanvas = this.Shape.Parent as DrawingCanvas;
            // Prefers the factor of the drawing canvas the shape sits on when that canvas has a
            // positive scale ratio, then the factor of the parent item's default floor, and falls
            // back to 1.
            double scaleFactor = 1;

            if (drawingCanvas != null && drawingCanvas.ScaleCanvasToPhysicalRatio > 0)
            {
                scaleFactor = drawingCanvas.FloorPlanScaleFactorProvider.FloorPlanScaleFactor;
            }
            else if (this.Shape.ParentGraphicalItem != null)
            {
                scaleFactor = FloorPlanUtilities.GetFloorScaleFactor(((ProjectDomainObjectBase)this.Shape.ParentGraphicalItem).DefaultParentFloor);
            }

            return scaleFactor;
        }

        /// <summary>
        /// Hook or UnHook the FloorPlanImage notify change.
        /// </summary>
        /// <param name="unHookPropertyChange">if set to <c>true</c> then UnHook change.</param>
        private void HookPropertyChange(bool unHookPropertyChange = false)
        {
            // The image watched so far is always released first, even without a parent.
            if (this.hookedFloorPlanImage != null)
            {
                this.hookedFloorPlanImage.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(this.FloorPlanImage_PropertyChanged);
                this.hookedFloorPlanImage = null;
            }

            // Subscribing works only with a parent, which is treated as a shade leg; only the first
            // floor plan image of its default floor is watched.
            if (this.Shape.ParentGraphicalItem != null)
            {
                FloorPlanImage selectedFloorPlanImage = ((GraphicalShadeSwitchLeg)this.Shape.ParentGraphicalItem).DefaultParentFloor.ObservableFloorPlanImages.FirstOrDefault();
                if (selectedFloorPlanImage != null)
                {
                    // Always removes the handler first, so repeated calls leave at most one
                    // handler attached.
                    selectedFloorPlanImage.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(this.FloorPlanImage_PropertyChanged);

                    if (!unHookPropertyChange)
                    {
                        selectedFloorPlanImage.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.FloorPlanImage_PropertyChanged);
                        this.hookedFloorPlanImage = selectedFloorPlanImage;
                    }
                }
            }
        }

        /// <summary>
        /// Handle the FloorPlanImage notify change.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs" /> instance containing the event data.</param>
        private void FloorPlanImage_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // A new canvas or physical scale changes every panel width in inches, so all children,
            // labels included, are rebuilt on the next drawing.
            if (e.PropertyName == "ScaleCanvasValue" || e.PropertyName == "ScalePhysicalValue")
            {
                this.Shape.IsChildShapeRecreationRequired = true;
                this.Shape.RefreshDrawing();
            }
        }
        #endregion

        /// <summary>
        /// Parents the graphical item_ property changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        public override void ParentGraphicalItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A validation state change updates the callout, moves it to the matching layers and
            // adds or removes the indicator, in that order; a fabric change recolors the panels
            // with the fixture's shade color.
            if (e.PropertyName == "ShadeValidationState")
            {
                DrawShadeCalloutIfRequired();
                UpdateEduCalloutShapeLayer();
                UpdateShadeValidationShape();
            }
            else if (e.PropertyName == "Fabric")
            {
                System.Windows.Media.Color color = FloorPlanUtilities.GetShadeColor((this.Shape.ParentGraphicalItem as GraphicalShadeSwitchLeg).AssociatedShadeFixture);
                this.ResetFabricPanelColor(color);
            }
        }

        /// <summary>
        /// Updates the shade validation shape.
        /// </summary>
        private void UpdateShadeValidationShape()
        {
            // The indicator is present exactly in the NearSwitchLegCapacity state; the Contains
            // checks keep repeated calls from adding it twice or removing it when it is absent.
            ShadeValidationState shadeValidationState = ((GraphicalShadeSwitchLeg)this.Shape.ParentGraphicalItem).ShadeValidationState;
            if (shadeValidationState == ShadeValidationState.NearSwitchLegCapacity && !this.Shape.ChildShapes.Contains(this.validationIndicator))
            {
                this.CreateValidationIndicator();
                this.Shape.AddShape(this.validationIndicator);
                this.Shape.RefreshDrawing();
            }
            else if (shadeValidationState != ShadeValidationState.NearSwitchLegCapacity && this.Shape.ChildShapes.Contains(this.validationIndicator))
            {
                this.Shape.RemoveShape(this.validationIndicator);
                this.Shape.RefreshDrawing();
                // Disposed after removal and the field cleared, and the next entry into the
                // warning state creates a fresh indicator.
                this.validationIndicator.Dispose();
                this.validationIndicator = null;
            }
        }
        
        /// <summary>
        /// Shows the height width shape.
        /// </summary>
        /// <param name="showMeasurementText">if set to <c>true</c> then measurement text will be drawn.</param>
        internal void ShowHideMeasurementShape(bool showMeasurementText)
        {
            // Labels are added to or removed from the outer shape's visual children but not
            // deleted, so measurementShapes keeps them for the next selection; the Contains checks
            // attach each label only once.
            if (showMeasurementText)
            {
                foreach (Visual measurementShape in this.measurementShapes)
                {
                    if (!this.Shape.Children.Contains(measurementShape))
                    {
                        this.Shape.Children.Add(measurementShape);
                        (measurementShape as IDrawableShape).RefreshDrawing();
                    }
                }
            }
            else
            {
                foreach (Visual measurementShape in this.measurementShapes)
                {
                    if (this.Shape.Children.Contains(measurementShape))
                    {
                        this.Shape.Children.Remove(measurementShape);
                    }
                }

                // Only the hide path redraws the whole shape; on the show path each newly added
                // label refreshes itself.
                this.Shape.RefreshDrawing();
            }
        }

        /// <summary>
        /// Draws the shade callout if required.
        /// </summary>
        private void DrawShadeCalloutIfRequired()
        {
            // Acts only for a parent leg that is drawn and only when no callout exists yet, so
            // repeated refreshes create a single callout and connection line.
            if (this.Shape.ParentGraphicalItem != null && ((GraphicalShadeSwitchLeg)this.Shape.ParentGraphicalItem).IsShadeDrawn)
            {
                int eduCalloutCount = this.Shape.DependentShapes.Count(shape => shape.LayerType.IsLayerForEDUCallout());

                if (eduCalloutCount == 0)
                {
                    GraphicalShadeSwitchLeg shadeLeg = (GraphicalShadeSwitchLeg)this.Shape.ParentGraphicalItem;
                    CompositeShapeData outerShapeData = (CompositeShapeData)this.Shape.GetShapeData();
                    // Without stored callout data a default position is created first, because the
                    // callout is built from the first child data entry.
                    if (outerShapeData.ChildShapeDatas.Count == 0)
                    {
                        UpdateShadeCalloutPositionToDefault(outerShapeData);
                    }

                    CompositeShape shadeCalloutShape = DrawingShapeCreator.CreateShapeForShadeCallout(outerShapeData.ChildShapeDatas.First(), this.Shape.ParentGraphicalItem, this.drawingType);

                    INotifyPropertyChanged propertyChangedNotifier = shadeCalloutShape;
                    if (propertyChangedNotifier != null)
                    {
                        // Callout moves reach the parent through
                        // ShadeCalloutShape_PropertyChanged.
                        propertyChangedNotifier.PropertyChanged += new PropertyChangedEventHandler(this.ShadeCalloutShape_PropertyChanged);
                    }

                    // The layer depends on the validation state; see GetEDULayer.
                    shadeCalloutShape.LayerType = GetEDULayer(shadeLeg.ShadeValidationState);

                    // Make sure all child shapes are also part of ShadeCalloutLayer layer
                    shadeCalloutShape.Children.OfType<IDrawableShape>().ForEach((childLayer) => childLayer.LayerType = shadeCalloutShape.LayerType);

                    // Registered as a dependent of the outer shape, which Dispose later uses to
                    // find and delete it.
                    this.Shape.DependentShapes.Add(shadeCalloutShape);
                    shadeCalloutShape.DependeeShape = this.Shape;

                    // Create Connection Shape
                    ConnectionShape connectionShape = DrawingShapeCreator.GetConnectionShape();
                    connectionShape.LineWidth = 1;
                    connectionShape.LayerType = GetEDUConnectionLineLayer(shadeLeg.ShadeValidationState);
                    connectionShape.ConnectionSource = this.Shape;
                    connectionShape.ConnectionEndPointUpdated(EndPointType.Source);
                    connectionShape.ConnectionDestination = shadeCalloutShape;
                    connectionShape.ConnectionEndPointUpdated(EndPointType.Destination);
                    connectionShape.SupportedFeatureType = SupportedFeatureType.None;
                    this.Shape.DependentShapes.Add(connectionShape);
                }
            }

            // Runs even when no callout was created.
            UpdateConnectionLineColor();
        }

        /// <summary>
        /// Updates the ConnectionShape color.
        /// </summary>
        private void UpdateConnectionLineColor()
        {
            // Redraws the callout connection line, whose layer may have changed; this expects that
            // line to exist whenever the leg is drawn.
            if (this.Shape.ParentGraphicalItem != null && ((GraphicalShadeSwitchLeg)this.Shape.ParentGraphicalItem).IsShadeDrawn)
            {
                this.Shape.DependentShapes.Where(s => s.LayerType.IsLayerForEDUCalloutConnectionLine()).First().RefreshDrawing();
            }
        }

        /// <summary>
        /// Updates the shade callout position to default.
        /// </summary>
        /// <param name="compositeShapeData">The composite shape data.</param>
        private static void UpdateShadeCalloutPositionToDefault(CompositeShapeData compositeShapeData)
        {
            // Replaces any child data with one single point at the composite's left-top, aligned
            // TopLeft and translated by (-100, -100).
            compositeShapeData.ChildShapeDatas.Clear();
            SinglePointData childShapeData = new SinglePointData();

            childShapeData.Point = new Point(compositeShapeData.GetLeftTopPoint().Value.X, compositeShapeData.GetLeftTopPoint().Value.Y);
            childShapeData.PointPosition = System.Drawing.ContentAlignment.TopLeft;
            childShapeData.Translate(-100, -100);
            compositeShapeData.ChildShapeDatas.Add(childShapeData);
        }

        /// <summary>
        /// Updates the EDU ShadeCallout ShadeCalloutLayer.
        /// </summary>
        private void UpdateEduCalloutShapeLayer()
        {
            // Acts only when a callout exists and its layer differs from the one for the current
            // state; the callout, its children and the connection line then take the new layers.
            if (this.Shape.ParentGraphicalItem != null)
            {
                int eduCalloutCount = this.Shape.DependentShapes.Where(s => s.LayerType.IsLayerForEDUCallout()).Count();
                if (eduCalloutCount > 0)
                {
                    GraphicalShadeSwitchLeg shadeLeg = this.Shape.ParentGraphicalItem as GraphicalShadeSwitchLeg;
                    IDrawableShape shadeCalloutShape = this.Shape.DependentShapes.Where(s => s.LayerType.IsLayerForEDUCallout()).First();
                    IDrawableShape connectionLineShape = this.Shape.DependentShapes.Where(s => s.LayerType.IsLayerForEDUCalloutConnectionLine()).First();

                    LayerType shadeCalloutLayer = GetEDULayer(shadeLeg.ShadeValidationState);
                    LayerType connectionLineLayer = GetEDUConnectionLineLayer(shadeLeg.ShadeValidationState);

                    if (shadeCalloutShape.LayerType != shadeCalloutLayer)
                    {
                        shadeCalloutShape.LayerType = shadeCalloutLayer;

                        // Make sure all child shapes are also part of ShadeCalloutLayer layer
                        ((CompositeShape)shadeCalloutShape).Children.OfType<IDrawableShape>().ForEach((childLayer) => childLayer.LayerType = shadeCalloutLayer);

                        connectionLineShape.LayerType = connectionLineLayer;

                        // Without a parent drawing canvas, only the layer values change.
                        DrawingCanvas drawingCanvas = this.Shape.GetParentDrawingCanvas();
                        if (drawingCanvas != null)
                        {
                            // Move the layer with required Z-Index
                            drawingCanvas.MoveToLayer(connectionLineShape, connectionLineLayer);
                            drawingCanvas.MoveToLayer(shadeCalloutShape, shadeCalloutLayer);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the edu ShadeCalloutLayer layer based on ShadeValidationState.
        /// </summary>
        /// <param name="shadeValidationState">The shade validation state.</param>
        /// <returns></returns>
        internal static LayerType GetEDULayer(ShadeValidationState shadeValidationState)
        {
            // None, Valid and EDU map to the layer named for selected shades; every other state
            // maps to the one named for unselected shades.
            switch (shadeValidationState)
            {
                case ShadeValidationState.None:
                case ShadeValidationState.Valid:
                case ShadeValidationState.EDU:
                    return LayerType.ShadeCalloutLayerForSelectedShade;

                default:
                    return LayerType.ShadeCalloutLayerForUnselectedShade;
            }
        }

        /// <summary>
        /// Gets the edu connection line layer based on ShadeValidationState.
        /// </summary>
        /// <param name="shadeValidationState">The shade validation state.</param>
        /// <returns></returns>
        internal static LayerType GetEDUConnectionLineLayer(ShadeValidationState shadeValidationState)
        {
            // The same split as GetEDULayer, applied to the connection line.
            switch (shadeValidationState)
            {
                case ShadeValidationState.None:
                case ShadeValidationState.Valid:
                case ShadeValidationState.EDU:
                    return LayerType.ShadeCalloutConnectionLineLayerForSelectedShade;

                default:
                    return LayerType.ShadeCalloutConnectionLineLayerForUnselectedShade;
            }
        }

        #region Animatable
        /// <summary>
        /// Provides interface to animate the shape
        /// </summary>
        public void ApplyClickEffect()
        {
            // Shrinks the drive, panels and couplers in place around their own bounds; the drive
            // uses the generic shrink, while panels and couplers use the shade variant. The outer
            // shape is then remeasured and redrawn.
            if (motorShape != null)
            {
                Transform shrinkAnimationOnClick = DrawingStyleFactory.GetShapeShrinkAnimation(motorShape.GetBounds());
                motorShape.ApplyTransform(shrinkAnimationOnClick);
            }

            if (fabricPanels != null)
            {
                Transform fabricShrinkAnimationOnClick = DrawingStyleFactory.GetShadeShrinkAnimation(fabricPanels.GetBounds());
                fabricPanels.ApplyTransform(fabricShrinkAnimationOnClick);
            }

            foreach (IDrawableShape coupler in couplerShapes)
            {
                Transform fabricShrinkAnimationOnClick = DrawingStyleFactory.GetShadeShrinkAnimation(coupler.GetBounds());
                coupler.ApplyTransform(fabricShrinkAnimationOnClick);
            }

            RefreshDrawingOnCanvas();
        }

        /// <summary>
        /// Provides interface to revert back the animation
        /// </summary>
        public void ResetToDefault()
        {
            if (motorShape != null)
            {
                // The drive, the panels and each coupler get a grow-back animation built from
                // their current transform, together with an action that clears that transform.
                Action action = () =>
                {
                    this.motorShape.ApplyTransform(null);
                };

                Transform resizeToOriginalAnimation = DrawingStyleFactory.GetShapeGrowToOriginalAnimation(this.motorShape.GetBounds(), this.motorShape.ShapeTransform, action);
                this.motorShape.ApplyTransform(resizeToOriginalAnimation);
            }

            if (fabricPanels != null)
            {
                Action action = () =>
                {
                    this.fabricPanels.ApplyTransform(null);
                };

                Transform resizeToOriginalAnimation = DrawingStyleFactory.GetShapeGrowToOriginalAnimation(this.fabricPanels.GetBounds(), this.fabricPanels.ShapeTransform, action);
                this.fabricPanels.ApplyTransform(resizeToOriginalAnimation);
            }

            foreach (IDrawableShape coupler in this.couplerShapes)
            {
                Action action = () =>
                {
                    // Each lambda captures its own coupler, because the foreach variable is a new
                    // variable on every iteration.
                    coupler.ApplyTransform(null);
                };

                Transform resizeToOriginalAnimation = DrawingStyleFactory.GetShapeGrowToOriginalAnimation(coupler.GetBounds(), coupler.ShapeTransform, action);
                coupler.ApplyTransform(resizeToOriginalAnimation);
            }

            RefreshDrawingOnCanvas();
        }

        /// <summary>
        /// Provides interface to update click effect on move
        /// </summary>
        public void UpdateClickEffectOnMove()
        {
            // After a move, the shrink transforms are recalculated from the new bounds and the
            // current transforms, so the shrunk shapes follow the shape.
            if (motorShape != null)
            {
                Transform updatedShrinkAnimationOnMove = DrawingStyleFactory.UpdateShrinkAnimationOnMove(motorShape.GetBounds(), motorShape.ShapeTransform);
                motorShape.ApplyTransform(updatedShrinkAnimationOnMove);
            }

            if (fabricPanels != null)
            {
                Transform fabricUpdatedShrinkAnimationOnMove = DrawingStyleFactory.UpdateShadeShrinkAnimationOnMove(fabricPanels.GetBounds(), fabricPanels.ShapeTransform);
                fabricPanels.ApplyTransform(fabricUpdatedShrinkAnimationOnMove);
            }

            foreach (IDrawableShape coupler in couplerShapes)
            {
                Transform fabricUpdatedShrinkAnimationOnMove = DrawingStyleFactory.UpdateShadeShrinkAnimationOnMove(coupler.GetBounds(), coupler.ShapeTransform);
                coupler.ApplyTransform(fabricUpdatedShrinkAnimationOnMove);
            }

            RefreshDrawingOnCanvas();
        }
        #endregion
        #endregion
    }
}
