/*
 * Supplies the shade quantity column, reading ShadeQuantity from each row under a localized
 * header, at a fixed width.
 */
using System.Data;
using System.Windows;
using Belridor.Gulliver.Infrastructure.I18N;
using static Belridor.Gulliver.DomainObjects.Reports.ReportUtilities;

namespace Belridor.Gulliver.QuantumResi.Reports;

public class ShadeScheduleShadeQuantityAccessor : ReportColumnAccessor
{
	public override string Name
	{
		get
		{
			return VisualIdManager.GetManager().GetString(I18NStringKey.ShadeScheduleReport_ShadeQuantity, ReportCultureInfo);
		}
	}

	public override object GetValue(object parameter)
	{
		DataRow dataRow = parameter as DataRow;
		if (dataRow != null)
		{
			return dataRow["ShadeQuantity"];
		}
		return null;
	}

	public override GridLength GetColumnWidth(object parameter)
	{
		// A GridLength with no unit type is an absolute width, here 58 device-independent pixels
		// whatever the grid size.
		return new GridLength(58.0);
	}
}
