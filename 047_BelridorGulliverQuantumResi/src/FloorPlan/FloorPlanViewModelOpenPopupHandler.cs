/*
 * Decides which popup, callout or dialog opens for a floor-plan item, either when the user clicks
 * it or when it has just been placed. OpenPopup is the only entry point. A list parameter goes to
 * ShowDialogForNewShape; any other parameter is checked for its shape type, and otherwise the
 * canvas's current selection is sorted by GraphicalItemType into one of the Open* helpers. Those
 * helpers find the editable child shape, publish selection events, start editing on the selection
 * handler and add the callout to the selected floor's drawing canvas. Shared state is read from
 * and written to the FloorPlanViewCommonData singleton.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    /// <summary>
    /// Holds no selection state of its own; every call reads the current floor, canvas and
    /// selection from the renderer and the common-data singleton, so results depend on what is
    /// selected at the moment of the call.
    /// </summary>
    internal class FloorPlanViewModelOpenPopupHandler
    {
        #region Private Fields

        /// <summary>
        /// Context sent with every ObjectSelectedEvent and most UI communication events this
        /// handler publishes.
        /// </summary>
        private UIContext uiContext;

        #endregion Private Fields

        #region Private Properties

        /// <summary>
        /// Gets the dialog service.
        /// </summary>
        /// <value>
        /// The dialog service.
        /// </value>
        private IDialogService DialogService => ServiceLocator.Instance.GetDialogService();

        /// <summary>
        /// Gets the event messenger.
        /// </summary>
        /// <value>
        /// The event messenger.
        /// </value>
        private IUIEventMessenger EventMessenger => ServiceLocator.Instance.GetEventMessenger();

        #endregion Private Properties

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FloorPlanViewModelOpenPopupHandler"/> class.
        /// </summary>
        /// <param name="uiContxt">The UI contxt.</param>
        public FloorPlanViewModelOpenPopupHandler(UIContext uiContxt)
        {
            // The context is stored as given, and every later event this instance raises carries
            // it.
            this.uiContext = uiContxt;
        }

        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// Opens the popup.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        public void OpenPopup(object parameter)
        {
            // Every IList of graphical objects is treated as a batch of freshly created shapes, so
            // such a list never reaches the click-handling path below.
            if (parameter is IList<GraphicalObjectBase> newlyCreatedShape)
            {
                ShowDialogForNewShape(newlyCreatedShape);
            }
            else
            {
                // The shared DomainObjectToExtend is reset on every click before any popup
                // decision is made.
                FloorPlanViewCommonData.GetInstance().DomainObjectToExtend = null;
                // (0,0) is kept when there is no application or main window. That value makes
                // IsValidReferencePoint fail and makes OpenPropertiesPopupView return early, so
                // area dialogs and properties popups do not open.
                var referencePoint = new Point(0, 0);

                if (Application.Current is not null &&
                    Application.Current.MainWindow is not null)
                {
                    // The mouse position is measured relative to the main window and is later used
                    // as the anchor point for properties popups.
                    referencePoint = ServiceLocator.Instance.GetMouseOperationService().GetPosition(Application.Current.MainWindow);
                }

                // Holds either the list that was passed in or the renderer's current selection on
                // the floor-plan canvas; it may be empty.
                var selectedGraphicalItems = GetSelectedGraphicalItem(parameter);

                #region Device Selection

                // Only the first selected item is announced here. Several of the popup helpers
                // below publish their own selection event again, for the child shape or object
                // they open.
                if (selectedGraphicalItems.FirstOrDefault() is not null)
                {
                    this.EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(new UIEventArgs(this.uiContext, selectedGraphicalItems.FirstOrDefault()!));
                }

                #endregion Device Selection

                #region Edit Shade Shape

                // This check and the connection check after it are plain ifs, not part of the
                // else-if chain below. A callout composite can therefore also reach the
                // selection-based branches further down.
                if (parameter is CompositeShape compositeShape &&
                    compositeShape.LayerType.IsLayerForEDUCallout() &&
                    compositeShape.DependeeShape is not null &&
                    compositeShape.DependeeShape.ParentGraphicalItem is not null)
                {
                    // The as-cast gives null when the parent is not a shade switch leg.
                    // OpenPropertiesPopupView then skips the selection event but still prepares
                    // and shows the view.
                    var graphicalShadeSwitchLeg = compositeShape.DependeeShape.ParentGraphicalItem as GraphicalShadeSwitchLeg;

                    OpenPropertiesPopupView("EditShadePropertiesView", graphicalShadeSwitchLeg, referencePoint, true);
                }

                #endregion Edit Shade Shape

                #region Edit Connection Shape

                if (parameter is ConnectionShape connectionShape)
                {
                    OpenEditConnectionPopupView(connectionShape);
                }

                #endregion Edit Connection Shape

                #region Open Shade Width Popup View

                // This starts the one exclusive chain: shade-width parameters, then an area shape,
                // then the selection-based cases; only the first match runs.
                if (parameter is ShadePopupParameters)
                {
                    OpenShadeWidthPopupView((ShadePopupParameters)parameter);
                }
                #endregion Open Shade Width Popup View

                #region Open RFI Popup View

                else if (parameter is AreaShape)
                {
                    // Clicking the area shape itself opens the RFI callout instead of the area
                    // properties view used for a selected area item.
                    OpenRFIPopupView((AreaShape)parameter);
                }

                #endregion Open RFI Popup View

                // Everything else
                else if (selectedGraphicalItems.Any())
                {
                    // Device assignments are handled for any selection size; every other item type
                    // below needs exactly one selected item.
                    if (selectedGraphicalItems.FirstOrDefault()!.GraphicalItemType == GraphicalItemType.DeviceAssignment)
                    {
                        // The short-circuit && casts an item only after its type is confirmed.
                        // Example: two fixture assignments with the same BelridorParent open the
                        // popup for the first one; if their parents differ, nothing opens.
                        if (selectedGraphicalItems.Count == 1 || selectedGraphicalItems.All(graphicalItem => graphicalItem.GraphicalItemType == GraphicalItemType.DeviceAssignment && ((GraphicalDomainObject<FixtureAssignment, IShapeData>)graphicalItem).AssociatedDomainObject.BelridorParent.Equals(((GraphicalDomainObject<FixtureAssignment, IShapeData>)selectedGraphicalItems.FirstOrDefault()!).AssociatedDomainObject.BelridorParent)))
                        {
                            OpenFixturePopupView(parameter, selectedGraphicalItems.FirstOrDefault()!, referencePoint);
                        }
                    }
                    else if (selectedGraphicalItems.Count == 1)
                    {
                        // Reused by the Panel and ControlStation cases, which both cast the first
                        // item to IGraphicalDomainObject for their model checks.
                        IGraphicalDomainObject? graphicalDomainObject;
                        switch (selectedGraphicalItems.FirstOrDefault()!.GraphicalItemType)
                        {
                            case GraphicalItemType.Area:
                                // An area opens NewAreaStampedView only when the mouse position is
                                // not at or below zero on both axes; no canvas-popup event is
                                // requested for it.
                                if (IsValidReferencePoint(referencePoint))
                                {
                                    OpenPropertiesPopupView("NewAreaStampedView", selectedGraphicalItems.FirstOrDefault()!, referencePoint, false);
                                }

                                break;

                            // The panel checks run in this order and the first match wins. Panels
                            // matching none of them get the generic device-properties callout.
                            case GraphicalItemType.Panel:
                                // QS-DIN-RAIL & TELNERIA-DIN-RAIL
                                graphicalDomainObject = (IGraphicalDomainObject)selectedGraphicalItems.FirstOrDefault()!;
                                if (graphicalDomainObject.IsLVOrQSDinRailPanel())
                                {
                                    OpenEditPanelPropertiesView(graphicalDomainObject);
                                }
                                // THIRD-PARTY-DIN-RAIL
                                else if (graphicalDomainObject.IsThirdPartyPanel())
                                {
                                    OpenPropertiesPopupView("ThirdPartyDinRailPanelPropertiesView", selectedGraphicalItems.FirstOrDefault()!, referencePoint, true);
                                }
                                else if (graphicalDomainObject.IsEmergencyLightingInterface())
                                {
                                    OpenPropertiesPopupView("EmergencyLightingInterfacePropertiesView", selectedGraphicalItems.FirstOrDefault()!, referencePoint, true);
                                }
                                else if (graphicalDomainObject.IsMyRoomPowerSupply())
                                {
                                    OpenPropertiesPopupView("EditEnclosurePropertiesView", selectedGraphicalItems.FirstOrDefault()!, referencePoint, true);
                                }
                                else
                                {
                                    // Panels not matched above fall back to the same canvas
                                    // callout used for plain devices.
                                    OpenDevicePropertiesCanvasCalloutPopup(parameter, selectedGraphicalItems.FirstOrDefault()!, referencePoint);
                                }
                                break;

                            // Control stations are checked in this order: thermostat, custom
                            // control, receptacle child device, and then the generic device
                            // callout.
                            case GraphicalItemType.ControlStation:

                                graphicalDomainObject = (IGraphicalDomainObject)selectedGraphicalItems.FirstOrDefault()!;

                                if (graphicalDomainObject.IsPalladiomThermostat())
                                {
                                    OpenPropertiesPopupView("EditControlStationPropertiesView", selectedGraphicalItems.FirstOrDefault()!, referencePoint, true);
                                }
                                else if (graphicalDomainObject.IsCustomControl())
                                {
                                    OpenPropertiesPopupView("EditCustomDevicePropertiesView", selectedGraphicalItems.FirstOrDefault()!, referencePoint, true);
                                }
                                else if (this.IsReceptacleDeviceSelected(parameter, selectedGraphicalItems.FirstOrDefault()!))
                                {
                                    OpenFixturePopupView(parameter, selectedGraphicalItems.FirstOrDefault()!, referencePoint);
                                }
                                else
                                {
                                    OpenDevicePropertiesCanvasCalloutPopup(parameter, selectedGraphicalItems.FirstOrDefault()!, referencePoint);
                                }

                                break;

                            case GraphicalItemType.Device:
                                // Plain devices always get the device-properties callout. Nothing
                                // is shown when no editable child shape can be found.
                                OpenDevicePropertiesCanvasCalloutPopup(parameter, selectedGraphicalItems.FirstOrDefault()!, referencePoint);
                                break;

                            // Fixtures and rail fixtures share the fixture popup, which anchors on
                            // their composite shape because they are not device types.
                            case GraphicalItemType.Fixture:
                            case GraphicalItemType.RailFixture:
                                OpenFixturePopupView(parameter, selectedGraphicalItems.FirstOrDefault()!, referencePoint);
                                break;

                            case GraphicalItemType.ShadeConfiguration:
                                // A selected shade configuration opens the same view as a click on
                                // its EDU callout, this time passing the configuration item
                                // itself.
                                OpenPropertiesPopupView("EditShadePropertiesView", selectedGraphicalItems.FirstOrDefault()!, referencePoint, true);
                                break;
                        }
                    }
                }
            }
        }

        #endregion Public Methods

        #region Private Methods
        #region ShadeSwitch Area

        /// <summary>
        /// Shows the dialog for new shape.
        /// </summary>
        /// <param name="newlyCreatedShape">The newly created shape.</param>
        private void ShowDialogForNewShape(IList<GraphicalObjectBase> newlyCreatedShape)
        {
            // Only the first created object decides the dialog; an empty list opens nothing.
            var graphicalItem = newlyCreatedShape.FirstOrDefault();

            if (graphicalItem is not null)
            {
                var referencePoint = new Point(0, 0);

                if (Application.Current is not null &&
                Application.Current.MainWindow is not null)
                {
                    // Same fallback as in OpenPopup: the point stays at (0,0) when there is no
                    // main window.
                    referencePoint = ServiceLocator.Instance.GetMouseOperationService().GetPosition(Application.Current.MainWindow);
                }

                // Every call here passes sendNewShapeEvent, so listeners learn of the new item
                // before it is selected. Kinds not listed, or list entries failing their check,
                // open no dialog.
                switch (graphicalItem.GraphicalItemType)
                {
                    case GraphicalItemType.Area:
                        // The area dialog follows the same reference-point rule as a clicked area.
                        if (this.IsValidReferencePoint(referencePoint))
                        {
                            OpenPropertiesPopupView("NewAreaStampedView", graphicalItem, referencePoint, false, true);
                        }

                        break;

                    case GraphicalItemType.Panel:
                        // Among newly placed panels, only third-party DIN-rail panels get a
                        // dialog.
                        if (((IGraphicalDomainObject)graphicalItem).IsThirdPartyPanel()) // THIRD-PARTY-DIN-RAIL
                        {
                            OpenPropertiesPopupView("ThirdPartyDinRailPanelPropertiesView", graphicalItem, referencePoint, true, true);
                        }

                        break;

                    case GraphicalItemType.ControlStation:
                        // Among newly placed control stations, only custom controls open their
                        // properties view.
                        if (((IGraphicalDomainObject)graphicalItem).IsCustomControl())
                        {
                            OpenPropertiesPopupView("EditCustomDevicePropertiesView", graphicalItem, referencePoint, true, true);
                        }

                        break;

                    case GraphicalItemType.ShadeConfiguration:
                        // A shade switch leg opens its properties only once its shade has been
                        // drawn; an undrawn leg opens nothing.
                        if (graphicalItem is GraphicalShadeSwitchLeg graphicalShadeSwitchLeg && graphicalShadeSwitchLeg.IsShadeDrawn)
                        {
                            OpenPropertiesPopupView("EditShadePropertiesView", graphicalItem, referencePoint, true, true);
                        }

                        break;
                }
            }
        }

        #endregion ShadeSwitch Area

        /// <summary>
        /// Gets the selected graphical item.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>Selected Graphical object list.</returns>
        private IList<GraphicalObjectBase> GetSelectedGraphicalItem(object parameter)
        {
            // A concrete List is returned as the same instance, not a copy.
            if (parameter is List<GraphicalObjectBase> graphicalObjects)
            {
                return graphicalObjects;
            }

            var floorPlanCanvas = FloorPlanViewCommonData.GetInstance().FloorPlanCanvas;
            // The selection is read from the shared floor-plan canvas, not from the parameter.
            return FloorPlanRenderer.Instance.GetSelectedGraphicalItems(floorPlanCanvas);
        }

        /// <summary>
        /// Opens the shade width popup view.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        private void OpenShadeWidthPopupView(ShadePopupParameters parameters)
        {
            // The popup opens only for a width that is neither one of the project's preferred
            // shade widths nor one that yields a validation warning key. Either condition
            // suppresses it.
            if (!Project.Fetch().ShadePanelPreferedWidth.Contains(parameters.Width) && DomainObjectUtilities.GetShadeSwitchlegWindowWidthValidationWarningStringKey(parameters.Width) is null)
            {
                ICallOutView? callOutView;
                var drawingCanvas = FloorPlanRenderer.Instance.GetDrawingCanvasFor(FloorPlanViewCommonData.GetInstance().SelectedFloor);
                // Existing callouts on the floor's canvas are removed first, so the shade-width
                // popup is the only one shown.
                drawingCanvas.RemoveAllCallOutPopup();
                callOutView = ServiceLocator.Instance.Get<ICanvasChildViewProvider>().GetShadePopupView(parameters);

                // The flag is set on the parameters before the callout is added, so the popup view
                // built from them already sees itself as open.
                parameters.IsPopupOpen = true;

                // No bounds rectangle is given; the callout is placed only by the popup position
                // carried in the parameters.
                var callOutPopupParameters = new CallOutPopupParameters(new Rect?(), callOutView)
                {
                    MousePosition = parameters.PopupOpenPosition
                };
                drawingCanvas.AddCallOutPopupFor(callOutPopupParameters);
            }
        }

        /// <summary>
        /// Opens the RFI popup view.
        /// </summary>
        /// <param name="areaShape">The area shape.</param>
        private void OpenRFIPopupView(AreaShape areaShape)
        {
            // The null-forgiving cast assumes the area shape's parent is a GraphicalArea. A null
            // parent throws when AssociatedDomainObject is read, and any other type throws on the
            // cast.
            var area = ((GraphicalArea)areaShape.ParentGraphicalItem!).AssociatedDomainObject;

            ICallOutView? callOutView;
            var drawingCanvas = FloorPlanRenderer.Instance.GetDrawingCanvasFor(FloorPlanViewCommonData.GetInstance().SelectedFloor);
            // The RFI view is built for a one-element collection holding just this area.
            callOutView = ServiceLocator.Instance.Get<ICanvasChildViewProvider>().GetRFIPopupView([area]);
            // The existing RFI dialog is closed before the new callout is added, so clicking areas
            // one after another keeps a single RFI popup.
            this.DialogService.Close("RFIPopupContainerView"); // Added to close the RFI popup dialog while reopening the new one.
            // The callout is anchored on the area's popup bounds (its RFI badge or name), converted to a WPF Rect.
            var callOutPopupParameters = new CallOutPopupParameters(areaShape.GetBounds(Belridor.Gulliver.FloorPlan.Drawing.Shapes.ShapeBoundsTypes.Popup).ToRect(), callOutView);
            drawingCanvas.AddCallOutPopupFor(callOutPopupParameters);
        }

        /// <summary>
        /// Opens the properties popup view.
        /// </summary>
        /// <param name="viewName">Name of the view.</param>
        /// <param name="selectedObject">The selected object.</param>
        /// <param name="referencePoint">The reference point.</param>
        private void OpenPropertiesPopupView(string viewName, GraphicalObjectBase? selectedObject, Point referencePoint, bool sendOpenCanvasPopupEvent = true, bool sendNewShapeEvent = false)
        {
            // The dialog is always prepared first, even on the early-return path below where it is
            // never shown.
            var dialogHandle = this.DialogService.PrepareDialog(viewName);

            if (sendNewShapeEvent)
            {
                // The new-item notification goes out before the selection event, so listeners
                // learn of the creation first.
                this.EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(new UICommunicationEventArgs(this.uiContext, (UICommunicationType)QuantumResiUICommunicationType.NewGraphicalItemCreated, selectedObject));
            }

            if (selectedObject is not null)
            {
                // With a null object, no selection event is sent, but the popup can still be
                // shown.
                this.EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(new UIEventArgs(this.uiContext, selectedObject));
            }

            if (sendOpenCanvasPopupEvent)
            {
                // When the reference point is exactly (0,0) outside test mode, the method returns
                // before ShowPopup, so the prepared view does not appear. In test mode, (0,0) is
                // allowed through.
                if (referencePoint == default(Point) && !UtilityFunctions.IsInTestMode)
                {
                    return;
                }
                // The payload is an anonymous object holding the view name and the selected
                // object, so receivers must read it by those member names.
                this.EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.OpenCanvasShapePopup, new
                {
                    ViewName = viewName,
                    Data = selectedObject
                }));
            }

            // The popup is positioned at the reference point, which is the mouse position relative
            // to the main window.
            this.DialogService.ShowPopup(dialogHandle, referencePoint);
        }

        /// <summary>
        /// Opens the fixture popup view.
        /// </summary>
        /// <param name="selectedGraphicalItem">The selected graphical item.</param>
        private void OpenFixturePopupView(object parameter, GraphicalObjectBase selectedGraphicalItem, Point referencePoint)
        {
            // For device types this is the clicked editable child or the first one; for other
            // items it is the item's composite shape. When it is null, nothing happens.
            var childShape = this.GetChildShapeForEditPopup(parameter, selectedGraphicalItem);

            if (childShape is not null)
            {
                DrawingCanvas drawingCanvas = FloorPlanRenderer.Instance.GetDrawingCanvasFor(FloorPlanViewCommonData.GetInstance().SelectedFloor);

                var callOutView = ServiceLocator.Instance.Get<ICanvasChildViewProvider>().GetFixturePropertiesPopupView();
                CallOutPopupParameters? callOutPopupParameters = null;

                // Device assignments take this path, and a receptacle control station's child is
                // found through the same device rule.
                if (selectedGraphicalItem.GraphicalItemType.IsDevice())
                {
                    var boundView = drawingCanvas.GetShape<CompositeShape>(selectedGraphicalItem);
                    var allChildShapes = this.GetAllChildShapesForEditPopup(selectedGraphicalItem);
                    callOutPopupParameters = new CallOutPopupParameters(childShape.GetBounds().ToRect(), callOutView);
                    // The rectangle decorator is added only when the item has more than one
                    // editable child. It marks which part of a multi-part device the popup belongs
                    // to and is cleared when the callout closes.
                    if (allChildShapes.Count() > 1)
                    {

                        callOutPopupParameters.OnOpenEventCallbackFunc = () => { childShape.SetDecorator(new RectangleDecorator()); };
                        callOutPopupParameters.OnCloseEventCallbackFunc = () => { childShape.SetDecorator(null); };
                    }
                }
                else
                {
                    // Non-device fixtures anchor on their whole composite shape's bounds, with no
                    // decorator.
                    callOutPopupParameters = new CallOutPopupParameters(childShape.GetBounds().ToRect(), callOutView);
                }

                // The selection payload pairs the child shape with a flag that is true when the
                // product type does not show fixtures on the canvas.
                var operationEventArg = new UIEventArgs(this.uiContext, new object[] { childShape, !GulliverConfiguration.Instance.ProductType.IsFixturesVisibleOnCanvas() });

                this.EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(operationEventArg);
                // Editing is started on the selection handler before the callout is added, so the
                // shape is already in edit mode when the popup opens.
                FloorPlanViewCommonData.Instance.GenerateHandler(HandlerType.Pointer)!.StartEditing(childShape);
                drawingCanvas.AddCallOutPopupFor(callOutPopupParameters);
            }
        }

        /// <summary>
        /// Opens the edit connection popup view.
        /// </summary>
        /// <param name="connectionShape">The connection shape.</param>
        private void OpenEditConnectionPopupView(ConnectionShape connectionShape)
        {
            DrawingCanvas drawingCanvas = FloorPlanRenderer.Instance.GetDrawingCanvasFor(FloorPlanViewCommonData.GetInstance().SelectedFloor);

            ICallOutView callOutView;
            // The connection popup view is built from the clicked connection shape itself, not
            // from the selection list.
            callOutView = ServiceLocator.Instance.Get<ICanvasChildViewProvider>().GetEditConnectionPopupView(connectionShape);
            CallOutPopupParameters callOutPopupParameters;
            // No anchor rectangle is given, so placement is left to the canvas's default handling
            // of a missing bounds value.
            callOutPopupParameters = new CallOutPopupParameters(new Rect?(), callOutView);
            drawingCanvas.AddCallOutPopupFor(callOutPopupParameters);
        }

        /// <summary>
        /// Opens the device properties popup view.
        /// </summary>
        /// <param name="selectedGraphicalItem">The selected graphical item.</param>
        /// <param name="referencePoint">The reference point.</param>
        private void OpenDevicePropertiesCanvasCalloutPopup(object parameter, GraphicalObjectBase selectedGraphicalItem, Point referencePoint)
        {
            // Resolves the clicked part of the item the same way as the fixture popup, and does
            // nothing when no editable child exists.
            var childShape = this.GetChildShapeForEditPopup(parameter, selectedGraphicalItem);

            if (childShape is not null)
            {
                DrawingCanvas drawingCanvas = FloorPlanRenderer.Instance.GetDrawingCanvasFor(FloorPlanViewCommonData.GetInstance().SelectedFloor);
                var allChildShapes = this.GetAllChildShapesForEditPopup(selectedGraphicalItem);
                ICallOutView callOutView;
                callOutView = ServiceLocator.Instance.Get<ICanvasChildViewProvider>().GetDevicePropertiesPopupView();
                // Unlike the fixture popup, the selection payload here is the child shape alone.
                var operationEventArg = new UIEventArgs(this.uiContext, childShape);

                this.EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(operationEventArg);
                // Selection and editing start before the callout parameters are built, the reverse
                // of the order in OpenFixturePopupView.
                FloorPlanViewCommonData.GetInstance().GenerateHandler(HandlerType.Pointer)!.StartEditing(childShape);

                CallOutPopupParameters callOutPopupParameters;
                callOutPopupParameters = new CallOutPopupParameters(childShape.GetBounds().ToRect(), callOutView);
                // Parts are highlighted only for control stations with more than one editable
                // child. Panels and devices never get the decorator from this method.
                if (allChildShapes.Count() > 1 && selectedGraphicalItem.GraphicalItemType == GraphicalItemType.ControlStation)
                {

                    callOutPopupParameters.OnOpenEventCallbackFunc = () => { childShape.SetDecorator(new RectangleDecorator()); };
                    callOutPopupParameters.OnCloseEventCallbackFunc = () => { childShape.SetDecorator(null); };
                }
                drawingCanvas.AddCallOutPopupFor(callOutPopupParameters);
            }
        }

        /// <summary>
        /// Opens the edit panel properties view.
        /// </summary>
        /// <param name="graphicalDomainObject">The graphical domain object.</param>
        private void OpenEditPanelPropertiesView(IGraphicalDomainObject graphicalDomainObject)
        {
            // One product check picks three matching values: the view, the event type and the
            // title key. A mismatch among them would open a view whose event or title belongs to
            // the other product line.
            bool isRa3 = GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3();
            string viewName = isRa3 ? "ResiEditPropertiesView" : "EditPropertiesView";
            QuantumResiUICommunicationType eventType = isRa3 ? QuantumResiUICommunicationType.OpenResiEditPanelPropertiesPopUp
                                                             : QuantumResiUICommunicationType.OpenEditPanelPropertiesPopUp;
            I18NStringKey titleKey = isRa3
                ? QsLocalizedStrings.LIT_DRAGGED_A_PANEL_INTO_ROOM_TITLE
                : (int)LocalizedStrings.LIT_DRAGGED_A_PANEL_INTO_ROOM_TITLE;

            var dialogHandle = DialogService.PrepareDialog(viewName);

            // Announces the panel as selected before the selection is read back below.
            this.EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(new UIEventArgs(this.uiContext, graphicalDomainObject));
            // The renderer's current selection is read again, and its first domain-object item,
            // possibly null, is sent with the open event. This value may differ from the panel
            // passed in.
            IGraphicalDomainObject? secondarySelectedPanel = FloorPlanRenderer.Instance
                .GetSelectedGraphicalItems(FloorPlanViewCommonData.GetInstance().FloorPlanCanvas)
                .OfType<IGraphicalDomainObject>()
                .FirstOrDefault();
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(new UICommunicationEventArgs(this.uiContext, (UICommunicationType)eventType, secondarySelectedPanel));

            var title = BelridorI18NReader.GetReader().GetInstance().GetString(titleKey);
            // Unlike the other helpers, this uses ShowDialog with a localized title and no
            // reference point.
            DialogService.ShowDialog(dialogHandle, title);
        }

        /// <summary>
        /// Determines whether is valid reference point the specified reference point.
        /// </summary>
        /// <param name="referencePoint">The reference point.</param>
        /// <returns>
        /// Boolean value.
        /// </returns>
        private bool IsValidReferencePoint(Point referencePoint)
        {
            // Only points that are at or below zero on both axes are rejected. For example, (0,0)
            // and (0,-3) give false, while (-5,10) and (12,0) give true.
            bool isWarningPopUp = true;

            if (referencePoint.X <= 0 && referencePoint.Y <= 0)
            {
                isWarningPopUp = false;
            }

            return isWarningPopUp;
        }

        /// <summary>
        /// Determines whether [is receptacle device selected] [the specified selected graphical item].
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="selectedGraphicalItem">The selected graphical item.</param>
        /// <returns>
        ///   <c>true</c> if [is receptacle device selected] [the specified selected graphical item]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsReceptacleDeviceSelected(object parameter, GraphicalObjectBase selectedGraphicalItem)
        {
            // Uses the same child-shape rule as the popups, so the answer matches the part the
            // popup would open for.
            var childShape = GetChildShapeForEditPopup(parameter, selectedGraphicalItem);
            if (childShape?.UnderneathDomainObject is ControlStation controlStation)
            {
                var allControlDevices = GetAllChildShapesForEditPopup(selectedGraphicalItem).ToList();

                // The clicked child's position among the editable child shapes is used as an index
                // into the station's devices, which assumes both follow the same order. For
                // example, the second editable child maps to device index 1.
                var controlStationDeviceIndex = allControlDevices.IndexOf(childShape);
                // A child not found gives index -1, and ElementAtOrDefault then returns null, so
                // the method returns false. A true result also needs the receptacle model to be a
                // load device.
                if (controlStation.ObservableControlStationDevices.ElementAtOrDefault(controlStationDeviceIndex) is ReceptacleControlStationDevice receptacleControlStationDevice &&
                receptacleControlStationDevice.ModelInfo.IsReceptacleLoadDevice)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gets the child shape for edit popup.
        /// </summary>
        /// <param name="selectedGraphicalItem">The selected graphical item.</param>
        /// <returns>
        /// Drawable shape.
        /// </returns>
        private IDrawableShape? GetChildShapeForEditPopup(object parameter, GraphicalObjectBase selectedGraphicalItem)
        {
            IDrawableShape? childShape = null;
            // For device types, the child shape comes from the clicked shape or the composite's
            // children; other item types use the whole composite shape.
            if (selectedGraphicalItem.GraphicalItemType.IsDevice())
            {
                childShape = parameter as IDrawableShape;
                // The clicked shape is kept only when its SupportedFeatureType includes the
                // EditProperties flag. For example, a decorative child without that flag falls
                // back to the first child shape that has it.
                if (childShape != null && (childShape.SupportedFeatureType & Belridor.Gulliver.FloorPlan.Drawing.SupportedFeatureType.EditProperties) == Belridor.Gulliver.FloorPlan.Drawing.SupportedFeatureType.EditProperties)
                {
                    childShape = (IDrawableShape)parameter;
                }
                else
                {
                    // This can be null when no child supports EditProperties; callers then open
                    // nothing.
                    childShape = this.GetAllChildShapesForEditPopup(selectedGraphicalItem).FirstOrDefault();
                }
            }
            else
            {
                // Non-device items are looked up on the currently selected floor's drawing canvas,
                // so an item drawn on a different floor would not be found here.
                childShape = FloorPlanRenderer.Instance.GetDrawingCanvasFor(FloorPlanViewCommonData.GetInstance().SelectedFloor).GetShape<CompositeShape>(selectedGraphicalItem);
            }

            return childShape;
        }

        /// <summary>
        /// Gets all child shapes for edit popup.
        /// </summary>
        /// <param name="selectedGraphicalItem">The selected graphical item.</param>
        /// <returns>
        /// Drawable shape.
        /// </returns>
        private IEnumerable<IDrawableShape> GetAllChildShapesForEditPopup(GraphicalObjectBase selectedGraphicalItem)
        {
            var boundView = FloorPlanRenderer.Instance.GetDrawingCanvasFor(FloorPlanViewCommonData.GetInstance().SelectedFloor).GetShape<CompositeShape>(selectedGraphicalItem);
            // A child counts only when every bit of the EditProperties flag is set in its feature
            // mask. The Where is lazy, so each Count() or enumeration by callers filters the
            // children again.
            var allChildShapes = boundView.ChildShapes.Where(shape => (shape.SupportedFeatureType & Belridor.Gulliver.FloorPlan.Drawing.SupportedFeatureType.EditProperties) == Belridor.Gulliver.FloorPlan.Drawing.SupportedFeatureType.EditProperties);
            return allChildShapes;
        }
        #endregion Private Methods
    }
}
