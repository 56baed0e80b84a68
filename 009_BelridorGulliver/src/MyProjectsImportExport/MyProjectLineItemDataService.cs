/*
 * Exports a generic line item that passes the cloud data filter and whose model
 * ReportUtilities.CanAddLegacyDevice accepts. When the model's available options must be shown,
 * each option becomes an entry in place of the item itself; otherwise one entry carries the item's
 * model number. Other objects and other property types yield an empty list.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Quote.Common;

namespace Belridor.Gulliver.MyProjectsImportExport
{
    public class MyProjectLineItemDataService : MyProjectLineItemInstanceDataServiceBase, IMyProjectLineItemInstanceDataService
    {
        private readonly IBelridorCloudDataFilter<LineItem> lineItemDataFilter;

        private MyProjectLineItemDataService(IBelridorCloudDataFilter<LineItem> lineItemDataFilter)
        {
            this.lineItemDataFilter = lineItemDataFilter;
        }

        public IEnumerable<MyProjectExportLineItemDto> GetLineItemInstanceDto(IMyProjectSyncable myProjectSyncableObject)
        {
            var lineItemDtos = new List<MyProjectExportLineItemDto>();
            // Only LineItem objects the filter includes go on; the result is never null.
            if (myProjectSyncableObject is LineItem lineItem && lineItemDataFilter.IsIncluded(lineItem))
            {
                lineItemDtos.AddRange(CreateLineItemDto(lineItem));
            }

            return lineItemDtos;
        }

        private IEnumerable<MyProjectExportLineItemDto> CreateLineItemDto(LineItem lineItem)
        {
            var lineItemDtos = new List<MyProjectExportLineItemDto>();
            // Both conditions must hold; a non-generic line item gives nothing even if its model
            // could be added.
            if (lineItem.LineItemPropertiesType == LineItemPropertiesType.Generic && ReportUtilities.CanAddLegacyDevice(lineItem.ModelInfo))
            {
                if (ReportUtilities.AvailableOptionsNeedToBeShown(lineItem.ModelInfo))
                {
                    lineItemDtos.AddRange(GetAvailableOptionsLineItems(lineItem));
                }
                else
                {
                    lineItemDtos.Add(CreateLineItemDto(lineItem, DomainUtilityFunctions.GetModelNumber(lineItem)));
                }
            }

            return lineItemDtos;
        }

        private IEnumerable<MyProjectExportLineItemDto> GetAvailableOptionsLineItems(LineItem lineItem)
        {
            var lineItemDtos = new List<MyProjectExportLineItemDto>();
            // The null-conditional chain yields an empty list when the item or its model info is
            // null; each option is resolved by id and exported under the line item's name and
            // area.
            lineItem?.ModelInfo?.AllAvailableOptionalModelInfoList.ToList().ForEach(availableOption =>
            {
                var modelInfo = ModelInfoController.GetController().GetModelInfo(availableOption.AvailableOptionalModelInfoId);
                lineItemDtos.Add(CreateLineItemDto(lineItem, modelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo)));
            });

            return lineItemDtos;
        }
    }
}
