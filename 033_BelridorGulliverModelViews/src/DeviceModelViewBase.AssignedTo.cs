/*
 * A member of DeviceModelViewBase that its subclasses override (ControlStationDeviceModelView,
 * EnclosureDeviceModelView) but the first commit does not declare: the name of what the device is
 * assigned to, empty unless a subclass says otherwise (as SensorBaseModelView's is).
 */
namespace Belridor.Gulliver.ModelViews
{
    public partial class DeviceModelViewBase
    {
        public virtual string AssignedTo => string.Empty;
    }
}
