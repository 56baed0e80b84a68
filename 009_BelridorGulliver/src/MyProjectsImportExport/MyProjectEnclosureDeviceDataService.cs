/*
 * Exports an enclosure device whose model ReportUtilities.CanAddLegacyDevice accepts. Its
 * available options come first, through the base class. Then, only if the cloud data filter
 * includes the device, come an entry for its own model number, one for a transformer model when
 * the device reports one, and accessory entries for associated line items. Any other object yields
 * an empty list.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Quote.Common;

namespace Belridor.Gulliver.MyProjectsImportExport
{
    public class MyProjectEnclosureDeviceDataService : MyProjectLineItemInstanceDataServiceBase, IMyProjectLineItemInstanceDataService
    {
        private readonly IBelridorCloudDataFilter<EnclosureDevice> enclosureDeviceDataFilter;
        private MyProjectEnclosureDeviceDataService(IBelridorCloudDataFilter<EnclosureDevice> enclosureDeviceDataFilter)
        {
            this.enclosureDeviceDataFilter = enclosureDeviceDataFilter;
        }

        public IEnumerable<MyProjectExportLineItemDto> GetLineItemInstanceDto(IMyProjectSyncable myProjectSyncableObject)
        {
            var lineItemDtos = new List<MyProjectExportLineItemDto>();
            // No filter check happens here; the filter is applied inside
            // CreateEnclosureDeviceLineItemDtos.
            if (myProjectSyncableObject is EnclosureDevice enclosureDevice)
            {
                lineItemDtos.AddRange(CreateEnclosureDeviceLineItemDtos(enclosureDevice));
            }

            return lineItemDtos;
        }

        private IEnumerable<MyProjectExportLineItemDto> CreateEnclosureDeviceLineItemDtos(EnclosureDevice enclosureDevice)
        {
            var lineItemDtos = new List<MyProjectExportLineItemDto>();
            if (enclosureDevice != null && ReportUtilities.CanAddLegacyDevice(enclosureDevice.ModelInfo))
            {
                // Options are added before the filter check, so they are exported even when the
                // device itself is filtered out.
                lineItemDtos.AddRange(AddAvailableOptions(enclosureDevice));

                if (enclosureDeviceDataFilter.IsIncluded(enclosureDevice))
                {
                    var modelNumber = GetModelNumber(enclosureDevice);
                    lineItemDtos.Add(CreateLineItemDto(enclosureDevice, modelNumber));
                    // GetTransformerModelIfRequired returns null when no extra model applies;
                    // otherwise that model's number base becomes one more entry.
                    var fadeModuleModelInfo = enclosureDevice.GetTransformerModelIfRequired();
                    if (fadeModuleModelInfo != null)
                    {
                        lineItemDtos.Add(CreateLineItemDto(enclosureDevice, fadeModuleModelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo)));
                    }
                    lineItemDtos.AddRange(GetAssociatedLineItems(enclosureDevice));
                }
            }
            return lineItemDtos;
        }

        private List<MyProjectExportLineItemDto> GetAssociatedLineItems(EnclosureDevice enclosureDevice)
        {
            var associatedLineItems = new List<MyProjectExportLineItemDto>();
            foreach (var associatedLineItemModelId in enclosureDevice.ModelInfo.AssociatedLineItems)
            {
                var accessoryModelInfo = ModelInfo.Fetch(associatedLineItemModelId);
                // Each associated item is checked against the device, unlike the enclosure
                // service, which exports every associated item; accepted ones are named Accessory.
                if (ReportUtilities.IncludeAssociatedLineItems(enclosureDevice, accessoryModelInfo))
                {
                    var belridorModelNumberBase = accessoryModelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo);
                    associatedLineItems.Add(CreateLineItemDto(enclosureDevice, belridorModelNumberBase, "Accessory"));
                }
            }

            return associatedLineItems;
        }

        private string GetModelNumber(EnclosureDevice enclosureDevice)
        {
            // Shade devices use their localized shade description as the model number, which then
            // also keys the device's item-id map.
            return enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsShadeEnclosureDevice()
                ? enclosureDevice.GetShadeDescription(ReportUtilities.ReportCultureInfo)
                : enclosureDevice.BelridorModelNumber;
        }
    }
}
