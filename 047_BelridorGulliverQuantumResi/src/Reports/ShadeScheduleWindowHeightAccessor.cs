/*
 * Supplies the window height column with a 46-star width, reading WindowHeight from each row. A
 * constructor flag chooses whether the header uses its CSV wording or its on-screen wording.
 */
using System.Data;
using System.Windows;
using Belridor.Gulliver.Infrastructure.I18N;
using static Belridor.Gulliver.DomainObjects.Reports.ReportUtilities;

namespace Belridor.Gulliver.QuantumResi.Reports;

public class ShadeScheduleWindowHeightAccessor : ReportColumnAccessor
{
	/// <summary>
	/// Set only in the constructor, and read each time Name is fetched to choose between the CSV
	/// header key and the display header key.
	/// </summary>
	private bool isWriteToCSV;

	public override string Name
	{
		get
		{
			if (isWriteToCSV)
			{
				return VisualIdManager.GetManager().GetString(I18NStringKey.ShadeScheduleReports_WindowHeightHeaderCSV, ReportCultureInfo);
			}
			return VisualIdManager.GetManager().GetString(I18NStringKey.ShadeScheduleReports_WindowHeight, ReportCultureInfo);
		}
	}

	/// <summary>
	/// With no argument the on-screen header is used; pass true when building the column set for a
	/// CSV export.
	/// </summary>
	public ShadeScheduleWindowHeightAccessor(bool isWriteToCsv = false)
	{
		isWriteToCSV = isWriteToCsv;
	}

	public override object GetValue(object parameter)
	{
		DataRow dataRow = parameter as DataRow;
		// A parameter that is not a DataRow, including null, gives null.
		if (dataRow != null)
		{
			return dataRow["WindowHeight"];
		}
		return null;
	}

	public override GridLength GetColumnWidth(object parameter)
	{
		return new GridLength(46.0, GridUnitType.Star);
	}
}
