/*
 * Shows a bound collection through a row-merging wrapper and keeps row selection and keyboard
 * focus on a sensible cell while that collection changes, is navigated by keys, or is sorted. The
 * grid copies the path of its ItemsSource binding onto a private OriginalItemSource property. Each
 * value arriving there is wrapped in an ExtendedRowMergeDataGridItemsSource, which the grid then
 * shows. Collection change notifications update a loaded flag and a record of the last moved item,
 * and these decide which row gets focus. Sorting physically reorders the wrapper and then
 * renumbers the merge-cell information by item hash codes, so merged cells follow the new order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Belridor.Gulliver.CommonWpfControls
{
    public class ExtendedRowMergeDataGrid : ExtendedDataGrid
    {
        /// <summary>
        /// The items view's marker for the grid's blank new-item row.
        /// </summary>
        private static object NewItemPlaceholder => CollectionView.NewItemPlaceholder;

        /// <summary>
        /// Wraps the caller's collection. It is recreated on each new original source and is read
        /// by the sort and merge-lookup methods.
        /// </summary>
        private ExtendedRowMergeDataGridItemsSource rowMergeDataGridItemSource;
        /// <summary>
        /// Together with movedObjectIndex, this records the item and old index of the latest Move.
        /// A Remove of that same item then refocuses the old index, and most other changes clear
        /// the record.
        /// </summary>
        private object movedObject;
        private int movedObjectIndex = -1;
        /// <summary>
        /// True after an Add, Replace, Remove or Move change, false after a Reset. Rows loaded
        /// while it is true take focus, so rows generated from a fresh Reset do not pull focus one
        /// by one.
        /// </summary>
        private bool isDataGridItemsSourceLoaded = false;

        /// <summary>
        /// Follows the same source property that ItemsSource was bound to. Its change callback is
        /// where wrapping happens.
        /// </summary>
        private static readonly DependencyProperty OriginalItemSourceProperty =
            DependencyProperty.Register ( "OriginalItemSource", typeof( IEnumerable ),
            typeof( ExtendedRowMergeDataGrid ), new PropertyMetadata( OriginalItemSourcePropertyChanged ) );

        private IEnumerable OriginalItemSource { get => ( IEnumerable )GetValue( OriginalItemSourceProperty ); set => SetValue( OriginalItemSourceProperty, value ); }

        /// <summary>
        /// Static constructor
        /// </summary>
        static ExtendedRowMergeDataGrid ()
        {
            // Every ItemsSource change on this grid type goes through OnItemsSourceChanged, which
            // captures the binding before it is replaced.
            ItemsSourceProperty.OverrideMetadata( typeof( ExtendedRowMergeDataGrid ), new FrameworkPropertyMetadata( OnItemsSourceChanged ) );
        }

        public ExtendedRowMergeDataGrid()
        {
            // Disabling Sorting as we will be using custom comparer for grouping
            // based on IGrouping collection.
            SetValue( CanUserSortColumnsProperty, false);
            SetValue( GridLinesVisibilityProperty, DataGridGridLinesVisibility.None );

            // To ensure that the event has captured all existing row sources,
            // set the IsVirtualizing property to false.
            SetValue( VirtualizingStackPanel.IsVirtualizingProperty, false );
        }

        /// <summary>
        /// GetCellInfoFromCellGroups
        /// </summary>
        /// <param name="columnHashCode"></param>
        /// <param name="parameterHashCode"></param>
        /// <param name="dataItemHashCode"></param>
        /// <returns></returns>
        internal MergeCellInfo GetCellInfoFromCellGroups( int columnHashCode, int parameterHashCode, int dataItemHashCode)
        {
            // Returns null until a wrapper exists. Otherwise the lookup is keyed by the hash codes
            // of the column, the parameter and the data item.
            MergeCellInfo mergeCellInfo = null;

            if (rowMergeDataGridItemSource != null)
            {
                mergeCellInfo = rowMergeDataGridItemSource.DataGridColumnGroups.GetValue( columnHashCode, parameterHashCode, dataItemHashCode );                
            }

            return mergeCellInfo;
        }

        /// <summary>
        /// OnItemsSourceChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void OnItemsSourceChanged ( DependencyObject sender, DependencyPropertyChangedEventArgs e )
        {
            // When ItemsSource is set directly with no binding, there is no expression and nothing
            // is mirrored.
            BindingExpression be = BindingOperations.GetBindingExpression( sender, ItemsSourceProperty );

            if ( be != null && be.ParentBinding != null && be.ParentBinding.Path != null)
            {
                // The copied binding uses the original path and data item. Assigning ItemsSource
                // locally later replaces the original binding, so this copy is what keeps tracking
                // the source property.
                Binding binding = new Binding( be.ParentBinding.Path.Path );
                binding.Source = be.DataItem;
                BindingOperations.SetBinding( sender, OriginalItemSourceProperty , binding );
            }
        }

        /// <summary>
        /// OriginalItemSourcePropertyChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void OriginalItemSourcePropertyChanged ( DependencyObject sender, DependencyPropertyChangedEventArgs e )
        {
            if ( sender is ExtendedRowMergeDataGrid dataGrid )
            {
                // A value that is already a wrapper is left alone and is not wrapped again.
                if ( !( e.NewValue is ExtendedRowMergeDataGridItemsSource ) )
                {
                    if ( dataGrid.rowMergeDataGridItemSource != null )
                    {
                        // The previous wrapper is cleared before it is replaced.
                        dataGrid.rowMergeDataGridItemSource.ClearItemsSource();
                    }

                    // The wrapper is constructed, initialized and only then assigned, so the grid
                    // never shows an uninitialized wrapper.
                    dataGrid.rowMergeDataGridItemSource = new ExtendedRowMergeDataGridItemsSource( e.NewValue as IEnumerable, dataGrid );
                    dataGrid.rowMergeDataGridItemSource.Initialize();
                    dataGrid.ItemsSource = dataGrid.rowMergeDataGridItemSource;
                }
            }
        }

        /// <summary>
        /// OnItemsChanged
        /// </summary>
        /// <param name="e"></param>
        protected override void OnItemsChangedInternal( NotifyCollectionChangedEventArgs e )
        {
            base.OnItemsChangedInternal( e );
            switch ( e.Action )
            {
                case NotifyCollectionChangedAction.Add:
                    // An Add that carries the new-item placeholder does not mark the grid as
                    // loaded, so adding the blank row moves no focus.
                    if (e.NewItems != null && !e.NewItems.Contains(NewItemPlaceholder))
                    {
                        isDataGridItemsSourceLoaded = true;
                    }                    
                    RestMoveObject();
                    break;

                case NotifyCollectionChangedAction.Replace:
                    isDataGridItemsSourceLoaded = true;
                    RestMoveObject();
                    break;

                case NotifyCollectionChangedAction.Reset:
                    if ( isDataGridItemsSourceLoaded )
                    {
                        isDataGridItemsSourceLoaded = false;
                    }

                    RestMoveObject();
                    break;

                case NotifyCollectionChangedAction.Remove:
                    isDataGridItemsSourceLoaded = true;
                    if (e.OldItems != null)
                    {
                        foreach (var item in e.OldItems)
                        {
                            int rowNumberToBeSelected = e.OldStartingIndex;

                            // This is the item from the latest Move, so focus returns to the index
                            // it was moved from.
                            if ( item.Equals( movedObject) && movedObjectIndex != -1)
                            {
                                ResetFocusOnRow( movedObjectIndex );
                            }
                            else
                            {
                                /*
                                 * When more than one item is removed then the rows are removed one by one. 
                                 * Focus is set on the item which has index equal to e.OldStartingIndex. 
                                 * Now, there would be a problem occured with the loop if the rows count is decreased.
                                 * In this case, we will have to reset the rowNumberToBeSelected to item count.
                                 */
                                int visibleMergedRowsCount = Items.Count - 1;
                                // The index is clamped to the last row. With five rows left (last
                                // index 4) and a removal reported at index 5, focus goes to row 4.
                                if ( rowNumberToBeSelected > visibleMergedRowsCount )
                                {
                                    rowNumberToBeSelected = visibleMergedRowsCount;
                                }

                                ResetFocusOnRow( rowNumberToBeSelected );
                            }
                        }

                        RestMoveObject();
                    }

                    break;

                case NotifyCollectionChangedAction.Move:
                    isDataGridItemsSourceLoaded = true;
                    if (e.OldItems != null)
                    {
                        // Moved items are focused at consecutive rows from the new start index,
                        // and each one records its original index. For example, moving an item
                        // from 2 to 0 stores index 2 and focuses row 0.
                        int rowNumberToBeSelected = e.NewStartingIndex;
                        foreach ( var item in e.OldItems )
                        {
                            movedObjectIndex = e.OldStartingIndex;
                            movedObject = item;
                            int movedRowIndex = rowNumberToBeSelected;
                            ResetFocusOnRow( movedRowIndex );
                            rowNumberToBeSelected++;
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// OnSorting
        /// </summary>
        /// <param name="eventArgs"></param>
        protected override void OnSorting( DataGridSortingEventArgs eventArgs )
        {
            // The base sort runs first. Only items that the wrapper accepts as valid are reordered
            // and renumbered.
            base.OnSorting( eventArgs );

            // This is a deferred query over Items, so each later use enumerates it again.
            IEnumerable<object> sortedDataItems = Items.OfType<object>().Where(item => ExtendedRowMergeDataGridItemsSource.IsValidItem(item));
            SortItemsSource(sortedDataItems);
            IEnumerable<int> allSortedDataItemHashValues = sortedDataItems.Select( dataItem => dataItem.GetHashCode() );
            RecalculateMergeCellInfoProperties( allSortedDataItemHashValues );
        }

        private void ResetFocusOnRow( int currentRowIndex)
        {
            // The current column's collection index is kept and defaults to 0 when there is no
            // current column.
            int columnIndex = 0;
            if (CurrentColumn != null)
            {
                columnIndex = Columns.IndexOf(CurrentColumn);
            }
            SelectVisibleRowAndCell( currentRowIndex, columnIndex );
        }

        /// <summary>
        /// RestMoveObject
        /// </summary>
        private void RestMoveObject()
        {
            movedObjectIndex = -1;
            movedObject = null;
        }

        /// <summary>
        /// OnLoadingRow
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoadingRow( DataGridRowEventArgs e )
        {
            base.OnLoadingRow( e );
            // The new-item placeholder row never takes focus when it loads.
            if ( isDataGridItemsSourceLoaded && e.Row.Item != NewItemPlaceholder)
            {
                // The handler detaches itself in Row_Loaded, so it runs once per row.
                e.Row.Loaded += Row_Loaded;
            }
        }

        /// <summary>
        /// Row_Loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Row_Loaded( object sender, RoutedEventArgs e )
        {
            if ( sender is DataGridRow dataGridRow)
            {
                // Focus is not moved while the user is on the new-item row.
                if (CurrentItem != NewItemPlaceholder)
                {
                    ResetFocusOnRow( dataGridRow.GetIndex() );
                }

                // The flashing property is set to true and back to false within this one handler.
                dataGridRow.SetValue( MergeDataGridRowBehaviour.IsFlashingEnabledProperty, true );
                dataGridRow.Loaded -= Row_Loaded;
                dataGridRow.SetValue( MergeDataGridRowBehaviour.IsFlashingEnabledProperty, false );
            }
        }

        /// <summary>
        /// Method to handle the cell in editing mode
        /// </summary>
        protected override void HandleCellEditingMode(System.Windows.Input.KeyEventArgs e)
        {
            base.HandleCellEditingMode(e);

            DataGridCell selectedcell = this.GetCurrentSelectedCell();

            ComboBox combobox = FindVisualChild<ComboBox>(selectedcell);
            // Navigation runs on Enter in a cell without a combo box, or on any key except Up and
            // Down in a cell whose combo box is closed. This leaves Up and Down to the combo box
            // itself.
            if ((combobox == null && e.Key == System.Windows.Input.Key.Enter) || (combobox != null && !combobox.IsDropDownOpen &&
                     e.Key != System.Windows.Input.Key.Up &&
                     e.Key != System.Windows.Input.Key.Down))
            {
                this.HandleNavigationKeys(selectedcell, e);
            }
        }

        /// <summary>
        /// Method to handle the cell in non editing mode
        /// </summary>
        protected override void HandleCellNonEditingMode(DataGridCell dataGridCell, System.Windows.Input.KeyEventArgs e)
        {
            // Navigation runs first. After Escape, isEscapePressed stays true, and this method
            // does not reset it, so special-key handling stays off until something else clears the
            // flag.
            HandleNavigationKeys(dataGridCell, e);
            if (e.Key == System.Windows.Input.Key.Escape)
            {
                this.isEscapePressed = true;
            }

            if (!this.isEscapePressed)
            {
                this.HandleSpecialKeyPressed(e);
            }
        }

        /// <summary>
        /// HandleNavigationKeys
        /// </summary>
        /// <param name="dataGridCell"></param>
        /// <param name="e"></param>
        private void HandleNavigationKeys(DataGridCell dataGridCell, System.Windows.Input.KeyEventArgs e)
        {
            // rowIndex is -1 when there is no current item. columnIndex is -1 when there is no
            // cell, and Up, Down and Enter then do nothing because the select methods require a
            // valid column.
            int rowIndex = Items.IndexOf(CurrentItem);
            DataGridColumn dataGridColumn = dataGridCell?.Column;
            int columnIndex = Columns.IndexOf(dataGridColumn);

            if ((e.Key == System.Windows.Input.Key.Down) || (e.Key == System.Windows.Input.Key.Enter))
            {
                SelectNextVisibleRowAndCell(rowIndex, columnIndex);
                e.Handled = true;
                return;
            }
            else if (e.Key == System.Windows.Input.Key.Up)
            {
                SelectPreviousVisibleRowAndCell(rowIndex, columnIndex);
                e.Handled = true;
                return;
            }
            else if (e.Key == System.Windows.Input.Key.Right)
            {
                // For Right or Left, the row stays the same and only the column changes. A
                // returned -1 makes the selection call do nothing.
                columnIndex = FindNextValidColumnIndex(columnIndex);
                SelectVisibleRowAndCell(rowIndex, columnIndex);
                e.Handled = true;
                return;
            }
            else if (e.Key == System.Windows.Input.Key.Left)
            {
                columnIndex = FindPreviousValidColumnIndex(columnIndex);
                SelectVisibleRowAndCell(rowIndex, columnIndex);
                e.Handled = true;
                return;
            }
        }

        /// <summary>
        /// SelectVisibleRowAndCell
        /// </summary>
        /// <param name="currentRowIndex"></param>
        /// <param name="currentColumnIndex"></param>
        private void SelectVisibleRowAndCell(int currentRowIndex, int currentColumnIndex)
        {
            // The row index is lowered by one so that selecting the "next" row lands on this same
            // row. Row 3 becomes SelectNextVisibleRowAndCell(2), which targets row 3.
            SelectNextVisibleRowAndCell(currentRowIndex - 1, currentColumnIndex);
        }

        /// <summary>
        /// SelectNextVisibleRowAndCell
        /// </summary>
        /// <param name="currentRowIndex"></param>
        /// <param name="currentColumnIndex"></param>
        private void SelectNextVisibleRowAndCell(int currentRowIndex, int currentColumnIndex)
        {
            int nextRowIndex = currentRowIndex + 1;
            int columnIndex = currentColumnIndex;
            // Nothing happens past the last item, for an ungenerated or non-visible row container,
            // or without a cells presenter.
            if (nextRowIndex <= Items.Count - 1 && columnIndex != -1)
            {
                DataGridRow dataGridRow = ( DataGridRow ) ItemContainerGenerator.ContainerFromIndex( nextRowIndex );
                if( dataGridRow != null && dataGridRow.Visibility == Visibility.Visible)
                {
                    DataGridCellsPresenter cellsPresenter = FindVisualChild<DataGridCellsPresenter>( dataGridRow );
                    if ( cellsPresenter != null )
                    {
                        DataGridCell cell = (DataGridCell)cellsPresenter.ItemContainerGenerator.ContainerFromIndex( columnIndex );
                        // A cell that is not hit-test visible is passed over by trying the
                        // following row in the same column. From row 2, if row 3's cell is hidden
                        // this way, row 4 is tried.
                        if ( cell != null && !cell.IsHitTestVisible )
                        {
                            SelectNextVisibleRowAndCell( nextRowIndex, columnIndex );
                            return;
                        }
                        dataGridRow.IsSelected = true;
                        // When the cell container is missing, the row is still selected but no
                        // cell receives focus.
                        cell?.Focus();
                    }
                }
            }
        }

        /// <summary>
        /// SelectPreviousVisibleRowAndCell
        /// </summary>
        /// <param name="currentRowIndex"></param>
        /// <param name="currentColumnIndex"></param>
        private void SelectPreviousVisibleRowAndCell(int currentRowIndex, int currentColumnIndex)
        {
            int previousRowIndex = currentRowIndex - 1;
            int columnIndex = currentColumnIndex;
            // This mirrors SelectNextVisibleRowAndCell moving upward, and it stops at row 0.
            if (previousRowIndex >= 0 && columnIndex != -1)
            {
                DataGridRow dataGridRow = ( DataGridRow ) ItemContainerGenerator.ContainerFromIndex( previousRowIndex );
                if( dataGridRow != null && dataGridRow.Visibility == Visibility.Visible)
                {
                    DataGridCellsPresenter cellsPresenter = FindVisualChild<DataGridCellsPresenter>( dataGridRow );
                    if ( cellsPresenter != null )
                    {
                        DataGridCell cell = (DataGridCell)cellsPresenter.ItemContainerGenerator.ContainerFromIndex( columnIndex );
                        if ( cell != null && !cell.IsHitTestVisible )
                        {
                            SelectPreviousVisibleRowAndCell( previousRowIndex, columnIndex );
                            return;
                        }
                        dataGridRow.IsSelected = true;
                        cell?.Focus();
                    }
                }
            }
        }

        /// <summary>
        /// FindNextValidColumnIndex
        /// </summary>
        /// <param name="currentColumnIndex"></param>
        /// <returns></returns>
        private int FindNextValidColumnIndex( int currentColumnIndex )
        {
            // The step right is clamped at the last column, and hidden columns are skipped by
            // recursion. With four columns, moving right from column 1 when column 2 is hidden
            // lands on column 3. Reaching a hidden last column returns -1.
            int columnCount = currentColumnIndex + 1;
            if (columnCount > Columns.Count - 1)
            {
                columnCount = Columns.Count - 1;
            }

            if ( Columns[columnCount].Visibility != Visibility.Visible )
            {
                if ( columnCount == Columns.Count - 1 )
                {
                    columnCount = -1;
                }
                else
                {
                    columnCount = FindNextValidColumnIndex( columnCount );
                }
            }

            return columnCount;
        }

        /// <summary>
        /// FindPreviousValidColumnIndex
        /// </summary>
        /// <param name="currentColumnIndex"></param>
        /// <returns></returns>
        private int FindPreviousValidColumnIndex( int currentColumnIndex )
        {
            // The step left is clamped at column 0, and hidden columns are skipped. A hidden
            // column 0 gives -1, and the selection call then does nothing.
            int columnCount = currentColumnIndex - 1;
            if ( columnCount < 0 )
            {
                columnCount = 0;
            }

            if ( Columns[columnCount].Visibility != Visibility.Visible )
            {
                if ( columnCount == 0 )
                {
                    columnCount = -1;
                }
                else
                {
                    columnCount = FindPreviousValidColumnIndex( columnCount );
                }
            }

            return columnCount;
        }

        /// <summary>
        /// RecalculateMergeCellInfoProperties
        /// </summary>
        /// <param name="allSortedDataItemHashValues"></param>
        private void RecalculateMergeCellInfoProperties ( IEnumerable<int> allSortedDataItemHashValues )
        {           
            foreach ( var parameterIdentifiers in rowMergeDataGridItemSource.DataGridColumnGroups )
            {
                /*
                 *  Row merging occur if any item has same value across different rows in any columns
                 *  In this case different columns will have same rows count
                */
                if ( parameterIdentifiers.Value.Count < rowMergeDataGridItemSource.Count )
                {
                    foreach ( var mergeCellGroup in parameterIdentifiers.Value )
                    {
                        if ( mergeCellGroup.Key != 0 )
                        {
                            // Members of a group get consecutive indexes in sorted order. If a
                            // group holds items A and C and the sorted order is C, B, A, then C
                            // gets 0 and A gets 1. The group's last item is updated afterwards.
                            int index = 0;
                            foreach ( var values in allSortedDataItemHashValues )
                            {
                                var mergeCellInfo = mergeCellGroup.Value.FirstOrDefault( cellInfo => cellInfo.ItemKey == values );
                                if ( mergeCellInfo != null )
                                {
                                    mergeCellInfo.Index = index++;
                                }
                            }

                            parameterIdentifiers.Value.UpdateMergeCellGroupLastItem( mergeCellGroup.Key );
                        }
                    }
                }
            }
        }

        /// <summary>
        /// SortItemsSource
        /// </summary>
        /// <param name="sortedDataItems"></param>
        private void SortItemsSource ( IEnumerable<object> sortedDataItems )
        {
            // Each sorted item is moved to its position while change notifications are suspended.
            // With source A, B, C and sorted order C, A, B, the first step is Move(2, 0), which
            // already leaves A and B in place.
            rowMergeDataGridItemSource.suspendCollectionChangeNotification = true;

            for ( int i = 0; i < sortedDataItems.Count(); i++ )
            {
                int index = rowMergeDataGridItemSource.IndexOf( sortedDataItems.ElementAt( i ) );
                if ( index != -1 )
                {
                    rowMergeDataGridItemSource.Move( index, i );
                }
            }

            // Notifications are resumed only after every move is done.
            rowMergeDataGridItemSource.suspendCollectionChangeNotification = false;
        }
    }
}
