/*
 * Exposes the processor system's network and integration settings. Addresses are byte arrays taken
 * from each address's GetAddressBytes, the gateway processor is an ID, and flags and ports are
 * numbers.
 */
namespace Belridor.Gulliver.DataProviderObjects
{
    using System;

    public class SystemData : DataObjectBase
    {
        private DomainObjects.ProcessorSystem processorSystem;

        public SystemData(Infrastructure.DomainObjectFramework.IDomainObject domainObject) : base(domainObject)
        {
            processorSystem = domainObject as DomainObjects.ProcessorSystem;
        }

        /// <summary>
        /// Each address getter calls GetAddressBytes directly, so every address must be set on the
        /// system when it is read.
        /// </summary>
        public byte[] MulticastAddress => processorSystem.MulticastAddress.GetAddressBytes();

        public byte[] DefaultGateway => processorSystem.DefaultGateway.GetAddressBytes();

        public byte[] SubnetMask => processorSystem.SubnetMask.GetAddressBytes();

        public long GatewayProcessorID => GetDefaultID(processorSystem.GatewayProcessor);

        /// <summary>
        /// Convert.ToUInt32 turns the flag into 1 or 0, while TcpPrivateIPOnly below stays a bool.
        /// </summary>
        public long AutoAssignDevices => Convert.ToUInt32(processorSystem.AutoAssignDevices);

        public string TcpAddress => GetDefaultValue(processorSystem.TcpAddress);

        public long TcpPort => GetDefaultValue(processorSystem.TcpPort);

        public byte[] PreferredDNSAddress => processorSystem.PreferredDnsAddress.GetAddressBytes();

        public byte[] AlternateDNSAddress => processorSystem.AlternateDnsAddress.GetAddressBytes();

        public bool TcpPrivateIPOnly => processorSystem.TcpPrivateIPOnly;

        public long BacNetID => GetDefaultValue(processorSystem.BACNetId);

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    processorSystem = null;
                }

                base.Dispose(disposing);
            }
        }
    }
}
