/*
 * Base class for hover targets, which highlight the list item a dragged object rests over.
 * DecideHoverTarget clears and then finds targetItem, takes the dragged object from the drag data
 * stored under HoverTargetKey, and drops the target when the item's CanHover delegate rejects that
 * object. CreateAdorner draws a padded border around the item and starts a DispatcherTimer. Each
 * tick of the timer publishes an ExtendedHover DragDropEvent through the service locator's event
 * messenger. RemoveAdorner detaches the border and stops the timer, so the timer lives exactly as
 * long as the border.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;

namespace Belridor.Gulliver.UIFramework.WpfCore.DragDropFramework
{
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.UIFramework.WpfCore.Events;

    using Utils;

    public abstract class HoverTargetBase : IHoverTarget
    {
        // Data
        public DragDropCommunicationType HoverTargetKey { get; set; }

        public virtual HoverTargetActions HoverTargetActions
        {
            get { return HoverTargetActions.AllowHoverMask; }
        }

        protected ItemsControl targetContainer;
        protected FrameworkElement targetItem;
        protected object draggedObject;
        protected BorderAdorner borderAdorner;
        /// <summary>
        /// Only non-null while a border adorner is shown.
        /// </summary>
        private DispatcherTimer extendedHoverTimer;

        public Type TargetType { get; set; }

        int ancestorLevel = 1;

        public int AncestorLevel
        {
            get { return ancestorLevel; }
            set { ancestorLevel = value; }
        }

        /// <summary>
        /// Handed to BorderAdorner, which uses it as the gap between the item and its border.
        /// </summary>
        public Thickness AdornerPadding { get; set; }

        /// <summary>
        /// Used as the timer's interval. A DispatcherTimer repeats, so the extended hover event
        /// goes out again after every interval until RemoveAdorner runs.
        /// </summary>
        public TimeSpan ExtendedHoverTriggerTime { get; set; }

        public virtual object GetData(DragEventArgs e)
        {
            // The null-conditional passes a null format name to GetData when no key is set.
            return e.Data.GetData(HoverTargetKey?.ToString());
        }

        public virtual void HoverTarget_DragEnter(object sender, DragEventArgs e)
        {
            throw new NotImplementedException("DragEnter not implemented");
        }

        public virtual void HoverTarget_DragOver(object sender, DragEventArgs e)
        {
            throw new NotImplementedException("DragOver not implemented");
        }

        public virtual void HoverTarget_Drop(object sender, DragEventArgs e)
        {
            throw new NotImplementedException("Drop not implemented");
        }

        public virtual void HoverTarget_DragLeave(object sender, DragEventArgs e)
        {
            throw new NotImplementedException("DragLeave not implemented");
        }


        public virtual void DecideHoverTarget(DragEventArgs e)
        {
            // Cleared first so that an item from an earlier drag-over never survives a failed
            // lookup.
            targetItem = null;

            // With no container or no key nothing can be matched, so the drag shows no effect and
            // the event is marked handled.
            if (targetContainer == null || HoverTargetKey == null)
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
                return;
            }

            int numberOfItems = targetContainer.Items.Count;
            // Any payload that is not an IDragSource leaves draggedObject null, and that null is
            // what CanHover and the timer event then receive.
            IDragSource dragData = e.Data.GetData(HoverTargetKey.ToString()) as IDragSource;
            draggedObject = dragData != null ? dragData.SourceObject : null;

            if (numberOfItems > 0)
            {
                targetItem = Utilities.GetItemContainer(targetContainer, e.OriginalSource as Visual, AncestorLevel);
                // Falls back to the lookup by type when the lookup by level finds nothing, or when
                // the item's DataContext isn't exactly of TargetType; a subclass of TargetType
                // does not count as a match.
                if (targetItem == null || ((TargetType != null) && (targetItem.DataContext.GetType() != TargetType)))
                {
                    targetItem = Utilities.GetItemContainer(targetContainer, e.OriginalSource as Visual, TargetType);
                }
            }

            if (targetItem != null)
            {
                // The delegate is read from the item itself. A null delegate means any dragged
                // object may hover there.
                var CanHover = DropManager.GetCanHover(targetItem);
                if (CanHover != null && !CanHover(draggedObject))
                {
                    targetItem = null;
                }
            }

            // This method only ever turns the effect off. When a target is found, e.Effects is
            // left for the caller to set.
            if (targetItem == null)
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
            }

        }


        protected virtual void CreateAdorner()
        {
            // The timer starts only when a new border is made, so further drag-overs on the same
            // item don't restart the countdown.
            if (targetItem != null && borderAdorner == null)
            {
                AdornerLayer layer = AdornerLayer.GetAdornerLayer(targetItem);
                borderAdorner = new BorderAdorner(targetItem, layer, AdornerPadding);
                StartExtendedHoverTimer();
            }
        }


        protected virtual void UpdateAdornerPosition()
        {
            if (borderAdorner != null)
            {
                borderAdorner.InvalidateVisual();
            }
        }


        protected virtual void RemoveAdorner()
        {
            if (borderAdorner != null)
            {
                borderAdorner.Detach();
                borderAdorner = null;
                // The timer is stopped only when a border existed, which matches the only place
                // that starts it.
                KillExtendedHoverTimer();
            }
        }

        private void StartExtendedHoverTimer()
        {
            // Any running timer is stopped and unhooked before a new one is made, so at most one
            // ever ticks.
            if (extendedHoverTimer != null)
            {
                KillExtendedHoverTimer();
            }

            extendedHoverTimer = new DispatcherTimer();
            extendedHoverTimer.Interval = ExtendedHoverTriggerTime;
            extendedHoverTimer.Tick += new EventHandler(extendedHoverTimer_Tick);
            extendedHoverTimer.Start();
        }

        /// <summary>
        /// Reads draggedObject and targetItem at the moment of the tick. If targetItem has been
        /// cleared, the hovered item is sent as null.
        /// </summary>
        void extendedHoverTimer_Tick(object sender, EventArgs e)
        {
            DragDropData dragDropData = new DragDropData(DragDropHoverType.ExtendedHover, this.draggedObject, targetItem?.DataContext);
            DragDropEventArgs args = new DragDropEventArgs(this.HoverTargetKey, dragDropData);
            Singleton<WpfCore.Utils.ServiceLocator>.Instance.GetEventMessenger().PublishDragDropEvent<DragDropEvent>(args);
        }

        private void KillExtendedHoverTimer()
        {
            if (extendedHoverTimer != null)
            {
                extendedHoverTimer.Stop();
                // Removing a new delegate works because delegates compare equal when they have the
                // same target and method.
                extendedHoverTimer.Tick -= new EventHandler(this.extendedHoverTimer_Tick);
                extendedHoverTimer = null;
            }
        }
    }
}
