/*
 * Supplies the communication type column, reading CommunicationType from each row under a
 * localized header, with a fixed width.
 */
using System.Data;
using System.Windows;
using Belridor.Gulliver.Infrastructure.I18N;
using static Belridor.Gulliver.DomainObjects.Reports.ReportUtilities;

namespace Belridor.Gulliver.QuantumResi.Reports;

public class ShadeScheduleCommunicationTypeAccessor : ReportColumnAccessor
{
	public override string Name
	{
		get
		{
			return VisualIdManager.GetManager().GetString(I18NStringKey.ShadeScheduleReport_CommunicationType, ReportCultureInfo);
		}
	}

	public double Width { get; set; }

	public override object GetValue(object parameter)
	{
		DataRow dataRow = parameter as DataRow;
		// A parameter that is not a DataRow, including null, gives null; a missing column makes
		// the indexer throw.
		if (dataRow != null)
		{
			return dataRow["CommunicationType"];
		}
		return null;
	}

	public override GridLength GetColumnWidth(object parameter)
	{
		// An absolute width of 70 device-independent pixels that does not change with the grid
		// size.
		return new GridLength(70.0);
	}
}
