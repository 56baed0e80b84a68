/*
 * Builds quote entries for a smart lamp through the shared smart lamp processor. It then rewrites
 * the lamp's own entry when the lamp has an assigned fixture with a product reference key. That
 * entry is found by matching the localized smart-lamp category and the lamp's id in the entry
 * metadata.
 */
namespace Belridor.Gulliver.QuantumResi.PlaceDataServices;

using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Container;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Interfaces;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Managers;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.TelsaTra;

/// <summary>
/// Builds <see cref="PhysicalProductInstanceDto"/>s for SmartLamps.
/// </summary>
public class BelridorCloudSmartLampDataService : PhysicalProductDataServiceBase
{
    /// <summary>
    /// Initializes a new instance of the <see cref="BelridorCloudSmartLampDataService"/> class.
    /// </summary>
    /// <param name="filterHelper">Helper for product instance filtering.</param>
    public BelridorCloudSmartLampDataService(IProductInstanceFilterHelper filterHelper)
        : base(filterHelper)
    {
    }

    /// <inheritdoc/>
    protected override IEnumerable<PhysicalProductInstanceDto> CreatePhysicalProductInstanceDto(IBelridorCloudSyncable belridorCloudSyncable)
    {
        // This is a direct cast, so passing anything but a SmartLamp throws InvalidCastException.
        var smartLamp = (SmartLamp)belridorCloudSyncable;

        List<PhysicalProductInstanceDto> instanceDtos = new ();

        var domainObjectManager = UnifiedBomQuoteLogicContainer.Instance.GetDomainObjectProcessorManager<SmartLampProcessorManager>();
        var itemAdder = UnifiedBomQuoteLogicContainer.Instance.GetQuoteAdder(instanceDtos);
        domainObjectManager.ProcessDomainObject(smartLamp, itemAdder);

        // The category text is localized with the report culture, so an entry matches only if its
        // category was produced in that same culture.
        var productCategory = ReportControlCategoryTypeOptions.SmartLampWithEdisonBase.GetDescription(ReportUtilities.ReportCultureInfo);

        // Only the first matching entry is rewritten. If none matches, the entries are returned
        // unchanged.
        var metadata = instanceDtos.FirstOrDefault(dto => dto.MetaData?.ProductCategory == productCategory && dto.MetaData?.ObjectId == smartLamp.Id);

        if (metadata is not null)
        {
            if (!string.IsNullOrEmpty(smartLamp.AssignedFixture?.ProductReferenceKey))
            {
                // The model number is cleared, so the entry is identified by the fixture's
                // reference key and the fixed external product id instead. The change is made on
                // the entry already held in the list.
                metadata.ProductDescription!.ModelNumber = null;
                metadata.ProductDescription.ProductReferenceKey = smartLamp.AssignedFixture.ProductReferenceKey;
                metadata.ProductDescription.ExternalProductDetails = new ExternalProductDetailsDto { ProductId = "01tOv00000Vn60tIAB" };
            }
        }

        return instanceDtos;
    }
}
