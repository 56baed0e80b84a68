/*
 * Wires a firmware-upgrade selection view to its UIContext through the resource dictionary,
 * expands the whole tree once it loads, and turns any checkbox that lands in the mixed state into
 * unchecked.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.FirmwareUpgrade
{
    /// <summary>
    /// Interaction logic for LinkAndDeviceTypeSelectionView.xaml
    /// </summary>
    public partial class LinkAndDeviceTypeSelectionView : UserControl, IView, IUIContextAware
    {
        public UIContext UIContext
        {
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }

        public LinkAndDeviceTypeSelectionView(UIContext uiContext)
        {
            // The context is stored before InitializeComponent so the "UIContext" resource already
            // exists while the XAML is being built.
            UIContext = uiContext;
            InitializeComponent();
        }

        private void stretchingAreaTreeView_Loaded(object sender, RoutedEventArgs e)
        {
            var treeView = sender as TreeView;
            // The handler only acts when the sender really is a TreeView.
            if (treeView is not null)
                UtilityFunctions.ExpandCollapseTreeNodes(treeView, true);
        }

        private void ToggleCheckboxState(object commandArgs, RoutedEventArgs e)
        {
            // A null IsChecked is the mixed state, so a click reaching it falls back to unchecked.
            if ((e.Source as CheckBox).IsChecked == null)
            {
                (e.Source as CheckBox).IsChecked = false;
            }
        }
    }
}
