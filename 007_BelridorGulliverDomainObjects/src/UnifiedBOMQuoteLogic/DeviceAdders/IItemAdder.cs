/*
 * Builds bill-of-materials item DTOs from a domain object and shared data; the flow-dependent
 * variant also takes override properties.
 */
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Common;

namespace Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.DeviceAdders
{
    public interface IItemAdder
    {
        void CreateItemDto(DomainObjectBase domainObject, SharedDto sharedDto);

        void CreateFlowDependantItemDto(DomainObjectBase domainObject, SharedDto sharedDto, SharedDtoFlowDependantOverride sharedDtoOverrideProperties);
    }
}
