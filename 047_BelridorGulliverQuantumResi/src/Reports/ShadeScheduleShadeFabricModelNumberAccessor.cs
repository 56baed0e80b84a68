/*
 * Supplies the fabric model column, reading FabricModel from the row under the general Model
 * header, with a 50-star width.
 */
using System.Data;
using System.Windows;
using Belridor.Gulliver.Infrastructure.I18N;
using static Belridor.Gulliver.DomainObjects.Reports.ReportUtilities;

namespace Belridor.Gulliver.QuantumResi.Reports;

public class ShadeScheduleShadeFabricModelNumberAccessor : ReportColumnAccessor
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
		// A parameter that is not a DataRow yields null; a row without FabricModel makes the
		// indexer throw.
		DataRow dataRow = parameter as DataRow;
		if (dataRow != null)
		{
			return dataRow["FabricModel"];
		}
		return null;
	}

	public override GridLength GetColumnWidth(object parameter)
	{
		return new GridLength(50.0, GridUnitType.Star);
	}

	/// <summary>
	/// This column always answers false when asked if it requires a header, whatever Name returns.
	/// </summary>
	public override bool GetIfColumnHeaderRequired()
	{
		return false;
	}
}
