/*
 * Turns a ModelInfo into a localised mount-type label, "Recessed" or "Plenum". Only models whose
 * EnclosureDeviceInfo reports a CommunicationDevice or DaliLightingDevice enclosure type are
 * considered. Within those, a fixed set of three model Ids selects each label, and the text is
 * read through the I18N reader at the string IDs held in the two constants. Every other case
 * yields an empty string, so the bound text simply appears blank.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Converters
{
    /// <summary>
    /// Oblania thermostat (N3-BRT-xx) model info converter
    /// </summary>
    public class OblaniaN3ModelInfoToMountTypeConverter : IValueConverter
    {
        /// <summary>
        /// Fetched once when the converter is created and used for both labels; the culture
        /// argument passed to Convert is never consulted.
        /// </summary>
        private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();
        /// <summary>
        /// Default constructor
        /// </summary>
        public OblaniaN3ModelInfoToMountTypeConverter()
        {
        }

        /// <summary>
        /// Belridor I18N StringID for 'Recessed'
        /// </summary>
        private const int stringForRecessed = 21071;

        /// <summary>
        /// Belridor I18N StringID for 'Plenum'
        /// </summary>
        private const int stringIdForPlenum = 31617;

        /// <summary>
        /// Converts ModelInfo to mount type string
        /// </summary>
        /// <param name="value">Value of parameter being converted</param>
        /// <param name="targetType">Type of target (return type of method)</param>
        /// <param name="parameter">Optional parameter (not used here)</param>
        /// <param name="culture">Culture to use in conversion</param>
        /// <returns>Mount type (Recessed or Plenum) for the input ModelInfo</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The as-cast turns any non-ModelInfo value, or null, into null, which falls through
            // to the empty string.
            ModelInfo modelInfo = value as ModelInfo;
            if (modelInfo != null)
            {
                if (modelInfo.EnclosureDeviceInfo != null)
                {
                    // Both enclosure types are accepted equally; a matching Id with any other
                    // enclosure type still gives an empty label.
                    if((modelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.CommunicationDevice) ||
                        (modelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.DaliLightingDevice))
                    {
                        // Ids are matched exactly against these literals; an Id in neither group,
                        // such as 4827, returns the empty string.
                        if ((modelInfo.Id == 4825) || (modelInfo.Id == 4892) || (modelInfo.Id == 4894))
                        {
                            return this.stringManager.GetString((I18NStringKey)OblaniaN3ModelInfoToMountTypeConverter.stringForRecessed);
                        }
                        else if((modelInfo.Id == 4826) || (modelInfo.Id == 4893) || (modelInfo.Id == 4895))
                        {
                            return this.stringManager.GetString((I18NStringKey)OblaniaN3ModelInfoToMountTypeConverter.stringIdForPlenum);
                        }                        
                    }
                }
            }

            // Shared fallback for null input, missing enclosure info, other enclosure types and
            // unmatched Ids.
            return string.Empty;
        }

        /// <summary>
        /// Converts a ModelInfo back from a mount type string
        /// </summary>
        /// <param name="value">Value of parameter being converted</param>
        /// <param name="targetType">Type of target (return type of method)</param>
        /// <param name="parameter">Optional parameter (not used here)</param>
        /// <param name="culture">Culture to use in conversion</param>
        /// <returns>ModelInfo</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // ConvertBack throws, so this converter must only be used in one-way bindings.
            throw new NotImplementedException();
        }
    }
}
