/*
 * Binding converter that turns a model info id into an enabled flag for the colour drop-down. Only
 * the id 0xf00 disables it, and a null value also disables it. It works one way only.
 */
using System;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// The bound value must be a boxed uint, since the unboxing cast throws for any other numeric
    /// type.
    /// </summary>
    class ColorDropDownEnableDisableBasedOnModelInfoId : IValueConverter
    {
        /// <summary>
        /// Converts a value
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                uint modelInfoId = (uint)value;
                // Exactly one id turns the choice off; every other non-null id, including 0,
                // enables it.
                if(modelInfoId == 0xf00)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Converts a value back
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The enabled state is never written back to the source, so any attempt to convert
            // back throws.
            throw new NotSupportedException();
        }
    }
}
