/*
 * Turns a device name into its loop name by keeping the text after the first
 * PathProvider.Separator, trimmed. A name without the separator gives an empty string. Values that
 * are not strings pass through unchanged.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Activate
{
  public class DBIDeviceNameToLoopNameConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if (value is String)
      {
        string retVal = String.Empty, inputVal = value as String;
        int index = inputVal.IndexOf(PathProvider.Separator);

        if (index > -1)
          retVal = inputVal.Substring(index + 1).Trim();

        return retVal;
      }
      else
      {
        return value;
      }
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
