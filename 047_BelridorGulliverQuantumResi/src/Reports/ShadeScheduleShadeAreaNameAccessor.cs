/*
 * Supplies the shade-area column of the shade schedule, with a localized header, the row's area
 * name without its multiplier count, and a star-sized width.
 */
using System.Data;
using System.Windows;
using Belridor.Gulliver.Infrastructure.I18N;
using static Belridor.Gulliver.DomainObjects.Reports.ReportUtilities;

namespace Belridor.Gulliver.QuantumResi.Reports;

public class ShadeScheduleShadeAreaNameAccessor : ReportColumnAccessor
{
	public override string Name
	{
		get
		{
			return VisualIdManager.GetManager().GetString(I18NStringKey.ShadeScheduleReport_ShadeArea, ReportCultureInfo);
		}
	}

	public override object GetValue(object parameter)
	{
		// A parameter that is not a DataRow, null included, gives null; a row that lacks the
		// column makes the indexer throw instead.
		DataRow dataRow = parameter as DataRow;
		if (dataRow != null)
		{
			return dataRow["AreaNameWithoutMultiplierCount"];
		}
		return null;
	}

	public override GridLength GetColumnWidth(object parameter)
	{
		// Star sizing shares leftover grid width in proportion to the other star columns, so 50
		// here against a 65-star column gives this one 50 of every 115 units.
		return new GridLength(50.0, GridUnitType.Star);
	}
}
