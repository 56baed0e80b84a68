/*
 * Adds a second sort level for one column: rows the base comparison finds equal are ordered by
 * Name in the current SortDirection. That second level runs only when the column identifier
 * matches the configured one, compared ignoring case. All other columns keep the base result.
 */
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// 1. Sortable column.click 1st click-->should sort level 2-device name. (Instead of Area name, alfabetical device name)
    /// 2. This issue occurs because first click of column sort should happen at Level 2 sort not level 1
    /// </summary>
    public class DualLevelCustomSort : CustomSort
    {
        private string columnIdentifierToSort;
        private string columnIdentifier;
        public DualLevelCustomSort(DataGridCustomSortCellArgs cellArgs, string columnIdentifierToSort)
            : base(cellArgs)
        {
            this.columnIdentifier = cellArgs.ColumnIdentifier;
            this.columnIdentifierToSort = columnIdentifierToSort;
        }

        protected override int CompareInternal(object x, object y)
        {
            // A non-zero base result is returned unchanged, and only ties fall through to the name
            // comparison.
            int retVal = base.CompareInternal(x, y);
            if (retVal == 0 && 0 == string.Compare(this.columnIdentifierToSort, this.columnIdentifier, true))
            {
                // Rows are cast directly, so for the matching column they must be
                // DomainObjectModelViewBase instances or the cast throws.
                retVal = CompareName((DomainObjectModelViewBase)x, (DomainObjectModelViewBase)y);
            }

            return retVal;
        }

        /// <summary>
        /// method to compare device names
        /// </summary>
        /// <param name="object1">object to be compared.</param>
        /// <param name="object2">overall view.</param>
        /// <returns>returns numbers if less than - return -1.
        /// if greater return 1
        /// if equal return 0</returns>
        private int CompareName(DomainObjectModelViewBase object1, DomainObjectModelViewBase object2)
        {
           // Delegates to UtilityFunctions.CompareObjects with the current SortDirection, so the
           // name order follows the column's direction.
           return UtilityFunctions.CompareObjects(object1.Name, object2.Name, this.SortDirection);
        }
    }
}
