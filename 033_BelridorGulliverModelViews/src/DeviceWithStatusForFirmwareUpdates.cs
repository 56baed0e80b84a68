/*
 * Wraps a device model view with its response state; both are set once by the internal constructor
 * and exposed only through read-only properties, so an instance never changes after creation.
 */
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;

namespace Belridor.Gulliver.ModelViews
{
    public class DeviceWithStatusForFirmwareUpdates
    {
        ModelViewBase assignedAndNotInDatabaseDeviceModelView;
        DeviceResponseStateEnum deviceResponseState;

        /// <summary>
        /// Accepts a null model view without a check, so the property may return null.
        /// </summary>
        internal DeviceWithStatusForFirmwareUpdates(ModelViewBase modelView, DeviceResponseStateEnum deviceResponseStateEnum)
        {
            this.assignedAndNotInDatabaseDeviceModelView = modelView;
            this.deviceResponseState = deviceResponseStateEnum;
        }
        public ModelViewBase AssignedAndNotInDatabaseDeviceModelView
        {
            get { return assignedAndNotInDatabaseDeviceModelView; }
        }

        public DeviceResponseStateEnum DeviceResponseState
        {
            get { return deviceResponseState; }
        }
    }
}
