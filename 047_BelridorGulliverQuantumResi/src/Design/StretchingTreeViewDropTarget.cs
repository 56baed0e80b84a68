/*
 * Drop target for the stretching tree. When the default logic cannot place the drop, it falls back
 * to the last tree item inside the event source and inserts after it.
 */
using System.Linq;
using System.Windows;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore.DragDropFramework;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// This is the drop target implementation of the <see cref="StretchingTreeViewDropTarget"/> class.
    /// </summary>
    public class StretchingTreeViewDropTarget: DefaultDropTarget, IDropTarget
    {
        /// <summary>
        /// The method which is invoked by the DragDrop framework on the DropTarget when
        /// the Drag and Drop request is made.
        /// </summary>
        /// <param name="e"> arguments of the DragDrop event.</param>
        /// <returns>If true, Drop Target is placed; else, it is decided by the parent class.</returns>
        public override bool DecideDropTarget(DragEventArgs e)
        {
            if (!base.DecideDropTarget(e))
            {
                // The last StretchingTreeViewItem among the source's visual descendants becomes
                // the target, and with isBeforeTargetItem false the dropped item goes after it.
                this.targetItem = (((RoutedEventArgs)e).Source as FrameworkElement).FindVisualChildren<StretchingTreeViewItem>().LastOrDefault();
                this.isBeforeTargetItem = false;
            }

            // Returning true always claims the drop, whether the base or the fallback chose the
            // target.
            return true;
        }
    }
}
