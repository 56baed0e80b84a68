/*
 * Alternates two row styles whose keys are looked up in the items control's resources. A counter
 * on the selector restarts whenever the first item is styled; even counts get rowStyleKey and odd
 * ones alternatingRowStyleKey, so with the default keys items A, B and C get RowStyle1, RowStyle2
 * and RowStyle1. The result depends on SelectStyle being called in item order.
 */
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.CommonWpfControls
{
    public class ListViewItemStyleSelector : StyleSelector
    {
        private int i;
        private string rowStyleKey = "RowStyle1";
        private string alternatingRowStyleKey = "RowStyle2";
        public ListViewItemStyleSelector()
        {

        }

        public ListViewItemStyleSelector(string rowStyleKey, string alternatingRowStyleKey)
        {
            this.rowStyleKey = rowStyleKey;
            this.alternatingRowStyleKey = alternatingRowStyleKey;
        }

        public override Style SelectStyle(object item, DependencyObject container)
        {
            ItemsControl itemsControl = ItemsControl.ItemsControlFromItemContainer(container);

            if (item == itemsControl.Items[0])
            {
                i = 0;
            }

            string resourceKey;

            if (i % 2 == 0)
            {
                resourceKey = rowStyleKey;
            }
            else
            {
                resourceKey = alternatingRowStyleKey;
            }

            i++;

            return (Style)itemsControl.FindResource(resourceKey);
        }
    }
}
