/*
 * Shared editing steps for the drawing handlers: moving, resizing and rotating the selected shapes
 * while the mouse is down, and then committing or rejecting the result when it is released. The
 * drag-time methods change shapes live. The release methods check every affected shape for
 * disallowed overlap and for lying outside the canvas, and only when all pass do they raise the
 * canvas update or rotate command and commit each shape. While shapes are moved, a container under
 * the cursor is grown. The container grown last is kept in the shared DrawingCommonData singleton,
 * so it can be shrunk back when the cursor leaves it or the move is released. It also reports the
 * multi-select modifier keys, and saves and restores a layer's state when a handler is entered and
 * left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    /// <summary>
    ///     Class for handler common functions.
    /// </summary>
    internal static class HandlerCommonFuncitons
    {
        /// <summary>
        ///     This method is used to Resize selected shapes.
        /// </summary>
        /// <param name="canvas"></param>
        /// <param name="referencePoint"></param>
        /// <param name="trackerIndex"></param>
        public static void ResizeSelectedShapes(DrawingCanvas canvas, Point referencePoint, int trackerIndex)
        {
            // Only the first selected shape is resized; any other selected shapes are left
            // untouched by this call.
            var shape = canvas.SelectedShapes.FirstOrDefault();

            if (shape != null && shape.IsResizable)
            {
                var trackerCursor = shape.GetTrackerCursor(trackerIndex);
                canvas.SetCursor(trackerCursor);

                // The raw mouse point is replaced by one the drawing utility adjusts for the
                // dragged tracker so the shape avoids overlap, and the tracker is then moved to
                // that adjusted point.
                var pointWithoutOverlapping = DrawingUtilityFactory.GetDrawingUtility.
                                              GetOptimizedPointForResizingWithNoOverlapping(canvas, shape, trackerIndex, referencePoint);

                shape.UpdateTrackerPosition(trackerIndex, pointWithoutOverlapping, true);

                // Containers redraw the regions where they intersect other shapes, so the overlap
                // display follows the size as it changes.
                if ((shape.SupportedFeatureType & SupportedFeatureType.Container) == SupportedFeatureType.Container)
                {
                    DrawingUtilityFactory.GetDrawingUtility.DrawIntersectRegions(canvas, shape);
                }
            }
        }

        /// <summary>
        ///     This method is used to Move selected shapes.
        /// </summary>
        /// <param name="selectedShapes"></param>
        /// <param name="referencePoint"></param>
        /// <param name="lastClickPoint"></param>
        public static void MoveSelectedShapes(IEnumerable<IDrawableShape> selectedShapes, Point referencePoint, Point lastClickPoint)
        {
            // The offset is measured from lastClickPoint, so each call moves by the full distance
            // from that point; for example current (120, 80) and last click (100, 50) move every
            // movable shape 20 right and 30 down.
            double xOffset = referencePoint.X - lastClickPoint.X;
            double yOffset = referencePoint.Y - lastClickPoint.Y;

            // Shapes without the Move feature are skipped here but are still passed on as shapes
            // to exclude in the hover check below.
            foreach (var shape in selectedShapes.Where(item => (item.SupportedFeatureType & SupportedFeatureType.Move) == SupportedFeatureType.Move))
            {
                shape.Move(xOffset, yOffset, true);
                // After moving, the rotation transform is rebuilt from the stored angle around the
                // shape's rotation point, which has moved along with the shape.
                shape.ApplyTransform(DrawingStyleFactory.GetShapeRotationTransform(shape.GetShapeData().RotationAngle,
                                                                                   shape.GetShapePointFor(ShapePointTypes.Rotation)));
            }

            if (selectedShapes.Any())
            {
                // The canvas is taken from the first shape and used for the whole selection; an
                // empty selection skips the hover check entirely.
                DrawingCanvas canvas = selectedShapes.First().GetParentDrawingCanvas();
                AnimateDeviceContainerShape(referencePoint, canvas, selectedShapes);
            }
        }

        /// <summary>
        /// Handle Animation for Container shape (DeviceContainer or GangedContainer)
        /// </summary>
        /// <param name="cursorMousePoint"></param>
        /// <param name="canvas"></param>
        /// <param name="shapesToExclude"></param>
        public static void AnimateDeviceContainerShape(Point cursorMousePoint, DrawingCanvas canvas, IEnumerable<IDrawableShape> shapesToExclude)
        {
            // Nothing happens without a canvas or handler, or when the current handler type does
            // not call for container hover animation.
            if (canvas != null && canvas.SelectedHandler != null && canvas.SelectedHandler.Type.IsMouseHoverAnimationRequiredForContainer())
            {
                // Device containers are searched first, with the dragged shapes passed as the
                // shapes to exclude.
                IDrawableShape hoveredContainerShape = DrawingUtilityFactory.GetDrawingUtility.GetFirstShapeOnPoint(canvas, cursorMousePoint,
                                                                                                                    SupportedFeatureType.DeviceContainer,
                                                                                                                    shapesToExclude) as
                                                       IDrawableShape;

                if (hoveredContainerShape == null)
                {
                    // Find ganged container under the cursor if not found any device container
                    if (shapesToExclude.Any(sh => (sh.SupportedFeatureType & SupportedFeatureType.GangedContainer) == SupportedFeatureType.GangedContainer))
                    {
                        hoveredContainerShape = DrawingUtilityFactory.GetDrawingUtility.GetFirstShapeOnPoint(canvas, cursorMousePoint,
                                                                                                             SupportedFeatureType.GangedContainer,
                                                                                                             shapesToExclude) as IDrawableShape;
                    }
                }

                // The animation changes only when the container under the cursor differs from the
                // last one, so repeated mouse moves over the same container do not restart the
                // grow. Example: moving from container A onto empty floor shrinks A back and
                // stores null.
                if (Singleton<DrawingCommonData>.Instance.LastHoveredContainerShape != hoveredContainerShape)
                {
                    AnimateHoveredContainerShapeToOriginalSize();

                    Singleton<DrawingCommonData>.Instance.LastHoveredContainerShape = hoveredContainerShape;

                    // Only containers that allow scale and translate transforms are grown; others
                    // are still recorded as the last hovered shape.
                    if (hoveredContainerShape != null && hoveredContainerShape.SupportedFeatureType.HasScaleAndTranslateTransfrom())
                    {
                        Transform animatedTransform = DrawingStyleFactory.GetShapeGrowAnimation(hoveredContainerShape.GetBounds());
                        hoveredContainerShape.ApplyTransform(animatedTransform);
                    }
                }
            }
        }

        /// <summary>
        ///     This method is used to Handle selection of the shape.
        /// </summary>
        /// <param name="canvas"></param>
        /// <param name="currentShape"></param>
        /// <param name="isControlPressed"></param>
        public static bool HandleShapeSelection(DrawingCanvas canvas, IDrawableShape currentShape, bool isControlPressed)
        {
            bool isCanvasHandled = false;

            // The selection is updated when the shape is not yet selected or Control is held;
            // clicking an already selected shape without Control returns false and leaves the
            // selection as it is.
            if (!currentShape.IsSelected | isControlPressed)
            {
                isCanvasHandled = true;
                canvas.UpdateSelection(isControlPressed, currentShape);
            }

            return isCanvasHandled;
        }

        /// <summary>
        ///     This method handles the Release Shape Move.
        /// </summary>
        /// <param name="canvas"></param>
        /// <param name="selectedShapes"></param>
        /// <param name="pointWithoutOverlapping"></param>
        /// <param name="lastClickPoint"></param>
        public static bool ReleaseShapesMove(DrawingCanvas canvas, IEnumerable<IDrawableShape> selectedShapes, Point pointWithoutOverlapping, Point lastClickPoint)
        {
            // When the adjusted release point equals the last click point there was no net
            // movement, and the update command is raised with ganging turned off.
            var canGang = pointWithoutOverlapping != lastClickPoint;
            // True when every shape passed the overlap and canvas checks and was committed; false
            // when any shape failed, in which case nothing was committed.
            bool isShapeBeyondValidRegions = ReleaseShapesUpdate(canvas, selectedShapes, canGang);

            if (!isShapeBeyondValidRegions)
            {
                // Runs only when the checks failed, moving the shapes by the offset from
                // lastClickPoint to pointWithoutOverlapping.
                MoveSelectedShapes(selectedShapes, pointWithoutOverlapping, lastClickPoint);
            }

            // Any container still grown is shrunk back, because the drag has ended.
            if (Singleton<DrawingCommonData>.Instance.LastHoveredContainerShape != null)
            {
                AnimateHoveredContainerShapeToOriginalSize();
            }

            return isShapeBeyondValidRegions;
        }

        /// <summary>
        ///     This method handles the Release Shape Resize.
        /// </summary>
        /// <param name="canvas"></param>
        /// <param name="lastTrackerPoint"></param>
        /// <param name="lastTrackerIndex"></param>
        public static bool ReleaseShapesResize(DrawingCanvas canvas, Point lastTrackerPoint, int lastTrackerIndex)
        {
            // All selected shapes are checked here, not only the first one that
            // ResizeSelectedShapes changed, and ganging is always allowed.
            bool isShapeBeyondValidRegions = ReleaseShapesUpdate(canvas, canvas.SelectedShapes);

            if (!isShapeBeyondValidRegions)
            {
                // When the checks fail, Undo is called on every selected shape.
                foreach (IDrawableShape drawableShape in canvas.SelectedShapes)
                {
                    drawableShape.Undo();
                }
            }

            return isShapeBeyondValidRegions;
        }

        /// <summary>
        /// Handle shapes rotation on releasing mouse button.
        /// </summary>
        /// <param name="canvas"></param>
        /// <param name="selectedShapes"></param>
        /// <returns></returns>
        internal static bool ReleaseShapesRotate(DrawingCanvas canvas, IEnumerable<IDrawableShape> selectedShapes)
        {
            bool isShapeBeyondValidRegions = ReleaseShapesRotated(canvas, selectedShapes);

            if (!isShapeBeyondValidRegions)
            {
                // Only rotatable shapes are undone, matching the set that ReleaseShapesRotated
                // checked and would have committed.
                selectedShapes.Where(shape => shape.SupportedFeatureType.HasRotateTransfrom()).ToList().
                               ForEach(shape => shape.Undo());
            }

            return isShapeBeyondValidRegions;
        }

        /// <summary>
        /// Rotate the selected shapes by specified degree.
        /// </summary>
        /// <param name="canvas"></param>
        /// <param name="selectedShapes"></param>
        /// <param name="rotatedByAngle"></param>
        public static void RotateSelectedShapes(DrawingCanvas canvas, IEnumerable<IDrawableShape> selectedShapes, double rotatedByAngle)
        {
            // Shapes without rotate support are left out of both the step decision and the
            // rotation.
            List<IDrawableShape> selectedRotatableShapes = selectedShapes.Where(shape => shape.SupportedFeatureType.HasRotateTransfrom()).ToList();

            // If shape belongs to a connector, do not support step
            bool shouldSupportStepRotationToRotatableShapes = true;
            // Step rotation stays on when no rotatable shape has a parent graphical item.
            // Otherwise it stays on only if every rotatable shape supports stepping and every
            // parent reports the first parent's rotation step. For example, steps 15 and 15 keep
            // stepping, while 15 and 30 turn it off for all shapes.
            var firstShape = selectedRotatableShapes.FirstOrDefault(s => s.ParentGraphicalItem is not null);
            if (firstShape is not null)
            {
                if (selectedRotatableShapes.Any(shape => !shape.SupportsStepRotation))
                {
                    shouldSupportStepRotationToRotatableShapes = false;
                }
                else
                {
                    // All the rotatable shapes should have same rotation angle
                    short firstShapeRotationStep = firstShape.ParentGraphicalItem.GetRotationStep();
                    shouldSupportStepRotationToRotatableShapes = selectedRotatableShapes.All(s => s.ParentGraphicalItem is null || s.ParentGraphicalItem.GetRotationStep() == firstShapeRotationStep);
                }
            }


            foreach (var shape in selectedRotatableShapes)
            {
                // Every shape gets the same relative angle and the same stepping flag, so the
                // selection rotates as one.
                shape.ApplyRotation(rotatedByAngle, shouldSupportStepRotationToRotatableShapes);

                if ((shape.SupportedFeatureType & SupportedFeatureType.Container) == SupportedFeatureType.Container)
                {
                    // Containers redraw their intersect regions after rotating, as they do after
                    // resizing.
                    DrawingUtilityFactory.GetDrawingUtility.DrawIntersectRegions(canvas, shape);
                }
            }
        }

        #region Private Methods

        /// <summary>
        /// Starts the shrink-back animation on the last grown container and clears the shared
        /// reference right away. The action handed to the animation sets the shape's transform to
        /// null. Does nothing when no container is recorded.
        /// </summary>
        private static void AnimateHoveredContainerShapeToOriginalSize()
        {
            if (Singleton<DrawingCommonData>.Instance.LastHoveredContainerShape != null)
            {
                IDrawableShape shape = Singleton<DrawingCommonData>.Instance.LastHoveredContainerShape;
                Singleton<DrawingCommonData>.Instance.LastHoveredContainerShape = shape;

                Action myAction = () => shape.ApplyTransform(null);
                Transform animatedTransform = DrawingStyleFactory.GetShapeGrowToOriginalAnimation(shape.GetBounds(), shape.ShapeTransform, myAction);

                shape.ApplyTransform(animatedTransform);

                Singleton<DrawingCommonData>.Instance.LastHoveredContainerShape = null;
            }
        }

        /// <summary>
        /// Rejects the whole set if any shape that disallows overlapping is reported as overlapping
        /// (with the selection passed along to the test), or if any shape lies outside the canvas.
        /// Otherwise it raises the update command first, then commits every shape, and returns
        /// true.
        /// </summary>
        private static bool ReleaseShapesUpdate(DrawingCanvas canvas, IEnumerable<IDrawableShape> selectedShapes, bool canGang = true)
        {
            bool shouldRevertChanges = false;

            if (!selectedShapes.Any(shape => (!shape.IsOverlappingAllowed && DrawingUtilityFactory.GetDrawingUtility.IsOverlapping(canvas, shape, selectedShapes)) ||
                                             (!DrawingUtilityFactory.GetDrawingUtility.IsWithInCanvas(canvas, shape))))
            {
                canvas.RaiseShapeUpdatedCommand(selectedShapes, canGang);

                var selectedShapesList = selectedShapes as IList<IDrawableShape>;

                // Committing walks the selection by index through its IList view, so the sequence
                // passed here must be a list.
                for (int index = 0; index < selectedShapesList.Count; index++)
                {
                    selectedShapesList[index].Commit(false, false);
                }

                shouldRevertChanges = true;
            }

            return shouldRevertChanges;
        }

        /// <summary>
        /// Applies the same checks as ReleaseShapesUpdate, but only to rotatable shapes, with null
        /// passed to the overlap test instead of the selection; the rotate command is raised with
        /// ganging off by default.
        /// </summary>
        private static bool ReleaseShapesRotated(DrawingCanvas canvas, IEnumerable<IDrawableShape> selectedShapes, bool canGang = false)
        {
            bool shouldRevertChanges = false;

            var selectedRotatableShapes = selectedShapes.Where(shape => shape.SupportedFeatureType.HasRotateTransfrom()).ToList();
            if (!(selectedRotatableShapes.Any(shape => (!shape.IsOverlappingAllowed && DrawingUtilityFactory.GetDrawingUtility.IsOverlapping(canvas, shape, null)) || !DrawingUtilityFactory.GetDrawingUtility.IsWithInCanvas(canvas, shape))))
            {
                canvas.RaiseShapeRotatedCommand(selectedRotatableShapes, canGang);

                foreach (var drawableShape in selectedRotatableShapes)
                {
                    drawableShape.Commit(false, false);
                }

                shouldRevertChanges = true;
            }

            return shouldRevertChanges;
        }

        /// <summary>
        /// Reads the keyboard at the moment of the call: true while Control or Shift is held.
        /// </summary>
        public static bool CanMultipleSelect() => (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control ||
                                                  (Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift;

        #endregion // Private Methods

        /// <summary>
        /// On enter, the layer's current state is saved into layerState and the layer is forced
        /// visible; on exit, the saved state is written back. The caller must keep the same
        /// layerState variable between the two calls, and an exit without a prior enter writes
        /// whatever that variable holds. A null canvas makes both calls do nothing.
        /// </summary>
        public static void ToggleLayerStateOnHandlerEnterExit(bool isEnterMode, DrawingCanvas canvas, LayerType layerType, ref LayerState layerState)
        {
            if (canvas is not null)
            {
                if (isEnterMode)
                {
                    var layerInfo = Singleton<LayerInfoManager>.Instance.GetLayerInfo(canvas.DrawingLayerController.ControllerType, layerType, null);
                    layerState = layerInfo.LayerState;
                    layerInfo.LayerState = LayerState.On;
                }
                else
                {
                    var layerInfo = Singleton<LayerInfoManager>.Instance.GetLayerInfo(canvas.DrawingLayerController.ControllerType, layerType, null);
                    layerInfo.LayerState = layerState;
                }
            }
        }
    }
}
