/*
 * Builds the display text for a raise/lower intensity command from three bound values: the level,
 * the runtime property that identifies the command, and the control type. IntensityHelperMethods
 * maps the property to an assignment command type and then formats the level for that command type
 * and control type. Until every binding has a value, the localized lowered string is returned.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;

namespace Belridor.Gulliver.QuantumResi.Converters
{
    /// <summary>
    /// Custom convertor for intensity control to check Raised/Lowered Intensity value/percentage
    /// </summary>
    internal class IntensityValueToTextConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        /// <summary>
        /// Convert Intensity values to readable text
        /// </summary>
        /// <param name="values">values</param>
        /// <param name="targetType">targetType</param>
        /// <param name="parameter">parameter</param>
        /// <param name="culture">culture</param>
        /// <returns>Intensity value string</returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            //While saving device to Command Sequence we need to pass value as RAMPTOLOW
            //So we set default value as RAMPTOLOW when the it comes 0 as raiseLowerIntensity/raiseLowerIntensityPercentage
            var result = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.IDS_LOWERED, null); // Default to Lowered Value

            // If any value is still UnsetValue, formatting is skipped and the lowered default is
            // returned.
            if (values.All(value => value != DependencyProperty.UnsetValue))
            {
                // The second and third values are cast directly, so they must already be
                // RuntimePropertyNumberEnum and ControlType; only the level may arrive as a
                // string.
                var propName = (RuntimePropertyNumberEnum)values[1];

                //Must convert to an int because binding might return a string
                int level = System.Convert.ToInt32(values[0]);

                ControlType controlType = (ControlType)values[2];
                
                // The property decides the command type; for example, the same level can read
                // differently for a raise command than for a lower command.
                result = IntensityHelperMethods.GetIntensityDisplayString(level, IntensityHelperMethods.GetAssignmentCommandType(propName), controlType);
            }
            return result;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
