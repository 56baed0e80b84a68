/*
 * Backs the left diagnostics tree view. It keeps the UI context given at construction in the
 * control's resources under the key UIContext, and it expands the tree nodes once the tree has
 * loaded.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    public partial class DiagnosticsLeapDevicesLeftView : UserControl, IView, IUIContextAware
    {
        public DiagnosticsLeapDevicesLeftView(UIContext uiContext)
        {
            // The resource is stored before InitializeComponent, so it already exists while the
            // XAML loads.
            UIContext = uiContext;
            InitializeComponent();
        }

        public UIContext UIContext
        {
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }

        private void stretchingAreaTreeView_Loaded(object sender, RoutedEventArgs e)
        {
            TreeView treeView = sender as TreeView;
            if (treeView != null)
            {
                treeView.ExpandCollapseTreeNodes(true);
            }
        }

        object IView.DataContext { get => DataContext; set => DataContext = value; }
    }
}
