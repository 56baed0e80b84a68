/*
 * Supplies the shade group name column, reading ShadeGroupName from each row under a localized
 * header, with a width sized to content.
 */
using System.Data;
using System.Windows;
using Belridor.Gulliver.Infrastructure.I18N;
using static Belridor.Gulliver.DomainObjects.Reports.ReportUtilities;

namespace Belridor.Gulliver.QuantumResi.Reports;

public class ShadeScheduleShadeGroupNameAccessor : ReportColumnAccessor
{
	public override string Name
	{
		get
		{
			return VisualIdManager.GetManager().GetString(I18NStringKey.ShadeScheduleReport_ShadeGroupName, ReportCultureInfo);
		}
	}

	public double Width { get; set; }

	public override object GetValue(object parameter)
	{
		// A parameter that is not a DataRow, including null, gives null; a row without
		// ShadeGroupName makes the indexer throw.
		DataRow dataRow = parameter as DataRow;
		if (dataRow != null)
		{
			return dataRow["ShadeGroupName"];
		}
		return null;
	}

	public override GridLength GetColumnWidth(object parameter)
	{
		return GridLength.Auto;
	}
}
