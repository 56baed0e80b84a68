/*
 * Finds the sensor event handler view for a device from its object type.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.ModelViews
{
    public class SensorDataLoggingHelper
    {
        #region Public Methods

        /// <summary>
        /// Gets SensorEventHandlerModelView for sensor device.
        /// </summary>
        /// <param name="sensorDevice">Sensor Device.</param>
        /// <returns>SensorEventHandlerModelView.</returns>
        public static SensorEventHandlerModelView GetSensorEventHandlerForSensorDevice(DomainObjectModelViewBase sensorDevice)
        {
            SensorEventHandlerModelView sensorEventHandlerModelView = null;

            // Any object type not listed returns null.
            switch (sensorDevice.ObjectType)
            {
                case ObjectType.Sensor:
                case ObjectType.RINGO_SENSOR:
                    // A mismatch between ObjectType and the actual class makes the as cast yield
                    // null, and the member access then throws.
                    sensorEventHandlerModelView = (sensorDevice as SensorModelView).SensorEventHandlerModelView;
                    break;
                case ObjectType.SensorGroup:
                    sensorEventHandlerModelView = (sensorDevice as SensorGroupModelView).SensorEventHandlerModelView;
                    break;
                case ObjectType.ControlStation:
                    // Only the first device of the control station is used, so the station must
                    // have at least one device and that device must have a sensor view.
                    sensorEventHandlerModelView = ((sensorDevice as ControlStationModelView).DeviceModelViewCollection[0] as ControlStationDeviceModelView).SensorModelView.SensorEventHandlerModelView;
                    break;
            }
            return sensorEventHandlerModelView;

        }
        #endregion Public Methods
    }
}
