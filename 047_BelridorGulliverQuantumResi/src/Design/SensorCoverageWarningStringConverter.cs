/*
 * Checks a sensor model's coverage against the area height and produces a localized warning when
 * the height is out of range. values[0] is the ModelInfo, and values[1] and values[2] are
 * candidate heights in order of preference. A true bool parameter makes it return whether to warn;
 * a false or absent parameter makes it return the message, which is empty when there is no
 * warning. Heights are quoted in feet or in metres, following the project's metric setting.
 */
using System;
using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Data;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class SensorCoverageWarningStringConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            ModelInfo modelInfo = values[0] as ModelInfo;
            bool isMinHeightBreachFound = false;
            string warningString = string.Empty;
            // When given, the parameter must be a boxed bool, or the cast throws
            // InvalidCastException.
            bool isWarning = (parameter != DependencyProperty.UnsetValue && parameter != null) ? (bool)parameter : false;
            bool showWarning = false;

            // Models with no coverage infos never warn.
            if (modelInfo != null && modelInfo.SensorCoverageInfos.Count > 0)
            {
                // Range, min and max height for a room , return sensor height if either range or min/max is not available
                double roomHeight = DetermineAreaHeight(values);
                double warningHeight = 0;
                // IsCoverageWarningRequired reports whether the minimum height, rather than the
                // maximum, was breached and which height to quote.
                if (modelInfo.IsCoverageWarningRequired(roomHeight, out isMinHeightBreachFound,out warningHeight))
                {
                    showWarning = true;
                    warningString = GetWarningMessage(isMinHeightBreachFound, warningHeight);
                }
            }

            // Example: with the parameter true and a breach this returns true; with no parameter
            // it returns the message string.
            return !isWarning ? (object)warningString : (object)showWarning;
        }

        private double DetermineAreaHeight(object[] values)
        {
            // values[1] wins when set, then values[2], and 0 when both are unset. A set value must
            // be a boxed double; null or another type throws when unboxed.
            if (values[1] != DependencyProperty.UnsetValue)
            {
                return (double)values[1];
            }
            if (values[2] != DependencyProperty.UnsetValue)
            {
                return (double)values[2];
            }
            return 0;
        }

        private string GetWarningMessage(bool isMinHeightBreach, double warningHeight)
        {
            // warningHeight is in feet. With metric on, it is converted and rounded to three
            // decimals (10 ft gives 3.048); with metric off the variable still holds feet.
            var isMetricSystemEnabled = ProjectModelView.Instance.IsMetricSystemEnabled;

            // Convert to meters if metric is used. Math.Round because we're dealing with doubles from database
            double warningHeightInMeter = isMetricSystemEnabled
                ? Math.Round(MetricConversionUtilities.ConvertFeetToMeters(warningHeight), 3)
                : warningHeight;


            // Four keys cover min or max breach, each in imperial or metric.
            I18NStringKey key ;
            if (isMinHeightBreach)
            {
                key = isMetricSystemEnabled ? I18NStringKey.COV_WARNING_SENSOR_MIN_HEIGHT_BREACH_METRIC_ID : I18NStringKey.COV_WARNING_SENSOR_MIN_HEIGHT_BREACH_ID;

            }
            else
            {
                key = isMetricSystemEnabled ? I18NStringKey.COV_WARNING_SENSOR_MAX_HEIGHT_BREACH_METRIC_ID : I18NStringKey.COV_WARNING_SENSOR_MAX_HEIGHT_BREACH_ID;

            }

            // The height is passed as the format argument of the localized string.
            string warningMessage = BelridorI18NReader.GetReader().GetInstance().GetString(key, warningHeightInMeter);
           

            return warningMessage;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
