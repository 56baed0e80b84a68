/*
 * Provides a configurable size column whose data field, sub-header, fixed width and merge flag all
 * come from the constructor. It is grouped under an obstruction-offset merged header, so several
 * instances can sit side by side under one shared title, each naming its own field and sub-header.
 */
using System.Data;
using System.Windows;
using Belridor.Gulliver.Infrastructure.I18N;
using static Belridor.Gulliver.DomainObjects.Reports.ReportUtilities;

namespace Belridor.Gulliver.QuantumResi.Reports;

public class ShadeWindowWidthAccessor : ReportColumnAccessor
{
	private bool isNextColumnMerged;

	private string headerName;

	public string ColumnName { get; private set; }

	private int widthOfColumn { get; set; }

	private bool isWriteToCSV { get; set; }

	/// <summary>
	/// Reports the stored flag, so a change made through SetMergeWithNextColumn is visible on the
	/// next read.
	/// </summary>
	public override bool IsNextColumnMerged => isNextColumnMerged;

	/// <summary>
	/// With this overload widthOfColumn stays 0, so GetColumnWidth returns a zero-pixel width.
	/// </summary>
	public ShadeWindowWidthAccessor(string columnName, bool mergeNextColumn = false, string headerSubName = "", bool isWriteToCsv = false)
	{
		ColumnName = columnName;
		isNextColumnMerged = mergeNextColumn;
		headerName = headerSubName;
		isWriteToCSV = isWriteToCsv;
	}

	public ShadeWindowWidthAccessor(string columnName, int width, bool mergeNextColumn = false, string headerSubName = "", bool isWriteToCsv = false)
	{
		ColumnName = columnName;
		isNextColumnMerged = mergeNextColumn;
		headerName = headerSubName;
		widthOfColumn = width;
		isWriteToCSV = isWriteToCsv;
	}

	public override string MergedHeaderName
	{
		get
		{
			// The on-screen and CSV outputs use different string keys for the shared
			// obstruction-offset title.
			if (!isWriteToCSV)
			{
				return VisualIdManager.GetManager().GetString(I18NStringKey.ShadeScheduleReports_ObstructionOffset, ReportCultureInfo);
			}
			return VisualIdManager.GetManager().GetString(I18NStringKey.General_Obstruction_Offset, ReportCultureInfo);
		}
	}

	public override string Name => headerName;

	public override object GetValue(object parameter)
	{
		DataRow dataRow = parameter as DataRow;
		if (dataRow != null)
		{
			// A null or empty ColumnName falls back to the WindowWidth field; any other value is
			// used as the column name, and the indexer throws if the row lacks it.
			if (string.IsNullOrEmpty(ColumnName))
			{
				return dataRow["WindowWidth"];
			}
			return dataRow[ColumnName];
		}
		return null;
	}

	public override GridLength GetColumnWidth(object parameter)
	{
		// widthOfColumn is taken as an absolute pixel width, for example 40 gives a fixed 40-pixel
		// column.
		return new GridLength(widthOfColumn);
	}

	/// <summary>
	/// Lets code in the same assembly turn merging with the next column on or off after
	/// construction.
	/// </summary>
	internal void SetMergeWithNextColumn(bool value)
	{
		isNextColumnMerged = value;
	}
}
