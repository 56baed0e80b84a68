/*
 * Turns WPF controls into drag sources through attached properties and runs each drag from
 * mouse-down to drop through one shared instance. Setting DragKey or DragSource registers a
 * container with its IDragSource in DragSourceCollection, and setting IsDragSource hooks the
 * container's preview mouse events to that instance. A mouse-down picks the item under the pointer
 * and makes its source current. Once the pointer has moved far enough and CanDrag allows it, a
 * mouse-move shows an adorner and runs the blocking WPF drag loop. Button release or the end of
 * that loop clears the state, and changes of the current source and of the in-progress flag are
 * published through the event messenger.
 */
#region Using
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Belridor.Gulliver.Infrastructure.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

using CoreSingleton = Belridor.Gulliver.CoreInfrastructure.Singleton<Belridor.Gulliver.UIFramework.WpfCore.Utils.ServiceLocator>;
#endregion

namespace Belridor.Gulliver.UIFramework.WpfCore.DragDropFramework
{
    /// <summary>
    /// All per-drag state lives in instance fields of the single Instance, so only one drag is
    /// tracked at a time across every registered control.
    /// </summary>
    public class DragManager
    {
        #region DragDropAttached Properties Implementation
        /// <summary>
        /// Any non-null value, false included, hooks the mouse handlers; only clearing the value
        /// back to null runs the removal path in IsDragSourceChanged.
        /// </summary>
        public static readonly DependencyProperty IsDragSourceProperty = DependencyProperty.RegisterAttached("IsDragSource",
                                                typeof(bool?),
                                                typeof(DragManager),
                                                new UIPropertyMetadata(null, new PropertyChangedCallback(IsDragSourceChanged)));


        /// <summary>
        /// Setting a key registers the element with a new DefaultDragSource, or gives the new key
        /// to the source it already has.
        /// </summary>
        public static readonly DependencyProperty DragKeyProperty = DependencyProperty.RegisterAttached("DragKey",
                                                typeof(Belridor.Gulliver.UIFramework.WpfCore.Events.DragDropCommunicationType),
                                                typeof(DragManager),
                                                new UIPropertyMetadata(null, new PropertyChangedCallback(DragKeyChanged)));


        /// <summary>
        /// Registers a caller-supplied IDragSource for the element, keeping the key of any source
        /// it replaces.
        /// </summary>
        public static readonly DependencyProperty DragSourceProperty = DependencyProperty.RegisterAttached("DragSource",
                                                typeof(IDragSource),
                                                typeof(DragManager),
                                                new UIPropertyMetadata(null, new PropertyChangedCallback(DragSourceChanged)));


        public static readonly DependencyProperty DragCursorProperty = DependencyProperty.RegisterAttached("DragCursor",
                                                       typeof(Cursor),
                                                       typeof(DragManager));


        /// <summary>
        /// When unset, GeAdornerParent falls back to the content of the main window.
        /// </summary>
        public static readonly DependencyProperty AdornerParentProperty = DependencyProperty.RegisterAttached("AdornerParent",
                                                      typeof(UIElement),
                                                      typeof(DragManager),
                                                      new UIPropertyMetadata(null));

        
        /// <summary>
        /// Template for a CustomAdorner built over the dragged data; without one, a DefaultAdorner
        /// over the pressed item container is used.
        /// </summary>
        public static readonly DependencyProperty DragDropAdornerProperty = DependencyProperty.RegisterAttached("DragDropAdorner",
                                                        typeof(DataTemplate),
                                                        typeof(DragManager),
                                                        new UIPropertyMetadata(null));


        /// <summary>
        /// Read from the control that raised the mouse move and applied to the adorner's Opacity
        /// when the drag starts.
        /// </summary>
        public static readonly DependencyProperty DragSourceOpacityProperty = DependencyProperty.RegisterAttached("DragSourceOpacity",
                                                        typeof(double),
                                                        typeof(DragManager),
                                                        new UIPropertyMetadata(100.0));


        /// <summary>
        /// Called with the DataContext of the pressed control; returning false cancels the drag
        /// before any adorner is shown.
        /// </summary>
        public static readonly DependencyProperty CanDragProperty = DependencyProperty.RegisterAttached("CanDrag",
                                                 typeof(CanDragDelegate),
                                                 typeof(DragManager),
                                                 new UIPropertyMetadata(null));


