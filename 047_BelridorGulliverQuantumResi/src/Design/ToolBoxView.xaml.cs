/*
 * Code-behind for the device toolbox. It stores its UI context in its own resources, scrolls
 * selected devices into view and focuses them, and applies tooltip templates per device. When
 * disposed it removes drag-and-drop bindings. List boxes created inside the control register
 * themselves on load, so Dispose can strip their bindings along with the control's own. The device
 * picker's open and close events both lead to refocusing the selected device. The picker links set
 * a loading flag on the view model.
 */
namespace Belridor.Gulliver.QuantumResi.Design
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.RealisticControls;
    using Belridor.Gulliver.UIFramework.WpfCore;
    using Belridor.Gulliver.UIFramework.WpfCore.Controls;
    using Belridor.Gulliver.UIFramework.WpfCore.DragDropFramework;
    using Belridor.Gulliver.UIFramework.WpfCore.Events;
    using Belridor.Gulliver.UIFramework.WpfCore.Utils;

    /// <summary>
    /// Interaction logic for ToolBoxView.xaml.
    /// </summary>
    public partial class ToolBoxView : UserControl, IView, IUIContextAware, IDisposable
    {
        /// <summary>
        /// Every embedded list box seen by Device_loaded; duplicates are skipped so that each is
        /// unbound once on dispose.
        /// </summary>
        private List<ListBox> embeddedListBoxes = new List<ListBox>();
        /// <summary>
        /// Makes Dispose run its cleanup only on the first call.
        /// </summary>
        private bool disposed = false;

        public ToolBoxView(UIContext uiContext)
        {
            // The setter writes into Resources and merges the shared dictionary before the XAML is
            // loaded.
            this.UIContext = uiContext;
            this.InitializeComponent();
            this.ConfigureEventSubscriptions();
        }

        public UIContext UIContext
        {
            get
            {
                // Reads back the resource stored under the key "UIContext"; the cast yields null
                // if that entry holds something else.
                return this.Resources[nameof(this.UIContext)] as UIContext;
            }

            private set
            {
                // Storing the context as a resource lets the XAML refer to it by key.
                this.Resources[nameof(this.UIContext)] = value;
                // Each assignment loads Design/Resources.xaml and appends it to the merged
                // dictionaries.
                ResourceDictionary dictionaryToBeMerged =
                    Application.LoadComponent(new Uri("Design/Resources.xaml", UriKind.Relative)) as ResourceDictionary;

                this.Resources.MergedDictionaries.Add(dictionaryToBeMerged);
            }
        }

        private void Device_loaded(object sender, RoutedEventArgs e)
        {
            var toolboxView = sender as ListBox;
            if (toolboxView != null)
            {
                // Loaded can fire more than once for the same list box, so the Contains check
                // keeps duplicates out.
                if (!this.embeddedListBoxes.Contains(toolboxView))
                {
                    this.embeddedListBoxes.Add(toolboxView);
                }
            }
        }

        private void Device_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is ListBox)
            {
                UtilityFunctions.ScrollSelectedItemIntoView(sender as ListBox);
                // Marking the event handled stops the list's selection change from bubbling up to
                // the enclosing tab control's handler.
                e.Handled = true;
            }
        }

        private void Bucket_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is TabControl)
            {
                // Tab control changes are not marked handled, so they keep bubbling.
                UtilityFunctions.ScrollSelectedItemIntoView(sender as TabControl);
            }
        }

        private void OnListBoxItemSelected(object sender, RoutedEventArgs e)
        {
            ListBoxItem el = e.Source as ListBoxItem;
            if (el != null)
            {
                // Scrolls the selected list box item into view within its scroll container.
                el.BringIntoView();
            }
        }

        /// <summary>
        /// Both picker links set DevicePickerLoading during the preview phase, before the click
        /// itself is processed. The DataContext must be a ToolBoxViewModel, or the cast throws.
        /// </summary>
        private void AddNewTab_PreviewMouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            ((ToolBoxViewModel)this.DataContext).DevicePickerLoading = true;
        }

        private void EditToolBoxLink_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ((ToolBoxViewModel)this.DataContext).DevicePickerLoading = true;
        }

        private void ConfigureEventSubscriptions()
        {
            // The device picker's open and close notifications share one handler.
            ServiceLocator.Instance.GetEventMessenger().SubscribeToUICommunicationEvent<UICommunicationEvent>(
                this,
                this.DevicePickerStateToggled,
                (UICommunicationType)QuantumResiUICommunicationType.CloseDevicePicker,
                persistsUntilUnsubscribed: true);

            ServiceLocator.Instance.GetEventMessenger().SubscribeToUICommunicationEvent<UICommunicationEvent>(
                this,
                this.DevicePickerStateToggled,
                (UICommunicationType)QuantumResiUICommunicationType.OpenDevicePicker,
                persistsUntilUnsubscribed: true);
        }

        private void DevicePickerStateToggled(UICommunicationEventArgs eventArgs)
        {
            // Finds the first ListBox under the dynamic tab control and focuses the container of
            // its selected item; with no selection, nothing is focused.
            var listBox = UtilityFunctions.FindVisualChild<ListBox>(this.DynamicToolBoxTabControl);
            if (listBox != null && listBox.SelectedItems.Count > 0)
            {
                // ContainerFromIndex yields null when no container has been generated, and the as
                // cast also yields null for a container that is not a ListBoxItem.
                UIElement tabToFocus =
                    listBox.ItemContainerGenerator.ContainerFromIndex(listBox.SelectedIndex) as ListBoxItem;

                UtilityFunctions.Focus(tabToFocus);
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Bindings are removed only when called through Dispose, not on the finalizer path.
            if (!this.disposed)
            {
                if (disposing)
                {
                    foreach (ListBox element in this.embeddedListBoxes)
                    {
                        DragManager.Instance.RemoveElementsDragBindings(element);
                        DropManager.Instance.RemoveElementsDropBindings(element);
                    }

                    // The control's own bindings are removed after those of its embedded list
                    // boxes.
                    DragManager.Instance.RemoveElementsDragBindings(this);
                    DropManager.Instance.RemoveElementsDropBindings(this);
                }
            }

            this.disposed = true;
        }

        private void ListBox_MouseEnter(object sender, MouseEventArgs e)
        {
            ListBoxItem listBoxItem = sender as ListBoxItem;

            // Tooltips are built only for items whose visual tree holds a realistic device
            // control.
            RealisticControlBase control = listBoxItem.FindVisualChild<RealisticControlBase>();
            if (control != null)
            {
                this.CreateToolTip(listBoxItem, control);
            }
        }

        private void CreateToolTip(ListBoxItem listBoxItem, RealisticControlBase control)
        {
            // The tooltip is disabled first and re-enabled only once a matching template is
            // applied, so a device without a template shows no tooltip.
            listBoxItem.SetValue(ToolTipService.IsEnabledProperty, false);
            if (control != null)
            {
                FrameworkElement newToolTip = ToolTipService.GetToolTip(listBoxItem) as FrameworkElement;
                // A string Tag on the device control is looked up as the application resource key
                // of the tooltip template.
                if (control.Tag is string strObj)
                {
                    Application.Current.FindResource(strObj.ToString());

                    if (Application.Current.FindResource(strObj.ToString()) is DataTemplate)
                    {
                        (newToolTip as ToolTip).ContentTemplate = null;
                        (newToolTip as ToolTip).ContentTemplate = Application.Current.FindResource(strObj.ToString()) as DataTemplate;
                        // The tooltip's data context and content both come from the device
                        // control's data context.
                        newToolTip.DataContext = control.DataContext;
                        listBoxItem.SetValue(ToolTipService.IsEnabledProperty, true);
                        (newToolTip as ToolTip).Content = control.DataContext;
                    }
                }
            }
        }
    }
}
