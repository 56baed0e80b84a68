/*
 * Defines the device name column of the BACnet ID table. Its heading is the localized DeviceHeader
 * text, its value is the DomainControlBaseObjectName cell of a DataRow, and it takes one star
 * share of the row width.
 */
using System.Data;
using System.Windows;
using Belridor.Gulliver.Infrastructure.I18N;
using static Belridor.Gulliver.Infrastructure.I18N.I18NStringKeys;
using ReportUtilities = Belridor.Gulliver.DomainObjects.Reports.ReportUtilities;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// This class defines the data accesor for DeviceName, used in BACnetID table, specifies name for column, column width as well a way to get
    /// data from dataSet object which is actually a datarow of DataTable
    /// </summary>
    public class DeviceNameAccessor : ReportColumnAccessor
    {
        /// <summary>
        ///  Gets name of column used to display heading for column
        /// </summary>
        public override string Name => VisualIdManager.GetManager().GetString(DeviceHeader, ReportUtilities.ReportCultureInfo);

        /// <summary>
        /// Gets data value form DataRow object for DomainControlBaseObjectName
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public override object GetValue(object parameter)
        {
            // Only DataRow input is read; the row's table must have a DomainControlBaseObjectName
            // column, and any other input, including null, yields null.
            if (parameter is DataRow dataRow)
            {
                return dataRow["DomainControlBaseObjectName"];
            }

            return null;
        }

        /// <summary>
        /// Gets width of DeviceName column in table used for displaying BACnetId report
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public override GridLength GetColumnWidth(object parameter) => new GridLength(1, GridUnitType.Star);
    }
}
