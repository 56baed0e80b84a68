/*
 * Keeps the shapes of one drawing canvas in a set of layers, each keyed by its LayerInfo, and
 * mirrors the visible shapes into the canvas's visual collection and child UI elements. Shapes
 * come in through Add, Insert or AddToLast. Each of these finds or creates the layer, then
 * attaches the shape to the canvas when it is visible. Reordering methods rewrite each layer's
 * Index, drop the cached ordering, and re-append the moved layer's visible visuals so they end up
 * last in the visual collection. LayerInfo change events switch a whole layer's visuals on or off.
 * A per-shape saved index lets a temporary move to another layer be undone at the original
 * position.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Media;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;

namespace Belridor.Gulliver.FloorPlan.Drawing.Layers
{
    public class DrawingLayerController : IDisposable
    {
        /// <summary>
        /// Layers are created lazily by GetLayer, and only GetLayer adds to this map, so a key here
        /// always has this controller subscribed to its PropertyChanged until Clear or an
        /// IsDisposed notification.
        /// </summary>
        private readonly Dictionary<LayerInfo, Layer> layers = new Dictionary<LayerInfo, Layer>();
        /// <summary>
        /// UI children of attached shapes, also added to the canvas Children; kept free of
        /// duplicates by Contains checks.
        /// </summary>
        private readonly List<UIElement> uiElementsList = new List<UIElement>();
        /// <summary>
        /// Cached ordering by Layer.Index, built on demand by LayersInOrder; every change of an
        /// Index or of the layer set must null it through ClearLayerOrderCache.
        /// </summary>
        private List<Layer> layersInOrder = null;
        /// <summary>
        /// Position a shape had in its home layer before a temporary move elsewhere; read and
        /// removed when the shape moves back or moves permanently.
        /// </summary>
        private readonly Dictionary<IDrawableShape, int> drawableShapeAndIndexMap = new Dictionary<IDrawableShape, int>();
        private bool isDisposed;
        private readonly LayerControlerType controllerType;
        /// <summary>
        /// Created with the canvas as parent, so visuals added here become visual children of that
        /// canvas; it holds only shapes that are DrawingVisuals.
        /// </summary>
        private VisualCollection graphicsList;
        private readonly DrawingCanvas parentCanvas;

        public DrawingLayerController(DrawingCanvas canvas, LayerControlerType controllerType)
        {
            this.controllerType = controllerType;
            this.parentCanvas = canvas;
            graphicsList = new VisualCollection(parentCanvas);
        }

        /// <summary>
        /// Counts only visible items, summed over all layers regardless of their order or
        /// LayerState.
        /// </summary>
        public int TotalItemsCount
        {
            get
            {
                int shapesCount = 0;

                foreach (Layer layer in layers.Values)
                {
                    shapesCount += layer.VisibleItemsCount;
                }

                return shapesCount;
            }
        }

        internal Dictionary<LayerInfo, Layer> Layers
        {
            get
            {
                return this.layers;
            }
        }
        public LayerControlerType ControllerType
        {
            get
            {
                return this.controllerType;
            }
        }

        public IEnumerable<UIElement> GetUIElements()
        {
            return this.uiElementsList;
        }

        /// <summary>
        /// Lazy query over live layers, unlike the LayerType overload, which copies its result into
        /// a list at once.
        /// </summary>
        public IEnumerable<IDrawableShape> GetVisualCollection(LayerItemState itemState = LayerItemState.All)
        {
            return layers.Values.SelectMany(layer => layer.GetVisuals(itemState));
        }

        public IEnumerable<IDrawableShape> GetVisualCollection(LayerType layerType)
        {
            List<IDrawableShape> visualCollection = new List<IDrawableShape>();
            var visuals = layers.Where(item => item.Key.Type == layerType).Select(item => item.Value)
                .SelectMany(layer => layer.GetVisuals(LayerItemState.All));
            visualCollection.AddRange(visuals);

            return visualCollection;
        }

        /// <summary>
        /// A disposed shape is ignored without error. Without an explicit LayerInfo, the layer
        /// comes from LayerInfoManager by controller type and shape LayerType, with no owner.
        /// </summary>
        public void Add(IDrawableShape shape, LayerInfo shapeLayerInfo = null)
        {
            if (!shape.IsDisposed)
            {
                LayerInfo layerInfo = shapeLayerInfo == null ? Singleton<LayerInfoManager>.Instance.GetLayerInfo(this.controllerType, shape.LayerType) : shapeLayerInfo;
                GetLayer(layerInfo).Add(shape);
                if (shape.IsVisible)
                {
                    AddShapeInVisualCollection(shape);
                }
            }
        }

        public void Insert(IDrawableShape shape, int index, LayerInfo shapeLayerInfo = null)
        {
            if (!shape.IsDisposed)
            {
                LayerInfo layerInfo = shapeLayerInfo == null ? Singleton<LayerInfoManager>.Instance.GetLayerInfo(this.controllerType, shape.LayerType) : shapeLayerInfo;
                GetLayer(layerInfo).Insert(shape, index);
                if (shape.IsVisible)
                {
                    AddShapeInVisualCollection(shape);
                }
            }
        }

        /// <summary>
        /// Picks the first layer, in Index order, whose type has the same priority as the shape's
        /// type, so any layer sharing that priority can receive the shape. The shape is inserted at
        /// position 0 of that layer.
        /// </summary>
        public void AddToLast(IDrawableShape shape)
        {
            if (!shape.IsDisposed)
            {
                Layer layer = LayersInOrder.Find(layer => layer.LayerInfo.Type.GetPriority() == shape.LayerType.GetPriority());
                // Falls back to the ownerless layer for the shape's type, creating it if needed.
                layer = layer ?? GetLayer(Singleton<LayerInfoManager>.Instance.GetLayerInfo(this.controllerType, shape.LayerType));
                layer.Insert(shape, 0);
                if (shape.IsVisible)
                {
                    AddShapeInVisualCollection(shape);
                }
            }
        }

        /// <summary>
        /// Because of the short-circuiting ||, once one layer reports a removal the remaining
        /// layers are not asked. The visual is detached in every case and the method returns true
        /// whatever happened.
        /// </summary>
        public bool Remove(IDrawableShape shape)
        {
            bool isSuccess = false;
            foreach (Layer layer in layers.Values)
            {
                isSuccess = isSuccess || layer.Remove(shape);
            }
            RemoveShapeFromVisualCollection(shape);
            return true;
        }

        /// <summary>
        /// Handlers are detached before the map is emptied; afterwards no key is left to
        /// unsubscribe.
        /// </summary>
        public void Clear()
        {
            foreach (LayerInfo info in layers.Keys)
            {
                info.PropertyChanged -= LayerInfo_PropertyChanged;
                layers[info].Clear();
            }

            this.layers.Clear();
            ClearLayerOrderCache();
            graphicsList.Clear();
            foreach (UIElement uiElement in uiElementsList)
            {
                parentCanvas.Children.Remove(uiElement);
            }
            uiElementsList.Clear();
            drawableShapeAndIndexMap.Clear();
        }

        /// <summary>
        /// Traverses the tree as if all layers are flattened into a list.
        /// </summary>
        internal bool TryGetElementAtOrBeyond(ref int index, out Visual visual)
        {
            visual = null;
            // The same index variable is passed through every layer in ascending Index order, so
            // each layer works from the value left by the layers before it.
            foreach (var layer in this.LayersInOrder)
            {
                if (layer.TryGetElementAtOrBeyond(ref index, out visual))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A negative index and an index not reached by any layer both throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public Visual ElementAt(int index)
        {
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            Visual result;
            if (TryGetElementAtOrBeyond(ref index, out result))
            {
                return result;
            }

            throw new ArgumentOutOfRangeException("index");
        }

        /// <summary>
        /// A null ownerId matches only layers whose OwnerId is null. Example with 5 layers: pop-up
        /// gets 4, adorner 3, the chosen layer 2, and the other two get 0 and 1 by type priority.
        /// Without a pop-up layer the adorner gets 4 and the chosen layer 3.
        /// </summary>
        public void BringLayerToTop(LayerType type, uint? ownerId = null)
        {
            if (layers.Keys.Any(item => item.Type == type && (ownerId == item.OwnerId)))
            {
                uint index = (uint)(layers.Count - 1);
                var popupLayerInfo = layers.Keys.FirstOrDefault(item => item.Type == LayerType.PopUpLayer);
                if (popupLayerInfo != null)
                {
                    this.layers[popupLayerInfo].Index = index--;
                }

                var adornerLayerInfo = layers.Keys.FirstOrDefault(item => item.Type == LayerType.AdornerLayer);
                if (adornerLayerInfo != null)
                {
                    this.layers[adornerLayerInfo].Index = index--;
                }

                var currentLayerInfo = layers.Keys.First(item => item.Type == type && (ownerId == item.OwnerId));
                this.layers[currentLayerInfo].Index = index;

                index = 0;
                ResetLayersIndex(index, layers.Keys.Where(item => !item.Equals(currentLayerInfo) && !item.Equals(popupLayerInfo) && !item.Equals(adornerLayerInfo)).OrderBy(item => item.Type.GetPriority()));
                // Re-appending the chosen layer's visible visuals puts them after all others in
                // the canvas's VisualCollection, so WPF draws them above the rest.
                AddRemoveGraphicalListInLayerInfo(currentLayerInfo);
            }
        }

        /// <summary>
        /// Numbering starts at 1, so this method never assigns Index 0. The perimeter annotation
        /// layer takes 1, the chosen layer the next value, and other layers follow by priority.
        /// Unknown-type layers are skipped and keep their old Index.
        /// </summary>
        public void SendLayerToBack(LayerType type)
        {
            if (layers.Keys.Any(item => item.Type == type))
            {
                uint index = 1;
                var perimeterAnnotationLayerInfo = layers.Keys.FirstOrDefault(item => item.Type == LayerType.PerimeterAnnotationLayer);
                if (perimeterAnnotationLayerInfo != null)
                {
                    this.layers[perimeterAnnotationLayerInfo].Index = index++;
                }

                var currentLayerInfo = layers.Keys.First(item => item.Type == type);
                this.layers[currentLayerInfo].Index = index++;

                ResetLayersIndex(index, layers.Keys.Where(item => !item.Equals(currentLayerInfo) && !item.Equals(perimeterAnnotationLayerInfo) && item.Type != LayerType.Unknown).OrderBy(item => item.Type.GetPriority()));
                AddRemoveGraphicalListInLayerInfo(currentLayerInfo);
            }
        }

        /// <summary>
        /// Unlike BringLayerToTop, the other layers keep their current relative order. Example: A0
        /// B1 C2 D3 with B chosen gives A0 C1 D2 B3.
        /// </summary>
        internal void BringLayerToTopOnSelection(LayerType type, uint? ownerId)
        {
            if (layers.Keys.Any(item => item.Type == type && (ownerId == item.OwnerId)))
            {
                var currentLayerInfo = layers.Keys.First(item => item.Type == type && (ownerId == item.OwnerId));
                
                this.layers[currentLayerInfo].Index = (uint)(layers.Count - 1);

                var index = 0u;
                ResetLayersIndex(index, layers.Where(keyValue => !keyValue.Key.Equals(currentLayerInfo)).OrderBy(keyValue => keyValue.Value.Index).Select(keyValue => keyValue.Key));
                AddRemoveGraphicalListInLayerInfo(currentLayerInfo);
            }
        }
       
        /// <summary>
        /// If no layer matches the type and owner, the overload receives null and does nothing.
        /// </summary>
        public void ResetlayerOnSelection(LayerType layerType, uint? ownerId = null)
        {
            var layerInfo = layers.Keys.FirstOrDefault(item => item.Type == layerType && (item.OwnerId == ownerId));
            ResetlayerOnSelection(layerInfo);                   
        }

        /// <summary>
        /// Skipped while any visible shape in the layer is selected. The target index is the
        /// layer's position by type priority among layers of other types plus itself, so other
        /// owners' layers of the same type are not counted.
        /// </summary>
        public void ResetlayerOnSelection(LayerInfo layerInfo)
        {
            if (layerInfo != null && !IsAnyVisualSelected(layerInfo))
            {
                Layer layer = layers[layerInfo];
                int newIndex = layers.Values.Where(layer => layer.LayerInfo.Type != layerInfo.Type || layer.LayerInfo.Equals(layerInfo)).OrderBy(layer => layer.LayerInfo.Type.GetPriority())
                    .ToList().IndexOf(layers[layerInfo]);
                // The layer only moves down, never up. Example: indices 0..5 with this layer at 5
                // and newIndex 2. Layers at 2, 3 and 4 become 3, 4 and 5, and this layer becomes
                // 2. Layers at or above newIndex are all shifted.
                if (layer.Index > newIndex)
                {
                    LayersInOrder.ForEach((layer) =>
                    {
                        if (!layer.LayerInfo.Equals(layerInfo) && layer.Index >= newIndex)
                        {
                            layer.Index++;
                        }
                    });

                    this.layers[layerInfo].Index = (uint)newIndex;
                    ClearLayerOrderCache();
                }

                // Runs even when no index changed, so the layer's visible visuals are re-appended
                // on every call that passes the selection check.
                AddRemoveGraphicalListInLayerInfo(layerInfo);
            }
        }

        private bool IsAnyVisualSelected(LayerInfo layerInfo)
        {
            return this.layers[layerInfo].GetVisuals(LayerItemState.Visible).OfType<IDrawableShape>().Any(s => s.IsSelected);
        }

        /// <summary>
        /// Does nothing for a layer that is not On, so re-ordering a layer switched off never
        /// attaches its shapes.
        /// </summary>
        private void AddRemoveGraphicalListInLayerInfo(LayerInfo currentLayerInfo)
        {
            if(currentLayerInfo.LayerState == LayerState.On)
            {
                var visibleItemsInCurrentLayer = this.layers[currentLayerInfo].GetVisuals(LayerItemState.Visible);
                RemoveRangeInGraphicalList(visibleItemsInCurrentLayer);
                AddRangeInGraphicalList(visibleItemsInCurrentLayer);
            }
        }

        private void ClearLayerOrderCache()
        {
            this.layersInOrder = null;
        }

        private List<Layer> LayersInOrder
        {
            get
            {
                return layersInOrder ?? (layersInOrder = layers.Values.OrderBy(l => l.Index).ToList());
            }
        }

        /// <summary>
        /// Also called whenever a new layer is created, which replaces any order set by the
        /// bring-to-top or send-to-back methods with plain priority order.
        /// </summary>
        public void ResetLayerOrdering()
        {
            var index = 0U;
            ResetLayersIndex(index, layers.Keys.OrderBy(item => item.Type.GetPriority()));
        }

        /// <summary>
        /// A null selector throws NullReferenceException. Visuals are re-appended only for layers
        /// whose Index changed. Because OrderBy is stable, layers with equal keys keep dictionary
        /// order.
        /// </summary>
        public void ResetLayerOrderBy(Func<LayerType, uint> orderSelector)
        {
            if (orderSelector == null)
            {
                throw new NullReferenceException("Selector is null");
            }
            var index = 0U;
            foreach (LayerInfo info in layers.Keys.OrderBy(item => orderSelector(item.Type)))
            {

                uint previousIndex = layers[info].Index;
                uint newIndex = index++;
                this.layers[info].Index = newIndex;
                if (previousIndex != newIndex)
                {
                    AddRemoveGraphicalListInLayerInfo(info);
                }
            }

            ClearLayerOrderCache();
        }

        /// <summary>
        /// Assigns consecutive indices from startIndex in the order given; layers not in the
        /// sequence keep their Index. The cache is cleared afterwards.
        /// </summary>
        private void ResetLayersIndex(uint startIndex, IEnumerable<LayerInfo> layerInfos)
        {
            var indexCount = startIndex;
            foreach (LayerInfo info in layerInfos)
            {
                this.layers[info].Index = indexCount++;
            }

            ClearLayerOrderCache();
        }

        /// <summary>
        /// Uses the layer info without an owner; the layer is created if it does not exist yet.
        /// </summary>
        internal Layer GetLayer(LayerType layerType)
        {
            return GetLayer(GetLayerInfo(layerType));
        }

        /// <summary>
        /// Creating a layer subscribes to its LayerInfo and renumbers every layer by priority.
        /// </summary>
        private Layer GetLayer(LayerInfo layerInfo)
        {
            Layer retValue = null;
            if (layers.ContainsKey(layerInfo))
            {
                retValue = layers[layerInfo];
            }
            else
            {
                retValue = new Layer(layerInfo);
                layerInfo.PropertyChanged += LayerInfo_PropertyChanged;
                layers.Add(layerInfo, retValue);
                ResetLayerOrdering();
            }
            return retValue;
        }

       
        /// <summary>
        /// Reset Layer visibility based on its LayerState
        /// </summary>
        private void LayerInfo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Turning a layer On resets it and attaches its now-visible shapes. Turning it off
            // captures the visible shapes before Reset, so exactly the shapes shown until then are
            // deselected and detached.
            if(e.PropertyName == "LayerState")
            {
                LayerInfo layerInfo = sender as LayerInfo;
                if (layerInfo.LayerState == LayerState.On)
                {
                    this.layers[layerInfo].Reset();
                    AddRangeInGraphicalList(this.layers[layerInfo].GetVisuals(LayerItemState.Visible));
                }
                else
                {
                    var selectedDrawableShapesOnLayer = this.layers[layerInfo].GetVisuals(LayerItemState.Visible).ToList();
                    this.layers[layerInfo].Reset();

                    // Remove selection for all visuals in layer
                    RemoveSelectedShapesFromCanvas(selectedDrawableShapesOnLayer);
                    RemoveRangeInGraphicalList(selectedDrawableShapesOnLayer);
                }
            }
            else if(e.PropertyName == "IsDisposed")
            {
                // Only the subscription and the manager entry are dropped; the layer stays in this
                // controller's map.
                LayerInfo layerInfo = sender as LayerInfo;
                layerInfo.PropertyChanged -= LayerInfo_PropertyChanged;
                Singleton<LayerInfoManager>.Instance.Remove(layerInfo);
            }
        }

        /// <summary>
        /// Uses the canvas of the first shape for the whole batch; an empty sequence or a shape
        /// without a canvas leaves selection untouched.
        /// </summary>
        private void RemoveSelectedShapesFromCanvas(IEnumerable<IDrawableShape> drawableShapes)
        {
            if (drawableShapes.Count() > 0)
            {
                DrawingCanvas canvas = drawableShapes.First().GetParentDrawingCanvas();
                if (canvas != null)
                {
                    canvas.RemoveSelection(drawableShapes);
                }
            }
        }
        #region Internal Methods
        /// <summary>
        /// Each shape goes through the same checks as a single add, so shapes already attached are
        /// not added twice.
        /// </summary>
        internal void AddRangeInGraphicalList(IEnumerable<IDrawableShape> drawableShapes)
        {
            foreach (IDrawableShape shape in drawableShapes)
            {
                AddShapeInVisualCollection(shape);
            }
        }

        internal void RemoveRangeInGraphicalList(IEnumerable<IDrawableShape> drawableShapes)
        {
            foreach (IDrawableShape shape in drawableShapes)
            {
                RemoveShapeFromVisualCollection(shape);
            }
        }
        /// <summary>
        /// Only DrawingVisual shapes enter the visual collection. The Contains check matters
        /// because a visual that already has a parent cannot be added again.
        /// </summary>
        private void AddShapeInVisualCollection(IDrawableShape shape)
        {
            if (shape != null)
            {
                var visual = (shape as DrawingVisual);
                if (visual != null)
                {
                    if (!graphicsList.Contains(visual))
                    {
                        graphicsList.Add(visual);
                    }
                }

                // Opacity follows the handler currently selected on the canvas and is skipped when
                // none is selected.
                if (parentCanvas.SelectedHandler != null)
                {
                    Singleton<LayerOpacityManager>.Instance.SetOpactiyForCurrentMode(parentCanvas.SelectedHandler.GetHandlerTypeForOpacity(), shape);
                }

                // Each dependent shape is re-placed in its own layer and re-attached or detached
                // according to its own IsVisible.
                shape.DependentShapes.ToList().ForEach(dependentShape => ResetItemVisiblityInLayer(dependentShape));

                foreach (var uiElement in shape.GetAssociatedUIChildren())
                {
                    if (!uiElementsList.Contains(uiElement))
                        uiElementsList.Add(uiElement);
                    if (!parentCanvas.Children.Contains(uiElement))
                        parentCanvas.Children.Add(uiElement);
                }
                // An automation peer exists only if one was already created; its child cache is
                // reset so the accessibility tree picks up the changed children.
                var canvasAutomationPeer = parentCanvas.ExistingAutomationPeer as AutomationPeer;
                canvasAutomationPeer?.ResetChildrenCache();
            }
        }

        /// <summary>
        /// Dependent shapes are refreshed before the shape itself is detached. The cast here is to
        /// Visual, while attaching uses DrawingVisual.
        /// </summary>
        internal void RemoveShapeFromVisualCollection(IDrawableShape shape)
        {
            if (shape != null)
            {
                var visual = (shape as Visual);
                shape.DependentShapes.ToList().ForEach(dependentShape => ResetItemVisiblityInLayer(dependentShape));
                if (visual != null)
                {
                    if (graphicsList.Contains(visual))
                    {
                        graphicsList.Remove(visual);
                    }
                }

                foreach (var uiElement in shape.GetAssociatedUIChildren())
                {
                    if (uiElementsList.Contains(uiElement))
                        uiElementsList.Remove(uiElement);
                    if (parentCanvas.Children.Contains(uiElement))
                        parentCanvas.Children.Remove(uiElement);
                }
                var canvasAutomationPeer = parentCanvas.ExistingAutomationPeer as AutomationPeer;
                canvasAutomationPeer?.ResetChildrenCache();
            }
        }

        /// <summary>
        /// Moves the shape to the end of its type's ownerless layer, creating that layer if needed.
        /// The shape is then detached and re-attached only if IsVisible is true.
        /// </summary>
        internal void ResetItemVisiblityInLayer(IDrawableShape shape)
        {
            LayerInfo layerInfo = Singleton<LayerInfoManager>.Instance.GetLayerInfo(this.controllerType, shape.LayerType);
            Layer parentLayer = GetLayer(layerInfo);
            parentLayer.Remove(shape);
            parentLayer.Add(shape);
            RemoveShapeFromVisualCollection(shape);
            if (shape.IsVisible)
            {
                AddShapeInVisualCollection(shape);
            }
        }
        #endregion

        internal List<LayerInfo> GetLayerInfosInOrder()
        {
            return LayersInOrder.Select(layer => layer.LayerInfo).ToList();
        }

        /// <summary>
        /// Each new LayerInfo triggers ResetLayerOrdering, so the resulting order is by type
        /// priority. The list order only decides ties, through dictionary insertion order.
        /// </summary>
        internal void CreateLayersInOrder(List<LayerInfo> layerInfosInOrder)
        {
            foreach(LayerInfo info in layerInfosInOrder)
            {
                GetLayer(info);
            }
        }

        internal LayerInfo GetLayerInfo(LayerType layerType, ILayerOwner layerOwner = null)
        {
            return Singleton<LayerInfoManager>.Instance.GetLayerInfo(this.controllerType, layerType, layerOwner);
        } 
        /// <summary>
        /// The loop does not stop at a match, so the layer with the lowest Index that holds the
        /// shape wins; the result is null if no layer holds it.
        /// </summary>
        internal LayerInfo GetLayerInfo(IDrawableShape shape)
        {
            LayerInfo retVal = null;
            var layersInOrder = LayersInOrder;
            for (var i = layersInOrder.Count - 1; i >= 0; i-- )
            {
                var layer = layersInOrder[i];
                if (layer.GetVisuals(LayerItemState.All).Contains(shape))
                {
                    retVal = layer.LayerInfo;
                }
            }

            return retVal;
        }
        /// <summary>
        /// A permanent move changes the shape's LayerType. A temporary move to the shape's own type
        /// returns it to the position saved earlier, and any other type records that position
        /// first.
        /// </summary>
        internal void MoveToLayer(IDrawableShape shape, LayerType layerType, bool isPermanentMovement)
        {
            LayerInfo info = Singleton<LayerInfoManager>.Instance.GetLayerInfo(this.controllerType, layerType);
            if(isPermanentMovement)
            {
                MoveAndChangeLayerTypeInternal(shape, info);
            }
            else
            {
                if(shape.LayerType == info.Type)
                {
                    MoveToOriginalLayerInternal(shape, info);
                }
                else
                {
                    MoveToDifferentLayerInternal(shape, info);
                }
            }
        }

        private void MoveToDifferentLayerInternal (IDrawableShape shape, LayerInfo newLayerInfo)
        {
            // Only the first temporary move records a position, so a chain of moves still returns
            // to the original spot. A shape not found in its home layer gets no entry.
            if(!drawableShapeAndIndexMap.ContainsKey(shape))
            {
                LayerInfo layerInfo = Singleton<LayerInfoManager>.Instance.GetLayerInfo(this.controllerType, shape.LayerType);
                int itemIndex = GetLayer(layerInfo).IndexOf(shape);
                if (itemIndex != -1)
                {
                    drawableShapeAndIndexMap.Add(shape, itemIndex);
                }
            }
            Remove(shape);
            Add(shape, newLayerInfo);
        }

        private void MoveToOriginalLayerInternal(IDrawableShape shape, LayerInfo newLayerInfo)
        {
            Remove(shape);

            // -1 is passed to Insert when no position was recorded.
            int itemIndex = -1;
            if (drawableShapeAndIndexMap.ContainsKey(shape))
            {
                itemIndex = drawableShapeAndIndexMap[shape];
            }

            Insert(shape, itemIndex, newLayerInfo);

            drawableShapeAndIndexMap.Remove(shape);
        }

        private void MoveAndChangeLayerTypeInternal(IDrawableShape shape, LayerInfo newLayerInfo)
        {
            // RemoveFromLayer
            Remove(shape);
            // AddToLayer
            Add(shape, newLayerInfo);
            // ChangeLayerType.
            shape.LayerType = newLayerInfo.Type;
            // LayerType is set after Add, so Add relies on the explicit LayerInfo. Later temporary
            // moves compare against the new type. Any saved position no longer applies and is
            // dropped.
            drawableShapeAndIndexMap.Remove(shape);
        }

        /// <summary>
        /// Removes and re-adds the shape in every layer that holds it, moving it to the end of each
        /// layer's list. The canvas visual collection is not touched.
        /// </summary>
        internal void BringShapeToTopInParentLayer(IDrawableShape shape)
        {
            foreach (var layer in layers.Values.OrderByDescending(l => l.Index))
            {
                if (layer.GetVisuals(LayerItemState.All).Contains(shape))
                {
                    layer.Remove(shape);
                    layer.Add(shape);
                }
            }
        }

        #region IDisposable
        public void Dispose()
        {
            // Repeated calls do nothing once isDisposed is set.
            if (!isDisposed)
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    // The snapshot decouples the loop from any changes that disposing shapes makes
                    // to the layers. Hidden shapes are disposed too, because state All is used.
                    List<IDrawableShape> shapesToRemove = GetVisualCollection(LayerItemState.All).ToList();
                    foreach (var shape in shapesToRemove)
                    {
                        shape.Dispose();
                    }

                    Clear();
                    graphicsList = null;
                }
                isDisposed = true;
            }
        }
        #endregion

    }
}
