/*
 * Three tabs numbered 0 to 2, each tagged with an I18N display text; Integration = 0 is the
 * default.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi
{
    public enum ConfigureIntegrationTab
    {
        [I18NInformation(Id.IDS_Integration)] Integration = 0,
        [I18NInformation(Id.IDS_THIRD_PARTY_COMMAND_SETS)] ThirdPartyCommandSets = 1,
        [I18NInformation(Id.IDS_TELNET_LOGINS)] TelnetLogins = 2
    }
}
