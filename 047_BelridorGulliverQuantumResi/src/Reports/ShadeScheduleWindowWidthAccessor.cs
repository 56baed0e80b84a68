/*
 * Supplies the window width column with an Auto width, reading WindowWidth from each row. The
 * constructor flag chooses whether Name returns the CSV header or the on-screen header.
 */
using System.Data;
using System.Windows;
using Belridor.Gulliver.Infrastructure.I18N;
using static Belridor.Gulliver.DomainObjects.Reports.ReportUtilities;

namespace Belridor.Gulliver.QuantumResi.Reports;

public class ShadeScheduleWindowWidthAccessor : ReportColumnAccessor
{
	/// <summary>
	/// Fixed at construction; Name checks it on every read, so one instance always gives the same
	/// header.
	/// </summary>
	private bool isWriteToCSV;

	public override string Name
	{
		get
		{
			if (isWriteToCSV)
			{
				return VisualIdManager.GetManager().GetString(I18NStringKey.ShaddeScheduleReport_WindowWidhtHeaderCSV, ReportCultureInfo);
			}
			return VisualIdManager.GetManager().GetString(I18NStringKey.LabelShaddeScheduleReport_WindowWidhtHeader, ReportCultureInfo);
		}
	}

	/// <summary>
	/// Defaults to the on-screen header; pass true when the column set is built for CSV output.
	/// </summary>
	public ShadeScheduleWindowWidthAccessor(bool isWriteToCsv = false)
	{
		isWriteToCSV = isWriteToCsv;
	}

	public override object GetValue(object parameter)
	{
		DataRow dataRow = parameter as DataRow;
		// A parameter that is not a DataRow, including null, gives null.
		if (dataRow != null)
		{
			return dataRow["WindowWidth"];
		}
		return null;
	}

	public override GridLength GetColumnWidth(object parameter)
	{
		return GridLength.Auto;
	}
}
