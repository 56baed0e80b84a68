/*
 * Builds the export rows for one area and, after import, writes the returned object ids back onto
 * the matching domain objects. GetLineItemsDto appends rows to a caller-owned list in a fixed
 * order (control stations, enclosures, switch legs, smart lamps, plain line items, sensors), and
 * each row's number is the list position it takes. Each row's number and device type are also
 * stored in the item map of the source object, keyed by model number. Control stations and
 * enclosures share a fresh group id with their child devices, so the children can be marked as
 * dependent products in the metadata. That metadata is written only when the merge feature flag is
 * on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Services.myProjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.MyProjectsImport.MyProjectsFetcher.DTO;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.MyProjectsImportExport.MyProjectsExportManagement;
namespace Belridor.Gulliver.MyProjectsImportExport
{
    /// <summary>
    /// Holds no instance state; every step reads and grows the list passed in, so numbers depend
    /// only on its current length.
    /// </summary>
    [BelridorLogging]
    public class MyProjectLineItemsListDataService : IMyProjectLineItemsListDataService
    {
        /// <summary>
        /// Gets the dto for the list of line items in the area. 
        /// This will also create empty row for vendor and blank
        /// </summary>
        /// <param name="area">given area</param>
        /// <param name="lineItemDtos">List of myProjectLineItem Dtos</param>
        /// <returns>List of dtos for line items</returns>
        public IEnumerable<MyProjectExportLineItemDto> GetLineItemsDto(Area area, List<MyProjectExportLineItemDto> lineItemDtos)
        {
            // Snapshot of the list length before this area is processed, used below to tell
            // whether any rows were added for the area.
            int count = lineItemDtos.Count;
            // The call order decides the numbering: each helper numbers its rows from the list
            // length it finds, so reordering these calls renumbers every row after the moved
            // group.
            CreateLineItemsForControlStation(area, lineItemDtos);
            CreateLineItemsForEnclosure(area, lineItemDtos);
            CreateLineItemsForSwitchLeg(area, lineItemDtos);
            CreateLineItemsForSmartLamp(area, lineItemDtos);
            CreateLineItemsForLineItem(area, lineItemDtos);
            CreateLineItemsForSensor(area, lineItemDtos);
            //This will make sure to add one item with no data(blank) if all mapping fail
            if (count == lineItemDtos.Count)
            {
                // Adds a row only when no helper added anything, so an area with nothing to export
                // still gets one numbered row, e.g. a list of 7 rows gets a blank row 8.
                lineItemDtos.Add(CreateEmptyLineItemDto(area, lineItemDtos.Count + 1));
            }
            // Returns the same list that was passed in, now holding the rows of earlier areas plus
            // this area's rows.
            return lineItemDtos;
        }

        /// <summary>
        /// Updates the myProjectObjectIds to line items after import. line item name and model number has to be unique
        /// </summary>
        /// <param name="unitItemInstanceDtos"></param>
        public void UpdateLineItems(IEnumerable<UnitItemInstanceDto> unitItemInstanceDtos)
        {
            Log.LogInformation("Update myProjectObjectIds for line items : Begin");
            // The helper is disposed after all DTOs are handled, so every lookup must happen
            // inside this block.
            using (var DOInstanceHelper = new LineItemDOUpdateHelper())
            {
                foreach (UnitItemInstanceDto lineItemDto in unitItemInstanceDtos)
                {
                    var myProjectSyncableObject = DOInstanceHelper.GetMyProjectSyncableObject(lineItemDto);
                    // DTOs that match no syncable object are skipped without a log entry.
                    if (!ReferenceEquals(myProjectSyncableObject, null))
                    {
                        UpdateLineItemUID(myProjectSyncableObject, lineItemDto);
                    }
                }
            }
            Log.LogInformation("Update myProjectObjectIds for line items : End");
        }

        #region Private Methods
        /// <summary>
        ///  Creates a blank row
        /// </summary>
        /// <param name="area">given area</param>
        /// <param name="lineNumber">given line Number</param>
        /// <returns>Returns a blank row</returns>
        private MyProjectExportLineItemDto CreateEmptyLineItemDto(Area area, int lineNumber)
        {
            // The blank row only has the area and number set; every other field keeps its default
            // value.
            var areaDto = MyProjectExportServicesContainer.GetAreaDataService().GetAreaDto(area);
            return new MyProjectExportLineItemDto
            {
                Area = areaDto,
                Number = lineNumber,
            };

        }

        /// <summary>
        /// Creates line items for control stations devices
        /// </summary>
        /// <param name="controlStation">given control station</param>
        /// <param name="lineItemDtos"></param>
        /// <param name="groupId"></param>
        private bool TryCreateLineItemsForControlStationDevice(ControlStation controlStation, List<MyProjectExportLineItemDto> lineItemDtos, Guid groupId)
        {
            var csdService = MyProjectExportServicesContainer.GetControlStationDeviceDataService();
            List<MyProjectExportLineItemDto> csdLineItemDtos = [];
            // Local counter so each device row can be numbered before any of them are added to the
            // shared list; they are added together later with AddRange.
            var count = lineItemDtos.Count;
            controlStation.GetControlStationDevices().ForEach(childCSD =>
            {
                csdService.GetLineItemInstanceDto(childCSD).ForEach(csdLineItemDto =>
                {
                    // Pre-increment gives the first device row the number Count+1: with 3 rows
                    // already in the list and two devices giving one row each, they become rows 4
                    // and 5. The device type is read from the first family category entry.
                    UpdateLineItemNumberAndDeviceType(++count, childCSD.GetMyProjectItemsToDomainObjectMap(),
                                                          csdLineItemDto, childCSD.BelridorModelNumber, childCSD.ModelInfo.FamilyCategoryInfoList[0].FamilyType.ToString());
                    string faceplateSystem = string.Empty;
                    // The faceplate system is only recorded for Pico devices; every other device
                    // passes an empty string into the metadata.
                    if (childCSD.ModelInfo.ControlStationDeviceInfo.IsPico)
                    {
                        faceplateSystem = childCSD.ModelInfo.ControlStationDeviceInfo?.FaceplateSystemInfo?.FaceplateSystem.ToString();
                    }
                    // Device rows are marked as dependent products of the control station through
                    // the shared group id.
                    AddMyProjectMetaData(csdLineItemDto, groupId, true, faceplateSystem);
                    csdLineItemDtos.Add(csdLineItemDto);
                });
            });
            // Names are adjusted with the control station name as a batch, before the rows join
            // the shared list.
            LineItemNameFormatter.ModifyName(csdLineItemDtos, controlStation.Name);
            lineItemDtos.AddRange(csdLineItemDtos);

            // Reports whether any device rows were added; the caller uses this to decide whether
            // the station's own rows are written at all.
            return csdLineItemDtos.Any() ? true : false;
        }

        /// <summary>
        /// Creates line items for control stations
        /// </summary>
        /// <param name="area">given area</param>
        /// <param name="lineItemDtos"></param>
        private void CreateLineItemsForControlStation(Area area, List<MyProjectExportLineItemDto> lineItemDtos)
        {
            var controlStationDataService = MyProjectExportServicesContainer.GetControlStationDataService();
            area.GetAllControlStations().ForEach(child_CS =>
            {
                // A new group id per control station ties the station row to the rows of its
                // devices.
                var groupId = Guid.NewGuid();
                // A control station whose devices produced no rows gets no rows of its own.
                if (TryCreateLineItemsForControlStationDevice(child_CS, lineItemDtos, groupId))
                {
                    controlStationDataService.GetLineItemInstanceDto(child_CS).ForEach(csLineItemDto =>
                    {
                        // The station row is numbered after its device rows because they are
                        // already in the list: following the example above, the station becomes
                        // row 6.
                        UpdateLineItemNumberAndDeviceType(lineItemDtos.Count + 1, child_CS.GetMyProjectItemsToDomainObjectMap(),
                               csLineItemDto, child_CS.BelridorModelNumber);
                        // The station itself is the non-dependent row of its group.
                        AddMyProjectMetaData(csLineItemDto, groupId, false);
                        lineItemDtos.Add(csLineItemDto);
                    });
                }
            });
        }

        /// <summary>
        /// Creates line items for enclosuredevices
        /// </summary>
        /// <param name="enclosure">given enclosure</param>
        /// <param name="lineItemDtos"></param>
        /// <param name="groupId"></param>
        private void CreateLineItemsForEnclosureDevice(Enclosure enclosure,
            List<MyProjectExportLineItemDto> lineItemDtos, Guid groupId)
        {
            var enclosureDeviceDataService = MyProjectExportServicesContainer.GetEnclosureDeviceDataService();
            List<MyProjectExportLineItemDto> eddLineItemDtos = [];
            // Same numbering scheme as for control station devices: the first device row gets the
            // current list length plus one.
            int deviceCount = lineItemDtos.Count;
            enclosure.GetEnclosureDevices()
            .ForEach(childEnclosureDevice =>
            {
                enclosureDeviceDataService.GetLineItemInstanceDto(childEnclosureDevice)
                    .ForEach(edLineItemDto =>
                    {
                        // The device type stored for enclosure devices is the localized text of
                        // the enclosure device type enum.
                        UpdateLineItemNumberAndDeviceType(++deviceCount,
                            childEnclosureDevice.GetMyProjectItemsToDomainObjectMap(),
                            edLineItemDto, childEnclosureDevice.BelridorModelNumber, Belridor.Gulliver.Infrastructure.I18N.BelridorEnum.GetValueString
                            (childEnclosureDevice.ModelInfo.EnclosureDeviceInfo.DeviceType));
                        AddMyProjectMetaData(edLineItemDto, groupId, true);
                        eddLineItemDtos.Add(edLineItemDto);
                    });
            });
            // Device rows get names based on the enclosure name before they are appended to the
            // shared list.
            LineItemNameFormatter.ModifyName(eddLineItemDtos, enclosure.Name);
            lineItemDtos.AddRange(eddLineItemDtos);
        }

        /// <summary>
        /// Creates line items for enclusures
        /// </summary>
        /// <param name="area">given area</param>
        /// <param name="lineItemDtos">Myprojects line item dtos</param>
        private void CreateLineItemsForEnclosure(Area area, List<MyProjectExportLineItemDto> lineItemDtos)
        {
            var enclosureDataService = MyProjectExportServicesContainer.GetEnclosureDataService();
            area.GetEnclosures().ForEach(enclosure => {
                var groupId = Guid.NewGuid();
                // Unlike control stations, the enclosure rows are added even when the enclosure
                // has no device rows.
                CreateLineItemsForEnclosureDevice(enclosure, lineItemDtos, groupId);
                enclosureDataService.GetLineItemInstanceDto(enclosure).ForEach(enclosureLineItemDto =>
                {
                    // Enclosure rows take the number after their devices, and the device type is
                    // the localized enclosure type text.
                    UpdateLineItemNumberAndDeviceType(lineItemDtos.Count + 1,
                             enclosure.GetMyProjectItemsToDomainObjectMap(),
                            enclosureLineItemDto, enclosure.BelridorModelNumber,
                            Belridor.Gulliver.Infrastructure.I18N.BelridorEnum.GetValueString(enclosure.ModelInfo.EnclosureInfo.EnclosureType));

                            // The enclosure is the non-dependent row of its group; its devices
                            // were flagged dependent with the same group id.
                            AddMyProjectMetaData(enclosureLineItemDto, groupId, false);
                            lineItemDtos.Add(enclosureLineItemDto);
                });
            });
        }

        /// <summary>
        /// Creates line items for switch legs
        /// </summary>
        /// <param name="area">given area</param>
        /// <param name="lineItemDtos"></param>
        private void CreateLineItemsForSwitchLeg(Area area, List<MyProjectExportLineItemDto> lineItemDtos)
        {
            var switchLegDataService = MyProjectExportServicesContainer.GetSwitchLegDataService();
            area.GetSwitchLegs().ForEach(switchLeg =>
            {
                switchLegDataService.GetLineItemInstanceDto(switchLeg).ForEach(switchLegLineItemDto =>
                {
                    // Switch legs pass an empty model number and no device type, and get no group
                    // metadata.
                    UpdateLineItemNumberAndDeviceType(lineItemDtos.Count + 1,
                        switchLeg.GetMyProjectItemsToDomainObjectMap(),
                        switchLegLineItemDto,
                        string.Empty);
                    lineItemDtos.Add(switchLegLineItemDto);
                });
            });
        }

        /// <summary>
        /// Creates line items for smart lamp.
        /// </summary>
        /// <param name="area">given area</param>
        /// <param name="lineItemDtos"></param>
        private void CreateLineItemsForSmartLamp(Area area, List<MyProjectExportLineItemDto> lineItemDtos)
        {
            var smartLampDataService = MyProjectExportServicesContainer.GetSmartLampDataService();
            // Smart lamps are read from the area's observable collection rather than through a
            // getter method.
            area.ObservableSmartLamps.ForEach(smartLamp =>
            {
                smartLampDataService.GetLineItemInstanceDto(smartLamp).ForEach(smartLampLineItemDto =>
                {
                    // The map lookup uses the lamp model's base model number, and the device type
                    // is the localized device class text.
                    UpdateLineItemNumberAndDeviceType(lineItemDtos.Count + 1,
                        smartLamp.GetMyProjectItemsToDomainObjectMap(),
                        smartLampLineItemDto,
                        smartLamp.SmartLampInfo.ModelInfo.BelridorModelNumberBase,
                        Belridor.Gulliver.Infrastructure.I18N.BelridorEnum.GetValueString(smartLamp.SmartLampInfo.DeviceClassType));
                    lineItemDtos.Add(smartLampLineItemDto);
                });
            });
        }

        /// <summary>
        /// Creates line items for sensors
        /// </summary>
        /// <param name="area">given area</param>
        /// <param name="lineItemDtos"></param>
        private void CreateLineItemsForSensor(Area area, List<MyProjectExportLineItemDto> lineItemDtos)
        {
            var sensorDataService = MyProjectExportServicesContainer.GetSensorDataService();
            // Sensors come last, so their rows are numbered after every other row of the area.
            area.GetAllSensorBases(true).ForEach(childSensor =>
            {
                sensorDataService.GetLineItemInstanceDto(childSensor).ForEach(sensorLineItemDto =>
                {
                    // When a sensor sits on a control station device that belongs to a control
                    // station, its row name is replaced by the control station's name.
                    if (childSensor.BelridorParent is ControlStationDevice childCsd)
                    {
                        if (childCsd.BelridorParent is ControlStation childControlStation)
                        {
                            sensorLineItemDto.Name = childControlStation.Name;
                        }
                    }
                    // The device type is the localized text of the sensor type value, and the map
                    // is looked up by the sensor's model number.
                    UpdateLineItemNumberAndDeviceType(lineItemDtos.Count + 1,
                                childSensor.GetMyProjectItemsToDomainObjectMap(),
                                 sensorLineItemDto,
                                 childSensor.GetSensorModelNumber(), Belridor.Gulliver.Infrastructure.I18N.BelridorEnum.GetValueString(childSensor.SensorTypes));
                    lineItemDtos.Add(sensorLineItemDto);
                });
            });
        }

        /// <summary>
        /// Creates line items for line items
        /// </summary>
        /// <param name="area">given area</param>
        /// <param name="lineItemDtos"></param>
        private void CreateLineItemsForLineItem(Area area, List<MyProjectExportLineItemDto> lineItemDtos)
        {
            var lineItemDataService = MyProjectExportServicesContainer.GetLineItemDataService();
            area.ObservableLineItems.ForEach(lineItem =>
            {
                lineItemDataService.GetLineItemInstanceDto(lineItem).ForEach(lineItemDto =>
                {
                    // Plain line items use their own model number for the map lookup and store no
                    // device type.
                    UpdateLineItemNumberAndDeviceType(lineItemDtos.Count + 1,
                        lineItem.GetMyProjectItemsToDomainObjectMap(),
                        lineItemDto, lineItem.ModelNumber);
                    lineItemDtos.Add(lineItemDto);
                });
            });
        }

        /// <summary>
        /// Stores the parsed UID in the object's item map against the DTO's model number; only the
        /// entry whose object id is still empty can take it.
        /// </summary>
        private void UpdateLineItemUID(IMyProjectSyncable domainObject, UnitItemInstanceDto lineItemDto)
        {
            var uid = DomainObjectUtilities.ParseGuid(lineItemDto.UID);
            // An empty Guid is treated as an unusable UID: the object is not updated and a warning
            // with the raw value is logged.
            if (uid != Guid.Empty)
                domainObject.GetMyProjectItemsToDomainObjectMap().UpdateEmptyMyProjectObjectId(uid, lineItemDto.ModelNumber);
            else
            {
                Log.LogWarning("UID is not in correct format for UnitItemInstanceDto {Name}, UID: {UID}", lineItemDto.Name, lineItemDto.UID);
            }
        }

        /// <summary>
        /// Links a row to its domain object: the number goes on the DTO, and the number and device
        /// type go on the map entry for the given model number.
        /// </summary>
        private void UpdateLineItemNumberAndDeviceType(int lineItemNumber, MyProjectItemsToDomainObjectMap projectItemsToDomainObjectMap,
            MyProjectExportLineItemDto lineItemDto, string lineItemModelNumber, string deviceType = "")
        {
            // The DTO always gets its number, even when no map entry is found, so numbering stays
            // sequential either way.
            lineItemDto.Number = lineItemNumber;
            var lineItemDetail = projectItemsToDomainObjectMap.GetMyProjectItemDetail(lineItemModelNumber);
            if (lineItemDetail != null)
            {
                lineItemDetail.SetLineItemNumber(lineItemDto.Number);
                lineItemDetail.SetDeviceType(deviceType);
            }
            else
            {
                // A missing map entry is logged but does not stop the export; that entry keeps
                // whatever number and type it had before.
                Log.LogWarning("MyProjectItemDetail is not found for LineItemNumber: {LineItemNumber}, ModelNumber: {ModelNumber}", lineItemNumber, lineItemModelNumber);
            }
        }

        /// <summary>
        /// Writes a single metadata entry with an empty faceplate system; any metadata the DTO
        /// already holds is replaced.
        /// </summary>
        private void AddMyProjectMetaData(MyProjectExportLineItemDto myProjectExportLineItemDto, Guid groupId, bool isDependentProduct = false)
        {
            // With the feature flag off, the DTO's metadata is left as it is.
            if (FeatureFlagType.MergeConfigSummaryScheduleTemplateImportExport.IsFeatureFlagEnabled())
            {
                myProjectExportLineItemDto.MyProjectMetaData = [new(groupId, isDependentProduct, string.Empty)];
            }
        }

        /// <summary>
        /// Same as the overload above, but records the given faceplate system, which control
        /// station devices use for Pico devices.
        /// </summary>
        private void AddMyProjectMetaData(MyProjectExportLineItemDto myProjectExportLineItemDto, Guid groupId, bool isDependentProduct, string faceplateSystem)
        {
            if (FeatureFlagType.MergeConfigSummaryScheduleTemplateImportExport.IsFeatureFlagEnabled())
            {
                myProjectExportLineItemDto.MyProjectMetaData = [new(groupId, isDependentProduct, faceplateSystem)];
            }
        }

        #endregion Private Methods

        #region Service Helpers
        /// <summary>
        /// The logger is fetched from the shared logging holder on every access instead of being
        /// stored in a field.
        /// </summary>
        private static ILogger<MyProjectLineItemsListDataService> Log => BelridorLogging<MyProjectLineItemsListDataService>.Log;
        #endregion
    }
}
