/*
 * A servant turns a received message, given as its header and a protocol reader for its contents,
 * into an IAction to be performed.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework;

public interface IServant
{
    IAction Execute(MessageHeader header, GulliverProtocolReader reader);
}
