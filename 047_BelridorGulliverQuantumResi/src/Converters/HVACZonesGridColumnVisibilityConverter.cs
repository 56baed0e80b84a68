/*
 * Treats a stored integer preference as a set of HVACZoneGridColumnVisibilityOptions flags, one
 * per HVAC zone grid column, and shows a column when the flag named by the converter parameter is
 * set. ConvertBack reads the current flags, sets or clears the parameter's flag according to the
 * new visibility, and writes the whole combined value back to PreferenceManager under
 * CommandLevelControl. Both directions read through GetPreference, so changing one column keeps
 * the other columns' bits.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.DomainObjects.Preferences;
using static Belridor.Gulliver.DomainObjects.Preferences.PreferenceEnumerations;

namespace Belridor.Gulliver.QuantumResi.Converters
{
    public class HVACZonesGridColumnVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if ((parameter != null) && (parameter != DependencyProperty.UnsetValue))
            {
                HVACZoneGridColumnVisibilityOptions columnVisibility = GetPreference();

                // The parameter is parsed from its string form, so XAML can pass a member name;
                // comma-separated names combine, and then every named flag must be set.
                HVACZoneGridColumnVisibilityOptions columnToBeRendered = (HVACZoneGridColumnVisibilityOptions)Enum.Parse(typeof(HVACZoneGridColumnVisibilityOptions), parameter.ToString());

                // Mask test: if the stored flags are A|B and the parameter is A, then (A|B)&A
                // equals A and the column is visible.
                if ((columnVisibility & columnToBeRendered) == columnToBeRendered)
                {
                    return Visibility.Visible;
                }
            }

            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, CultureInfo culture)
        {
            if (((parameter != null) && (parameter != DependencyProperty.UnsetValue)) && (value != null && (value != DependencyProperty.UnsetValue)))
            {
                HVACZoneGridColumnVisibilityOptions parameterVisibilityOption = (HVACZoneGridColumnVisibilityOptions)Enum.Parse(typeof(HVACZoneGridColumnVisibilityOptions), parameter.ToString());

                Visibility selectedVisibilityValue = (Visibility)value;

                HVACZoneGridColumnVisibilityOptions oldPreferenceValue = GetPreference();

                if (selectedVisibilityValue == Visibility.Visible)
                {
                    // Setting the flag leaves the other columns' bits untouched.
                    oldPreferenceValue = oldPreferenceValue | parameterVisibilityOption;
                }
                else
                {
                    // Clearing works the same way: stored 0110 with parameter 0010 gives 0110 &
                    // ~0010 = 0100.
                    oldPreferenceValue = oldPreferenceValue & ~parameterVisibilityOption;
                }

                // The flags are stored as a plain int.
                var resultVisibilityOption = (int)oldPreferenceValue;

                Singleton<PreferenceManager>.Instance.SetPreferenceValue(Gulliver.Infrastructure.Utilities.PreferenceInfoType.HVACZoneColumnVisibility, InfoObjects.ReferenceInfo.PreferenceTypes.CommandLevelControl, resultVisibilityOption);

                return oldPreferenceValue;
            }

            return null;
        }
        /// <summary>
        /// The stored value is unboxed straight to the enum, so it must be held as the enum itself
        /// or its underlying integer type.
        /// </summary>
        private HVACZoneGridColumnVisibilityOptions GetPreference()
	    {
			return (HVACZoneGridColumnVisibilityOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue(Gulliver.Infrastructure.Utilities.PreferenceInfoType.HVACZoneColumnVisibility, InfoObjects.ReferenceInfo.PreferenceTypes.CommandLevelControl);
        }
    }
}
