/*
 * Shows each item's lead time, except that an item whose price text equals the localized
 * no-cost-for-sale string shows that string instead. The width is text measured by GetTextWidth
 * plus 30 units of padding. The header rule depends on the output target given to the constructor:
 * CSV output never asks for a header, and other targets defer to the base class.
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
	/// This column accessor implements the mechanism to report the lead time for the given item
	/// </summary>
	public class BOMLeadTimeAccessor : ReportColumnAccessor
	{
        /// <summary>
        /// Keeps its default value when the parameterless constructor is used; only the other
        /// constructor sets it.
        /// </summary>
        private WriteTo writeTo;

        public BOMLeadTimeAccessor()
		{
		}

		public BOMLeadTimeAccessor(WriteTo writeTo)
		{
			this.writeTo = writeTo;
		}

		/// <summary>
		/// Gets the name for this column accessor
		/// </summary>
		public override string Name
		{
			get
			{
                return VisualIdManager.GetManager().GetString(I18NStringKey.LeadTime, ReportUtilities.ReportCultureInfo);
			}
		}

		/// <summary>
		/// Gets the lead time for the given item in weeks
		/// </summary>
		/// <param name="parameter"></param>
		/// <returns></returns>
		public override object GetValue(object parameter)
		{
			ProjectReportItem reportItem = parameter as ProjectReportItem;
            object value = null;
			if (reportItem != null)
			{
                // String Equals is an exact ordinal comparison, so the price text must match the
                // localized no-cost string character for character. CostAsString must not be null,
                // or the call throws.
                string noCostString = VisualIdManager.GetManager().GetString(I18NStringKey.NoCostForSale, ReportUtilities.ReportCultureInfo);
                if (reportItem.CostAsString.Equals(noCostString))
                    value = noCostString;
                else
				    value = reportItem.LeadTimeAsString;
			}
			return value;
		}

		/// <summary>
		/// Returns the column width for this column
		/// </summary>
		/// <param name="parameter"></param>
		/// <returns></returns>
		public override GridLength GetColumnWidth(object parameter)
		{
			// With an item, the width fits its lead-time text; with null, it fits the header name;
			// any other object measures an empty string. 30 units are then added, so a 40-unit
			// text gives a 70-unit column.
			double width;
            if (parameter != null)
			{
                string value = string.Empty;
                if (parameter is ProjectReportItem)
                {
                    // The measured text is the same text the cell itself shows.
                    value = GetValue(parameter) as string ?? string.Empty;
                }
                width = GetTextWidth(value);
			}
			else
			{
				width = GetTextWidth(this.Name);
			}
			width += 30;

			return new GridLength(width);
		}

		/// <summary>
		/// Gets the cell style for this column
		/// </summary>
		public override string Style
		{
			get { return "LeadTimeCellStyle"; }
		}

		/// <summary>
		/// Returns if the column header is required for this column
		/// </summary>
		/// <returns></returns>
		public override bool GetIfColumnHeaderRequired()
		{
            // CSV output never asks for a header row; every other target leaves the decision to
            // the base class.
            if (writeTo == WriteTo.Csv)
				return false;
			return base.GetIfColumnHeaderRequired();
        }
	}
}
