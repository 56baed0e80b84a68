/*
 * Supplies the fabric description column, showing FabricDescriptionWithoutModel so the text does
 * not repeat the model held in a separate column, sized at 50 star units.
 */
using System.Data;
using System.Windows;
using Belridor.Gulliver.Infrastructure.I18N;
using static Belridor.Gulliver.DomainObjects.Reports.ReportUtilities;

namespace Belridor.Gulliver.QuantumResi.Reports;

public class ShadeScheduleShadeFabricModelDescriptionAccessor : ReportColumnAccessor
{
	public override string Name
	{
		get
		{
			return VisualIdManager.GetManager().GetString(I18NStringKey.ShadeScheduleReport_FabricModelDescription, ReportCultureInfo);
		}
	}

	public override object GetValue(object parameter)
	{
		DataRow dataRow = parameter as DataRow;
		// Only a parameter that is not a DataRow gives null; a missing column makes the DataRow
		// indexer throw.
		if (dataRow != null)
		{
			return dataRow["FabricDescriptionWithoutModel"];
		}
		return null;
	}

	public override GridLength GetColumnWidth(object parameter)
	{
		return new GridLength(50.0, GridUnitType.Star);
	}
}
