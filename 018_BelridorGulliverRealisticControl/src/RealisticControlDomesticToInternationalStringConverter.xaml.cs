/*
 * A one-way WPF value converter for terminal labels. The binding supplies a bool domestic flag as
 * the value and an I18N key as the ConverterParameter. At non-domestic sites, the key is swapped
 * for its international counterpart from a fixed table. The final key is then handed to a shared
 * InternationalizeStringConverter, which produces the displayed text.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.WpfResources;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;

namespace Belridor.Gulliver.RealisticControls
{
    public class DomesticToInternationalStringConverter : IValueConverter
    {
        /// <summary>
        /// A single static instance is shared by every Convert call on every converter instance.
        /// </summary>
        private static InternationalizeStringConverter internationalStringConverter = new InternationalizeStringConverter();

        #region Internationalize strings dictionary - (domestic/sensor value, International/sensor value)
        
        /// <summary>
        /// A key missing from this table passes through unchanged, so that label reads the same at
        /// every location.
        /// </summary>
        private static readonly Dictionary<I18NStringKey, I18NStringKey> InternationalStringDictionary = new Dictionary<I18NStringKey, I18NStringKey>
        {
            { (I18NStringKey)21582, (I18NStringKey)23692 }, //(CCI, SW)
            { (I18NStringKey)6050, (I18NStringKey)23734 },  //( OUTPUT 2, Output 2)
            { (I18NStringKey)21590, (I18NStringKey)23695 }, // ("SW4-INTERFACE","SW4-interface"),
            { (I18NStringKey)21583, (I18NStringKey)23683 }  //( "SW2-INTERFACE", "SW2-interface"),
        };
        #endregion

        #region Public functions
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            I18NStringKey i18NStringKey = I18NStringKey.Parse(parameter?.ToString()); // get the original key
            // A value that is not a bool, such as null from an unresolved binding, keeps the
            // original key, as if the site were domestic.
            if (value is bool isDomestic) // if the bool value is passed.
            {
                if (!isDomestic)
                {
                    // if the bool is false, return the value mapped in dictionary
                    if (InternationalStringDictionary.TryGetValue(i18NStringKey, out I18NStringKey intlKey))
                    {
                        i18NStringKey = intlKey;
                    }
                }
            }
            // The wrapped converter gets the chosen key as its parameter and UnsetValue as its
            // value. The bound flag is not passed on.
            return internationalStringConverter.Convert(DependencyProperty.UnsetValue, targetType, i18NStringKey, culture);
        }

        /// <summary>
        /// Reverse conversion is not supported, so bindings using this converter must be one-way.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        #endregion


    }
}
