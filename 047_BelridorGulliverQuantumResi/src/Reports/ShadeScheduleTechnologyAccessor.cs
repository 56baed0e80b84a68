/*
 * Supplies the technology column, reading Technology from each row under a localized header, with
 * a fixed width.
 */
using System.Data;
using System.Windows;
using Belridor.Gulliver.Infrastructure.I18N;
using static Belridor.Gulliver.DomainObjects.Reports.ReportUtilities;

namespace Belridor.Gulliver.QuantumResi.Reports;

public class ShadeScheduleTechnologyAccessor : ReportColumnAccessor
{
	public override string Name
	{
		get
		{
			return VisualIdManager.GetManager().GetString(I18NStringKey.ShadeScheduleReport_Technology, ReportCultureInfo);
		}
	}

	public override object GetValue(object parameter)
	{
		DataRow dataRow = parameter as DataRow;
		if (dataRow != null)
		{
			return dataRow["Technology"];
		}
		return null;
	}

	public override GridLength GetColumnWidth(object parameter)
	{
		// Without a unit type, GridLength is an absolute 75 device-independent pixels, so this
		// column does not grow or shrink with the grid.
		return new GridLength(75.0);
	}
}
