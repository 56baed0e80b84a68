/*
 * Combines the values of a multi-binding into one list for display. A single value passes through
 * untouched. With two or more values, each is added to a new CompositeCollection: collections go
 * in as containers and other non-null values go in as single items. The combined collection is
 * returned only if something was added, and otherwise the result is null.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Data;
using System.Collections.Generic;
using System.Windows.Controls;

namespace Belridor.Gulliver.CommonWpfControls.Converters
{
    /// <summary>
    /// This MultiValueConverter converts a group of collections into a single collection.
    /// </summary>
    public class CompositeCollectionConverter : IMultiValueConverter
    {
        /// <summary>
        /// Converts source values to a value for the binding target. The data binding engine calls this method when it propagates the values from source bindings to the binding target.
        /// </summary>
        /// <param name="values">The array of values that the source bindings in the System.Windows.Data.MultiBinding produces. The value System.Windows.DependencyProperty.UnsetValue indicates that the source binding has no value to provide for conversion.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">Not used.</param>
        /// <param name="culture">The culture to use in the converter. This might not be used by all converter implementations.</param>
        /// <returns>The single value, a composite collection of all values, or null when nothing was combined.</returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Stays null when the values array is empty, so an empty binding yields null.
            object actualValue = null;
            CompositeCollection composite = null;
            // A single value is returned as is, even if it is null or
            // DependencyProperty.UnsetValue.
            if (values.Length == 1)
            {
                //if this converters parameter datacontext property binded with hierchary so its value become as 1
                //then no need to convert value, return first value of datatcontext parameter
               
                    actualValue = values[0];
            }
            else if (values.Length > 1)
            {
                composite = new CompositeCollection();
                foreach (object value in values)
                {
                    // CompositeCollection is itself IEnumerable, so this test must come before the
                    // IEnumerable test to flatten its entries instead of nesting the whole
                    // composite.
                    if (value is CompositeCollection)
                    {
                        CompositeCollection col = value as CompositeCollection;

                        for (int i = 0; i < col.Count; i++)
                        {

                            // Each entry of a nested composite, container or plain item, is added
                            // directly.
                            composite.Add(col[i]);
                        }
                    }
                    else if (value is IEnumerable && !(value is string))
                    {
                        // A collection value is added as one container entry, so its items appear
                        // in place in the combined list.
                        AddItemToCompositeCollection(composite, value);
                    }
                    else if(value != null && value != DependencyProperty.UnsetValue)
                    {
                        // Null and UnsetValue are dropped, so an unresolved binding adds nothing.
                        composite.Add(value);
                    }
                }
                // Count counts entries, not items: for values {listA, null, item} it is 2, and a
                // lone empty list still gives 1.
                if(composite.Count > 0)
                {
                    //an empty composite is not returned, null is returned instead
                    actualValue = composite;
                }
                
            }

            return actualValue;
        }
        
        private void AddItemToCompositeCollection(CompositeCollection compositeCollection, object value)
        {
            CollectionView tempValue;
          
            // Wraps the source in a CollectionView before handing it to a CollectionContainer.
            tempValue = new CollectionView((IEnumerable)value);
               
            
            CollectionContainer container = new CollectionContainer();
            container.Collection = (IEnumerable)tempValue;
            compositeCollection.Add(container);
        }

        /// <summary>
        /// No supported
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any two-way or one-way-to-source binding that uses this converter throws here.
            throw new NotImplementedException();
        }
    }
}
