/*
 * Wraps an LED fixture dimension in a KeyValuePair paired with true for binding, and takes the key
 * back out on the way back. Null or unset input gives null going forward, and null coming back
 * gives DependencyProperty.UnsetValue.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Design.Loads.FixtureSchedule.LedFixtureSchedule
{
    public class LedFixtureDimensionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == DependencyProperty.UnsetValue || value == null)
            {
                return null;
            }
            return new KeyValuePair<LedFixtureDimension, bool>((LedFixtureDimension)value, true);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return DependencyProperty.UnsetValue;
            }
            // The cast needs a KeyValuePair<LedFixtureDimension, bool>, and the bool half is
            // dropped.
            return ((KeyValuePair<LedFixtureDimension, bool>)value).Key;
        }
    }
}
