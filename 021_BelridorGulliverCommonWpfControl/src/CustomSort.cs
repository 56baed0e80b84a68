/*
 * Sorts data grid rows by walking a dotted property path on each row, optionally passing the
 * result through a value converter, and then ordering the two results with nulls placed according
 * to the sort direction. DataGridCellArgs and DataGridCustomSortCellArgs carry cell and sort
 * details, and the sort arguments are used to build a CustomSort, which a collection view can use
 * as its IComparer. Compare resolves both rows through GetPropertyValue one path segment at a
 * time, where a segment such as Items[2] picks an element of a collection property.
 * GetComparerValue then decides the order.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Windows.Data;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.CommonWpfControls
{
    /// <summary>
    /// DataGridCellArgs - Provides data for a cell.
    /// </summary>
    public struct DataGridCellArgs
    {
        /// <summary>
        /// Gets or Sets the Data Context
        /// </summary>
        public Object DataContext { get; set; }

        /// <summary>
        /// Gets or Sets the Column Identifier
        /// </summary>
        public string ColumnIdentifier { get; set; }

        /// <summary>
        /// Gets or Sets the New Value
        /// </summary>
        public Object NewValue { get; set; }

        /// <summary>
        /// Gets or Sets the boolean to notify a new item
        /// </summary>
        public bool IsNewItem { get; set; }

        /// <summary>
        /// Gets or Sets the Old Value
        /// </summary>
        public Object OldValue { get; set; }
    }

    /// <summary>
    /// DataGridCustomSortCellArgs - Provides data for the Sorting event.
    /// </summary>
    public struct DataGridCustomSortCellArgs
    {
        /// <summary>
        /// Gets or Sets the List Sort Direction
        /// </summary>
        public ListSortDirection? ListSortDirection{get;set;}

        /// <summary>
        /// Gets or Sets the Column Identifier
        /// </summary>
        public string ColumnIdentifier { get; set; }

        /// <summary>
        /// Gets or Sets the Sort Member Path
        /// </summary>
        public string SortMemberPath { get; set; }

        /// <summary>
        /// Gets or Sets the IValueConverter
        /// </summary>
        public IValueConverter Converter { get; set; }

        /// <summary>
        /// Gets or Sets the Converter Parameter
        /// </summary>
        public Object ConverterParameter { get; set; }
        
        /// <summary>
        /// Gets or Sets the item source
        /// </summary>
        public IEnumerable ItemsSource { get; set; }
    }

    public class CustomSort : IComparer
    {
        #region Constructor
        /// <summary>
        /// The arguments must carry a sort direction, because reading Value on an empty nullable
        /// throws InvalidOperationException. Every new comparer starts with ShouldSort set to true.
        /// </summary>
        public CustomSort(DataGridCustomSortCellArgs args)
        {
            this.SortMemberPath = args.SortMemberPath;
            this.SortDirection = args.ListSortDirection.Value;
            this.Converter = args.Converter;
            this.ConverterParameter = args.ConverterParameter;
            this.ShouldSort = true;
        }
        #endregion

        /// <summary>
        /// When false, CompareInternal reads no property values and orders items only by whether
        /// they are equal.
        /// </summary>
        public bool ShouldSort{ get; set; }

        public string SortMemberPath { get; private set; }

        public ListSortDirection SortDirection { get; private set; }

        public IValueConverter Converter { get; private set; }

        public object ConverterParameter { get; private set; }

        /// <summary>
        /// Gets the property value
        /// </summary>
        /// <param name="source">source object of the property</param>
        /// <param name="propertyPath">Property to obtain the value</param>
        /// <returns></returns>
        protected object GetPropertyValue(object source, string propertyPath)
        {
            object sourceValue = null;
            Type type = source.GetType();
            //handling collection binding
            PropertyInfo[] props = type.GetProperties();
            int index = 0;
            // A segment such as "Values[1]" is split into the property name "Values" and the
            // element index 1.
            if (propertyPath.Contains('['))
            {
                // Only the single character after '[' is parsed, so "Values[1]" gives 1. If that
                // character is not a digit, TryParse leaves the index at 0.
                int.TryParse(propertyPath.Substring(propertyPath.IndexOf('[') + 1, 1), out index);
                propertyPath = propertyPath.Remove(propertyPath.IndexOf('['));
            }

            // The name must match exactly. If no public property has that name, the result stays
            // null, and the caller's walk down the path stops.
            foreach(PropertyInfo info in props)
            {
                if(info.Name == propertyPath)
                {
                    sourceValue = type.GetProperty(propertyPath).GetValue(source, null);
                    break;
                }
            }
            
            // An indexed segment only takes effect when the property value is an ICollection, and
            // any other value is returned as it is. A path segment without brackets on a
            // collection property still yields element 0, because the index defaults to 0.
            if (sourceValue is ICollection )
            {
                IEnumerator iEnumerator = ((ICollection)sourceValue).GetEnumerator();
                if(iEnumerator != null)
                {
                    // The enumerator is advanced past the first index items. For index 2 on a
                    // three-item list, two calls skip the first two items and the next MoveNext
                    // lands on the third. If the collection is too short, the collection itself is
                    // returned.
                    for (int i = 0; i < index; i++)
                    {
                        iEnumerator.MoveNext();
                    }

                    if (iEnumerator.MoveNext())
                    {
                        sourceValue = iEnumerator.Current;
                    }
                }
            }
            return sourceValue;
        }

        int IComparer.Compare(object object1, object object2)
        {
            return CompareInternal(object1, object2);
        }
        
        protected virtual int CompareInternal(object object1, object object2)
        {
            // With sorting switched off, equal items compare as 0 and every other pair compares as
            // -1.
            if (!ShouldSort)
            {
                if (object1.Equals(object2))
                {
                    return 0;
                }
                return -1;
            }

            // For example, "Parameter.Values[1]" reads Parameter on the row, then element 1 of
            // that value's Values collection. A null at any step ends the walk with null.
            string[] sortMemberPaths = SortMemberPath.Split(new[] { '.' });
            object objectToCompare1 = null;
            object objectToCompare2 = null;

            if (object1 != null)
            {
                objectToCompare1 = object1;
                foreach(string memberPath in sortMemberPaths)
                {
                    objectToCompare1 = GetPropertyValue(objectToCompare1, memberPath);
                    if(objectToCompare1 == null)
                    {
                        break;
                    }
                }
            }

            if(object2 != null)
            {
                objectToCompare2 = object2;
                foreach (string memberPath in sortMemberPaths)
                {
                    objectToCompare2 = GetPropertyValue(objectToCompare2, memberPath );
                    if(objectToCompare2 == null)
                    {
                        break;
                    }
                }
            }

            // Both values are converted with a string target type and the same parameter, so the
            // comparison works on the converted results rather than on the raw property values.
            if (Converter != null)
            {
                objectToCompare1 = Converter.Convert(objectToCompare1, typeof(string), ConverterParameter, CultureInfo.CurrentCulture);
                objectToCompare2 = Converter.Convert(objectToCompare2, typeof(string), ConverterParameter, CultureInfo.CurrentCulture);
            }
            
            return GetComparerValue(objectToCompare1, objectToCompare2);
        }

        /// <summary>
        /// Returns the comparer value
        /// </summary>
        /// <param name="objectToCompare1">object to compare</param>
        /// <param name="objectToCompare2">object to compare</param>
        /// <returns></returns>
        protected int GetComparerValue(object objectToCompare1, object objectToCompare2)
        {
            // The result stays 0 when both values are null, so such rows count as equal.
            int comparerValue = 0;
            if (objectToCompare1 != null)
            {
                if (objectToCompare2 != null)
                {
                    // The sort direction is passed on to the helper, not applied here.
                    comparerValue = UtilityFunctions.CompareObjects(objectToCompare1, objectToCompare2, this.SortDirection);
                }
                else
                {
                    // In ascending order, a non-null value sorts before a null one (-1). In
                    // descending order it sorts after (1). Nulls therefore end up last in an
                    // ascending sort and first in a descending sort.
                    if (this.SortDirection == ListSortDirection.Ascending)
                    {
                        comparerValue = -1;
                    }
                    else if (this.SortDirection == ListSortDirection.Descending)
                    {
                        comparerValue = 1;
                    }
                }
            }
            else if (objectToCompare1 == null && objectToCompare2 != null)
            {
                // This mirrors the branch above with the operands swapped, so the ordering stays
                // antisymmetric: Compare(x, null) and Compare(null, x) always have opposite signs.
                if (this.SortDirection == ListSortDirection.Ascending)
                {
                    comparerValue = 1;
                }
                else if (this.SortDirection == ListSortDirection.Descending)
                {
                    comparerValue = -1;
                }
            }

            return comparerValue;
        }
    }
}
