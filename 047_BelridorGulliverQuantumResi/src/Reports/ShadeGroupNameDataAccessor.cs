/*
 * Supplies the shade group name column of the integration report, reading ShadeGroupName from each
 * DataRow and taking its header from the localized strings in the report culture.
 */
using System.Data;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Reports;
using System.Windows;


namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Provides the data for the shade group name column in the integration report
    /// </summary>
    public class ShadeGroupNameDataAccessor : ReportColumnAccessor
    {
        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.Integration_Report_ShadeGroupName, ReportUtilities.ReportCultureInfo);
            }
        }

        /// <summary>
        /// Returns the shade group name of the given data row
        /// </summary>
        public override object GetValue(object parameter)
        {
            // Only a DataRow is read; any other parameter gives null, and a missing ShadeGroupName
            // column makes the DataRow indexer throw.
            if (parameter is DataRow)
            {
                var row = (parameter as DataRow);
                return row["ShadeGroupName"];

            }
            return null;
        }

        /// <summary>
        /// Sizes the column automatically
        /// </summary>
        public override GridLength GetColumnWidth(object parameter)
        {

            // Auto leaves the width to the table layout instead of measuring text as the ID
            // columns do.
            return GridLength.Auto;

        }

    }
}
