/*
 * Detaches one connectable from a link through the link's internal routine, and keeps both so the
 * command's parameters identify which connection was removed; undo throws a not-supported error.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal class DisconnectFromLinkCommand : CommandBase
    {
        Link link;
        IConnectable connectable;

        /// <summary>
        /// The link is both the base Target and the local field, so either one refers to the same
        /// object in ExecuteDo.
        /// </summary>
        public DisconnectFromLinkCommand(Link link, IConnectable connectable) : base(link)
        {
            this.link = link;
            this.connectable = connectable;
        }

        protected override void ExecuteDo()
        {
            link.DisconnectFromLinkInternal(connectable);
        }

        protected override void UndoDo()
        {
            throw new BelridorException(I18NStringKey.UNDO_NOT_SUPPORTED);
        }

        protected override string GetName()
        {
            return "DisconnectFromLinkCommand";
        }

        public override object[] CommandParameters
        {
            get { return new object[] { Target, connectable }; }
        }
    }
}
