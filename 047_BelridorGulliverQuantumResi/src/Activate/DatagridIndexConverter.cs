/*
 * One-way converter that turns a DataGridRow into its index within the grid.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Activate;

public class DatagridIndexConverter : IValueConverter
{
	public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
	{
		// Anything that isn't a DataGridRow, including null, gives 0.
		return (value as DataGridRow)?.GetIndex() ?? 0;
	}

	public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
	{
		throw new NotSupportedException();
	}
}
