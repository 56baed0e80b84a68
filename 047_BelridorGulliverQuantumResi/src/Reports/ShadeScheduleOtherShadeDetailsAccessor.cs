/*
 * Supplies the other shade details column, reading OtherShadeDetails from each row under a
 * localized header, with a 48-star width.
 */
using System.Data;
using System.Windows;
using Belridor.Gulliver.Infrastructure.I18N;
using static Belridor.Gulliver.DomainObjects.Reports.ReportUtilities;

namespace Belridor.Gulliver.QuantumResi.Reports;

public class ShadeScheduleOtherShadeDetailsAccessor : ReportColumnAccessor
{
	public override string Name
	{
		get
		{
			return VisualIdManager.GetManager().GetString(I18NStringKey.ShadeScheduleReport_OtherShadeDetails, ReportCultureInfo);
		}
	}

	public double Width { get; set; }

	public override object GetValue(object parameter)
	{
		DataRow dataRow = parameter as DataRow;
		// A parameter that is not a DataRow, including null, gives null; a row without
		// OtherShadeDetails makes the indexer throw.
		if (dataRow != null)
		{
			return dataRow["OtherShadeDetails"];
		}
		return null;
	}

	public override GridLength GetColumnWidth(object parameter)
	{
		// Star sizing shares leftover width, so against a 50-star column this one takes 48 of
		// every 98 units.
		return new GridLength(48.0, GridUnitType.Star);
	}
}
