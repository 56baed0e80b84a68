/*
 * Marks a shade as activated: its single switch leg gets the given output number on the link, and
 * the shade's serial number state becomes Verified. Undo clears that output number and restores
 * the state captured on execute.
 */
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal class MarkQ96ShadeActivatedCommand : CommandBase
    {
        private ushort outputNumberOnLink;

        // Pseudo state on the shade, stored as the serial number state (which shades do not have)
        private SerialNumberState previousState;

        internal MarkQ96ShadeActivatedCommand(DomainDeviceBase target, ushort outputNumberOnLink) : base(target)
        {
            this.outputNumberOnLink = outputNumberOnLink;
        }

        protected override void ExecuteDo()
        {
            var shade = (DomainDeviceBase)Target;
            ReadOnlyCollection<SwitchLeg> switchLegs = shade.GetAssignedSwitchLegs();
            // The check runs before anything changes, so a shade with zero or several switch legs
            // is left untouched.
            if (switchLegs.Count != 1)
            {
                throw new BelridorException("QED shades should only ever have one switchleg");
            }

            // Captured before the change so UndoDo can put it back; UndoDo relies on ExecuteDo
            // having run first.
            this.previousState = shade.SerialNumberState;
            switchLegs[0].OuputNumberOnLink = this.outputNumberOnLink;
            shade.SetPropertyInternal("SerialNumberState", SerialNumberState.Verified);
        }

        protected override void UndoDo()
        {
            var shade = (DomainDeviceBase)Target;
            ReadOnlyCollection<SwitchLeg> switchLegs = shade.GetAssignedSwitchLegs();
            if (switchLegs.Count != 1)
            {
                throw new BelridorException("QED shades should only ever have one switchleg");
            }

            // Sets null rather than any earlier output number, which this command does not record.
            switchLegs[0].OuputNumberOnLink = null;
            shade.SetPropertyInternal("SerialNumberState", this.previousState);
        }

        protected override string GetName()
        {
            return "MarkQ96ShadeActivated";
        }

        public override object[] CommandParameters
        {
            get { return new object[] { Target, this.outputNumberOnLink }; }
        }
    }
}
