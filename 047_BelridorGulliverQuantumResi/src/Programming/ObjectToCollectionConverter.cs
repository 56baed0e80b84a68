/*
 * A multi-binding converter that packs the first two bound values into a two-item ArrayList,
 * ignoring any further values. With fewer than two values it returns an empty list, and converting
 * back is not supported.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Programming
{
	public class ObjectToCollectionConverter : IMultiValueConverter
	{
		#region IMultiValueConverter Members

		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			var collection = new ArrayList();
			if (values.Length >= 2)
			{
				collection.Add(values[0]);
				collection.Add(values[1]);
			}
			return collection;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}

		#endregion IMultiValueConverter Members
	}
}
