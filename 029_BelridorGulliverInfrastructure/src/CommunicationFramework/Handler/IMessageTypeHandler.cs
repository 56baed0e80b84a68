/*
 * Handler with a separate entry point for each message category: command, acknowledgement,
 * response, event, control and telemetry. Unlike IMessageHandler, none of these entry points takes
 * a cancellation token.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Handler
{
	public interface IMessageTypeHandler
	{
        void HandleCommand(NetworkMessage msg);
        void HandleAcknowledgement(NetworkMessage msg);
        void HandleResponse(NetworkMessage msg);
        void HandleEvent(NetworkMessage msg);
        void HandleControl(NetworkMessage msg);        
        void HandleTelemetry(NetworkMessage msg);
    }
}
