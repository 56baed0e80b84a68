/*
 * Picks the transfer manager that matches a processor's communication client type: MQTT gets the
 * cloud-based MqttTransferManager and LEAP gets the direct LeapTransferManager, both sharing the
 * caller's status object.
 */
using Belridor.Gulliver.DomainObjects.NetworkFormatter;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Network;
using Belridor.Services.Core.LAPFramework;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// returns the Transfermanager based on CommunicationClientType
    /// </summary>
    public class TransferManagerFactory : ITransferManagerFactory
    {
        public ProcessorTransferManagerBase GetTransferManager(ProcessorModelView processor, TransferStatusObject transferStatusObject)
        {
            ProcessorTransferManagerBase transferEngine = null;
            switch (processor.CommunicationClientType)
            {
                case CommunicationClientType.MQTTCommunicationClient:
                    transferEngine = new MqttTransferManager(processor, transferStatusObject);
                    break;
                case CommunicationClientType.LeapCommunicationClient:
                    transferEngine = new LeapTransferManager(processor, transferStatusObject);
                    break;
            }
            // Any other client type leaves transferEngine null, so callers receive null and must
            // check for it.
            return transferEngine;
        }
    }
}
