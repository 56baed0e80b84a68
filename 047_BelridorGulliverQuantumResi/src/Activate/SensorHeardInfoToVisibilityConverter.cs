/*
 * Shows a heard-sensor entry only when its sensor type equals the QSM-assigned device class of the
 * sensor row it is bound with.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.QuantumResi.Activate
{
  class SensorHeardInfoToVisibilityConverter : IMultiValueConverter
  {
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
      // A null heard-info object is treated like an unresolved binding and hides the entry.
      if (values.Length != 2 ||
         values[0] == DependencyProperty.UnsetValue ||
         values[1] == DependencyProperty.UnsetValue ||
         values[0] == null)
      {
        return Visibility.Hidden;
      }

      // Declaring values
      Visibility visibility = Visibility.Hidden;
      QsmSensorHeardInfo qsmSensorHeardinfo = (QsmSensorHeardInfo)values[0];
      SensorModelView modelView = (SensorModelView)values[1];

      // The two values are compared by equality of sensor type, not by object identity.
      if (qsmSensorHeardinfo.SensorType == modelView.QSMAssignedDeviceClassType)
      {
        visibility = Visibility.Visible;
      }
      
      return visibility;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
