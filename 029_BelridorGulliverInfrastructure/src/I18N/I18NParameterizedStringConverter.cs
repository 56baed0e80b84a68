/*
 * Turns a set of bound values into localized text for WPF multi-bindings. The first value names
 * the string key, any further values become format tokens, and the reader instance obtained on
 * each call supplies the text, trimmed of surrounding white space. Conversion runs one way only.
 */
using Belridor.Gulliver.Infrastructure.GuiFramework;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Data;

namespace Belridor.Gulliver.Infrastructure.I18N
{
    /// <summary>
    /// XXX: This should always run on a UI thread! The IBelridorI18NReaderInstance
    /// must be acquired from the UI thread.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
    public class I18NParameterizedStringConverter : IMultiValueConverter
    {
        //CA1062 Suppressed because this parameter must adhere to a specific interface
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            string ret = string.Empty;
            // With no values, or when no reader instance is available, the result is an empty
            // string.
            if (values != null && values.Length > 0)
            {
                IBelridorI18NReaderInstance readerInstance = BelridorI18NReader.GetReader().GetInstance();
                if (readerInstance != null)
                {
                    I18NStringKey stringKey = I18NStringKey.FromObject(values[0]);
                    if (values.Length > 1)
                    {
                        // Tokens are every value after the key, so values [key, 5, null] give
                        // tokens [5, ""] once nulls are handled.
                        object[] tokens = new object[values.Length - 1];
                        Array.Copy(values, 1, tokens, 0, tokens.Length);
                        HandleNullTokens(ref tokens);

                        ret = readerInstance.GetString(stringKey, tokens);
                    }
                    else
                    {
                        ret = readerInstance.GetString(stringKey);
                    }
                }
            }
            return ret.Trim();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Bindings that use this converter must be one-way, because converting back always
            // throws.
            throw new NotSupportedException();
        }

        private void HandleNullTokens(ref object[] tokens)
        {
            for (int i = 0; i < tokens.Length; ++i)
            {
                if (tokens[i] == null)
                {
                    tokens[i] = string.Empty;
                }
            }
        }
    }
}
