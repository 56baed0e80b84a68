/*
 * Returns false for the Grafik Eye Color Touch station type and true for every other type, telling
 * whether the top lid cover is shown. ConvertBack is unsupported.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.RealisticControls
{
    public class GrafikEyeTopLidCoverVisibilityConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool isVisible = true;
            // Unboxing cast: a null or non-ControlStationDeviceType value throws instead of
            // falling to the default.
            ControlStationDeviceType currCSDType = (ControlStationDeviceType)value;
            switch (currCSDType)
            {
                case ControlStationDeviceType.Grafik_Eye_Color_Touch:
                    isVisible = false;
                    break;

                default:
                    break;
            }

            // Returns a boxed bool, not a Visibility value.
            return isVisible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
