/*
 * WPF value converter that maps a DPMKits appearance value to true when that value reports itself
 * adaptive. Any other value, including null, maps to false. It converts one way only.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// This adapive converter is used to convert from a DPMKits to a boolean value.
    /// The boolean value determines whether or not the current DPMKits is adaptive.
    /// </summary>
    public class IsDPMAdaptiveConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Convert the value foto the adaptive to a boolean value.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var result = false;
            // The type test also rules out null and boxed values of other types, which fall
            // through to false.
            if (value is ModelAppearanceType.DPMKits)
            {
                if (((ModelAppearanceType.DPMKits)value).IsDPMAdaptive())
                {
                    result = true;
                }
            }
            return result;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Converting back is not supported, so bindings using this converter must not write
            // back to their source.
            throw new NotSupportedException();
        }

        #endregion
    }
}
