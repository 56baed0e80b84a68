/*
 * A list view that selects an item when the left button is released instead of pressed. Every
 * preview mouse press is marked handled, which also stops the built-in selection on press; on left
 * release the clicked element is walked up to its ListViewItem, whose content becomes SelectedItem
 * if it is still in Items. Right and middle clicks therefore never change the selection.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Belridor.Gulliver.CommonWpfControls
{
    public class ListViewSelectionItemChangedOnMouseUp : ListView
    {
        protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                DependencyObject dep = ContainerFromElement((DependencyObject)e.OriginalSource);
                if (dep != null)
                {
                    FrameworkElement depFramework = dep as FrameworkElement;
                    if (depFramework != null)
                    {
                        ListViewItem item = depFramework as ListViewItem;
                        if (item != null)
                        {
                            if (this.Items.Contains(item.Content))
                            {
                                this.SelectedItem = item.Content;
                            }
                        }
                    }
                }
            }
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            e.Handled = true;
        }
    }
}
