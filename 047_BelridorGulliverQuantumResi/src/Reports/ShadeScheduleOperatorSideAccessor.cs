/*
 * Supplies the operator side column, reading OperatorSide from each row under a localized header,
 * with a 60-star width.
 */
using System.Data;
using System.Resources;
using System.Windows;
using Belridor.Gulliver.Infrastructure.I18N;
using static Belridor.Gulliver.DomainObjects.Reports.ReportUtilities;

namespace Belridor.Gulliver.QuantumResi.Reports;

public class ShadeScheduleOperatorSideAccessor : ReportColumnAccessor
{
	public override string Name
	{
		get
		{
			return VisualIdManager.GetManager().GetString(I18NStringKey.QR_SudDetail_OperatorSide, ReportCultureInfo);
		}
	}

	public double Width { get; set; }

	public override object GetValue(object parameter)
	{
		DataRow dataRow = parameter as DataRow;
		// A parameter that is not a DataRow, including null, gives null; a row without
		// OperatorSide makes the indexer throw.
		if (dataRow != null)
		{
			return dataRow["OperatorSide"];
		}
		return null;
	}

	public override GridLength GetColumnWidth(object parameter)
	{
		// Star sizing shares leftover width, so against a 50-star column this one takes 60 of
		// every 110 units.
		return new GridLength(60.0, GridUnitType.Star);
	}
}
