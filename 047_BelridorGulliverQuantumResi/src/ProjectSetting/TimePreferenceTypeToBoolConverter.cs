/*
 * Converts a PreferenceInfoType to a boxed bool for bindings: true for the listed error kinds, and
 * false for every other kind and for DependencyProperty.UnsetValue. ConvertBack throws, so this
 * converter suits only one-way bindings.
 */
using Belridor.Gulliver.Infrastructure.Utilities;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.ProjectSetting {
    public class TimePreferenceTypeToBoolConverter : IValueConverter {
    public object Convert (object value, System.Type targetType, object parameter, CultureInfo culture) {
        bool flag = false;
        // UnsetValue is checked first because the cast below would throw on it; null or any value
        // that is not a PreferenceInfoType still makes the cast throw.
        if (value != DependencyProperty.UnsetValue) {
            switch ((PreferenceInfoType) value)
            {
                case PreferenceInfoType.Error_NotNumeric:
                case PreferenceInfoType.Error_MustBePositive:
                case PreferenceInfoType.Error_ExceedsMaxValue:
                case PreferenceInfoType.Error_BelowMinValue:
                case PreferenceInfoType.Error_InvalidTimeFormat:
                case PreferenceInfoType.Error_TimeOutOfRange:
                case PreferenceInfoType.Error_FadeTimeOutOfRange:
                case PreferenceInfoType.Error_DelayTimeOutOfRange:
                case PreferenceInfoType.Error_HoldTimeOutOfRange:
                case PreferenceInfoType.Error_InvalidDuration:
                case PreferenceInfoType.Error_StartTimeInvalid:
                case PreferenceInfoType.Error_EndTimeInvalid:
                case PreferenceInfoType.Error_OffsetTimeOutOfRange:
                case PreferenceInfoType.Error_OffsetTimeInvalid:
                    // For example, Error_TimeOutOfRange gives true, while any kind not listed
                    // leaves flag false.
                    flag = true;
                    break;
            }
        }
        return (object) flag;
    }

    public object ConvertBack (object value, System.Type targetType, object parameter, CultureInfo culture) {
        throw new System.NotImplementedException();
    }
}
}
