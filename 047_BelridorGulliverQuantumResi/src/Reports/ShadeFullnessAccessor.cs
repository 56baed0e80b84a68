/*
 * Supplies the fullness column, reading Fullness from each row under the general Fullness header,
 * at a fixed width.
 */
using System.Data;
using System.Windows;
using Belridor.Gulliver.Infrastructure.I18N;
using static Belridor.Gulliver.DomainObjects.Reports.ReportUtilities;

namespace Belridor.Gulliver.QuantumResi.Reports;

public class ShadeFullnessAccessor : ReportColumnAccessor
{
	public override string Name
	{
		get
		{
			return VisualIdManager.GetManager().GetString(I18NStringKey.General_Fullness, ReportCultureInfo);
		}
	}

	public double Width { get; set; }

	public override object GetValue(object parameter)
	{
		DataRow dataRow = parameter as DataRow;
		// A parameter that is not a DataRow, including null, gives null; a row without Fullness
		// makes the indexer throw.
		if (dataRow != null)
		{
			return dataRow["Fullness"];
		}
		return null;
	}

	public override GridLength GetColumnWidth(object parameter)
	{
		// An absolute width of 60 device-independent pixels, not shared by star weight.
		return new GridLength(60.0);
	}
}
