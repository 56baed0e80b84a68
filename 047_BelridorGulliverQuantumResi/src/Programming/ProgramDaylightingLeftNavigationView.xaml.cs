/*
 * Code-behind for the left navigation panel of the daylighting screen. It stores its UI context in
 * the resource dictionary, expands every tree node once the tree has loaded, and focuses and
 * scrolls to each item as it is selected. The selection itself reaches the view model through the
 * tree's binding.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for ProgramDaylightingLeftNavigationView.xaml
    /// </summary>
    public partial class ProgramDaylightingLeftNavigationView : UserControl, IView, IUIContextAware
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProgramDaylightingLeftNavigationView"/> class.
        /// </summary>
        /// <param name="uiContext">The UI context.</param>
        public ProgramDaylightingLeftNavigationView(UIContext uiContext)
        {
            // Assigned before InitializeComponent so the "UIContext" resource exists while the
            // markup loads.
            UIContext = uiContext;
            InitializeComponent();
        }

        /// <summary>
        /// Gets the UI context.
        /// </summary>
        /// <value>
        /// The UI context.
        /// </value>
        public UIContext UIContext
        {
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }

        /// <summary>
        /// Expands the tree nodes when the TreeView loads.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StretchingAreaTreeView_Loaded(object sender, RoutedEventArgs e)
        {
            // Nothing happens when the sender is not a TreeView; otherwise all nodes are expanded
            // through the shared utility.
            if (sender is TreeView treeView)
            {
                UtilityFunctions.ExpandCollapseTreeNodes(treeView, true);
            }
        }

        /// <summary>
        /// Focuses the selected item and brings it into view.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FocusTreeViewItem(object sender, RoutedEventArgs e)
        {
            // The item style attaches this handler to every item, and Selected bubbles up through
            // parent items. e.Source is therefore the item that was actually selected, whereas
            // sender could be one of its ancestors.
            var treeViewItem = e.Source as TreeViewItem;
            if (treeViewItem != null)
            {
                treeViewItem.Focus();
                treeViewItem.BringIntoView();
            }
        }
    }
}
