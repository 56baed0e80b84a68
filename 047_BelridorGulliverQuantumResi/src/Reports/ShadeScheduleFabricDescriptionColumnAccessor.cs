/*
 * Supplies a fabric description column that reads the full FabricDescription under the same Model
 * header key that the fabric model column uses, with Auto width.
 */
using System.Data;
using System.Windows;
using Belridor.Gulliver.Infrastructure.I18N;
using static Belridor.Gulliver.DomainObjects.Reports.ReportUtilities;

namespace Belridor.Gulliver.QuantumResi.Reports;

public class ShadeScheduleFabricDescriptionColumnAccessor : ReportColumnAccessor
{
	public override string Name
	{
		get
		{
			return VisualIdManager.GetManager().GetString(I18NStringKey.General_Model, ReportCultureInfo);
		}
	}

	public override object GetValue(object parameter)
	{
		// Non-DataRow input gives null; a row without FabricDescription makes the indexer throw.
		DataRow dataRow = parameter as DataRow;
		if (dataRow != null)
		{
			return dataRow["FabricDescription"];
		}
		return null;
	}

	public override GridLength GetColumnWidth(object parameter)
	{
		return GridLength.Auto;
	}
}
