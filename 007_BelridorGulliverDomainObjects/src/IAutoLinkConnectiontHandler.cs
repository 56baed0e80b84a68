/*
 * Checks whether a device model or a group device can go on a link, connects a device to a link,
 * and lists the links compatible with a model.
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects
{
    public interface IAutoLinkConnectiontHandler
    {
        bool CanConnectOnLink(Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo deviceModel);

        bool CanConnectOnLinkAsGroup(ProjectDomainObjectBase groupDevice);

        void ConnectOnLink(ProjectDomainObjectBase device);

        IEnumerable<Link> GetCompatibleLinks(Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo deviceModel);
    }
}
