/*
 * Orders load rows in a data grid so that loads sharing a zone stay together. For the designated
 * zone column, each row's load is mapped to a representative zonable object, and rows are ordered
 * by that object's name. Rows within one zone fall back to the base comparison. Other columns use
 * the base comparison unchanged. When no sort is active, the comparer reports equality only for
 * identical rows or rows of the same zone, and otherwise returns -1.
 */
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Design;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// LoadCustomSort: public class to sort load list based on the zone
    /// </summary>
    public class LoadCustomSort : CustomSort
    {
        /// <summary>
        /// Column this comparer is attached to, taken from the cell arguments.
        /// </summary>
        private readonly string columnIdentifier;
        /// <summary>
        /// Column whose rows are grouped by zone. The zone logic runs only when it equals
        /// columnIdentifier, and that Equals check is case-sensitive.
        /// </summary>
        private readonly string columnIdentifierToSort;
        private const int SameCompareObjectValue = 0;

        public LoadCustomSort(DataGridCustomSortCellArgs cellArgs, string columnIdentifierToSort)
            : base(cellArgs)
        {
            this.columnIdentifier = cellArgs.ColumnIdentifier;
            this.columnIdentifierToSort = columnIdentifierToSort;
        }

        /// <summary>
        /// Override Comparing Custom
        /// </summary>
        /// <param name="object1">source object one for compare</param>
        /// <param name="object2">source object two for compare</param>
        protected override int CompareInternal(object object1, object object2)
        {
            // Check which device will be first when no sorting is selected
            if (!ShouldSort)
            {
                // Equals is called on object1, so object1 must not be null here.
                if (object1.Equals(object2))
                {
                    return SameCompareObjectValue;
                }
                else
                {
                    if (columnIdentifier.Equals(columnIdentifierToSort))
                    {
                        // Get first lood model view 
                        var zonableObj1 = GetZonableModelView(object1 as ILoadViewModel);

                        // Get second lood model view 
                        var zonableObj2 = GetZonableModelView(object2 as ILoadViewModel);

                        // Two rows that resolve to the same zonable object compare equal, and so
                        // do two rows that both resolve to null.
                        if (zonableObj1 == zonableObj2)
                        {
                            return SameCompareObjectValue;
                        }
                    }

                    // Every other unsorted pair reports object1 as the smaller, whatever order the
                    // arguments come in.
                    return -1;
                }
            }
            else
            {
                if (columnIdentifier.Equals(columnIdentifierToSort))
                {
                    // Get first lood model view 
                    var zonableObj1 = GetZonableModelView(object1 as ILoadViewModel);

                    // Get second lood model view 
                    var zonableObj2 = GetZonableModelView(object2 as ILoadViewModel);

                    // Across zones both objects' Name is read, so when they differ both must
                    // resolve to non-null objects. The names are then compared in SortDirection
                    // through UtilityFunctions.CompareObjects.
                    if (zonableObj1 == zonableObj2)
                    {
                        // Default Comparision
                        return base.CompareInternal(object1, object2);
                    }
                    else
                    {
                        // Sorting based on zone name 
                        return UtilityFunctions.CompareObjects(zonableObj1.Name, zonableObj2.Name, SortDirection);
                    }
                }
                else
                {
                    // Columns other than the zone column keep the base ordering.
                    return base.CompareInternal(object1, object2);
                }
            }

        }

        /// <summary>
        /// Get zonalble Model View form load view model
        /// </summary>
        /// <param name="loadViewModel">load view model to get zonable model view</param>
        /// <returns>Return zonalble model view</returns>
        private DomainObjectModelViewBase GetZonableModelView(ILoadViewModel loadViewModel)
        {
            // A zone holding more than one zonable item is represented by the first item of its
            // collection, so every load in that zone maps to the same object.
            if (loadViewModel != null && loadViewModel.ZonableModelView?.AssociatedZone?.AssociatedZonableModelViewCollection?.Count > 1)
            {
                var firstObj = loadViewModel != null ? loadViewModel.ZonableModelView.AssociatedZone.AssociatedZonableModelViewCollection.FirstOrDefault() : null;
                
                //Always sort based on SmartLamp Zone Name 
                var zonableObj = firstObj as DomainObjectModelViewBase;
                // For a SmartLampLight, its parent stands for the zone when the parent is a
                // SmartLampModelView. Otherwise the light itself is used.
                if (zonableObj.ObjectType == Infrastructure.DomainObjectFramework.ObjectType.SmartLampLight)
                {
                    return (zonableObj.ParentModelView as SmartLampModelView)
                        ?? zonableObj;
                }
                else
                {
                    return zonableObj;
                }
            }
            else
            {
                // Loads with no shared zone are keyed by the parent of their LoadModelView. That
                // covers loads with no zone and loads in a single-item zone. A null row, or a row
                // that is not an ILoadViewModel, yields null.
                return (loadViewModel != null ? loadViewModel.LoadModelView.ParentModelView : null);
            }
        }
    }
}
