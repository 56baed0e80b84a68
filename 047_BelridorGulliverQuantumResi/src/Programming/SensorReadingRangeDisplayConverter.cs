/*
 * Builds the threshold caption for a sensor from a two-value binding, such as "<threshold label>
 * (min unit - max unit)". The first value picks the source: a control station reads the sensor of
 * its first device and uses the project's temperature unit, while a sensor model view uses the
 * localized Fahrenheit name in lower case. Any other input gives an empty string.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class SensorReadingRangeDisplayConverter : IMultiValueConverter
    {
        public Object Convert(Object[] values, Type targetType, Object parameter, CultureInfo culture)
        {
            String returnString = string.Empty;

            // Gives an empty string when the array is null, does not hold exactly two entries, or
            // has an entry still set to DependencyProperty.UnsetValue, as happens before a binding
            // has resolved.
            if (values != null && values.Length == 2 && !values.Any(value => value == DependencyProperty.UnsetValue))
            {
                SensorEventHandlerModelView sensorEventHandlerModelView = null;
                var isSwitchedSensor = false;
                if (values[0] is ControlStationModelView)
                {
                    var csModelView = (values[0] as ControlStationModelView);
                    // The control station must have at least one device, and its first device must
                    // be a ControlStationDeviceModelView, because that device's sensor supplies
                    // the reading range.
                    sensorEventHandlerModelView = (csModelView.DeviceModelViewCollection[0] as ControlStationDeviceModelView)
                        .SensorModelView.SensorEventHandlerModelView;
                    isSwitchedSensor = true;
                }
                else if (values[0] is SensorBaseModelView)
                {
                    sensorEventHandlerModelView = (values[0] as SensorBaseModelView).SensorEventHandlerModelView;
                }

                if (sensorEventHandlerModelView != null)
                {
                    // This default unit applies only to the SensorBaseModelView branch. A control
                    // station overwrites it just below.
                    String temparatureUnit = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.BelridorIntegratorManagementTab_Fahrenheit).ToLower();
                    if (isSwitchedSensor)
                    {
                        temparatureUnit = ProjectModelView.GetInstance.TemperatureUnits.Notation();
                    }
                    // For example, with MinSensorReading 10, MaxSensorReading 30 and unit text u,
                    // the result is "<threshold label> (10 u - 30 u)". The same unit is repeated
                    // after both ends of the range.
                    returnString = string.Format("{0} ({1} {2} - {3} {4})",
                        VisualIdManager.GetManager().GetString(I18NStringKey.SharedScene_PhotosensetSetting_Scene_Threshold),
                          sensorEventHandlerModelView.MinSensorReading,
                          temparatureUnit,
                          sensorEventHandlerModelView.MaxSensorReading,
                          temparatureUnit);
                }
            }

            return returnString;
        }

        public Object[] ConvertBack(Object value, Type[] targetTypes, Object parameter, CultureInfo culture)
        {
            // The converter works one way only, so a binding that writes back through it throws.
            throw new NotImplementedException();
        }
    }
}
