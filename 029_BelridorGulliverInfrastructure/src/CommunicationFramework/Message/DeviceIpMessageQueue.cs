using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message.Factorylet;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Network;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Utilities;
using Belridor.Gulliver.NetworkFramework;
using Belridor.DeviceIP;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Message
{
    public class DeviceIpMessageQueue : ReaderWriterQueue<KeyValuePair<ushort, byte[]>>, IByteArraySystemMessageHandler, IDeviceIPMessageReadQueue
    {
        #region IByteArraySystemMessageHandler Members

        /// <summary>
        /// Appends a message to the queue.
        /// It doesn't need to be parsed or anything before being put on the queue.
        /// </summary>
        /// <param name="networkMessage">The message from the SC systemId.</param>
        public void HandleMessage(KeyValuePair<ushort, byte[]> networkMessage)
        {
            Enqueue(networkMessage);
        }

        #endregion


        /// <summary>
        /// Constructor.
        /// </summary>
        public DeviceIpMessageQueue()
        {
        }

        /// <summary>
        /// After an abort -- if messages sit around, then they were dispatched to handlers who may
        /// or may not be around anymore.  To avoid extra debugging, we'll just flush the queue when asked to
        /// so the queue can be prepared to be used by another...
        /// </summary>
        public void Reset()
        {
            if (Count > 0)
            {
                DequeueAll();
            }
        }
    }
}
