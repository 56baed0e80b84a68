/*
 * Written for the build (the first commit names it and lacks it): the drop side of the drag and
 * drop framework, the counterpart of DragManager. An element given a DropTarget (IDropTarget) or a
 * HoverTarget (IHoverTarget) accepts drops, and its DragEnter, DragOver, Drop and DragLeave events
 * go to the target's handlers that its DropTargetActions or HoverTargetActions choose.
 * RemoveElementsDropBindings unhooks one element, Clear unhooks them all. CanHover vetoes hovering
 * per item; IsAllowDragDropAcrossControl lets a drop target scroll the lists it lies in.
 */
using System.Windows;

namespace Belridor.Gulliver.UIFramework.WpfCore.DragDropFramework
{
    /// <summary>
    /// Connects drag events on elements to handlers of drop and hover targets, and can disconnect
    /// them again. Setting DropTarget or HoverTarget on a FrameworkElement calls Hook for each of
    /// the four drag events. Hook adds a handler only when the target's action flags ask for that
    /// event, and records it in the bindings dictionary of the single shared instance. The callback
    /// then sets AllowDrop. RemoveElementsDropBindings removes an element's recorded handlers, and
    /// Clear repeats that for every recorded element. CanHover and IsAllowDragDropAcrossControl are
    /// only stored, with no change callback.
    /// </summary>
    public class DropManager
    {
        public static readonly DependencyProperty DropTargetProperty = DependencyProperty.RegisterAttached(
            "DropTarget", typeof(IDropTarget), typeof(DropManager), new UIPropertyMetadata(null, OnDropTargetChanged));

        public static readonly DependencyProperty HoverTargetProperty = DependencyProperty.RegisterAttached(
            "HoverTarget", typeof(IHoverTarget), typeof(DropManager), new UIPropertyMetadata(null, OnHoverTargetChanged));

        public static readonly DependencyProperty CanHoverProperty = DependencyProperty.RegisterAttached(
            "CanHover", typeof(CanHoverDelegate), typeof(DropManager), new UIPropertyMetadata(null));

        public static readonly DependencyProperty IsAllowDragDropAcrossControlProperty = DependencyProperty.RegisterAttached(
            "IsAllowDragDropAcrossControl", typeof(bool), typeof(DropManager), new UIPropertyMetadata(false));

        /// <summary>
        /// Created on first use by Instance, and that one object holds the bindings of every
        /// element.
        /// </summary>
        private static DropManager instance;

        /// <summary>The elements hooked up, each with the handlers it was given.</summary>
        private readonly Dictionary<FrameworkElement, List<(RoutedEvent Event, DragEventHandler Handler)>> bindings = new();

        private DropManager()
        {
        }

        /// <summary>
        /// The change callbacks are static, so they reach the shared bindings through this
        /// property.
        /// </summary>
        public static DropManager Instance => instance ??= new DropManager();

        public static IDropTarget GetDropTarget(DependencyObject obj) => (IDropTarget)obj.GetValue(DropTargetProperty);

        public static void SetDropTarget(DependencyObject obj, IDropTarget value) => obj.SetValue(DropTargetProperty, value);

        public static IHoverTarget GetHoverTarget(DependencyObject obj) => (IHoverTarget)obj.GetValue(HoverTargetProperty);

        public static void SetHoverTarget(DependencyObject obj, IHoverTarget value) => obj.SetValue(HoverTargetProperty, value);

        public static CanHoverDelegate GetCanHover(DependencyObject obj) => (CanHoverDelegate)obj.GetValue(CanHoverProperty);

        public static void SetCanHover(DependencyObject obj, CanHoverDelegate value) => obj.SetValue(CanHoverProperty, value);

        public static bool GetIsAllowDragDropAcrossControl(DependencyObject obj) => (bool)obj.GetValue(IsAllowDragDropAcrossControlProperty);

