/*
 * Code-behind for the DMX loads details tree. It stores the UI context in the control's resources
 * under "UIContext". On load, it passes false to ExpandCollapseTreeNodes, where the left tree
 * passes true, so the two trees start in opposite expansion states. When a tree item raises its
 * routed event, it focuses that item and scrolls it into view.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    /// <summary>
    /// Interaction logic for DiagnosticsDMXLoadsDetailsView.xaml
    /// </summary>
    public partial class DiagnosticsDMXLoadsDetailsView : UserControl, IView, IUIContextAware
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="uiContext">application UI Context</param>
        public DiagnosticsDMXLoadsDetailsView(UIContext uiContext)
        {
            // The context is stored before InitializeComponent, so the resource key exists while
            // the XAML loads.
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
                // "as" returns null if the entry is missing or holds another type, instead of
                // throwing.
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
            // A sender that is not a TreeView is ignored.
            TreeView treeview = sender as TreeView;
            if (treeview != null)
            {
                // False is the opposite of the value passed by the tree view's load handler.
                UtilityFunctions.ExpandCollapseTreeNodes(treeview, false);
            }
        }

        /// <summary>
        /// on Focus item source selected we need to bring item in view
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Argumnet for the event</param>
        private void FocusTreeViewItem(object sender, RoutedEventArgs e)
        {
            // Uses e.Source, the item that raised the routed event, so a nested item is focused
            // even when the handler is attached higher up.
            TreeViewItem treeViewItem = e.Source as TreeViewItem;
            if (treeViewItem != null)
            { 
                // Focus is given first and then the item is scrolled into view; any other source
                // type is ignored.
                treeViewItem.Focus();
                treeViewItem.BringIntoView();
            }
        }
    }
}
