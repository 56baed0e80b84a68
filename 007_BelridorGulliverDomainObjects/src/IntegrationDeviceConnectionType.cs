using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// This enumeration contains all the known connections used with Integration Devices
    /// </summary>
    public enum IntegrationDeviceConnectionType
    {
        /// <summary>
        /// Socket based Connection
        /// </summary>
        RawTCPConnection,

        /// <summary>
        /// Application based mutual TLS using Belridor Secure Element
        /// </summary>
        [ValidProductTypes(ProductTypes = new ProductType[] {ProductType.QSProcessor})]
        SecureElementBasedmTLS
    }
}
