/*
 * Converts the explorer bar's ActualWidth into the width of each group in one direction only: a
 * width of 250 gives 246, and converting back throws.
 */
namespace Belridor.Gulliver.CommonWpfControls
{
	using System;
	using System.Globalization;
	using System.Windows.Data;

	internal class ExplorerBarWidthConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return (double)value - 4;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
