/*
 * Declares the contract for supplying a master device list and a sub-system certificate and
 * private key.
 */
using System.Security.Cryptography.X509Certificates;
using Belridor.Services.Core.LAPFramework;

namespace Belridor.Gulliver.BelteVan.Interfaces
{
    /// <summary>
    /// Interface for system escalation data providers.
    /// </summary>
    public interface ISystemEscalationDataProvider
    {
        /// <summary>
        /// Gets the master device list.
        /// </summary>
        /// <param name="generateNew">if set to true generate new sn and akeys.</param>
        /// <param name="allowEmpty">Allow empty MDL from API.</param>
        /// <returns>MDL object.</returns>
        MasterDeviceList GetMasterDeviceList(bool generateNew, bool allowEmpty = false);
        /// <summary>
        /// The matching private key is supplied separately, as raw bytes, by
        /// GetSubSystemPrivateKeyV2.
        /// </summary>
        X509Certificate2 GetSubSystemCertificateV2();
        byte[] GetSubSystemPrivateKeyV2();
    }
}
