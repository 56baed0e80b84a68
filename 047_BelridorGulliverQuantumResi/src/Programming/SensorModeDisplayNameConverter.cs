/*
 * Builds a one-line label for a sensor mode in a WPF multi-binding: the command text, followed by
 * the trigger-on and trigger-off values, each with a unit suffix. It expects exactly five bound
 * values: index 0 is the command text, indexes 1 and 2 are the trigger values, and index 4 is the
 * SensorMode. The sensor that owns the mode decides whether the values are converted to the
 * project's temperature units. Only one-way conversion is supported.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using MultiValueConverter = System.Windows.Data.IMultiValueConverter;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// This converter converts the sensor mode trigger values from fahrenheit to celsius or vice-versa based on the preferences
    /// </summary>
    public class SensorModeDisplayNameConverter : MultiValueConverter
    {
        #region Methods

        /// <summary>
        /// Builds the display name of a sensor mode with its trigger values.
        /// </summary>
        /// <param name="values">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value.
        /// If the method returns null, the valid null value is used.
        /// A return value of <see cref="T:System.Windows.DependencyProperty"/>.<see cref="F:System.Windows.DependencyProperty.UnsetValue"/> indicates 
        /// that the converter did not produce a value, and that the binding will use the <see cref="T:System.Windows.Data.BindingBase.FallbackValue"/> 
        /// if it is available, or else will use the default value.
        /// A return value of <see cref="T:System.Windows.Data.Binding"/>.<see cref="F:System.Windows.Data.Binding.DoNothing" /> indicates 
        /// that the binding does not transfer the value or use the <see cref="T:System.Windows.Data.BindingBase.FallbackValue"/> 
        /// or the default value.
        /// </returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            string returnValue = string.Empty;

            // A null array, or any count other than five, gives an empty label.
            if (values != null && values.Length == 5)
            {
                //Early exit in case of value having unset value.
                //That can occur when the view is just loaded and the value of at least one of 
                //the binded properties is unset.
                if (values.Any((value) => value == DependencyProperty.UnsetValue))
                {
                    // Returns an empty string rather than UnsetValue, so the target shows blank
                    // text until every binding has resolved.
                    return returnValue;
                }

                //  Sensor mode trigger on, Sensor mode trigger off, Sensor mode convert to string, Mode name.
                string commandType = values[0].ToString();
                // double.TryParse leaves 0 on failure, so unparsable text shows as 0.
                double triggerOnValue = 0;
                double triggerOffValue = 0;
                double.TryParse(values[1].ToString(), out triggerOnValue);
                double.TryParse(values[2].ToString(), out triggerOffValue);
                SensorMode sensorMode = values[4] as SensorMode;
                // The mode's event handler must have a SensorBase as its parent for the type check
                // below.
                SensorBase sensorBase = sensorMode.SensorEventHandler.BelridorParent as SensorBase;
                string temperatureType = string.Empty;

                // For temperature sensors, both values go through
                // ConvertValueInTemperatureUnitsIfApplicable with the handler's half-degree flag,
                // and the suffix is the notation of the project's TemperatureUnits.
                if (sensorBase.SensorTypes.IsTemperatureSensor())
                {
                    triggerOnValue = SensorMode.ConvertValueInTemperatureUnitsIfApplicable(triggerOnValue, sensorMode.SensorEventHandler.DoesSupportHalfDegreeCelsius);
                    triggerOffValue = SensorMode.ConvertValueInTemperatureUnitsIfApplicable(triggerOffValue, sensorMode.SensorEventHandler.DoesSupportHalfDegreeCelsius);
                    temperatureType = ProjectModelView.GetInstance.TemperatureUnits.Notation();
                }
                else
                {
                    // Other sensors use the localized STR_ON string, lower-cased, as the suffix.
                    temperatureType = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.STR_ON).ToLower();
                }

                // Example: command text "Cool", trigger values 20 and 22, and suffix u give "Cool
                // (20 u - 22 u)". The doubles are formatted with the current culture, not the
                // culture argument.
                returnValue = string.Format("{0} ({1} {2} - {3} {4})", commandType, triggerOnValue, temperatureType, triggerOffValue, temperatureType);
            }

            return returnValue;
        }

        /// <summary>
        /// Only One way binding is required here. Hence not supported.
        /// </summary>
        /// <returns>NotSupportedException.</returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Always throws, so the binding must be one-way.
            throw new NotSupportedException();
        }

        #endregion Methods
    }
}
