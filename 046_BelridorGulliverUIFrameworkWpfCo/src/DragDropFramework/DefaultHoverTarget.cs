/*
 * Shows a hover adorner over an ItemsControl while a drag carrying data under HoverTargetKey
 * passes over it, and scrolls the list near its edges. On enter and over, the base class's
 * DecideHoverTarget runs first. If it marks the event handled, this class leaves the adorner and
 * the effects alone. Leaving is treated exactly like dropping: both only remove the adorner, and
 * nothing is published.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.UIFramework.WpfCore.DragDropFramework
{
    /// <summary>
    /// Default Hover Target
    /// </summary>
    public class DefaultHoverTarget : HoverTargetBase, IHoverTarget
    {
        /// <summary>
        /// Method to Perform Scroll
        /// </summary>
        /// <param name="o">Dependency Object</param>
        /// <param name="e">Drag Event args</param>
        protected static void Scroll(DependencyObject o, DragEventArgs e)
        {
            // Only the first ScrollViewer inside o is used. Unlike the drop target, this class
            // never climbs to scrollers in enclosing containers.
            var scroller = Utilities.GetFirstVisualDescendent(typeof(ScrollViewer), o) as ScrollViewer;
            if (scroller != null)
            {
                Point mousePos = e.GetPosition(scroller);
                // The band is twice the font size, capped at half the height. For example,
                // FontSize 12 and ActualHeight 200 give min(24, 100) = 24 pixels, narrower than
                // the drop target's band.
                var vbarDirtyRange = Math.Min(scroller.FontSize * 2, scroller.ActualHeight / 2);

                // Each call scrolls in at most one direction, in the order right, left, down, up,
                // and only while the offset can still move that way.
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
        /// Method to Perform Drag Enter
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Drag Event args</param>
        public override void HoverTarget_DragEnter(object sender, DragEventArgs e)
        {
            // The container is stored for any drag, before the data check.
            if (sender is ItemsControl)
            {
                targetContainer = sender as ItemsControl;
            }
            else
            {
                targetContainer = Utilities.FindAncestor(typeof(ItemsControl), sender as System.Windows.Media.Visual) as ItemsControl;
            }

            if (e.Data.GetData(HoverTargetKey.ToString()) != null)
            {
                DecideHoverTarget(e);

                // DecideHoverTarget may handle the event itself. Only when it has not is the
                // adorner created and Move shown.
                if (!e.Handled)
                {
                    CreateAdorner();
                    e.Effects = DragDropEffects.Move;
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Method to Perform Drag Over
        /// </summary>
        /// <param name="sender">Sender object </param>
        /// <param name="e">Drag Event args</param>
        public override void HoverTarget_DragOver(object sender, DragEventArgs e)
        {
            if (e.Data.GetData(HoverTargetKey.ToString()) != null)
            {
                DecideHoverTarget(e);
                // Scrolling runs before the handled check, so the list scrolls even when
                // DecideHoverTarget has already handled the event.
                Scroll((DependencyObject)sender, e);

                if (!e.Handled)
                {
                    UpdateAdornerPosition();
                    e.Effects = DragDropEffects.Move;
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Method to Perform Drag Leave operation
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Drag Event args</param>
        public override void HoverTarget_DragLeave(object sender, DragEventArgs e)
        {
            // Reusing the drop handler means a leave only removes the adorner, under the same data
            // check. Unlike the drop target, targetContainer is not cleared here.
            HoverTarget_Drop(sender, e);
        }

        /// <summary>
        /// Method to Perform Drop operation
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Drag Event args</param>
        public override void HoverTarget_Drop(object sender, DragEventArgs e)
        {
            // Foreign drags are left unhandled, so other handlers on the route still see them.
            if (e.Data.GetData(HoverTargetKey.ToString()) != null)
            {
                RemoveAdorner();
                e.Handled = true;
            }
        }
    }
}
