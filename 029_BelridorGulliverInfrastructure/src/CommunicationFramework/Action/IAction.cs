/*
 * An action reports its message type, an optional operation id and payload, and whether it is
 * unicast, and writes its payload through a GulliverProtocolWriter. HasOperationId and HasPayload
 * tell whether GetOperationId and MarshalPayload apply.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action;

/// <summary>
/// Provides information intrinsic to an Action.
/// </summary>
public interface IAction
{
    CommunicationManager.MessageType GetMessageType();

    bool HasOperationId();

    ushort GetOperationId();

    bool HasPayload();

    bool UnicastMessage();

    void MarshalPayload(GulliverProtocolWriter writer);
}
