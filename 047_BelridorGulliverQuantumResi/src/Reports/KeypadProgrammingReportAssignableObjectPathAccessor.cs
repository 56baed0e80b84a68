/*
 * Builds the assignable object path text for each DataRow. It resolves the row's
 * PresetAssignmentId to a cached PresetAssignmentModelView and picks the text by the kind of
 * object assigned. HVAC keypads show a fixed label. Other objects show their full path, with extra
 * text for some device kinds. The width comes from the constructor.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.DomainObjects.Reports.DomainObjectReports;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using System;
using System.Data;
using String = System.String;
using System.Windows; // Used for GridLength
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Defines the Accessor that is to be used to populate the assignable object path column
    /// </summary>
    public class KeypadProgrammingReportAssignableObjectPathAccessor : ReportColumnAccessor
    {
		/// <summary>
		/// Caller-supplied width, returned unchanged for every row.
		/// </summary>
		private int colWidth;

		public KeypadProgrammingReportAssignableObjectPathAccessor(int width)

		{
			colWidth = width;
		}

		/// <summary>
		/// Gets the name of the header for the column which displays the assignable object path
		/// </summary>
		public override string Name
		{
			get
			{
				// The header is localized with the report's culture.
				return VisualIdManager.GetManager().GetString(I18NStringKey.KeypadProgReportAssignableObjectPathText, ReportUtilities.ReportCultureInfo);
			}
		}

		public double Width { get; set; }

		/// <summary>
		/// The Column Value to be displayed in the respective row. In this case, this is the assignable object path
		/// </summary>
		/// <param name="parameter">A DataRow instance.</param>
		/// <returns></returns>
		public override object GetValue(object parameter)
		{
			string assignableObjectName = null;
			// Non-DataRow input yields null.
			DataRow reportRow = parameter as DataRow;
            if (reportRow != null)
            {
				// The column check comes first so rows from tables without the column are skipped
				// rather than throwing; a missing or DBNull id leaves the result null.
				if(reportRow.Table.Columns.Contains("PresetAssignmentId") && !reportRow.IsNull("PresetAssignmentId"))
				{
					// get the preset assignment id that exists in this report row. 
					PresetAssignment pressetAss = PresetAssignment.Fetch(Convert.ToUInt32(reportRow["PresetAssignmentId"]));

					// create a presetassignment modelview with the preset assignment we have.
					PresetAssignmentModelView presetAssignmentModelView = ModelViewCache.GetModelView<PresetAssignmentModelView>(pressetAss);				

					// start populating the assignable object path from the Preset Assignment modelview object
					if(presetAssignmentModelView.AssignableObjectType == AssignObjectType.HVACKEYPAD)
					{
						// for HVAC, hiding the path
						assignableObjectName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.LabelHvacZone);
					}
					else
					{
						// Default text is the object's full path without its area, using angle
						// separators.
						assignableObjectName = presetAssignmentModelView.AssignableObjectModelView.FullPathWithoutAreaWithAngleSeparator;
					
						// Devices that support active and inactive intensity get a space, the
						// localized open brace, the command group's value string and the localized
						// close brace appended to the path.
						if(presetAssignmentModelView.AssignableObjectModelView is ControlStationDeviceModelView deviceModelView && deviceModelView.SupportsActiveInactiveIntensity)
						{
							assignableObjectName +=  string.Format(" {0}{1}{2}", VisualIdManager.GetManager().GetString(I18NStringKey.ReportStringOpenBrace),
							BelridorEnum.GetValueString(presetAssignmentModelView.AssignmentCommandGroup), VisualIdManager.GetManager().GetString(I18NStringKey.ReportStringCloseBrace));
						}
						else if(presetAssignmentModelView.AssignableObjectModelView is DeviceSensorAssociationModelView assocModelView)
						{

							// A device sensor association replaces the path entirely: the sensor
							// name including its HVAC zone is used instead, with each
							// PathProvider.Separator swapped for the localized path separator.
							assignableObjectName =  assocModelView.AssociatedSensorNameIncludingHVACZone.Replace(PathProvider.Separator, VisualIdManager.GetManager().GetString(I18NStringKey.PathSeparatorString));
						}
					}
				}
            }
            // Null unless the row carried a non-null PresetAssignmentId.
            return assignableObjectName;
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
