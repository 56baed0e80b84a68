/*
 * Removes sensor settings for an enclosure device. It removes the device's own settings if it has
 * any, and otherwise deletes the settings of the Area it belongs to.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    public class ResetToParentSensorSettingsCommand : CommandBase
    {
        private const string CommandName = "ResetToParentSensorSettingsCommand";

        public ResetToParentSensorSettingsCommand(EnclosureDevice enclosureDevice) : base(enclosureDevice)
        {
        }

        protected override void ExecuteDo()
        {
            var device = (EnclosureDevice)Target;
            // The area is only read when the device has no settings of its own; when neither the
            // device nor the area has settings, nothing changes.
            var parentArea = (Area)device.GetAncestorObject(ObjectType.Area);

            if (device.SensorSettings != null)
            {
                device.RemoveSensorSettings();
            }
            else if (parentArea.SensorSettings != null)
            {
                parentArea.SensorSettings.Delete();
            }
        }

        protected override void UndoDo()
        {
            throw new System.NotImplementedException();
        }

        protected override string GetName()
        {
            return CommandName;
        }
    }
}
