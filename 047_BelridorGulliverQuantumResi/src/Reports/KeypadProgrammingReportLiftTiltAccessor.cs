/*
 * Shows the lift and tilt level of each row's preset assignment. The assignment is resolved from
 * the row's PresetAssignmentId, read by reflection, and its ancestor shade group's shade type
 * decides the format. Two-value shade types show two converted values joined by a slash. All other
 * assignments use the general level display converter, and rows without an id show the localized
 * NA string.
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
    /// Defines the Accessor that is to be used to populate LIFT\TILT column header
    /// </summary>
    public class KeypadProgrammingReportLiftTiltAccessor : ReportColumnAccessor
    {
		/// <summary>
		/// Caller-supplied width returned unchanged by GetColumnWidth.
		/// </summary>
		private int colWidth;

		public KeypadProgrammingReportLiftTiltAccessor(int width)
		{
			colWidth = width;
		}
		/// <summary>
		/// Gets the name of the header for the column which displays LIFT\TILT
		/// </summary>
		public override string Name
		{
			get
			{
				// The header is localized with the report's culture.
				return VisualIdManager.GetManager().GetString(I18NStringKey.ReportProgrammingTitleLifttilt, ReportUtilities.ReportCultureInfo);
			}
		}

		public double Width { get; set; }

		/// <summary>
		/// The Column Value to be displayed in the respective row. In this case, this is the lift and tilt value
		/// </summary>
		/// <param name="parameter">A report row instance.</param>
		/// <returns></returns>
		public override object GetValue(object parameter)
		{
			// NA remains when the row type has no PresetAssignmentId property.
			string displayValue = VisualIdManager.GetManager().GetString(I18NStringKey.ReportStringNA, ReportUtilities.ReportCultureInfo);

			string presetAssignmentID = null;
			// Lift and tilt start empty and are only filled in the two-value shade branches.
			string liftvalue = string.Empty;
			string tiltvalue = string.Empty;
			// Reflection lets any row type with a PresetAssignmentId property be handled.
			if (parameter.GetType().GetProperty("PresetAssignmentId") != null)
			{
				presetAssignmentID = Convert.ToString(parameter.GetType().GetProperty("PresetAssignmentId").GetValue(parameter, null));
			}
			// Without an id the lookup is skipped and NA is returned.
			if (!string.IsNullOrEmpty(presetAssignmentID))
			{
				// The id text must parse as an unsigned 32-bit integer; the assignment is resolved
				// through the model view cache.
				PresetAssignmentModelView presetAssignmentModelView = ModelViewCache.GetModelView<PresetAssignmentModelView>(PresetAssignment.Fetch(Convert.ToUInt32(presetAssignmentID)));

                // get the parent shade group to provide specific logic per shade type
                ShadeGroupModelView shadeGroup = (ShadeGroupModelView)presetAssignmentModelView.GetAncestorObject(ObjectType.ShadeGroup);

                // New converter instances are created on every call; the conversions use them
                // directly rather than through bindings.
                SelectedValueDisplayConverter valueConverter = new SelectedValueDisplayConverter();
                StringConcatenationConverter stringConcatConveter = new StringConcatenationConverter();

				// Top-down/bottom-up rollers and QED shades show the level as lift and BlindsTilt
				// as tilt.
				if (shadeGroup != null && (shadeGroup.ShadeType == ShadeType.ROLLER_TDBU || shadeGroup.ShadeType == ShadeType.QED))
				{
					liftvalue = System.Convert.ToString(valueConverter.Convert(presetAssignmentModelView.Level, null, BindingTargetType.String, null));
                    tiltvalue = System.Convert.ToString(valueConverter.Convert(presetAssignmentModelView.BlindsTilt, null, BindingTargetType.String, null));
					// The parts are passed in order lift, separator, tilt; the separator has two
					// spaces on each side of the slash.
					object[] objString1 = {liftvalue, "  /  ", tiltvalue};
                    displayValue = System.Convert.ToString(stringConcatConveter.Convert(objString1, null, null, null));
				}
                else if (shadeGroup != null && shadeGroup.ShadeType == ShadeType.Sheer_Shade_Bottom_To_Top)
                {
                    // Bottom-to-top sheer shades pair the level with ViewPrivacy instead of
                    // BlindsTilt.
                    liftvalue = System.Convert.ToString(valueConverter.Convert(presetAssignmentModelView.Level, null, BindingTargetType.String, null));
                    tiltvalue = System.Convert.ToString(valueConverter.Convert(presetAssignmentModelView.ViewPrivacy, null, BindingTargetType.String, null));
                    object[] objString2 = { liftvalue, "  /  ", tiltvalue };
                    displayValue = System.Convert.ToString(stringConcatConveter.Convert(objString2, null, null, null));
				}
				else
				{
					// All other shade types use the general display converter. Its ten-element
					// array is positional, so the order must match what the converter reads; the
					// ninth element is null.
					displayValue = PresetAssignmentDisplayParameterConverter.DisplayValue(new object[]{presetAssignmentModelView.Level,
					presetAssignmentModelView.LevelParameterCollection,presetAssignmentModelView.AssignableObjectModelView.ControlType,
					presetAssignmentModelView.AssignmentCommandType,presetAssignmentModelView.AssignableObjectModelView, presetAssignmentModelView.IsDimmerLocalLoad, presetAssignmentModelView.LockedLevel, presetAssignmentModelView.LockedLevelParameterValueCollection, null, presetAssignmentModelView});
				}
			}
			// Returns the joined lift/tilt text, the general level text or NA.
			return displayValue;
		}

		/// <summary>
		/// Retrieves the width of the column.
		/// </summary>
		/// <param name="parameter"></param>
		/// <returns></returns>
		public override System.Windows.GridLength GetColumnWidth(object parameter)
		{
            // The parameter is ignored; every row gets the constructor's width.
            return new System.Windows.GridLength(colWidth);
		}
	} 
}