        /// <summary>
        /// Inherited down the tree with a default of true, so setting false on a panel blocks drags
        /// that start on anything inside it.
        /// </summary>
        public static readonly DependencyProperty IsDraggableProperty = DependencyProperty.RegisterAttached("IsDraggable",
                                                typeof(bool), typeof(DragManager),
                                                new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.Inherits));

        #region IsDragSourceProperty
        public static bool? GetIsDragSource(DependencyObject obj)
        {
            // Never returns null: an unset value comes back as false.
            return (obj.GetValue(IsDragSourceProperty) == null) ? false : (bool?)obj.GetValue(IsDragSourceProperty);
        }

        public static void SetIsDragSource(DependencyObject obj, bool? value)
        {
            obj.SetValue(IsDragSourceProperty, value);
        }

        private static void IsDragSourceChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var dropTarget = obj as FrameworkElement;
            if (dropTarget != null)
            {
                if (!object.Equals(e.NewValue, null))
                {
                    // The handlers belong to the shared Instance, so every source control feeds
                    // the same drag state.
                    dropTarget.PreviewMouseLeftButtonDown -= Instance.DragSource_PreviewMouseLeftButtonDown;
                    dropTarget.PreviewMouseLeftButtonUp -= Instance.DragSource_PreviewMouseLeftButtonUp;
                    dropTarget.PreviewMouseMove -= Instance.DragSource_PreviewMouseMove;
                    dropTarget.PreviewMouseLeftButtonDown += Instance.DragSource_PreviewMouseLeftButtonDown;
                    dropTarget.PreviewMouseLeftButtonUp += Instance.DragSource_PreviewMouseLeftButtonUp;
                    dropTarget.PreviewMouseMove += Instance.DragSource_PreviewMouseMove;
                    return;
                }

                dropTarget.PreviewMouseLeftButtonDown -= Instance.DragSource_PreviewMouseLeftButtonDown;
                dropTarget.PreviewMouseLeftButtonUp -= Instance.DragSource_PreviewMouseLeftButtonUp;
                dropTarget.PreviewMouseMove -= Instance.DragSource_PreviewMouseMove;

                #region Remove Adorner
                // Clearing the value removes any adorner still shown for the current source from
                // the layer found through the last pressed control, then drops the current source.
                if (Instance.dragSource != null)
                {
                    if (Instance.dragSource.AddAdorner)
                    {
                        if (Instance.dragSource.DragAdorner != null)
                        {
                            AdornerLayer.GetAdornerLayer(GeAdornerParent(Instance.originalSource as DependencyObject) as Visual).Remove(Instance.dragSource.DragAdorner);
                        }
                    }
                }
                #endregion
                Instance.ResetDragSource();
            }
        }
        #endregion

        #region Drag Key Support

        public static Belridor.Gulliver.UIFramework.WpfCore.Events.DragDropCommunicationType GetDragKey(DependencyObject obj)
        {
            return (Belridor.Gulliver.UIFramework.WpfCore.Events.DragDropCommunicationType)obj.GetValue(DragKeyProperty);
        }

        public static void SetDragKey(DependencyObject obj, Belridor.Gulliver.UIFramework.WpfCore.Events.DragDropCommunicationType value)
        {
            obj.SetValue(DragKeyProperty, value);
        }

        private static void DragKeyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var dragContainer = obj as FrameworkElement;
            if (dragContainer != null && !object.Equals(e.NewValue, null))
            {
                IDragSource dragSource = null;
                // A container that is already registered keeps its source object and only gets the
                // new key.
                if (Instance.DragSourceCollection.ContainsKey(dragContainer))
                {
                    dragSource = Instance.DragSourceCollection[dragContainer];
                    dragSource.DragSourceKey = (Belridor.Gulliver.UIFramework.WpfCore.Events.DragDropCommunicationType)e.NewValue;
                }
                else
                {
                    dragSource = new DefaultDragSource();
                    dragSource.DragSourceKey = (Belridor.Gulliver.UIFramework.WpfCore.Events.DragDropCommunicationType)e.NewValue;
                    // Loaded and Unloaded are hooked so the registration can be parked and
                    // restored as the element leaves and rejoins the visual tree.
                    AttachDragContainerEvent(dragContainer);
                    Instance.DragSourceCollection.Add(dragContainer, dragSource);
                }
            }
        }

        private static void AttachDragContainerEvent(FrameworkElement dragContainer)
        {
            // Removing first keeps repeated calls from stacking duplicate handlers.
            dragContainer.Loaded -= DragContainer_Loaded;
            dragContainer.Unloaded -= DragContainer_Unloaded;

            dragContainer.Unloaded += new RoutedEventHandler(DragContainer_Unloaded);
            dragContainer.Loaded += new RoutedEventHandler(DragContainer_Loaded);
        }

        private static void DragContainer_Unloaded(object sender, RoutedEventArgs e)
        {
            // The container and its source are parked under the element's hash code before the
            // live entry is removed; only the first pair parked for a hash code is kept, and later
            // unloads leave it unchanged.
            var hashCode = sender.GetHashCode();
            if (!UnloadedFrameworkElementCollection.ContainsKey(hashCode))
            {
                if (Instance.DragSourceCollection.ContainsKey(sender as FrameworkElement))
                {
                    UnloadedFrameworkElementCollection.Add(hashCode, new DragDropItemContainer<IDragSource>(sender as FrameworkElement, Instance.DragSourceCollection[sender as FrameworkElement]));
                }
            }
            Instance.DragSourceCollection.Remove(sender as FrameworkElement);
        }

        private static void DragContainer_Loaded(object sender, RoutedEventArgs e)
        {
            var hashCode = sender.GetHashCode();
            // The parked pair is restored only when no new registration for the element was made
            // while it was unloaded.
            if (UnloadedFrameworkElementCollection.ContainsKey(hashCode))
            {
                var dragContainer = sender as FrameworkElement;
                if (!Instance.DragSourceCollection.ContainsKey(dragContainer))
                {
                    var dropFrameworkElementItem = UnloadedFrameworkElementCollection[hashCode];
                    if (dropFrameworkElementItem.FrameworkElement != null)
                    {
                        if (!Instance.DragSourceCollection.ContainsKey(dragContainer))
                        {
                            Instance.DragSourceCollection.Add(dropFrameworkElementItem.FrameworkElement, dropFrameworkElementItem.Target);
                        }
                    }
                } 
                UnloadedFrameworkElementCollection.Remove(hashCode);
            }
        }

        /// <summary>
        /// Keyed by GetHashCode of the unloaded container; entries are removed when the element is
        /// loaded again.
        /// </summary>
        private static Dictionary<int, DragDropItemContainer<IDragSource>> unloadedFrameworkElementCollection;
        public static Dictionary<int, DragDropItemContainer<IDragSource>> UnloadedFrameworkElementCollection
        {
            get
            {
                if (unloadedFrameworkElementCollection == null)
                {
                    unloadedFrameworkElementCollection = new Dictionary<int, DragDropItemContainer<IDragSource>>();
                }
                return unloadedFrameworkElementCollection;
            }
        }

        #endregion

        #region DragSourceProperty
        public static IDragSource GetDragSource(DependencyObject obj)
        {
            return (IDragSource)obj.GetValue(DragSourceProperty);
        }

        public static void SetDragSource(DependencyObject obj, IDragSource value)
        {
            obj.SetValue(DragSourceProperty, value);
        }

        private static void DragSourceChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var dropTarget = obj as FrameworkElement;
            if (dropTarget != null && !object.Equals(e.NewValue, null))
            {
                if (Instance.DragSourceCollection.ContainsKey(dropTarget))
                {
                    //Replace Drag Source but with the same Drag Key
                    var dragSource = (IDragSource)e.NewValue;
                    // The replacement source inherits the key of the source it replaces.
                    var oldDragKey = Instance.DragSourceCollection[dropTarget].DragSourceKey;
                    if (oldDragKey != null)
                    {
                        dragSource.DragSourceKey = oldDragKey;
                    }
                    // Remove then Add replaces the entry, because Add alone throws on an existing
                    // key.
                    Instance.DragSourceCollection.Remove(dropTarget);
                    Instance.DragSourceCollection.Add(dropTarget, dragSource);
                }
                else
                {
                    Instance.DragSourceCollection.Add(dropTarget, (IDragSource)e.NewValue);
                }
                return;
            }
        }        
        #endregion

        #region DragCursorProperty
        public static Cursor GetDragCursor(DependencyObject obj)
        {
            return (Cursor)obj.GetValue(DragCursorProperty);
        }

        public static void SetDragCursor(DependencyObject obj, Cursor value)
        {
            obj.SetValue(DragCursorProperty, value);
        }
        #endregion

        #region AdornerParentProperty
        public static UIElement GeAdornerParent(DependencyObject obj)
        {
            var adornerParent = (UIElement)obj.GetValue(AdornerParentProperty);
            if (adornerParent == null)
            {
                // The fallback requires the main window to be a ContentControl whose content is a
                // UIElement; the casts throw otherwise.
                adornerParent = (UIElement)((ContentControl)Application.Current.MainWindow).Content;
            }
            return adornerParent;
        }

        public static void SetAdornerParent(DependencyObject obj, UIElement value)
        {
            obj.SetValue(AdornerParentProperty, value);
        }
        #endregion

        #region DragDropAdornerProperty
        public static DataTemplate GetDragDropAdorner(DependencyObject obj)
        {
            return (DataTemplate)obj.GetValue(DragDropAdornerProperty);
        }

        public static void SetDragDropAdorner(DependencyObject obj, DataTemplate value)
        {
            obj.SetValue(DragDropAdornerProperty, value);
        }
        #endregion

        #region DragSourceOpacityProperty
        public static double GetDragSourceOpacity(DependencyObject obj)
        {
            return (double)obj.GetValue(DragSourceOpacityProperty);
        }

        public static void SetDragSourceOpacity(DependencyObject obj, double value)
        {
            obj.SetValue(DragSourceOpacityProperty, value);
        }
        #endregion

        #region CanDragProperty
        public static CanDragDelegate GetCanDrag(DependencyObject obj)
        {
            return (CanDragDelegate)obj.GetValue(CanDragProperty);
        }

        public static void SetCanDrag(DependencyObject obj, CanDragDelegate value)
        {
            obj.SetValue(CanDragProperty, value);
        }
        #endregion

        #region IsDraggable
        public static void SetIsDraggable(UIElement element, bool value)
        {
            element.SetValue(IsDraggableProperty, value);
        }

        public static bool GetIsDraggable(UIElement element)
        {
            return Convert.ToBoolean(element.GetValue(IsDraggableProperty));
        }
        #endregion

        #endregion

        /// <summary>
        /// Looked up through the service locator singleton on every access rather than cached.
        /// </summary>
        private Belridor.Gulliver.UIFramework.WpfCore.Events.IUIEventMessenger EventMessenger
        {
            get { return CoreSingleton.Instance.GetEventMessenger(); }
        }

        /// <summary>
        /// Maps each registered container to the IDragSource that describes what it drags; created
        /// on first access.
        /// </summary>
        private Dictionary<FrameworkElement, IDragSource> dragSourceCollection;

        public Dictionary<FrameworkElement, IDragSource> DragSourceCollection
        {
            get
            {
                if (dragSourceCollection == null)
                {
                    dragSourceCollection = new Dictionary<FrameworkElement, IDragSource>();
                }
                return dragSourceCollection;
            }
        }

        /// <summary>
        /// The container that received the last left-button press.
        /// </summary>
        private FrameworkElement dragContainer;
        /// <summary>
        /// The item container under the pointer at that press, used as the visual of a
        /// DefaultAdorner.
        /// </summary>
        private FrameworkElement dragItem;

        private IDragSource dragSource;
        private static DragManager instance;

        public static DragManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DragManager();
                }
                return instance;
            }
        }

        /// <summary>
        /// The sender of the last left-button press; IsDragSource, CanDrag, DragDropAdorner,
        /// AdornerParent and DragCursor are all read from it when a drag starts.
        /// </summary>
        private object originalSource;

        #region Drag and Dragdrop Implementation
        /// <summary>
        /// Screen coordinates of the press, compared with later pointer positions to decide when
        /// the movement is large enough to start a drag.
        /// </summary>
        private Point startPosition;

        private bool dragInProgress;
        public bool IsDragInProgress
        {
            get
            {
                return dragInProgress;
            }
            private set
            {
                // A DragInProgress event carrying the new flag is published only when the value
                // changes, so repeated resets to false stay silent.
                if (dragInProgress != value)
                {
                    dragInProgress = value;
                    DragDropEventArgs e;
                    if (dragInProgress)
                    {
                        e = new DragDropEventArgs(Belridor.Gulliver.UIFramework.WpfCore.Events.DragDropCommunicationType.DragInProgress, new DragDropData(dragInProgress));
                    }
                    else
                    {
                        e = new DragDropEventArgs(Belridor.Gulliver.UIFramework.WpfCore.Events.DragDropCommunicationType.DragInProgress, new DragDropData(dragInProgress));
                    }
                    EventMessenger.PublishDragDropEvent<DragDropEvent>(e);
                }
            }
        }
        #endregion

        #region DragSource Property
        public IDragSource DragSource
        {
            get
            {
                return dragSource;
            }
            private set
            {
                if (dragSource != value)
                {
                    // ResetDragSource clears the old source's visual items and SourceObject and
                    // already stores the new value, so the data published below is the new
                    // source's SourceObject, or null when the source is cleared.
                    ResetDragSource(value);
                    object oldData = null;
                    if (dragSource != null)
                    {
                        oldData = dragSource.SourceObject;
                    }

                    var dragDropData = new DragDropData(oldData);
                    var dragDropEventArgs = new DragDropEventArgs(Belridor.Gulliver.UIFramework.WpfCore.Events.DragDropCommunicationType.SelectedDraggedItem, dragDropData);
                    EventMessenger.PublishDragDropEvent<DragDropEvent>(dragDropEventArgs);
                }
            }
        }
        #endregion

        #region DragSource_PreviewMouseLeftButtonDown
        private void DragSource_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Both fields are overwritten on every press, including presses on unregistered
            // senders.
            dragContainer = sender as FrameworkElement;
            originalSource = sender;
            if (dragContainer != null && DragSourceCollection.ContainsKey(dragContainer))
            {
                var visualSource = e.OriginalSource as Visual;
                // A press counts only if it lands on a UIElement whose inherited IsDraggable is
                // true.
                if (visualSource != null && GetIsDraggable(visualSource as UIElement))
                {
                    // A ListBoxItem sender is itself the item; any other registered container is
                    // cast to ItemsControl, and the item container that holds the pressed visual
                    // is looked up.
                    if (sender is ListBoxItem)
                    {
                        this.dragItem = sender as ListBoxItem;
                    }
                    else
                    {
                        this.dragItem = Utilities.GetItemContainer((ItemsControl)dragContainer, visualSource);
                    }
                }
                else
                {
                    this.dragItem = null;
                }
                // Only a press that found an item selects a source: its DataContext becomes the
                // payload, and the property setter publishes SelectedDraggedItem.
                if (this.dragItem != null)
                {
                    var dropObject = this.dragItem.DataContext;
                    var dragSource = DragSourceCollection[dragContainer];
                    dragSource.SourceObject = dropObject;
                    this.DragSource = dragSource;
                    this.startPosition = dragContainer.PointToScreen(e.GetPosition(dragContainer));
                }
            }
            else
            {
                // A loaded control marked IsDragSource true that was never given a DragKey or
                // DragSource throws on its first press.
                var dragSource = GetIsDragSource(sender as DependencyObject);
                var container = sender as FrameworkElement;
                if (dragSource != null && dragSource == true && container != null && container.IsLoaded)
                {
                    throw new NotImplementedException("Drag Source is not available for dragged control");
                }
            }
        }
        #endregion

        #region DragSource_PreviewMouseMove
        private void DragSource_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            //Added to remove the Drag Item if Left Button is not pressed. 
            //This is being done here since the DragManager does not receive the DragSource_PreviewMouseLeftButtonUp event 
            //if the Left Mouse Button is press, Drags the item somewhere out of the dragContainer and then release the mouse button.
            //Mouse messages are not sent outside the dragContainer 
            //Solution is to check the mouse button state in DragSource_PreviewMouseMove.
            if (e.LeftButton != MouseButtonState.Pressed && dragSource != null)
            {
                DragSource = null;
                IsDragInProgress = false;
                return;
            }

            // A drag starts only when a press has selected a source and no drag loop is already
            // running; the flag is set before DoDragDrop, so moves raised during the blocking loop
            // stop here.
            if (this.DragSource != null)
            {
                if (!IsDragInProgress && e.LeftButton == MouseButtonState.Pressed)
                {
                    var movementPoint = new Point(0, 0);
                    var element = sender as FrameworkElement;
                    if (element != null)
                    {
                        movementPoint = element.PointToScreen(e.GetPosition(sender as IInputElement));
                    }

                    // The check is made against the pressed control rather than the sender of this
                    // move.
                    var hasDraggableItem = GetIsDragSource(originalSource as DependencyObject);

                    if (hasDraggableItem != null && hasDraggableItem == true)
                    {
                        // Below the threshold nothing happens, and later moves check again against
                        // the same start position.
                        if (Utilities.IsMovementBigEnough(startPosition, movementPoint))
                        {
                            var canDrag = GetCanDrag(originalSource as DependencyObject);
                            if (canDrag != null && !canDrag(((FrameworkElement)originalSource).DataContext))
                            {
                                // A veto clears the source, which publishes SelectedDraggedItem,
                                // and leaves the flag false.
                                DragSource = null;
                                IsDragInProgress = false;
                                return;
                            }
                            IsDragInProgress = true;

                            if (DragSource.AddAdorner)
                            {
                                //Setup Adorner
                                var adornerTemplate = GetDragDropAdorner(originalSource as DependencyObject);
                                var adornerParent = GeAdornerParent(originalSource as DependencyObject);
                                if (adornerTemplate != null)
                                {
                                    DragSource.DragAdorner = new CustomAdorner(adornerParent, adornerTemplate, DragSource.SourceObject);
                                }
                                else
                                {
                                    DragSource.DragAdorner = new DefaultAdorner(adornerParent, dragItem);
                                }
                                // The cursor is stored on the source for the length of the drag,
                                // and ResetVisualItem clears it afterwards.
                                DragSource.DragCursor = GetDragCursor(originalSource as DependencyObject);
                                // The adorner parent must have an AdornerLayer above it in the
                                // tree for the Add below to work.
                                var layer = AdornerLayer.GetAdornerLayer(adornerParent as Visual);
                                layer.Add(DragSource.DragAdorner);
                                DragSource.DragAdorner.Opacity = GetDragSourceOpacity(sender as DependencyObject);
                            }
                            else
                            {
                                DragSource.DragAdorner = null;
                            }

                            // Blocks until the user drops or cancels, because WPF's DoDragDrop
                            // runs its own loop.
                            DoDragDrop_Start(e);

                            // remove the adorner from the adorner layer 
                            // (do not dispose the adorner. The adorner will be disposed when an dropTarget accepts the drop)
                            if (DragSource != null && DragSource.AddAdorner)
                            {
                                AdornerLayer.GetAdornerLayer(GeAdornerParent(originalSource as DependencyObject) as Visual).Remove(DragSource.DragAdorner);
                            }
                            UtilityFunctions.DoEventsV2();
                            UtilityFunctions.SetDefaultCursor();
                            
                            // Clearing through the property publishes SelectedDraggedItem with
                            // null data, and dropping the flag publishes DragInProgress false.
                            DragSource = null;
                            IsDragInProgress = false;
                        }
                    }
                }
            }
        }
        #endregion

        #region Drag Source PreviewMouseLeftButtonUp
        private void DragSource_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Release inside the container clears the source through ResetDragSource, not through
            // the property, so no SelectedDraggedItem event is published here.
            if (dragSource != null)
            {                
                ResetDragSource();
                dragItem = null;
                IsDragInProgress = false;
            }
        }
        #endregion

        #region DragSource GiveFeedback
        private void DragSource_GiveFeedback(object sender, GiveFeedbackEventArgs e)
        {

            if (dragSource.AddAdorner)
            {
                // The Win32 pointer position is in screen coordinates and is converted into the
                // adorned element's space, so the adorner follows the pointer while the drag loop
                // runs.
                var position = Utilities.Win32GetCursorPos();
                var adorner = dragSource.DragAdorner;
                adorner.SetMousePosition(((UIElement)adorner.AdornedElement).PointFromScreen(position));
            }
            // Forwarded only when the source asks for it; DragSourceBase's default throws, so such
            // sources must override it.
            if ((dragSource.DragSourceActions & DragSourceActions.GiveFeedback) != 0)
            {
                dragSource.DragSource_GiveFeedback(sender, e);
            }
        }
        #endregion

        private DragDropEffects DoDragDrop_Start(MouseEventArgs e)
        {
            var dragMovement = DragDropEffects.None;

            // A press inside a TextBox that has keyboard focus is left to the TextBox: the method
            // returns None without starting a drag.
            if (e.MouseDevice.Target is TextBox)
            {
                if ((e.MouseDevice.Target as TextBox).IsKeyboardFocusWithin)
                {
                    return dragMovement;
                }
            }

            var data = new DataObject();
            // The source fills the data object; DragSourceBase stores itself under the name of its
            // key.
            dragSource.SetData(ref data);

            bool addHandler = false;
            // The feedback handler is needed either to move the adorner or to forward feedback to
            // the source.
            if ((dragSource.DragSourceActions & DragSourceActions.GiveFeedback) != 0)
            {
                addHandler = true;
            }
            if (dragSource.AddAdorner)
            {
                addHandler = true;
            }

            GiveFeedbackEventHandler handler = null;
            if (addHandler)
            {
                handler =  new GiveFeedbackEventHandler(DragSource_GiveFeedback);
                // Attached to the container because the drag loop is started on it and raises
                // GiveFeedback there.
                dragContainer.GiveFeedback += handler;
            }
            
            try
            {
                // Any exception from the drag loop is swallowed and None is returned; the handler
                // is still detached afterwards.
                dragMovement = DragDrop.DoDragDrop(dragContainer, data, dragSource.AllowedEffects);
            }
            catch (Exception ) 
            { 
            }
            if (handler != null)
            {
                dragContainer.GiveFeedback -= handler;
            }

            return dragMovement;
        }

        public DragManager()
        {
        }

        /// <summary>
        /// Drops every registration and the current drag state; containers parked after unloading
        /// are kept.
        /// </summary>
        public void Clear()
        {
            if (dragSourceCollection != null)
            {
                dragSourceCollection.Clear();
            }
            ResetFields();
        }

        /// <summary>
        /// Unlike ResetDragSource, this also forgets the container, item and pressed control, and
        /// it publishes no events.
        /// </summary>
        private void ResetFields()
        {
            dragContainer = null;
            dragItem = null;
            originalSource = null;
            var d = dragSource as DragSourceBase;
            if (d != null )
            {
                d.ResetVisualItem();
                d.SourceObject = null;
            }
            dragSource = null;
        }

        /// <summary>
        /// The current drag state is reset first, even when the container is not registered; a
        /// registered source is handled as a DragSourceBase, and its visuals and payload are
        /// cleared before removal.
        /// </summary>
        public void RemoveElementsDragBindings(FrameworkElement container)
        {
            ResetFields();
            if (dragSourceCollection != null && dragSourceCollection.ContainsKey(container))
            {
                var source = dragSourceCollection[container] as DragSourceBase;
                source.ResetVisualItem();
                source.SourceObject = null;
                dragSourceCollection.Remove(container);
            }
        }

        #region ResetDragSource
        private void ResetDragSource()
        {
            ResetDragSource(null);
        }

        /// <summary>
        /// Clears the old source's adorner, cursor and payload when it is a DragSourceBase, then
        /// stores newValue; nothing is published, which is why the DragSource setter publishes for
        /// itself.
        /// </summary>
        private void ResetDragSource(IDragSource newValue)
        {
            var d = dragSource as DragSourceBase;
            if (d != null)
            {
                d.ResetVisualItem();
                d.SourceObject = null;
            }
            dragSource = newValue;
        }
        #endregion
    }
}
