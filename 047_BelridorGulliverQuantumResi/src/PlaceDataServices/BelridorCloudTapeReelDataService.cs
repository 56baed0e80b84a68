/*
 * Turns an area into tape reel product entries by handing the work to the shared tape reel
 * processor. It gets the TapeReelProcessorManager and a quote adder from the
 * UnifiedBomQuoteLogicContainer singleton. The adder is built over the local list, so whatever the
 * processor adds lands in that list.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Common;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.DeviceAdders;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.Infrastructure.Container;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Container;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Managers;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Interfaces;

namespace Belridor.Gulliver.QuantumResi.PlaceDataServices
{
    public class BelridorCloudTapeReelDataService : PhysicalProductDataServiceBase
    {
        public BelridorCloudTapeReelDataService(IProductInstanceFilterHelper filterHelper) : base(filterHelper) { }

        protected override IEnumerable<PhysicalProductInstanceDto> CreatePhysicalProductInstanceDto(IBelridorCloudSyncable belridorCloudSyncable)
        {
            var area = belridorCloudSyncable as Area;
            List<PhysicalProductInstanceDto> physicalProductInstanceDtos = new List<PhysicalProductInstanceDto>();

            TapeReelProcessorManager tapeReelProcessorManager = BaseSingletonContainer<UnifiedBomQuoteLogicContainer>.Instance.GetDomainObjectProcessorManager<TapeReelProcessorManager>();
            IItemAdder itemAdder = BaseSingletonContainer<UnifiedBomQuoteLogicContainer>.Instance.GetQuoteAdder(physicalProductInstanceDtos);

            // The list is returned as it stands once this call finishes. The input must be an
            // Area, because the cast yields null for any other type.
            tapeReelProcessorManager.ProcessDomainObject(area, itemAdder, null);

            return physicalProductInstanceDtos;
        }
    }
}
