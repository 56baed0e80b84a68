/*
 * Handles the floor-plan view's keyboard input and UI events. Key presses go through
 * KeyboardShortcutsManager to the small per-key handlers here, which change the selected handler,
 * zoom, icon opacity or snapping. UI communication events redraw fixtures and QS link connections,
 * refresh area counts when the single floor-plan view opens, and on a project-mode switch store
 * view state in ViewStateManager and drop empty warehouse areas. Loops that touch domain objects
 * across floors run inside AutoSaveManager disable blocks, which end on dispose even if an
 * exception is thrown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using static Belridor.Gulliver.DomainObjects.Preferences.PreferenceEnumerations;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

using QMsgrDialog = Belridor.Gulliver.UIFramework.WpfCore.Services.IMessageDialogService;
using QCusDialogResult = Belridor.Gulliver.UIFramework.WpfCore.Services.CustomDialogResults;
using QCusDialogIcon = Belridor.Gulliver.UIFramework.WpfCore.Services.CustomDialogIcons;


namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public partial class FloorPlanViewModel : ViewModelBase
    {
        #region Launch Configuration

        /// <summary>
        /// Returns true unless the area holds something worth warning about and the user answers
        /// No. That covers controllable devices, switch legs with a remote-assignable lighting
        /// load, shade groups or partition walls. An empty area returns true without any prompt. An
        /// area with one shade group prompts, and a Yes answer still returns true.
        /// </summary>
        private bool CanProcessAreaForHiding(GraphicalArea graphicalarea)
        {
            bool continueToHide = false;
            bool returnValue = true;
            Area area = graphicalarea.AssociatedDomainObject;
            if (area.GetAllControllableDevices().Count >= 1 || area.GetSwitchLegs().Any(swl => swl.LoadType.IsRemoteAssignableLightingLoadType()) || area.GetShadeGroups().Count >= 1 || area.GetPartitionWalls().Count >= 1)
            {
                continueToHide = true;
            }
            if (continueToHide)
            {
                // Only an explicit No blocks hiding; any other dialog result leaves returnValue
                // true.
                if (MessageDialogService.ShowYesNo(languageManager.GetString(I18NStringKey.warningAreaCoversObject), QCusDialogIcon.Warning) == QCusDialogResult.No)
                {
                    returnValue = false;
                }
            }
            return returnValue;
        }
        private void SetDefaultValueForIntegrationId()
        {
            Project.GenerateIntegrationIdForChildren = false;
        }
        #endregion

        #region Private Event Handlers
        /// <summary>
        /// Acts only when the current view is the single floor plan. Clears clipboard options,
        /// recounts areas without graphical objects on every floor, and gives keyboard focus to the
        /// selected floor's canvas.
        /// </summary>
        private void OnViewTransitionComplete(UICommunicationEventArgs args)
        {
            if (ApplicationViewModel.Instance.CurrentApplicationView == ApplicationView.SingleFloorPlan)
            {
                ClipboardContext.Instance.Options.Clear();
                UpdateAreasWithoutGraphicalObjectCount();
                SetFocusOnSelectedCanvas();
            }
        }

        private void SetFocusOnSelectedCanvas()
        {
           
            // No selected floor plan means nothing is focused. The renderer's canvas is cast to
            // DrawingCanvas, so a canvas of any other type throws InvalidCastException.
            if (selectedGraphicalFloorPlan != null)
            {
                ((DrawingCanvas)FloorPlanRenderer.Instance.FetchGraphicalSheetCanvas(selectedGraphicalFloorPlan)).Focus();
            }
        }

        /// <summary>
        /// Saves the selected area and copies icon opacity, both last-scaled values and the left
        /// grid width into the shared ViewStateManager singleton. It also clears the palette-reset
        /// flag.
        /// </summary>
        private void SwitchProjectMode(UICommunicationEventArgs args)
        {
            SaveSelectedArea();
            ViewStateManager.Instance.CanvasIconOpacity = this.CanvasIconOpacity;
            ViewStateManager.Instance.LastScaledCanvasValue = floorPlanViewCommonData.LastScaledCanvasValue;
            ViewStateManager.Instance.LastScaledPhysicalValue = floorPlanViewCommonData.LastScaledPhysicalValue;
            ViewStateManager.Instance.IsPaletteResetRequired = false;
            // Empty warehouse areas are removed only when the application view is WholeProject at
            // the moment of the switch.
            if (ApplicationViewModel.Instance.CurrentApplicationView == ApplicationView.WholeProject)
            {
                DeleteWareHouseAreasIfEmpty();
            }
            // Resetting to HandlerType.None drops any active drawing, measuring or connecting mode
            // before the view changes.
            SelectedHandlerType = HandlerType.NONE;
            ViewStateManager.Instance.MainLeftViewGridWidthCanvasValue = mainLeftViewGridWidth;
        }
        private void DeleteWareHouseAreasIfEmpty()
        {
            // Autosave stays disabled for the whole loop, so deleting several warehouse areas does
            // not trigger a save per floor.
            using (AutoSaveManager.Instance.DisableBlock())
            {
                foreach (var floor in Project.Fetch().ObservableGraphicalFloorPlans)
                {
                    DeleteWareHouseAreaIfEmpty(floor);
                }
            }
        }

        private void DeleteWareHouseAreaIfEmpty(GraphicalSheet floor)
        {
            // A warehouse area is deleted only when it exists and has neither children nor
            // non-area children. A warehouse holding even one device is kept.
            if (floor.IsWareHouseAreaExist && !floor.GetWarehouseArea().HasChildren && !floor.GetWarehouseArea().HasNonAreaChildren())
            {
                floor.GetWarehouseArea().Delete();
            }
        }

        private void UpdateAreasWithoutGraphicalObjectCount()
        {
            using (AutoSaveManager.Instance.DisableBlock())
            {
                foreach (var floor in Project.Fetch().ObservableGraphicalFloorPlans)
                {
                    floor.UpdateAreaWithoutGraphicalObjectCount(false);
                }
            }
        }

        private void FixtureTypeChanged(UICommunicationEventArgs args)
        {
            // args.Data must be an object array holding the domain id as uint at index 0 and the
            // ObjectType at index 1; any other shape throws on the casts.
            var data = (object[])args.Data;
            IEnumerable<GraphicalDomainObjectBase> graphicalObjects = null;
            switch ((ObjectType)data[1])
            {
                case ObjectType.Fixture:
                    // Several fixture assignments can share one graphical object, so Distinct
                    // keeps one of each. The Where keeps only objects with no shape yet on the
                    // current canvas, so existing shapes are not added twice.
                    graphicalObjects = Fixture.Fetch((uint)data[0]).GetAllFixtureAssignments().Select(fa => fa.DefaultAssignedGraphicalObject).Distinct().Where(gdo => ((DrawingCanvas)FloorPlanCanvas).GetShape<IDrawableShape>((GraphicalObjectBase)gdo) == null);
                    break;
                case ObjectType.FixtureGroup:
                    // Fixture groups skip the Distinct and canvas filters and take every assigned
                    // switch-leg group's default graphical object.
                    graphicalObjects = FixtureGroup.Fetch((uint)data[0]).GetAssignedSwitchLegGroups().Select(swlg => swlg.DefaultAssignedGraphicalObject);
                    break;
                case ObjectType.ShadeFixture:
                    // Shade fixtures reach their graphical object through the parent
                    // ShadeSwitchLeg of each assignment. The same distinct and not-yet-drawn
                    // filtering applies.
                    graphicalObjects = ((ShadeFixture)Fixture.Fetch((uint)data[0])).GetAllFixtureAssignments().Select(fa => ((ShadeSwitchLeg)fa.BelridorParent).DefaultAssignedGraphicalObject).Distinct().Where(gdo => ((DrawingCanvas)FloorPlanCanvas).GetShape<IDrawableShape>((GraphicalObjectBase)gdo) == null);
                    break;
            }

            // Nulls are dropped, then objects are grouped by parent floor so each floor gets one
            // add call. For example, three assignments on two objects on floors A and B give two
            // calls, one per floor.
            foreach (var grp in graphicalObjects.Where(gdo => gdo != null).GroupBy(gdo => gdo.DefaultParentFloor))
            {
                FloorPlanRenderer.Instance.AddGraphicalItemsOnCanvas(grp.Key, grp.OfType<GraphicalObjectBase>());
            }
        }

        private void OnDevicesAutoAssignedOnStandaloneQSLink(UICommunicationEventArgs args)
        {
            var connections = new List<IConnection>();
            // Only the first QS link found across all domains is redrawn.
            var link = Project.Fetch().GetDomains().SelectMany(domain => domain.GetLinks(LinkType.QS)).First();
            connections.Add(link);
            // Adds power supply outputs of QS shade power supplies on that link, but only outputs
            // with at least one assigned powered device.
            foreach (DomainDeviceBase device in link.DevicesOnLink.Where(device => device.IsQSShadePowerSupply))
            {
                connections.AddRange(device.ObservablePowerSupplyOutputs.Where(pso => pso.ObservableAssignedPowerDrawnDevices.Count > 0));
            }
            foreach (var connection in connections)
            {
                // Copies the shapes into a list before deleting them, then rebuilds each
                // connection's link shapes from the domain data.
                FloorPlanRenderer.Instance.GetAllLinkSupportedShapeFor(connection).ToList().ForEach(s => s.DeleteShape());
                FloorPlanRenderer.Instance.CreateLinkConnections(connection);
            }
        }

        private void FloorPlanViewCommonData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Forward the event
            RaisePropertyChangedEvent(e.PropertyName);
        }

        private void HandleKeyUp(KeyEventArgs e)
        {
            // Snapping type is recomputed from the selected shapes only when
            // CanAllowSnappingOnKeyPress accepts the key and the canvas is a DrawingCanvas.
            if(CanAllowSnappingOnKeyPress(e))
            {
                if (this.FloorPlanCanvas is DrawingCanvas)
                    this.floorPlanViewCommonData.SetSnappingType(SnappingUtility.Instance.GetSelectedShapesSnappingType((DrawingCanvas)this.FloorPlanCanvas));
            }
        }

        private void HandleKeyDown(KeyEventArgs e)
        {
                // Keys typed into text boxes are ignored, so editing text never fires a shortcut.
                // The looked-up action receives the same event args.
                if (!(e.OriginalSource is TextBoxBase) && KeyboardShortcutsManager.Instance.IsKeyboardShortcutAvailable(e.Key, e.KeyboardDevice.Modifiers))
                {
                    KeyboardShortcutsManager.Instance.GetKeyboardShortcutAction(e.Key, e.KeyboardDevice.Modifiers)(e);
                }
        }

        private void OnFloorPlanCreationError(UICommunicationEventArgs obj)
        {
            var error = obj.Data as string;
            // Non-string or empty data clears the error to null, so an empty message never shows.
            if (!string.IsNullOrEmpty(error))
            {
                FloorPlanCanvasCreationError = error;
            }
            else
            {
                FloorPlanCanvasCreationError = null;
            }
        }

        private void HandleGlobalKeyDown(UICommunicationEventArgs obj)
        {
            var dataArgs = obj.Data as object[];
            // Data must be an object array of exactly two items, the KeyEventArgs then an Action;
            // anything else is silently ignored.
            if (dataArgs != null && dataArgs.Count() == 2 && dataArgs[0] is KeyEventArgs && dataArgs[1] is Action)
            {
                KeyEventArgs e = (KeyEventArgs)dataArgs[0];
                Action callback = dataArgs[1] as Action;
                // Only shortcuts that are both available and marked global run here; the callback
                // runs before the shortcut's action.
                if (!(e.OriginalSource is TextBoxBase) && KeyboardShortcutsManager.Instance.IsKeyboardShortcutAvailable(e.Key, e.KeyboardDevice.Modifiers) && KeyboardShortcutsManager.Instance.IsKeyboardShortcutGlobal(e.Key, e.KeyboardDevice.Modifiers))
                {
                    callback();
                    KeyboardShortcutsManager.Instance.GetKeyboardShortcutAction(e.Key, e.KeyboardDevice.Modifiers)(e);
                }
            }
        }

        /// <summary>
        /// The parameter is unused. Keyboard focus moves to the floor-plan canvas when one exists.
        /// </summary>
        private void HandlePreviewKeyDown(object parameter)
        {
            if (floorPlanViewCommonData.FloorPlanCanvas != null)
            {
                ((DrawingCanvas)floorPlanViewCommonData.FloorPlanCanvas).Focus();
            }
        }

        private void HandleEscapeKey(KeyEventArgs e)
        {
            KeyEventArgs tempArgs = null;
            // A new Escape KeyDown event is built from the active presentation source, so the
            // canvas sees a plain Escape whatever key fired the shortcut. The original args are
            // reused only when no source is active.
            PresentationSource uiSource = Keyboard.PrimaryDevice.ActiveSource;

            if (uiSource != null)
            {
                tempArgs = new KeyEventArgs(Keyboard.PrimaryDevice, uiSource, 0, Key.Escape) { RoutedEvent = Keyboard.KeyDownEvent };
            }
            else
            {
                tempArgs = e;
            }

            if (floorPlanViewCommonData.FloorPlanCanvas != null)
            {
                ((DrawingCanvas)floorPlanViewCommonData.FloorPlanCanvas).OnKeyDown(tempArgs);
            }

            // The canvas gets the first chance at Escape. Only if it leaves the event unhandled
            // does the selected handler escape, which also happens when there is no canvas.
            if (!tempArgs.Handled)
            {
                floorPlanViewCommonData.EscapeSelectedHandler();
            }
        }

        private void IncreaseCanvasOpacity(KeyEventArgs e)
        {
            // Opacity keys do nothing while a power assignment handler is selected.
            if (!this.SelectedHandlerType.IsPowerAssignmentHandler())
            {
                // Stepping up is clamped at 1.0. If the step were 0.1, an opacity of 0.95 would go
                // to 1.0 rather than 1.05.
                if (this.CanvasIconOpacity + CanvasIconOpacityChangeStep <= 1.0)
                {
                    this.CanvasIconOpacity += CanvasIconOpacityChangeStep;
                }
                else
                {
                    this.CanvasIconOpacity = 1.0;
                }
            }
        }

        private void DecreaseCanvasOpacity(KeyEventArgs e)
        {
            if (!this.SelectedHandlerType.IsPowerAssignmentHandler())
            {
                // A step that would go below zero leaves the value unchanged. With a step of 0.1,
                // an opacity of 0.05 stays at 0.05.
                if (this.CanvasIconOpacity - CanvasIconOpacityChangeStep >= 0)
                {
                    this.CanvasIconOpacity -= CanvasIconOpacityChangeStep;
                }
            }
        }

        private void PrintCanvas(KeyEventArgs e)
        {
            // Null is passed to both the can-check and the print command.
            if (this.CanPrintCanvas(null))
            {
                this.OnPrintCanvas(null);
            }
        }

        private void DisableSnapping(KeyEventArgs e)
        {
            // Holding Ctrl also clears the snapping currently shown on the canvas.
            var clearSnappingKey = ((e.KeyboardDevice.Modifiers & ModifierKeys.Control) == ModifierKeys.Control) ? true : false;
            // Removes the active snapping bits except those the selected handler needs. With
            // active bits A|B and a handler needing B, only A is removed.
            this.RemoveSnapping(SnappingUtility.Instance.SnappingBehaviour & ~SelectedHandlerType.GetSnappingBehaviour(), clearSnappingKey);
        }

        private void EnterMeasurementMode(KeyEventArgs e)
        {
            this.SelectedHandlerType = HandlerType.Measurement;
        }

        private void EnterScaleMode(KeyEventArgs e)
        {
            this.SelectedHandlerType = HandlerType.Scale;
        }

        private void EnterAreaDrawingMode(KeyEventArgs e)
        {
            // The key cycles AreaRectangle, then AreaPolygon, then AreaEllipse, then back to
            // AreaRectangle, starting from the current area tool.
            HandlerType toggleArea = floorPlanViewCommonData.CurrentAreaDrawingTool;
            if (toggleArea == HandlerType.AreaRectangle)
            {
                toggleArea = HandlerType.AreaPolygon;
            }
            else if (toggleArea == HandlerType.AreaPolygon)
            {
                toggleArea = HandlerType.AreaEllipse;
            }
            else
            {
                toggleArea = HandlerType.AreaRectangle;
            }
            // The cycled tool applies only if an area handler is already selected. Otherwise the
            // current area drawing tool is selected unchanged, so the first press enters drawing
            // without advancing.
            SelectedHandlerType = (SelectedHandlerType.IsAreaHandler() ? toggleArea : floorPlanViewCommonData.CurrentAreaDrawingTool);
        }

        private void EnterDaylightingMode(KeyEventArgs e)
        {
            // Daylighting mode is entered only when the product type supports advanced canvas
            // features; otherwise the key does nothing.
            if (GulliverConfiguration.Instance.ProductType.DoesSupportCanvasAdvanceFeatures())
            {
                this.SelectedHandlerType = HandlerType.Daylighting;
            }
        }

        private void EnterZoningMode(KeyEventArgs e)
        {
            // Zoning and connect modes, below, both require a product type that supports floor
            // plans.
            if (GulliverConfiguration.Instance.ProductType.IsFloorPlanSupported())
            {
                this.SelectedHandlerType = HandlerType.Zoning;
            }
        }

        private void EnterConnectMode(KeyEventArgs e)
        {
            if (GulliverConfiguration.Instance.ProductType.IsFloorPlanSupported())
            {
                this.SelectedHandlerType = HandlerType.Connect;
            }
        }

        private void ZoomFirstUnassignedDevice(KeyEventArgs e)
        {
            // Zooming to the first unassigned device happens only in Connect mode.
            if (SelectedHandlerType == HandlerType.Connect)
            {
                ZoomFirstUnassignedDevice();
            }
        }

        private void PerformCanvasZoomOut(KeyEventArgs e)
        {
            // Zoom in and out run only when the matching can-check allows it, so limits are never
            // passed.
            if (floorPlanViewCommonData.CanCanvasZoomOut())
            {
                floorPlanViewCommonData.PerformCanvasZoomOut();
            }
        }

        private void PerformCanvasZoomIn(KeyEventArgs e)
        {
            if (floorPlanViewCommonData.CanCanvasZoomIn())
            {
                floorPlanViewCommonData.PerformCanvasZoomIn();
            }
        }

        private void FitCanvasToContainer(KeyEventArgs e)
        {
            floorPlanViewCommonData.FitCanvasToContainer();
        }

        private void ZoomCanvasToFullSize(KeyEventArgs e)
        {
            floorPlanViewCommonData.ZoomCanvasToFullSize();
        }

        private void ShapeRotated(List<IDrawableShape> shapesRotated)
        {
            CalculateDriveSideForShape(shapesRotated);
        }

        private void RemoveSnapping(SnappingBehaviour behaviour, bool clearSnapping)
        {
            // Acts only when every bit of behaviour is currently set. A zero behaviour always
            // passes, so the snapping type is reset but no bits are cleared.
            if ((SnappingUtility.Instance.SnappingBehaviour & behaviour) == behaviour)
            {
                if (clearSnapping == true && this.floorPlanViewCommonData.FloorPlanCanvas is DrawingCanvas)
                {
                    ((DrawingCanvas)this.floorPlanViewCommonData.FloorPlanCanvas).ClearSnapping();
                }
                // The snapping type returns to the selected handler's own type before the bits are
                // cleared from the shared SnappingUtility.
                this.floorPlanViewCommonData.SetSnappingType(SelectedHandlerType.GetSnappingType());
                SnappingUtility.Instance.SnappingBehaviour &= ~behaviour;
            }
        }

        private void OnShowScale(object parameter)
        {
            // The scale for the selected floor plan is fetched before the Scale handler is
            // selected.
            GetScaleForCanvas(selectedGraphicalFloorPlan);
            this.floorPlanViewCommonData.SelectedHandlerType = HandlerType.Scale;
        }

        private void OnShowMeasurement(object parameter)
        {
            this.floorPlanViewCommonData.SelectedHandlerType = HandlerType.Measurement;
        }

        private void ConnectionShapeAdded(AddNewConnectionShapeCommandParameter connectShapeCommand)
        {
            if (connectShapeCommand != null)
            {
                try
                {
                    int floorPlanId = FloorPlanRenderer.Instance.GetParentSheetIdForCanvas(connectShapeCommand.FloorPlanCanvas);
                    // Canvases the renderer maps to an id of zero or less are ignored.
                    if (floorPlanId > 0)
                    {
                        // Uses the selected floor when the id matches, otherwise searches the
                        // project's floors. An unmatched id gives a null floor that is passed on
                        // to the handlers.
                        GraphicalSheet floor = floorPlanId == selectedGraphicalFloorPlan.Id ? selectedGraphicalFloorPlan : Project.Fetch().ObservableGraphicalFloorPlans.FirstOrDefault(floor1 => (int)floor1.Id == floorPlanId);
                        // Fixture and device connections are merged through their own shape
                        // handlers; every other handler type goes to the generic connection added
                        // path.
                        if (connectShapeCommand.Type == HandlerType.Fixture)
                        {
                            FixtureShapeActionsHandler.OnMerge(connectShapeCommand, floor);
                        }
                        else if (connectShapeCommand.Type == HandlerType.Device)
                        {
                            DeviceShapeActionsHandler.OnMerge(connectShapeCommand, floor);
                        }
                        else
                        {
                            ConnectionShapeActionHandler.OnAdded(connectShapeCommand, floor);
                        }
                    }
                }

                catch (PreValidationException e)
                {
                    // Only PreValidationException is caught and shown as an error dialog; other
                    // exceptions propagate.
                    MessageDialogService.ShowError(e.Message);
                }
            }
        }

        private void ResetHandler(ResetHandlerCommandParameter resetHandlerCommandParameter)
        {
            // A null parameter leaves the selected handler unchanged.
            if (resetHandlerCommandParameter != null)
            {
                SelectedHandlerType = resetHandlerCommandParameter.Handler.Type;
            }
        }
        #endregion
    }
}
