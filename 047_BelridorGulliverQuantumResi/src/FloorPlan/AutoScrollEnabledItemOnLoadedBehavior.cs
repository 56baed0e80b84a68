/*
 * Attached to a ListBox, scrolls the first item whose container is enabled into view when the list
 * loads. Both handlers are removed on unload or detach, so the scroll runs on the first load only.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Xaml.Behaviors;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public class AutoScrollEnabledItemOnLoadedBehavior : Behavior<ListBox>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.Loaded += this.AssociatedObject_Loaded;
            this.AssociatedObject.Unloaded += this.AssociatedObject_Unloaded;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            this.UnHookAllEvents();
        }

        #region Private Methods

        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            ListBox listbox = this.AssociatedObject;

            // Runs only once item containers exist; items with no generated container, such as
            // virtualized ones, count as not enabled.
            if (listbox != null && listbox.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                var enabledElement = listbox.ItemContainerGenerator.Items.FirstOrDefault(item =>
                {
                    var element = listbox.ItemContainerGenerator.ContainerFromItem(item) as ListBoxItem;
                    return element != null && element.IsEnabled;
                });

                // When no item is enabled, nothing scrolls.
                if (enabledElement != null)
                {
                    listbox.ScrollIntoView(enabledElement);
                }
            }
        }

        private void AssociatedObject_Unloaded(object sender, RoutedEventArgs e)
        {
            this.UnHookAllEvents();
        }

        private void UnHookAllEvents()
        {
            // Removing the handlers twice, from Unloaded and then OnDetaching, does no harm
            // because unsubscribing an absent handler does nothing.
            if (this.AssociatedObject != null)
            {
                this.AssociatedObject.Loaded -= this.AssociatedObject_Loaded;
                this.AssociatedObject.Unloaded -= this.AssociatedObject_Unloaded;
            }
        }

        #endregion
    }
}
