/*
 * Marks a shade as deactivated by clearing its switch leg's output number on the link and setting
 * its serial number state to Unknown. Both earlier values are saved on execute so undo can restore
 * them exactly.
 */
using System;
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal class MarkQ96ShadeDeactivatedCommand : CommandBase
    {
        /// <summary>
        /// Nullable because the output number can already be unset when the shade is deactivated.
        /// </summary>
        private ushort? previousQEDLinkAddress;
        private SerialNumberState previousState;

        internal MarkQ96ShadeDeactivatedCommand(DomainDeviceBase target) : base(target)
        {
        }

        protected override void ExecuteDo()
        {
            var shade = (DomainDeviceBase)Target;
            ReadOnlyCollection<SwitchLeg> switchLegs = shade.GetAssignedSwitchLegs();
            // A shade must have exactly one switch leg; the check comes before every change, so a
            // shade that fails it is left as it was.
            if (switchLegs.Count != 1)
            {
                throw new Exception();
            }

            this.previousQEDLinkAddress = switchLegs[0].OuputNumberOnLink;
            this.previousState = shade.SerialNumberState;
            switchLegs[0].OuputNumberOnLink = null;
            shade.SetPropertyInternal("SerialNumberState", SerialNumberState.Unknown);
        }

        protected override void UndoDo()
        {
            var shade = (DomainDeviceBase)Target;
            ReadOnlyCollection<SwitchLeg> switchLegs = shade.GetAssignedSwitchLegs();
            if (switchLegs.Count != 1)
            {
                throw new BelridorException("QED shades should only ever have one switchleg");
            }

            // Restores the saved values, so UndoDo is only meaningful after ExecuteDo has stored
            // them.
            switchLegs[0].OuputNumberOnLink = this.previousQEDLinkAddress;
            shade.SetPropertyInternal("SerialNumberState", this.previousState);
        }

        protected override string GetName()
        {
            return "MarkQ96ShadeDeactivated";
        }

        public override object[] CommandParameters
        {
            get { return new object[] { Target }; }
        }
    }
}
