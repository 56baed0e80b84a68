/*
 * Turns an icon key into its localized display name for the list: the value becomes a string key
 * through I18NStringKey.FromObject and is looked up in the current UI culture. The list shows "--"
 * when the value is null, no reader instance exists or the key is invalid. The result is trimmed,
 * and ConvertBack throws, so only one-way bindings can use it.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.CommonWpfControls
{
    class IconDisplayNameConverter : IValueConverter
    {
        #region IValueConverter Members
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string ret = "--";

            if (value != null)
            {
                IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

                if (stringManager != null)
                {
                    try
                    {

                        ret = stringManager.GetString(I18NStringKey.FromObject(value), I18NManager.CurrentUICulture);
                    }
                    catch (InvalidStringKeyException)
                    {

                    }
                }
            }

            return ret.Trim();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
