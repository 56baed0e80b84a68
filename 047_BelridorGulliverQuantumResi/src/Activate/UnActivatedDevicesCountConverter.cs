/*
 * Shows the number of activated devices, as total minus unactivated, inside a localized message.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Activate
{
  public class UnActivatedDevicesCountConverter : IMultiValueConverter
  {
    public object Convert(object[] values, System.Type targetType, object parameter, CultureInfo culture)
    {
      if (values.Length != 2 ||
         values[0] == DependencyProperty.UnsetValue ||
         values[1] == DependencyProperty.UnsetValue)
      {
        // Null leaves the text empty while either count is unresolved.
        return null;
      }

      int unActivatedDevicesCount = (int)values[0];
      int deviceCount = (int)values[1];
      
      // Example: 10 devices with 3 unactivated puts 7 into the String12777 message.
      return BelridorI18NReader.GetReader().GetInstance().
        GetString(I18NStringKey.String12777, (deviceCount - unActivatedDevicesCount));
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
      throw new System.NotImplementedException();
    }
  }
}
