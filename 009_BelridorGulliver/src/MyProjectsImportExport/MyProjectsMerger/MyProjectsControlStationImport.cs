/*
 * Creates or updates one wall control station in a given area from a fetched line item and the
 * model infos chosen for it, one per device. DoControlStationImport finds the matching station
 * anywhere in the project by the item's UID. It then either builds a fresh station through
 * AddNewControlStation and AddNewDevice, or updates the existing station's devices position by
 * position. On both paths it then sets the name and colour. Progress and failures go both to the
 * log and to the caller's event handler, and the boolean result tells whether the import got
 * through.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using static Belridor.Gulliver.DomainObjects.SystemSyncUtils.ModelInfoSelector;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.MyProjectsImport.MyProjectsFetcher.DTO;
using Belridor.Gulliver.MyProjectsImport.MyProjectsImportManagement.Enum;
using static Belridor.Gulliver.MyProjectsImport.MyProjectsImportManagement.SolutionOption;
using Belridor.Gulliver.MyProjectsImport.MyProjectsMerger;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;

namespace Belridor.Gulliver.MyProjectsImportExport.MyProjectsMerger
{
    [BelridorLogging]
    internal class MyProjectsControlStationImport : MyProjectsBaseImport
    {
        /// <summary>
        /// Returns false without any event when there are no model infos or no area. Otherwise a
        /// start message is sent first, and false comes back only after an exception, which is
        /// logged and turned into a DeviceImportFailure event.
        /// </summary>
        internal static bool DoControlStationImport(Project project, Area area, System.Collections.Generic.IList<ModelInfoSelection> modelInfos, string colorAbbreviation, UnitItemInstanceDto itemDto, MyProjectsEventUpdateHandler eventHandler)
        {
            if (modelInfos != null && modelInfos.Count > 0 && area != null)
            {
                var msg = MyProjectsImportEventMarshaller.GetImportSingleProductStartMsg(itemDto, area);
                Log.LogInformation(msg);
                eventHandler.Invoke(ImportMessageType.Ok, msg);
                Guid controlStationGuid = ParseGuid(itemDto.UID);
                // Searches every control station of the project, not only the target area, for one
                // whose mapping links the item's model number to the item's UID.
                ControlStation cs = project.GetRootArea().GetAllControlStations().FirstOrDefault(cs => cs.GetMyProjectItemsToDomainObjectMap().GetMyProjectObjectId(itemDto.ModelNumber) == controlStationGuid);
                // Devices are matched by count only. A station with 2 devices and an item bringing
                // 3 model infos gives 2 != 3, so the station's details for this UID are cleared
                // and a new 3-device station is built; this method does not delete the old
                // station.
                if (cs != null && cs.GetControlStationDevices().Count != modelInfos.Count)
                {
                    cs.GetMyProjectItemsToDomainObjectMap().ClearObsoleteMyProjectItemDetails(itemDto.UID);
                    // if the quantity in the project does not match the modelInfos, then we delete make a new control station
                    // and put the devices on this control station afterward
                    // we clear out the UID in the Control Station because the new one doesn't exist yet
                    cs = null;
                }

                try
                {
                    if (cs == null)
                    {
                        cs = AddNewControlStation(project, area, modelInfos, itemDto, eventHandler);
                    }
                    else
                    {
                        HandleExistingControlStation(area, cs, modelInfos, itemDto, eventHandler);
                    }
                    SetItemName(cs, itemDto.Name);
                    // The colour is looked up only in the first model info's list, and it is set
                    // after the station has its devices on both paths.
                    SetControlStationColorInfo(modelInfos[0].modelInfo, cs, colorAbbreviation);
                    return true;
                }
                catch (Exception ex)
                {
                    string modelNumbers = string.Join(",", modelInfos.Select(modelInfo => modelInfo.modelInfo.BelridorModelNumberBase));
                    Log.LogError(ex, "* Failed importing Control Station {ControlStationName} (model #s {ModelNumbers}) with error {ErrorMessage} into area {AreaPath} with UID {AreaUid}",
                                 itemDto.Name, modelNumbers, ex.Message, area.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator, itemDto.UID);
                    // create a message to the user about the device failed to import
                    // so they can search the log file for further information
                    eventHandler.Invoke(ImportMessageType.DeviceImportFailure, MyProjectsImportEventMarshaller.GetImportSingleProductFailedDueToErrorMsg(itemDto));
                }
            }
            return false;
        }

        private static ControlStation AddNewControlStation(Project project, Area area, System.Collections.Generic.IList<ModelInfoSelection> modelInfos, UnitItemInstanceDto itemDto, MyProjectsEventUpdateHandler eventHandler)
        {
            ControlStation cs = area.AddNewControlStation();
            // Links the new station to the item's UID and model number at once; this is what the
            // lookup in DoControlStationImport matches on the next import.
            cs.GetMyProjectItemsToDomainObjectMap().AddMyProjectObjectId(ParseGuid(itemDto.UID), itemDto.ModelNumber);
            Guid personalizationIDGuid;
            // Personalization is set only when the configuration carries the personalization key
            // with a value that parses as a Guid; otherwise the new station keeps its default.
            if (itemDto.Configuration != null && itemDto.Configuration.Selections != null && itemDto.Configuration.Selections.ContainsKey(MyProjectsImport.Constants.Constants.PersonalizationIDKey) && Guid.TryParse(itemDto.Configuration.Selections[MyProjectsImport.Constants.Constants.PersonalizationIDKey], out personalizationIDGuid))
            {
                cs.PersonalizationId = personalizationIDGuid;
            }
            // add all devices to the new control station
            foreach (ModelInfo info in modelInfos.Select(modelInfoSelection => modelInfoSelection.modelInfo))
            {
                // Null model infos and devices that fail to be created are skipped. The station
                // can therefore end up with fewer devices than model infos, and the next import
                // would then see a count mismatch.
                if (info != null)
                {
                    // if we're here, we weren't able to find a pre-existing device
                    // so we need to create a new one
                    ControlStationDevice newControlStationDevice = AddNewDevice(cs, info, itemDto);
                    if (newControlStationDevice != null)
                    {
                        // A default load named after the item is added only for a device that was
                        // actually created.
                        MyProjectsControlStationDeviceImport.AddDefaultLoad(project, info, newControlStationDevice, itemDto.Name);
                        var msg3 = MyProjectsImportEventMarshaller.GetImportSingleCsdSuccessMsg(itemDto, newControlStationDevice, area);
                        Log.LogInformation(msg3);
                        eventHandler.Invoke(ImportMessageType.DeviceImportSuccess, msg3);
                    }
                }
            }
            return cs;
        }

        // if the control stations are equal, it basically means we found the original existing control station
        internal static void HandleExistingControlStation(Area area, ControlStation controlStation, System.Collections.Generic.IList<ModelInfoSelection> modelInfos, UnitItemInstanceDto itemDto, MyProjectsEventUpdateHandler eventHandler)
        {
            int i = 0;
            var myControlStationDevices = controlStation.GetControlStationDevices();
            // check to see if personalization has changed
            Guid? personalizationID = MyProjectsControlStationDeviceImport.GetPersonalizationID(itemDto);
            if (controlStation.PersonalizationId != personalizationID)
            {
                controlStation.PersonalizationId = personalizationID;
            }

            // update the existing control station with new devices
            foreach (var modelInfo in modelInfos.Select(mi => mi.modelInfo))
            {
                // Pairs the i-th model info with the i-th existing device. Model infos beyond the
                // device count, or a null device list, are skipped and no devices are created for
                // them.
                ControlStationDevice controlStationDevice = myControlStationDevices?.Count > i ? myControlStationDevices[i] : null;
                if (controlStationDevice != null)
                {
                    MyProjectsControlStationDeviceImport.HandleExistingControlStationDevice(controlStationDevice, area, modelInfo, itemDto, eventHandler);
                }
                i++;
            }
        }

        /// <summary>
        /// Logs and returns null instead of throwing when the station will not take the device;
        /// callers treat null as skipping that device.
        /// </summary>
        private static ControlStationDevice AddNewDevice(ControlStation controlStation, ModelInfo modelInfo, UnitItemInstanceDto itemDto)
        {
            ControlStationDevice newControlStationDevice = null;
            try
            {
                newControlStationDevice = controlStation.AddNewControlStationDevice(modelInfo);
                Log.LogInformation("Successfully added new device {ModelNumber} to control station {ControlStationPath}",
                    modelInfo.BelridorModelNumberBase, controlStation.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator);
                return newControlStationDevice;
            }
            catch (Exception e)
            {
                Log.LogError(e, "*** Failed AddNewDevice to ControlStation for device {DeviceName} (model # {ModelNumber}) with error {ErrorMessage} into area {AreaPath}",
                             itemDto.Name, modelInfo.BelridorModelNumberBase, e.Message, controlStation.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator);
                if (newControlStationDevice != null)
                {
                    newControlStationDevice.Delete();
                }
            }
            return null;
        }

        // Set the color of the control station
        internal static void SetControlStationColorInfo(ModelInfo modelInfo, ControlStation controlStation, string colorAbbreviation)
        {
            // An empty abbreviation means no colour change. The match below is an exact,
            // case-sensitive comparison, and with no match the station's colour stays as it was.
            if (colorAbbreviation != string.Empty)
            {
                Log.LogInformation("Attempting to set color of controlstation {ControlStationPath} to {ColorAbbreviation}",
                    controlStation.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator, colorAbbreviation);
                ColorInfo color = modelInfo.ColorInfoList.FirstOrDefault(ci => ci.Abbreviation == colorAbbreviation);
                if (color != null)
                {
                    controlStation.ColorInfo = color;
                }
                else
                {
                    Log.LogInformation("Unable to find matching ColorInfo for control station " + controlStation.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator + " for color abbreviation " +
                        colorAbbreviation + " using ModelInfo BelridorModelNumberBase " + modelInfo.BelridorModelNumberBase);
                }
            }
        }

        static ILogger<MyProjectsControlStationImport> Log { get { return BelridorLogging<MyProjectsControlStationImport>.Log; } }
    }
}
