using System.Threading;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Handler;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.NetworkFramework;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Network
{
    /// <summary>
    /// Sends UDP or TCP messages based on protocol type
    /// </summary>
    public class HybridSenderManager : IMessageHandler
    {
        #region IMessageHandler Members

        /// <summary>
        /// Handles the specified message by forwarding it to the correct sender
        /// based on protocol type
        /// </summary>
        /// <param name="msg">The message to handle.</param>
        /// <param name="cancellationToken">The token to monitor for cancellation requests. The default value is CancellationToken.None</param>
        public void HandleMessage(NetworkMessage msg, CancellationToken cancellationToken=default(CancellationToken))
        {
            SenderManagerFactory.GetSenderManger(msg).HandleMessage(msg, cancellationToken);
        }

        #endregion
    }
}