        public static void SetIsAllowDragDropAcrossControl(DependencyObject obj, bool value) => obj.SetValue(IsAllowDragDropAcrossControlProperty, value);

        /// <summary>Unhooks the element from its drop and hover targets.</summary>
        public void RemoveElementsDropBindings(FrameworkElement element)
        {
            // Remove with out takes the handler list and drops the key in one step. A null
            // element, or one that was never hooked or is already removed, does nothing.
            if (element != null && bindings.Remove(element, out var handlers))
            {
                foreach (var (routedEvent, handler) in handlers)
                {
                    element.RemoveHandler(routedEvent, handler);
                }
            }
        }

        /// <summary>Unhooks every element.</summary>
        public void Clear()
        {
            // The keys are copied first because RemoveElementsDropBindings removes from the
            // dictionary, and changing a dictionary while enumerating its Keys throws
            // InvalidOperationException.
            foreach (FrameworkElement element in bindings.Keys.ToList())
            {
                RemoveElementsDropBindings(element);
            }
        }

        private static void OnDropTargetChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            // Only a FrameworkElement with a non-null IDropTarget as the new value is hooked; any
            // other change is ignored.
            if (obj is FrameworkElement element && e.NewValue is IDropTarget target)
            {
                DropTargetActions actions = target.DropTargetActions;
                // Each line tests one flag. With actions = DragEnter | Drop, handlers go on
                // DragEnter and Drop, while DragOver and DragLeave get none.
                Instance.Hook(element, DragDrop.DragEnterEvent, (actions & DropTargetActions.DragEnter) != 0, target.DropTarget_DragEnter);
                Instance.Hook(element, DragDrop.DragOverEvent, (actions & DropTargetActions.DragOver) != 0, target.DropTarget_DragOver);
                Instance.Hook(element, DragDrop.DropEvent, (actions & DropTargetActions.Drop) != 0, target.DropTarget_Drop);
                Instance.Hook(element, DragDrop.DragLeaveEvent, (actions & DropTargetActions.DragLeave) != 0, target.DropTarget_DragLeave);
                // Without AllowDrop the element raises no drop events, so the hooked handlers
                // would never run.
                element.AllowDrop = true;
            }
        }

        private static void OnHoverTargetChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj is FrameworkElement element && e.NewValue is IHoverTarget target)
            {
                // Hover handlers go into the same bindings entry as any drop handlers on the
                // element, so one RemoveElementsDropBindings call unhooks both kinds.
                HoverTargetActions actions = target.HoverTargetActions;
                Instance.Hook(element, DragDrop.DragEnterEvent, (actions & HoverTargetActions.DragEnter) != 0, target.HoverTarget_DragEnter);
                Instance.Hook(element, DragDrop.DragOverEvent, (actions & HoverTargetActions.DragOver) != 0, target.HoverTarget_DragOver);
                Instance.Hook(element, DragDrop.DropEvent, (actions & HoverTargetActions.Drop) != 0, target.HoverTarget_Drop);
                Instance.Hook(element, DragDrop.DragLeaveEvent, (actions & HoverTargetActions.DragLeave) != 0, target.HoverTarget_DragLeave);
                element.AllowDrop = true;
            }
        }

        private void Hook(FrameworkElement element, RoutedEvent routedEvent, bool wanted, DragEventHandler handler)
        {
            // An unwanted event adds nothing. An element whose target wants no events therefore
            // never gets a bindings entry, though AllowDrop is still set on it.
            if (!wanted)
            {
                return;
            }
            if (!bindings.TryGetValue(element, out var handlers))
            {
                handlers = new();
                bindings.Add(element, handlers);
            }
            // This AddHandler overload does not pass handledEventsToo, so the handler is skipped
            // when an earlier handler has already marked the event handled.
            element.AddHandler(routedEvent, handler);
            // Each event is stored with its handler so that RemoveHandler can later remove that
            // exact handler from that exact event.
            handlers.Add((routedEvent, handler));
        }
    }
}
