/*
 * Supplies the operator column, reading Operator from each row under a localized header, sized at
 * 62 star units.
 */
using System.Data;
using System.Windows;
using Belridor.Gulliver.Infrastructure.I18N;
using static Belridor.Gulliver.DomainObjects.Reports.ReportUtilities;

namespace Belridor.Gulliver.QuantumResi.Reports;

public class ShadeScheduleOperatorAccessor : ReportColumnAccessor
{
	public override string Name
	{
		get
		{
			return VisualIdManager.GetManager().GetString(I18NStringKey.ShadeScheduleReport_Operator, ReportCultureInfo);
		}
	}

	public override object GetValue(object parameter)
	{
		// A parameter that is not a DataRow, including null, gives null; a row without Operator
		// makes the indexer throw.
		DataRow dataRow = parameter as DataRow;
		if (dataRow != null)
		{
			return dataRow["Operator"];
		}
		return null;
	}

	public override GridLength GetColumnWidth(object parameter)
	{
		return new GridLength(62.0, GridUnitType.Star);
	}
}
