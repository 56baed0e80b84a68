/*
 * Removes the association between an RFI and an area through the RFI's
 * RemoveContextRFIAssociationInternal. The RFI is both the command target and the parent field,
 * and the area is the child exposed through Child. Undo throws.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    public class RemoveContextRFIAssociationCommand : CommandBase
    {
        private ProjectDomainObjectBase child;
        private ProjectDomainObjectBase parent;

        internal ProjectDomainObjectBase Child
        {
            get { return child; }
        }

        public RemoveContextRFIAssociationCommand(RFI rfi, Area area)
            : base(rfi)
        {
            child = area;
            parent = rfi;
        }

        protected override void ExecuteDo()
        {
            ((RFI)parent).RemoveContextRFIAssociationInternal((Area)child);
        }

        protected override string GetName()
        {
            return Command.CommandName.RemoveContextRFIAssociationCommand.ToString();
        }

        protected override void UndoDo()
        {
            throw new NotImplementedException();
        }
    }
}
