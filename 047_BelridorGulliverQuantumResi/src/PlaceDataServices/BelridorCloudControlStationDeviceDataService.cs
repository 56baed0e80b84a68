/*
 * Produces the quote line items for a single control station device, following the same pattern as
 * the control station service. The difference is that the device's processor manager is built with
 * the container's package calculator. The result list is created first so that a non-device input
 * returns it empty. For a device, the processor fills the list through an adder bound to it, and
 * the filled list is returned.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Container;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.DeviceAdders;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Interfaces;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Managers;
using Belridor.Gulliver.Infrastructure.Container;
using Belridor.Gulliver.TelsaTra;

using System.Collections.Generic;

namespace Belridor.Gulliver.QuantumResi.PlaceDataServices
{
	public class BelridorCloudControlStationDeviceDataService : PhysicalProductDataServiceBase
	{
		public BelridorCloudControlStationDeviceDataService(IProductInstanceFilterHelper filterHelper) : base(filterHelper)
		{}

		protected override IEnumerable<PhysicalProductInstanceDto> CreatePhysicalProductInstanceDto(IBelridorCloudSyncable belridorCloudSyncable)
		{
			var productInstanceDtos = new List<PhysicalProductInstanceDto>();
			var controlStationDevice = belridorCloudSyncable as ControlStationDevice;
			if (controlStationDevice == null)
			{ 
				// This returns the fresh empty list rather than null, so a call with a non-device
				// yields no line items.
				return productInstanceDtos;
			}
            UnifiedBomQuoteLogicContainer quoteCalculator = BaseSingletonContainer<UnifiedBomQuoteLogicContainer>.Instance;
            IPackageCalculator packageCalculator = quoteCalculator.GetPackageCalculator();
			// Unlike the control station service, this manager receives the package calculator, so
			// processing a device goes through that calculator as well as adding items to the
			// list.
			var productProcessorManager = quoteCalculator.GetDomainObjectProcessorManager<ControlStationDeviceProcessorManager>(packageCalculator);
			IItemAdder itemAdder = quoteCalculator.GetQuoteAdder(productInstanceDtos);
			productProcessorManager.ProcessDomainObject(controlStationDevice, itemAdder);
			return productInstanceDtos;
		}
	}
}
