/*
 * Code-behind for a view that keeps its hvacGrid to a single entry. The constructor attaches a
 * handler to change events from the default view of the grid's items, and each change calls
 * RefreshCanUserAddNewRow. That method turns editing and row adding off while the bound collection
 * holds any item, and turns them back on when it is empty. A row-loading handler also selects the
 * last item.
 */
using System;
using System.Windows.Controls;
using System.Windows.Threading;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Interaction logic for PalladiomModbusView.xaml
    /// </summary>
    public partial class PalladiomModbusView : UserControl
    {
        public PalladiomModbusView()
        {
            InitializeComponent();
            // The refresh runs only on a change, so until then the grid keeps the flags set by its
            // markup.
            if (hvacGrid != null)
            {
                System.Collections.Specialized.INotifyCollectionChanged inotifyCollection =
                              System.Windows.Data.CollectionViewSource.GetDefaultView(hvacGrid.Items)
                              as System.Collections.Specialized.INotifyCollectionChanged;
                if (inotifyCollection != null)
                {
                    // Removing the handler first keeps a single subscription, so one change never
                    // triggers the refresh twice.
                    inotifyCollection.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(Items_CollectionChanged);
                    inotifyCollection.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(Items_CollectionChanged);
                }
            }
        }

        private void LoadingRowForDataGrid(object sender, System.Windows.Controls.DataGridRowEventArgs e)
        {
            DataGrid theDataGrid = sender as DataGrid;
            // With a Count of 3, index 2 is selected; zero or one item leaves the selection alone.
            if (theDataGrid != null && theDataGrid.Items.Count > 1)
            {
                theDataGrid.SelectedIndex = theDataGrid.Items.Count - 1;
            }
        }

        /// <summary>
        /// Refreshes the CanUserAddRows and EnableUserEditing properties based on the item count 
        /// </summary>
        private void RefreshCanUserAddNewRow()
        {
            try
            {
                // Any source other than a DeviceModelViewCollection, including null, leaves both
                // flags unchanged.
                DeviceModelViewCollection viewCollection = hvacGrid.ItemsSource as DeviceModelViewCollection;
                if (viewCollection != null)
                {
                    // A Count of 1 or more turns both flags off and a Count of 0 turns both on, so
                    // after the first item arrives no further row can be added.
                    if (viewCollection.Count >= 1)
                    {
                        if (hvacGrid.EnableUserEditing == true)
                        {
                            hvacGrid.EnableUserEditing = false;
                        }
                        if (hvacGrid.CanUserAddRows == true)
                        {
                            hvacGrid.CanUserAddRows = false;
                        }
                    }
                    else
                    {
                        if (hvacGrid.EnableUserEditing == false)
                        {
                            hvacGrid.EnableUserEditing = true;
                        }
                        if (hvacGrid.CanUserAddRows == false)
                        {
                            hvacGrid.CanUserAddRows = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The flags cannot change while a row edit is pending, for example while the first
                // row is being added, so the refresh runs again once that edit has ended.
                System.Diagnostics.Trace.TraceWarning("RefreshCanUserAddNewRow deferred: " + ex.Message);
                hvacGrid.RowEditEnding -= HvacGrid_RowEditEnding;
                hvacGrid.RowEditEnding += HvacGrid_RowEditEnding;
            }
        }

        private void HvacGrid_RowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
        {
            hvacGrid.RowEditEnding -= HvacGrid_RowEditEnding;
            // The edit is committed or cancelled after this event, so the refresh is queued behind it.
            Dispatcher.BeginInvoke(new Action(RefreshCanUserAddNewRow), DispatcherPriority.Background);
        }
        private void Items_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            RefreshCanUserAddNewRow();
        }
    }
}
