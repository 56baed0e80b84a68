/*
 * Decides whether a device-location column is shown. It is always shown for the product types
 * listed in the converter parameter. Otherwise it is shown only when the product type passes
 * IsQuantumResiOrRadioRa3 and the bound view model's selected zone control belongs to a device of
 * type MyRoomLoads.
 */
namespace Belridor.Gulliver.QuantumResi.Design
{
    using System;
    using System.Windows;
    using System.Windows.Data;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.InfoObjects.ModelInfo;

    /// <summary>
    /// This convert is used to convert the Visibility usecase in QuantumResi.
    /// </summary>
    public class DeviceLocationColumnVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Converts a value. 
        /// </summary>
        /// <param name="value">Value of type object that is produced by binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>Returns the target value</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var visibilityValue = Visibility.Visible;

            // The parameter is cast straight to a ProductType array, so it has to be supplied on
            // every binding.
            if (((ProductType[])parameter).Contains(GulliverConfiguration.Instance.ProductType))
            {
                visibilityValue = Visibility.Visible;
            }
            else
            {
                // Each link in the chain is tested for null before the device type is read. A
                // missing link, or a value of another type, leads to Collapsed rather than an
                // exception.
                var loadObject = value as DeviceLocationsViewModel;
                // For example, under a product that is not in the parameter array, a selected zone
                // whose device type is MyRoomLoads gives Visible, and a zone of any other device
                // type gives Collapsed.
                if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() && loadObject != null
                    && loadObject.SelectedZoneControlUIPlaceHolder != null && loadObject.SelectedZoneControlUIPlaceHolder.ZoneControlUIModelView != null
                    && loadObject.SelectedZoneControlUIPlaceHolder.ZoneControlUIModelView.DeviceModelView.DeviceType.Equals(ControlStationDeviceType.MyRoomLoads))
                {
                    visibilityValue = Visibility.Visible;
                }
                else
                {
                    visibilityValue = Visibility.Collapsed;
                }
            }

            return visibilityValue;
        }

        /// <summary>
        /// Converts a value. 
        /// </summary>
        /// <param name="value">Value of type object that is produced by binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>Returns the target value</returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Visibility is never converted back.
            throw new NotSupportedException();
        }
    }
}
