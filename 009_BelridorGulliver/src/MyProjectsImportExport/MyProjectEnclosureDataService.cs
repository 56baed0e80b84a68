/*
 * Exports an enclosure as cloud line entries. An enclosure that passes the cloud data filter
 * becomes one of three things: one entry per available option, one entry for its own model number,
 * or, for a third-party enclosure, entries for its HVAC device and that device's accessories. One
 * entry per associated line item id of its model follows in every case. GetLineItemInstanceDto is
 * the entry point and returns an empty list for any other object. Every entry is built through the
 * base class CreateLineItemDto, so each one also updates the item-id map of the object it is
 * attached to.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Quote.Common;

namespace Belridor.Gulliver.MyProjectsImportExport
{
    public class MyProjectEnclosureDataService : MyProjectLineItemInstanceDataServiceBase, IMyProjectLineItemInstanceDataService
    {
        private readonly IBelridorCloudDataFilter<Enclosure> enclosureDataFilter;

        private MyProjectEnclosureDataService(IBelridorCloudDataFilter<Enclosure> enclosureDataFilter)
        {
            this.enclosureDataFilter = enclosureDataFilter;
        }

        public IEnumerable<MyProjectExportLineItemDto> GetLineItemInstanceDto(IMyProjectSyncable myProjectSyncableObject)
        {
            var lineItemDtos = new List<MyProjectExportLineItemDto>();
            // Objects of any other type, and enclosures the filter rejects, yield an empty list;
            // the result is never null.
            if (myProjectSyncableObject is Enclosure enclosure && enclosureDataFilter.IsIncluded(enclosure))
            {
                lineItemDtos.AddRange(CreateEnclosureLineItemDtos(enclosure));
            }

            return lineItemDtos;
        }

        private IEnumerable<MyProjectExportLineItemDto> CreateEnclosureLineItemDtos(Enclosure enclosure)
        {
            var lineItemDtos = new List<MyProjectExportLineItemDto>();
            // An enclosure added automatically with a load is exported only if its fixture
            // controller is visible in the report; every other enclosure always goes on.
            if (!enclosure.IsAutoAddedWithLoad || ReportUtilities.IsFixtureControllerVisibleInReport(enclosure.ModelInfo))
            {
                if (enclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.ThirdPartyEnclosure)
                {
                    lineItemDtos.AddRange(GetThirdPartyDeviceLineItems(enclosure));
                }
                else if (ReportUtilities.AvailableOptionsNeedToBeShown(enclosure.ModelInfo))
                {
                    // In this branch the enclosure's own model number is not exported; each
                    // available option, resolved by id through the model info controller, gives
                    // one entry named and placed like the enclosure.
                    enclosure.ModelInfo.AllAvailableOptionalModelInfoList.ToList().ForEach(availableOption =>
                    {
                        var modelInfo = ModelInfoController.GetController().GetModelInfo(availableOption.AvailableOptionalModelInfoId);
                        lineItemDtos.Add(CreateLineItemDto(enclosure, modelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo)));
                    });
                }
                else
                {
                    lineItemDtos.Add(CreateLineItemDto(enclosure, GetModelNumberOfEnclosure(enclosure)));
                }

                // Runs after whichever branch was taken, so associated items follow the
                // enclosure's entries in all three cases, with no per-item check.
                lineItemDtos.AddRange(GetAssociatedLineItems(enclosure));
            }

            return lineItemDtos;
        }
        
        private List<MyProjectExportLineItemDto> GetThirdPartyDeviceLineItems(Enclosure enclosure)
        {
            var lineItemDtos = new List<MyProjectExportLineItemDto>();
            // Only the first enclosure device is examined; if it is not a ThirdPartyDevice or has
            // no HVAC model info id, this method returns an empty list.
            if (enclosure.ObservableEnclosureDevices[0] is ThirdPartyDevice device)
            {
                if (ReportUtilities.GetThirdPartyHVACDeviceModelInfoId(device).HasValue)
                {
                    lineItemDtos.Add(CreateLineItemDto(enclosure, ReportUtilities.GetThirdPartyHVACFullModelNumber(device)));
                    foreach(var accessoryModelInfo in ReportUtilities.GetAccessoriesOfThirdPartyDevice(device))
                    {
                        // Accessories are attached to the device, not the enclosure, so their
                        // name, area and id map come from the device.
                        lineItemDtos.Add(CreateLineItemDto(device, accessoryModelInfo.BelridorModelNumberBase));
                    }
                }                
            }

            return lineItemDtos;
        }

        private List<MyProjectExportLineItemDto> GetAssociatedLineItems(Enclosure enclosure)
        {
            var associatedLineItems = new List<MyProjectExportLineItemDto>();
            foreach (var associatedLineItemModelId in enclosure.ModelInfo.AssociatedLineItems)
            {
                var belridorModelNumberBase = ModelInfo.Fetch(associatedLineItemModelId).GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo);
                associatedLineItems.Add(CreateLineItemDto(enclosure, belridorModelNumberBase));
            }

            return associatedLineItems;
        }

        private static string GetModelNumberOfEnclosure(Enclosure enclosure)
        {
            var modelNumber = ReportUtilities.GetBOMModelNumberOfEnclosure(enclosure);
            // Example: an auto-added enclosure with no power panel solution, a visible fixture
            // controller and the Fixtures control category exports its bare model number base;
            // failing any one of these conditions keeps the BOM model number.
            if (enclosure.PowerPanelModelSolution is null && enclosure.IsAutoAddedWithLoad && ReportUtilities.IsFixtureControllerVisibleInReport(enclosure.ModelInfo) && ReportUtilities.GetControlCategoryForAutoAddedDevice(enclosure.ModelInfo) == ReportControlCategoryTypeOptions.Fixtures)
            {
                modelNumber = enclosure.ModelInfo.BelridorModelNumberBase;
            }

            return modelNumber;
        }
    }
}
