/*
 * Passes a DeviceClass through only when it equals one of the enum's declared members and
 * otherwise returns DeviceClass.Unspecified.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.QuantumResi.Activate
{
  [ValueConversion(typeof(DeviceClass), typeof(DeviceClass))]
  class DeviceClassTypeSupportedConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      DeviceClass returnValue = DeviceClass.Unspecified;
      DeviceClass deviceClassType = value is DeviceClass ? (DeviceClass)value : returnValue;

      if (value is DeviceClass)
      {
        // A number cast to DeviceClass that matches no declared member, or a value that is not a
        // DeviceClass, keeps the Unspecified default.
        foreach (DeviceClass key in Enum.GetValues(typeof(DeviceClass)))
        {
          if (deviceClassType == key)
          {
            returnValue = deviceClassType;
            break;
          }
        }
      }

      return returnValue;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // Binding.DoNothing means edits on the target are never written back to the source.
      return Binding.DoNothing;
    }
  }
}
