/*
 * Turns an int row index and an int converter parameter into a boxed int result; converting back
 * is not supported.
 */
using System;
using System.Windows.Data;


namespace Belridor.Gulliver.CommonWpfControls
{
    public class DataGridRowMergingConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Parameter 3 with value 2 gives (2+1)*3 = 9; a value of 0, a negative value or a value
        /// that is not an int gives 3; a parameter that is not an int gives 0.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int result = 0;

            if ((parameter is int))
            {
                int index = (int)parameter;
                if (value is int && (int)value > 0)
                {
                    int itemIndex = (int)value;
                    result = (itemIndex + 1) * index;
                }
                else
                {
                    result = index;
                }
            }

            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
