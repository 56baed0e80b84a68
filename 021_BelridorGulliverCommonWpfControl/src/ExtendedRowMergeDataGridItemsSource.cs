/*
 * Keeps an observable copy of a bound row collection for the row-merging grid, skipping the
 * new-item placeholder row, and records every added or removed row in two places per merging
 * column: the column group table held here and the GroupParameters attached to that column.
 * Initialize must run after construction. It subscribes to the source, copies the rows with
 * notifications suspended, and then raises one Reset so grouping is built once for all rows. Adds
 * and removes on the source are mirrored through Insert, Add and Remove, whose change events reach
 * OnCollectionChanged and update grouping. When a row's group value changes,
 * ParametersValueChanged moves the row next to rows sharing its new value and then updates the
 * column group table.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Data;
using System.Linq;
using System.Windows.Controls;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.CommonWpfControls
{
    [BelridorLoggingAttribute]
    class ExtendedRowMergeDataGridItemsSource : ObservableCollection<object>
    {
        #region Data Memebers
        /// <summary>
        /// Rows are read from this source. ClearItemsSource sets it to null, after which Initialize
        /// and ClearItemsSource do nothing.
        /// </summary>
        IEnumerable baseSourceCollection;
        /// <summary>
        /// Its Columns are queried again on every grouping update, so a column whose merging is
        /// switched on is picked up at the next change.
        /// </summary>
        readonly ExtendedRowMergeDataGrid parentDataGrid;
        /// <summary>
        /// Keyed by column hash code and row hash code, as every call below passes them; it is
        /// emptied only by ClearItemsSource.
        /// </summary>
        RowMergeDataGridColumnGroups dataGridColumnGroups;
        /// <summary>
        /// While true, OnCollectionChanged neither raises the event nor touches grouping.
        /// Initialize sets it around the bulk copy.
        /// </summary>
        internal bool suspendCollectionChangeNotification;
        #endregion

        #region Properties

        internal RowMergeDataGridColumnGroups DataGridColumnGroups
        {
            get { return dataGridColumnGroups; }
        }

        #endregion
        #region constructor
        /// <summary>
        /// Only stores references. No subscription or copying happens until Initialize is called.
        /// </summary>
        public ExtendedRowMergeDataGridItemsSource(IEnumerable newSource, ExtendedRowMergeDataGrid parent)
        {
            baseSourceCollection = newSource;
            parentDataGrid = parent;
            dataGridColumnGroups = new RowMergeDataGridColumnGroups();
        }
        #endregion

        internal void Initialize()
        {
            if (baseSourceCollection != null)
            {
                // RegisterCollectionChangedEventHandler unsubscribes first, so calling Initialize
                // again still leaves a single handler on the source.
                RegisterCollectionChangedEventHandler(baseSourceCollection);

                // Suspending means each Add below raises no event and does no per-row grouping;
                // the single Reset afterwards runs InsertItemsInGroup once over all copied rows.
                suspendCollectionChangeNotification = true;
                foreach (object item in baseSourceCollection)
                {
                    if (IsValidItem(item))
                    {
                        Add(item);
                    }
                }
                suspendCollectionChangeNotification = false;
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        /// <summary>
        /// Only the placeholder row of an editable CollectionView is rejected; null items pass this
        /// check.
        /// </summary>
        public static bool IsValidItem(object item)
        {
            return item != CollectionView.NewItemPlaceholder;
        }

        /// <summary>
        /// Undoes the setup in order: it unsubscribes from the source, empties the column group
        /// table, detaches the value-change handler from each merging column's GroupParameters and
        /// clears their rows for that column, and finally empties this collection. Clear runs last,
        /// so the Reset it raises regroups an empty list and registers nothing.
        /// </summary>
        internal void ClearItemsSource()
        {
            if (baseSourceCollection != null)
            {
                UnregisterCollectionChangedEventHandler(baseSourceCollection);
                baseSourceCollection = null;
                dataGridColumnGroups.Clear();
                var mergableColumns = parentDataGrid.Columns.Where(column => (bool)column.GetValue(ExtendedDataGridColumnBehaviour.IsMergingEnabledProperty));
                foreach (DataGridColumn column in mergableColumns)
                {
                    GroupParameters groupParameters = (GroupParameters)column.GetValue(ExtendedDataGridColumnBehaviour.GroupParametersProperty);
                    groupParameters.ParameterValueChanged -= ParametersValueChanged;
                    groupParameters.ClearDataItems(column.GetHashCode());
                }

                Clear();
            }
        }

        /// <summary>
        /// For every row and every column with merging enabled, this registers the row's hash code
        /// in the column group table and adds the row to that column's GroupParameters under the
        /// column's hash code.
        /// </summary>
        private void InsertItemsInGroup(IEnumerable items)
        {
            foreach (object item in items)
            {
                var mergableColumns = parentDataGrid.Columns.Where(column => (bool)column.GetValue(ExtendedDataGridColumnBehaviour.IsMergingEnabledProperty));

                foreach (DataGridColumn column in mergableColumns)
                {
                    GroupParameters groupParameters = (GroupParameters)column.GetValue(ExtendedDataGridColumnBehaviour.GroupParametersProperty);
                    // Unsubscribing before subscribing keeps exactly one handler per
                    // GroupParameters, even though this runs once for every row.
                    groupParameters.ParameterValueChanged -= ParametersValueChanged;
                    groupParameters.ParameterValueChanged += ParametersValueChanged;
                    int columnHashCode = column.GetHashCode();
                    dataGridColumnGroups.InsertItem(columnHashCode, item.GetHashCode());
                    groupParameters.AddDataItem(column.GetHashCode(), item);
                }
            }
        }

        /// <summary>
        /// Mirror of InsertItemsInGroup. It removes each row from every merging column's
        /// GroupParameters and from the column group table. The handler stays attached.
        /// </summary>
        private void RemoveItemsFromGroup(IEnumerable items)
        {
            foreach (object item in items)
            {
                var mergableColumns = parentDataGrid.Columns.Where(column => (bool)column.GetValue(ExtendedDataGridColumnBehaviour.IsMergingEnabledProperty));

                foreach (DataGridColumn column in mergableColumns)
                {
                    GroupParameters groupParameters = (GroupParameters)column.GetValue(ExtendedDataGridColumnBehaviour.GroupParametersProperty);
                    groupParameters.RemoveDataItem(column.GetHashCode(), item);
                    dataGridColumnGroups.RemoveItem(column.GetHashCode(), item.GetHashCode());
                }
            }
        }

        /// <summary>
        /// Reacts when one row's group value in one column changes. It finds where the row should
        /// sit among rows that match its current values, moves it there if needed, and then tells
        /// the column group table the row's new and old values together with the row now above it.
        /// If the row moved, it also re-records the row's position in every other merging column.
        /// </summary>
        private void ParametersValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var parameterValue = sender as ParametersValue;
            if (parameterValue != null)
            {
                int nCurrentValueIndex = IndexOf(parameterValue.Source);
                // Returns -1 when no other row matches this row's current values in the merging
                // columns.
                int newIndex = FindNewIndexForPreviuosItem(parameterValue.Source, nCurrentValueIndex);
                // 0 stands for "no group value" (the converter returns 0 when any part is unset),
                // so a row with no previous value skips the left-a-group test below.
                int nOldValue = (e.OldValue != null ? (int)e.OldValue : 0);
                int nNewValue = (e.NewValue != null ? (int)e.NewValue : 0);
                bool isMovedInternally = false;

                // Example with one merging column: rows A(5), B(7), C(7), D(9), and A changes to
                // 7. A is at index 0, and its group {B, C} spans indices 1..2, so newIndex is 3
                // and the move leaves B, C, A, D. If A instead changed to 9 while B still held 5,
                // then newIndex is -1, and A leaving a shared group sends it to the end.
                if ((nOldValue != 0 && !IsSingleItemInPreviousGroup(parameterValue.Source)) || (newIndex != -1))
                {
                    isMovedInternally = MoveItemInternally(nCurrentValueIndex, newIndex);
                }

                //Befor hashcode update get previous hashcode
                object previousObject = null;
                // Read after the possible move, so the neighbour is the row now directly above. A
                // row at index 0 has no neighbour, which is passed on as 0.
                int i = (IndexOf(parameterValue.Source) - 1);
                if (i >= 0)
                {
                    previousObject = this.ElementAt(IndexOf(parameterValue.Source) - 1);
                }
                dataGridColumnGroups.UpdateHashCode(parameterValue.ColumnHashCode, parameterValue.Source.GetHashCode(), (previousObject == null ? 0 : previousObject.GetHashCode()), nNewValue, nOldValue);

                // Positions in other columns need refreshing only when the row's index actually
                // changed.
                if (isMovedInternally)
                {
                    //After hashcode update update previous column collections
                    UpdatePreviousColumns(parameterValue.ColumnHashCode, parameterValue.Source, previousObject);
                }

            }
        }

        /// <summary>
        /// For every merging column except the one that changed, this re-records the row as
        /// following previousObject (0 when it is first) under that column's current value. Columns
        /// where the row has no ParametersValue are skipped.
        /// </summary>
        private void UpdatePreviousColumns(int updatedColumnHashCode, object dataItem, object previousObject)
        {
            var mergableColumns = parentDataGrid.Columns.Where(column => (bool)column.GetValue(ExtendedDataGridColumnBehaviour.IsMergingEnabledProperty) && column.GetHashCode() != updatedColumnHashCode);

            foreach (DataGridColumn column in mergableColumns)
            {
                GroupParameters groupParameters = (GroupParameters)column.GetValue(ExtendedDataGridColumnBehaviour.GroupParametersProperty);
                ParametersValue parametersValue = groupParameters.GetParameterValue(dataItem);
                if (parametersValue != null)
                {
                    dataGridColumnGroups.UpdateItemPosition(column.GetHashCode(), dataItem.GetHashCode(), (previousObject == null ? 0 : previousObject.GetHashCode()), parametersValue.Value);
                }
            }
        }

        /// <summary>
        /// newIndex is an insertion point counted while the row is still in place. Moving down
        /// therefore uses newIndex - 1, because taking the row out shifts later rows up by one; for
        /// example, old 0 and new 3 gives Move(0, 2). A newIndex of -1 sends the row to the end
        /// unless it is already last. The return value tells whether Move was called.
        /// </summary>
        private bool MoveItemInternally(int oldIndex, int newIndex)
        {
            bool isMoved = false;

            if (newIndex != -1)
            {
                if (newIndex < oldIndex)
                {
                    Move(oldIndex, newIndex);
                    isMoved = true;
                }
                else if (newIndex > oldIndex)
                {
                    Move(oldIndex, newIndex - 1);
                    isMoved = true;
                }
            }
            else
            {
                int lastIndex = (Count - 1);
                if (lastIndex != oldIndex)
                {
                    Move(oldIndex, lastIndex);
                    isMoved = true;
                }
            }

            return isMoved;
        }

        /// <summary>
        /// Unsubscribing first makes repeated registration harmless. Sources that do not raise
        /// collection change events are copied once and never followed.
        /// </summary>
        private void RegisterCollectionChangedEventHandler(IEnumerable source)
        {
            UnregisterCollectionChangedEventHandler(source);
            var notifyingSource = source as INotifyCollectionChanged;
            if (notifyingSource != null)
            {
                notifyingSource.CollectionChanged += OnSourceCollection_CollectionChanged;
            }
        }

        private void UnregisterCollectionChangedEventHandler(IEnumerable source)
        {
            var notifyingSource = source as INotifyCollectionChanged;
            if (notifyingSource != null)
            {
                notifyingSource.CollectionChanged -= OnSourceCollection_CollectionChanged;
            }
        }

        #region Event Handlers

        /// <summary>
        /// Called when [source collection changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Collections.Specialized.NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void OnSourceCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove on the source are mirrored; other actions raised by the source
            // leave this collection unchanged.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (e.NewItems != null)
                    {
                        // NewStartingIndex may be -1, in which case InsertDataItem appends. The
                        // position is advanced even for skipped placeholder items, so each item
                        // keeps its offset within the batch.
                        int iInsertPoint = e.NewStartingIndex;
                        foreach (object item in e.NewItems)
                        {
                            if (IsValidItem(item))
                            {
                                InsertDataItem(item, iInsertPoint);
                            }
                            iInsertPoint++;
                        }
                    }
                    break;

                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems != null)
                    {
                        foreach (object item in e.OldItems)
                        {
                            // Each Remove raises a Remove event here, which takes the row out of
                            // grouping through RemoveItemsFromGroup.
                            Remove(item);
                        }
                    }
                    break;
            }
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (!suspendCollectionChangeNotification)
            {
                // Listeners are notified before grouping is updated, so they briefly see the new
                // rows before the column groups include them.
                base.OnCollectionChanged(e);
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Replace:
                        break;
                    case NotifyCollectionChangedAction.Add:
                        if (e.NewItems != null)
                        {
                            InsertItemsInGroup(e.NewItems);
                            // Clearing CustomSort after rows are added makes the view show rows in
                            // this collection's order.
                            ResetCustomSort();
                        }
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        if (e.OldItems != null)
                        {
                            RemoveItemsFromGroup(e.OldItems);
                        }
                        break;
                    case NotifyCollectionChangedAction.Reset:
                        // ToList takes a snapshot of the current rows, so all of them are
                        // registered for grouping at once.
                        InsertItemsInGroup(this.ToList());
                        break;
                    case NotifyCollectionChangedAction.Move:
                        // A move to the same index leaves the view's sort alone.
                        if (e.NewStartingIndex != e.OldStartingIndex)
                        {
                            ResetCustomSort();
                        }

                        break;
                }
            }
        }

        #endregion

        /// <summary>
        /// An index of -1 appends the item; any other index inserts at that exact position.
        /// </summary>
        private void InsertDataItem(object item, int insertPoint)
        {
            if (insertPoint != -1)
            {
                Insert(insertPoint, item);
            }
            else
            {
                Add(item);
            }
        }

        /// <summary>
        /// Finds the group among all other rows that matches this row's current values, then keeps
        /// oldIndex if it lies inside that group, or otherwise returns the slot just after the
        /// group.
        /// </summary>
        private int FindNewIndexForPreviuosItem(object dataItem, int oldIndex)
        {
            //This function return a valid position(index) in previous column group for current oldIndex value of dataItem

            IEnumerable<object> groupItems = GetItemsGroupCollection(this.Where(item => item != dataItem), parentDataGrid.Columns, dataItem);
            int newIndex = FindInsertionPointInGroup(groupItems, oldIndex);

            return newIndex;
        }

        /// <summary>
        /// True when no other row had this row's previous value in the merging columns that apply,
        /// meaning its old group held only this row.
        /// </summary>
        private bool IsSingleItemInPreviousGroup(object dataItem)
        {
            return GetItemsGroupCollection(this.Where(item => item != dataItem), parentDataGrid.Columns, dataItem, true).Count() == 0;
        }

        /// <summary>
        /// Uses the positions of the group's first and last rows. Example: a group at indices 3..5
        /// keeps insertPoint 4, turns insertPoint 1 into 6, and an empty group gives -1.
        /// </summary>
        private int FindInsertionPointInGroup(IEnumerable<object> collectionGroup, int insertPoint)
        {
            int insertionIndex = -1;

            int startingIndex = -1;
            object firstOrDefault = collectionGroup.FirstOrDefault();
            if (firstOrDefault != null)
            {
                startingIndex = IndexOf(firstOrDefault);
            }

            int endingIndex = -1;
            object lastOrDefault = collectionGroup.LastOrDefault();
            if (lastOrDefault != null)
            {
                endingIndex = IndexOf(lastOrDefault);
            }

            if (startingIndex != -1 && endingIndex != -1)
            {
                if (insertPoint >= startingIndex && insertPoint <= endingIndex)
                {
                    insertionIndex = insertPoint;
                }
                else
                {
                    insertionIndex = (endingIndex + 1);
                }
            }
            return insertionIndex;
        }

        /// <summary>
        /// Resets the sort in the ListCollectionView to null. This means that all data after binding will be out of order and any rows moved by the user will return to their original order.
        /// </summary>
        private void ResetCustomSort()
        {
            var collectionView = CollectionViewSource.GetDefaultView(this) as ListCollectionView;
            if (collectionView != null)
            {
                collectionView.CustomSort = null;
            }
        }

        /// <summary>
        /// Gets the items group collection.
        /// </summary>
        /// <param name="collection">The collection.</param>
        /// <param name="columns">The columns.</param>
        /// <param name="dataItem">The data item.</param>
        /// <param name="checkForPreviousGroup">if set to <c>true</c> [check for previous group].</param>
        /// <returns>Returns the filtered list of data items</returns>
        private static IEnumerable<object> GetItemsGroupCollection(IEnumerable<object> collection, IEnumerable<DataGridColumn> columns, object dataItem, bool checkForPreviousGroup = false)
        {
            Log.LogDebug("ExtendedRowMergeDataGridItemsSource.GetItemsGroupCollection started");

            // Narrows the rows column by column, in Columns order, keeping rows that match
            // dataItem in each merging column where dataItem has a ParametersValue with grouping
            // enabled. When checkForPreviousGroup is set, it matches against dataItem's old value
            // instead of its current one. A column that matches nothing leaves the previous
            // narrowing in place.
            IEnumerable<object> filteredCollection = collection;

            List<object> selectedCollection = new List<object>();
            var mergableColumns = columns.Where(column => (bool)column.GetValue(ExtendedDataGridColumnBehaviour.IsMergingEnabledProperty));
            foreach (DataGridColumn column in mergableColumns)
            {
                GroupParameters groupParameter = (GroupParameters)column.GetValue(ExtendedDataGridColumnBehaviour.GroupParametersProperty);
                var dataItemParametersValue = groupParameter.GetParameterValue(dataItem);
                if (dataItemParametersValue != null)
                {
                    IEnumerable<object> columnFilteredCollection = null;
                    if (dataItemParametersValue.GroupingEnabled)
                        columnFilteredCollection = filteredCollection.Where(item => CanGroupItem(checkForPreviousGroup, groupParameter, dataItemParametersValue, item));
                    // A non-empty match becomes both the set for the next column and the current
                    // result.
                    if (columnFilteredCollection != null && columnFilteredCollection.Any())
                    {
                        filteredCollection = columnFilteredCollection.ToList();
                        selectedCollection.Clear();
                        selectedCollection.AddRange(filteredCollection);
                    }
                    else if (dataItemParametersValue.IsDirty && dataItemParametersValue.OldValue != 0)
                    {
                        object lastItem = selectedCollection.LastOrDefault();
                        if (lastItem != null)
                        {
                            selectedCollection.Clear();
                            selectedCollection.Add(lastItem);
                            filteredCollection = selectedCollection;
                        }
                    }
                }

                // Once nothing is selected, later columns cannot add rows back, so the loop stops
                // and the empty result is returned.
                if (selectedCollection.Count == 0)
                {
                    break;
                }
            }

            Log.LogDebug("ExtendedRowMergeDataGridItemsSource.GetItemsGroupCollection ended");
            return selectedCollection;
        }

        /// <summary>
        /// Compares the item's value in this column with dataItem's old value when checking the
        /// previous group, and with its current value otherwise. Items with no ParametersValue in
        /// this column never match.
        /// </summary>
        private static bool CanGroupItem(bool checkForPreviousGroup, GroupParameters groupParameter, ParametersValue dataItemParametersValue, object item)
        {
            bool isSelected = false;
            var itemParametersValue = groupParameter.GetParameterValue(item);
            if (itemParametersValue != null)
            {
                if (checkForPreviousGroup)
                {
                    if (itemParametersValue.Value == dataItemParametersValue.OldValue)
                    {
                        isSelected = true;
                    }
                }
                else if (itemParametersValue.Value == dataItemParametersValue.Value)
                {
                    isSelected = true;
                }
            }
            return isSelected;
        }

        static ILogger<ExtendedRowMergeDataGridItemsSource> Log
        {
            get { return BelridorLogging<ExtendedRowMergeDataGridItemsSource>.Log; }
        }
    }
}
