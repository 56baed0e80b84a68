/*
 * Reads the count for one summary device type out of the summary dictionary. The type comes as the
 * ConverterParameter, and a type missing from the dictionary shows 0.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.QuantumResi.Activate
{
  public class DeviceCountFromDeviceTypeConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // Both casts assume the binding supplies the dictionary and the parameter supplies a
      // DeviceTypesForActivationSummary. Any other input throws instead of falling back.
      ObservableDictionary<DeviceTypesForActivationSummary, int> summaryDictionary = (ObservableDictionary<DeviceTypesForActivationSummary, int>)value;
      DeviceTypesForActivationSummary summaryDevice = (DeviceTypesForActivationSummary)parameter;
      return summaryDictionary.ContainsKey(summaryDevice) ? summaryDictionary[summaryDevice] : 0; ;
    }

    public object ConvertBack(object value, Type targetTypes, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
