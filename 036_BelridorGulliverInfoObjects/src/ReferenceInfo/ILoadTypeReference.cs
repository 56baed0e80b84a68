/*
 * Maps between load types and control types in both directions, and from a load type to its wiring
 * control type.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public interface ILoadTypeReference
    {
        LoadType GetDefaultLoadTypeForControlType(ControlType controlType);
        ControlType GetControlTypeForGivenLoadType(LoadType loadType);
        WiringControlType GetWiringControlTypeForGivenLoadType(LoadType loadType);
    }
}
