/*
 * A dictionary keyed by column hash code whose values are RowMergeDataGridCellGroups holding the
 * merge bookkeeping for each column. Every operation looks up the column and forwards the call to
 * its group. Inserting creates the group the first time a column is seen. Removal, lookup and
 * updates for an unknown column do nothing; lookup returns null.
 */
using System.Collections.Generic;
using System.Windows.Controls;

namespace Belridor.Gulliver.CommonWpfControls
{
    class RowMergeDataGridColumnGroups : Dictionary<int, RowMergeDataGridCellGroups>
    {
        internal void InsertItem(int columnHashCode, int dataItemHashCode)
        {
            // The public insert always passes 0 for both the property hash and the previous-object
            // hash.
            InsertItem(columnHashCode, 0, dataItemHashCode, 0);
        }

        internal void RemoveItem(int columnHashCode, int dataItemHashCode)
        {
            if (ContainsKey(columnHashCode))
            {
                this[columnHashCode].RemoveItem(dataItemHashCode);
            }
        }

        /// <summary>
        /// Returns null when the column has no entry yet, so callers must handle a missing result.
        /// </summary>
        internal MergeCellInfo GetValue(int columnHashCode, int parameterHashCode, int dataItemHashCode)
        {
            if (ContainsKey(columnHashCode))
            {
                return this[columnHashCode].GetValue(parameterHashCode, dataItemHashCode);
            }

            return null;
        }

        internal void UpdateHashCode(int columnHashCode, int dataItemHashCode, int previousObjectHashCode, int parameterNewHashCode, int parameterOldHashCode)
        {
            if (ContainsKey(columnHashCode))
            {
                this[columnHashCode].UpdateHashCode(dataItemHashCode, previousObjectHashCode, parameterNewHashCode, parameterOldHashCode);
            }
        }

        internal void UpdateItemPosition(int columnHashCode, int dataItemHashCode, int previousObjectHashCode, int parameterHashCode)
        {
            if (ContainsKey(columnHashCode))
            {
                this[columnHashCode].UpdateItemPosition(dataItemHashCode, previousObjectHashCode, parameterHashCode);
            }
        }


        /// <summary>
        /// Creates an empty group for a column on first use, then inserts the same way as for an
        /// existing column.
        /// </summary>
        private void InsertItem(int columnHashCode, int propertyHashCode, int dataItemHashCode, int previousObjectHashCode)
        {
            if (ContainsKey(columnHashCode))
            {
                this[columnHashCode].InsertItemAfter(propertyHashCode, dataItemHashCode, previousObjectHashCode);
            }
            else
            {
                Add(columnHashCode, new RowMergeDataGridCellGroups());
                this[columnHashCode].InsertItemAfter(propertyHashCode, dataItemHashCode, previousObjectHashCode);
            }
        }
    }
}
