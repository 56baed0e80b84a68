/*
 * Supplies the shade name column, reading ShadeName from each row under a localized header, with a
 * width that follows its content.
 */
using System.Data;
using System.Windows;
using Belridor.Gulliver.Infrastructure.I18N;
using static Belridor.Gulliver.DomainObjects.Reports.ReportUtilities;

namespace Belridor.Gulliver.QuantumResi.Reports;

public class ShadeScheduleShadeNameAccessor : ReportColumnAccessor
{
	public override string Name
	{
		get
		{
			return VisualIdManager.GetManager().GetString(I18NStringKey.ShadeScheduleReport_ShadeName, ReportCultureInfo);
		}
	}

	public override object GetValue(object parameter)
	{
		DataRow dataRow = parameter as DataRow;
		if (dataRow != null)
		{
			return dataRow["ShadeName"];
		}
		return null;
	}

	public override GridLength GetColumnWidth(object parameter)
	{
		// Auto lets the grid size this column to its widest cell rather than sharing space by star
		// weight.
		return GridLength.Auto;
	}
}
