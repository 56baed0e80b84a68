/*
 * Supplies the mount type column, reading MountType from each row under a localized header with
 * Auto width, and marks the column to be left out of CSV exports.
 */
using System.Data;
using System.Windows;
using Belridor.Gulliver.Infrastructure.I18N;
using static Belridor.Gulliver.DomainObjects.Reports.ReportUtilities;

namespace Belridor.Gulliver.QuantumResi.Reports;

public class ShadeScheduleMountTypeAccessor : ReportColumnAccessor
{
	public override string Name
	{
		get
		{
			return VisualIdManager.GetManager().GetString(I18NStringKey.ShadeScheduleReport_MountType, ReportCultureInfo);
		}
	}

	public double Width { get; set; }

	public override object GetValue(object parameter)
	{
		DataRow dataRow = parameter as DataRow;
		// A parameter that is not a DataRow, including null, gives null; a row without MountType
		// makes the indexer throw.
		if (dataRow != null)
		{
			return dataRow["MountType"];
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
