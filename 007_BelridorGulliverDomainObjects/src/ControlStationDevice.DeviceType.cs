/*
 * Written here from its one caller, Area.CloneAssociations's paste of integration devices: the device's catalogue
 * device type, read from its model as 033 and 047 read it (ModelInfo.ControlStationDeviceInfo.DeviceType).
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class ControlStationDevice
    {
        /// <summary>
        /// The device type of the device's model.
        /// </summary>
        public DeviceType DeviceType => ModelInfo.ControlStationDeviceInfo.DeviceType;
    }
}
