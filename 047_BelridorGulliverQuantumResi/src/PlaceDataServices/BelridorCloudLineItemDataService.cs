/*
 * Builds bill-of-materials entries for a manual line item, all tagged with the legacy-devices
 * category, and returns an empty list when the catalog model is hidden. Basic line items branch
 * three ways. PowerPak fixture controllers yield a base entry plus one entry per associated model.
 * Models whose options must be shown yield one entry per available option and no base entry. All
 * other basic items yield a single entry from the line item's model number. Non-basic line items
 * yield one entry built from the model number with the colour appended.
 */
namespace Belridor.Gulliver.QuantumResi.PlaceDataServices;

using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Interfaces;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.TelsaTra;

/// <summary>
/// Builds <see cref="PhysicalProductInstanceDto"/>s for manual line items (Legacy Devices).
/// </summary>
public class BelridorCloudLineItemDataService : PhysicalProductDataServiceBase
{
    /// <summary>
    /// Initializes a new instance of the <see cref="BelridorCloudLineItemDataService"/> class.
    /// </summary>
    /// <param name="filterHelper">Helper for product instance filtering.</param>
    public BelridorCloudLineItemDataService(IProductInstanceFilterHelper filterHelper)
        : base(filterHelper)
    {
    }

    /// <inheritdoc/>
    protected override IEnumerable<PhysicalProductInstanceDto> CreatePhysicalProductInstanceDto(IBelridorCloudSyncable belridorCloudSyncable)
    {
        // The soft cast turns anything that is not a LineItem into null, and the code below
        // dereferences it without a check, so callers must pass a LineItem.
        return this.CreatePhysicalProductInstanceDto(belridorCloudSyncable as LineItem);
    }

    private IEnumerable<PhysicalProductInstanceDto> CreatePhysicalProductInstanceDto(LineItem? lineItem)
    {
        var instanceDtos = new List<PhysicalProductInstanceDto>();
        // Every entry this service builds shares this one category string.
        var productCategory = ReportControlCategoryTypeOptions.LegacyDevices.GetValueString();

        if (lineItem!.LineItemPropertiesType == LineItemPropertiesType.BasicLineItemProperties)
        {
            // For Legacy devices, check for hide model in original catalog.
            if (!ReportUtilities.CanAddLegacyDevice(lineItem!.ModelInfo))
            {
                // An empty list means the line item adds nothing to the quote.
                return instanceDtos;
            }

            var productDescription = string.Empty;

            // Only add the base model info for line items that have available options.
            if (lineItem.ModelInfo.EnclosureInfo != null && lineItem.ModelInfo.EnclosureInfo.EnclosureType.IsPowerPakFixtureController())
            {
                // Only the part before the first slash is kept, so a base of "A/B/C" becomes "A".
                // A base with no slash is used whole.
                productDescription = lineItem!.ModelInfo.BelridorModelNumberBase.Split('/')[0]; // PowerPak Fixture Controllers do not use the "numbase/timer/fadeeffect" model number format.
                // The base entry passes false for the flag that the associated-model entries below
                // pass as true.
                instanceDtos.Add(this.CreatePhysicalProductInstanceDto(lineItem, productDescription, productCategory, false, string.Empty, string.Empty, false));

                foreach (var availableOption in lineItem.ModelInfo.AssociatedLineItems)
                {
                    var modelInfo = ModelInfo.Fetch(availableOption);
                    // Fetch's result is assumed non-null for every associated model id.
                    instanceDtos.Add(this.CreatePhysicalProductInstanceDto(lineItem, modelInfo!.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo), productCategory, true, string.Empty, string.Empty, false));
                }
            }
            else if (ReportUtilities.AvailableOptionsNeedToBeShown(lineItem.ModelInfo))
            {
                // In this branch the option entries stand in for the base model entry; no entry
                // for the base model is added.
                lineItem.ModelInfo!.AllAvailableOptionalModelInfoList.ToList().ForEach(availableOption =>
                {
                    var modelInfo = ModelInfoController.GetController().GetModelInfo(availableOption.AvailableOptionalModelInfoId);
                    instanceDtos.Add(this.CreatePhysicalProductInstanceDto(lineItem, modelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo), productCategory, true, string.Empty, string.Empty, false));
                });
            }
            else
            {
                instanceDtos.Add(this.CreatePhysicalProductInstanceDto(lineItem, DomainUtilityFunctions.GetModelNumber(lineItem), productCategory, false, string.Empty, string.Empty, false));
            }
        }
        else
        {
            // Non-quick add
            var productDescription = lineItem.ModelNumber;

            if (!string.IsNullOrWhiteSpace(lineItem.Color))
            {
                // Model number "X" with colour "WH" becomes "X-WH". A blank or whitespace colour
                // leaves the model number as it is.
                productDescription += $"-{lineItem.Color}";
            }

            instanceDtos.Add(this.CreatePhysicalProductInstanceDto(lineItem, productDescription, productCategory, false, string.Empty, string.Empty, false));
        }

        return instanceDtos;
    }
}
