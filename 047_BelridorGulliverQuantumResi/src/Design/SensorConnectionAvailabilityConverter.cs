/*
 * Enables a wired placeholder's sensor connection button only when the placeholder owns the
 * station's first sensor connection that has an occupancy sensor. The check runs only for Quantum,
 * standalone or myRoom product types. In every other case, including when no connection has an
 * occupancy sensor, it returns true.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// This converter handles the availability of the SensorConnectionButton of a WiredDevicePlaceholder.
    /// </summary>
    public class SensorConnectionAvailabilityConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // values[1] is only tested for null; its value is not otherwise used.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct()
                && values[0] is WiredDevicePlaceholder && values[1] != null)
            {
                WiredDevicePlaceholder wiredDevicePlaceholder = (WiredDevicePlaceholder)values[0];
                // The placeholder's connection parent must be a ControlStationDeviceModelView;
                // otherwise the `as` yields null and the chained access throws. Only each
                // connection's first sensor is examined, and the bitwise test passes when the
                // Occupancy flag is set among any others.
                SensorConnectionModelViewBase availableSensorConnectionModelView = 
                    ((values[0] as WiredDevicePlaceholder).SensorConnectionModelViewBase.ParentModelView as ControlStationDeviceModelView)
                    .SensorConnectionModelViewCollection
                    .FirstOrDefault(sc => sc.SensorModelViewCollection.Count > 0 
                        && ((sc.SensorModelViewCollection[0].SensorInfo.SensorTypes & InfoObjects.ModelInfo.SensorTypes.Occupancy) == InfoObjects.ModelInfo.SensorTypes.Occupancy));

                // Disabled only when an occupancy connection exists and belongs to a different
                // placeholder.
                if (availableSensorConnectionModelView != null 
                    && wiredDevicePlaceholder.SensorConnectionModelViewBase != availableSensorConnectionModelView)
                {
                    return false;
                }
            }

            return true;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
