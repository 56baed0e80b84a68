/*
 * Handles incoming messages by treating each one as proof that its sender is alive: the sender's
 * processor is marked Responding in the monitor cache. Requests and error messages are then
 * acknowledged. One shared instance is created lazily and reached through Instance.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.CommunicationFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action;
using static Belridor.Gulliver.Infrastructure.CommunicationFramework.CommunicationManager;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.RuntimeServer
{
    public class DeviceStateUpdater : IServant
    {
        private static object instanceLocker = new object();
        static DeviceStateUpdater instance;

        DeviceStateUpdater()
        {

        }

        /// <summary> 
        /// Access to Singleton DeviceStateUpdaterObject 
        /// </summary> 
        public static DeviceStateUpdater Instance
        {
            get
            {
                // Every access takes the lock, so only one instance is ever created even when
                // threads race on first use.
                lock (instanceLocker)
                {
                    if (instance == null)
                    {
                        instance = new DeviceStateUpdater();
                    }
                    return instance;
                }
            }
        }
        /// <summary>
        /// execute method for IServant. Takes MessageHeader as argument
        /// </summary>
        public IAction Execute(MessageHeader header, GulliverProtocolReader reader)
        {
            // Runs for every message type, before the reply is chosen, keyed by the sender and its
            // system.
            MonitorCache.Instance.UpdateProcessorState(header.SenderId, header.SystemId, DeviceResponseStateEnum.Responding);
            if (header.MessageType == MessageType.REQUEST || header.MessageType == MessageType.ERROR)
            {
                return new Acknowledgement(header.MessageId);
            }
            else//message type = broadcast
            {
                // Any other message type gets no reply.
                return null;
            }
        }

    }
}
