/*
 * Converts an included control station device into export line items. Its available options come
 * first. If the filter allows the device line, the device's model number follows, then any
 * accessory products. The model number comes either from Palladiom-specific faceplate logic or
 * from the report utilities. Accessories follow a fixed priority: a base unit if one applies,
 * otherwise a voltage-matched item for Diva dimmer and vent devices, otherwise every associated
 * line item unless the device is an architectural receptacle. Each accessory line is tagged
 * "Accessory".
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Quote.Common;

namespace Belridor.Gulliver.MyProjectsImportExport
{
    public class MyProjectControlStationDeviceDataService : MyProjectLineItemInstanceDataServiceBase, IMyProjectLineItemInstanceDataService
    {
        private readonly IControlStationDeviceDataFilter controlStationDeviceDataFilter;

        private MyProjectControlStationDeviceDataService(IControlStationDeviceDataFilter controlStationDeviceDataFilter)
        {
            this.controlStationDeviceDataFilter = controlStationDeviceDataFilter;
        }

        public IEnumerable<MyProjectExportLineItemDto> GetLineItemInstanceDto(IMyProjectSyncable myProjectSyncableObject)
        {
            List<MyProjectExportLineItemDto> lineItems = [];
            if (myProjectSyncableObject is ControlStationDevice controlStationDevice &&
                controlStationDeviceDataFilter.IsIncluded(controlStationDevice))
            {
                // Options are added even when CanAddDeviceLineItem rejects the device, so a device
                // can contribute option lines without its own line or accessories.
                lineItems.AddRange(AddAvailableOptions(controlStationDevice));
                if (controlStationDeviceDataFilter.CanAddDeviceLineItem(controlStationDevice))
                {
                    lineItems.Add(CreateLineItemDto(controlStationDevice, GetModelNumber(controlStationDevice)));
                    lineItems.AddRange(GetAdditionalProducts(controlStationDevice));
                }
            }
            return lineItems;
        }

        private string GetModelNumber(ControlStationDevice controlStationDevice)
        {
            string modelNumber;
            if (controlStationDevice.ModelInfo.IsPalladiomKeypad())
            {
                modelNumber = GetPalladiomKeypadModelNumber(controlStationDevice);
            }
            else
            {
                modelNumber = ReportUtilities.FillModelNumberAndDescriptionForControlStationDevice(controlStationDevice, false).Item1;
            }

            return modelNumber;
        }

        private string GetPalladiomKeypadModelNumber(ControlStationDevice controlStationDevice)
        {
            // The as-cast yields null when the parent is not a ControlStation, and
            // CanAddPalladiomAsFullUnit then receives that null.
            ControlStation controlStation = controlStationDevice.BelridorParent as ControlStation;
            bool showEngravingSuffix = controlStationDevice.GetEngravingOrderStyle() == EngravingOrderStyle.NonAlpha;
            string modelNumber = FaceplateCalculator.AppendEngravingSuffixForPalladiomModels(showEngravingSuffix, controlStationDevice.BelridorModelNumber);
            // By default the result is the keypad's own model number, with the engraving suffix
            // when the order style is NonAlpha. When the station cannot take the Palladiom as a
            // full unit, the faceplate option's base model number replaces it.
            // Non-standard-engraving keypads instead get a base unit number built from that
            // faceplate, the suffix flag and the device color.
            if (!ReportUtilities.CanAddPalladiomAsFullUnit(controlStation))
            {
                var faceplateModelInfo = controlStationDevice.ModelInfo.GetAvailableOptionModelInfo(AvailableOptionalModelType.EngravedFaceplate);
                modelNumber = faceplateModelInfo.BelridorModelNumberBase;
                if (!controlStationDevice.ModelInfo.IsStandardEngravingPalladiomKeypad())
                {
                    modelNumber = FaceplateCalculator.GetBaseUnitModelNumber(faceplateModelInfo, showEngravingSuffix, controlStationDevice.ColorInfo);
                }
            }

            return modelNumber;
        }

        private List<MyProjectExportLineItemDto> GetAdditionalProducts(ControlStationDevice controlStationDevice)
        {
            var lineItems = new List<MyProjectExportLineItemDto>();
            var baseUnitModelInfo = GetBaseUnitModelInfo(controlStationDevice);

            // The branches are exclusive, so a device with a base unit never also gets its
            // associated line items or a Diva voltage item.
            if (baseUnitModelInfo != null)
            {
                // Base Unit is an additional product
                lineItems.Add(CreateLineItemDto(controlStationDevice, baseUnitModelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo),
                                                      "Accessory"));
            }
        else if (controlStationDevice.ModelInfo.ControlStationDeviceInfo?.ControlStationDeviceType == ControlStationDeviceType.DivaDimmerAndVent)
                {
                    var lineItem = this.GetDivaDimmerLineItem(controlStationDevice);

                    if (lineItem != null)
                    {
                        lineItems.Add(lineItem);
                    }
                }
                else if (!controlStationDevice.ModelInfo.IsArchitecturalReceptacle())
                {
                    // Each associated ID becomes its own accessory line, so an empty list adds
                    // nothing.
                    foreach (var associatedLineItemId in controlStationDevice.ModelInfo.AssociatedLineItems)
                    {
                        lineItems.Add(CreateLineItemDto(controlStationDevice, ModelInfo.Fetch(associatedLineItemId).GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo), "Accessory"));
                    }
                }

            return lineItems;
        }

        private MyProjectExportLineItemDto GetDivaDimmerLineItem(ControlStationDevice controlStationDevice)
        {
            MyProjectExportLineItemDto lineItem = null;
            Zone zone = controlStationDevice.GetAssignedZones().FirstOrDefault();
            // The voltage comes from the first switch leg of the first assigned zone, or from the
            // project's most common voltage when no zone is assigned or that zone has no
            // switch legs.
            VoltageTypes voltage = zone?.GetAssignedSwitchLegs().FirstOrDefault()?.Voltage ?? Project.Fetch().MostCommonVoltage;

            // Picks the first associated item whose voltage flags share any bit with that voltage.
            // For example, flags with bits 1 and 2 set match a voltage with bit 2 set, because the
            // AND is non-zero.
            var associatedLineItemId = controlStationDevice.ModelInfo.AssociatedLineItems.FirstOrDefault(mi => (ModelInfoController.GetController().GetModelInfo(mi).VoltageTypes & voltage) != 0);

            // FirstOrDefault returns 0 when nothing matches, so 0 means no accessory, and the
            // method returns null, which the caller skips.
            if (associatedLineItemId != 0)
            {
                lineItem = CreateLineItemDto(controlStationDevice, ModelInfo.Fetch(associatedLineItemId).GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo), "Accessory");
            }

            return lineItem;
        }

        private ModelInfo GetBaseUnitModelInfo(ControlStationDevice controlStationDevice)
        {
            ModelInfo baseUnitModelInfo = null;
            // The checks run in a fixed order and the first that applies wins. For example, a
            // custom QS keypad whose first family is Signature Series gets the QS base unit, not
            // the Signature Series kit. Only the first family category is inspected, and Any()
            // guards that index on an empty list. A null result means the device has no base unit
            // line.
            if (controlStationDevice.ModelInfo.FamilyCategoryInfoList.Any() &&
                controlStationDevice.ModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.WirelessControlInterface)
            {
                baseUnitModelInfo = GetHWIBaseUnitModelInfo(controlStationDevice);
            }
            else if (controlStationDevice.DeviceClassType.IsInternationalKeypad() && !controlStationDevice.IsCustomQSKeypad)
            {
                baseUnitModelInfo = GetInternationalKeypadBaseUnitModelInfo(controlStationDevice);
            }
            else if (controlStationDevice.IsCustomQSKeypad)
            {
                baseUnitModelInfo = ModelInfoController.GetController()
                .GetModelInfo(ReportUtilities.GetBaseUnitModelInfoIDForKeypad(controlStationDevice));
            }
            else if (controlStationDevice.ModelInfo.FamilyCategoryInfoList.Any() && controlStationDevice.ModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.SignatureSeries)
            {
                baseUnitModelInfo = GetSignatureSeriesBaseUnitModelInfo(controlStationDevice);
            }
                
            return baseUnitModelInfo;
        }
        
        /// <summary>
        /// Scans the selected options for one whose first family category is Signature Series.
        /// Options with no family categories are skipped by the Count check rather than indexed.
        /// </summary>
        private ModelInfo GetSignatureSeriesBaseUnitModelInfo(ControlStationDevice controlStationDevice)
        {
            // 2870 - The Palladiom Base Kit for Signature Series Device has Button Labels
            // 2869 - The Palladiom Base Kit for Signature Series Device does not have Button Labels
            if (!controlStationDevice.ObservableAvailableOptions.Any(modelInfo => modelInfo.AvailableOptionalModelInfo.FamilyCategoryInfoList.Count > 0 && modelInfo.AvailableOptionalModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.SignatureSeries))
                return ModelInfoController.GetController().GetModelInfo(2870u);
            else
                return ModelInfoController.GetController().GetModelInfo(2869u);
        }

        /// <summary>
        /// Returns one of two fixed model infos, chosen only by whether the device's model has an
        /// IR button.
        /// </summary>
        private ModelInfo GetHWIBaseUnitModelInfo(ControlStationDevice controlStationDevice)
        {
            if (!controlStationDevice.ModelInfo.HasIRButton)
                return ModelInfoController.GetController().GetModelInfo(3322u);
            else
                return ModelInfoController.GetController().GetModelInfo(3323u);
        }

        /// <summary>
        /// Makes the same IR-button choice as the wireless interface case, between a different pair
        /// of fixed model infos.
        /// </summary>
        private ModelInfo GetInternationalKeypadBaseUnitModelInfo(ControlStationDevice controlStationDevice)
        {
            if (!controlStationDevice.ModelInfo.HasIRButton)
                return ModelInfoController.GetController().GetModelInfo(2469u);
            else
                return ModelInfoController.GetController().GetModelInfo(2470u);
        }
    }
}
