/*
 * Turns off the presence detection indication on a rentable space through its internal method;
 * undo throws, so the change stands once executed.
 */
using System;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal class DisablePresenceDetectionCommand : CommandBase
    {
        /// <summary>
        /// Takes any ProjectDomainObjectBase, but ExecuteDo casts to RentableSpace, so other
        /// targets fail with InvalidCastException when executed.
        /// </summary>
        internal DisablePresenceDetectionCommand(ProjectDomainObjectBase target) : base(target)
        { }

        protected override void ExecuteDo()
        {
            ((RentableSpace)Target).DisablePresenceDetectionIndicationInternal();
        }

        protected override void UndoDo()
        {
            throw new NotImplementedException();
        }

        protected override string GetName()
        {
            return "DisablePresenceDetectionCommand";
        }

        public override object[] CommandParameters
        {
            get { return new object[] { Target }; }
        }
    }


}
