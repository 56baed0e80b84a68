/*
 * Asks a Link to add a new graphical link-colour association to itself. The command cannot be
 * undone.
 */
using System;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    public class AddNewGraphicalLinkColorAssociationCommand : CommandBase
    {
        private const string UndoDoMethodName = "UndoDo";
        private const string CommandName = "AddNewGraphicalLinkColorAssociationAndAssignLinkCommand";
        private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

        public AddNewGraphicalLinkColorAssociationCommand(Link parent) :
            base(parent)
        {
        }

        protected override void ExecuteDo()
        {
            Link target = (Link)Target;
            target.AddNewGraphicalLinkColorAssociationInternal();
        }

        /// <summary>
        /// Always throws NotSupportedException, so undoing this command always fails.
        /// </summary>
        protected override void UndoDo()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Reports the CommandName constant as the command's name.
        /// </summary>
        protected override string GetName()
        {
            return AddNewGraphicalLinkColorAssociationCommand.CommandName;
        }
    }
}
