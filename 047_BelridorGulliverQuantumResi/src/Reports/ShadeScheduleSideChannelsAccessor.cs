/*
 * Supplies the side channels column, reading SideChannels from each row under a localized header
 * with Auto width, and marks the column to be left out of CSV exports.
 */
using System.Data;
using System.Windows;
using Belridor.Gulliver.Infrastructure.I18N;
using static Belridor.Gulliver.DomainObjects.Reports.ReportUtilities;

namespace Belridor.Gulliver.QuantumResi.Reports;

public class ShadeScheduleSideChannelsAccessor : ReportColumnAccessor
{
	public override string Name
	{
		get
		{
			return VisualIdManager.GetManager().GetString(I18NStringKey.ShadeScheduleReport_SideChannels, ReportCultureInfo);
		}
	}

	public double Width { get; set; }

	public override object GetValue(object parameter)
	{
		DataRow dataRow = parameter as DataRow;
		// A parameter that is not a DataRow, including null, gives null; a missing SideChannels
		// column makes the indexer throw.
		if (dataRow != null)
		{
			return dataRow["SideChannels"];
		}
		return null;
	}

	public override GridLength GetColumnWidth(object parameter)
	{
		return GridLength.Auto;
	}

	/// <summary>
	/// Always true, so this column is flagged as hidden in CSV output.
	/// </summary>
	public override bool HideColumnInCsv => true;
}
