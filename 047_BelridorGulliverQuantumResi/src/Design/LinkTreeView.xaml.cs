/*
 * Code-behind for the tree of links, wiring focus, selection, expansion and scrolling behaviour to
 * events raised from its XAML. The UI context is stored as a resource named "UIContext" so that
 * markup can reach it. All tree nodes are expanded on load, and items take focus and scroll into
 * view when they are selected or clicked. The stand-alone link list keeps its selected entry
 * visible on load and on every selection change.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.QuantumResi.Common;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Interaction logic for LinkTreeView.xaml
    /// </summary>
    public partial class LinkTreeView : UserControl, IView, IUIContextAware
    {
        public LinkTreeView(UIContext uiContext)
        {
            // Set before InitializeComponent so that the "UIContext" resource already exists while
            // the XAML is loaded.
            UIContext = uiContext;
            InitializeComponent();
        }

        public UIContext UIContext
        {
            // Returns null if the resource is missing or holds another type.
            get => Resources["UIContext"] as UIContext;
            private set => Resources["UIContext"] = value;
        }

        /// <summary>
        /// Sets focus on Selected TreeViewItem
        /// </summary>
        /// <param name="sender">TreeViewItem on which focus needs to be set</param>
        /// <param name="e">EventArgs</param>
        private void FocusTreeViewItem(object sender, RoutedEventArgs e)
        {
            // Uses the event source rather than the sender, so focus goes to the item that raised
            // the event; other sources are ignored.
            TreeViewItem node = e.Source as TreeViewItem;
            if (node != null)
            {
                node.Focus();
            }
        }

        private void stretchingAreaTreeView_Loaded(object sender, RoutedEventArgs e)
        {
            TreeView treeView = sender as TreeView;
            if (treeView != null)
            {
                UtilityFunctions.ExpandCollapseTreeNodes(treeView, isExpanded: true);
            }
        }

        private void TreeViewItem_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            TreeViewItem treeViewItem = sender as TreeViewItem;
            if (treeViewItem != null)
            {
                treeViewItem.BringIntoView();
            }
        }

        private void ListViewItem_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // A press on a breadcrumb selects the list row that contains it, found by walking up
            // the visual tree; if no row is found, nothing changes.
            BreadCrumbBarControl control = sender as BreadCrumbBarControl;
            if (control != null)
            {
                ListBoxItem lbItem = UIHelper.FindVisualParent<ListBoxItem>(control);
                if (lbItem != null)
                {
                    lbItem.IsSelected = true;
                }
            }
        }

        private void StandAloneQSLinkList_Loaded(object sender, RoutedEventArgs e)
        {
            ScrollSelectedItemIntoView(sender);
        }

        private void StandAloneQSLinkList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ScrollSelectedItemIntoView(sender);
        }

        private void ScrollSelectedItemIntoView(object sender)
        {
            if (sender is ListBox)
            {
                UtilityFunctions.ScrollSelectedItemIntoView(sender as ListBox);
            }
        }

        private void EditableLinkTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            // The cast throws if this handler is attached to anything other than a TextBox.
            UtilityFunctions.FocusTextBoxWithSelection((TextBox)sender);
        }

        /// <summary>
        /// On Item seleciton move focus to selected ListBoxItem
        /// </summary>
        /// <param name="sender">ListBoxItem on Selection</param>
        /// <param name="e">EventArgs</param>
        private void FocusListBoxItem(object sender, RoutedEventArgs e)
        {
            ListBoxItem node = e.Source as ListBoxItem;
            if (node != null)
            {
                node.Focus();
                node.BringIntoView();
            }
        }

        /// <summary>
        /// Returns no peer unless automation is required by the configuration, so otherwise the
        /// control is not exposed to UI automation.
        /// </summary>
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            AutomationPeer automationPeer = null;
            if (GulliverConfiguration.Instance.IsAutomationRequired)
            {
                automationPeer = base.OnCreateAutomationPeer();
            }
            return automationPeer;
        }
    }
}
