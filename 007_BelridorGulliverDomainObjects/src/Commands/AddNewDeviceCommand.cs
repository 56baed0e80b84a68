/*
 * Adds a control station device from a device template to the domain object behind a graphical
 * control station, optionally in append mode, and deletes that device on undo.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    public class AddNewDeviceCommand : CommandBase
    {
        private ProjectDomainObjectBase child;
        private DeviceTemplateReadOnly template;
        private bool isAppendMode;

        internal DeviceTemplateReadOnly Template => template;

        public AddNewDeviceCommand(GraphicalControlStation parent, DeviceTemplateReadOnly template, bool isAppendMode = false)
            : base(parent)
        {
            this.template = template;
            this.isAppendMode = isAppendMode;
        }

        protected override void ExecuteDo()
        {
            var parentController = (GraphicalControlStation)Target;
            // The graphical station only supplies AssociatedDomainObject. The device is created on
            // that domain object, and the returned device is what UndoDo deletes.
            child = parentController.AssociatedDomainObject.AddNewControlStationDevice(template, isAppendMode);
        }

        protected override void UndoDo()
        {
            child.Delete();
        }

        protected override string GetName()
        {
            return nameof(AddNewDeviceCommand);
        }

        public override object[] CommandParameters
        {
            get => [Target];
        }
    }
}
