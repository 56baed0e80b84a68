/*
 * Produces the quote line items for a single control station. Any object that is not a
 * ControlStation gives an empty result. Otherwise a new list is created and handed to the quote
 * container's adder, and the container's control station processor manager runs the station
 * through that adder. The list is then returned, holding whatever the processor added.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Common;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Container;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.DeviceAdders;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Interfaces;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Managers;
using Belridor.Gulliver.Infrastructure.Container;
using Belridor.Gulliver.TelsaTra;

using System.Collections.Generic;

namespace Belridor.Gulliver.QuantumResi.PlaceDataServices
{
	public class BelridorCloudControlStationDataService : PhysicalProductDataServiceBase
	{
		public BelridorCloudControlStationDataService(IProductInstanceFilterHelper filterHelper) : base(filterHelper)
		{}

		protected override IEnumerable<PhysicalProductInstanceDto> CreatePhysicalProductInstanceDto(IBelridorCloudSyncable belridorCloudSyncable)
		{
			var controlStation = belridorCloudSyncable as ControlStation;
			if (controlStation == null)
			{
				// Returning an empty array here, instead of null, lets callers enumerate the
				// result without checking for null.
				return System.Array.Empty<PhysicalProductInstanceDto>();
			}
			var productInstanceDtos = new List<PhysicalProductInstanceDto>();
			UnifiedBomQuoteLogicContainer quoteCalculator = BaseSingletonContainer<UnifiedBomQuoteLogicContainer>.Instance;
			var controlStationProcessorManager = quoteCalculator.GetDomainObjectProcessorManager<ControlStationProcessorManager>();
			// The adder is given the local list, and that same list is returned once processing
			// ends. Its contents therefore come only from what the processor adds through this
			// adder.
			IItemAdder itemAdder = quoteCalculator.GetQuoteAdder(productInstanceDtos);
			controlStationProcessorManager.ProcessDomainObject(controlStation, itemAdder);
			return productInstanceDtos;
		}
	}
}
