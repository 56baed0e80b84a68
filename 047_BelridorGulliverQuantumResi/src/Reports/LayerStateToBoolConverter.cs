/*
 * Converts between a LayerState and a bool for two-way binding: only On maps to true, and
 * only true maps back to On.
 */
using System;
using System.Windows.Data;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using System.Globalization;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public class LayerStateToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter , CultureInfo culture)
        {
            bool result = false;
            LayerState layerState = LayerState.Off;
            // The value is parsed from its text, so a LayerState, its name or its number all
            // convert; only a parse that yields On gives true.
            Enum.TryParse<LayerState>(value.ToString(), out layerState);
            if (layerState == LayerState.On)
            {
                result = true;
            }
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool result;
            LayerState layerState = LayerState.Off;
            // Text other than "True" or "False" fails to parse and leaves result false, so it maps
            // to Off.
            Boolean.TryParse(value.ToString(), out result);
            if (result)
            {
                layerState = LayerState.On;
            }
            return layerState;
        }
    }
}
