/*
 * Supplies the power supply device column, reading PowerSupplyDevice from each row under a
 * localized header and sharing leftover width as 50 star units.
 */
using System.Data;
using System.Windows;
using Belridor.Gulliver.Infrastructure.I18N;
using static Belridor.Gulliver.DomainObjects.Reports.ReportUtilities;

namespace Belridor.Gulliver.QuantumResi.Reports;

public class ShadeSchedulePowerSupplyDeviceAccessor : ReportColumnAccessor
{
	public override string Name
	{
		get
		{
			return VisualIdManager.GetManager().GetString(I18NStringKey.ShadeScheduleReport_PowerSupplyDevice, ReportCultureInfo);
		}
	}

	public double Width { get; set; }

	public override object GetValue(object parameter)
	{
		DataRow dataRow = parameter as DataRow;
		// A parameter that is not a DataRow, including null, gives null; a row without
		// PowerSupplyDevice makes the indexer throw.
		if (dataRow != null)
		{
			return dataRow["PowerSupplyDevice"];
		}
		return null;
	}

	public override GridLength GetColumnWidth(object parameter)
	{
		// Against a 65-star column, this one would take 50 of every 115 units of leftover width.
		return new GridLength(50.0, GridUnitType.Star);
	}
}
