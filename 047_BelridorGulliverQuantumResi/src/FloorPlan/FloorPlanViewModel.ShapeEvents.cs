/*
 * Routes shape events from the floor-plan canvas to handlers chosen by item type, and shows
 * warning callouts on the selected floor. Add, move and edit events each get a handler from
 * GetAddShapeHandler, GetUpdateShapeHandler or GetEditShapeHandler and run it inside a try that
 * turns a PreValidationException into an error dialog. Add and move events then remove an empty
 * warehouse area from the selected floor. Before a controllable device is stamped into a hidden
 * area, or moved out of or within one, ExcludedAreaFromVueHelper asks the user; a refusal stops
 * the add or undoes the moved shapes. Mouse-over parameters are sorted by runtime type into
 * device, area-template or shade callouts, and the emergency-mode setters report rule failures
 * instead of letting them propagate.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using System.Xml.Serialization;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.FloorPlan.I18N;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Services;
using Belridor.Gulliver.Quote.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.QuantumResi.Common;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public partial class FloorPlanViewModel : ViewModelBase
    {
        /// <summary>
        /// Resolves the floor that owns the target canvas, asks about hidden areas, runs the add
        /// handler for the type, and then clears the pending extension target and refreshes
        /// warehouse and area counts. AreaShapeAdded also calls this directly when an existing area
        /// is being extended.
        /// </summary>
        private void NewShapeAdded(AddNewShapeCommandParameter addShapeCommandParameter)
        {
            if (addShapeCommandParameter == null)
                return;

            Action<AddNewShapeCommandParameter, GraphicalSheet> addShapeHandler;

            try
            {
                var parentFloorPlanId =
                    FloorPlanRenderer.Instance.GetParentSheetIdForCanvas(addShapeCommandParameter.FloorPlanCanvas);

                // A canvas that maps to no floor sheet gives an id of zero or below, and the add
                // is dropped before any state changes.
                if (parentFloorPlanId <= 0) return;
                // Area adds receive the domain object waiting to be extended from the shared view
                // data. That shared value is cleared after the handler runs.
                if (addShapeCommandParameter is AddNewAreaShapeCommandParameter areaShapeCommandParameter)
                    areaShapeCommandParameter.DomainObjectToExtend = floorPlanViewCommonData.DomainObjectToExtend;
                // The selected floor is reused when it owns the canvas. Otherwise the project's
                // floors are searched by id, which gives null when none matches.
                var selectedGraphicalFloor = parentFloorPlanId == selectedGraphicalFloorPlan.Id
                    ? selectedGraphicalFloorPlan
                    : Project.Fetch()
                        .ObservableGraphicalFloorPlans.FirstOrDefault(floor => floor.Id == parentFloorPlanId);

                // The user is asked only when the drop target's parent area has HideShape set and
                // a controllable device is being stamped. Because of the short-circuit, visible
                // areas never prompt. A negative answer ends the add with nothing changed.
                if (addShapeCommandParameter.ParentShape?.ParentGraphicalItem is GraphicalArea parentGraphicalArea &&
                    parentGraphicalArea.HideShape && ExcludedAreaFromVueHelper.CheckIfControllableDeviceBeingStamped() &&
                    !ExcludedAreaFromVueHelper.GetUserResponse())
                    return;

                // A type with no registered handler is skipped without notice, but the cleanup
                // below still runs.
                addShapeHandler = GetAddShapeHandler(addShapeCommandParameter.Type);
                if (addShapeHandler != null)
                {
                    addShapeHandler(addShapeCommandParameter, selectedGraphicalFloor);
                }


                // Clearing the target after every handled add sends the next AreaShapeAdded
                // through the dialog path instead of extending the same object again.
                floorPlanViewCommonData.DomainObjectToExtend = null;
                // Cleanup and the count refresh act on the selected floor, not on
                // selectedGraphicalFloor.
                DeleteWareHouseAreaIfEmpty(selectedGraphicalFloorPlan);
                selectedGraphicalFloorPlan.UpdateAreaWithoutGraphicalObjectCount();
            }
            catch (PreValidationException exception)
            {
                // A validation failure from any step above is shown as an error dialog, and the
                // cleanup steps after that point are skipped.
                MessageDialogService.ShowError(exception.Message);
            }
        }

        private void ShapeUpdated(ShapeUpdateActionCommandParameter shapeActionCommandParameter)
        {
            if (shapeActionCommandParameter == null)
                return;

            Action<ShapeUpdateActionCommandParameter> updateShapeHandler;

            try
            {
                var graphicalItemType = GraphicalItemType.None;
                // The item type comes from the current shape's graphical item. For a grouped
                // update with no current shape, a drop into a device container counts as a device
                // update and any other update type as an area update. Example: several shapes dropped
                // into a panel arrive with CurrentShape null, DropOnDeviceContainer and a map, so
                // graphicalItemType becomes Device.
                if (shapeActionCommandParameter.CurrentShape != null &&
                    shapeActionCommandParameter.CurrentShape.ParentGraphicalItem != null)
                    graphicalItemType = shapeActionCommandParameter.CurrentShape.ParentGraphicalItem.GraphicalItemType;
                else if (shapeActionCommandParameter.ParentToChildShapesMap != null)
                    graphicalItemType = shapeActionCommandParameter.ShapeUpdateType == ShapeUpdateType.DropOnDeviceContainer
                        ? GraphicalItemType.Device
                        : GraphicalItemType.Area;

                // If the update affects controllable devices in a hidden area and the user
                // declines, every affected shape is rolled back with Undo and no handler runs.
                if (AreControllableDeviceBeingMoved(shapeActionCommandParameter, graphicalItemType))
                    if (!ExcludedAreaFromVueHelper.GetUserResponse())
                    {
                        // A single-shape update undoes only the current shape. A grouped update
                        // undoes every child under every map key, including the -1 key that
                        // AreControllableDeviceBeingMoved skips.
                        if (shapeActionCommandParameter.ParentToChildShapesMap == null)
                            shapeActionCommandParameter.CurrentShape.Undo();
                        else
                            foreach (var childShapes in shapeActionCommandParameter.ParentToChildShapesMap.Values)
                            foreach (var childShape in childShapes)
                                childShape.Undo();

                        return;
                    }

                updateShapeHandler = GetUpdateShapeHandler(graphicalItemType);
                if (updateShapeHandler != null)
                {
                    updateShapeHandler(shapeActionCommandParameter);
                }

                // Handlers can collect per-object failures in the shared clipboard context instead
                // of throwing. Those failures are shown together once, then cleared so the next
                // update does not report them again.
                var clipboardContext = ClipboardContext.Instance;
                if (clipboardContext.GraphicalObjectExceptions.Count > 0)
                {
                    MessageDialogService.ShowError(clipboardContext.GetMessageForAllExceptions());
                    clipboardContext.GraphicalObjectExceptions.Clear();
                }

                DeleteWareHouseAreaIfEmpty(selectedGraphicalFloorPlan);
            }
            catch (PreValidationException exception)
            {
                MessageDialogService.ShowError(exception.Message);
            }
        }

        /// <summary>
        /// Collects the graphical items an update moves in connection with a hidden area and asks
        /// IsControllableDevice whether any of them counts. It returns false when no hidden area is
        /// involved or the branch conditions do not match.
        /// </summary>
        private bool AreControllableDeviceBeingMoved(
            ShapeUpdateActionCommandParameter shapeUpdateActionCommandParameter,
            GraphicalItemType graphicalItemType)
        {
            var listGraphicalItems = new List<GraphicalObjectBase>();

            if (shapeUpdateActionCommandParameter.CurrentShape != null)
            {
                if (graphicalItemType == GraphicalItemType.Area)
                {
                    // For an update of an area with HideShape set, only child shapes whose nearest
                    // Area ancestor is a warehouse area are checked.
                    if (shapeUpdateActionCommandParameter.CurrentShape.ParentGraphicalItem is GraphicalArea
                        {
                            HideShape: true
                        } && shapeUpdateActionCommandParameter.ChildrenShapes != null)
                    {
                        foreach (var shape in GetDevicesMovedInArea(shapeUpdateActionCommandParameter.ChildrenShapes))
                            listGraphicalItems.Add(shape.ParentGraphicalItem);
                        return IsControllableDevice(listGraphicalItems);
                    }
                }
                else
                {
                    // For a single-shape move, the source is the parent shape's area. A move that
                    // stays in that same hidden area, as judged by IsBeingMovedToSameArea, is not
                    // counted.
                    if (shapeUpdateActionCommandParameter.ParentShape?.ParentGraphicalItem is GraphicalArea
                        {
                            HideShape: true
                        } fromArea && shapeUpdateActionCommandParameter.CurrentShape.ParentGraphicalItem != null &&
                        !IsBeingMovedToSameArea(shapeUpdateActionCommandParameter.CurrentShape.ParentGraphicalItem,
                            fromArea))
                    {
                        listGraphicalItems.Add(shapeUpdateActionCommandParameter.CurrentShape.ParentGraphicalItem);
                        return IsControllableDevice(listGraphicalItems);
                    }
                }
            }
            else if (shapeUpdateActionCommandParameter.ParentToChildShapesMap != null)
            {
                // Key -1 is skipped. Each other key is looked up among the selected floor's
                // objects and is used only if it is a GraphicalArea with HideShape set.
                foreach (var parentGraphicalObjectID in shapeUpdateActionCommandParameter.ParentToChildShapesMap.Keys
                             .Where(id => id != -1))
                {
                    // The predicate already requires a GraphicalArea, so the cast only ever
                    // receives a match or null.
                    var areaParent = (GraphicalArea)FloorPlanViewCommonData.GetInstance().SelectedFloor
                        .ObservableGraphicalObjects.FirstOrDefault(graphical =>
                            graphical.Id == parentGraphicalObjectID && graphical is GraphicalArea {HideShape: true});

                    if (areaParent != null)
                    {
                        foreach (var childShape in shapeUpdateActionCommandParameter.ParentToChildShapesMap[
                                     parentGraphicalObjectID])
                            if (!IsBeingMovedToSameArea(childShape.ParentGraphicalItem, areaParent))
                                listGraphicalItems.Add(childShape.ParentGraphicalItem);

                        // The method returns true at the first hidden parent area whose leaving
                        // children include a controllable device; otherwise later keys are examined.
                        // Example: keys {-1, 7, 9} with 7 and 9 hidden: -1 is skipped, the children
                        // of 7 that leave 7 are checked, and then those of 9.
                        if (IsControllableDevice(listGraphicalItems))
                            return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Keeps the shapes whose associated domain object has a warehouse area as its nearest Area
        /// ancestor. The cast chain requires every shape's graphical item to be an
        /// IGraphicalDomainObject backed by a DomainObjectBase that has such an ancestor.
        /// </summary>
        private List<IDrawableShape> GetDevicesMovedInArea(List<IDrawableShape> listShapes)
        {
            return listShapes.Where(shape =>
                ((Area)((DomainObjectBase)((IGraphicalDomainObject)shape.ParentGraphicalItem).GetAssociatedDomainObject()).GetAncestorObject(ObjectType.Area)).IsWarehouseArea).ToList();
        }

        /// <summary>
        /// Unlike the add and move paths, this has no hidden-area prompt and no warehouse cleanup.
        /// A missing current shape or graphical item leaves the type as None, and that value is
        /// still passed to GetEditShapeHandler.
        /// </summary>
        private void ShapeEdited(ShapeEditCommandParameter shapeActionCommandParameter)
        {
            if (shapeActionCommandParameter == null)
                return;

            Action<ShapeEditCommandParameter> updateShapeHandler;
            var graphicalItemType = GraphicalItemType.None;

            if (shapeActionCommandParameter.CurrentShape != null &&
                shapeActionCommandParameter.CurrentShape.ParentGraphicalItem != null)
                graphicalItemType = shapeActionCommandParameter.CurrentShape.ParentGraphicalItem.GraphicalItemType;
            try
            {
                updateShapeHandler = GetEditShapeHandler(graphicalItemType);
                if (updateShapeHandler != null)
                {
                    updateShapeHandler(shapeActionCommandParameter);
                }
            }
            catch (PreValidationException exception)
            {
                MessageDialogService.ShowError(exception.Message);
            }
        }

        private void OpenPopupOnCanvas(object parameter)
        {
            // A new handler is built on each call with this view model's UIContext.
            var handler = new FloorPlanViewModelOpenPopupHandler(UIContext);
            handler.OpenPopup(parameter);
        }

        /// <summary>
        /// Chooses a path by the parameter's runtime type: a drawable shape on a warning layer, a
        /// GraphicalArea with an invalid template, or a CompositeShape for shades. Any other
        /// parameter or state shows nothing.
        /// </summary>
        private void OpenMouseOverPopup(object parameter)
        {
            if (parameter is IDrawableShape shape)
            {
                var graphicalDomainObject = shape.ParentGraphicalItem as IGraphicalDomainObject;
                // Warning-layer shapes get a fixed localized title and one description line,
                // anchored to the shape's bounds.
                if (shape.LayerType == LayerType.Warning)
                {
                    var warningView = Singleton<ServiceLocator>.Instance.Get<ICanvasChildViewProvider>()
                        .GetWarningsView(
                            BelridorI18NReader.GetReader().GetInstance()
                                .GetString(I18NStringKey.MessageGraphicalControlHasandlers),
                            new List<string> {
                                BelridorI18NReader.GetReader().GetInstance()
                                    .GetString(I18NStringKey.MessageGraphicalControlHasHandlersDesc)
                            });
                    AddCallOutPopUpOnFloor(shape, warningView);
                    return;
                }

                // Device and personality warnings need the graphical item to be an
                // IGraphicalDomainObject, and the source of the warning view depends on the kind
                // of item.
                if (shape.LayerType == LayerType.DeviceWarning || shape.LayerType == LayerType.PersonalityWarning)
                {
                    var warningViewProvider = Singleton<ServiceLocator>.Instance.Get<ICanvasChildViewProvider>();
                    if (graphicalDomainObject != null)
                    {
                        ICallOutView warningView;
                        var graphicalItemBase = shape.ParentGraphicalItem as GraphicalDomainObjectBase;
                        // Items that match IsKitKatPowerSupply, IsAthenaHub, IsEmergencyPanel or
                        // ShouldShowMissingRepeaterWarningForCCA pass the graphical item itself as
                        // the warning source.
                        if ((shape.ParentGraphicalItem.IsKitKatPowerSupply() || shape.ParentGraphicalItem.IsAthenaHub() ||
                             shape.ParentGraphicalItem.IsEmergencyPanel() ||
                             shape.ParentGraphicalItem.ShouldShowMissingRepeaterWarningForCCA()) &&
                            graphicalItemBase != null)
                        {
                            warningView =
                                warningViewProvider.GetDeviceWarningView(
                                    (ProjectDomainObjectBase)graphicalItemBase);
                        }
                        else if (graphicalDomainObject.GetAssociatedDomainObject().ObjectType == ObjectType.CloseLinkWiring)
                        {
                            warningView =
                                warningViewProvider.GetDeviceWarningView(
                                    graphicalDomainObject.GetAssociatedDomainObject());
                        }
                        else
                        {
                            // All other items use their first associated template, which is null
                            // when the item has none.
                            warningView =
                                warningViewProvider.GetDeviceWarningView(graphicalDomainObject.GetAssociatedTemplate()
                                    .FirstOrDefault());
                        }

                        // A null view means no warning applies, so no callout is added.
                        if (warningView != null)
                        {
                            AddCallOutPopUpOnFloor(shape, warningView);
                            return;
                        }
                    }
                }
            }
            else if (parameter is GraphicalArea area)
            {
                var associatedArea = area.AssociatedDomainObject;
                // Only an area whose template is not valid gets a callout. It is placed at the
                // centre of the shape's template-warning bounds.
                if (!associatedArea.IsAreaTemplateValid)
                {
                    var areaTemplateWarningView = Singleton<ServiceLocator>.Instance.Get<ICanvasChildViewProvider>()
                        .GetAreaTemplateWarningsView(associatedArea);
                    var drawingCanvas =
                        FloorPlanRenderer.Instance.GetDrawingCanvasFor(FloorPlanViewCommonData.GetInstance()
                            .SelectedFloor);
                    var centerPoint = drawingCanvas.GetShape<AreaShape>(area).GetBoundsForAreaTemplateWarningPopup()
                        .CenterPoint;
                    // The point is shifted 5 units down. Example: a centre at (200, 100) puts the
                    // callout at (200, 105).
                    centerPoint.Y = centerPoint.Y + 5;
                    // No anchor rectangle is passed, so the popup is placed by MousePosition.
                    var popupParameters = new CallOutPopupParameters(null, areaTemplateWarningView)
                    {
                        MousePosition = centerPoint
                    };
                    drawingCanvas.AddCallOutPopupFor(popupParameters);
                    return;
                }
            }
            else if (parameter is CompositeShape)
            {
                OpenShadeWarningPopup(parameter);
            }
        }

        /// <summary>
        /// Wraps the view in a callout anchored to the shape's bounds, always on the selected
        /// floor's drawing canvas.
        /// </summary>
        private void AddCallOutPopUpOnFloor(IDrawableShape shape, ICallOutView viewToAdd)
        {
            var parameterCallOut = new CallOutPopupParameters(shape.GetBounds().ToRect(), viewToAdd);
            FloorPlanRenderer.Instance
                .GetDrawingCanvasFor(FloorPlanViewCommonData.GetInstance().SelectedFloor)
                .AddCallOutPopupFor(parameterCallOut);
        }

        /// <summary>
        /// Shows shade validation messages only for GraphicalShadeSwitchLeg items whose state is
        /// Missing, InValid, NotFound or RequiresUpdate. It also shows them for Validating when the
        /// service status is ServiceUnavailable or ServiceCanAcceptRequest.
        /// </summary>
        private void OpenShadeWarningPopup(object shadeShape)
        {
            var compositeShape = (CompositeShape)shadeShape;
            if (compositeShape.ParentGraphicalItem is GraphicalShadeSwitchLeg)
            {
                var shade = ((GraphicalShadeSwitchLeg)compositeShape.ParentGraphicalItem).AssociatedDomainObject;
                if (shade.ShadeValidationState == ShadeValidationState.Missing ||
                    shade.ShadeValidationState == ShadeValidationState.Invalid ||
                    shade.ShadeValidationState == ShadeValidationState.NotFound ||
                    shade.ShadeValidationState == ShadeValidationState.RequiresUpdate ||
                    (shade.ShadeValidationState == ShadeValidationState.Validating &&
                     (ShadeValidationServiceManager.Instance.Status == ServiceStatus.ServiceUnavailable ||
                      ShadeValidationServiceManager.Instance.Status == ServiceStatus.ServiceCanAcceptRequest)))
                {
                    var callOutView = Singleton<ServiceLocator>.Instance.Get<ICanvasChildViewProvider>()!
                        .GetShadeValidationMessagesView(compositeShape);
                    var drawingCanvas =
                        FloorPlanRenderer.Instance.GetDrawingCanvasFor(FloorPlanViewCommonData.GetInstance()
                            .SelectedFloor);
                    // Existing callouts are removed first, so this callout replaces any that is
                    // open.
                    drawingCanvas.RemoveAllCallOutPopup();
                    // The callout is anchored to the first dependent shape whose layer satisfies
                    // IsLayerForEDUCallout.
                    var parameterCallOut =
                        new CallOutPopupParameters(
                            compositeShape.DependentShapes.FirstOrDefault(s => s.LayerType.IsLayerForEDUCallout())
                                .GetBounds().ToRect(), callOutView);
                    drawingCanvas.AddCallOutPopupFor(parameterCallOut);
                }
            }
        }

        /// <summary>
        /// When an extension target is pending, the shape goes straight to NewShapeAdded as an
        /// additional shape. Otherwise the new-area dialog is prepared, the add is announced as a
        /// UI communication event, and the dialog is shown at a screen point.
        /// </summary>
        private void AreaShapeAdded(object parameter)
        {
            var addNewAreaParameters = (AddNewAreaShapeCommandParameter)parameter;
            addNewAreaParameters.RenameRequired = false;
            if (floorPlanViewCommonData.DomainObjectToExtend != null)
            {
                addNewAreaParameters.IsAdditionalShape = true;
                NewShapeAdded(addNewAreaParameters);
                return;
            }

            // The default (0,0) is rejected by IsValidReferencePoint, so without a running
            // application and main window the dialog is never shown.
            var newAreaReferencePoint = new Point(0, 0);
            if (System.Windows.Application.Current != null && System.Windows.Application.Current.MainWindow != null)
            {
                // An explicit reference point is translated from canvas coordinates to main-window
                // coordinates. Without one, the current mouse position relative to the main window
                // is used.
                newAreaReferencePoint = addNewAreaParameters.ReferencePoint != null
                    ? addNewAreaParameters.FloorPlanCanvas.TranslatePoint(
                        (Point)addNewAreaParameters.ReferencePoint,
                        System.Windows.Application.Current.MainWindow)
                    : Singleton<ServiceLocator>.Instance.GetMouseOperationService()
                        .GetPosition(System.Windows.Application.Current.MainWindow);
            }

            var dialog = PrepareDialog("NewAreaStampedAndAssociatedView");

            addNewAreaParameters.IsAdditionalShape = false;
            // The event is published whether or not the dialog is shown afterwards.
            var uiEvent = new UICommunicationEventArgs(UIContext,
                (UICommunicationType)QuantumResiUICommunicationType.AreaShapeAdded, addNewAreaParameters);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(uiEvent);

            if (IsValidReferencePoint(newAreaReferencePoint))
            {
                ShowPopup(dialog, newAreaReferencePoint);
            }
        }

        /// <summary>
        /// A point is rejected only when both coordinates are zero or negative. Example: (0,0) and
        /// (-3,-1) are rejected, while (0,50) and (-10,20) pass.
        /// </summary>
        private static bool IsValidReferencePoint(Point referencePoint)
        {
            var isValid = true;
            if (referencePoint.X <= 0 && referencePoint.Y <= 0)
            {
                isValid = false;
            }

            return isValid;
        }

        /// <summary>
        /// Rebuilds the command list for the selected shapes, then raises notifications so the menu
        /// binding and the gang command's CanExecute refresh.
        /// </summary>
        private void ShowContextMenu(ShapeCommandParameters commandParameters)
        {
            availableCommandForItems = GenerateAvailableCommandForItems(commandParameters.SelectedShapes);
            OnPropertyChanged(nameof(AvailableCommandForItems));
            GangDevicesCommand.RaiseCanExecuteChangedForCommand();
        }

        /// <summary>
        /// A device for which CanSetAsEmergency is false is left unchanged without notice. A rule
        /// failure while setting the flag goes to the application view model along with its error
        /// code, message and requested value.
        /// </summary>
        private void SetEmergencyModeTypeForDevice(DomainDeviceBase device, bool setAsEmergency)
        {
            if (device.CanSetAsEmergency())
            {
                try
                {
                    device.IsEmergencyController = setAsEmergency;
                }
                catch (PreValidationException exception)
                {
                    ApplicationViewModel.Instance.HandleEmergencyModeTypeAssignmentFailure(device,
                        exception.BusinessRulesErrorCodeEnum, exception.Message, setAsEmergency);
                }
            }
        }

        /// <summary>
        /// Enclosures get no CanSetAsEmergency check. The property is set by name through
        /// SetProperty, and failures go to the enclosure-specific handler.
        /// </summary>
        private void SetEmergencyModeTypeForEnclosure(Enclosure enc, bool setAsEmergency)
        {
            try
            {
                enc.SetProperty(nameof(EnclosureDevice.IsEmergencyController), setAsEmergency);
            }
            catch (PreValidationException exception)
            {
                ApplicationViewModel.Instance.HandleEmergencyModeTypeFailureForEnclosure(enc,
                    exception.BusinessRulesErrorCodeEnum, exception.Message, setAsEmergency);
            }
        }

        /// <summary>
        /// The mode is set on the lamp's Emitter, and a lamp without one is left unchanged. A rule
        /// failure only shows an error dialog and is not passed to the application view model.
        /// </summary>
        private void SetEmergencyModeTypeForSmartLamp(SmartLamp smartLamp, bool setAsEmergency)
        {
            try
            {
                if (smartLamp.Emitter != null)
                {
                    smartLamp.Emitter.SetEmergencyMode(setAsEmergency);
                }
            }
            catch (PreValidationException exception)
            {
                MessageDialogService.ShowError(exception.Message);
            }
        }
    }
}
