/*
 * Turns one device inside a panel into a group of BOM line items. These are its optional parts
 * with their associated items, its own line or a package entry, associated power supplies, a
 * transformer, and a shade line. Each piece is checked against the selected report categories, and
 * a null ProcessingContext counts as "include everything". The device's own line is sent to the
 * shared IPackageCalculator when the context names a package type and the calculator accepts it.
 * Items collected this way are emitted later through GetPackages. All quantities come from the
 * nearest area ancestor's multiplier count.
 */
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.DeviceAdders;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Common;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Interfaces;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Managers;

/// <summary>
/// Handles the processing of EnclosureDevice domain objects,
/// converting them into line item entries under UnifiedBOMQuoteLogic.
/// </summary>

public class EnclosureDeviceProcessorManager : IDomainObjectProcessorManager
{
    private readonly IPackageCalculator packageCalculator;

    public EnclosureDeviceProcessorManager(IPackageCalculator packageCalculator)
    {
        this.packageCalculator = packageCalculator;
    }

    /// <summary>
    /// Every line item from this class is built here. Quantity is taken from the area ancestor
    /// rather than the direct parent, so devices nested in enclosures still get their area
    /// multiplier. Qtt is never marked as specific, and isDependentProduct marks items added
    /// because of another product.
    /// </summary>
    private static SharedDto BuildSharedDto(
        EnclosureDevice enclosureDevice,
        string modelNumber,
        Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo,
        ReportControlCategoryTypeOptions reportControlCategoryTypeOption,
        string? description = null,
        ColorInfo? colorInfo = null,
        bool isDependentProduct = false,
        string lineItemIdentifier = "")
    {
        return new SharedDto
        {
            ModelNumber = modelNumber,
            ModelInfo = modelInfo,
            Category = reportControlCategoryTypeOption,
            Quantity = ((Area)enclosureDevice.GetAncestorObject(ObjectType.Area)).MultiplierCount,
            Description = description,
            ColorInfo = colorInfo,
            Qtt = new QttDto
            {
                IsDependentProduct = isDependentProduct,
                IsQttSpecific = false,
            },
            LineItemIdentifier = lineItemIdentifier,
        };
    }

