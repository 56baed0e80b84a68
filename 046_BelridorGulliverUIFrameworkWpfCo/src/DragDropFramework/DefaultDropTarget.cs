/*
 * Acts as the receiving side of a list drag. On enter, over and leave it tracks the ItemsControl
 * under the mouse, asks the base class whether the position is valid, and keeps an insertion-line
 * adorner in step with the mouse. Those three handlers act only when the drag data holds an entry
 * under DropTargetKey, so other drags pass through them. On drop it gathers the container's
 * DataContext, the source object, the item under the mouse and the before/after flag, and
 * publishes them as a drag-drop event through the service locator's event messenger. While the
 * mouse is over the list, it scrolls one line at a time near the edges.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.UIFramework.WpfCore.DragDropFramework
{
    /// <summary>
    /// Default Drop Target Class
    /// </summary>
    public class DefaultDropTarget : DropTargetBase, IDropTarget
    {
        /// <summary>
        /// Method to Perform Scroll
        /// </summary>
        /// <param name="o">Dependency Object</param>
        /// <param name="e">Drag Event args</param>
        /// <param name="scrollParentContainer">If to scroll parent container</param>
        protected static void Scroll(DependencyObject o, DragEventArgs e, bool scrollParentContainer)
        {
            // The search starts with the first ScrollViewer inside o. When asked to, and when o
            // allows cross-control drag, the loop climbs through enclosing ItemsControls to find a
            // visible scroller with a scroll bar.
            var scroller = Utilities.GetFirstVisualDescendent(typeof(ScrollViewer), o) as ScrollViewer;
            var isAllowDragDropAcrossControl = (bool)o.GetValue(DropManager.IsAllowDragDropAcrossControlProperty);
            if (scrollParentContainer && isAllowDragDropAcrossControl)
            {
                DependencyObject parentItemsControl = Utils.UtilityFunctions.FindParent<ItemsControl>(o);
                // The loop ends at the first visible scroller that shows at least one scroll bar,
                // when no enclosing ItemsControl is left, or once an ItemsControl on the way
                // forbids cross-control drag.
                while ((scroller == null || !scroller.IsVisible || scroller.ComputedVerticalScrollBarVisibility != Visibility.Visible && scroller.ComputedHorizontalScrollBarVisibility != Visibility.Visible) && parentItemsControl != null && isAllowDragDropAcrossControl)
                {
                    scroller = Utils.UtilityFunctions.FindVisualElementInParentTree<ScrollViewer>(parentItemsControl);
                    // The flag is read from the ItemsControl whose scroller was just taken. A
                    // container that forbids cross-control drag therefore still supplies its
                    // scroller, but it ends the climb.
                    isAllowDragDropAcrossControl = parentItemsControl != null && (bool)parentItemsControl.GetValue(DropManager.IsAllowDragDropAcrossControlProperty);
                    parentItemsControl = Utils.UtilityFunctions.FindParent<ItemsControl>(parentItemsControl);
                }
            }

            if (scroller != null)
            {
                var mousePos = e.GetPosition(scroller);
                // The edge band is three times the font size, capped at half the height. For
                // example, FontSize 12 and ActualHeight 50 give min(36, 25) = 25 pixels. The same
                // width is used for the left and right edges.
                var vbarDirtyRange = Math.Min(scroller.FontSize * 3, scroller.ActualHeight / 2);

                // Each call scrolls in at most one direction, checked in the order right, left,
                // down, up, and only while the offset can still move that way. Because DragOver
                // calls this on every move, scrolling goes on while the mouse stays in the band.
                if (mousePos.X >= scroller.ActualWidth - vbarDirtyRange && scroller.HorizontalOffset < scroller.ExtentWidth - scroller.ViewportWidth)
                {
                    scroller.LineRight();
                }
                else if (mousePos.X < vbarDirtyRange && scroller.HorizontalOffset > 0)
                {
                    scroller.LineLeft();
                }
                else if (mousePos.Y >= scroller.ActualHeight - vbarDirtyRange && scroller.VerticalOffset < scroller.ExtentHeight - scroller.ViewportHeight)
                {
                    scroller.LineDown();
                }
                else if (mousePos.Y < vbarDirtyRange && scroller.VerticalOffset > 0)
                {
                    scroller.LineUp();
                }
            }
        }

        /// <summary>
        /// Method to Perform Scroll
        /// </summary>
        /// <param name="o">Dependency Object</param>
        /// <param name="e">Drag Event args</param>
        protected static void Scroll(DependencyObject o, DragEventArgs e)
        {
            // DragOver uses this overload, so the climb to parent scrollers never runs from within
            // this class.
            Scroll(o, e, false);
        }

        /// <summary>
        /// Method to Perform Drag Enter
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Drag Event args</param>
        public override void DropTarget_DragEnter(object sender, DragEventArgs e)
        {
            // The entered ItemsControl is stored before the data check, so it is updated for any
            // drag, foreign ones included.
            if (sender is ItemsControl itemsControl)
            {
                targetContainer = itemsControl;
            }
            else
            {
                targetContainer = Utilities.FindAncestor(typeof(ItemsControl), sender as System.Windows.Media.Visual) as ItemsControl;
            }

            // The data is looked up under the string form of DropTargetKey. The result of
            // DecideDropTarget is not checked here; DragOver decides on each move whether Move or
            // None applies.
            if (e.Data.GetData(DropTargetKey.ToString()) != null)
            {
                DecideDropTarget(e);

                CreateLineAdorner();
                e.Effects = DragDropEffects.Move;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Method to Perform Drag Over
        /// </summary>
        /// <param name="sender">Sender object </param>
        /// <param name="e">Drag Event args</param>
        public override void DropTarget_DragOver(object sender, DragEventArgs e)
        {
            if (e.Data.GetData(DropTargetKey.ToString()) != null)
            {
                // When the base class accepts the position, the insertion line follows the mouse
                // and the list may scroll. Otherwise, None refuses the drop at this spot. The
                // event is marked handled either way, which stops its routing here.
                if (DecideDropTarget(e))
                {
                    UpdateLineAdornerPosition();
                    e.Effects = DragDropEffects.Move;
                    Scroll((DependencyObject)sender, e);
                }
                else
                {
                    e.Effects = DragDropEffects.None;
                }

                e.Handled = true;
            }
        }

        /// <summary>
        /// Method to Perform Drag Leave operation
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Drag Event args</param>
        public override void DropTarget_DragLeave(object sender, DragEventArgs e)
        {
            if (e.Data.GetData(DropTargetKey.ToString()) != null)
            {
                RemoveLineAdorner();
                e.Handled = true;
            }

            // Target state is cleared on every leave, even for foreign drags, so the next enter
            // starts fresh.
            targetItem = null;
            targetContainer = null;
        }

        /// <summary>
        /// Method to Perform Drop operation
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Drag Event args</param>
        public override void DropTarget_Drop(object sender, DragEventArgs e)
        {
            // A drop is taken only when GetData(e) yields an IDragSource. Any other drop just
            // removes the line adorner.
            var dropSource = GetData(e) as IDragSource;
            if (dropSource != null)
            {
                ItemsControl itemsControl;
                if (sender is ItemsControl control)
                {
                    itemsControl = control;
                }
                else
                {
                    itemsControl = (Utilities.FindAncestor(typeof(ItemsControl), sender as System.Windows.Media.Visual)) as ItemsControl;
                }

                // The container's DataContext is published as the target items source, and the
                // drag source's SourceObject as the moved value.
                var targetItemsSource = (itemsControl as FrameworkElement)?.DataContext;
                var sourceValue = dropSource.SourceObject;

                object targetValue = null;
                // With a null source object nothing is published, but the drop is still marked
                // handled as a Move.
                if (sourceValue != null)
                {
                    try
                    {
                        // The lookup finds the item container around the element under the mouse.
                        // If there is none, a second lookup limited to TargetType is tried. If
                        // both fail, targetValue stays null and the event carries no target item.
                        var itemVisual = Utilities.GetItemContainer(itemsControl, e.OriginalSource as System.Windows.Media.Visual);
                        if (itemVisual != null)
                            targetValue = itemVisual.DataContext;
                        else
                        {
                            var itemContainer = Utilities.GetItemContainer(itemsControl, e.OriginalSource as System.Windows.Media.Visual, TargetType);
                            if (itemContainer != null)
                                targetValue = itemContainer.DataContext;
                        }

                        // isBeforeTargetItem is base-class state and is not recomputed here.
                        Events.DragDropData ddData = new Events.DragDropData(targetItemsSource, sourceValue, targetValue, isBeforeTargetItem);
                        var eventArgs = new Events.DragDropEventArgs(DropTargetKey, ddData);
                        Singleton<Utils.ServiceLocator>.Instance.GetEventMessenger().PublishDragDropEvent<Events.DragDropEvent>(eventArgs);
                    }
                    catch (Belridor.Gulliver.Infrastructure.ExceptionFramework.BelridorException ex)
                    {
                        // Only BelridorException is caught and shown as an error dialog. Other
                        // exceptions leave the handler, though the finally block still removes the
                        // line adorner.
                        Singleton<Utils.ServiceLocator>.Instance.GetMessageDialogService().ShowError(ex.Message, false, null);
                    }
                    finally
                    {
                        RemoveLineAdorner();
                    }
                }

                e.Effects = DragDropEffects.Move;
                e.Handled = true;
            }
            else
            {
                RemoveLineAdorner();
            }

            // ResetVisualItems runs after every drop, whether it was accepted or not.
            ResetVisualItems();
        }
    }
}
