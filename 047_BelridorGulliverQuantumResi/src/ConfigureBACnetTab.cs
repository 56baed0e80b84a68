/*
 * Two tabs, each with its I18N display text; BACNetIds = 0 is the default.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi
{
    public enum ConfigureBACnetTab
    {
        [I18NInformation(Id.IDS_BACNET_IDS)] BACNetIds = 0,
        [I18NInformation(Id.IDS_NETWORK_SETTINGS)] NetworkSettings = 1,
    }
}
