/*
 * Shows the trim for each row by resolving the row's PresetAssignmentId, read by reflection, to a
 * cached PresetAssignmentModelView. Raise/lower objects get their trim through the display
 * converter. Thermostats get their green offset converted into the project's temperature units.
 * Every other case shows the localized NA string.
 */
using System;
using Belridor.Gulliver.ModelViews;
using System.Data;

using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects.Reports.RuntimeReports;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.CommonWpfControls;
using static Belridor.Gulliver.DomainObjects.Reports.DomainObjectReports.RuntimeReports.ReportDataSet;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.QuantumResi.Converters;
using Belridor.Gulliver.QuantumResi.Programming;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore.Converters;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Defines the Accessor that is to be used to populate Trim column header
    /// </summary>
    public class KeypadProgrammingReportTrimAccessor : ReportColumnAccessor
    {
		/// <summary>
		/// Caller-supplied width returned unchanged by GetColumnWidth.
		/// </summary>
		private int colWidth;

		public KeypadProgrammingReportTrimAccessor(int width)

		{
			colWidth = width;

		}
		/// <summary>
		/// Gets the name of the header for the column which displays Trim
		/// </summary>
		public override string Name
		{
			get
			{
				// The header is localized with the report's culture.
				return VisualIdManager.GetManager().GetString(I18NStringKey.ReportProgrammingTitleTrim, ReportUtilities.ReportCultureInfo);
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
			// NA is shown for row types without the id and for control types other than
			// raise/lower and thermostat.
			string displayValue = VisualIdManager.GetManager().GetString(I18NStringKey.ReportStringNA, ReportUtilities.ReportCultureInfo);
			string presetAssignmentID = null;
			// Reflection lets any row type with a PresetAssignmentId property be handled.
			if (parameter.GetType().GetProperty("PresetAssignmentId") != null)
			{
				presetAssignmentID = Convert.ToString(parameter.GetType().GetProperty("PresetAssignmentId").GetValue(parameter, null));
			}
			// A row type without the property, or a row without an id, skips the lookup and keeps
			// NA.
			if (!string.IsNullOrEmpty(presetAssignmentID))
			{
				// The id text must parse as an unsigned 32-bit integer; the assignment is then
				// resolved through the model view cache.
				PresetAssignmentModelView presetAssignmentModelView = ModelViewCache.GetModelView<PresetAssignmentModelView>(PresetAssignment.Fetch(Convert.ToUInt32(presetAssignmentID)));
				// For raise/lower objects, trim, command type and control type are passed in this
				// order as the converter's value array.
				if (presetAssignmentModelView.AssignableObjectModelView.ControlType == ControlType.RaiseLower)
				{
					displayValue = PresetAssignmentDisplayParameterConverter.DisplayValue(new object[]{presetAssignmentModelView.Trim,
						presetAssignmentModelView.AssignmentCommandType,presetAssignmentModelView.AssignableObjectModelView.ControlType});
				}
                else if (presetAssignmentModelView.AssignableObjectModelView.ControlType == ControlType.Thermostat)
                {
                        // The thermostat's green offset is converted with the project's
                        // temperature units as the converter parameter.
                        object displayValueObject = new RelativeTemperatureConverter().Convert(presetAssignmentModelView.GreenOffset, null, ProjectModelView.GetInstance.TemperatureUnits, null);
                        // The unit notation is appended directly after the converted value, with
                        // no space.
                        displayValue = string.Format("{0}{1}", displayValueObject, ProjectModelView.GetInstance.TemperatureUnits.Notation());
                }

            }
                
			// Returns the trim text, the thermostat offset or NA.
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
