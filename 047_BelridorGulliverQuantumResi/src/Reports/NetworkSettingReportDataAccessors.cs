/*
 * Defines the five column accessors of the network settings table, one per column, used both to
 * lay out the printed table and to name the CSV headings. Each accessor gets its heading from
 * VisualIdManager in the report culture and reads one fixed column from a DataRow, returning null
 * for any other input. It also gives a star width, a proportional share of the row. With these
 * five columns the processor name takes 2.5 of 6.5 shares, about 38 percent, and each other column
 * about 15 percent.
 */
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using System.Windows;
using Belridor.Gulliver.Infrastructure.I18N;
using Point = System.Windows.Point;
using static Belridor.Gulliver.Infrastructure.I18N.I18NStringKeys;
using ReportUtilities = Belridor.Gulliver.DomainObjects.Reports.ReportUtilities;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// This class defines the data accesor for ProcessorName, used in NetworkSetting table, specifies name for column, column width as well a way to get
    /// data from dataSet object which is actually a datarow of DataTable
    /// </summary>
    public class ProcessorNameAccessor : ReportColumnAccessor
    {
        /// <summary>
        /// Name of column used to display heading for column
        /// </summary>
        public override string Name => VisualIdManager.GetManager().GetString(ProcessorNameDataCell, ReportUtilities.ReportCultureInfo);

        /// <summary>
        /// Gets data value form DataRow object for processorName
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public override object GetValue(object parameter)
        {
            // Only DataRow input is read; the row's table must contain a ProcessorName column or
            // the indexer throws.
            if (parameter is DataRow dataRow)
            {
                return dataRow["ProcessorName"];
            }

            // Any input that is not a DataRow, including null, yields null instead of an
            // exception.
            return null;
        }

        /// <summary>
        /// Gets width of Processor Name column in table used for displaying NetworkSetting info
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public override System.Windows.GridLength GetColumnWidth(object parameter) => new GridLength(2.5, GridUnitType.Star);
    }

    /// <summary>
    /// This class defines the data accesor for NetworkNumber, used in NetworkSetting table, specifies name for column, column width as well a way to get
    /// data from dataSet object which is actually a datarow of DataTable
    /// </summary>
    public class NetworkNumberAccessor : ReportColumnAccessor
    {
        /// <summary>
        /// Name of column used to display heading for column
        /// </summary>
        public override string Name => VisualIdManager.GetManager().GetString(NetworkNumber, ReportUtilities.ReportCultureInfo);

        /// <summary>
        /// Gets data value form DataRow object for NetworkNumber
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public override object GetValue(object parameter)
        {
            // This accessor is also used by the BACnet ID table, so that table's rows must carry a
            // NetworkNumber column as well.
            if (parameter is DataRow dataRow)
            {
                // A missing value comes back as DBNull, not null, because the DataRow indexer
                // returns the stored object.
                return dataRow["NetworkNumber"];
            }

            return null;
        }

        /// <summary>
        /// Gets width of Netowkr Nummber column in table used for displaying NetworkSetting info
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public override GridLength GetColumnWidth(object parameter) => new GridLength(1, GridUnitType.Star);
    }

    /// <summary>
    /// This class defines the data accesor for Port, used in NetworkSetting table, specifies name for column, column width as well a way to get
    /// data from dataSet object which is actually a datarow of DataTable
    /// </summary>
    public class PortAccessor : ReportColumnAccessor
    {
        /// <summary>
        /// Name of column used to display heading for column
        /// </summary>
        public override string Name => VisualIdManager.GetManager().GetString(Port_Name, ReportUtilities.ReportCultureInfo);

        /// <summary>
        /// Gets data value form DataRow object for port
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public override object GetValue(object parameter)
        {
            // The row's table must contain a Port column, or the indexer throws ArgumentException.
            if (parameter is DataRow dataRow)
            {
                return dataRow["Port"];
            }

            return null;
        }

        /// <summary>
        /// Gets width of Port column in table used for displaying NetworkSetting info
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public override GridLength GetColumnWidth(object parameter) => new GridLength(1, GridUnitType.Star);
    }

    /// <summary>
    /// This class defines the data accesor for BBMDIPAddress, used in NetworkSetting table, specifies name for column, column width as well a way to get
    /// data from dataSet object which is actually a datarow of DataTable
    /// </summary>
    public class BBMDIPAddressAccessor : ReportColumnAccessor
    {
        /// <summary>
        /// Name of column used to display heading for BBMDIPAddress column
        /// </summary>
        public override string Name => VisualIdManager.GetManager().GetString(BBMDIP, ReportUtilities.ReportCultureInfo);

        /// <summary>
        /// Gets data value form DataRow object for BBMDIPAddress
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public override object GetValue(object parameter)
        {
            // The row's table must contain a BBMDIPAddress column, or the indexer throws
            // ArgumentException.
            if (parameter is DataRow dataRow)
            {
                return dataRow["BBMDIPAddress"];
            }

            return null;
        }

        /// <summary>
        /// Gets width of BBMDIPAddress column in table used for displaying NetworkSetting info
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public override GridLength GetColumnWidth(object parameter) => new GridLength(1, GridUnitType.Star);
    }

    /// <summary>
    /// This class defines the data accesor for BBMDTImeToLive, used in NetworkSetting table, specifies name for column, column width as well a way to get
    /// data from dataSet object which is actually a datarow of DataTable
    /// </summary>
    public class BBMDTimeToLiveAccessor : ReportColumnAccessor
    {
        /// <summary>
        /// Name of column used to display heading for BBMDTImeToLive column
        /// </summary>
        public override string Name => VisualIdManager.GetManager().GetString(BBMDTTL, ReportUtilities.ReportCultureInfo);

        /// <summary>
        /// Gets data value form DataRow object for BBMDTImeToLive
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public override object GetValue(object parameter)
        {
            // The row's table must contain a BBMDTimeToLive column, or the indexer throws
            // ArgumentException.
            if (parameter is DataRow dataRow)
            {
                return dataRow["BBMDTimeToLive"];
            }

            // Any input that is not a DataRow, including null, yields null.
            return null;
        }

        /// <summary>
        /// Gets width of BBMDTImeToLive column in table used for displaying NetworkSetting info
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public override GridLength GetColumnWidth(object parameter) => new GridLength(1, GridUnitType.Star);
    }
}
