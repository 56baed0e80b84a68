/*
 * Supplies the fabric column, reading FabricSelection from each row under a localized Fabric
 * header, with a 65-star width.
 */
using System.Data;
using System.Windows;
using Belridor.Gulliver.Infrastructure.I18N;
using static Belridor.Gulliver.DomainObjects.Reports.ReportUtilities;

namespace Belridor.Gulliver.QuantumResi.Reports;

public class ShadeScheduleFabricSelectionAccessor : ReportColumnAccessor
{
	public override string Name
	{
		get
		{
			return VisualIdManager.GetManager().GetString(I18NStringKey.ShadeScheduleReport_Fabric, ReportCultureInfo);
		}
	}

	public override object GetValue(object parameter)
	{
		DataRow dataRow = parameter as DataRow;
		if (dataRow != null)
		{
			return dataRow["FabricSelection"];
		}
		return null;
	}

	public override GridLength GetColumnWidth(object parameter)
	{
		// Against a 50-star column, this 65-star one takes 65 of every 115 units of the leftover
		// width.
		return new GridLength(65.0, GridUnitType.Star);
	}
}
