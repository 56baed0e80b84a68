/*
 * Shows each item's group path under a localized Path header. The width is measured like the
 * lead-time column: the item's Group text, or the header text when no item is given, plus 30
 * units. The column never asks for a header row of its own.
 */
using System.Windows;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using InfoObjectModelInfo = Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.QuantumResi.Reports
{
	/// <summary>
	/// This column accessor implements the mechanism to report the group for
	/// the given item.
	/// </summary>
	public class BOMGroupAccessor : ReportColumnAccessor
	{
		/// <summary>
		/// Gets the name for this column accessor
		/// </summary>
		public override string Name
		{
			get
			{
                return VisualIdManager.GetManager().GetString(I18NStringKey.Path, ReportUtilities.ReportCultureInfo);
			}
		}

		/// <summary>
		/// Gets the group for the given item
		/// </summary>
		/// <param name="parameter"></param>
		/// <returns></returns>
		public override object GetValue(object parameter)
		{
			ProjectReportItem reportIteme = parameter as ProjectReportItem;
			if (reportIteme != null)
			{
                // Returned unchanged, so an item with a null Group yields null like a row that is
                // not an item.
                return reportIteme.Group;
			}
			return null;
		}

		/// <summary>
		/// Returns the column width for this column
		/// </summary>
		/// <param name="parameter"></param>
		/// <returns></returns>
		public override GridLength GetColumnWidth(object parameter)
		{
			double width;
            if (parameter != null)
            {
                // Starts empty, so a parameter that is not a ProjectReportItem measures an empty
                // string before the padding is added.
                string group = string.Empty;
                if (parameter is ProjectReportItem)
                {
                    group = (parameter as ProjectReportItem).Group;
                }
                width = GetTextWidth(group);
            }
            else
            {
                width = GetTextWidth(this.Name);
            }
			// Padding is added in every case; for example, a header measuring 50 units gives an
			// 80-unit column.
			width += 30;

			return new GridLength(width);
		}

		/// <summary>
		/// Returns if the column header is required for this column
		/// </summary>
		/// <returns></returns>
		public override bool GetIfColumnHeaderRequired()
		{
			return false;
		}
	}
}
