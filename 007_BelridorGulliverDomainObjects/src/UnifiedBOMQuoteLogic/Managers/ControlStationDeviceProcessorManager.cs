/*
 * Turns one control station device into report line items by running three passes in a fixed
 * order: optional parts and their wiring items first, then the base unit, then the device's own
 * line. ProcessDomainObject is the only entry point. It drops objects that are not
 * ControlStationDevice or that fail the legacy and BOM validity checks before any pass runs. A
 * non-null ProcessingContext means a package or report run; it filters items by category and can
 * send devices to the package calculator. A null context adds every item unfiltered. Every line
 * item is built by BuildSharedDto, so quantity and quote flags are set the same way everywhere.
 */
namespace Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Managers;

#region Using Directives

using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Interfaces;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Common;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.DeviceAdders;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Linq;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;

#endregion

/// <summary>Manages the processing of ControlStationDevices (Controls, Remotes, Keypads,...) by adding the devices.
/// </summary>
public class ControlStationDeviceProcessorManager : IDomainObjectProcessorManager
{
    /// <summary>
    /// Package calculator from the constructor; only AddControlStationDevice uses it, which is why
    /// that method is the only instance method here.
    /// </summary>
    private IPackageCalculator dmc;
    /// <summary>
    /// I18N string keys: the first two build the engraving suffix for Palladiom descriptions; the
    /// last two give the Aviena model number and description.
    /// </summary>
    private const int engravedSuffixFormatterStringId = 20223;
    private const int engravedStringId = 16341;
    private const int avienaModelNumberStringId = 37019;
    private const int avienaDescriptionStringId = 37219;
    public ControlStationDeviceProcessorManager(IPackageCalculator packageCalculator)
    {
        this.dmc = packageCalculator;
    }

    /// <inheritdoc />
    public void ProcessDomainObject(DomainObjectBase domainObject, IItemAdder itemAdder, ProcessingContext processingContext = null)
    {
        var controlStationDevice = domainObject as ControlStationDevice;
        // The checks run left to right, so the ReportUtilities checks are never reached for an
        // object that is not a ControlStationDevice.
        if (controlStationDevice == null ||
            !ReportUtilities.CanAddLegacyDevice(controlStationDevice.ModelInfo) ||
            !ReportUtilities.IsDeviceValidForBOM(controlStationDevice))
        {
            return;
        }

        // The three passes are independent: a pass that adds nothing does not stop the later
        // passes.
        AddAvailableOptionsToReport(controlStationDevice, itemAdder, processingContext);
        AddBaseUnit(controlStationDevice, itemAdder, processingContext);
        AddControlStationDevice(controlStationDevice, itemAdder, processingContext);
    }

    #region AddAvailableOption Section

    /// <summary>Adds Available option of a control station device to a report item adder.</summary>
    /// <param name="device">The device (Control station device) that available options needs to add.</param>
    /// <param name="itemAdder">The Item Adder used to add the available options to a report</param>
    /// <param name="processingContext">The processing context. This includes the category and family type settings for the desired Product item.</param>
    private static void AddAvailableOptionsToReport(ControlStationDevice device, IItemAdder itemAdder,
        ProcessingContext processingContext)

    {
        // The null-conditional makes a null context continue, since the bool? becomes null, then
        // false. The method returns only when a context is present and excludes WiringElements.
        if (!processingContext?.IsCategoryIncluded(
                ReportControlCategoryTypeOptions.WiringElements) ?? false) return;


        // Options without optional model info, and options in the Resi_RKService family, are
        // skipped. AddSignatureSeriesBaseUnit uses that family to choose its bracket instead.
        foreach (var availableOption in device.GetAvailableOptions())
        {

            if (availableOption.AvailableOptionalModelInfo != null &&
                 !availableOption.AvailableOptionalModelInfo.MatchesFamilyTypeInCategoryList(FamilyType.Resi_RKService))
            {
                // Skips the option that is the device's own FaceplateSystem part, which the base
                // unit pass already covers. If the device has no such option, the id becomes 0 and
                // no option is skipped.
                if ((device.ModelInfo.GetAvailableOptionModelInfoId(AvailableOptionalModelType.FaceplateSystem) ?? 0) != availableOption.AvailableOptionalModelInfo.Id)
                {

                    // required for ProductKit behavior
                    // coded for all products 
                    if (!device.IsPalladiomThermostat)
                    {
                        // The option is flagged as a dependant product and always goes to
                        // WiringElements, whatever its own family.
                        itemAdder.CreateItemDto(device,
                        BuildSharedDto(device, availableOption.GetBelridorModelNumberBaseForAvailableOption(),
                      availableOption.AvailableOptionalModelInfo, ReportControlCategoryTypeOptions.WiringElements, isDependantProduct: true));
                    }

                    // Wiring items linked to the option are still added for Palladiom thermostats,
                    // even though the option line itself is left out for them.
                    foreach (var lineItemId in availableOption.AvailableOptionalModelInfo.AssociatedLineItems)
                    {
                        // Each linked item picks its own category, so it can fall outside
                        // WiringElements.
                        AddAssociatedLineItem(device, itemAdder, lineItemId, processingContext);
                    }
                }
            }
        }
    }
    #endregion

