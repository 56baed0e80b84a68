/*
 * Three-state check for a room that compares two counts, isShowPropertyCount against
 * shadesWithNLOShowPropertyCount. Examples: 5 and 5 give true, 2 and 5 give null, and 0 and 5 give
 * false. Equal zero counts, 0 and 0, also give true.
 */
using System;
using System.Windows.Media.TextFormatting;
using System.Windows.Data;
using System.Windows;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class NLOShowAreaVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Nullable so a three-state check box can show partial. Missing or unset input leaves
            // false.
            bool? propertyCheckBoxIsChecked = false;
            if (!Array.Exists(values, value => (value == null || value == DependencyProperty.UnsetValue)) && values[0] is AreaModelView && values.Length == 3)
            {
                // Unboxing casts throw if either bound count is not an int.
                var isShowPropertyCount = (int)values[1];
                var shadesWithNLOShowPropertyCount = (int)values[2];
                if(isShowPropertyCount == shadesWithNLOShowPropertyCount)
                {
                    propertyCheckBoxIsChecked = true;
                }
                else
                {
                    if (isShowPropertyCount > 0)
                    {
                        propertyCheckBoxIsChecked = null;
                    }
                        
                }               
            }  
            return propertyCheckBoxIsChecked;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return new object[] { Binding.DoNothing };
        }
    }
}
