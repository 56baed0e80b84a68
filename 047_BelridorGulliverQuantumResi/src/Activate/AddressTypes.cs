/*
 * Address kinds numbered 0 to 2; only IpAddress carries an I18N display text.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    public enum AddressTypes
    {
        Unknown = 0,
        [I18NInformation(Id.IDS_IP_ADDRESS)]IpAddress = 1,
        HostName = 2
    }
}
