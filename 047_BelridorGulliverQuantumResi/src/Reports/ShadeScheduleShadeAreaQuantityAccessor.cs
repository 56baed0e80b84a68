/*
 * Supplies the area multiplier count column, taking AreaMultiplierCount from each report row and
 * sizing it at 50 star units.
 */
using System.Data;
using System.Windows;
using Belridor.Gulliver.Infrastructure.I18N;
using static Belridor.Gulliver.DomainObjects.Reports.ReportUtilities;

namespace Belridor.Gulliver.QuantumResi.Reports;

public class ShadeScheduleShadeAreaQuantityAccessor : ReportColumnAccessor
{
	public override string Name
	{
		get
		{
			return VisualIdManager.GetManager().GetString(I18NStringKey.ShadeScheduleReport_AreaMultiplierCount, ReportCultureInfo);
		}
	}

	public override object GetValue(object parameter)
	{
		// Any parameter that is not a DataRow, null included, yields null.
		DataRow dataRow = parameter as DataRow;
		if (dataRow != null)
		{
			return dataRow["AreaMultiplierCount"];
		}
		return null;
	}

	public override GridLength GetColumnWidth(object parameter)
	{
		return new GridLength(50.0, GridUnitType.Star);
	}

	/// <summary>
	/// This column always answers false when asked if it requires a header, even though Name still
	/// gives it a localized header text.
	/// </summary>
	public override bool GetIfColumnHeaderRequired()
	{
		return false;
	}
}
