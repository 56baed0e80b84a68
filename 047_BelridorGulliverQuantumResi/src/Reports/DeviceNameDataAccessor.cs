/*
 * Supplies the device name column of device tables and tells the layout how many rows each device
 * name cell spans. The span is read from two columns of the row, named by
 * deviceChildCountColumnName and deviceChildIndexColumnName. It applies when component information
 * is shown or the caller flags the first row; otherwise the base span is used.
 */
using System.Data;
using System.Windows;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Provides the data for the device name column in the integration report
    /// </summary>
    public class DeviceNameDataAccessor : ReportColumnAccessor
    {
        /// <summary>
        /// Same preference group and key that IntegrationReportDocument uses, declared separately
        /// here. They must match for the span to follow the same setting as the columns.
        /// </summary>
        private const string integrationReportPreferenceGroup = "IntegrationReportPreferences";
        private const string displayComponentInformationPreference = "DisplayIntegrationReportComponentInformation";

        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.Component_DeviceName, ReportUtilities.ReportCultureInfo);
            }
        }

        /// <summary>
        /// Returns the device name of the given data row
        /// </summary>
        public override object GetValue(object parameter)
        {
            if (parameter is DataRow)
            {
                var row = (parameter as DataRow);
                return row["DeviceName"];

            }
            return null;
        }

        /// <summary>
        /// Sizes the column automatically
        /// </summary>
        public override GridLength GetColumnWidth(object parameter)
        {
            return GridLength.Auto;
        }

        public override bool IsIntegrationReportColumnWithRowSpan() 
        {
            return true;
        }

        /// <summary>
        /// The one-argument form passes firstRow as false, so without component information it
        /// falls back to the base span.
        /// </summary>
        public override int GetRowSpan(object parameter)
        {
            return GetRowSpan(parameter, false );
        }

        /// <summary>
        /// Get the row span of the device name column in the integration report.
        /// </summary>
        /// <param name="parameter"> datatable row enumerator </param>
        /// <param name="firstRow"> Boolean value </param>
        /// <returns> integer </returns>
        public override int GetRowSpan(object parameter, bool firstRow)
        {
            // The preference is read again on every call. For example, a row whose count column
            // holds 4 and whose index column holds 1 spans 3 rows; both cells must parse as
            // integers or int.Parse throws.
            if (parameter is DataRow && (Singleton<PreferenceManager>.Instance.GetPreferenceValue(integrationReportPreferenceGroup, displayComponentInformationPreference).ToString() == "1" || firstRow))
            {
                int parentIndex = int.Parse((parameter as DataRow)[deviceChildCountColumnName].ToString());
                int childCounter = int.Parse((parameter as DataRow)[deviceChildIndexColumnName].ToString());
                return parentIndex - childCounter;
            }
            return base.GetRowSpan(parameter, firstRow);
        }
    }
}
