/*
 * Supplies the component column for device tables, which appears only when component information
 * is turned on. It provides the localized header, each DataRow's Component value and an automatic
 * width.
 */
using System.Data;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Reports;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Provides the data for the component column in the integration report
    /// </summary>
    public class DeviceComponentDataAccessor : ReportColumnAccessor
    {
        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.Component_Component, ReportUtilities.ReportCultureInfo);
            }
        }

        /// <summary>
        /// Returns the component of the given data row
        /// </summary>
        public override object GetValue(object parameter)
        {
            // Parameters that are not DataRows give null; the Component cell is returned as
            // stored, without conversion.
            if (parameter is DataRow)
            {
                var row = (parameter as DataRow);
                return row["Component"];

            }
            return null;
        }

        /// <summary>
        /// Sizes the column automatically
        /// </summary>
        public override GridLength GetColumnWidth(object parameter)
        {

            // Auto width; unlike the component number column, nothing is measured here.
            return GridLength.Auto;

        }
    }
}