    #region AddControlStationDevice Section

    /// <summary>Adds Control station device and dependant products(Faceplates, Trims,ModelAppearance Types like Back box, Picows,etc) to a report item adder.</summary>
    /// <param name="csd">The control station device that is being added to the report</param>
    private static void AddBaseUnit(ControlStationDevice csd, IItemAdder itemAdder,
        ProcessingContext processingContext)
    {
        // add HW Base Unit
        var baseUnitAdded = AddHWSeeTouchEuroBaseUnit(csd, itemAdder, processingContext) || AddSeeTouchEuroBaseUnit(csd, itemAdder, processingContext) || AddPalladiomKeypadBaseUnit(csd, itemAdder, processingContext) || AddCustomQSKeypadBaseUnit(csd, itemAdder, processingContext);

        // The chained call above uses ||, so only the first matching base-unit adder runs. A
        // matching adder returns true even when CanAddDevice stops it from adding anything, which
        // still blocks the later adders. The Aviena and Signature adders run after the chain,
        // whatever it returned.
        AddAvienaKeypad(csd, itemAdder, processingContext);
        AddSignatureSeriesBaseUnit(csd, itemAdder, processingContext);
    }

    private static bool AddHWSeeTouchEuroBaseUnit(ControlStationDevice csd, IItemAdder itemAdder,
    ProcessingContext processingContext)
    {
        // Hospitality_QS devices take this path before the international keypad check, so they
        // never reach AddSeeTouchEuroBaseUnit.
        if (csd.ModelInfo.MatchesFamilyTypeInCategoryList(FamilyType.Hospitality_QS))
        {
            // The first id is used when the model has an IR button, the second when it does not.
            AddSeeTouchEuroBaseUnitHelper(csd, itemAdder, processingContext, 3323, 3322);
            return true;
        }

        return false;
    }

    private static bool AddSeeTouchEuroBaseUnit(ControlStationDevice csd, IItemAdder itemAdder,
    ProcessingContext processingContext)
    {
        // Custom QS keypads are left for AddCustomQSKeypadBaseUnit further along the chain.
        if (!csd.DeviceClassType.IsInternationalKeypad() || csd.IsCustomQSKeypad)
        {
            return false;
        }

        AddSeeTouchEuroBaseUnitHelper(csd, itemAdder, processingContext, 2470, 2469);
        return true;
    }

