/*
 * Turns the user's current selection on a floor-plan canvas into command parameters and runs the
 * bound commands for shape updates, deletion, clearing, zoning, daylighting, assignment, power and
 * context menus. It keeps the selection up to date through ObservableSelectedShapes and
 * SelectedShapes, and adds shapes through the layer controller, which sets their opacity and
 * rotation. Callout popups are wrapped in UIElementContainerShape on the CallOut layer, so
 * AlreadyOpenedPopUps, RemoveAllCallOutPopup and IsCallOutPopUpOpen all find them by scanning that
 * layer. Popup placement is clamped to the main window, or falls back to the mouse position when
 * the requested bounds are missing or lie off screen.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Controls;

namespace Belridor.Gulliver.FloorPlan.Drawing;

using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

/// <summary>
/// The DrawingCanvas.
/// </summary>
public sealed partial class DrawingCanvas : Canvas, IShape, IDisposable, ICanvas, IContainerShape, IRestrictable
{
    #region Command Actions

    /// <summary>
    /// Raises the shape created actions.
    /// </summary>
    /// <param name="selectedShapes">The selected shapes</param>
    /// <param name="canGang">The canGang</param>
    internal void RaiseShapeUpdatedCommand(IEnumerable<IDrawableShape> selectedShapes, bool canGang)
    {
        // The mouse position is read once, relative to this canvas, and reused for the
        // single-shape update and for the hit test below.
        var mousePosition = Singleton<ServiceLocator>.Instance.GetMouseOperationService().GetPosition(this);
        // Count() enumerates the sequence; zero or one shape takes the single-shape path, and two
        // or more take the batch path.
        if (selectedShapes.Count() <= 1)
        {
            // An empty selection raises nothing at all.
            if (selectedShapes.Any())
            {
                // The first shape is passed both as the primary shape and inside the list, so a
                // one-shape update still gets a list of one.
                this.RaiseShapeUpdatedCommand(
                    selectedShapes.First(),
                    selectedShapes.ToList(),
                    mousePosition,
                    canGang);
            }
        }
        else
        {
            // Container shapes are picked by bit test, so a shape whose flags include Container
            // along with other bits still counts as a container.
            var containerShapesList =
                    selectedShapes.Where(shape => (shape.SupportedFeatureType & SupportedFeatureType.Container)
                                                  == SupportedFeatureType.Container).ToList();
            bool isOverlapCondition = false;
            foreach (var shape in containerShapesList)
            {
                // Each container gets its own update with an empty list, DummyPoint and
                // ShapeUpdateType.None, before its overlap is checked.
                this.RaiseShapeUpdatedCommand(shape, new List<IDrawableShape>(), DummyPoint, canGang, ShapeUpdateType.None);
                // The overlap test runs only for containers that do not allow overlapping, and the
                // loop stops at the first one that overlaps.
                if (!shape.IsOverlappingAllowed && DrawingUtilityFactory.GetDrawingUtility.IsOverlapping(this, shape, null))
                {
                    isOverlapCondition = true;
                    break;
                }
            }

            /* Reverting to previous state , If panel overlapping a floor plan */
            if (isOverlapCondition)
            {
                // When any overlap was found, Undo is called on every container in the list.
                containerShapesList.ForEach(shape => shape.Undo());
            }

            // Looks for the first device container under the mouse, passing the selection as the
            // last argument; the as-cast yields null when nothing matching is hit.
            var intersectedShape =
                DrawingUtilityFactory.GetDrawingUtility.GetFirstShapeOnPoint(
                    this, mousePosition, SupportedFeatureType.DeviceContainer, selectedShapes) as IDrawableShape;

            // Only non-container shapes go into the combined parameters, because each container
            // was already raised on its own above.
            var shapeUpdateActionCommandParameters = this.GetUpdateShapeCommandParameters(
                selectedShapes.Except(containerShapesList).ToList(),
                intersectedShape,
                canGang);

            // On this path the command is executed with no null or CanExecute check, so
            // ShapeUpdatedCommand must be bound whenever two or more shapes are updated.
            this.ShapeUpdatedCommand.Execute(shapeUpdateActionCommandParameters);
        }
    }

    /// <summary>
    /// Raises the delete selected command.
    /// </summary>
    public void RaiseDeleteSelectedCommand()
    {
        // Parameters are built from a copy of the selection before the checks; an empty selection
        // or a refused CanExecute leaves the command unrun.
        var deleteShapeCommandParameter = this.GetDeleteShapeCommandParameters(SelectedShapes.ToList());

        if (this.SelectedShapes.Count > 0 && this.DeleteSelectedCommand != null
                                          && this.DeleteSelectedCommand.CanExecute(deleteShapeCommandParameter))
        {
            this.DeleteSelectedCommand.Execute(deleteShapeCommandParameter);
        }
    }

    /// <summary>
    /// Raises the clear drawing.
    /// </summary>
    /// <param name="shape">The shape.</param>
    public void RaiseClearDrawingCommand(IDrawableShape shape)
    {
        // The shape is wrapped in a one-item list so it fits the same parameter type used for
        // multi-shape commands.
        var shapeCommandParameter = GetShapeCommandParameters(new List<IDrawableShape>() { shape });
        if (this.ClearDrawingCommand != null)
        {
            this.ClearDrawingCommand.Execute(shapeCommandParameter);
        }

        // The shape is removed from the canvas even when no ClearDrawingCommand is bound.
        this.DeleteShape(shape);
    }

    /// <summary>
    /// Raises the clear selection.
    /// </summary>
    public void RaiseClearSelectionCommand()
    {
        // The parameters are built before ClearSelection empties SelectedShapes, so the command
        // still sees the shapes that were selected.
        var shapeCommandParameter = GetShapeCommandParameters(this.SelectedShapes);
        if (this.ClearSelectionCommand != null)
        {
            this.ClearSelectionCommand.Execute(shapeCommandParameter);
        }

        // The local selection is cleared whether or not a command is bound.
        this.ClearSelection();
    }

    /// <summary>
    /// Raises the delete shape command.
    /// </summary>
    /// <param name="shape">The shape.</param>
    public void RaiseDeleteShapeCommand(IDrawableShape shape)
    {
        // Deletes one given shape through the same command used for the whole selection, but
        // without requiring anything to be selected.
        var deleteShapeCommandParameter = this.GetDeleteShapeCommandParameters(new List<IDrawableShape>(new IDrawableShape[] { shape }));
        if (this.DeleteSelectedCommand != null
            && this.DeleteSelectedCommand.CanExecute(deleteShapeCommandParameter))
        {
            this.DeleteSelectedCommand.Execute(deleteShapeCommandParameter);
        }
    }

    /// <summary>
    /// Raises the zoning command.
    /// </summary>
    /// <param name="actionType">Type of the action.</param>
    /// <param name="previousFloorSelectedShapes">The previous floor selected shapes.</param>
    public void RaiseZoningCommand(ZoningActionType actionType, List<IDrawableShape> previousFloorSelectedShapes)
    {
        // The parameter is built first so that CanExecute and Execute receive the same object.
        var zoningCommandParameter = this.GetZoningCommandParameter(actionType, previousFloorSelectedShapes);
        if (this.ZoningCommand != null && this.ZoningCommand.CanExecute(zoningCommandParameter))
        {
            this.ZoningCommand.Execute(zoningCommandParameter);
        }
    }

    /// <summary>
    /// Gets the zoning command parameter.
    /// </summary>
    /// <param name="actionType">Type of the zoning action type.</param>
    /// <param name="previousFloorSelectedShapes">The previous floor selected shapes.</param>
    /// <returns>Zoning command parameter</returns> 
    private ZoningCommandParameters GetZoningCommandParameter(ZoningActionType actionType, List<IDrawableShape> previousFloorSelectedShapes)
    {
        // Where is deferred, so the zoning filter over SelectedShapes runs when the command
        // enumerates it, not here; only shapes whose flags include Zoning pass.
        return new ZoningCommandParameters(
                this.SelectedShapes.Where(
                    shape => (shape.SupportedFeatureType & SupportedFeatureType.Zoning) == SupportedFeatureType.Zoning),
                previousFloorSelectedShapes,
                actionType);
    }

    /// <summary>
    /// Raises Template Assigment Command.
    /// </summary>
    /// <param name="shape">The Selected Shape.</param>
    public void RaiseAreaTemplateAssigmentCommand(IDrawableShape shape)
    {
        // No CanExecute check is made here; the command runs whenever it is bound.
        if (this.AreaTemplateAssignmentCommand != null)
        {
            var shapeCommandParameter = new ShapeCommandParameters(new List<IDrawableShape>() { shape });
            this.AreaTemplateAssignmentCommand.Execute(shapeCommandParameter);
        }
    }

    /// <summary>
    /// Raises Auto Assign Riser Command.
    /// </summary>
    /// <param name="shapes">The Selected Shapes.</param>
    public void RaiseRiserAssigmentCommand(List<IDrawableShape> shapes)
    {
        // The given list is passed as is, so riser assignment works on the caller's shapes rather
        // than on the current selection.
        if (this.RiserAssignmentCommand != null)
        {
            var shapeCommandParameter = new ShapeCommandParameters(shapes);
            this.RiserAssignmentCommand.Execute(shapeCommandParameter);
        }
    }

    /// <summary>
    /// Raises RFI Device Assigment Command.
    /// </summary>
    /// <param name="shape">The Selected Shape.</param>
    public void RaiseRFIAssigmentCommand(IDrawableShape shape)
    {
        // Wraps the single shape the same way as the area template and device association
        // commands.
        if (this.RFIAssignmentCommand != null)
        {
            var shapeCommandParameter = new ShapeCommandParameters(new List<IDrawableShape>() { shape });
            this.RFIAssignmentCommand.Execute(shapeCommandParameter);
        }
    }

    /// <summary>
    /// Raises Device Association Command.
    /// </summary>
    /// <param name="shape">The Selected Shape.</param>
    public void RaiseDeviceAssociationCommand(IDrawableShape shape)
    {
        // Runs only when the command is bound, with a one-shape parameter.
        if (this.DeviceAssociationCommand != null)
        {
            var shapeCommandParameter = new ShapeCommandParameters(new List<IDrawableShape>() { shape });
            this.DeviceAssociationCommand.Execute(shapeCommandParameter);
        }
    }

    /// <summary>
    /// Raises AssignPowerToDevice Command.
    /// </summary>
    /// <param name="shape">The selected shape.</param>
    /// <param name="powerSupplyDevice">The power supply device.</param>
    public void RaiseAssignPowerToDeviceCommand(IDrawableShape shape, DomainDeviceBase powerSupplyDevice)
    {
        if (this.AssignPowerToDeviceCommand != null)
        {
            // The power supply device goes with the shape in one parameter, so the command gets
            // both the target and its source.
            var param = new DevicePowerAssignmentParameters(new List<IDrawableShape>() { shape }, powerSupplyDevice);
            this.AssignPowerToDeviceCommand.Execute(param);
        }
    }

    /// <summary>
    /// Raises the daylight command.
    /// </summary>
    /// <param name="actionType">Type of the action.</param>
    /// <param name="rowNumber">Different daylight rows.</param>
    /// <param name="connectionShapes">connection shapes.</param>
    public void RaiseDaylightCommand(DaylightActions actionType, DaylightRow rowNumber, IEnumerable<ConnectionShape> connectionShapes)
    {
        // Built once and shared by CanExecute and Execute, as in the zoning path.
        var daylightCommandParameter = this.GetDaylightCommandParameter(actionType, rowNumber, connectionShapes);
        if (this.DaylightCommand != null && this.DaylightCommand.CanExecute(daylightCommandParameter))
        {
            this.DaylightCommand.Execute(daylightCommandParameter);
        }
    }

    /// <summary>
    /// Gets the daylight command parameter.
    /// </summary>
    /// <param name="actionType">Type of the action.</param>
    /// <param name="rowNumber">Different daylight rows.</param>
    /// <param name="connectionShapes">connection shapes.</param>
    /// <returns>Daylight command parameter</returns>
    private DaylightCommandParameter GetDaylightCommandParameter(DaylightActions actionType, DaylightRow rowNumber, IEnumerable<ConnectionShape> connectionShapes)
    {
        // Only selected shapes whose flags include Daylight are passed, together with the caller's
        // connection shapes and the row; the filter is deferred like the zoning one.
        return new DaylightCommandParameter(
                this.SelectedShapes.Where(
                    shape => (shape.SupportedFeatureType & SupportedFeatureType.Daylight) == SupportedFeatureType.Daylight),
                connectionShapes,
                rowNumber,
                actionType);
    }

    /// <summary>
    /// Raises the context menu command.
    /// </summary>
    /// <param name="shape">The shape.</param>
    private void RaiseShowContextMenuCommand(IDrawableShape shape)
    {
        // Nothing is built when no context menu command is bound.
        if (this.ShowContextMenuCommand != null)
        {
            var shapeList = new List<IDrawableShape>();
            // A null shape gives an empty list, so the context menu command can still run with no
            // target shape.
            if (null != shape)
            {
                shapeList.Add(shape);
            }

            var shapeCommandParameter = this.GetShapeCommandParameters(shapeList);
            this.ShowContextMenuCommand.Execute(shapeCommandParameter);
        }
    }
    #endregion

    #region Private Methods

    /// <summary>
    /// Appends the selection
    /// </summary>
    /// <param name="shapes">The new shapes to be added to selection </param>
    /// <param name="removeIfAlreadyPresent">If true, the shape will get removed from selected list if already present</param>
    internal void AppendSelection(IEnumerable<IDrawableShape> shapes, bool removeIfAlreadyPresent = false)
    {
        // Finds which incoming shapes are already selected; this list drives both removal and what
        // is left to add.
        var alreadyPresentShapes = SelectedShapes.Where(shape => shapes.Contains(shape)).ToList();
        // With removeIfAlreadyPresent the call toggles, so clicking an already-selected shape
        // deselects it.
        if (removeIfAlreadyPresent && alreadyPresentShapes.Count > 0)
        {
            ObservableSelectedShapes.RemoveRange(alreadyPresentShapes);
        }

        // Except also drops duplicates in shapes. For example, with selection {A,B} and input
        // {B,C}, a toggle gives {A,C}; without a toggle it gives {A,B,C}.
        if (shapes.Except(alreadyPresentShapes).Any())
        {
            // Except is evaluated again here, so the set added matches the set tested just above.
            ObservableSelectedShapes.AddRange(shapes.Except(alreadyPresentShapes));
        }
    }

    /// <summary>
    /// Removes the given shape from the selection.
    /// </summary>
    /// <param name="shapes">The shapes.</param>
    internal void RemoveSelection(IEnumerable<IDrawableShape> shapes)
    {
        // The collection expression copies the input first, so a lazy filter over SelectedShapes,
        // as passed by ClearSelection(itemType), is fully read before the collection changes.
        ObservableSelectedShapes.RemoveRange([.. shapes]);
    }

    /// <summary>
    /// Clears the selection of the selected elements.
    /// </summary>
    /// <returns>True if operation is successful.</returns>
    internal bool ClearSelection()
    {
        // The result is taken before anything changes, so it reports whether there was a selection
        // to clear.
        var result = this.SelectedShapes.Count > 0;
        // Each shape is passed to UpdateSelectionInternal with false, using a copy, before the
        // collection is emptied.
        this.UpdateSelectionInternal(this.SelectedShapes.ToList(), false);
        if (result)
        {
            this.SelectedShapes.Clear();
        }

        return result;
    }

    /// <summary>
    /// Remove the selected shapes from memory
    /// </summary>
    internal void DeleteAllSelected()
    {
        // Each selected shape is removed from the canvas through DeleteShape, and then the
        // selection is emptied.
        foreach (var shape in this.SelectedShapes)
        {
            this.DeleteShape(shape);
        }

        if (this.SelectedShapes.Count > 0)
        {
            this.SelectedShapes.Clear();
        }
    }

    /// <summary>
    /// Selects all.
    /// </summary>
    public void SelectAll()
    {
        // The current selection is deselected and cleared first, so SelectAll replaces it rather
        // than adding to it.
        this.UpdateSelectionInternal(this.SelectedShapes.ToList(), false);
        if (this.SelectedShapes.Count > 0)
        {
            this.SelectedShapes.Clear();
        }

        // Only visible shapes whose flags include Selection are added; hidden or non-selectable
        // shapes stay out.
        this.ObservableSelectedShapes.AddRange(
               this.drawingLayerController.GetVisualCollection(LayerItemState.Visible)
                                            .Where(shape => ((shape.SupportedFeatureType & SupportedFeatureType.Selection) == SupportedFeatureType.Selection))
                                            .ToList());
    }

    /// <summary>
    /// Selects the specified item type.
    /// </summary>
    /// <param name="itemType">Type of the item.</param>
    internal void SelectAll(GraphicalItemType itemType)
    {
        // Same reset as SelectAll, so the filtered selection replaces the old one.
        this.UpdateSelectionInternal(this.SelectedShapes.ToList(), false);
        if (this.SelectedShapes.Count > 0)
        {
            this.SelectedShapes.Clear();
        }

        // A shape without a parent item is treated as GraphicalItemType.Unknown, so asking for
        // Unknown also selects shapes that have no parent.
        var filteredList = this.drawingLayerController.GetVisualCollection(LayerItemState.Visible)
                                                      .Where(shape => (shape.ParentGraphicalItem?.GraphicalItemType ?? GraphicalItemType.Unknown) == itemType)
                                                      .Where(shape => ((shape.SupportedFeatureType & SupportedFeatureType.Selection) == SupportedFeatureType.Selection));
        // Visibility and Selection-flag filtering match the unfiltered SelectAll.
        this.ObservableSelectedShapes.AddRange(filteredList);
    }

    /// <summary>
    /// Clears the selection
    /// </summary>
    /// <param name="itemType">Type of the item.</param>
    public void ClearSelection(GraphicalItemType itemType)
    {
        // Unlike SelectAll(itemType), shapes without a parent are never matched here, even for
        // Unknown.
        var filteredList = this.SelectedShapes.Where(shape => shape.ParentGraphicalItem != null && shape.ParentGraphicalItem.GraphicalItemType == itemType);
        this.RemoveSelection(filteredList);
    }

    /// <summary>
    /// Adds the shape. if layerinfo is present as arg if will not clone annotations in case of adding shape to undo redo layer.
    /// </summary>
    /// <param name="shape">The shape.</param>
    public void AddShape(IDrawableShape shape, LayerInfo shapeLayerInfo = null)
    {
        // The layer controller places the shape, using shapeLayerInfo when given, before opacity
        // and rotation are applied.
        this.drawingLayerController.Add(shape, shapeLayerInfo);
        // Uses the canvas ChildOpacity as the fallback level; shapes that do not allow
        // transparency are left unchanged.
        this.UpdateShapeOpacity(this.ChildOpacity, shape);
        // Rotation is rebuilt from the shape's stored angle around its rotation point, so an added
        // shape always shows its saved rotation.
        shape.ApplyTransform(DrawingStyleFactory.GetShapeRotationTransform(shape.GetShapeData().RotationAngle, shape.GetShapePointFor(ShapePointTypes.Rotation)));
    }

    /// <summary>
    /// Adds the shape to last.
    /// </summary>
    /// <param name="shape">The shape.</param>
    public void AddShapeToLast(IDrawableShape shape)
    {
        // Same as AddShape, except the controller adds the shape with AddToLast and no layer info
        // is passed.
        this.drawingLayerController.AddToLast(shape);
        this.UpdateShapeOpacity(this.ChildOpacity, shape);
        shape.ApplyTransform(DrawingStyleFactory.GetShapeRotationTransform(shape.GetShapeData().RotationAngle, shape.GetShapePointFor(ShapePointTypes.Rotation)));
    }

    /// <summary>
    /// Adds the call out popup.
    /// </summary>
    public void AddCallOutPopupFor(CallOutPopupParameters callOutPopupParameters)
    {
        // The canvas takes focus before the popup is built.
        this.Focus();

        // Only views that are a UserControl are shown; any other view is ignored with no popup.
        if (callOutPopupParameters.CallOutView is UserControl popupContentView)
        {
            /* Get the monitor having focus */
            var currentScreen = Application.Current.MainWindow.GetScreenWorkingAreaBounds();
            /* Calculate the total working area of maximinzed screen */
            var maximizedScreenBounds = Application.Current.MainWindow.WindowState == WindowState.Maximized
                ? new Rect(new Point(currentScreen.Left, currentScreen.Top),
                    new Point(currentScreen.Right, currentScreen.Bottom))
                : Application.Current.MainWindow.RestoreBounds;

            /* If call trigger is within the screen adjust it and display the call out popup within the working area */
            var ancestorRelativePosition =
                callOutPopupParameters.PlacementBounds != null
                ? TransformToAncestor(Application.Current.MainWindow).TransformBounds(
                    ((Rect)callOutPopupParameters.PlacementBounds)) : (Rect?)null;
            // Rect.Contains needs the whole transformed rectangle inside the screen bounds; when
            // bounds are missing or only partly inside, the popup is anchored at the mouse
            // instead.
            if (!ancestorRelativePosition.HasValue
                || !maximizedScreenBounds.Contains(ancestorRelativePosition.Value))
            {
                // The fallback is a zero-size rectangle at the clamped mouse position, so
                // PlacementBounds is never null after this point.
                callOutPopupParameters.PlacementBounds = this.CalculateCalloutBound(callOutPopupParameters.MousePosition);
            }

            // Value is safe to read here because missing bounds were replaced just above.
            var callOutPopup = new CallOutPopup(callOutPopupParameters.PlacementBounds.Value)
            {
                Child = popupContentView
            };

            /* Set the popup style */
            Style callOutPopupStyle = FindResource("CallOutPopupStyle") as Style;
            // A style defined in the view overrides the canvas style; the canvas lookup above uses
            // FindResource, which throws if the key is absent, so CallOutPopupStyle must be
            // reachable from the canvas.
            if (popupContentView.TryFindResource("CallOutPopupStyle") != null)
            {
                callOutPopupStyle = popupContentView.FindResource("CallOutPopupStyle") as Style;
            }

            callOutPopup.Style = callOutPopupStyle;

            // Mouse handling choices are copied from the parameters onto the popup.
            callOutPopup.HandleMouseDown = callOutPopupParameters.HandleMouseDown;
            callOutPopup.HandleMouseUp = callOutPopupParameters.HandleMouseUp;
            callOutPopup.HandleMouseRightClick = callOutPopupParameters.HandleMouseRightClick;

            // Hover handlers are attached only once the popup is loaded, after the open callback
            // has run.
            callOutPopup.Loaded += (sender, e) =>
            {
                callOutPopupParameters.OnOpenEventCallbackFunc?.Invoke();

                // The handlers go on the element that raised Loaded, the same element Unloaded
                // detaches them from.
                UIElement eventSourceElement = sender as FrameworkElement;
                eventSourceElement.MouseEnter += this.CalloutPopupMouseHover;
                eventSourceElement.MouseMove += this.CalloutPopupMouseHover;
                callOutPopup.MouseLeave += DrawingCanvas_MouseEnter;
            };

            // Unloaded removes exactly what Loaded added, after the close callback, so a reopened
            // popup does not gather duplicate handlers.
            callOutPopup.Unloaded += (sender, e) =>
            {
                callOutPopupParameters.OnCloseEventCallbackFunc?.Invoke();

                UIElement eventSourceElement = sender as FrameworkElement;
                eventSourceElement.MouseEnter -= this.CalloutPopupMouseHover;
                eventSourceElement.MouseMove -= this.CalloutPopupMouseHover;
                callOutPopup.MouseLeave -= DrawingCanvas_MouseEnter;
            };

            // Closing from inside the view closes every canvas popup and any popups of the
            // selected handler, not just this one.
            callOutPopupParameters.CallOutView.Close = this.ExitAllCallOutPopup;

            /* Add the popup as Uieleement shape. */
            var calloutPopupShape = new UIElementContainerShape(callOutPopup)
            {
                BorderColor = Colors.Transparent,
                LayerType = LayerType.CallOut,
                IsTransparencyAllowed = false
            };

            // The popup is on the CallOut layer, which AlreadyOpenedPopUps scans, and
            // IsTransparencyAllowed is false, so UpdateShapeOpacity leaves it fully opaque.
            this.AddShape(calloutPopupShape);
            // Keyboard focus moves into the popup content after it has been added.
            Keyboard.Focus(popupContentView);
        }
    }

    /// <summary>
    /// Captures mouse hover event and remove all opened popups. This handler will be used when using mouse enter or move event to capture hover event of sub popups.
    /// </summary>
    /// <param name="sender">popup where we registered the events.</param>
    /// <param name="eventArg">mouse event argument.</param>
    private void CalloutPopupMouseHover(object sender, MouseEventArgs eventArg)
    {
        // Forwards the popup's enter or move event to the canvas leave handler, then marks it
        // handled so it does not bubble further.
        this.DrawingCanvas_MouseLeave(sender, eventArg);
        _ = eventArg.Handled = true;
    }

    /// <summary>
    /// Determines whether the Control key is pressed.
    /// </summary>
    /// <returns>
    /// Returns true if the Control key is pressed otherwise false.
    /// </returns>
    public bool IsControlKeyDown()
    {
        // Either Ctrl key counts.
        return Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
    }

    /// <summary>
    /// Maps a canvas point, or the live mouse position when none is given, into main window
    /// coordinates, clamps it to the window and maps it back.
    /// </summary>
    public Point GetTranslatedMousePosition(Point? point = null)
    {
        var mainWin = Application.Current.MainWindow;
        var mainWinBound = new Rect(0, 0, mainWin.ActualWidth, mainWin.ActualHeight);
        var translatematrix = this.TranslatePoint(point ?? Singleton<ServiceLocator>.Instance.GetMouseOperationService().GetPosition(this), mainWin);
        // With an 800x600 window, a point that maps to (900,-20) is clamped to (800,0) before it
        // is turned back into canvas coordinates.
        double x = Math.Clamp(translatematrix.X, mainWinBound.Left, mainWinBound.Right);
        double y = Math.Clamp(translatematrix.Y, mainWinBound.Top, mainWinBound.Bottom);
        return mainWin.TranslatePoint(new Point(x, y), this);
    }

    private Rect CalculateCalloutBound(Point point = default)
    {
        // default(Point) is (0,0), so a real point at the canvas origin is treated as no point and
        // the live mouse position is used instead.
        Point? pointForTrigger = point == default ? null : point;
        var mousePositionTranslated = this.GetTranslatedMousePosition(pointForTrigger);
        // A zero-size rectangle at the clamped point serves as the popup anchor.
        return new Rect(mousePositionTranslated.X, mousePositionTranslated.Y, 0, 0);
    }

    /// <summary>
    /// function for removing all opened popups.
    /// </summary>
    public bool RemoveAllCallOutPopup()
    {
        bool isPopupClosed = false;
        // Mouse capture is released first so the canvas does not keep input after its popups
        // close.
        if (this.IsMouseCaptured)
        {
            this.ReleaseMouseCapture();
        }

        var popupCollection = this.AlreadyOpenedPopUps();
        if (popupCollection.Any())
        {
            // Only popups whose container allows closing are removed, both from the shape itself
            // and from the canvas; others stay open.
            popupCollection.Where(shape => shape.Container.CanClose).ForEach(shape =>
                {
                    shape.DeleteShape();
                    this.DeleteShape(shape);
                    isPopupClosed = true;
                });

            // Returns true, and focuses the canvas again, only when at least one popup was closed.
            if (isPopupClosed)
            {
                Keyboard.Focus(this);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// function for closing all open popups when right clicked on canvas.
    /// This will also remove the updateshapehandler if it has any opened popup.
    /// </summary>
    public bool ExitAllCallOutPopup()
    {
        // The result reflects only the canvas popups; closing the handler's popups does not change
        // it.
        var result = this.RemoveAllCallOutPopup();
        if (this.SelectedHandler is IShapeHandler shapeHandler)
        {
            // When the selected handler is a shape handler, its own popups are closed as well.
            shapeHandler.ExitAllCallOutPopup();
        }

        return result;
    }

    /// <summary>
    /// function for checking any popup is opened.
    /// </summary>
    /// <returns>True, if any thing is opened.</returns>
    public bool IsCallOutPopUpOpen()
    {
        // True when any UIElementContainerShape sits on a CallOut layer, whatever its visibility
        // state.
        return AlreadyOpenedPopUps().Any();
    }

    /// <summary>
    /// Returns opened popup's.
    /// </summary>
    /// <returns>Opened popups.</returns>
    internal IEnumerable<UIElementContainerShape> AlreadyOpenedPopUps()
    {
        // LayerItemState.All includes hidden items, so hidden popups count as open and get removed
        // too.
        return this.drawingLayerController.Layers.Where(layer => layer.Key.Type == LayerType.CallOut)
                                             .SelectMany(item => item.Value.GetVisuals(LayerItemState.All))
                                             .OfType<UIElementContainerShape>();
    }

    /// <summary>
    /// Updates the drawable shape opacity.
    /// </summary>
    /// <param name="transparencyLevel">The transparency level.</param>
    /// <param name="drawableShape">The drawable shape.</param>
    private void UpdateShapeOpacity(double transparencyLevel, IDrawableShape drawableShape)
    {
        // This shape does not allow transparency.
        if (!drawableShape.IsTransparencyAllowed)
        {
            // Shapes that do not allow transparency keep their current opacity.
            return;
        }

        // The level from GetShapeOpacity is applied with OpacityOptions.Full.
        var opacityForShape = this.GetShapeOpacity(transparencyLevel, drawableShape);
        drawableShape.UpdateOpactity(OpacityOptions.Full, opacityForShape);
    }

    /// <summary>
    /// Gets the shape opacity.
    /// </summary>
    /// <param name="transparencyLevel">The transparency level.</param>
    /// <param name="drawableShape">The drawable shape.</param>
    /// <returns>Opacity for the shape in the current mode.</returns>
    private double GetShapeOpacity(double transparencyLevel, IDrawableShape drawableShape)
    {
        // NaN stands for no setting, so both a missing handler and a manager that returns NaN fall
        // back to the given level.
        double opacityForShape = Double.NaN;
        if (this.SelectedHandler != null)
        {
            // Get Opacity settings for the current layer. Not for the drawableshape's layer. When the UElementshape is clicked, in design mode, the shape opacity for user moving the space objects setting has to be honored.
            opacityForShape = Singleton<LayerOpacityManager>.Instance.GetOpactiyForLayerInMode(
                drawableShape.LayerType,
                this.SelectedHandler.GetHandlerTypeForOpacity(),
                drawableShape.SupportedFeatureType);
        }

        // With no selected handler, or a NaN setting, a level of 0.5 is returned as 0.5; a layer
        // setting such as 0.3 wins instead.
        opacityForShape = double.IsNaN(opacityForShape) ? transparencyLevel : opacityForShape;
        return opacityForShape;
    }
    #endregion
}
