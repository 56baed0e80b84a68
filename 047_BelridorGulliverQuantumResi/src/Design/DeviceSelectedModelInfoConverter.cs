/*
 * Decides a model picker's selected item from five bound values: a bool at 0, a fallback at 1, a
 * second bool at 2, a dictionary choice at 3 and the model count at 4. A true values[0] wins when
 * the count is above 1. Next comes any bound dictionary choice, then a true values[2] in ModelView
 * when the count is above 1, and finally values[1]. ConvertBack writes a picked true entry as true
 * to sources 0 and 2. A picked model is written as false to those two sources, and the model
 * itself goes to sources 1 and 3.
 */
using System;
using System.Linq;
using System.Windows.Data;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using System.Windows;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.DomainObjects.Preferences;
using static Belridor.Gulliver.DomainObjects.Preferences.PreferenceEnumerations;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class DeviceSelectedModelInfoConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool retVal = false;
            int listCount = 0;
            if (values[0] != DependencyProperty.UnsetValue)
            {
                if (values[4] != DependencyProperty.UnsetValue && values[4] is int)
                {
                    listCount = (int)values[4];
                }
                retVal = (bool)values[0];

                // if model count > 1 then return true.
                if (retVal && listCount > 1)
                {
                    return true;
                }
            }

            // Check what is chosen from the dictionary
            if (values[3] != DependencyProperty.UnsetValue && values[3] != null)
            {
                return values[3];
            }

            // If the value is not selected from the dictionary
            if (values[4] != DependencyProperty.UnsetValue && (int)values[4] > 1 && values[2] != DependencyProperty.UnsetValue)
            {
                retVal = (bool)values[2];

                if ((ApplicationViewModel.Instance.CurrentApplicationView == ApplicationView.ModelView) & retVal)
                {
                    return true;
                }
            }

            // Else return values[1]
            return values[1];
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                // A null selection leaves all five sources unchanged.
                return new object[] { Binding.DoNothing, Binding.DoNothing, Binding.DoNothing, Binding.DoNothing, Binding.DoNothing };
            }
            else if (value is bool)
            {
                return new object[] { true, Binding.DoNothing, true, Binding.DoNothing, Binding.DoNothing };
            }
            else
            {
                return new object[] { false, value, false, value, Binding.DoNothing };
            }
        }
    }
}
