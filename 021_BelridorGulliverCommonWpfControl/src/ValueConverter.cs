/*
 * A one-way binding converter that looks up the bound value in a caller-supplied dictionary and
 * returns the mapped object, or null when there is no match.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;

namespace Belridor.Gulliver.CommonWpfControls
{
    /// <summary>
    /// Generic Binding Value Converter
    /// </summary>
    public class ValueConverter : IValueConverter
    {
        /// <summary>
        /// Holds the Conversion Map for one Value to another
        /// </summary>
        private Dictionary<object, object> conversionMap;

        /// <summary>
        /// Default Construtor
        /// </summary>
        public ValueConverter()
        {
            conversionMap = null;
        }

        /// <summary>
        /// Constructor that Accepts a Map to use for Conversion
        /// </summary>
        public ValueConverter(Dictionary<object, object> conversionMap)
        {
            // The dictionary is kept by reference, so later changes the caller makes to it affect
            // later conversions.
            this.conversionMap = conversionMap;
        }

        /// <summary>
        /// Map Used for Converting One Value to Another
        /// </summary>
        public Dictionary<object, object> ConversionMap
        {
            get { return conversionMap; }
            set { conversionMap = value; }
        }

        /// <summary>
        /// Forward Conversion on Binding Path
        /// </summary>
        /// <param name="value">Vaule to Convert from (Key)</param>
        /// <param name="targetType">Not Used - Unexpected</param>
        /// <param name="parameter">Not Used - Unexpected</param>
        /// <param name="culture">Not Used - Unexected</param>
        /// <returns>Return Value if Map Entry Found, otherwise null</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // With no map or an empty map, every value converts to null.
            if (conversionMap == null || conversionMap.Count == 0)
            {
                return null;
            }

            // The null test comes first because Dictionary rejects a null key. Matching uses the
            // dictionary's comparer; with the default comparer, a boxed int 1 matches an int key 1
            // but not a long key 1.
            if (value != null && conversionMap.ContainsKey(value))
            {
                // return the mapped value
                return conversionMap[value];
            }

            return null;
        }

        /// <summary>
        /// Convert Back is not supported at this Time
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only forward conversion exists, so a two-way binding through this converter throws
            // on write-back.
            throw new NotImplementedException();
        }
    }
}
