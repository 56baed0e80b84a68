/*
 * Supplies the shade group column of the schedule, reading ShadeGroup from each row under a
 * localized header and sharing leftover width as 50 star units.
 */
using System.Data;
using System.Windows;
using Belridor.Gulliver.Infrastructure.I18N;
using static Belridor.Gulliver.DomainObjects.Reports.ReportUtilities;

namespace Belridor.Gulliver.QuantumResi.Reports;

public class ShadeScheduleShadeGroupAccessor : ReportColumnAccessor
{
	public override string Name
	{
		get
		{
			return VisualIdManager.GetManager().GetString(I18NStringKey.ShadeScheduleReport_ShadeGroup, ReportCultureInfo);
		}
	}

	public override object GetValue(object parameter)
	{
		// A parameter that is not a DataRow, including null, gives null; a row without ShadeGroup
		// makes the indexer throw.
		DataRow dataRow = parameter as DataRow;
		if (dataRow != null)
		{
			return dataRow["ShadeGroup"];
		}
		return null;
	}

	public override GridLength GetColumnWidth(object parameter)
	{
		return new GridLength(50.0, GridUnitType.Star);
	}
}
