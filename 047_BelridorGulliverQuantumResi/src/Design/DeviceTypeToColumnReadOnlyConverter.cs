/*
 * Tells a data grid column whether it is read-only for a row's device type. The column type comes
 * from the converter parameter. Only two columns are locked, and only for one device type; every
 * other combination stays editable.
 */
namespace Belridor.Gulliver.QuantumResi.Design
{
    using System;
    using System.Windows.Data;
    using Belridor.Gulliver.InfoObjects.ModelInfo;

    /// <summary>
    /// This converter is used to retrieve the ReadOnly status of the column
    /// based on DeviceType.
    /// </summary>
    [ValueConversion(typeof(object), typeof(bool))]
    public class DeviceTypeToColumnReadOnlyConverter : IValueConverter
    {
        /// <summary>
        /// Converts a value. 
        /// </summary>
        /// <param name="value">Value of type object that is produced by binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>Returns the target value</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // False, meaning editable, is the result whenever the value or the parameter has an
            // unexpected type.
            bool isColumnReadOnly = false;

            // The value must be a ControlStationDeviceType and the parameter an
            // ExtendedDataGridColumnType. Either one being null or of another type skips the
            // checks.
            if (parameter is ExtendedDataGridColumnType && value is ControlStationDeviceType)
            {
                ExtendedDataGridColumnType columnType = (ExtendedDataGridColumnType)parameter;
                // For example, a HomeknnectRemoteGateway row gives true for the ZoneNumber and
                // LoadType columns and false for any other column. Rows of any other device type
                // give false for every column.
                if ((ControlStationDeviceType)value == ControlStationDeviceType.HomeknnectRemoteGateway)
                {
                    if (columnType == ExtendedDataGridColumnType.ZoneNumber || columnType == ExtendedDataGridColumnType.LoadType)
                    {
                        isColumnReadOnly = true;
                    }
                }
            }

            return isColumnReadOnly;
        }

        /// <summary>
        /// Converts a value. 
        /// </summary>
        /// <param name="value">Value of type object that is produced by binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>Returns the target value</returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A read-only flag is never converted back to a device type.
            throw new NotSupportedException();
        }
    }
}
