/*
 * Turns on the presence detection indication of a rentable space through its internal method; undo
 * throws, so the change is permanent once executed.
 */
using System;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal class EnablePresenceDetectionCommand : CommandBase
    {

        /// <summary>
        /// Accepts any ProjectDomainObjectBase, yet ExecuteDo casts to RentableSpace, so other
        /// targets throw InvalidCastException when executed.
        /// </summary>
        internal EnablePresenceDetectionCommand(ProjectDomainObjectBase target) : base(target)
        { }

        protected override void ExecuteDo()
        {
            ((RentableSpace)Target).EnablePresenceDetectionIndicationInternal();
        }

        protected override void UndoDo()
        {
            throw new NotImplementedException();
        }

        protected override string GetName()
        {
            return "EnablePresenceDetectionCommand";
        }

        public override object[] CommandParameters
        {
            get { return new object[] { Target }; }
        }
    }


}
