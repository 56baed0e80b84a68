/*
 * Reverses which devices sit at each end of a link through the link's internal reverse method. The
 * link is both the command target and the stored property. Undo is refused with an exception.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CommandFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal class SetLinkDirectionCommand : CommandBase
    {
        internal Link Link { get; private set; }

        internal SetLinkDirectionCommand(Link link) : base(link)
        {
            Link = link;
        }

        protected override void ExecuteDo()
        {
            // A null link leaves the command with nothing to do.
            if(Link != null)
            {
                Link.ReverseDevicesOnLinkInternal();

            }
        }

        protected override void UndoDo()
        {
            throw new Infrastructure.ExceptionFramework.BelridorException(Infrastructure.I18N.I18NStringKey.UndoIsNotSupported);
        }

        protected override string GetName()
        {
            return "SetLinkDirectionCommand";
        }

        public override object[] CommandParameters => new object[] { Target,Link };
    }
}
