/*
 * Supplies the draw side column under a localized header at a fixed 50-pixel width. It shows
 * DrawSide, with ClosureType added in brackets when the row has one.
 */
using System.Data;
using System.Resources;
using System.Windows;
using Belridor.Gulliver.Infrastructure.I18N;
using static Belridor.Gulliver.DomainObjects.Reports.ReportUtilities;

namespace Belridor.Gulliver.QuantumResi.Reports;

public class ShadeScheduleDrawSideAccessor : ReportColumnAccessor
{
	public override string Name
	{
		get
		{
			return VisualIdManager.GetManager().GetString(I18NStringKey.QR_SpecSheetDescription_DrawSide, ReportCultureInfo);
		}
	}

	public double Width { get; set; }

	public override object GetValue(object parameter)
	{
		DataRow dataRow = parameter as DataRow;
		if (dataRow != null)
		{
			// ToString on a DBNull value gives an empty string, so a null ClosureType in the data
			// takes the plain DrawSide branch.
			string text = dataRow["ClosureType"].ToString();
			if (!string.IsNullOrEmpty(text))
			{
				string text2 = dataRow["DrawSide"].ToString();
				// For example, DrawSide "X" with ClosureType "Y" becomes the string "X (Y)".
				return $"{text2} ({text})";
			}
			// Without a closure type the raw DrawSide cell is returned as it is, not converted to
			// a string.
			return dataRow["DrawSide"];
		}
		return null;
	}

	public override GridLength GetColumnWidth(object parameter)
	{
		return new GridLength(50.0);
	}
}
