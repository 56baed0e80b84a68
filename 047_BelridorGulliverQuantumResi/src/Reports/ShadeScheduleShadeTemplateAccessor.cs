/*
 * Supplies the shade template column, reading ShadeTemplate from each row under a localized header
 * and sizing the column to its content.
 */
using System.Data;
using System.Windows;
using Belridor.Gulliver.Infrastructure.I18N;
using static Belridor.Gulliver.DomainObjects.Reports.ReportUtilities;

namespace Belridor.Gulliver.QuantumResi.Reports;

public class ShadeScheduleShadeTemplateAccessor : ReportColumnAccessor
{
	public override string Name
	{
		get
		{
			return VisualIdManager.GetManager().GetString(I18NStringKey.ShadeScheduleReport_ShadeTemplate, ReportCultureInfo);
		}
	}

	public override object GetValue(object parameter)
	{
		// A parameter that is not a DataRow, including null, gives null; a row without
		// ShadeTemplate makes the indexer throw.
		DataRow dataRow = parameter as DataRow;
		if (dataRow != null)
		{
			return dataRow["ShadeTemplate"];
		}
		return null;
	}

	public override GridLength GetColumnWidth(object parameter)
	{
		return GridLength.Auto;
	}
}
