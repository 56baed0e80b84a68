/*
 * Code-behind for the RFI area tree. It stores the UIContext passed to the constructor in the
 * control's resource dictionary under a fixed key, so the XAML can bind to it, and it calls the
 * utility to expand or collapse the tree nodes, with true, once the tree has loaded.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// Interaction logic for RFIAreaTreeView.xaml
    /// </summary>
    public partial class RFIAreaTreeView : UserControl, IView
    {
        #region Constructors
        public RFIAreaTreeView(UIContext uiContext)
        {
            InitializeComponent();
            // Assigned after InitializeComponent, so any binding that resolves the UIContext
            // resource during XAML loading sees no value yet.
            UIContext = uiContext;
        }
        #endregion

        #region Model
        public UIContext UIContext
        {
            // The "as" cast returns null when the entry is absent or is not a UIContext.
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }
        #endregion

        #region Method(s)
        private void RFIAssociatedAreasTreeView_Loaded(object sender, RoutedEventArgs e)
        {
            var treeView = sender as TreeView;
            // Only a TreeView sender is passed on to the expand utility, and other senders are
            // ignored.
            if (treeView != null)
            {
                UtilityFunctions.ExpandCollapseTreeNodes(treeView, true);
            }
        }
        #endregion
    }
}
