/*
 * Builds single export entries for the data services that derive from it. Each entry takes the
 * object's name, quantity 1, the area of its nearest Area ancestor, and an id looked up in the
 * object's item-id map by model number. After the id is read, the map is reset for that model
 * number, so building an entry also changes state on the domain object. AddAvailableOptions turns
 * a device's available options into Accessory entries, with a few exclusions.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.MyProjectsImportExport
{
    public abstract class MyProjectLineItemInstanceDataServiceBase
    {
        private const int DefaultQuantity = 1;
        protected MyProjectExportLineItemDto CreateLineItemDto(DomainObjectBase domainObject, string modelNumber)
        {
            MyProjectExportLineItemDto myProjectExportLineItemDto = new MyProjectExportLineItemDto
            {
                Name = domainObject.Name,
                ModelNumber = modelNumber,
                Quantity = DefaultQuantity,
                UID = (domainObject as IMyProjectSyncable)?.GetMyProjectItemsToDomainObjectMap().GetMyProjectObjectId(modelNumber).ToString(),
                Area = GetAreaDtoForLineItem(domainObject)
            };

            ResetMyProjectItemsToDomainObjectMap(domainObject, myProjectExportLineItemDto);
            return myProjectExportLineItemDto;
        }

        protected MyProjectExportLineItemDto CreateLineItemDto(DomainObjectBase domainObject, string modelNumber, string name)
        {
            var lineItemDto = CreateLineItemDto(domainObject, modelNumber);
            // Only the name changes; the map is keyed by model number, so the id is unaffected.
            lineItemDto.Name = name;

            return lineItemDto;
        }

        protected MyProjectExportRequestAreaDto GetAreaDtoForLineItem(DomainObjectBase domainObject)
        {
            var parentArea = GetParentArea(domainObject);
            return MyProjectExportServicesContainer.GetAreaDataService().GetAreaDto(parentArea);
        }

        protected List<MyProjectExportLineItemDto> AddAvailableOptions(DomainDeviceBase device)
        {
            var lineItemDtos = new List<MyProjectExportLineItemDto>();
            foreach (var availableOption in device.GetAvailableOptions())
            {
                // An option is skipped if it has no model info, if its first family category is
                // Arrays, or if it is the model's third-party contact option.
                if (availableOption.AvailableOptionalModelInfo != null &&
                    (availableOption.AvailableOptionalModelInfo.FamilyCategoryInfoList.Count == 0 ||
                     availableOption.AvailableOptionalModelInfo.FamilyCategoryInfoList[0].FamilyType != FamilyType.Arrays) &&
                    device.ModelInfo.GetAvailableOptionModelInfoId(AvailableOptionalModelType.ThirdPartyContact).GetValueOrDefault() !=
                    availableOption.AvailableOptionalModelInfo.Id)
                {
                    var belridorModelNumberBase = ReportUtilities.GetBelridorModelNumberBaseForAvailableOption(availableOption);
                    // Example: on a ControlStationDevice that is a Palladiom thermostat, a battery
                    // option is still listed and a non-battery option is not. The option's
                    // associated line items are listed in both cases, since the loop below runs
                    // regardless.
                    if (availableOption.AvailableOptionalModelInfo.FamilyCategoryInfoList.Count > 0 &&
                        availableOption.AvailableOptionalModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.Battery)
                    {
                        lineItemDtos.Add(CreateLineItemDto(device, belridorModelNumberBase, "Accessory"));
                    }
                    else if (!(device is ControlStationDevice) || !device.IsPalladiomThermostat)
                    {
                        lineItemDtos.Add(CreateLineItemDto(device, belridorModelNumberBase, "Accessory"));
                    }

                    foreach (var id in availableOption.AvailableOptionalModelInfo.AssociatedLineItems)
                    {
                        var belridorModelNumberBaseForAssociateLineItem = ModelInfo.Fetch(id).GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo);
                        lineItemDtos.Add(CreateLineItemDto(device, belridorModelNumberBaseForAssociateLineItem, "Accessory"));
                    }
                }
            }

            return lineItemDtos;
        }

        private Area GetParentArea(DomainObjectBase domainObject)
        {
            // Climbs BelridorParent one level per call and stops at the first Area, so a device
            // inside an enclosure inside an area gets that area.
            return !(domainObject.BelridorParent is Area) ? 
                GetParentArea(domainObject.BelridorParent) : 
                domainObject.BelridorParent as Area;
        }

        private void ResetMyProjectItemsToDomainObjectMap(DomainObjectBase domainObject, MyProjectExportLineItemDto myProjectExportLineItemDto)
        {
            if (domainObject is IMyProjectSyncable myProjectSyncableObject)
            {
                // Obsolete details are cleared against the UID just exported before the model
                // number is registered again with a null id.
                myProjectSyncableObject.GetMyProjectItemsToDomainObjectMap().ClearObsoleteMyProjectItemDetails(myProjectExportLineItemDto.UID);
                myProjectSyncableObject.GetMyProjectItemsToDomainObjectMap().AddMyProjectObjectId(null, myProjectExportLineItemDto.ModelNumber);
            }
        }
    }
}
