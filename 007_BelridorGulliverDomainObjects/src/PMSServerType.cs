/*
 * Two server supplier options at explicit values 1 and 2; nothing is 0, so a default value matches
 * no member.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    public enum PMSServerType
    {
        [I18NInformationAttribute(ResourceConstants.QUANTUM_SERVER_TYPE_BY_OTHERS)]
        ByOthers = 1,

        [I18NInformationAttribute(ResourceConstants.PMS_SERVER_TYPE_BY_BELRIDOR)]
        ByBelridor = 2,
        // named by 058, written here; numbers not in the first commit
        HidawayKeyBoxServer = 3
    }
}
