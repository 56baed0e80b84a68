/*
 * Builds the gang-position label of a device on a control station from a multi-binding of the
 * device and its gang position. Each device placed ahead of it takes up as many numbers as it has
 * zone controls, and at least one. A device with several zone controls gets a range made with the
 * localized gang separator text.
 */
namespace Belridor.Gulliver.QuantumResi.Design
{
    using System;
    using System.Windows;
    using System.Windows.Data;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.ModelViews;

    /// <summary>
    /// This class is used for converting two values into one single value
    /// </summary>
    public class GangPositionConverter : IMultiValueConverter
    {
        /// <summary>
        /// Converter method used while binding
        /// </summary>
        /// <param name="values">Incoming values to be converted</param>
        /// <param name="targetType">Target type</param>
        /// <param name="parameter">Converter parameter</param>
        /// <param name="culture">culture info</param>
        /// <returns>output value</returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // While either binding is still unset, the target keeps its current text.
            if (values[0] == DependencyProperty.UnsetValue || values[1] == DependencyProperty.UnsetValue)
            {
                return Binding.DoNothing;
            }

            if (values[0] is ControlStationDeviceModelView && values[1] is byte)
            {
                string idealValue = string.Empty;
                int controlStationPosition = 0;
                // The separator is read from the localized string resources on every call, so the
                // label follows the current language.
                string gangSeparator = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.GangSeparator_Text);

                ControlStationDeviceModelView csd = values[0] as ControlStationDeviceModelView;
                // The position works as the count of devices that come before this one on the
                // station.
                int gangPosition = System.Convert.ToInt32(values[1]);
                var zoneControlUICount = csd.ZoneControlUIModelViewCollection.Count;
                var controlStationModelView = csd.ControlStationModelView;

                // The position is clamped to the number of devices on the station, so the loop
                // below never reads past the end of the collection.
                if (gangPosition > controlStationModelView.DeviceModelViewCollection.Count)
                {
                    gangPosition = controlStationModelView.DeviceModelViewCollection.Count;
                }

                // Each earlier device adds its zone-control count, and a device with none still
                // adds one. For example, devices with 1, 0 and 3 zone controls ahead of this one
                // give 1 + 1 + 3 = 5.
                for (int i = 0; i <= gangPosition - 1; i++)
                {
                    if (controlStationModelView.DeviceModelViewCollection[i].ZoneControlUIModelViewCollection.Count == 0)
                    {
                        controlStationPosition += 1;
                    }
                    else
                    {
                        controlStationPosition += controlStationModelView.DeviceModelViewCollection[i].ZoneControlUIModelViewCollection.Count;
                    }
                }

                // A device with zero or one zone control gets a single number. With 5 positions
                // ahead, that is "6".
                if (zoneControlUICount <= 1)
                {
                    idealValue = System.Convert.ToString(controlStationPosition + 1);
                }
                else
                {
                    // A device with several zone controls gets a range from the first to the last
                    // number it takes up. With 5 positions ahead and 2 zone controls, that is "6",
                    // then the separator, then "7".
                    idealValue = (controlStationPosition + 1).ToString() +
                        gangSeparator + (controlStationPosition + zoneControlUICount).ToString();
                }

                return idealValue;
            }

            // When the two values are set but have other types, the label is left unchanged as
            // well.
            return Binding.DoNothing;
        }

        /// <summary>
        /// Convert back method 
        /// </summary>
        /// <param name="value">Input value</param>
        /// <param name="targetType">Target type</param>
        /// <param name="parameter">Converter parameter</param>
        /// <param name="culture">culture info</param>
        /// <returns>Output value</returns>
        public object[] ConvertBack(object value, Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
