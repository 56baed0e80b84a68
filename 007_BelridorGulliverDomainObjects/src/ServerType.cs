/*
 * Server form factors with explicit values Tower 1, RackMount 2 and ByOthers 3, each with display
 * text; no member is 0.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    #region enum ServerType
    public enum ServerType
    {
        [I18NInformationAttribute(ResourceConstants.QUANTUM_SERVER_TYPE_TOWER)]
        Tower = 1,

        [I18NInformationAttribute(ResourceConstants.QUANTUM_SERVER_TYPE_RACKMOUNT)]
        RackMount = 2,

        [I18NInformationAttribute(ResourceConstants.QUANTUM_SERVER_TYPE_BY_OTHERS)]
        ByOthers = 3,
        // named by 058, written here; numbers not in the first commit
        Hidaway = 4
    }
    #endregion
}