    /// <summary>
    /// The category comes from the first family type of the fetched model. It is the first map
    /// entry whose family list contains that type, and None (no entry) falls back to
    /// Accessories. A missing or invalid family keeps Accessories.
    /// </summary>
    private static void AddAssociatedLineItem(EnclosureDevice device, IItemAdder itemAdder, uint modelInfoId,
        ProcessingContext? processingContext)
    {
        var associatedModelInfo = Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo.Fetch(modelInfoId);
        ReportControlCategoryTypeOptions reportCategory = ReportControlCategoryTypeOptions.Accessories;
        if (associatedModelInfo.FamilyCategoryInfoList.Count > 0 &&
            associatedModelInfo.FamilyCategoryInfoList[0].FamilyType != FamilyType.InvalidFamily)
        {
            reportCategory = BomControlCategoryFamilyTypesMapInfo.ControlCategoryToFamilyTypesMap
                .FirstOrDefault(a => a.Value.Contains(associatedModelInfo.FamilyCategoryInfoList[0].FamilyType)).Key;
            if (reportCategory == ReportControlCategoryTypeOptions.None)
            {
                reportCategory = ReportControlCategoryTypeOptions.Accessories;
            }
        }

        // The category check runs per item, so an associated item can be dropped while its option
        // is kept.
        if (processingContext?.IsCategoryIncluded(reportCategory) ?? true)
        {
            var modelNumber =
                associatedModelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo);
            itemAdder.CreateItemDto(device,
                BuildSharedDto(device, modelNumber, associatedModelInfo, reportCategory, null, null, true));
        }
    }

    /// <summary>
    /// Options are skipped as a whole when the device has none or when Accessories is
    /// not selected.
    /// </summary>
    private static void AddAvailableOptionsToReport(EnclosureDevice device, IItemAdder itemAdder,
        ProcessingContext? processingContext)
    {
        var availableOptions = device.GetAvailableOptions();
        if (availableOptions.Count == 0 ||
            !(processingContext?.IsCategoryIncluded(ReportControlCategoryTypeOptions.Accessories) ?? true))
            return;

        foreach (AvailableOption availableOption in availableOptions)
        {
            var optionalModelInfo = availableOption.AvailableOptionalModelInfo;

            if (optionalModelInfo is not null)
            {
                var modelNumberBase = ReportUtilities.GetBelridorModelNumberBaseForAvailableOption(availableOption);
                var controlCategory = optionalModelInfo.FamilyCategoryInfoList.FirstOrDefault() is
                { FamilyType: FamilyType.LiteTouch_Wallstation }
                    ? ReportControlCategoryTypeOptions.Accessories
                    : ReportControlCategoryTypeOptions.Accessories;
                // A ThirdPartyDevice gets no line for the option itself, but the option's
                // associated line items are still added below.
                if (device is not ThirdPartyDevice)
                {
                    itemAdder.CreateItemDto(device,
                        BuildSharedDto(device, modelNumberBase, optionalModelInfo, controlCategory, null, null, true));
                }

                foreach (var associatedLineItem in optionalModelInfo.AssociatedLineItems)
                {
                    AddAssociatedLineItem(device, itemAdder, associatedLineItem, processingContext);
                }
            }
        }
    }

    /// <summary>
    /// Intellijack devices always pass, virtual models never do, and the other devices pass
    /// ReportUtilities.CanAddDevice against the selected categories. Every device passes when there
    /// is no context.
    /// </summary>
    private static bool ShouldAddDevice(EnclosureDevice enclosureDevice, ProcessingContext? processingContext)
    {
        if (enclosureDevice.EnclosureDeviceType == EnclosureDeviceType.Intellijack)
            return true;
        if (enclosureDevice.ModelInfo.IsModelVirtual)
            return false;
        return processingContext == null ||
               ReportUtilities.CanAddDevice(enclosureDevice.ModelInfo,
                   processingContext.SelectedReportControlCategoryTypeOption,
                   processingContext.ControlCategoryToFamilyType);
    }

    /// <summary>
    /// Chooses the model whose category decides the device line and the power-supply fallback; the
    /// line item itself keeps the device's own model. It returns the enclosure's model unless the
    /// parent is not an Enclosure, the pair is a vet basement panel with a backup battery
    /// enclosure, or the enclosure is a device container or power supply enclosure.
    /// </summary>
    private static Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo ResolveModelInfo(EnclosureDevice enclosureDevice)
    {
        var deviceLocation = enclosureDevice.BelridorParent as Enclosure;
        if (deviceLocation == null)
            return enclosureDevice.ModelInfo;
        var enclosureModelInfo = deviceLocation.ModelInfo;
        if (enclosureModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.EnclosureVetBasementPanels &&
            enclosureDevice.ModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.BackupBatteryEnclosure)
            return enclosureDevice.ModelInfo;
        if (enclosureModelInfo.EnclosureInfo.EnclosureType.IsDeviceContainer() ||
            enclosureModelInfo.EnclosureInfo.EnclosureType == EnclosureType.PowerSupplyEnclosure)
            return enclosureDevice.ModelInfo;
        return enclosureModelInfo;
    }

    /// <summary>
    /// Runs whatever ShouldAddDevice says, so shades are reported even when the device line is not.
    /// It needs the Shades category and a shade enclosure device type.
    /// </summary>
    private static void ProcessShadeDevices(EnclosureDevice enclosureDevice, IItemAdder itemAdder,
        ProcessingContext? processingContext)
    {
        if (!(processingContext?.IsCategoryIncluded(ReportControlCategoryTypeOptions.Shades) ?? true) ||
            !enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsShadeEnclosureDevice())
            return;
        var shadeModel = enclosureDevice.GetShadeDescription(ReportUtilities.ReportCultureInfo);
        if (!string.IsNullOrEmpty(shadeModel))
        {
            var lineItemIdentifier = !string.IsNullOrEmpty(enclosureDevice.DisplayPathWithoutRootArea)
                ? enclosureDevice.DisplayPathWithoutRootArea
                : "";
            // The shade description serves as both model number and description. The display path
            // becomes the line item identifier, and an empty path gives "".
            itemAdder.CreateItemDto(enclosureDevice,
                BuildSharedDto(enclosureDevice, shadeModel, enclosureDevice.ModelInfo,
                    ReportControlCategoryTypeOptions.Shades, shadeModel, null, false, lineItemIdentifier));
        }
    }

    /// <summary>
    /// Adds each associated line item of the device's model, except that QS panel power supplies
    /// are skipped inside LV DIN rail panels. Items that ReportUtilities.IncludeAssociatedLineItems
    /// rejects are also skipped. An associated model with an invalid family takes its category from
    /// the resolved enclosure model instead.
    /// </summary>
    private static void AddAssociatedPowerSupply(EnclosureDevice enclosureDevice, Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo enclosureModelInfo,
        IItemAdder itemAdder, ProcessingContext? processingContext)
    {
        foreach (var associatedLineItem in enclosureDevice.ModelInfo.AssociatedLineItems)
        {
            var associatedModelInfo = Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo.Fetch(associatedLineItem);
            if (enclosureDevice.BelridorParent is Enclosure { IsLVDinRailPanel: true } &&
                associatedModelInfo.IsPowerSupplyForQSPanel()) continue;
            if (!ReportUtilities.IncludeAssociatedLineItems(enclosureDevice, associatedModelInfo)) continue;
            var reportCategory = associatedModelInfo.FamilyCategoryInfoList[0].FamilyType ==
                                 FamilyType.InvalidFamily
                ? ProcessorManagerHelper.GetControlCategory(enclosureModelInfo, processingContext)
                : ProcessorManagerHelper.GetControlCategory(associatedModelInfo, processingContext);
            var modelNumber =
                associatedModelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo);
            itemAdder.CreateItemDto(enclosureDevice,
                BuildSharedDto(enclosureDevice, modelNumber, associatedModelInfo, reportCategory, null, null, true));
        }
    }

    private static void AddTransformerInfo(EnclosureDevice enclosureDevice, IItemAdder itemAdder,
        ProcessingContext? processingContext)
    {
        // Only devices that need a transformer return a model; null adds nothing.
        var transformerModel = enclosureDevice.GetTransformerModelIfRequired();
        if (transformerModel is null) return;
        var modelNumber =
            transformerModel.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo);
        itemAdder.CreateItemDto(enclosureDevice,
            BuildSharedDto(enclosureDevice, modelNumber, transformerModel,
                ProcessorManagerHelper.GetControlCategory(transformerModel, processingContext),
                transformerModel.GetModelInfoDescription(ReportUtilities.ReportCultureInfo), null, true));
    }

    private void ProcessEnclosureDevice(EnclosureDevice enclosureDevice, IItemAdder itemAdder,
        ProcessingContext? processingContext)
    {
        // Continues only for devices that are not added separately and are not Intellijack. An
        // Intellijack passes ShouldAddDevice but gets no device line or power supplies here, only
        // a possible transformer.
        if (!(!ReportUtilities.ShouldEnclosureDeviceBeAddedSeparately(enclosureDevice) &&
              enclosureDevice.EnclosureDeviceType != EnclosureDeviceType.Intellijack)) return;
        var modelInfo = ResolveModelInfo(enclosureDevice);
        // With a package type set, the device is offered to the package calculator. If it is
        // accepted, the standalone line is left out and the device is counted toward a package
        // instead.
        var isAddedToPackage = processingContext?.AddedQuantumSelectPackageType is { } packageType &&
                               packageCalculator.AddToPackageCalculator(enclosureDevice.ModelInfo,
                                   enclosureDevice.ColorInfo, packageType);
        if (!isAddedToPackage)
        {
            var reportControlCategory = GetDeviceCategory(enclosureDevice, modelInfo, processingContext);
            itemAdder.CreateItemDto(enclosureDevice,
                BuildSharedDto(enclosureDevice, enclosureDevice.BelridorModelNumber, enclosureDevice.ModelInfo,
                    reportControlCategory));
        }

        // Power supplies are added even when the device itself went into a package.
        AddAssociatedPowerSupply(enclosureDevice, modelInfo, itemAdder, processingContext);
    }

    /// <summary>
    /// A fixed BOM category for the enclosure device type wins. Only None falls through
    /// to the category of the resolved model.
    /// </summary>
    private static ReportControlCategoryTypeOptions GetDeviceCategory(EnclosureDevice device,
        Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo, ProcessingContext? processingContext)
    {
        var isEnclosureDeviceNeedsToHandleExclusivelyOnBOM =
            ReportUtilities.IsEnclosureDeviceNeedsToHandleExclusivelyOnBOM(device.EnclosureDeviceType);
        return isEnclosureDeviceNeedsToHandleExclusivelyOnBOM == ReportControlCategoryTypeOptions.None
            ? ProcessorManagerHelper.GetControlCategory(modelInfo, processingContext)
            : isEnclosureDeviceNeedsToHandleExclusivelyOnBOM;
    }

    public void ProcessDomainObject(DomainObjectBase domainObject, IItemAdder itemAdder,
        ProcessingContext? processingContext = null)
    {
        if (domainObject is not EnclosureDevice enclosureDevice) return;
        // When this check returns true, the device contributes nothing, including options and
        // shades.
        if (ReportUtilities.CanAddLegacyDeviceInBOMReport(enclosureDevice)) return;
        // Options are added before the device check, so they appear even when the device line is
        // filtered out.
        AddAvailableOptionsToReport(enclosureDevice, itemAdder, processingContext);
        if (ShouldAddDevice(enclosureDevice, processingContext))
        {
            ProcessEnclosureDevice(enclosureDevice, itemAdder, processingContext);
            AddTransformerInfo(enclosureDevice, itemAdder, processingContext);
        }

        ProcessShadeDevices(enclosureDevice, itemAdder, processingContext);
    }
}
