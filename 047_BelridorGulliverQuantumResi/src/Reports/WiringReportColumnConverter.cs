/*
 * Decides whether a wiring report column is shown by testing that column's flag against the saved
 * column-option bitmask.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
	using System;
	using System.Globalization;
	using System.Windows.Data;

	using Belridor.Gulliver.DomainObjects.Preferences;

	using WiringReportColumnOptions = Belridor.Gulliver.DomainObjects.Preferences.PreferenceEnumerations.WiringReportColumnOptions;

	/// <summary>
	///     IMultiValueConverter for Show/Hide WiringReport Columns
	/// </summary>
	public class WiringReportColumnConverter : IMultiValueConverter
	{
		/// <summary>
		///     Converts to bool based on WiringReportColumnOptions preference and column name.
		/// </summary>
		/// <param name="values"></param>
		/// <param name="targetType"></param>
		/// <param name="parameter"></param>
		/// <param name="culture"></param>
		/// <returns></returns>
		public object Convert( object[] values, Type targetType, object parameter, CultureInfo culture )
		{
			// values[0] is the combined bitmask and must be a boxed WiringReportColumnOptions; any
			// other value makes the cast throw.
			var wiringReportColumnOptions = (WiringReportColumnOptions)values[0];
			// values[1] is the column's name as text; Enum.Parse throws if it names no member.
			var columnOption = (WiringReportColumnOptions)Enum.Parse( typeof( WiringReportColumnOptions ), values[1].ToString() );

			// True when any bit of the column's flag is set in the mask: a mask holding bits 1 and
			// 4 with a column flag of 4 gives true, and with a flag of 2 gives false.
			return (wiringReportColumnOptions & columnOption) != PreferenceEnumerations.WiringReportColumnOptions.None;
		}

		/// <summary>
		///     Not supported; returns null.
		/// </summary>
		/// <param name="value"></param>
		/// <param name="targetTypes"></param>
		/// <param name="parameter"></param>
		/// <param name="culture"></param>
		/// <returns></returns>
		public Object[] ConvertBack( object value, Type[] targetTypes, Object parameter, CultureInfo culture )
		{
			return null;
		}
	}
}
