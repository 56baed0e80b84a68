/*
 * Two network deployment types with explicit values, Connected 0 as the default and ServerMode 1,
 * each with display text.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    public enum NetworkDeploymentType
    {
        [I18NInformationAttribute(ResourceConstants.MYROOM_DEPLOYMENT_TYPE_CONNECTED)]
        Connected = 0,

        [I18NInformationAttribute(ResourceConstants.MYROOM_DEPLOYMENT_TYPE_SERVERMODE)]
        ServerMode = 1,
        // members named by 047, written here; numbers not in the first commit
        Server = 2
    }
}
