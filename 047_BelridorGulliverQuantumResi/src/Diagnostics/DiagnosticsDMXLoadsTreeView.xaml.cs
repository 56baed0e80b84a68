/*
 * Code-behind for the DMX loads tree. It stores the UI context in the control's resources under
 * "UIContext". On load, it applies an expansion state to every node of the tree that raised the
 * event. When a tree item raises its routed event, it gives that item keyboard focus and scrolls
 * it into view.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    /// <summary>
    /// Interaction logic for DiagnosticsDMXLoadsTreeView.xaml
    /// </summary>
    public partial class DiagnosticsDMXLoadsTreeView : UserControl, IView, IUIContextAware
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="uiContext">application UI Context</param>
        public DiagnosticsDMXLoadsTreeView(UIContext uiContext)
        {
            // Set before InitializeComponent, so the resource key exists while the XAML loads.
            UIContext = uiContext;
            InitializeComponent();            
        }

        /// <summary>
        /// Gets the UI Context
        /// </summary>
        /// <value>The UI Context</value>
        public UIContext UIContext
        {
            get
            {
                // "as" returns null if the entry is missing or holds another type.
                return Resources["UIContext"] as UIContext;
            }
            private set
            {
                Resources["UIContext"] = value;
            }
        }

        /// <summary>
        /// on loaded of tree view ExpandCollapseAllTreeNodes
        /// </summary>        
        /// <param name="sender">sender param</param>
        /// <param name="e">RoutedEventArgs for loaded event</param>
        private void StretchingAreaTreeView_Loaded(object sender, RoutedEventArgs e)
        {
            // A sender that is not a TreeView is ignored, so attaching this handler elsewhere does
            // nothing.
            TreeView treeview = sender as TreeView;
            if (treeview != null)
            {
                // Passes true, while the details view passes false, so the two trees start in
                // opposite expansion states.
                UtilityFunctions.ExpandCollapseTreeNodes(treeview, true);
            }
        }

        /// <summary>
        /// on Focus item source selected we need to bring item in view
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Argumnet for the event</param>
        private void FocusTreeViewItem(object sender, RoutedEventArgs e)
        {
            // e.Source is used instead of sender, so the item that originally raised the routed
            // event is focused, even when the handler is attached higher up the tree.
            TreeViewItem treeViewItem = e.Source as TreeViewItem;
            if (treeViewItem != null)
            { 
                // Focus is given first and then the item is scrolled into view; a source that is
                // not a TreeViewItem is left alone.
                treeViewItem.Focus();
                treeViewItem.BringIntoView();
            }
        }
    }
}
