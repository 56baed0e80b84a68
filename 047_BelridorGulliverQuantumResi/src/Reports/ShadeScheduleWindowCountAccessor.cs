/*
 * Supplies the window count column, reading WindowCount from each row under a localized header at
 * a fixed width, and marks it as hidden in CSV exports.
 */
using System.Data;
using System.Windows;
using Belridor.Gulliver.Infrastructure.I18N;
using static Belridor.Gulliver.DomainObjects.Reports.ReportUtilities;

namespace Belridor.Gulliver.QuantumResi.Reports;

public class ShadeScheduleWindowCountAccessor : ReportColumnAccessor
{
	public override string Name
	{
		get
		{
			return VisualIdManager.GetManager().GetString(I18NStringKey.ShadeScheduleReport_WindowCount, ReportCultureInfo);
		}
	}

	public double Width { get; set; }

	public override object GetValue(object parameter)
	{
		DataRow dataRow = parameter as DataRow;
		if (dataRow != null)
		{
			return dataRow["WindowCount"];
		}
		return null;
	}

	public override GridLength GetColumnWidth(object parameter)
	{
		// An absolute width of 55 device-independent pixels, not shared by star weight.
		return new GridLength(55.0);
	}

	/// <summary>
	/// Always true, so this column is flagged as hidden in CSV output.
	/// </summary>
	public override bool HideColumnInCsv => true;
}
