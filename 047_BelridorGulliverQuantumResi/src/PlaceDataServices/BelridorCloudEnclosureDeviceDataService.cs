/*
 * Builds quote rows for a single enclosure device by handing it to the shared unified BOM quote
 * processing. The override wraps its own result list in a quote adder and lets the enclosure
 * device processor manager fill that list, so no rows are built here directly.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Common;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Container;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.DeviceAdders;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Interfaces;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Managers;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.Container;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.Quote.Common;
using Belridor.Gulliver.QuantumResi.Quotes;
using System.Collections.Generic;

namespace Belridor.Gulliver.QuantumResi.PlaceDataServices
{
    public class BelridorCloudEnclosureDeviceDataService : PhysicalProductDataServiceBase
    {
        private BelridorCloudEnclosureDeviceDataService(IProductInstanceFilterHelper filterHelper) : base(filterHelper)
        {
        }

        protected override IEnumerable<PhysicalProductInstanceDto> CreatePhysicalProductInstanceDto(IBelridorCloudSyncable belridorCloudSyncable)
        {
            List<PhysicalProductInstanceDto> physicalProductInstanceDtos = new List<PhysicalProductInstanceDto>();

            // Objects that are not enclosure devices get an empty list, never null.
            if (belridorCloudSyncable is not EnclosureDevice enclosureDevice)
            {
                return physicalProductInstanceDtos;
            }

            // The package calculator is fetched first because the processor manager is created
            // with it.
            var container = BaseSingletonContainer<UnifiedBomQuoteLogicContainer>.Instance;
            var packageCalculator = container.GetPackageCalculator();
            var enclosureDeviceProcessorManager = container.GetDomainObjectProcessorManager<EnclosureDeviceProcessorManager>(packageCalculator);
            // The adder wraps the result list, so whatever the manager adds shows up in the list
            // returned below.
            var quoteAdder = container.GetQuoteAdder(physicalProductInstanceDtos);

            // The list is filled through the adder before this call returns; the third argument is
            // passed as null.
            enclosureDeviceProcessorManager.ProcessDomainObject(enclosureDevice, quoteAdder, null);
            return physicalProductInstanceDtos;
        }
    }
}
