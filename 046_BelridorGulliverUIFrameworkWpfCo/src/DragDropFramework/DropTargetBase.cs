/*
 * Base class for drop targets on an ItemsControl. A subclass sets targetContainer and overrides
 * the four drag handlers, since the base versions throw. On each drag event it calls
 * DecideDropTarget, which finds the item container under the pointer, the side of it the drop
 * falls on and the layout direction, and keeps all three in the protected fields.
 * CreateLineAdorner, UpdateLineAdornerPosition and RemoveLineAdorner then read those fields to
 * show, move and clear the drop line, so DecideDropTarget must run before them. GetData reads the
 * dragged payload under the format name given by DropTargetKey.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Belridor.Gulliver.UIFramework.WpfCore.DragDropFramework
{
    using Belridor.Gulliver.UIFramework.WpfCore.Events;

    public abstract class DropTargetBase : IDropTarget
    {
        // Data
        public DragDropCommunicationType DropTargetKey { get; set; }

        /// <summary>
        /// By default every drop action in the mask is allowed; a subclass overrides this to narrow
        /// it.
        /// </summary>
        public virtual DropTargetActions DropTargetActions
        {
            get { return DropTargetActions.AllowDropMask; }
        }

        /// <summary>
        /// Must be set by the subclass before DecideDropTarget runs, because that method reads its
        /// Items.Count straight away.
        /// </summary>
        protected ItemsControl targetContainer;
        protected FrameworkElement targetItem;
        protected LineAdorner lineAdorner;
        protected bool hasVerticalOrientation;
        /// <summary>
        /// True means the drop goes in front of targetItem, false means after it.
        /// </summary>
        protected bool isBeforeTargetItem;

        public Type TargetType { get; set; }

        /// <summary>
        /// Passed to Utilities.GetItemContainer: 1 takes the nearest matching ancestor of the hit
        /// visual, 2 the next matching one out, and so on.
        /// </summary>
        int ancestorLevel = 1;

        public int AncestorLevel
        {
            get { return ancestorLevel; }
            set { ancestorLevel = value; }
        }

        /// <summary>
        /// Null lets DecideDropTarget work out the layout from the panel. True means the line is
        /// drawn vertically, so items are treated as laid out side by side.
        /// </summary>
        private bool? dropLineVerticallyAligned = null;

        public bool? DropLineVerticallyAligned
        {
            get { return dropLineVerticallyAligned; }
            set { dropLineVerticallyAligned = value; }
        }


        public virtual object GetData(DragEventArgs e)
        {
            return e.Data.GetData(DropTargetKey.ToString());
        }

        /// <summary>
        /// Each drag handler throws until a subclass overrides it, so every handler that gets wired
        /// up needs an override.
        /// </summary>
        public virtual void DropTarget_DragEnter(object sender, DragEventArgs e)
        {
            throw new NotImplementedException("DragEnter not implemented");
        }

        public virtual void DropTarget_DragOver(object sender, DragEventArgs e)
        {
            throw new NotImplementedException("DragOver not implemented");
        }

        public virtual void DropTarget_Drop(object sender, DragEventArgs e)
        {
            throw new NotImplementedException("Drop not implemented");
        }


        public virtual void DropTarget_DragLeave(object sender, DragEventArgs e)
        {
            throw new NotImplementedException("DragLeave not implemented");
        }


        /// <summary>
        /// Returns false only when the list has items but neither lookup finds a container under
        /// the pointer. An empty list gives targetItem null with isBeforeTargetItem true, which
        /// places the drop at the start.
        /// </summary>
        public virtual bool DecideDropTarget(DragEventArgs e)
        {
            int numberOfItems = targetContainer.Items.Count;
            bool result = true;

            if (numberOfItems > 0)
            {
                if (!DropLineVerticallyAligned.HasValue)
                    hasVerticalOrientation = Utilities.HasVerticalOrientation(targetContainer.ItemContainerGenerator.ContainerFromIndex(0) as FrameworkElement);
                else
                    hasVerticalOrientation = !DropLineVerticallyAligned.Value;
                // The lookup by AncestorLevel runs first; the lookup by TargetType is only the
                // fallback.
                targetItem = Utilities.GetItemContainer(targetContainer, e.OriginalSource as Visual, AncestorLevel);
                if (targetItem != null)
                {
                    Point relativePosition = e.GetPosition(targetItem);
                    // Example: for a vertical item 30 high, a pointer at Y 10 is in the top half,
                    // so the drop goes before the item.
                    isBeforeTargetItem = Utilities.IsInFirstHalf(targetItem, relativePosition, hasVerticalOrientation);
                }
                else
                {
                    // If TargetType is null this lookup always returns null, and the method then
                    // returns false.
                    targetItem = Utilities.GetItemContainer(targetContainer, e.OriginalSource as Visual, TargetType);
                    if (targetItem == null)
                        result = false;

                    // A container found by type alone always takes the drop after it.
                    isBeforeTargetItem = false;
                }
            }
            else
            {
                targetItem = null;
                isBeforeTargetItem = true;
            }
            return (result);
        }


        /// <summary>
        /// Does nothing if a line already exists. Orientation, side and item are captured when the
        /// line is made, so to move it to another item call RemoveLineAdorner and then this method
        /// again.
        /// </summary>
        protected virtual void CreateLineAdorner()
        {   
            if (targetItem != null && lineAdorner == null)
            {
                AdornerLayer layer = AdornerLayer.GetAdornerLayer(targetItem);
                lineAdorner = new LineAdorner(
                    hasVerticalOrientation,
                    isBeforeTargetItem,
                    targetItem,
                    layer);
            }
        }


        protected virtual void UpdateLineAdornerPosition()
        {
            if (lineAdorner != null)
            {
                // Only the side flag is pushed to the line; its item and orientation stay as they
                // were at creation.
                lineAdorner.IsBeforeTargetItem = isBeforeTargetItem;
                lineAdorner.InvalidateVisual();
            }
        }


        protected virtual void RemoveLineAdorner()
        {
            if (lineAdorner != null)
            {
                lineAdorner.Detach();
                lineAdorner.VerticalLineAdornerOffset = 0;
                lineAdorner.HorizontalLineAdornerOffset = 0;
                lineAdorner = null;
            }
        }

        /// <summary>
        /// Only drops the references and does not call Detach, so a line that is still shown stays
        /// in its layer unless RemoveLineAdorner ran first.
        /// </summary>
        public void ResetVisualItems()
        {
            lineAdorner = null;
            targetContainer = null;
            targetItem = null;
        }

    }
}
