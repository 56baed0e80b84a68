/*
 * Makes a header element that spans a run of grid columns sharing one group name. Its width is the
 * summed ActualWidth of those columns that are not collapsed, and it collapses only when every
 * column it spans is collapsed. AddColumn sets both values at once, then attaches change notifiers
 * to the column's ActualWidth and Visibility. Each notifier is stored on the column itself, so the
 * column keeps it referenced. Width changes go to the owning grid's merged-header presenter, so
 * all headers recompute together; visibility changes do that and also recompute this header's own
 * visibility.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.CommonWpfControls
{
    public class MergedColumnHeader : ContentControl
    {
        /// <summary>
        /// Group name shown by the header, defaulting to empty; MergedColumnHeaderCollection
        /// compares it with each new column's group name to decide whether that column joins this
        /// header.
        /// </summary>
        public static readonly DependencyProperty MergedHeaderProperty =
            DependencyProperty.Register("MergedHeader", typeof (string), typeof (MergedColumnHeader), new PropertyMetadata(string.Empty));

        public string MergedHeader
        {
            get { return (string) GetValue(MergedHeaderProperty); }
            set { SetValue(MergedHeaderProperty, value); }
        }

        /// <summary>
        /// Per-column slot that holds the width notifier created in AddColumn, so the notifier
        /// lives as long as the column holds it.
        /// </summary>
        public static readonly DependencyProperty DataGridColumnActualWidthPropertyChangeNotifierProperty =
            DependencyProperty.Register("DataGridColumnActualWidthPropertyChangeNotifier",
                                        typeof (PropertyChangeNotifier), typeof (DependencyObject),
                                        new UIPropertyMetadata(null));

        public static readonly DependencyProperty DataGridColumnVisibilityPropertyChangeNotifierProperty =
            DependencyProperty.Register("DataGridColumnVisibilityPropertyChangeNotifier",
                                        typeof (PropertyChangeNotifier), typeof (DependencyObject),
                                        new UIPropertyMetadata(null));

        /// <summary>
        /// Columns this header spans, in the order they were added; nothing here ever removes one.
        /// </summary>
        private ObservableCollection<DataGridColumn> internalColumns;

        public MergedColumnHeader()
        {
            internalColumns = new ObservableCollection<DataGridColumn>();
        }

        public void AddColumn(DataGridColumn dataGridColumn)
        {
            internalColumns.Add(dataGridColumn);

            // Width and visibility are computed before the notifiers are attached, so the header
            // is right even if the column's values never change afterwards.
            ReCalculateColumnWidth();
            ReCalculateVisibility();

            var notifier = new PropertyChangeNotifier(dataGridColumn, "ActualWidth");
            notifier.ValueChanged += DataGridColumnWidthPropertyChanged;
            dataGridColumn.SetValue(DataGridColumnActualWidthPropertyChangeNotifierProperty, notifier);

            notifier = new PropertyChangeNotifier(dataGridColumn, "Visibility");
            notifier.ValueChanged += DataGridColumnVisibiltyPropertyChanged;
            dataGridColumn.SetValue(DataGridColumnVisibilityPropertyChangeNotifierProperty, notifier);
        }

        /// <summary>
        /// Only Collapsed columns are excluded, so a Hidden column still adds its width; for
        /// example widths 80, 120 (collapsed) and 50 give 130, and no columns give 0.
        /// </summary>
        public void ReCalculateColumnWidth()
        {
            Width = internalColumns.Where(x => !(x.Visibility == Visibility.Collapsed)).Sum(column => column.ActualWidth);
        }

        /// <summary>
        /// Static, so it works from the sender column alone: it finds the owning ExtendedDataGrid
        /// and has that grid's presenter recompute every merged header, not just this one.
        /// </summary>
        private static void DataGridColumnWidthPropertyChanged(object sender, System.EventArgs e)
        {
            var dataGridColumn =
                (sender as PropertyChangeNotifier).PropertySource as DataGridColumn;

            if (dataGridColumn != null)
            {
                var extendedDataGrid =
                    dataGridColumn.GetValue(ExtendedDataGridColumnBehaviour.ExtendedDataGridOwnerProperty) as
                    ExtendedDataGrid;
                extendedDataGrid.MergedDataGridColumnHeaderPresenter.ReCalculateMergedColumnWidth();
            }
        }

        private void DataGridColumnVisibiltyPropertyChanged(object sender, System.EventArgs e)
        {
            // The width pass runs first because a newly collapsed column no longer counts towards
            // any header's width.
            DataGridColumnWidthPropertyChanged(sender, e);
            ReCalculateVisibility();
        }

        private void ReCalculateVisibility()
        {
           // All() is true for an empty list, so a header with no columns is collapsed; one
           // visible column among three collapsed ones keeps it Visible.
           Visibility = internalColumns.All(x => x.Visibility == Visibility.Collapsed) 
                ? Visibility.Collapsed: Visibility.Visible;
        }
    }
}
