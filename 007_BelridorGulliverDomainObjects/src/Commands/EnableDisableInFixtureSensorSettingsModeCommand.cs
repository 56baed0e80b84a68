/*
 * Changes the in-fixture sensor settings mode of an enclosure device through its internal method.
 * Any other target, and any undo, throws NotSupportedException.
 */
using System;
using Belridor.Gulliver.Infrastructure.CommandFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    public class EnableDisableInFixtureSensorSettingsModeCommand : CommandBase
    {
        public EnableDisableInFixtureSensorSettingsModeCommand(ProjectDomainObjectBase target)
            : base(target)
        {
        }

        protected override void ExecuteDo()
        {
            // The constructor accepts any project object, so the type is checked here and rejected
            // with an exception instead of a failed cast.
            EnclosureDevice enclosureDevice = Target as EnclosureDevice;
            if (enclosureDevice != null)
            {
                enclosureDevice.EnableDisableInFixtureSensorModeInternal();
            }
            else
            {
                throw new NotSupportedException();
            }
        }

        protected override string GetName()
        {
            return "EnableDisableInFixtureSensorSettingsModeCommand";
        }

        protected override void UndoDo()
        {
            throw new NotSupportedException();
        }
    }
}
