/*
 * Shows the devices assigned to communication links and controls which scroll requests may move
 * the view. When the grid creates the row for the view model's last added device, the view
 * remembers that row and its parent tree item and scrolls both into view. It then turns the view
 * model's EnableBringIntoView flag off. A RequestBringIntoView handler blocks other scroll
 * requests. The view also loads two hand cursors into its resources and keeps each loaded
 * StretchingTreeView so Dispose can call OnDispose on it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Design
{
    ///<summary>
    /// Interaction logic for LinkAssignedItemsGridView.xaml
    ///</summary>
    public partial class LinkAssignedItemsGridView : UserControl, IView, IDisposable
    {
        /// <summary>
        /// The tree item and row that last held the last added device, set only by
        /// ExtendedDataGrid_LoadingRow; the RequestBringIntoView handler compares senders against
        /// them.
        /// </summary>
        private TreeViewItem treeViewItem = null;
        private DataGridRow row = null;
        private bool disposed = false;
        /// <summary>
        /// Each StretchingTreeView that raised Loaded, stored once, so Dispose calls OnDispose on
        /// it exactly once.
        /// </summary>
        private List<Common.StretchingTreeView> powerSupplyingAndUnpoweredDevicesTreeList = new List<Common.StretchingTreeView>();
        ///<summary>
        /// Constructor method
        ///</summary>
        ///<param name="uiContext"></param>
        public LinkAssignedItemsGridView(UIContext uiContext)
        {
            // UIContext and the cursors are put into Resources before InitializeComponent, so they
            // already exist when the markup is built.
            UIContext = uiContext;
            LoadResource();
            InitializeComponent();
        }

        /// <summary>
        /// UI
        /// </summary>
        public UIContext UIContext
        {
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }

        /// <summary>
        /// TreeviewItem_RequestBringIntoView
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeViewItem_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            LinkAssignedItemsGridViewModel linkAssignedItemsGridViewModel = (LinkAssignedItemsGridViewModel)DataContext;
            DataGridRow dataGridRow = sender as DataGridRow;
            TreeViewItem treeviewItem = sender as TreeViewItem;
            // A request counts as wanted only if it comes from the remembered row or tree item
            // while the view model still allows bringing into view.
            bool isRowOrTreeViewItemSender = (dataGridRow != null && dataGridRow == row) || (treeviewItem != null && treeviewItem == treeViewItem);
            bool setBringIntoViewFlag = linkAssignedItemsGridViewModel.EnableBringIntoView;
            FrameworkElement frameworkElement = e.OriginalSource as FrameworkElement;
            if (!isRowOrTreeViewItemSender || !setBringIntoViewFlag)
            {
                // Even an unwanted request may scroll if its original source is bound to the last
                // added device or is an ExtendedScrollViewer; every other request is marked
                // handled so it does not scroll.
                if (frameworkElement.DataContext != linkAssignedItemsGridViewModel.LastAddedDeviceOnLink && !(frameworkElement is Belridor.Gulliver.CommonWpfControls.ExtendedScrollViewer))
                {
                    e.Handled = true;
                }
            }
        }

        private void StretchingTreeView_loaded(object sender, RoutedEventArgs e)
        {
            Common.StretchingTreeView stretchingTreeView = sender as Common.StretchingTreeView;
            // Loaded can fire more than once for the same tree, so the Contains check keeps
            // duplicates out.
            if (!powerSupplyingAndUnpoweredDevicesTreeList.Contains(stretchingTreeView))
            {
                powerSupplyingAndUnpoweredDevicesTreeList.Add(stretchingTreeView);
            }
        }
        private void LoadResource()
        {
            // A missing manifest resource returns null and that cursor is skipped; Resources.Add
            // would throw if the key were already present, so this runs only once, from the
            // constructor.
            Stream openHandStream = System.Reflection.Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.OpenHandCursor.cur");
            if (openHandStream != null)
            {
                System.Windows.Input.Cursor cursorResource = new System.Windows.Input.Cursor(openHandStream);
                this.Resources.Add("OpenHandCursor", cursorResource);
                openHandStream.Close();
                openHandStream.Dispose();
            }
            Stream closeHandStream = System.Reflection.Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.CloseHandCursor.cur");
            if (closeHandStream != null)
            {
                System.Windows.Input.Cursor cursorResource = new System.Windows.Input.Cursor(closeHandStream);
                this.Resources.Add("CloseHandCursor", cursorResource);
                closeHandStream.Close();
                closeHandStream.Dispose();
            }
        }

        private void ExtendedDataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            LinkAssignedItemsGridViewModel linkAssignedItemsGridViewModel = (LinkAssignedItemsGridViewModel)DataContext;

            // Rows are created as the grid needs them, so this matches the one row bound to the
            // device that was added last.
            if (e.Row.Item == linkAssignedItemsGridViewModel.LastAddedDeviceOnLink)
            {
                row = e.Row;
                treeViewItem = UtilityFunctions.FindParent<TreeViewItem>(row);
                if (treeViewItem != null)
                {
                    // TreeViewItem may not be available when adding a device to an unassociated 
                    // link so we need to check for null.
                    treeViewItem.BringIntoView();
                }
                row.BringIntoView();
                // The flag is cleared only after both BringIntoView calls, so their requests still
                // pass the handler; later requests from the same row are then blocked.
                linkAssignedItemsGridViewModel.EnableBringIntoView = false;
            }
        }

        /// <summary>
        /// Uses e.Source rather than sender, and the local variable hides the field, so the
        /// remembered tree item is not changed.
        /// </summary>
        private void FocusTreeViewItem(object sender, RoutedEventArgs e)
        {
            TreeViewItem treeViewItem = e.Source as TreeViewItem;
            if (treeViewItem != null)
            {
                treeViewItem.Focus();
                treeViewItem.BringIntoView();
            }
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // After the first call the list is null, so this guard keeps repeated calls from
            // touching it.
            if (!disposed)
            {
                if (disposing)
                {
                    foreach (Common.StretchingTreeView powerSupplyingAndUnpoweredDevicesTree in powerSupplyingAndUnpoweredDevicesTreeList)
                    {
                        powerSupplyingAndUnpoweredDevicesTree.OnDispose();
                    }
                    powerSupplyingAndUnpoweredDevicesTreeList.Clear();
                    powerSupplyingAndUnpoweredDevicesTreeList = null;
                }
            }
            disposed = true;
        }
    }
}
