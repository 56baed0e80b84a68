/*
 * Shows or collapses a grid column according to a boolean global preference, chosen by the
 * converter parameter, and writes a changed visibility back into that same preference. Both
 * directions fetch the preference object from the shared PreferenceManagerModelView instance, so
 * the parameter must be a PreferenceInfoType in each.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Converters
{
    public class CustomizeColumnVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (parameter != null && parameter != DependencyProperty.UnsetValue)
            {
                PreferenceInfoType preferenceInfoType = (PreferenceInfoType)parameter;
                var preferenceValue = PreferenceManagerModelView.GetInstance.GetGlobalPreference(preferenceInfoType);
                // A missing preference and a false value both collapse the column; the value is
                // cast to bool, so the preference must hold a bool.
                if (preferenceValue != null && (bool)preferenceValue.PreferenceValue)
                {
                    return Visibility.Visible;
                }
            }

            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (parameter != null && parameter != DependencyProperty.UnsetValue && value != null && value != DependencyProperty.UnsetValue)
            {
                PreferenceInfoType preferenceInfoType = (PreferenceInfoType)parameter;
                Visibility visibility = (Visibility)value;
                var preferenceValue = PreferenceManagerModelView.GetInstance.GetGlobalPreference(preferenceInfoType);
                if (preferenceValue != null)
                {
                    // The preference object is changed in place; only Visible maps to true, so
                    // Hidden and Collapsed both store false.
                    if (visibility == Visibility.Visible)
                    {
                        preferenceValue.PreferenceValue = true;
                    }
                    else
                    {
                        preferenceValue.PreferenceValue = false;
                    }

                    return preferenceValue.PreferenceValue;
                }
            }

            // Null is returned when the parameter or value is unset or no preference is found.
            return null;
        }
    }
}
