/*
 * Supplies the shade type column, reading ShadeType under the general Type header, with a 65-star
 * width.
 */
using System.Data;
using System.Windows;
using Belridor.Gulliver.Infrastructure.I18N;
using static Belridor.Gulliver.DomainObjects.Reports.ReportUtilities;

namespace Belridor.Gulliver.QuantumResi.Reports;

public class ShadeScheduleShadeTypeAccessor : ReportColumnAccessor
{
	public override string Name
	{
		get
		{
			return VisualIdManager.GetManager().GetString(I18NStringKey.General_Type, ReportCultureInfo);
		}
	}

	public override object GetValue(object parameter)
	{
		DataRow dataRow = parameter as DataRow;
		if (dataRow != null)
		{
			return dataRow["ShadeType"];
		}
		return null;
	}

	public override GridLength GetColumnWidth(object parameter)
	{
		// Against a 50-star column, this 65-star one would take 65 of every 115 units of leftover
		// width.
		return new GridLength(65.0, GridUnitType.Star);
	}
}
