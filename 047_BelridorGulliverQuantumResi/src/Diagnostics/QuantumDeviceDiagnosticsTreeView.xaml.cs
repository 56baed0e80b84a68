/*
 * Hosts the device diagnostics tree, keeping its UIContext in the control's own resource
 * dictionary and expanding every node of a tree once that tree loads.
 */
namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    using System.Windows;
    using System.Windows.Controls;
    using Belridor.Gulliver.UIFramework.WpfCore;
    using Belridor.Gulliver.UIFramework.WpfCore.Utils;

    public partial class QuantumDeviceDiagnosticsTreeView : UserControl, IView, IUIContextAware
    {
        public QuantumDeviceDiagnosticsTreeView(UIContext uiContext)
        {
            // Assigned before InitializeComponent so the "UIContext" resource already exists when
            // the content is built.
            this.UIContext = uiContext;
            InitializeComponent();
        }

        public UIContext UIContext
        {
            // Yields null if the resource is missing or is not a UIContext.
            get { return this.Resources["UIContext"] as UIContext; }
            private set { this.Resources["UIContext"] = value; }
        }

        private void stretchingAreaTreeView_Loaded(object sender, RoutedEventArgs e)
        {
            // Any sender that is not a TreeView is ignored.
            var treeView = sender as TreeView;
            if (treeView != null)
            {
                UtilityFunctions.ExpandCollapseTreeNodes(treeView, true);
            }
        }
    }
}
