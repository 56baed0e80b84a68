/*
 * Declared nowhere in the first commit; written from its one caller (033's
 * WiredInputSensorAccessor, which takes a sensor connection's GroupNumber only when its
 * SensorConnectionDetailInfo.DeviceGroup is not NA): whether the connection's detail numbers it
 * within a device group.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public enum DeviceModelViewGroup
    {
        NA = 0,
        Grouped = 1,
    }
}