    private static bool AddPalladiomKeypadBaseUnit(ControlStationDevice csd, IItemAdder itemAdder,
    ProcessingContext processingContext)
    {
        if (!csd.ModelInfo.IsPalladiomKeypad())
        {
            return false;
        }
        if (!CanAddDevice(csd, processingContext))
        {
            return true;
        }
        var controlStation = csd.BelridorParent as ControlStation;
        // Pre-engraved is true either when the product type allows only pre-engraved Palladiom
        // models or when the device is ordered with the Engraving style.
        var isPreEngraved = GulliverConfiguration.Instance.ProductType.SupportsPreEngravedPalladiomModelsOnly() || // for QS & Radio Ra3 only pre-engraved Palladiom model numbers are available.
                            csd.GetEngravingOrderStyle() == EngravingOrderStyle.Engraving;  // E0S defines the situation where the actual Palladiom is being ordered/installed only and is only supported for Homeworks.
        // Either the whole keypad is one line under the device's model number, or the line is
        // built from the FaceplateSystem base unit model.
        if (ReportUtilities.CanAddPalladiomAsFullUnit(controlStation))
        {
            var modelNumber = FaceplateCalculator.AppendEngravingSuffixForPalladiomModels(isPreEngraved, csd.BelridorModelNumber);

            // For pre-engraved Palladiom keypad the description should include the appropriate engraving suffix
            var modelDescription = csd.ModelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo);
            var productType = GulliverConfiguration.Instance.ProductType;
            // The engraved suffix is appended to the description only when the unit is
            // pre-engraved and the product type is Quantum Resi or RadioRa3. For example, a
            // pre-engraved keypad in another product type keeps the plain model description.
            if ((isPreEngraved && productType.IsQuantumResiOrRadioRa3()))
            {
                // The engraved word is looked up first and then inserted into the localized format
                // string; the result goes after the description, separated by a space.
                modelDescription = $"{modelDescription} {BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)engravedSuffixFormatterStringId, BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)engravedStringId))}";
            }
            itemAdder.CreateItemDto(csd,
            BuildSharedDto(csd, modelNumber, csd.ModelInfo,
                   ProcessorManagerHelper.GetControlCategory(csd.ModelInfo, processingContext),
                   modelDescription, csd.ColorInfo));

        }
        else
        {
            // The device's ModelInfo stays on the line item, but the model number and description
            // come from the FaceplateSystem option model.
            var baseUnitModelInfo = csd.ModelInfo.GetAvailableOptionModelInfo(AvailableOptionalModelType.FaceplateSystem);
            // Need to use the standard engraving Palladiom keypad for Standard Engraving FaceplateStructure. 
            var modelNumber = csd.ModelInfo.IsStandardEngravingPalladiomKeypad()
               ? baseUnitModelInfo.BelridorModelNumberBase
               : FaceplateCalculator.GetBaseUnitModelNumber(baseUnitModelInfo, isPreEngraved, csd.ColorInfo);
            // For non-pre-engraved Palladiom keypads the description should use the Faceplate system description
            var description = baseUnitModelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo);
            itemAdder.CreateItemDto(csd,
            BuildSharedDto(csd, modelNumber, csd.ModelInfo,
                   ProcessorManagerHelper.GetControlCategory(csd.ModelInfo, processingContext), description, csd.ColorInfo));
        }
        // Returns true even when no item was added, which ends the base-unit chain.
        return true;
    }

    private static void AddAvienaKeypad(ControlStationDevice csd, IItemAdder itemAdder,
    ProcessingContext processingContext)
    {
        // The model number and description come from localized strings, not from the device's
        // model info; only the category and color come from the device.
        if (csd.IsAvienaKeypad && CanAddDevice(csd, processingContext))
        {
           itemAdder.CreateItemDto(csd,
            BuildSharedDto(csd, BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)avienaModelNumberStringId), csd.ModelInfo,
                   ProcessorManagerHelper.GetControlCategory(csd.ModelInfo, processingContext),
                   BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)avienaDescriptionStringId), colorInfo: csd.ColorInfo));
        }
    }

    private static bool AddCustomQSKeypadBaseUnit(ControlStationDevice csd, IItemAdder itemAdder,
    ProcessingContext processingContext)
    {
        if (!csd.IsCustomQSKeypad)
        {
            return false;
        }

        if (CanAddDevice(csd, processingContext))
        {
            // The base unit id comes from ReportUtilities. Its model number and description are
            // used, while the line keeps the keypad's ModelInfo and has no color.
            var baseUnitModelInfo = ModelInfoController.GetController().GetModelInfo(ReportUtilities.GetBaseUnitModelInfoIDForKeypad(csd));
            itemAdder.CreateItemDto(csd,
                BuildSharedDto(csd, baseUnitModelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo), csd.ModelInfo,
                   ProcessorManagerHelper.GetControlCategory(csd.ModelInfo, processingContext), baseUnitModelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo)));
        }
        return true;
    }

    private static void AddSignatureSeriesBaseUnit(ControlStationDevice csd, IItemAdder itemAdder,
    ProcessingContext processingContext)
    {
        // Runs only for Quantum Resi or RadioRa3 product types and for devices in the
        // Resi_RKService family.
        if (!GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() ||
              !csd.ModelInfo.MatchesFamilyTypeInCategoryList(FamilyType.Resi_RKService))
        {
            return;
        }
        if (!CanAddDevice(csd, processingContext))
        {
            return;
        }
        var baseUnitModelInfo = ModelInfoController.GetController().GetModelInfo(2870); // Devices that are use universal bracket hardware
        // Any child option in the Resi_RKService family switches the base unit to the second
        // model. With no such option, the default chosen above is kept.
        if (csd.ChildAvailableOptions.Any(availableOption => availableOption.AvailableOptionalModelInfo?.MatchesFamilyTypeInCategoryList(FamilyType.Resi_RKService) == true))
        {
            baseUnitModelInfo = ModelInfoController.GetController().GetModelInfo(2869);  // All other devices
        }
        // The line carries the base unit's ModelInfo with no description or color. Its category
        // still comes from the device's model.
        itemAdder.CreateItemDto(csd,
            BuildSharedDto(csd, baseUnitModelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo), baseUnitModelInfo,
               ProcessorManagerHelper.GetControlCategory(csd.ModelInfo, processingContext), null, null));

    }

    // add the SPEC form control station device
    private void AddControlStationDevice(ControlStationDevice csd, IItemAdder itemAdder,
        ProcessingContext processingContext)
    {
        // these devices are dependant on the Control Stations Base Unit so don't need to add them here
        // these devices are excluded in historical reports for specific reasons, but were always included in the DMC
        if (csd.ModelInfo.IsModelVirtual ||
                (csd.Sensor != null && !csd.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsValidForBom()))
        {
            // Virtual models and sensor-bearing device types that fail IsValidForBom get no line
            // of their own here. Their options and base unit were still handled by the earlier
            // passes.
            return;
        }

        if (processingContext != null)
        {
            // we are in dmc mode, add to the package calculator and return
            // see if the device goes in its own ProductKit (System tabs for Quantum) or in quantum select package
            if (processingContext.AddedQuantumSelectPackageType != null)
            {
                // When the calculator accepts the model, the device is counted only inside the
                // package and gets no line item or linked wiring items. A rejected model falls
                // through to normal processing.
                if (dmc.AddToPackageCalculator(csd.ModelInfo, csd.DeviceColor, (RentaTiawareLicenseType)processingContext.AddedQuantumSelectPackageType))
                {
                    return;
                }
            }
        }

        // A device ganged with a QS slider is skipped only at SortOrder 1, so a gang adds the
        // device once.
        if (ReportUtilities.IsDeviceAddedInDifferentCategory(csd.ModelInfo) ||
            (csd.IsGangedWithQSSlider && csd.SortOrder == 1))
        {
            return;
        }

        if (!CanAddDevice(csd, processingContext))
        {
            return;
        }
        // The override carries separate BOM and quote descriptions, and flow-dependant adders use
        // it to choose the text for the report.
        var (modelNumber, description) = GetModelNumberAndDescriptionForAddControlStationDevice(csd);
        var flowDependantProperties = new SharedDtoFlowDependantOverride { DescriptionOverride = description };
        // add control station base unit
        if (csd.ModelInfo.ControlStationDeviceInfo.IsQSGrafikEye)
        {
            // GrafikEye devices use a plain item with no description override and no linked wiring
            // items.
            itemAdder.CreateItemDto(csd,
                BuildSharedDto(csd, modelNumber, csd.ModelInfo, ProcessorManagerHelper.GetControlCategory(csd.ModelInfo, processingContext), null, csd.ColorInfo));
        }
        else if (csd.ModelInfo.ControlStationDeviceInfo.IsMomentarySwitch)
        {
            // momentary switches need to be added to both a control stations report and Motors and MotorControl products report.
            itemAdder.CreateFlowDependantItemDto(csd,
            BuildSharedDto(csd, modelNumber, csd.ModelInfo, ReportControlCategoryTypeOptions.MotorAndMotorControlComponents, null, csd.ColorInfo), flowDependantProperties);
        }
        else if (csd.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.Doorbell)
        {
            // Doorbells go straight to DoorbellComponents here, so they do not reach
            // AddControlStationDeviceAdditionalLogic.
            itemAdder.CreateFlowDependantItemDto(csd,
                BuildSharedDto(csd, modelNumber, csd.ModelInfo, ReportControlCategoryTypeOptions.DoorbellComponents, null, csd.ColorInfo), flowDependantProperties);
        }
        else
        {
            // All other device types get both their own line and their linked items from the
            // helper.
            AddControlStationDeviceAdditionalLogic(csd, itemAdder, modelNumber, flowDependantProperties, processingContext);
        }
    }

    private static void AddControlStationDeviceAdditionalLogic(ControlStationDevice csd, IItemAdder itemAdder, string modelNumber, SharedDtoFlowDependantOverride flowDependantProperties, ProcessingContext processingContext)
    {
        // The device line is left out only when the finish is DevicePaint and the faceplate system
        // is Boost together. Linked items below are still added in that case.
        if (csd.ColorFinish != ColorFinish.DevicePaint || csd.FaceplateSystemInfo.FaceplateSystem != FaceplateSystem.Boost)
        {
            // Palladiom and Aviena keypads already got their line from the base-unit pass, so
            // adding them here would count them twice.
            if (!csd.IsPalladiomKeypad && !csd.IsAvienaKeypad)
            {
                // Only add Picos to the Control category for non Hospitality products or when the report is grouped by Control Type.
                if (!(csd.ModelAppearance is ModelAppearanceType.PicoKits picoKit && picoKit.IsHospitalityPico()) || processingContext == null || processingContext.ReportGroupByOption != ReportGroupBy.ControlType)
                {
                    // A hospitality Pico is skipped only when a context is present and the report
                    // is grouped by ControlType. With a null context or any other grouping it is
                    // added.
                    itemAdder.CreateFlowDependantItemDto(csd,
                         BuildSharedDto(csd, modelNumber, csd.ModelInfo,
                                          ProcessorManagerHelper.GetControlCategory(csd.ModelInfo, processingContext),
                                          null, csd.ColorInfo), flowDependantProperties);
                }
            }
        }

        // Only one voltage-matched linked item is added. It is the first whose VoltageTypes shares
        // at least one flag bit with the target voltage, tested with a bitwise AND against zero.
        if (csd.ModelInfo.ControlStationDeviceInfo?.ControlStationDeviceType == ControlStationDeviceType.Doorbell)
        {
            // get the voltage from the connected zone
            var zone = csd.GetAssignedZones()?.FirstOrDefault();
            uint modelInfoId;
            // The target voltage is the first switch leg of the first assigned zone. With no
            // assigned zone, the project's most common voltage is used instead.
            if (zone != null)
            {
                modelInfoId = csd.ModelInfo.AssociatedLineItems.FirstOrDefault(mi =>
                    ((ModelInfoController.GetController().GetModelInfo(mi).VoltageTypes & zone.GetAssignedSwitchLegs().First().Voltage) != 0));
            }
            else
            {
                modelInfoId = csd.ModelInfo.AssociatedLineItems.FirstOrDefault(mi =>
                    ((ModelInfoController.GetController().GetModelInfo(mi).VoltageTypes & Project.Fetch().MostCommonVoltage) != 0));
            }

            // FirstOrDefault gives 0 when no linked item matches the voltage; in that case nothing
            // is added.
            if (modelInfoId != default)
            {
                AddAssociatedLineItem(csd, itemAdder, modelInfoId, processingContext);
            }
        }
        else if (!csd.ModelInfo.IsArchitecturalReceptacle())
        {
            // Architectural receptacles get no linked items; every other device gets all of its
            // linked items in list order.
            foreach (uint modelInfoId in csd.ModelInfo.AssociatedLineItems)
            {
                AddAssociatedLineItem(csd, itemAdder, modelInfoId, processingContext);
            }
        }
    }
    #endregion

    #region Methods
    private static bool CanAddDevice(ControlStationDevice csd, ProcessingContext processingContext)
    {
        // A null context always allows the device. Otherwise ReportUtilities decides from the
        // selected category and its family-type map.
        return processingContext == null ||
                   ReportUtilities.CanAddDevice(csd, processingContext.SelectedReportControlCategoryTypeOption,
                       processingContext.ControlCategoryToFamilyType);
    }

    private static (string, SharedDtoDescriptionOverride) GetModelNumberAndDescriptionForAddControlStationDevice(ControlStationDevice csd)
    {
        // The second argument chooses the variant: true gives the model number and BOM
        // description, false gives the quote description.
        var (modelNumber, description) = ReportUtilities.FillModelNumberAndDescriptionForControlStationDevice(csd, true);
        var qttDescription = "";
        // Only custom devices and custom QS keypads get a quote description; for all others it
        // stays empty.
        if (csd.IsCustomDevice || csd.IsCustomQSKeypad)
        {
            (_, qttDescription) = ReportUtilities.FillModelNumberAndDescriptionForControlStationDevice(csd, false);
        }
        SharedDtoDescriptionOverride descriptionOverride = new()
        {
            BomDescription = description,
            QuoteDescription = qttDescription
        };
        return (modelNumber, descriptionOverride);
    }

    private static SharedDto BuildSharedDto(
    ControlStationDevice controlStationDevice,
    string modelNumber,
    Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo,
    ReportControlCategoryTypeOptions reportControlCategoryTypeOption,
    string description = null,
    ColorInfo colorInfo = null,
    bool isDependantProduct = false)
    {
        // Quantity is the enclosing Area's MultiplierCount, so every item added for one device
        // uses the same count. For example, an area multiplier of 3 makes the device, its base
        // unit and each wiring item quantity 3.
        var sharedDto = new SharedDto
        {
            ModelNumber = modelNumber,
            ModelInfo = modelInfo,
            Category = reportControlCategoryTypeOption,
            Quantity = ((Area)controlStationDevice.GetAncestorObject(ObjectType.Area)).MultiplierCount,
            Description = description,
            ColorInfo = colorInfo,
            Qtt = new QttDto
            {
                IsDependentProduct = isDependantProduct,
                IsQttSpecific = controlStationDevice.IsCustomDevice || controlStationDevice.IsCustomQSKeypad
            }
        };

        return sharedDto;
    }

    private static void AddAssociatedLineItem(ControlStationDevice csd, IItemAdder itemAdder, uint modelInfoId, ProcessingContext processingContext)
    {
        // The category defaults to WiringElements and is replaced only when the item's first
        // family type is set.
        var lineItemModelInfo = ModelInfo.Fetch(modelInfoId);
        var reportControlCategoryTypeOption = ReportControlCategoryTypeOptions.WiringElements;
        if (lineItemModelInfo.FamilyCategoryInfoList.Count > 0 && lineItemModelInfo.FamilyCategoryInfoList[0].FamilyType != FamilyType.UnSet)
        {
            //shortcircuiting if query in product category fails
            reportControlCategoryTypeOption = BomControlCategoryFamilyTypesMapInfo.ControlCategoryToFamilyTypesMap
                .FirstOrDefault(a => a.Value.Contains(lineItemModelInfo.FamilyCategoryInfoList[0].FamilyType)).Key;

            // no match found
            if (reportControlCategoryTypeOption == ReportControlCategoryTypeOptions.NoOptionSelected)
                reportControlCategoryTypeOption = ReportControlCategoryTypeOptions.WiringElements;
        }

        // A null context includes every category; otherwise the item is dropped when its resolved
        // category is excluded.
        if (processingContext?.IsCategoryIncluded(reportControlCategoryTypeOption) ?? true)
        {
            // Linked items are always flagged as dependant products and have no description or
            // color.
            itemAdder.CreateItemDto(csd,
            BuildSharedDto(csd, lineItemModelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo),
                   lineItemModelInfo, reportControlCategoryTypeOption, isDependantProduct: true));
        }
    }

    private static void AddSeeTouchEuroBaseUnitHelper(ControlStationDevice csd, IItemAdder itemAdder,
    ProcessingContext processingContext, uint baseUnitWithIridId, uint baseUnitWithoutIridId)
    {
        if (!CanAddDevice(csd, processingContext))
        {
            return;
        }
        // HasIRButton on the device model chooses which of the two ids supplied by the caller is
        // looked up.
        var baseUnitModelInfo = csd.ModelInfo.HasIRButton ? ModelInfoController.GetController().GetModelInfo(baseUnitWithIridId) : ModelInfoController.GetController().GetModelInfo(baseUnitWithoutIridId);
        itemAdder.CreateItemDto(csd,
            BuildSharedDto(csd, baseUnitModelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo), baseUnitModelInfo,
               ProcessorManagerHelper.GetControlCategory(csd.ModelInfo, processingContext)));
    }
    #endregion Methods

}
