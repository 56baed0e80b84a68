/*
 * Brings an item at a given index into view in a virtualizing stack panel, even when its container
 * has not been generated yet.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Threading;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.CommonWpfControls
{
    public class ExtendedVirtualizingStackPanel  : VirtualizingStackPanel
    {
        public void BringIntoView(int index, ItemsControl itemsControl)
        {
            // Out-of-range indexes are ignored.
            if (index >= 0 && index < itemsControl.Items.Count)
            {
                System.Windows.Controls.ItemsControl container = null;
                container = (System.Windows.Controls.ItemsControl)itemsControl.ItemContainerGenerator.ContainerFromIndex(index);

                if (container == null)
                {
                    // A missing container means the row is virtualized away. Layout is updated and
                    // a deferred call at Loaded priority scrolls by index once the panel is ready.
                    UpdateLayout();
                    Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new DispatcherOperationCallback(BringIntoView), index);
                    container = (System.Windows.Controls.ItemsControl)itemsControl.ItemContainerGenerator.ContainerFromIndex(index);
                }
                itemsControl = container;
                if (container != null)
                {
                    container.BringIntoView();
                }
            }
        }

        private Object BringIntoView(Object index)
        {
            // The deferred call scrolls only when the index is within the owner's items.
            ItemsControl owner = ItemsControl.GetItemsOwner(this);
            if ((Children.Count > 0) && (owner != null) && ((int)index < owner.Items.Count))
            {
                BringIndexIntoView((int)index);
            }
            return null;
        }
    }
}
