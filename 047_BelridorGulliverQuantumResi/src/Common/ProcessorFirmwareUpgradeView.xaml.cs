/*
 * Hosts the firmware upgrade page and keeps its UIContext in the control's own resources, so the
 * XAML markup and the view model's event filters refer to the same context object.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// Interaction logic for ProcessorFirmwareUpgradeView.xaml
    /// </summary>
    public partial class ProcessorFirmwareUpgradeView : UserControl, IView, IUIContextAware
    {
        public ProcessorFirmwareUpgradeView(UIContext uiContext)
        {
            // The context is stored before InitializeComponent runs, so the markup finds the
            // "UIContext" resource already set when it loads.
            UIContext = uiContext;
            this.InitializeComponent();
        }

        public UIContext UIContext
        {
            get => Resources["UIContext"] as UIContext;
            private set => Resources["UIContext"] = value;
        }

        /// <summary>
        /// Scrolls the list so that the item raising the event is shown; events from any other kind
        /// of sender are ignored.
        /// </summary>
        private void BringListViewItemIntoView(object sender, RoutedEventArgs e)
        {
            if (sender is ListViewItem)
            {
                UtilityFunctions.BringIntoView(sender as FrameworkElement);
            }
        }
    }
}
