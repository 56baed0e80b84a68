/*
 * Turns one wall control station into at most one faceplate line item, or into nothing. IsIncluded
 * applies the category filter and the legacy, GRX and touch-screen exclusions. The model number
 * comes from ReportUtilities, and an empty one stops processing. DetermineCategory and
 * DeterminePriceGroupType then set the category and price group of the single SharedDto passed to
 * the item adder.
 */
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Common;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.DeviceAdders;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Interfaces;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Managers;

public class ControlStationProcessorManager : IDomainObjectProcessorManager
{
    /// <summary>
    /// Excludes the station only when legacy display is off and every device is an HWI legacy
    /// model. In that case it also needs either every device to be a non-insert architectural
    /// keypad or the faceplate not to be ordered for engraving. An engraved faceplate on a legacy
    /// station with any insert keypad is still reported.
    /// </summary>
    private static bool ShouldExcludeLegacyDevices(ControlStation controlStation, bool displayHWILegacyDevices)
    {
        if (!displayHWILegacyDevices && controlStation.ObservableControlStationDevices.All(csd =>
            DomainUtilityFunctions.IsHWILegacyDevice(csd.ModelInfo)))
        {
            if (controlStation.ObservableControlStationDevices.All(device => device.IsHWIArchitecturalNonInsertKeypad) ||
                !controlStation.IsFaceplateOrderedForEngraving)
            {
                return true;
            }
        }

        return false;
    }

    private bool IsIncluded(ControlStation controlStation, ProcessingContext? processingContext)
    {
        // A null context skips the category filter, so everything counts as selected.
        if (processingContext is not null &&
            !processingContext.IsCategoryIncluded(DetermineCategory(controlStation)))
            return false;
        // Without a context, legacy devices are treated as hidden.
        var displayHWILegacyDevices = processingContext?.DisplayHWILegacyDevices ?? false;
        if (ShouldExcludeLegacyDevices(controlStation, displayHWILegacyDevices))
            return false;
        if (controlStation.ObservableControlStationDevices.All(csd => csd.ModelInfo.IsGRXLegacyDevice()))
        {
            return false;
        }

        if (controlStation.ObservableControlStationDevices.All(csd => csd.ModelInfo.IsScarletMacawTouchScreenKeypad()))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// A model info that has no entry in the mapping is never treated as belonging to any category.
    /// </summary>
    private bool IsModelInfoChildOfReportControlCategory(Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo,
        ReportControlCategoryTypeOptions controlCategoryType)
    {
        if (BomControlCategoryFamilyTypesMapInfo.ModelInfosToControlCatagoryMapping.TryGetValue(modelInfo,
                out var category))
        {
            return category == controlCategoryType;
        }

        return false;
    }

    /// <summary>
    /// Returns Plate when a faceplate model exists and Pico international wall plates are used, or
    /// when FaceplatePrice is above zero. For example, a price of 0 without Pico plates gives
    /// Product.
    /// </summary>
    private static PriceGroupType DeterminePriceGroupType(ControlStation controlStation)
    {
        return controlStation is { FaceplateModelInfo: not null, IsPicoInternationalWallPlates: true } or
        { FaceplatePrice: > 0 }
            ? PriceGroupType.Plate
            : PriceGroupType.Product;
    }

    private ReportControlCategoryTypeOptions DetermineCategory(ControlStation controlStation)
    {
        // A station with no faceplate model falls back to Accessories.
        if (controlStation.FaceplateModelInfo is not null)
        {
            return IsModelInfoChildOfReportControlCategory(controlStation.FaceplateModelInfo.ModelInfo,
                ReportControlCategoryTypeOptions.DevicesWireFormat)
                ? ReportControlCategoryTypeOptions.DevicesWireFormat
                : ReportControlCategoryTypeOptions.Accessories;
        }

        return ReportControlCategoryTypeOptions.Accessories;
    }

    public void ProcessDomainObject(
        DomainObjectBase domainObject,
        IItemAdder itemAdder,
        ProcessingContext? processingContext = null)
    {
        if (domainObject is not ControlStation controlStation)
            return;
        if (!IsIncluded(controlStation, processingContext))
            return;
        var (modelNumber, description) =
            ReportUtilities.FillModelNumberAndDescriptionForControlStation(controlStation, true);
        // With no model number there is nothing to list, so the station adds no item.
        if (string.IsNullOrEmpty(modelNumber))
            return;
        var category = DetermineCategory(controlStation);
        var priceGroupType = DeterminePriceGroupType(controlStation);
        var dto = new SharedDto
        {
            ModelNumber = modelNumber,
            Description = description,
            Category = category,
            ModelInfo = controlStation.FaceplateModelInfo?.ModelInfo,
            Quantity = ((Area)controlStation.BelridorParent).MultiplierCount,
            FaceplateProperties = new FaceplateDetailsDto
            {
                IsCustomFaceplate = controlStation.IsControlStationHavingCustomFaceplate,
                IsFaceplateEngraved = controlStation.IsFaceplateEngraved,
                IsPicoInternationalWallPlates = controlStation.IsPicoInternationalWallPlates,
                UsePicoPedestal = controlStation.UsePicoPedestal
            },
            Price = new PricingDetailsDto
            {
                ListPrice = controlStation.FaceplatePrice,
                PriceGroupType = priceGroupType
            }
        };
        itemAdder.CreateItemDto(controlStation, dto);
    }
}
