/*
 * Removes a zone or an emitter from its link. The command targets the object itself and, on
 * execute, switches on its ObjectType to call the matching internal unassign method.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal class UnassignFromLinkCommand : CommandBase
    {
        /// <summary>
        /// The same object as Target, kept with its declared type so ExecuteDo can read ObjectType
        /// directly.
        /// </summary>
        private readonly ProjectDomainObjectBase objectToUnassign;

        public UnassignFromLinkCommand(ProjectDomainObjectBase objectToUnassign):base(objectToUnassign)
        {
            this.objectToUnassign = objectToUnassign;
        }

        protected override void ExecuteDo()
        {
            // The choice is made on ObjectType, not on the runtime type, so the casts rely on the
            // two agreeing; any other type falls through the switch and nothing happens.
            switch (objectToUnassign.ObjectType)
            {
                case ObjectType.Zone:
                    ((Zone)objectToUnassign).UnAssignZoneFromLinkInternal();
                    break;

                case ObjectType.Emitter:
                    ((Emitter)objectToUnassign).UnassignFromLinkInternal();
                    break;
            }
        }

        protected override void UndoDo()
        {
            throw new BelridorException(I18NStringKey.NotImplemented);
        }

        protected override string GetName()
        {
            return "UnassignFromLinkCommand";
        }

        public override object[] CommandParameters
        {
            get
            {
                return new object[] { this.Target };
            }
        }
    }
}
