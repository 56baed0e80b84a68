/*
 * Flags a load type as legacy when it is absent from the list of offered load types.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.QuantumResi.Design.Loads
{
    internal class IsLoadTypeLegacyConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // values[0] is the list of name and load type pairs, and values[1] is the current load
            // type. The result is true only when no pair's value equals it; any other input, such
            // as an unset value, gives false.
            if ((values[0] is IList<KeyValuePair<string, LoadType>>) && values[1] is LoadType &&
                (values[0] as IList<KeyValuePair<string, LoadType>>).Where(kpPair => kpPair.Value.Equals(values[1])).Count() == 0)
            {
                return true;
            }

            return false;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
