/*
 * Copies the engraving of a source control station onto the target through the target's
 * PasteEngravingInternal. When the target is not a ControlStationDevice, execution does nothing.
 * Undo is empty, so a paste stays in place.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal class PasteEngravingCommand : CommandBase
    {
        private ControlStationDevice sourceObject;

        internal PasteEngravingCommand(DomainObjectBase targetObject, ControlStationDevice sourceObject)
            : base(targetObject)
        {
            this.sourceObject = sourceObject;
        }

        protected override void ExecuteDo()
        {
            if (Target is ControlStationDevice)
                ((ControlStationDevice) Target).PasteEngravingInternal(sourceObject);
        }

        protected override void UndoDo()
        { 
        
        }

        protected override string GetName()
        {
            return "PasteEngravingCommand";
        }

        public override object[] CommandParameters
        {
            get
            {
                // Reports the target followed by the control station the engraving came from.
                return new object[] { Target, sourceObject };
            }
        }

    }
}
