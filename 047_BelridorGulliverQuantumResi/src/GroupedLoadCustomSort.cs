/*
 * Sorts load rows in a grid so that a load in a fixture group is ordered by a value read from the
 * object the callback returns for it, not from the load itself. CompareInternal is the override
 * the CustomSort base calls for each pair. It maps both loads through the callback, reads the
 * column's property from the two results with GetPropertyValue, and orders by Id when those values
 * tie. Pairs with equal Ids, and pairs where neither load is in a group, go to the base
 * comparison.
 */
using System;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Design;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// The grouped load custom sort.
    /// </summary>
    /// <typeparam name="T">the type parameter.</typeparam>
    public class GroupedLoadCustomSort<T> : CustomSort where T : class, ILoadViewModel
    {
        /// <summary>
        /// column name.
        /// </summary>
        private readonly string columnName;

        /// <summary>
        /// The sorting call back.
        /// </summary>
        private readonly Func<ILoadViewModel, DomainObjectModelViewBase> sortingCallBack;

        /// <summary>
        /// The same compare object value.
        /// </summary>
        private const int SameCompareObjectValue = 0;

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupedLoadCustomSort{T}" /> class.
        /// </summary>
        /// <param name="cellArgs">
        /// The cell args.
        /// </param>
        /// <param name="columnName">
        /// The column name.
        /// </param>
        /// <param name="sortingCallBack">
        /// The sorting call back.
        /// </param>
        public GroupedLoadCustomSort(DataGridCustomSortCellArgs cellArgs, string columnName, Func<ILoadViewModel, DomainObjectModelViewBase> sortingCallBack) :
            base(cellArgs)
        {
            // Names the property read from the callback results; a null or empty name makes every
            // pair compare equal once sorting is on.
            this.columnName = columnName;
            // May be null, in which case both group objects become null and CompareGroupedInternal
            // compares two null values.
            this.sortingCallBack = sortingCallBack;
        }

        /// <summary>
        /// Return the comparison value based on the grouping of loads.
        /// </summary>
        /// <param name="object1">
        /// The object1.
        /// </param>
        /// <param name="object2">
        /// The object2.
        /// </param>
        /// <returns>
        /// compare value.
        /// </returns>
        protected override int CompareInternal(object object1, object object2)
        {
            // With sorting off, an object compared with an equal object gives 0 and every other
            // pair gives -1, so no value order is produced.
            if (!ShouldSort)
            {
                if (object1.Equals(object2))
                {
                    return SameCompareObjectValue;
                }

                return -1;
            }
            if (String.IsNullOrEmpty(columnName))
            {
                return SameCompareObjectValue;
            }

            // An argument that is not a T becomes null here rather than throwing.
            var objectToCompare1 = object1 as T;
            var objectToCompare2 = object2 as T;
            // Equal Ids skip the group path and go to the base comparison. This includes two
            // arguments that are not T, because both sides are then null.
            if (objectToCompare1?.Id == objectToCompare2?.Id)
            {
                return base.CompareInternal(objectToCompare1, objectToCompare2);
            }

            // The group path is taken when either load has a fixture group. For example, a grouped
            // load compared with an ungrouped one still compares the two callback results.
            if (objectToCompare1?.AssignedFixtureModelView?.AssociatedFixtureGroup != null || objectToCompare2?.AssignedFixtureModelView?.AssociatedFixtureGroup != null)
            {
                var groupObject1 = sortingCallBack?.Invoke(objectToCompare1);
                var groupObject2 = sortingCallBack?.Invoke(objectToCompare2);
                var compareValue = CompareGroupedInternal(groupObject1, groupObject2);
                // A tie on the group value, such as two loads in the same group, is broken by Id
                // in the current sort direction, so members of one group keep a fixed order.
                if (compareValue == 0)
                {
                    compareValue = CompareSameObjectNameWithId(objectToCompare1, objectToCompare2);
                }

                return compareValue;
            }

            return base.CompareInternal(objectToCompare1, objectToCompare2);
        }

        /// <summary>
        /// Compare the grouped objects.
        /// </summary>
        /// <param name="object1">
        /// The object1.
        /// </param>
        /// <param name="object2">
        /// The object2.
        /// </param>
        /// <returns>
        /// The compare value.
        /// </returns>
        private int CompareGroupedInternal(object object1, object object2)
        {
            // A null group object yields a null value instead of a property lookup.
            var value1 = object1 != null ? GetPropertyValue(object1, columnName) : null;
            var value2 = object2 != null ? GetPropertyValue(object2, columnName) : null;

            return GetComparerValue(value1, value2);
        }

        /// <summary>
        /// Compare the same objects.
        /// </summary>
        /// <param name="objectToCompare1">
        /// The object to compare1.
        /// </param>
        /// <param name="objectToCompare2">
        /// The object to compare2.
        /// </param>
        /// <returns>
        /// compared value.
        /// </returns>
        private int CompareSameObjectNameWithId(T objectToCompare1, T objectToCompare2)
        {
            return UtilityFunctions.CompareObjects(objectToCompare1.Id, objectToCompare2.Id, SortDirection);
        }
    }
}
