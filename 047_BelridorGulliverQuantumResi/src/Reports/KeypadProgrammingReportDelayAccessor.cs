/*
 * Shows each row's delay time. It reads the same comma-separated name/value parameter text as the
 * fade column, but takes the Delay entry. The cell shows the localized NA string when the text,
 * the entry or a value is missing.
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
using System.Data.Common;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Header and cell Accessor for DelayTime Columns
    /// </summary>
    public class KeypadProgrammingReportDelayAccessor : ReportColumnAccessor
    {
		/// <summary>
		/// Caller-supplied width, returned unchanged by GetColumnWidth.
		/// </summary>
		private int colWidth;
		public KeypadProgrammingReportDelayAccessor(int width)

		{
			colWidth = width;
		}

		/// <summary>
		/// Gets the name of the header for the column which displays the delaytime as header
		/// </summary>
		public override string Name
		{
			get
			{
				// The header is localized with the report's culture.
				return VisualIdManager.GetManager().GetString(I18NStringKey.ReportStringDelayTime, ReportUtilities.ReportCultureInfo);
			}
		}

		public double Width { get; set; }

		/// <summary>
		/// The Column Value to be displayed in the respective row
		/// </summary>
		/// <param name="parameter">A report row instance.</param>
		/// <returns></returns>
		public override object GetValue(object parameter)
		{
			//Get the RowName from the DataRow.
			string parameters = null;

			// Both the property and its value must be present; otherwise the cell keeps NA.
			if (parameter.GetType().GetProperty("AssignmentCommandParameterValue1Name") != null && parameter.GetType().GetProperty("AssignmentCommandParameterValue1Name").GetValue(parameter) != null)
			{
				parameters = Convert.ToString(parameter.GetType().GetProperty("AssignmentCommandParameterValue1Name").GetValue(parameter, null));
			}
			// NA is the default shown when no usable Delay entry is found.
			string displayValue = VisualIdManager.GetManager().GetString(I18NStringKey.ReportStringNA, ReportUtilities.ReportCultureInfo);
			if (!string.IsNullOrEmpty(parameters))
			{
				// For example, "Fade: 20, Delay: 5" maps Delay to "5". Pieces lacking a colon or
				// repeated names throw while the dictionary is built.
				var dictWithParams = parameters.Split(',').Select(s => s.Split(':')).ToDictionary(a => a[0].Trim(), a => a[1].Trim());
				// A Delay value equal to the localized NA text is left as NA instead of being
				// parsed.
				if (dictWithParams.Keys.Contains("Delay") && dictWithParams["Delay"] != VisualIdManager.GetManager().GetString(I18NStringKey.ReportStringNA, ReportUtilities.ReportCultureInfo))
				{
					// The delay must be integer text. It is formatted by the same DisplayFadeValue
					// call, with the same "10475" argument, as the fade column.
					displayValue = PresetAssignmentDisplayParameterConverter.DisplayFadeValue(Convert.ToInt32(dictWithParams["Delay"]), "10475");
				}
			}
			// Returns the formatted delay or NA.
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
