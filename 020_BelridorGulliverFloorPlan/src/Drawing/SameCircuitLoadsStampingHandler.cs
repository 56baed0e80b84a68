/*
 * Tracks one stamping gesture on the floor plan. A singleton holds the shape being stamped from
 * (FixtureShapeToAppend), the compatible shape under the pointer (FixtureShapeOnWhichToAppend) and
 * a ConnectionShape rubber band drawn from the source. InitializeAppendFixtureModeOn starts the
 * gesture. HandleMouseMove keeps the band on the ghost image and decides whether the hovered shape
 * may join the source's switch leg or group. After a stamp, ContinueRubberBandShape or
 * AddRubberBandOn restart the band, depending on IsLastOperationSuccessful, which the caller sets.
 * OnFloorChanged lets the band survive moves between floors by remembering the start canvas, and
 * OnCleanUp or the band's IsDeleted notification resets all of this state.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.FloorPlan.Drawing.Strategies;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    /// <summary>
    /// Handler for same circuit loads stamping
    /// </summary>
    public class SameCircuitLoadsStampingHandler : Singleton<SameCircuitLoadsStampingHandler>
    {
        #region Fields

        /// <summary>
        ///  Floor on which stamping of the fixture is started
        /// </summary>
        private DrawingCanvas fixtureStampStartCanvas;

        /// <summary>
        /// Rubber band to represent the selected shape
        /// </summary>
        private ConnectionShape rubberBand;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets FixtureShapeOnWhichToAppend
        /// </summary>
        public IDrawableShape FixtureShapeOnWhichToAppend { get; set; }

        /// <summary>
        /// Gets or sets FixtureShapeToAppend
        /// </summary>
        public IDrawableShape FixtureShapeToAppend { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the last stamping 
        /// is successful.
        /// </summary>
        public bool IsLastOperationSuccessful { get; set; }

        /// <summary>
        ///  Gets or sets a value indicating whether the stamping 
        ///  is performed cross floor
        /// </summary>
        public bool IsCrossFloor { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this loadType will require append mode to load loads
        /// </summary>
        public bool IsAppendModeRequired { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the SameCircuitLoadsStampingHandler class.
        /// </summary>
        private SameCircuitLoadsStampingHandler()
        {
            // The instance comes from the Singleton base because this constructor is private.
            // Starting at false means the first AddRubberBandOn or ContinueRubberBandShape takes
            // the not-successful path and does not restart the band as it would after a stamp.
            this.IsLastOperationSuccessful = false;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// On cleanup
        /// </summary>
        protected override void OnCleanUp()
        {
            // The band is removed without fade first. DeleteRubberBand unhooks
            // RubberBand_PropertyChanged before deleting, so this removal cannot re-enter Cleanup
            // through the IsDeleted notification.
            this.DeleteRubberBand();
            // Drops any cross-floor state so the next gesture starts on a single floor.
            this.ResetToSingleFloor();
            // The shapes are only forgotten here, not un-highlighted; ClearFixtureUtility clears
            // their OnMouseOver state before it cleans up.
            this.FixtureShapeOnWhichToAppend = null;
            this.FixtureShapeToAppend = null;
            this.IsLastOperationSuccessful = false;
            base.OnCleanUp();
        }

        #endregion

        #region Internals

        ///<summary>
        /// Get all the graphical FixtureAssignment assigned to the domain object.
        ///</summary>
        ///<param name="domainObject">
        /// Returns graphical items of the FixtureAssignments for given switch legs.
        /// </param>
        ///<returns>All the graphical FixtureAssignments</returns>
        public IEnumerable<GraphicalDomainObjectBase> GetAllGraphicalFixtureAssignment(DomainObjectBase domainObject)
        {
            // Precondition: domainObject is a SwitchLeg, and any other object type is cast to
            // SwitchLegGroup. For a group, the graphical objects of every fixture assignment of
            // every associated switch leg are flattened into one sequence. That sequence is
            // deferred and read again each time it is enumerated.
            return domainObject.ObjectType == ObjectType.SwitchLeg
                        ? ((SwitchLeg)domainObject).GetFixtureAssignments().SelectMany(gfa => gfa.AssignedGraphicalObjectReadOnlyCollection)
                        : ((SwitchLegGroup)domainObject).GetAssociatedSwitchLegs().SelectMany(swl => swl.GetFixtureAssignments()).SelectMany(gfa => gfa.AssignedGraphicalObjectReadOnlyCollection);
        }

        /// <summary>
        /// Get all associated shapes
        /// </summary>
        /// <param name="shape">
        /// Returns all associated shapes of given shape i.e same circuit loads for fixture , same switch leg loads for switchlegGroup 
        /// , same receptacle loads for control station
        /// </param>
        /// <returns>All associated shapes</returns>
        public IEnumerable<IDrawableShape> GetAllAssociatedShapes(IDrawableShape shape)
        {
            // Starts as an empty list, so callers always get a sequence and never null: for a null
            // shape, a shape without a parent item, or an unsupported item type.
            IEnumerable<IDrawableShape> shapesWithSameAssignments = new List<IDrawableShape>();
            if (shape != null && shape.ParentGraphicalItem != null)
            {
                if (shape.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.FixtureAssignment)
                {
                    var fixtureAssignment = shape.ParentGraphicalItem as GraphicalFixtureAssignment;
                    if (fixtureAssignment != null && fixtureAssignment.AssociatedDomainObject != null)
                    {
                        // A fixture assignment widens to all graphical fixture assignments of its
                        // parent switch leg on every floor. Items whose floor has no canvas are
                        // skipped, and null GetCompositeShape results are dropped, so only shapes
                        // currently drawn are returned.
                        shapesWithSameAssignments = GetAllGraphicalFixtureAssignment(fixtureAssignment.AssociatedDomainObject.BelridorParent).
                                                    Where(GDO => FloorPlanRenderer.Instance.GetDrawingCanvasFor(GDO.DefaultParentFloor) != null)
                                                    .Select(GDO => FloorPlanRenderer.Instance.GetDrawingCanvasFor(GDO.DefaultParentFloor).GetCompositeShape(GDO))
                                                    .Where(graphicalShape => graphicalShape != null);
                    }
                }
                else if (shape.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.SwitchLegGroup)
                {
                    var sLGroup = shape.ParentGraphicalItem as GraphicalSwitchLegGroup;
                    if (sLGroup != null && sLGroup.AssociatedDomainObject != null)
                    {
                        // Same floor-canvas and null filtering as for fixture assignments, applied
                        // to the groups that GetAssociatedGraphicalSwitchLegGroups reports for
                        // this group.
                        shapesWithSameAssignments = sLGroup.GetAssociatedGraphicalSwitchLegGroups().Where(GDO => FloorPlanRenderer.Instance.GetDrawingCanvasFor(GDO.DefaultParentFloor) != null)
                                                    .Select(GDO => FloorPlanRenderer.Instance.GetDrawingCanvasFor(GDO.DefaultParentFloor).GetCompositeShape(GDO))
                                                    .Where(graphicalShape => graphicalShape != null);
                    }
                }
                else if (shape.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.ControlStation)
                {
                    var graphicalCS = shape.ParentGraphicalItem as GraphicalControlStation;
                    if (graphicalCS != null && graphicalCS.AssociatedDomainObject != null)
                    {
                        // For a control station, the associated shapes are the drawn shapes of its
                        // associated receptacles.
                        shapesWithSameAssignments = graphicalCS.GetGraphicalObjectsOfAssociatedReceptacles().Where(GDO => FloorPlanRenderer.Instance.GetDrawingCanvasFor(GDO.DefaultParentFloor) != null)
                                                    .Select(GDO => FloorPlanRenderer.Instance.GetDrawingCanvasFor(GDO.DefaultParentFloor).GetCompositeShape(GDO))
                                                    .Where(graphicalShape => graphicalShape != null);
                    }
                }
            }

            // The query is deferred, so canvases are looked up only when the caller enumerates;
            // UpdateAssociatedShapeOnMouseOver takes a list snapshot for that reason.
            return shapesWithSameAssignments;
        }

        /// <summary>
        /// Get switch legs of the graphical object
        /// </summary>
        /// <param name="graphicalObject">
        /// Returns switchlegs of the given receptacle, ecp, fixtureassignment, switchlegGroup
        /// For ecp returns all receptacles switch legs
        /// </param>
        /// <returns>Associated switch legs</returns>
        public IEnumerable<SwitchLeg> GetGraphicalObjectSwitchLegs(GraphicalObjectBase graphicalObject)
        {
            // Stays null when graphicalObject is null or of any other item type, so callers must
            // test for null rather than for an empty sequence.
            IEnumerable<SwitchLeg> switchLegs = null;
            if (graphicalObject != null)
            {
                switch (graphicalObject.GraphicalItemType)
                {
                    case GraphicalItemType.FixtureAssignment:
                        // A fixture assignment has exactly one switch leg, its parent, wrapped in
                        // a one-item list.
                        switchLegs = new List<SwitchLeg> { (SwitchLeg)((GraphicalFixtureAssignment)graphicalObject).AssociatedDomainObject.BelridorParent };
                        break;
                    case GraphicalItemType.SwitchLegGroup:
                        // One switch leg is taken per association of the group, without removing
                        // duplicates.
                        switchLegs = ((GraphicalSwitchLegGroup)graphicalObject).AssociatedDomainObject.ObservableSwitchLegGroupSwitchLegAssociations.Select(swlAsc => swlAsc.AssociatedSwitchLeg);
                        break;
                    case GraphicalItemType.ControlStation:
                        // Only receptacle devices count, and Distinct collapses devices on the
                        // same switch leg: three receptacles on two switch legs yield two.
                        switchLegs = ((GraphicalControlStation)graphicalObject).AssociatedDomainObject.ObservableControlStationDevices.OfType<ReceptacleControlStationDevice>().Select(csd => csd.AssociatedSwitchLeg).Distinct<SwitchLeg>();
                        break;
                }
            }

            return switchLegs;
        }

        /// <summary>
        /// Caled onFloorChanged
        /// </summary>
        /// <param name="oldCanvas">floor plan</param>
        /// <param name="newCanvas">destination floor plan</param>
        internal void OnFloorChanged(DrawingCanvas oldCanvas, DrawingCanvas newCanvas)
        {
            // Called when the drag moves between canvases. The cross-floor state lets the rubber
            // band live on while the pointer visits other floors.
            if (oldCanvas != newCanvas)
            {
                if (newCanvas != null)
                {
                    // Example: a drag with a band goes from floor A to B, which sets IsCrossFloor
                    // and remembers A. Moving on to C keeps A as the start, and coming back to A
                    // resets to single floor.
                    if (this.IsCrossFloor)
                    {
                        if (this.fixtureStampStartCanvas == newCanvas)
                        {
                            this.ResetToSingleFloor();
                        }
                    }
                    else
                    {
                        if (this.rubberBand != null)
                        {
                            // Only a gesture that already has a rubber band becomes cross-floor;
                            // without a band, the floor change is ignored.
                            this.IsCrossFloor = true;
                            this.fixtureStampStartCanvas = oldCanvas;
                        }
                    }
                }
                else
                {
                    // A null new canvas means the pointer has left all floors. A single-floor
                    // gesture ends here, while a cross-floor one keeps its band and state.
                    if (!this.IsCrossFloor)
                    {
                        this.DeleteRubberBand();
                        Cleanup();
                    }
                }
            }
        }

        /// <summary>
        /// Deletes rubber band
        /// </summary>
        /// <param name="withAnination">fade animation</param>
        /// <returns>
        /// True if the rubber band has been successfully deleted
        /// </returns>
        internal bool DeleteRubberBand(bool withAnination = false)
        {
            if (this.rubberBand != null)
            {
                // Unhooks before deleting so that any IsDeleted change raised by the deletion does
                // not reach RubberBand_PropertyChanged. That handler would otherwise run Cleanup
                // in the middle of the caller's own reset.
                this.HookPropertyChange(this.rubberBand, this.RubberBand_PropertyChanged, true);
                if (withAnination)
                {
                    this.rubberBand.DeleteWithFade();
                }
                else
                {
                    this.rubberBand.DeleteShape();
                }
                // The field is cleared whichever way the band was removed; the return value tells
                // the caller whether a band existed at all.
                this.rubberBand = null;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Handle mouse move event
        /// </summary>
        /// <param name="canvas">
        /// The drawing canvas.
        /// </param>
        /// <param name="destinationPoint">containing the x and y coordinates in device </param>
        /// <param name="ghostImage">the shape being dragged</param>
        /// <param name="isGhostImageRenederedOnCanvas">true if ghost image rendered</param>
        /// <param name="cursor">current cursor</param>
        internal void HandleMouseMove(DrawingCanvas canvas, Point destinationPoint, CompositeShape ghostImage, ref bool isGhostImageRenederedOnCanvas, ref System.Windows.Input.Cursor cursor)
        {
            if (this.rubberBand != null)
            {
                // The band's free end follows the ghost's centroid until a valid target is found;
                // UpdateAddToLoad then moves it to the pointer instead.
                this.rubberBand.UpdatePosition(ghostImage.GetCentroid());
            }

            // The first zoning shape under the pointer that has a parent item and is not a
            // SelectableChild, or null.
            IDrawableShape zoningShapeOnMouseOver = this.GetFirstParentShape(canvas, destinationPoint, SupportedFeatureType.Zoning, SupportedFeatureType.SelectableChild);

            // True whenever the hovered shape differs from the recorded target, including a move
            // from nothing onto a shape.
            var isFixtureShapeToAppendChanged = this.FixtureShapeOnWhichToAppend != zoningShapeOnMouseOver;
            // Leaving an accepted target clears the highlight on both sides by passing a null
            // argument array to OnMouseOver, then forgets the target. FixtureShapeOnWhichToAppend
            // therefore holds a shape only while the pointer is over one that passed the checks
            // below.
            if (isFixtureShapeToAppendChanged && this.FixtureShapeOnWhichToAppend != null && this.FixtureShapeToAppend != null)
            {
                this.UpdateAssociatedShapeOnMouseOver(this.FixtureShapeToAppend, null);
                this.UpdateAssociatedShapeOnMouseOver(this.FixtureShapeOnWhichToAppend, null);
                this.FixtureShapeOnWhichToAppend = null;
            }

            // Only shapes of the same graphical item type as the source are considered, so a
            // fixture assignment never targets a switch leg group or a control station.
            if (this.FixtureShapeToAppend != null && zoningShapeOnMouseOver != null && zoningShapeOnMouseOver.ParentGraphicalItem != null && this.FixtureShapeToAppend.ParentGraphicalItem != null
                && zoningShapeOnMouseOver.ParentGraphicalItem.GraphicalItemType == this.FixtureShapeToAppend.ParentGraphicalItem.GraphicalItemType)
            {
                // Fixture assignment case: the target must be a new-style assignment on a
                // different switch leg from the source, so a fixture already on the source's
                // switch leg is not offered again.
                if (zoningShapeOnMouseOver.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.FixtureAssignment
                    && ((GraphicalFixtureAssignment)zoningShapeOnMouseOver.ParentGraphicalItem).IsNewStyleAssignment
                    && !((GraphicalFixtureAssignment)zoningShapeOnMouseOver.ParentGraphicalItem).GetAssociatedDomainObject().BelridorParent.Equals(((GraphicalFixtureAssignment)this.FixtureShapeToAppend.ParentGraphicalItem).GetAssociatedDomainObject().BelridorParent))
                {
                    this.UpdateAddToLoad(canvas, destinationPoint, zoningShapeOnMouseOver, isFixtureShapeToAppendChanged, ghostImage, ref isGhostImageRenederedOnCanvas, ref cursor);
                    return;
                }

                // Switch leg group case: the target's fixture group must not be Custom and must
                // match the source's group in fixture count and smart-load pattern. The source
                // must also not already be among the target's associated groups.
                if (zoningShapeOnMouseOver.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.SwitchLegGroup
                    && ((GraphicalSwitchLegGroup)zoningShapeOnMouseOver.ParentGraphicalItem).AssociatedDomainObject.AssociatedFixtureGroup.FixtureGroupType != FixtureGroupType.Custom
                    && FixtureGroupOfSameType(((GraphicalSwitchLegGroup)zoningShapeOnMouseOver.ParentGraphicalItem).AssociatedDomainObject.AssociatedFixtureGroup, ((GraphicalSwitchLegGroup)this.FixtureShapeToAppend.ParentGraphicalItem).AssociatedDomainObject.AssociatedFixtureGroup)
                    && !((GraphicalSwitchLegGroup)zoningShapeOnMouseOver.ParentGraphicalItem).GetAssociatedGraphicalSwitchLegGroups().Contains((GraphicalSwitchLegGroup)this.FixtureShapeToAppend.ParentGraphicalItem))
                {
                    this.UpdateAddToLoad(canvas, destinationPoint, zoningShapeOnMouseOver, isFixtureShapeToAppendChanged, ghostImage, ref isGhostImageRenederedOnCanvas, ref cursor);
                    return;
                }

                // Control station case: all switch legs associated with the target station reduce
                // to exactly one distinct switch leg, and the source is not among the target's
                // associated receptacle shapes.
                if (zoningShapeOnMouseOver.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.ControlStation
                    && ((GraphicalControlStation)zoningShapeOnMouseOver.ParentGraphicalItem).GetAllAssociatedSwitchLegs().Distinct().Count() == 1
                    && !this.GetAllAssociatedShapes(zoningShapeOnMouseOver).Contains(this.FixtureShapeToAppend))
                {
                    // When no case matches, the ghost image stays on the canvas and the cursor is
                    // left as passed in.
                    this.UpdateAddToLoad(canvas, destinationPoint, zoningShapeOnMouseOver, isFixtureShapeToAppendChanged, ghostImage, ref isGhostImageRenederedOnCanvas, ref cursor);
                }
            }
        }

        /// <summary>
        /// Initialize append fixture mode from the given shape.
        /// </summary>
        /// <param name="drawableShape">The shape on which we want to start mouse down.</param>
        /// <param name="canvas">The canvas on which mouse down has occur.</param>
        /// <param name="opacity">opacity (not used)</param>
        /// <param name="ghostImage">the shape being dragged</param>
        internal void InitializeAppendFixtureModeOn(IDrawableShape drawableShape, DrawingCanvas canvas, double opacity, CompositeShape ghostImage)
        {
            // Resets any previous gesture, including band, cross-floor state and stored shapes,
            // before the new band is created.
            this.OnCleanUp();
            // The band is anchored on drawableShape, its point destination is the ghost centroid,
            // and it is then positioned at the current mouse position. ghostImage is dereferenced
            // here, so it must not be null.
            this.InitializeRubberBandOn(drawableShape, canvas, ServiceLocator.Instance.GetMouseOperationService().GetPosition(canvas), ghostImage.GetCentroid());
            this.FixtureShapeToAppend = drawableShape;
            if (ghostImage != null)
            {
                // Makes the ghost image rebuild its child shapes on the refresh that follows right
                // away.
                ghostImage.IsChildShapeRecreationRequired = true;
                ghostImage.RefreshDrawing();
            }
        }

        /// <summary>
        /// Handler to initialize rubberband
        /// </summary>
        /// <param name="drawableShape">shape over which mousedown is be initiated</param>
        /// <param name="canvas">parent canvas</param>
        /// <param name="mousePositionForRubberBand">source point</param>
        internal void AddRubberBandOn(IDrawableShape drawableShape, DrawingCanvas canvas, Point mousePositionForRubberBand)
        {
            // After a successful stamp, the old band fades out as the next drag starts.
            if (this.IsLastOperationSuccessful)
            {
                // We have to delete the existing rubber band at the time of mouse move start
                this.DeleteRubberBand(true);
            }

            // Holding Shift ends the chain: everything is cleaned up and no new band is drawn,
            // even after a successful stamp.
            if ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
            {
                Cleanup();
                return;
            }

            // A new band starts from drawableShape with both ends at the mouse position. After a
            // failed stamp nothing happens here, so any existing band stays.
            if (this.IsLastOperationSuccessful)
            {
                this.ResetToSingleFloor();
                this.InitializeRubberBandOn(drawableShape, canvas, mousePositionForRubberBand, mousePositionForRubberBand);
                this.FixtureShapeToAppend = drawableShape;
            }
        }

        /// <summary>
        /// Continues rubber band shape
        /// </summary>
        /// <param name="canvas">canvas</param>
        /// <param name="referencePoint">source point</param>
        /// <param name="rubberbandDestinationPoint">rubber band destination point</param>
        internal void ContinueRubberBandShape(DrawingCanvas canvas, Point referencePoint, Point rubberbandDestinationPoint)
        {
            // The old band is always removed; whether a new one replaces it depends on the stamp
            // result, the floor state and the target's strategy.
            this.DeleteRubberBand();
            // FixtureShapeOnWhichToAppend must be a CompositeShape whose drawing strategy data
            // implements ILoadDrawingStrategyData; a null target or another shape type fails here.
            bool supportFixtureInCircuit = ((ILoadDrawingStrategyData)((CompositeShape)this.FixtureShapeOnWhichToAppend).DrawingStrategy.DrawingStrategyData).SupportFixtureInCircuit;

            if (this.IsLastOperationSuccessful)
            {
                // The cross-floor flag is read before ResetToSingleFloor clears it, because it
                // still decides below whether the band restarts.
                bool isCrossFloor = this.IsCrossFloor;
                this.ResetToSingleFloor();
                this.UpdateAssociatedShapeOnMouseOver(this.FixtureShapeToAppend, null);
                this.UpdateAssociatedShapeOnMouseOver(this.FixtureShapeOnWhichToAppend, null);
                // After a stamp, a target that supports fixtures in a circuit becomes the new
                // source and the band restarts from it. Otherwise the old source keeps the band,
                // but only on a single floor, so a cross-floor stamp onto such a target leaves no
                // band.
                if (supportFixtureInCircuit)
                {
                    FixtureShapeToAppend = this.FixtureShapeOnWhichToAppend;
                    this.InitializeRubberBandOn(this.FixtureShapeOnWhichToAppend, canvas, referencePoint, rubberbandDestinationPoint);
                }
                else if (!isCrossFloor)
                {
                    this.InitializeRubberBandOn(this.FixtureShapeToAppend, canvas, referencePoint, rubberbandDestinationPoint);
                }

                // The target is forgotten, so the next HandleMouseMove must find and accept a
                // target again.
                this.FixtureShapeOnWhichToAppend = null;
            }
            else if (!this.IsCrossFloor & supportFixtureInCircuit)
            {
                // After a failed stamp, the band is redrawn from the same source only on a single
                // floor and only when the target supports fixtures in a circuit.
                this.InitializeRubberBandOn(this.FixtureShapeToAppend, canvas, referencePoint, rubberbandDestinationPoint);
            }
        }

        /// <summary>
        /// Clears fixture utility
        /// </summary>
        internal void ClearFixtureUtility()
        {
            // Highlights on both sides are cleared before Cleanup, since OnCleanUp only drops the
            // shape references.
            if (this.FixtureShapeToAppend != null)
            {
                this.UpdateAssociatedShapeOnMouseOver(this.FixtureShapeToAppend, null);
            }

            if (this.FixtureShapeOnWhichToAppend != null)
            {
                this.UpdateAssociatedShapeOnMouseOver(this.FixtureShapeOnWhichToAppend, null);
            }

            Cleanup();
        }

        #endregion

        #region Privates

        /// <summary>
        /// Initialize a new instance of ConnectionShape on the canvas
        /// </summary>
        /// <param name="drawableShape">shape over which mousedown is initiated</param>
        /// <param name="canvas">parent canvas</param>
        /// <param name="referencePoint">source point</param>
        /// <param name="rubberbandDestination">rubber band destination point</param>
        private void InitializeRubberBandOn(IDrawableShape drawableShape, DrawingCanvas canvas, Point referencePoint, Point rubberbandDestination)
        {
            // The field is set before the band is configured. Every caller removes the previous
            // band first, so the field holds at most one band.
            ConnectionShape rubberBand = DrawingShapeCreator.GetConnectionShape(null, drawableShape, null);
            this.rubberBand = rubberBand;
            rubberBand.IsTransparencyAllowed = false;
            rubberBand.ConnectionSource = drawableShape;
            // The destination is a fixed point shape, while the source stays attached to
            // drawableShape.
            rubberBand.ConnectionDestination = new PointShape(rubberbandDestination);
            canvas.AddShape(rubberBand, null);
            rubberBand.RefreshDrawing();
            // Positioned with the same UpdatePosition call that HandleMouseMove and
            // UpdateAddToLoad use to move the band during the drag.
            rubberBand.UpdatePosition(referencePoint);
            // Subscribing lets a deletion of this band made elsewhere reset the handler through
            // RubberBand_PropertyChanged.
            this.HookPropertyChange(rubberBand, this.RubberBand_PropertyChanged, false);
        }

        /// <summary>
        /// Rubber band shape property change
        /// </summary>
        /// <param name="sender">sender of this event</param>
        /// <param name="e">event data</param>
        private void RubberBand_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ConnectionShape rubberBand = sender as ConnectionShape;
            // Only the IsDeleted notification matters, and the handler then detaches itself from
            // that band.
            if (e.PropertyName == "IsDeleted")
            {
                this.HookPropertyChange(rubberBand, this.RubberBand_PropertyChanged, true);
                // A notification from a band that has already been replaced only unhooks; only the
                // current band clears the field and runs Cleanup.
                if (rubberBand.Equals(this.rubberBand))
                {
                    this.rubberBand = null;
                    Cleanup();
                }
            }
        }

        /// <summary>
        /// Hooks property change
        /// </summary>
        /// <param name="drawableShape">shape whose event to hook or unhook</param>
        /// <param name="handler">handler to attach</param>
        /// <param name="isOnlyUnhookEventHandler">flag to indicate whether only unhook event handling is to be performed</param>
        private void HookPropertyChange(IDrawableShape drawableShape, PropertyChangedEventHandler handler, bool isOnlyUnhookEventHandler)
        {
            INotifyPropertyChanged propertyChanged = drawableShape as INotifyPropertyChanged;
            if (propertyChanged != null)
            {
                // Removing first makes subscribing idempotent: calling twice with false leaves one
                // subscription, and removing a handler that was never attached has no effect.
                // Shapes without INotifyPropertyChanged are skipped.
                propertyChanged.PropertyChanged -= handler;
                if (!isOnlyUnhookEventHandler)
                {
                    propertyChanged.PropertyChanged += handler;
                }
            }
        }

        /// <summary>
        /// Resets to single floor
        /// </summary>
        private void ResetToSingleFloor()
        {
            // OnFloorChanged is the only place that sets the flag back to true.
            this.IsCrossFloor = false;
            this.fixtureStampStartCanvas = null;
        }

        /// <summary>
        /// Update Add To Load
        /// </summary>
        /// <param name="canvas">DrawingCanvas</param>
        /// <param name="destinationPoint">Point</param>
        /// <param name="zoningShape">IDrawableShape</param>
        /// <param name="isFixtureShapeToAppendChanged">bool</param>
        /// <param name="ghostImage">CompositeShape</param>
        /// <param name="isGhostImageRenederedOnCanvas">bool</param>
        /// <param name="cursor">Cursor</param>
        private void UpdateAddToLoad(DrawingCanvas canvas, Point destinationPoint, IDrawableShape zoningShape, 
            bool isFixtureShapeToAppendChanged, CompositeShape ghostImage, ref bool isGhostImageRenederedOnCanvas, ref Cursor cursor)
        {
            // The ghost is removed while over an accepted target, leaving the band joined to the
            // target and the highlighted associated shapes; the ref flag tells the caller the
            // ghost is no longer drawn.
            this.DeleteGhostImage(canvas, ghostImage, ref isGhostImageRenederedOnCanvas);
            // The Hand cursor marks the hovered shape as an accepted target.
            cursor = Cursors.Hand;
            if (this.rubberBand != null)
            {
                // The free end snaps to the pointer rather than the ghost centroid used by
                // HandleMouseMove.
                this.rubberBand.UpdatePosition(destinationPoint);
            }

            // Highlights are set only when the target changes, so staying over the same target
            // does not call OnMouseOver again. Each side receives the other shape as its argument.
            if (isFixtureShapeToAppendChanged)
            {
                this.FixtureShapeOnWhichToAppend = zoningShape;
                this.UpdateAssociatedShapeOnMouseOver(this.FixtureShapeToAppend, zoningShape);
                this.UpdateAssociatedShapeOnMouseOver(this.FixtureShapeOnWhichToAppend, this.FixtureShapeToAppend);
            }
        }

        /// <summary>
        /// Deletes ghost image
        /// </summary>
        /// <param name="canvas">parent drawing canvas</param>
        /// <param name="ghostImage">The shape currently being dragged.</param>
        /// <param name="isGhostImageRenederedOnCanvas">true if ghost image is rendered</param>
        private void DeleteGhostImage(DrawingCanvas canvas, CompositeShape ghostImage, ref bool isGhostImageRenederedOnCanvas)
        {
            // Removes the dragged ghost from the canvas and resets the canvas cursor with null
            // before reporting through the ref flag that the ghost is gone.
            ghostImage.RemoveFromCanvas();
            if (canvas != null)
            {
                canvas.SetCursor(null);
            }

            isGhostImageRenederedOnCanvas = false;
        }

        /// <summary>
        /// Compares for FixtureGroup of the same type
        /// </summary>
        /// <param name="fixtureGroupOnWhichToAppend">FixtureGroup</param>
        /// <param name="fixtureGroupToAppend">FixtureGroup</param>
        /// <returns>
        /// True if same
        /// </returns>
        private bool FixtureGroupOfSameType(FixtureGroup fixtureGroupOnWhichToAppend, FixtureGroup fixtureGroupToAppend)
        {
            // Groups match when they hold the same number of fixtures and the fixtures at each
            // index agree on IsSmartLoadFixture. Order matters: [smart, plain] and [plain, smart]
            // have equal counts but differ at index 0, giving false. Two empty groups give true.
            if (fixtureGroupOnWhichToAppend.GetAssignedFixtures().Count == fixtureGroupToAppend.GetAssignedFixtures().Count)
            {
                // GetAssignedFixtures is called again for each count and element, so it must
                // return an indexable list in a stable order.
                for (int i = 0; i < fixtureGroupOnWhichToAppend.GetAssignedFixtures().Count; i++)
                {
                    if (fixtureGroupOnWhichToAppend.GetAssignedFixtures()[i].IsSmartLoadFixture != fixtureGroupToAppend.GetAssignedFixtures()[i].IsSmartLoadFixture)
                    {
                        return false;
                    }
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Gets first parent shape
        /// </summary>
        /// <param name="canvas">drawing canvas</param>
        /// <param name="referencePoint">device point</param>
        /// <param name="supportedFeatureShapeToSearch">supported feature to search</param>
        /// <param name="supportedFeatureShapeToExclude">supported feature to exclude</param>
        /// <returns>Parent IDrawableShape object</returns>
        private IDrawableShape GetFirstParentShape(DrawingCanvas canvas, Point referencePoint, SupportedFeatureType supportedFeatureShapeToSearch, SupportedFeatureType supportedFeatureShapeToExclude)
        {
            // Shapes under the point that carry the search feature and have a parent item are
            // scanned in the order GetAllShapesOnPoint returns them. The first one lacking at
            // least one flag of the exclude set wins, or null if none does. With SelectableChild
            // excluded, a shape flagged Zoning and SelectableChild is skipped.
            return DrawingUtilityFactory.GetDrawingUtility.GetAllShapesOnPoint(canvas, referencePoint, supportedFeatureShapeToSearch)
                .OfType<IDrawableShape>().Where(shape => shape.ParentGraphicalItem != null)
                .FirstOrDefault(shape => !((shape.SupportedFeatureType & supportedFeatureShapeToExclude) == supportedFeatureShapeToExclude));
        }

        /// <summary>
        /// Updates the associated shapes on mouseOver
        /// </summary>
        /// <param name="shape"> IDrawableShape </param>
        /// <param name="args">args</param>
        public void UpdateAssociatedShapeOnMouseOver(IDrawableShape shape, params object[] args)
        {
            // ToList snapshots the deferred GetAllAssociatedShapes query, so all canvas lookups
            // finish before any OnMouseOver runs. A null shape gives an empty list and no calls.
            IEnumerable<IDrawableShape> affectedShapes = this.GetAllAssociatedShapes(shape).ToList();
            this.UpdateShapesOnMouseOver(affectedShapes, args);
        }

        /// <summary>
        /// Updates shapes on mouse over
        /// </summary>
        /// <param name="shapes">collection of drawing shapes</param>
        /// <param name="args">args</param>
        private void UpdateShapesOnMouseOver(IEnumerable<IDrawableShape> shapes, params object[] args)
        {
            // Every shape receives the same argument array: callers pass null to clear a pairing
            // and the partner shape to set one.
            foreach (IDrawableShape shape in shapes)
            {
                shape.OnMouseOver(args);
            }
        }

        #endregion
    }
}
