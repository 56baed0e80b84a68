/*
 * Shows the assignable object name for each report row and sets a wider column span for rows of
 * shared presets. The name is read by reflection from any row type that has an
 * AssignableObjectName property, and the width comes from the constructor.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports;
using static Belridor.Gulliver.DomainObjects.Reports.DomainObjectReports.RuntimeReports.ReportDataSet;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Windows; // Used for GridLength

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Defines the Accessor that is to be used to populate 'AssignableObject column' column header
    /// </summary>
    public class KeypadProgrammingReportAssignableObjectAccessor : ReportColumnAccessor
    {
		/// <summary>
		/// Width supplied by the caller and returned unchanged for every row.
		/// </summary>
		private int colWidth;

		public KeypadProgrammingReportAssignableObjectAccessor(int width)

		{
			colWidth = width;
		}

		/// <summary>
		/// Gets the name of the header for the column which displays the assignable object
		/// </summary>
		public override string Name
		{
			get
			{
				// The header is localized with the report's culture rather than the UI culture.
				return VisualIdManager.GetManager().GetString(I18NStringKey.KeypadProgReportAssignableObjectText, ReportUtilities.ReportCultureInfo);
			}
		}

		public double Width { get; set; }

		/// <summary>
		/// The Column Value to be displayed in the respective row. In this case, this is the assignable object name
		/// </summary>
		/// <param name="parameter">A report row instance.</param>
		/// <returns></returns>
		public override object GetValue(object parameter)
		{
			//Get the RowName from the DataRow.
			string assignableObjectName = null;
			// Reflection lets any row type with a public AssignableObjectName property be used;
			// row types without it yield null.
			if( parameter.GetType().GetProperty("AssignableObjectName") != null )
			{
				// Convert.ToString turns a null property value into an empty string, so only a
				// missing property gives null.
				assignableObjectName = Convert.ToString(parameter.GetType().GetProperty("AssignableObjectName").GetValue(parameter, null));
			}
			return assignableObjectName; 
		}
		
		/// <summary>
		/// Retrieves the width of the column.
		/// </summary>
		/// <param name="parameter"></param>
		/// <returns></returns>
		public override System.Windows.GridLength GetColumnWidth(object parameter)
		{
            return new GridLength(colWidth);
		}

        /// <summary>
        /// Returns the number of column span which allows a cell to span across multiple coulmn to Display text 
        /// </summary>
        /// <param name="parameter">A SequencesRow instance.</param>
        /// <returns>An integer </returns>
        public override int GetColumnSpan(object parameter)
        {
            // The base class span is the default for every row that does not qualify for the wider
            // span below.
            int columnSpan = base.GetColumnSpan(parameter);
            // Only SequencesRow inputs are checked; other row types keep the default span.
            SequencesRow reportRow = parameter as SequencesRow;
            if (reportRow != null)
            {
                // A PresetId that fetches no preset leaves the default span.
                Preset preset = Preset.Fetch(reportRow.PresetId);
                if (preset != null)
                {
                    if (preset.IsShared)
                    {
                        //Increasing the  column span of this AssignableObject column to 5. This is because of huge size of "standard sequence" which is shared in nature.
                        columnSpan = 5;
                    }
                }
            }

            // For example, a SequencesRow whose preset IsShared returns 5; an unshared or missing
            // preset returns the base span.
            return columnSpan;
        }
	} 
}
