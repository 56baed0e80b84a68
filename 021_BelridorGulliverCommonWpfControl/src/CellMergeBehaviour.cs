/*
 * Makes a cell look merged with the cells above it when they share a group value. For a column
 * with merging enabled, it looks up the cell's MergeCellInfo in the owning
 * ExtendedRowMergeDataGrid. It binds the cell's height to the info's Index through a converter and
 * binds hit testing to whether the cell is the group's last item. A PropertyChangeNotifier on the
 * cell's Height then shifts the cell's row upward with a negative top margin and makes the row
 * tall enough for the cell. Columns call SetMergeCellInfoBinding from GenerateElement, and the row
 * found there is stored on the cell so the height handler can reach it later.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.CommonWpfControls
{
    public class CellMergeBehaviour : DependencyObject
    {
        #region Dependency Properties

        /// <summary>
        /// Stored on each cell so that CellHeightPropertyChanged, which receives only the notifier,
        /// can find the row it must adjust.
        /// </summary>
        public static readonly DependencyProperty OwnerRowProperty = DependencyProperty.RegisterAttached("OwnerRow", typeof(DataGridRow), typeof(CellMergeBehaviour), new UIPropertyMetadata(null));

        /// <summary>
        /// Holding the notifier in a property of the cell keeps it referenced for as long as the
        /// cell is.
        /// </summary>
        public static readonly DependencyProperty DataGridCellHeightPropertyChangeNotifierProperty = DependencyProperty.Register("DataGridCellHeightPropertyChangeNotifier", typeof(PropertyChangeNotifier), typeof(DependencyObject), new UIPropertyMetadata(null));

        /// <summary>
        /// Mirrors the column's merging flag onto each cell it generates.
        /// </summary>
        public static readonly DependencyProperty IsMergingEnabledProperty = DependencyProperty.RegisterAttached("IsMergingEnabled", typeof(bool), typeof(CellMergeBehaviour), new UIPropertyMetadata(false));
        #endregion

        #region Properties

        public DataGridRow OwnerRow
        {
            get { return (DataGridRow)GetValue(OwnerRowProperty); }
            set { SetValue(OwnerRowProperty, value); }
        }

        public bool IsMergingEnabled
        {
            get { return (bool)GetValue(IsMergingEnabledProperty); }
            set { SetValue(IsMergingEnabledProperty, value); }
        }

        #endregion

        #region Constants

        /// <summary>
        /// Height of one unmerged row. It is the converter parameter for the height binding and the
        /// baseline subtracted when computing the row offset.
        /// </summary>
        private const int cellFixedHeight = 25;

        #endregion

        #region Methods

        #region Public Methods


        /// <summary>
        /// If the cell has no DataGridRow ancestor, OwnerRow stays null and later height changes
        /// leave row layout untouched.
        /// </summary>
        internal static void SetMergeCellInfoBinding(DataGridColumn column, DataGridCell cell, object dataItem)
        {
            DataGridRow row = ExtendedDataGrid.FindVisualParent<DataGridRow>(cell);
            cell.SetValue(OwnerRowProperty, row);

            bool isMergingEnabled = (bool)column.GetValue(ExtendedDataGridColumnBehaviour.IsMergingEnabledProperty);
            cell.SetValue(IsMergingEnabledProperty, isMergingEnabled);

            if (isMergingEnabled)
            {

                // Any column with merging enabled must also carry GroupParameters, because the
                // value is used without a null check.
                GroupParameters rowGroupParameters = (GroupParameters)column.GetValue(ExtendedDataGridColumnBehaviour.GroupParametersProperty);

                ParametersValue paramValue = rowGroupParameters.GetParameterValue(dataItem);


                ExtendedRowMergeDataGrid dataGrid = column.GetValue(ExtendedDataGridColumnBehaviour.ExtendedDataGridOwnerProperty) as ExtendedRowMergeDataGrid;

                if ((paramValue != null) && (dataGrid != null))
                {
                    // The group entry is keyed by the column's hash code, the item's group value
                    // and the item's hash code. No entry means the cell keeps its normal height
                    // and hit testing.
                    MergeCellInfo cellInfo = dataGrid.GetCellInfoFromCellGroups(column.GetHashCode(), paramValue.Value, dataItem.GetHashCode());

                    if (cellInfo != null)
                    {

                        //we need to set dependency property value in order to create a binding. because settting height property of DataGridRow and DataGridCell will raise InvalidOperationException
                        PropertyChangeNotifier valueSetNotifier = new PropertyChangeNotifier(cell, "Height");
                        // The notifier is subscribed before the Height binding is set, so the
                        // first height the binding produces already adjusts the row.
                        valueSetNotifier.ValueChanged += CellHeightPropertyChanged;
                        cell.SetValue(DataGridCellHeightPropertyChangeNotifierProperty, valueSetNotifier);


                        Binding heightBindingValue = new Binding("Index")
                        {
                            Source = cellInfo,
                            Converter = new DataGridRowMergingConverter(),
                            ConverterParameter = cellFixedHeight
                        };

                        cell.SetBinding(DataGridCell.HeightProperty, heightBindingValue);

                        // Only the cell in the group's last row accepts mouse input, so the
                        // earlier rows covered by the merged cell do not react to clicks.
                        Binding hitTestVisibilityBinding = new Binding("IsMergeCellGroupLastItem")
                        {
                            Source = cellInfo
                        };

                        cell.SetBinding(DataGridCell.IsHitTestVisibleProperty, hitTestVisibilityBinding);
                    }

                   
                }
            }


        }


        #endregion

        #region Private Methods

        private static void CellHeightPropertyChanged(object sender, EventArgs e)
        {
            DataGridCell cell = (sender as PropertyChangeNotifier).PropertySource as DataGridCell;

            if (cell != null)
            {
                DataGridRow row = cell.GetValue(OwnerRowProperty) as DataGridRow;

                if (row != null)
                {
                    // A cell taller than the fixed height extends upward. For example, a cell 75
                    // high gives 75 - 25 = 50 and a top margin of -50, pulling the row up by 50
                    // over the rows above.
                    double marginTop = cell.Height - cellFixedHeight;

                    // Math.Min keeps the most negative offset seen so far, so a shorter merged
                    // cell in the same row cannot reduce an offset a taller one set.
                    row.Margin = new Thickness(row.Margin.Left, Math.Min(row.Margin.Top, -1 * marginTop),
                        row.Margin.Right, row.Margin.Bottom);

                    // An auto-sized row (NaN height) compares the cell with itself and is never
                    // given an explicit height. An explicit row height only grows: a row of 25
                    // with a cell of 75 becomes 75.
                    if ((double.IsNaN(row.Height) ? cell.Height : row.Height) < cell.Height)
                    {
                        row.Height = cell.Height;
                    }
                }

            }
        }

        #endregion

        #endregion
    }
}
