/*
 * Shows an area or a device in the Ethernet assignment tree only when the assignment filter helper
 * accepts it. values[0] is the item and values[1] the show-assignable-items flag, passed on
 * unchanged. An area shows if any device in it passes; a device is checked on its own.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Determine the visibility of devices and areas
    /// If device is not capable of assigning to ethernet it should not be displayed
    /// </summary>
    public class EthernetAreaAndDeviceVisibilityConverter : IMultiValueConverter
    {
        /// <summary>
        /// Convert method to determine the visibility of devices and areas
        /// Check if area or device can be assigned to ethernet based on area/device type
        /// </summary>
        /// <param name="values">Area/Device and if show ethernet assignable items</param>
        /// <param name="targetType">Not used</param>
        /// <param name="parameter">Not used</param>
        /// <param name="culture">Not used</param>
        /// <returns>Visibility</returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Collapsed is the default, so a non-bool flag hides the row; UnsetValue while
            // bindings resolve is one such flag. An item that is neither an area nor a device is
            // hidden too.
            Visibility visibility = Visibility.Collapsed;

            if (values[1] is bool)
            {
                if (values[0] is AreaModelView)
                {
                    // The area is shown as soon as any of its devices can be assigned under the
                    // given flag.
                    visibility = EthernetAssignableDeviceFilterHelper.IsAnyDeviceInAreaAvailableForAssignment(values[0] as AreaModelView, (bool)values[1]) ? Visibility.Visible : Visibility.Collapsed;
                }
                else if (values[0] is DeviceModelViewBase)
                {
                    // A single device is shown only when it passes the filter on its own.
                    visibility = EthernetAssignableDeviceFilterHelper.DoesDeviceFilter(values[0] as DeviceModelViewBase, (bool)values[1]) ? Visibility.Visible : Visibility.Collapsed;
                }
            }

            return visibility;
        }

        /// <summary>
        /// Convert Back not implemented
        /// </summary>
        /// <param name="value">Not Used</param>
        /// <param name="targetTypes">Not Used</param>
        /// <param name="parameter">Not Used</param>
        /// <param name="culture">Not Used</param>
        /// <returns>exception thrown</returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
