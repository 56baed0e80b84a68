/*
 * Keeps one drawing layer's visuals in two ordered lists, one visible and one hidden, and moves
 * each shape between them based on LayerInfo.LayerState and the shape's AreAllDependeeVisible. Add
 * and Insert first set the shape's IsVisible, then put the shape and its associated UI children
 * together in the matching list, subscribe to its PropertyChanged and notify LayerInfo. Remove and
 * IndexOf choose a list by the shape's current IsVisible, so that flag must match the list the
 * shape is in. Reset, MakeAllItemVisible and HideAllItemsExcept move visuals between the lists
 * without notifying. A shape that reports IsDisposed is dropped from both lists.
 */
namespace Belridor.Gulliver.FloorPlan.Drawing.Layers
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;

    using Belridor.Gulliver.DomainObjects.FloorPlan;
    using Belridor.Gulliver.FloorPlan.Drawing.Shapes;

    public class Layer
    {
        /// <summary>
        /// Holds each visible shape followed directly by its associated UI children; ElementAt and
        /// TryGetElementAtOrBeyond index into this list only.
        /// </summary>
        private readonly List<Visual> orderedVisibleVisualList = new List<Visual>();
        private readonly List<Visual> orderedHiddenVisualList = new List<Visual>();

        public LayerInfo LayerInfo { get; set; }

        public int VisibleItemsCount
        {
            get
            {
                return this.orderedVisibleVisualList.Count;
            }
        }

        public uint Index { get; set; }

        public Layer(LayerInfo layerInfo)
        {
            this.LayerInfo = layerInfo;
        }

        /// <summary>
        /// Return immutable sequences of all visuals currently being in layer
        /// </summary>
        public IEnumerable<IDrawableShape> GetVisuals(LayerItemState itemState = LayerItemState.All)
        {
            // A new list is built on every call, so later changes to the layer do not show in the
            // returned collection. OfType drops associated children that are not IDrawableShape.
            // For All, visible shapes come before hidden ones, and an unlisted state value gives
            // an empty collection.
            List<IDrawableShape> drawableShapes = new List<IDrawableShape>();

            switch (itemState)
            {
                case LayerItemState.All:
                    drawableShapes.AddRange(this.orderedVisibleVisualList.OfType<IDrawableShape>());
                    drawableShapes.AddRange(this.orderedHiddenVisualList.OfType<IDrawableShape>());
                    break;
                case LayerItemState.Visible:
                    drawableShapes.AddRange(this.orderedVisibleVisualList.OfType<IDrawableShape>());
                    break;
                case LayerItemState.Hidden:
                    drawableShapes.AddRange(this.orderedHiddenVisualList.OfType<IDrawableShape>());
                    break;
            }
            return new ReadOnlyCollection<IDrawableShape>(drawableShapes);
        }

        /// <summary>
        /// Add the element to the end of layers visuals list.
        /// </summary>
        public void Add(IDrawableShape drawableShape)
        {
            // If layer has state as ignore, all drawableShapes added to it must be hidden to user.
            // Also change visibility of  drawableShape based on state of all other visuals is drawableShape is depending on.
            drawableShape.IsVisible = this.LayerInfo.LayerState == LayerState.On && drawableShape.AreAllDependeeVisible ? true : false;

            // A shape that is not a Visual still has its IsVisible set here but is never stored or
            // reported.
            Visual childVisual = drawableShape as Visual;
            if (childVisual != null)
            {
                var associatedVisualList = drawableShape.IsVisible ? this.orderedVisibleVisualList : this.orderedHiddenVisualList;

                // Only the list chosen by the new visibility is checked, so a repeated Add of a
                // shape already in that list does nothing and raises no notification.
                if (!associatedVisualList.Contains(childVisual))
                {
                    // Keep list in ascending order so sequence in which visual are added to layer remains same across all layers
                    associatedVisualList.Add(childVisual);

                    /* Some shapes contains associated visual elements (mostly Labels). Add them to layer visuals list. Following
                    *  will ensure that when parent is rotated to custom angle, it updates the associated labels position bcoz of
                    *  rotation. */
                    associatedVisualList.AddRange(drawableShape.GetAssociatedUIChildren());

                    // Passing false removes any existing subscription before adding it, so the
                    // handler is attached once no matter how often the shape is hooked.
                    this.HookPropertyChange(childVisual, this.ChildVisual_PropertyChanged, false);
                    this.LayerInfo.LayerItemCollectionChanged(this, NotifyCollectionChangedAction.Add, drawableShape);
                }
            }
        }

        /// <summary>
        /// Insert the element to the index location of layers visuals list.
        /// </summary>
        public void Insert(IDrawableShape drawableShape, int index)
        {
            // if layer has state as ignore, all drawableShapes added to it must be hidden.
            // Also change visibility of drawableShape based on state of all other visuals is drawableShape is depending on.
            drawableShape.IsVisible = this.LayerInfo.LayerState == LayerState.On && drawableShape.AreAllDependeeVisible ? true : false;

            Visual childVisual = drawableShape as Visual;
            if (childVisual != null)
            {
                var associatedVisualList = drawableShape.IsVisible ? this.orderedVisibleVisualList : this.orderedHiddenVisualList;

                if (!associatedVisualList.Contains(childVisual))
                {
                    // Keep list in ascending order so sequence in which visual are added to layer remains same across all layers
                    index = index < 0 || index > associatedVisualList.Count ? associatedVisualList.Count : index;
                    associatedVisualList.Insert(index, childVisual);

                    /* Some shapes contains associated visual elements (mostly Labels). Add them to layer visuals list. Following
                    *  will ensure that when parent is rotated to custom angle, it updates the associated labels position bcoz of
                    *  rotation. */
                    associatedVisualList.InsertRange(index + 1, drawableShape.GetAssociatedUIChildren());

                    this.HookPropertyChange(childVisual, this.ChildVisual_PropertyChanged, false);
                    this.LayerInfo.LayerItemCollectionChanged(this, NotifyCollectionChangedAction.Add, drawableShape);
                }
            }
        }

        /// <summary>
        /// Removes the drawableShapes child visuals. Return flag indicating whether the visual was removed from layer or not.
        /// </summary>
        public bool Remove(IDrawableShape drawableShape)
        {
            bool isVisualRemoved = false;
            Visual childVisual = drawableShape as Visual;
            if (childVisual != null)
            {
                // If IsVisible changed after the shape was added, the shape is looked for in the
                // wrong list, and the method returns false without changing anything.
                var associatedVisualList = drawableShape.IsVisible ? this.orderedVisibleVisualList : this.orderedHiddenVisualList;

                if (associatedVisualList.Contains(childVisual))
                {
                    associatedVisualList.Remove(childVisual);
                    foreach (UIElement item in drawableShape.GetAssociatedUIChildren())
                    {
                        associatedVisualList.Remove(item);
                    }

                    // Marking the shape hidden means a repeated Remove looks in the hidden list,
                    // where the shape is not found, and returns false.
                    drawableShape.IsVisible = false;
                    isVisualRemoved = true;
                    // Passing true only unsubscribes, so later IsDisposed events from the removed
                    // shape are ignored.
                    this.HookPropertyChange(childVisual, this.ChildVisual_PropertyChanged, true);
                    this.LayerInfo.LayerItemCollectionChanged(this, NotifyCollectionChangedAction.Remove, drawableShape);
                }
            }

            return isVisualRemoved;
        }

        /// <summary>
        /// Reapply the visibility of all visuals based on the state of layer.
        /// </summary>
        public void Reset()
        {
            // Check the state of layer. For normal state, all the drawable items must be visible.
            if (this.LayerInfo.LayerState == LayerState.On)
            {
                // Only hidden shapes whose dependees are all visible are moved; the rest stay
                // hidden.
                this.MakeAllItemVisible();
            }
            else
            {
                // Every visible visual, including associated children, is appended to the hidden
                // list in its current order, and IsVisible is cleared on those that are shapes.
                // The list is cleared afterwards because List.ForEach throws if its own list is
                // changed while it runs.
                this.orderedVisibleVisualList.ForEach(visual =>
                    {
                        this.orderedHiddenVisualList.Add(visual);
                        IDrawableShape drawableShape = visual as IDrawableShape;
                        if (drawableShape != null)
                        {
                            drawableShape.IsVisible = false;
                        }
                    });
                this.orderedVisibleVisualList.Clear();
            }
        }

        /// <summary>
        /// Get the visual element at specified index 
        /// </summary>
        public Visual ElementAt(int index)
        {
            Visual element = null;
            // Out-of-range indexes return null, and hidden visuals are never returned.
            if (index >= 0 && index < this.VisibleItemsCount)
            {
                element = this.orderedVisibleVisualList[index];
            }

            return element;
        }

        /// <summary>
        /// Try get the specified index visual from layer. If the index is beyond the visible visuals list
        /// the call will return false with result index (adjusted to number of visible item) could be used
        /// to call the next layer.
        /// </summary>
        internal bool TryGetElementAtOrBeyond(ref int index, out Visual visual)
        {
            // Lets a caller walk several layers as if their visible items formed one sequence.
            int visibleItemscount = this.orderedVisibleVisualList.Count;

            visual = null;
            // A negative index reaches the list indexer, which throws ArgumentOutOfRangeException.
            if (index < visibleItemscount)
            {
                visual = this.orderedVisibleVisualList[index];
                return true;
            }
            else
            {
                // For example, index 5 on a layer with 3 visible visuals becomes 2, and the method
                // returns false so that the next layer is asked for its position 2.
                index = index - visibleItemscount;
                return false;
            }
        }

        /// <summary>
        /// Return the index of shape being in layer visuals list.
        /// </summary>
        public int IndexOf(IDrawableShape shape)
        {
            // Throws InvalidCastException if the shape is not a Visual. Hidden and visible shapes
            // are indexed separately, and -1 means the shape is not in the list its IsVisible
            // points to.
            var visual = (Visual)shape;
            if (shape.IsVisible == false)
            {
                return this.orderedHiddenVisualList.IndexOf(visual);
            }
            else
            {
                return this.orderedVisibleVisualList.IndexOf(visual);
            }
        }

        /// <summary>
        /// Clear all the visual list from layer.
        /// </summary>
        public void Clear()
        {
            // Unsubscribes every stored visual, including associated children; objects without
            // INotifyPropertyChanged are skipped inside HookPropertyChange.
            foreach (Visual item in this.orderedVisibleVisualList)
            {
                this.HookPropertyChange(item, this.ChildVisual_PropertyChanged, true);
            }
            this.orderedVisibleVisualList.Clear();

            foreach (Visual item in this.orderedHiddenVisualList)
            {
                this.HookPropertyChange(item, this.ChildVisual_PropertyChanged, true);
            }
            this.orderedHiddenVisualList.Clear();
            // A single Reset notification with a null item is raised instead of one Remove per
            // shape.
            this.LayerInfo.LayerItemCollectionChanged(this, NotifyCollectionChangedAction.Reset, null);
        }

        /// <summary>
        /// Make all the visual elements of layer visible.
        /// </summary>
        internal void MakeAllItemVisible()
        {
            // Iterates over a copy because the loop removes from the hidden list. A moved shape is
            // appended to the end of the visible list with its children right after it, so the
            // shape-then-children grouping is kept. Hidden children that are not shapes move only
            // with their parent, and no notification is raised.
            this.orderedHiddenVisualList.ToList().ForEach(visual =>
                {
                    var drawableItem = visual as IDrawableShape;
                    if (drawableItem != null && drawableItem.AreAllDependeeVisible)
                    {
                        this.orderedHiddenVisualList.Remove(visual);
                        this.orderedVisibleVisualList.Add(visual);
                        foreach (UIElement item in drawableItem.GetAssociatedUIChildren())
                        {
                            this.orderedHiddenVisualList.Remove(item);
                            this.orderedVisibleVisualList.Add(item);
                        }

                        // IsVisible is set only after the move, matching the list the shape is now
                        // in, so a later Remove or IndexOf finds it.
                        drawableItem.IsVisible = true;
                    }
                });
        }

        /// <summary>
        /// Hide all the visual elements of layer except these one specified as input.
        /// </summary>
        internal void HideAllItemsExcept(IEnumerable<IDrawableShape> shapes)
        {
            // Hide only if layer state is set to nornmal.
            if (this.LayerInfo.LayerState == LayerState.On)
            {
                // A copy is taken so items can be removed from the visible list inside the loop.
                // For a non-Normal layer nothing happens, since Add and Reset already keep its
                // shapes hidden.
                var visibleItems = this.orderedVisibleVisualList.OfType<IDrawableShape>().ToList();
                foreach (IDrawableShape item in visibleItems)
                {
                    // Uses Enumerable.Contains, which enumerates the given shapes again for every
                    // visible item. Hidden items are appended to the end of the hidden list.
                    if (!shapes.Contains(item))
                    {
                        item.IsVisible = false;
                        this.orderedHiddenVisualList.Add(item as Visual);
                        this.orderedVisibleVisualList.Remove(item as Visual);
                        foreach (UIElement child in item.GetAssociatedUIChildren())
                        {
                            this.orderedVisibleVisualList.Remove(child);
                            this.orderedHiddenVisualList.Add(child);
                        }
                    }
                }
            }
        }

        private void ChildVisual_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only IsDisposed changes matter. The sender is removed from whichever list holds it,
            // and LayerInfo is not notified.
            if (e.PropertyName == nameof(IDrawableShape.IsDisposed))
            {
                var childVisual = (Visual)sender;
                var disposedShape = sender as IDrawableShape;
                if (disposedShape != null)
                {
                    foreach (UIElement item in disposedShape.GetAssociatedUIChildren())
                    {
                        this.orderedVisibleVisualList.Remove(item);
                        this.orderedHiddenVisualList.Remove(item);
                    }
                }

                if (this.orderedVisibleVisualList.Contains(childVisual))
                {
                    this.orderedVisibleVisualList.Remove(childVisual);
                }

                if (this.orderedHiddenVisualList.Contains(childVisual))
                {
                    this.orderedHiddenVisualList.Remove(childVisual);
                }

                // Unsubscribing here stops the disposed shape from holding this layer's handler.
                this.HookPropertyChange(childVisual, this.ChildVisual_PropertyChanged, true);
            }
        }

        private void HookPropertyChange(object childVisual, PropertyChangedEventHandler handler, bool isOnlyUnhookEventHandler)
        {
            var propertyChangeObject = childVisual as INotifyPropertyChanged;
            if (propertyChangeObject != null)
            {
                // Removing a handler that was never attached does nothing, which lets Add and
                // Insert always remove before adding.
                propertyChangeObject.PropertyChanged -= handler;
                if (!isOnlyUnhookEventHandler)
                {
                    propertyChangeObject.PropertyChanged += handler;
                }
            }
        }
    }
}
