/*
 * Shows each row's fade time. The row's parameter text is read by reflection and split into
 * name/value pairs, and the Fade entry is formatted for display. When the text, the entry or a
 * real value is missing, the cell shows the localized NA string.
 */
using System; // Used for Exceptions, Attributes, and primary types
using System.Windows;
using System.Windows.Controls;
using System.Data;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects.Reports.RuntimeReports;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.CommonWpfControls;
using static Belridor.Gulliver.DomainObjects.Reports.DomainObjectReports.RuntimeReports.ReportDataSet;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.QuantumResi.Converters;
using Belridor.Gulliver.QuantumResi.Programming;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.UIFramework.WpfCore.Converters;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Header and cell Accessor for FadeTime Columns
    /// </summary>
    public class  KeypadProgrammingReportFadeAccessor : ReportColumnAccessor
    {
		/// <summary>
		/// Caller-supplied width, returned unchanged by GetColumnWidth.
		/// </summary>
		private int colWidth;

		public KeypadProgrammingReportFadeAccessor(int width)

		{
			colWidth = width;
		}

		/// <summary>
		/// Gets the name of the header for the column which displays the fade time
		/// </summary>
		public override string Name
		{
			get
			{
				// The header is localized with the report's culture.
				return VisualIdManager.GetManager().GetString(I18NStringKey.ReportStringFadeTime, ReportUtilities.ReportCultureInfo);
			}
		}

		public double Width { get; set; }

		/// <summary>
		/// The Column Value to be displayed in the respective row. In this case, this is the fade time
		/// </summary>
		/// <param name="parameter">A report row instance.</param>
		/// <returns></returns>
		public override object GetValue(object parameter)
		{
			//Get the RowName from the DataRow.
			string parameters = null;
			
			// The property must exist on the row type and hold a non-null value; otherwise the
			// parameter text stays null and the cell shows NA.
			if(parameter.GetType().GetProperty("AssignmentCommandParameterValue1Name") != null && parameter.GetType().GetProperty("AssignmentCommandParameterValue1Name").GetValue(parameter) != null)
			{
				parameters = Convert.ToString(parameter.GetType().GetProperty("AssignmentCommandParameterValue1Name").GetValue(parameter, null));
			}
			// NA is the default, kept when the text is empty or has no usable Fade entry.
			string displayValue = VisualIdManager.GetManager().GetString(I18NStringKey.ReportStringNA, ReportUtilities.ReportCultureInfo);
			if (!string.IsNullOrEmpty(parameters))
			{
				string[] testitems = parameters.Split(',');
				// Splits on commas, then on colons, and trims. For example, "Fade: 20, Delay: 5"
				// gives Fade→"20" and Delay→"5". A piece without a colon makes a[1] throw
				// IndexOutOfRangeException, and a repeated name makes ToDictionary throw
				// ArgumentException.
				var dictWithParams =  parameters.Split(',').Select(s => s.Split(':')).ToDictionary(a => a[0].Trim(), a => a[1].Trim());
				// Skips the formatting when Fade is absent or its value already equals the
				// localized NA text.
				if (dictWithParams.Keys.Contains("Fade") && dictWithParams["Fade"] != VisualIdManager.GetManager().GetString(I18NStringKey.ReportStringNA, ReportUtilities.ReportCultureInfo))
				{
					// The value must be integer text for Convert.ToInt32. It is formatted with the
					// fixed "10475" argument the delay column also passes.
					displayValue = PresetAssignmentDisplayParameterConverter.DisplayFadeValue(Convert.ToInt32(dictWithParams["Fade"]), "10475");
				}                
			}
			// Returns either the formatted fade or NA.
			return displayValue;
		}

		/// <summary>
		/// Retrieves the width of the column.
		/// </summary>
		/// <param name="parameter"></param>
		/// <returns></returns>
		public override System.Windows.GridLength GetColumnWidth(object parameter)
		{
            return new System.Windows.GridLength(colWidth);
		}
	} 
}
