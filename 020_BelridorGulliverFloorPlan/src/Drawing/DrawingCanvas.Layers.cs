/*
 * Partial DrawingCanvas that holds shapes on layers owned by drawingLayerController, wires its
 * mouse and keyboard events, and adds floor-plan click subscriptions only for floor-plan
 * controllers. The export constructor skips event wiring, builds layers in the requested order,
 * sets the scale factor and loads every graphical object of a sheet. UpdateOccupancyCoverageRange
 * and UpdateCoverageRange use one pattern: restore every hidden shape on a visible dead-zone or
 * mesh-range layer, then hide all except those tied to the current selection. A collection-changed
 * hook on the power-drawn layer keeps UnassignedItemsCount and UnassignedDevicesShapes in step,
 * and a white background rectangle is kept sized to the canvas.
 */
namespace Belridor.Gulliver.FloorPlan.Drawing
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.DomainObjects.FloorPlan;
    using Belridor.Gulliver.FloorPlan.Drawing.Layers;
    using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
    using Belridor.Gulliver.FloorPlan.Grouping;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.Utilities;

    /// <summary>
    /// A Canvas layout container which allow unlimited children positions within the container.
    /// </summary>
    public sealed partial class DrawingCanvas : Canvas, IShape, IDisposable, ICanvas, IContainerShape, IRestrictable
    {
        #region Private variables
        private readonly Point DummyPoint = new Point(-1, -1);

        /// <summary>
        /// Readonly, yet still assignable in constructors; only the export constructor sets it to
        /// false.
        /// </summary>
        private readonly bool canApplyAnimationOnCrossConnectionLine = true;

        /// <summary>
        /// Each canvas has its own factory, and AddGraphicalItem asks it for the grouping engine
        /// that matches a shape's group id.
        /// </summary>
        private GroupingEngineFactory groupingEngineFactory = new GroupingEngineFactory();
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor for the DrawingCanvas
        /// </summary>
        public DrawingCanvas(Layers.LayerControlerType controllerType)
        {
            // Both constructors run this shared setup first; the export constructor uses
            // transparentRectangle and FloorPlanScaleFactorProvider right after it, so both must
            // exist once it returns.
            ConstructorCommon(controllerType);
            this.Loaded += this.DrawingCanvas_Loaded;
            this.MouseDown += this.DrawingCanvas_MouseDown;
            this.MouseMove += this.DrawingCanvas_MouseMove;
            this.MouseUp += this.DrawingCanvas_MouseUp;
            this.KeyDown += this.DrawingCanvas_KeyDown;
            this.LostMouseCapture += this.DrawingCanvas_LostMouseCapture;
            this.MouseWheel += this.DrawingCanvas_MouseWheel;
            MouseEnter += DrawingCanvas_MouseEnter;
            MouseLeave += DrawingCanvas_MouseLeave;
            this.IsKeyboardFocusWithinChanged += DrawingCanvas_IsKeyboardFocusWithinChanged;

            // Single, double and soft single clicks come from MouseEventProvider only for
            // floor-plan controllers; only the single-click subscription passes this canvas's
            // Dispatcher.
            if (controllerType == LayerControlerType.FloorPlan)
            {
                mouseSingleClickSubscription = Singleton<MouseEventProvider>.Instance.SubscribeForMouseSingleClick(this, DrawingCanvas_MouseSingleClick, this.Dispatcher);
                mouseDoubleClickSubscription = Singleton<MouseEventProvider>.Instance.SubscribeForMouseDoubleClick(this, DrawingCanvas_MouseDoubleClick);
                mouseSoftSingleClickSubscription = Singleton<MouseEventProvider>.Instance.SubscribeForMouseSoftSingleClick(this, DrawingCanvas_MouseSoftSingleClick);
            }
        }

        /// <summary>
        /// Creates the child shapes from the graphical items received.Currently only used for exporting the floor plan image.
        /// </summary>
        /// <param name="graphicalFloorPlan">The floor plan</param>
        /// <param name="width">The width of the shapes created</param>
        /// <param name="height">the height of the shapes created</param>
        /// <param name="parameters">The export and print parameters</param>
        public DrawingCanvas(GraphicalSheet graphicalFloorPlan, double width, double height, FloorPlanExportPrintParameters parameters, Layers.LayerControlerType controllerType)
        {
            ConstructorCommon(controllerType);
            this.Width = width;
            this.Height = height;

            // ResetTransparentRectangleBounds ignores a non-positive ActualWidth or ActualHeight,
            // which a canvas that has not been laid out reports, so here the background takes the
            // requested export size directly.
            this.transparentRectangle.Right = width;
            this.transparentRectangle.Bottom = height;
            this.transparentRectangle.RefreshDrawing();

            this.ChildOpacity = parameters.IconOpacity;
            CreateLayersInOrder(parameters.LayerInfosInOrder);
            this.canApplyAnimationOnCrossConnectionLine = false;
            // The scale factor is set before the graphical objects are added, so shapes built on
            // the next line already see the sheet's factor.
            this.FloorPlanScaleFactorProvider.FloorPlanScaleFactor = FloorPlanUtilities.GetFloorScaleFactor(graphicalFloorPlan);

            controllerType.GetInstanceForLayerController().AddAllGraphicalObjectsOnCanvas(this, graphicalFloorPlan);
        }

        #endregion

        /// <summary>
        /// Passing null forces a refresh; otherwise work runs only when at least one updated shape
        /// is not disposed and belongs to an area. Coverage-mesh shapes are re-filed first, then
        /// the dead-zone layer is rebuilt: all shapes are shown, and if any areas are selected,
        /// only the dead zones inside those areas stay visible. With no selected area, every dead
        /// zone stays visible.
        /// </summary>
        public void UpdateOccupancyCoverageRange(IEnumerable<IDrawableShape> updatedShapes = null)
        {
            if (updatedShapes == null || updatedShapes.Any(shape => !shape.IsDisposed && shape.ParentGraphicalItem != null && shape.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.Area))
            {
                DomainObjects.FloorPlan.LayerInfo layerInfoToMove = Singleton<Layers.LayerInfoManager>.Instance.GetLayerInfo(this.drawingLayerController.ControllerType, DomainObjects.FloorPlan.LayerType.SensorCoverageMesh);

                if (this.drawingLayerController.Layers.ContainsKey(layerInfoToMove))
                {
                    // Each coverage shape goes back through MoveToLayer using its own LayerType,
                    // so the shape ends up on the layer that matches its current type.
                    this.drawingLayerController.Layers[layerInfoToMove].GetVisuals(Layers.LayerItemState.All).ForEach(sensorCoverageShape => MoveToLayer(sensorCoverageShape, sensorCoverageShape.LayerType));
                }

                DomainObjects.FloorPlan.LayerInfo layerInfo = Singleton<Layers.LayerInfoManager>.Instance.GetLayerInfo(this.drawingLayerController.ControllerType, DomainObjects.FloorPlan.LayerType.SensorDeadZones);

                if (layerInfo.LayerState == LayerState.On && this.drawingLayerController.Layers.ContainsKey(layerInfo))
                {
                    // Clear hidden shapes
                    foreach (IDrawableShape item in this.drawingLayerController.Layers[layerInfo].GetVisuals(Layers.LayerItemState.Hidden).Where(shape => shape.IsDisposed).ToList())
                    {
                        this.drawingLayerController.Layers[layerInfo].Remove(item);
                    }

                    // Add existing hidden shapes as visible by making all item visible. Only hidden shapes will be added. Visible shape will be protected agests adding two times
                    this.drawingLayerController.AddRangeInGraphicalList(this.drawingLayerController.Layers[layerInfo].GetVisuals(Layers.LayerItemState.Hidden));

                    this.drawingLayerController.Layers[layerInfo].MakeAllItemVisible();

                    // Hide sensor and dead zone shapes which needs to be highlighted
                    var selectedAreas = ObservableSelectedShapes.Where(shape => !shape.CanExistWithoutDomainObject && shape.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.Area).ToList();
                    // Highlighted area shapes that share a selected area's domain-object Id are
                    // added. A selected area that is also highlighted appears twice, which does no
                    // harm to the Except and HideAllItemsExcept calls below.
                    selectedAreas.AddRange(this.GetHighlightedAssociatedAreas(selectedAreas));

                    if (selectedAreas.Any())
                    {
                        // Deferred query: for each area, take the shapes inside its complete
                        // geometry, keep the composite ones and flatten them to their children. It
                        // is evaluated again both by Except and by HideAllItemsExcept.
                        IEnumerable<IDrawableShape> areaShapesToKeepVisible = selectedAreas.SelectMany(selectedArea => GetChildShapes(selectedArea.GetShapeGeometry(ShapeGeometryTypes.CompleteShapeGeometry)).OfType<CompositeShape>().SelectMany(shape => shape.GetAllChildShapes()));

                        // Except compares as a set, so every visible dead-zone shape that is not a
                        // child of a selected or associated area is hidden.
                        List<IDrawableShape> shapesToHide = this.drawingLayerController.Layers[layerInfo].GetVisuals(Layers.LayerItemState.Visible).Except(areaShapesToKeepVisible).ToList();

                        // Adding to hidden list
                        this.drawingLayerController.RemoveRangeInGraphicalList(shapesToHide);

                        // The selected shapes needs to be visible, rest hidden
                        this.drawingLayerController.Layers[layerInfo].HideAllItemsExcept(areaShapesToKeepVisible);
                    }
                }
            }            
        }

        /// <summary>
        /// Same restore-then-hide pattern as the dead-zone refresh, for one mesh-range layer. Layer
        /// types that are not mesh coverage ranges do nothing.
        /// </summary>
        public void UpdateCoverageRange(DomainObjects.FloorPlan.LayerType layerType)
        {
            if (layerType.IsLayerForMeshCoverageRange())
            {
                DomainObjects.FloorPlan.LayerInfo layerInfo = Singleton<Layers.LayerInfoManager>.Instance.GetLayerInfo(this.drawingLayerController.ControllerType, layerType);

                if (layerInfo.LayerState == LayerState.On && this.drawingLayerController.Layers.ContainsKey(layerInfo))
                {
                    // Clear hidden shapes
                    foreach (IDrawableShape item in this.drawingLayerController.Layers[layerInfo].GetVisuals(Layers.LayerItemState.Hidden).Where(shape => shape.IsDisposed).ToList())
                    {
                        this.drawingLayerController.Layers[layerInfo].Remove(item);
                    }

                    // Add existing hidden shapes as visible by making all item visible. Only hidden shapes will be added. Visible shape will be protected agests adding two times
                    this.drawingLayerController.AddRangeInGraphicalList(this.drawingLayerController.Layers[layerInfo].GetVisuals(Layers.LayerItemState.Hidden));

                    this.drawingLayerController.Layers[layerInfo].MakeAllItemVisible();

                    // Hide Range shapes which needs to be highlighted
                    var selectedAreas = ObservableSelectedShapes.OfType<CompositeShape>().SelectMany(shape => shape.GetAllChildShapes()).Where(s => s.LayerType == layerType);

                    // With nothing matching selected, every range shape on the layer stays
                    // visible.
                    if (selectedAreas.Any())
                    {
                        List<IDrawableShape> shapesToHide = this.drawingLayerController.Layers[layerInfo].GetVisuals(Layers.LayerItemState.Visible).Except(selectedAreas).ToList();

                        // Adding to hidden list
                        this.drawingLayerController.RemoveRangeInGraphicalList(shapesToHide);

                        // The selected shapes needs to be visible, rest hidden
                        this.drawingLayerController.Layers[layerInfo].HideAllItemsExcept(selectedAreas);
                    }
                }
            }
        }

        /// <summary>
        /// For each selected area, scans every shape on the Area layer and keeps the highlighted
        /// ones whose GraphicalArea domain object has the same Id. A missing domain object on
        /// either side never matches. For example, a selected area with Id 7 and two Area-layer
        /// shapes with Id 7, one of them highlighted, gives one result. Every shape involved must
        /// have a GraphicalArea parent or the cast throws, and the cost grows with selected areas
        /// times area shapes.
        /// </summary>
        private IEnumerable<IDrawableShape> GetHighlightedAssociatedAreas(IEnumerable<IDrawableShape> selectedAreas)
        {
            List<IDrawableShape> highlightedAssociatedAreas = new List<IDrawableShape>();
            IEnumerable<IDrawableShape> areasShapes = this.drawingLayerController.GetVisualCollection(DomainObjects.FloorPlan.LayerType.Area);

            foreach (IDrawableShape selectedArea in selectedAreas)
            {
                var selectedArea1 = ((GraphicalArea)selectedArea.ParentGraphicalItem).AssociatedDomainObject;
                foreach (IDrawableShape areaShape in areasShapes.Where(area =>
                {
                    var area1 = ((GraphicalArea)area.ParentGraphicalItem).AssociatedDomainObject;
                    if (area1 == null || selectedArea1 == null)
                    {
                        return false;
                    }
                    else
                    {
                        return area1.Id == (selectedArea1.Id);
                    }
                }))
                {
                    if (areaShape.IsHighlighted)
                    {
                        highlightedAssociatedAreas.Add(areaShape);
                    }
                }
            }

            return highlightedAssociatedAreas;
        }

        #region Event Registration

        /// <summary>
        /// Called when the SelectedHandler property is changed. Releases the mouse capture of the old
        /// handler and refreshes the selected shapes.
        /// </summary>
        private static void SelectedHandlerChanged(DependencyObject obj,
            DependencyPropertyChangedEventArgs e)
        {
            DrawingCanvas c = (DrawingCanvas)obj;
            // The old handler is told the capture is lost only while this canvas holds the mouse,
            // so it can clear any state tied to that capture before the new handler takes over.
            if (c.IsMouseCaptured)
            {
                IShapeHandler h = e.OldValue as IShapeHandler;
                if (h != null)
                    h.HandleLostMouseCapture(c);
            }

            // The selected shapes are refreshed for the rotate-transform feature whenever the
            // handler changes, captured or not.
            c.RefreshSelectedShapesFor(SupportedFeatureType.RotateTransform);
        }

        /// <summary>
        /// Unsubscribing first means repeated calls with true never attach the handler twice, and
        /// false only detaches it. Only floor-plan controllers with a power-drawn layer take part.
        /// </summary>
        private void HookLayerItemCollectionChanged(bool hookEvent)
        {
            if (DrawingLayerController.ControllerType == LayerControlerType.FloorPlan)
            {
                DomainObjects.FloorPlan.LayerInfo powerDrawnLayerInfo = GetLayerInfo(DomainObjects.FloorPlan.LayerType.PowerDrawnInformation, null);
                if (powerDrawnLayerInfo != null)
                {
                    powerDrawnLayerInfo.OnLayerItemCollectionChanged -= LayerInfo_OnLayerItemCollectionChanged;
                    if (hookEvent)
                        powerDrawnLayerInfo.OnLayerItemCollectionChanged += new DomainObjects.FloorPlan.LayerInfo.LayerItemCollectionChangedHandler(LayerInfo_OnLayerItemCollectionChanged);
                }
            }
        }

        private void LayerInfo_OnLayerItemCollectionChanged(object sender, NotifyCollectionChangedEventArgs ergs)
        {
            //check whether changes are for current canvas or for other one
            Layer senderInstance = sender as Layer;
            // The handler counts a change only when the sender is one of this controller's Layer
            // instances; changes raised by other layers are ignored.
            if (senderInstance != null && DrawingLayerController.Layers.Values.Any(l => l == senderInstance))
            {
                SetUnassignedItemsCount(ergs);
            }
        }

        /// <summary>
        /// Each Add or Remove looks only at the first item of the change. It counts a power-drawn
        /// shape whose state includes the UnAssigned flag, even when other warning flags are set
        /// too. Replace and Move actions leave the count alone, and Reset sets it to zero and
        /// clears the shape list.
        /// </summary>
        private void SetUnassignedItemsCount(NotifyCollectionChangedEventArgs ergs)
        {
            PowerDrawnInfoShape powerDrawnInfoShape = null;

            //based upon action - increment or decrement of counter
            if (ergs.Action == NotifyCollectionChangedAction.Add)
            {
                if (ergs.NewItems.Count > 0)
                {
                    powerDrawnInfoShape = ergs.NewItems[0] as PowerDrawnInfoShape;
                    if (powerDrawnInfoShape != null && (powerDrawnInfoShape.PowerDrawnState & WarningIconType.UnAssigned) == WarningIconType.UnAssigned)
                    {
                        UnassignedItemsCount = UnassignedItemsCount + 1;
                        AddUnassignedDeviceShape(powerDrawnInfoShape);
                    }
                }
            }
            else if (ergs.Action == NotifyCollectionChangedAction.Remove)
            {
                if (ergs.OldItems.Count > 0)
                {
                    powerDrawnInfoShape = ergs.OldItems[0] as PowerDrawnInfoShape;
                    if (powerDrawnInfoShape != null && (powerDrawnInfoShape.PowerDrawnState & WarningIconType.UnAssigned) == WarningIconType.UnAssigned)
                    {
                        UnassignedItemsCount = UnassignedItemsCount - 1;
                        RemoveUnassignedDeviceShape(powerDrawnInfoShape);
                    }
                }
            }
            else if (ergs.Action == NotifyCollectionChangedAction.Reset)
            {
                UnassignedItemsCount = 0;
                UnassignedDevicesShapes.Clear();
            }
        }

        /// <summary>
        /// Returns true for any right click strictly inside the canvas, even when no menu is found.
        /// A click at (0, 5) fails the X &gt; 0 test and returns false. Other buttons always return
        /// false.
        /// </summary>
        private bool OpenContextMenuDelegateHandler(object sender, MouseButtonEventArgs e)
        {
            Point pt = e.GetPosition(this);

            bool result = false;
            if (e.ChangedButton == MouseButton.Right)
            {
                if (pt.X > 0 && pt.Y > 0 && pt.X <= this.ActualWidth && pt.Y <= this.ActualHeight)
                {
                    // Selection is updated from the clicked point before the menu opens, so the
                    // menu items act on what was right-clicked.
                    this.UpdateSelectedShapesOnRightClick(e);
                    ContextMenu ctxMenu = this.ContextMenu;

                    // to take care of reading floor plans and missing behaviour of context menu
                    if (ctxMenu == null)
                    {
                        FrameworkElement parent = this.Parent as FrameworkElement;

                        if (parent != null)
                        {
                            ctxMenu = parent.ContextMenu;
                        }
                    }

                    if (ctxMenu != null)
                    {
                        // When the menu comes from the parent, PlacementTarget still points at
                        // this canvas so the menu opens at the canvas.
                        ctxMenu.PlacementTarget = this;

                        // to take care of "is enable" binding on menu
                        ctxMenu.DataContext = this.DataContext;
                        ctxMenu.IsOpen = true;
                    }

                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Builds a white, borderless background on LayerType.None, with opacity taken from the
        /// background layer info and added with no layer info. Since it can exist without a domain
        /// object, the coverage filters skip it.
        /// </summary>
        private void AddTransparentRectangle(Layers.LayerControlerType controllerType)
        {
            this.transparentRectangle = new Shapes.Rectangle()
                                            {
                                                FillColor = Colors.White,
                                                LayerType = DomainObjects.FloorPlan.LayerType.None,
                                                IsTransparencyAllowed = false,
                                                CanExistWithoutDomainObject = true,
                                                SupportedFeatureType = SupportedFeatureType.None,
                                                BorderColor = Colors.Transparent,
                                                LineWidth = 0,
                                            };
            this.transparentRectangle.Opacity = (Singleton<Layers.LayerInfoManager>.Instance.GetLayerInfo(controllerType, DomainObjects.FloorPlan.LayerType.None) as BackgroundLayerInfo).LayerOpacity;
            this.AddShape(this.transparentRectangle, null);
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            // After every size change the background is resized to match the new rendered size.
            this.ResetTransparentRectangleBounds();
        }

        private void ResetTransparentRectangleBounds()
        {
            this.transparentRectangle.Top = 0;
            this.transparentRectangle.Left = 0;

            // NaN, infinite or zero sizes are skipped, so the last valid Right and Bottom, such as
            // the export width, stay in place.
            if (!double.IsInfinity(this.ActualWidth) && !double.IsNaN(this.ActualWidth) && this.ActualWidth > 0)
            {
                this.transparentRectangle.Right = this.ActualWidth;
            }

            if (!double.IsInfinity(this.ActualHeight) && !double.IsNaN(this.ActualHeight) && this.ActualHeight > 0)
            {
                this.transparentRectangle.Bottom = this.ActualHeight;
            }

            this.transparentRectangle.RefreshDrawing();
        }
        #endregion

        #region Layering

        /// <summary>
        /// These layer-ordering members forward to drawingLayerController without extra logic.
        /// </summary>
        internal void BringLayerToTop(DomainObjects.FloorPlan.LayerType layerType, uint? ownerId = null)
        {
            this.drawingLayerController.BringLayerToTop(layerType, ownerId);
        }

        internal void BringLayerToTopOnSelection(DomainObjects.FloorPlan.LayerType layerType, uint? ownerId = null)
        {
            this.drawingLayerController.BringLayerToTopOnSelection(layerType, ownerId);
        }

        internal void SendLayerToBack(DomainObjects.FloorPlan.LayerType layerType)
        {
            this.drawingLayerController.SendLayerToBack(layerType);
        }


        public void ResetLayerOrdering()
        {
            this.drawingLayerController.ResetLayerOrdering();
        }

        public Layers.Layer GetLayer(DomainObjects.FloorPlan.LayerType layerType)
        {
            return this.drawingLayerController.GetLayer(layerType);
        }

        public void ResetLayerOrderBy(Func<DomainObjects.FloorPlan.LayerType, uint> orderSelector)
        {
            this.drawingLayerController.ResetLayerOrderBy(orderSelector);
        }

        public void BringShapeToTopInParentLayer(Shapes.IDrawableShape shape)
        {
            this.drawingLayerController.BringShapeToTopInParentLayer(shape);
        }

        public void ResetlayerOnSelection(DomainObjects.FloorPlan.LayerType layerType, uint? ownerId = null)
        {
            this.drawingLayerController.ResetlayerOnSelection(layerType, ownerId);
        }

        public void ResetlayerOnSelection(DomainObjects.FloorPlan.LayerInfo layerInfo)
        {
            this.drawingLayerController.ResetlayerOnSelection(layerInfo);
        }

        #endregion

        #region Shape Create and Delete

        public DomainObjects.FloorPlan.LayerInfo GetLayerInfo(DomainObjects.FloorPlan.LayerType layerType, ILayerOwner layerOwner)
        {
            return this.drawingLayerController.GetLayerInfo(layerType, layerOwner);
        }

        internal DomainObjects.FloorPlan.LayerInfo GetLayerInfo(IDrawableShape shape)
        {
            return this.drawingLayerController.GetLayerInfo(shape);
        }

        /// <summary>
        /// Returns null for a null item. It builds a FloorPlan shape for floor-plan controllers and
        /// a ShowroomMode shape for any other controller. A shape with no shape data is disposed
        /// and still returned. Otherwise it is committed, added, drawn, given its grouping engine
        /// and then its reference text, in that order.
        /// </summary>
        public Shapes.IShape AddGraphicalItem(GraphicalObjectBase graphicalItem, ILayerOwner layerOwner = null)
        {
            Shapes.IDrawableShape shape = null;
            if (graphicalItem != null)
            {
                DrawingType type = (this.drawingLayerController.ControllerType == Layers.LayerControlerType.FloorPlan) ? DrawingType.FloorPlan : DrawingType.ShowroomMode;
                shape = DrawingShapeCreator.CreateShapeFromGraphicalObject(graphicalItem, null, type);

                if (shape.GetShapeData() != null)
                {
                    IDisplayableWithoutCommit commitShape = shape as IDisplayableWithoutCommit;
                    if (commitShape != null)
                    {
                        commitShape.Commit();
                    }

                    // With no owner, AddShape receives null layer info, just as the background
                    // rectangle does.
                    DomainObjects.FloorPlan.LayerInfo layerInfo = layerOwner != null ? this.GetLayerInfo(shape.LayerType, layerOwner) : null;

                    this.AddShape(shape, layerInfo);
                    shape.RefreshDrawing();
                    // The grouping engine is attached only after the shape is on a layer and
                    // drawn, and it is chosen by the shape's own group id.
                    shape.SetGroupingEngine(this.groupingEngineFactory.GetGroupingEngine(shape.GetGroupId()));

                    //after adding and refreshing shape, add reference text                    
                    this.CreateAndAddReferenceText(graphicalItem as GraphicalDomainObjectBase, shape);
                }
                else
                {
                    shape.Dispose();
                }
            }

            return shape;
        }

        #endregion //Shape Create and Delete
    }
}
