/*
 * Imports one keypad-style line item from an online project into a design, either by updating the
 * device already tied to the item's UID or by adding a new one in the target area.
 * DoControlStationDeviceImport is the entry point: it looks the device up, then hands off to
 * HandleExistingControlStationDevice or to AddNewDevice, and afterwards applies names, colour info
 * and default loads. Ganged items share a station through the LineItemGroupOwnerHandler singleton,
 * which maps a group id and area id to the owning control station. Because of that, the order of
 * imports within a group decides which station becomes the owner. Each step is logged and reported
 * through the caller's event handler.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Autofac;

using Microsoft.Extensions.Logging;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;

using Belridor.Gulliver.DomainObjects;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Services.myProjects;

using Belridor.Gulliver.InfoObjects.ModelInfo;



using Belridor.Gulliver.MyProjectsImport.Constants;
using Belridor.Gulliver.MyProjectsImport.MyProjectsFetcher.DTO;

using Belridor.Gulliver.MyProjectsImport.MyProjectsImportManagement;
using Belridor.Gulliver.MyProjectsImport.MyProjectsImportManagement.Enum;
using static Belridor.Gulliver.MyProjectsImport.MyProjectsImportManagement.SolutionOption;

using Belridor.Gulliver.MyProjectsImportExport;
using Belridor.Gulliver.MyProjectsImportExport.MyProjectsMerger;

namespace Belridor.Gulliver.MyProjectsImport.MyProjectsMerger;

/// <summary>
/// Static import helper built on MyProjectsBaseImport; it keeps no instance state, and the only
/// state shared between calls is the group-owner singleton and the static event.
/// </summary>
[BelridorLogging]
public class MyProjectsControlStationDeviceImport : MyProjectsBaseImport
{
    /// <summary>
    /// Shared logger resolved on every access through the BelridorLogging generic holder.
    /// </summary>
    private static ILogger<MyProjectsControlStationDeviceImport> Log => BelridorLogging<MyProjectsControlStationDeviceImport>.Log;

    /// <summary>
    /// Signature for listeners told that a device's model was changed during import.
    /// </summary>
    public delegate void CSDModelInfoChangeCompletedEventHandler(CSDModelInfoCompletedEventArgs args);
    /// <summary>
    /// Raised only after a successful ChangeModelInfo on an existing device; it passes the device
    /// with its opening type and family group from before the change.
    /// </summary>
    public static event CSDModelInfoChangeCompletedEventHandler RaiseCSDModelInfoChangedEvent;

    /// <summary>
    /// Does the import of the device with the specified modelInfo into the area.
    /// </summary>
    /// <param name="project">The project.</param>
    /// <param name="area">The destination area.</param>
    /// <param name="modelInfo">The ModelInfo.</param>
    /// <param name="colorAbbreviation">The color abbreviation for the ControlStation.</param>
    /// <param name="itemDto">The item dto.</param>
    /// <param name="eventHandler">The event handler.</param>
    /// <returns>Whether or not the import was successful.</returns>
    internal static bool DoControlStationDeviceImport(Project project, Area area, ModelInfo modelInfo, string colorAbbreviation,
        UnitItemInstanceDto itemDto, MyProjectsEventUpdateHandler eventHandler)
    {
        // A null model or area skips all work and events, and the method returns false.
        if (modelInfo != null && area != null)
        {
            // The start message is both logged and sent to the handler, so the caller sees each
            // item begin before any outcome.
            string startMsg = MyProjectsImportEventMarshaller.GetImportSingleProductStartMsg(itemDto, area);
            Log.LogInformation(startMsg);
            eventHandler(ImportMessageType.Ok, startMsg);

            // The item UID becomes the key used to find a device already imported from this line
            // item.
            Guid deviceGuid = ParseGuid(itemDto.UID);
            ControlStationDevice controlStationDevice = null;
            ReadOnlyCollection<Sensor> sensors = project.GetRootArea().GetAllSensors();

            // Models with sensor info are matched first through a sensor whose map holds this
            // model number's id. When one matches, its parent station device is used.
            if (modelInfo.SensorInfoList.Any())
            {
                // Try to find an occupancy sensor in a zone first with the matching Guid
                Sensor existingDevice = sensors.FirstOrDefault(s => s.GetMyProjectItemsToDomainObjectMap().GetMyProjectObjectId(itemDto.ModelNumber) == deviceGuid);

                if (existingDevice != null)
                {
                    // The as-cast leaves the result null when the sensor's parent is not a station
                    // device, which lets the UID search below run.
                    controlStationDevice = existingDevice.BelridorParent as ControlStationDevice;
                }
            }

            // Fallback lookup: any station device in the whole project whose map holds the UID
            // under any model number.
            if (controlStationDevice == null)
            {
                controlStationDevice = project.GetRootArea().GetAllControlStationDevices()
                    .FirstOrDefault(csd => csd.GetMyProjectItemsToDomainObjectMap().GetAllMyProjectObjectIds().Any(myProjectObjectId => myProjectObjectId == deviceGuid));
            }

            // Records whether the device was created here; a new device is always renamed and gets
            // default loads, while an existing one does not.
            bool wasAddedDirectly = false;
            try
            {
                if (controlStationDevice == null)
                {
                    wasAddedDirectly = true;
                    // Runs only on the add path, before the new device records the same UID in its
                    // map.
                    InvalidateStaleMyProjectsGuid(project, deviceGuid, ObjectType.ControlStationDevice);
                    controlStationDevice = AddNewDevice(area, modelInfo, itemDto);
                }
                else
                {
                    // An existing device may be moved, re-ganged, split into its own station or
                    // change model here. Later steps therefore read its current parent again
                    // rather than any earlier one.
                    HandleExistingControlStationDevice(controlStationDevice, area, modelInfo, itemDto, eventHandler);
                }

                if (controlStationDevice != null)
                {
                    // Re-read after the add or update so the name and colour go on the station
                    // that now holds the device.
                    ControlStation controlStation = (ControlStation)controlStationDevice.BelridorParent;

                    // An existing device is renamed only when its formatted name differs from the
                    // line item name, so names that already match stay untouched.
                    if (wasAddedDirectly || LineItemNameFormatter.ModifyName(controlStationDevice.Name, controlStationDevice.BelridorParent.Name) != itemDto.Name)
                    {
                        // The station name is worked out before anything is renamed, because
                        // GetControlStationName may read the station's current name.
                        var controlStationName = GetControlStationName(itemDto, controlStation);

                        SetItemName(controlStation, controlStationName);
                        SetItemName(controlStationDevice, itemDto.Name);
                    }

                    // Colour info is applied on every successful path, both for new devices and
                    // for existing ones.
                    MyProjectsControlStationImport.SetControlStationColorInfo(modelInfo, controlStation, colorAbbreviation);

                    if (wasAddedDirectly)
                    {
                        // Default loads go only on devices created in this call; outputs of
                        // existing devices keep whatever zones they already have.
                        AddDefaultLoad(project, modelInfo, controlStationDevice, itemDto.Name);
                    }

                    string friendlyMessage = MyProjectsImportEventMarshaller.GetImportSingleCsdSuccessMsg(itemDto, controlStationDevice, area);

                    Log.LogInformation(friendlyMessage);

                    eventHandler(ImportMessageType.DeviceImportSuccess, friendlyMessage);

                    return true;
                }

                // Reached when AddNewDevice returned null; a failure is reported and false is
                // returned below.
                eventHandler(ImportMessageType.DeviceImportFailure, MyProjectsImportEventMarshaller.GetImportSingleProductFailedDueToErrorMsg(itemDto));
            }
            catch (Exception ex)
            {
                // Any exception from lookup, update, naming, colour or default loads ends up here.
                // It is logged with the area path and reported as a failure, and the method
                // returns false.
                Log.LogError(ex, "* Failed importing device {DeviceName} (model # {ModelNumber}) with error {ErrorMessage} into area {AreaPath} with UID {AreaUid}", itemDto.Name, modelInfo.BelridorModelNumberBase, ex.Message, area.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator, itemDto.UID);

                eventHandler(ImportMessageType.DeviceImportFailure, MyProjectsImportEventMarshaller.GetImportSingleProductFailedDueToErrorMsg(itemDto));
            }
        }

        return false;
    }

    /// <summary>
    /// Moves a ganged device into newArea, joining the station recorded as the group owner for the
    /// item's first tag group in that area, or a new station when no owner is recorded.
    /// </summary>
    private static void MoveGangedKeypadInGivenArea(ControlStationDevice device, Area newArea
      , UnitItemInstanceDto itemDto)
    {
        BelridorLogging<MyProjectsControlStationDeviceImport>.Log.LogInformation("Move ganged control station device {DevicePath} to correct area", device.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator);
        try
        {
            // First() relies on the caller having checked HasGroupingInfo, so Tags is expected to
            // hold at least one entry.
            var userGrpingCSInfo = itemDto.Tags.First();
            var oldControlStation = (ControlStation)device.BelridorParent;
            var cs = Singleton<LineItemGroupOwnerHandler>.Instance.GetGroupOwner(userGrpingCSInfo.GroupId, newArea.Id, ObjectType.ControlStation) as ControlStation;

            if (cs != null)
            {
                var currentCSArea = cs.BelridorParent as Area;
                if (currentCSArea != null && currentCSArea.Id != newArea.Id)
                {
                    // When the recorded owner station lives in another area, the whole owner
                    // station is moved into newArea.
                    newArea.MoveControlStation(cs);
                }
                else
                {
                    cs.MoveControlStationDevice(device);
                }
            }
            else
            {
                // With no owner, a new station is created in newArea and the device is moved into
                // it.
                cs = newArea.AddNewControlStation();
                cs.MoveControlStationDevice(device);
                DeleteEmptyControlStation(cs);
            }

            //checking if the Control station is still exist.
            if (!oldControlStation.GetControlStationDevices().Any())
            {
                cs.Name = oldControlStation.Name;
                oldControlStation.Delete();
            }
        }
        catch (Exception ex)
        {
            // Failures are only logged at information level; the caller goes on with the device
            // wherever it ended up.
            BelridorLogging<MyProjectsControlStationDeviceImport>.Log.LogInformation("Could not move ganged control station device {DevicePath} to correct area. Error: {ErrorMessage}", device.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator, ex.Message);
        }
    }

    /// <summary>
    /// Brings an existing device in line with the line item. The steps run in a fixed order: move
    /// to the target area, re-gang under the group owner, split out when the gang cannot hold the
    /// model, change the model, sync the personalization id, refresh the map metadata, and finally
    /// record the group owner.
    /// </summary>
    internal static void HandleExistingControlStationDevice(ControlStationDevice device, Area area, ModelInfo modelInfo, UnitItemInstanceDto itemDto, MyProjectsEventUpdateHandler eventHandler)
    {
        Log.LogInformation("Found existing device {DevicePath} to update with dto {DtoName} in project using model # {ModelNumber}", device.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator, itemDto.Name, device.ModelInfo.BelridorModelNumberBase);
        ControlStation oldControlStation = (ControlStation)device.BelridorParent;
        // Starts as the item's model number; it is replaced by the device's current number when
        // the model cannot be changed, so the metadata stored below matches the device.
        string newModelInfoNumber = itemDto.ModelNumber;

        // Move item if it's in the wrong place
        if (oldControlStation.BelridorParent != area)
        {
            // Captured before the move so the success message can name both the old and the new
            // area.
            Area oldArea = (Area)oldControlStation.BelridorParent;

            if (itemDto.HasGroupingInfo())
            {
                // Grouped items move only the device into a group station. Ungrouped items move
                // their whole station, together with any other devices in it.
                MoveGangedKeypadInGivenArea(device, area, itemDto);
            }
            else
            {
                area.MoveControlStation(oldControlStation);
            }

            eventHandler(ImportMessageType.Ok, MyProjectsImportEventMarshaller.GetProductMoveSuccessMsg(itemDto, oldArea, area));
        }

        //move the control station in the new control station
        MoveControlStationDeviceInNewControlStaton(device, area, itemDto, oldControlStation);

        // Checked against the device's current parent after the moves above. A true result means
        // the device now sits alone in a new station and must not be recorded as the group owner.
        bool wasMovedDueToIncompatibleGang = IsIncompatibleGangedDeviceMovedToNewControlStation(device, area, modelInfo, (ControlStation)device.BelridorParent);

        // Update modelInfo if needed
        if (modelInfo.Id != device.ModelInfo.Id)
        {
            string oldModelInfoNumber = device.ModelInfo.GetFullBelridorModelNumber();
            if (device.CanChangeModelInfo(modelInfo))
            {
                // The list held by the map is captured before the model change and its entries are
                // appended to the device's map after it.
                List<MyProjectItemDetail> myProjectItemDetails = device.GetMyProjectItemsToDomainObjectMap().MyProjectItemDetails;

                //Store old OpeningType and FamilyGroupType to fetch associated contact closure devices later
                OpeningType oldOpeningType = device.ModelInfo.ControlStationDeviceInfo.OpeningType;
                // Both values are taken before ChangeModelInfo, because listeners of the completed
                // event need the pre-change opening type and family group.
                FamilyGroupType familyGroupType = device.ModelInfo.FamilyCategoryInfoList[0].FamilyGroupType;
                device.ChangeModelInfo(modelInfo);
                RaiseCSDModelChangeCompletedEvent(device, oldOpeningType, familyGroupType);
                device.GetMyProjectItemsToDomainObjectMap().MyProjectItemDetails.AddRange(myProjectItemDetails);

                Log.LogInformation("Changed modelInfo for {DeviceName} from model # {OldModelNumber} to {NewModelNumber}", itemDto.Name, oldModelInfoNumber, itemDto.ModelNumber);
                eventHandler(ImportMessageType.Ok, MyProjectsImportEventMarshaller.GetProductModelNumChangeSuccessMsg(itemDto, oldModelInfoNumber, itemDto.ModelNumber));
            }
            else
            {
                // The model stays as it was, and a warning rather than a failure is reported, so
                // the import still counts as a success.
                newModelInfoNumber = oldModelInfoNumber;
                Log.LogInformation("Unable to update modelInfo for {DeviceName} to {NewModelNumber}, device modelInfo will stay as {CurrentModelNumber}", itemDto.Name, modelInfo.BelridorModelNumberBase, device.ModelInfo.BelridorModelNumberBase);

                eventHandler(ImportMessageType.Warning, MyProjectsImportEventMarshaller.GetProductModelNumChangeFailureMsg(itemDto, oldModelInfoNumber, itemDto.ModelNumber));
            }
        }

        // The personalization id is kept in sync only for device types other than SeeTouch. A
        // missing or unparsable id in the item clears it to null.
        if (device.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType != ControlStationDeviceType.SeeTouch)
        {
            Guid? existingPersonalizationId = GetPersonalizationID(itemDto);

            if (existingPersonalizationId != device.PersonalizationId)
            {
                device.PersonalizationId = existingPersonalizationId;
            }
        }

        // Refreshes the map entry for the UID with the model number actually in use.
        device.GetMyProjectItemsToDomainObjectMap().UpdateMetaData(ParseGuid(itemDto.UID), newModelInfoNumber);

        if (itemDto.HasGroupingInfo() && !wasMovedDueToIncompatibleGang)
        {
            Guid groupId = itemDto.Tags.First().GroupId;

            // The first station seen for a group in an area becomes its owner; later items in the
            // same group and area leave the existing entry alone.
            if (!Singleton<LineItemGroupOwnerHandler>.Instance.DoesGroupOwnerExists(groupId, area.Id, ObjectType.ControlStation))
            {
                Singleton<LineItemGroupOwnerHandler>.Instance.AddOwnerDetails(groupId, area.Id, ObjectType.ControlStation, device.BelridorParent);
            }
        }
    }

    /// <summary>
    /// Splits a device into a new station in the area when, for the station's faceplate system, the
    /// item model maps to a different gangable model. This applies only while the station's box
    /// size is above 1. The old station is deleted if it ends up empty.
    /// </summary>
    private static bool IsIncompatibleGangedDeviceMovedToNewControlStation(ControlStationDevice device, Area area, ModelInfo modelInfo, ControlStation controlStation)
    {
        // A null result, when the station has no faceplate system info, always makes this return
        // false.
        ModelInfo mappedModelInfo = GetModelForFaceplateAndOpeningType(modelInfo, controlStation);

        if (mappedModelInfo != null && !modelInfo.Equals(mappedModelInfo) && mappedModelInfo.ControlStationDeviceInfo.IsGangable && controlStation.BoxSize > 1)
        {
            var controlStationThatCanBeGanged = area.AddNewControlStation();
            controlStationThatCanBeGanged.MoveControlStationDevice(device);
            DeleteEmptyControlStation(controlStation);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Asks the device model for its counterpart under the station's faceplate system, button kit
    /// style and gangable-opening setting. It returns null when the station has no faceplate system
    /// info.
    /// </summary>
    private static ModelInfo GetModelForFaceplateAndOpeningType(ModelInfo controlStationDeviceModelInfo, ControlStation controlStation)
    {
        ModelInfo modelInfo = null;
        if (controlStation.FaceplateSystemInfo != null)
        {
            modelInfo = controlStationDeviceModelInfo.GetModelForFaceplateAndOpeningType(controlStation.FaceplateSystemInfo.FaceplateSystem
                , controlStation.ButtonKitStyle
                , controlStation.IsAllGangableDevicesIrrespectiveOfOpeningType);
        }

        return modelInfo;
    }
  
    private static void RaiseCSDModelChangeCompletedEvent(ControlStationDevice device, OpeningType oldOpeningType, FamilyGroupType oldFamilyGroupType)
    {
        // The null-conditional call means the event is simply skipped when there are no
        // subscribers.
        RaiseCSDModelInfoChangedEvent?.Invoke(new CSDModelInfoCompletedEventArgs(device, oldOpeningType, oldFamilyGroupType));
    }
    /// <summary>
    /// Add a device to an area.
    /// </summary>
    /// <param name="area">The area.</param>
    /// <param name="modelInfo">The model info.</param>
    /// <param name="itemDto">The device dto.</param>
    /// <returns>The added device, or null if it could not be added.</returns>
    private static ControlStationDevice AddNewDevice(Area area, ModelInfo modelInfo, UnitItemInstanceDto itemDto)
    {
        ControlStationDevice addedDeviceForMyProject;
        if (itemDto.HasGroupingInfo())
        {
            addedDeviceForMyProject = AddGangedDevice(area, modelInfo, itemDto);
        }
        else
        {
            addedDeviceForMyProject = AddNewControlStationDevice(area, modelInfo, itemDto);
        }
        return addedDeviceForMyProject;
    }

    /// <summary>
    /// Adds a grouped device to the station recorded as owner for its first tag group in the area,
    /// or to a new station. The station that ends up holding the device is then recorded as the
    /// owner.
    /// </summary>
    private static ControlStationDevice AddGangedDevice(Area area, ModelInfo modelInfo, UnitItemInstanceDto itemDto)
    {
        ControlStationDevice addedDeviceForGangCase;
        MyProjectMetaData userGrpingCSInfo = itemDto.Tags.First();
        var cs = Singleton<LineItemGroupOwnerHandler>.Instance.GetGroupOwner(userGrpingCSInfo.GroupId, area.Id, ObjectType.ControlStation) as ControlStation;

        if (cs != null)
        {
            //check for deleted Group Owner CS
            if (cs.IsDeleted)
            {
                //remove existing group owner CS from dictionary
                Singleton<LineItemGroupOwnerHandler>.Instance.RemoveOwnerDetails(userGrpingCSInfo.GroupId, area.Id, ObjectType.ControlStation);

                addedDeviceForGangCase = AddNewControlStationDevice(area, modelInfo, itemDto);
            }
            else
            {
                addedDeviceForGangCase = AddNewControlStationDevice(area, modelInfo, itemDto, cs);
            }
        }
        else
        {
            addedDeviceForGangCase = AddNewControlStationDevice(area, modelInfo, itemDto);
        }

        // Nothing is recorded when the add failed, so a failed item never becomes a group owner.
        if (addedDeviceForGangCase != null)
        {
            Singleton<LineItemGroupOwnerHandler>.Instance.AddOwnerDetails(userGrpingCSInfo.GroupId, area.Id, ObjectType.ControlStation, addedDeviceForGangCase.BelridorParent);
        }

        return addedDeviceForGangCase;
    }

    /// <summary>
    /// Creates a station in the area and adds the device to it. The finally block deletes that
    /// station whenever no device came back, so a failed add leaves no empty station behind.
    /// </summary>
    private static ControlStationDevice AddNewControlStationDevice(Area area, ModelInfo modelInfo, UnitItemInstanceDto itemDto)
    {
        ControlStation cs = null;
        ControlStationDevice device = null;
        try
        {
            cs = area.AddNewControlStation();
            if (cs != null)
            {
                device = AddNewControlStationDevice(area, modelInfo, itemDto, cs);
            }
        }
        catch (Exception x)
        {
            // Exceptions are logged and swallowed; the caller sees only a null result.
            Log.LogError(x, "*** Failed to add control station for device {DeviceName} (model # {ModelNumber}) with error {ErrorMessage} into area {AreaPath}", itemDto.Name, modelInfo.BelridorModelNumberBase, x.Message, area.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator);
        }
        finally
        {
            if ((device == null) && (cs != null))
            {
                cs.Delete();
            }
        }
        return device;
    }

    /// <summary>
    /// Adds the device to the given station and records the UID with the model number and the
    /// personalization id on it.
    /// </summary>
    private static ControlStationDevice AddNewControlStationDevice(Area area, ModelInfo modelInfo, UnitItemInstanceDto itemDto, ControlStation controlStation)
    {
        ControlStationDevice device = null;
        try
        {
            device = controlStation.AddNewControlStationDevice(modelInfo);
            device.GetMyProjectItemsToDomainObjectMap().AddMyProjectObjectId(ParseGuid(itemDto.UID), itemDto.ModelNumber);
            device.PersonalizationId = GetPersonalizationID(itemDto);

            Log.LogInformation("Successfully added new device {ModelNumber} to control station {ControlStationPath}", modelInfo.BelridorModelNumberBase, controlStation.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator);
        }
        catch (BusinessRuleException e)
        {
            // For these business-rule codes the device cannot join a station that already holds
            // devices, so it is retried through the overload that creates a separate station. On a
            // station with no devices, as that overload makes, and for any other code, the error
            // is logged and leaves the result unchanged.
            if (controlStation.ObservableControlStationDevices.Count > 0
                && (e.BusinessRulesErrorCodeEnum.Equals(BusinessRulesErrorCodeEnum.CannotFindComponentsOfEntireRequest)  //78
                || e.BusinessRulesErrorCodeEnum.Equals(BusinessRulesErrorCodeEnum.CannotFindComponentsOfGangRequest) //77
                || e.BusinessRulesErrorCodeEnum.Equals(BusinessRulesErrorCodeEnum.NoContactClosureBoxItemFound)    //12
                || e.BusinessRulesErrorCodeEnum.Equals(BusinessRulesErrorCodeEnum.MissingInterfaceBoxSystemModelInfo) //86
                || e.BusinessRulesErrorCodeEnum.Equals(BusinessRulesErrorCodeEnum.NotFoundControlStationModelImpactType)))
            {
                //if we get these error codes then Device can never be gang-added. So add it as separate device.
                Log.LogInformation("{DeviceName} (model # {ModelNumber}) could not be ganged because of {ErrorCode}. Will be added as a separate device.", itemDto.Name, modelInfo.BelridorModelNumberBase, e.BusinessRulesErrorCodeEnum);
                device = AddNewControlStationDevice(area, modelInfo, itemDto);
            }
            else
            {
                Log.LogError(e, "*** Failed AddNewControlStationDevice for device {DeviceName} (model # {ModelNumber}) with error {ErrorMessage} into area {AreaPath}", itemDto.Name, modelInfo.BelridorModelNumberBase, e.Message, area.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator);
            }
        }
        catch (Exception x)
        {
            Log.LogError(x, "*** Failed AddNewControlStationDevice for device {DeviceName} (model # {ModelNumber}) with error {ErrorMessage} into area {AreaPath}", itemDto.Name, modelInfo.BelridorModelNumberBase, x.Message, area.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator);
            // The device is non-null only when it was created but a later step in the try threw,
            // so that half set-up device is removed.
            if (device != null)
            {
                device.Delete();
            }
        }
        return device;
    }

    /// <summary>
    /// Add default load if available.
    /// </summary>
    /// <param name="project">The project.</param>
    /// <param name="modelInfo">The model info.</param>
    /// <param name="device">The device.</param>
    /// <param name="name">The name.</param>
    internal static void AddDefaultLoad(Project project, ModelInfo modelInfo, ControlStationDevice device, string name)
    {
        try
        {
            if ((modelInfo.SwitchLegControllerInfoList != null) && (modelInfo.SwitchLegControllerInfoList.Count > 0))
            {
                foreach (var zonectrlui in device.ObservableZoneControlUIs)
                {
                    // Outputs that already have a zone are skipped, so calling this twice on one
                    // device adds no second zone.
                    if (zonectrlui.AssignedZone == null)
                    {
                        AssignDefaultLoadToZoneControlUI(project, zonectrlui, device);
                    }
                }
            }
        }
        catch (PreValidationException ex)
        {
            Log.LogWarning(ex);
            Log.LogInformation("Unable to add default load for device {DeviceName} due to exception {Exception}", name, ex);
        }
    }

    private static void AssignDefaultLoadToZoneControlUI(Project project, ZoneControlUI zoneControl, ControlStationDevice device)
    {
        // The load type is chosen from the device, the output's switch-leg controller and the
        // project's most common voltage.
        LoadType loadType = DefaultLoadHelper.GetDefaultLoadTypeToAddForSLC(device, zoneControl.AssociatedSwitchLegController, project.MostCommonVoltage);
        
        // The zone goes in the area that holds the device's station, the parent of the parent.
        Area area = (Area)device.BelridorParent.BelridorParent;

        var zone = area.AddNewZone();
        var switchLeg = area.AddNewSwitchLegAndAssign(zone, loadType);

        // Set PhaseControl depending on Device and Load Type
        var defaultPhaseControl = PhaseControlHelper.GetDefaultPhaseControlForDeviceAndLoadType(device.ModelInfo, loadType, switchLeg.PhaseControl, false);
        switchLeg.PhaseControl = defaultPhaseControl.Value;

        zoneControl.AssignZone(zone);

        Log.LogInformation("Assigned default load of type {LoadType} to device {DevicePath} output {OutputNumber}", loadType,
            device.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator, zoneControl.ZoneControlUIInfo.ControlNumber);
    }

    /// <summary>
    /// Picks the station name. Example: an ungrouped item keeps its own name. A grouped item takes
    /// the group owner info's name when its ParentUid matches that info's ParentUid, and otherwise
    /// keeps the station's current name.
    /// </summary>
    private static string GetControlStationName(UnitItemInstanceDto itemDto, ControlStation controlStation)
    {
        string csName = itemDto.Name;

        if (itemDto.GetGroupId() != Guid.Empty)
        {
            var userGrpingCSInfo = UnitItemInstanceImport.GetGroupOwnerInfo(itemDto.GetGroupId());
            if (userGrpingCSInfo != null && itemDto.ParentUid == userGrpingCSInfo.ParentUid)
            {
                csName = userGrpingCSInfo.Name;
            }
            else
            {
                csName = controlStation.Name;
            }
        }

        return csName;
    }

    /// <summary>
    /// Deletes empty control station.
    /// </summary>
    /// <param name="controlStation">The controlStation.</param>
    private static void DeleteEmptyControlStation(ControlStation controlStation)
    {
        // A station is deleted only when it holds no devices.
        if (!controlStation.GetControlStationDevices().Any())
        {
            controlStation.Delete();
        }
    }

    /// <summary>
    /// Moves a grouped device into the station recorded as group owner for the area when that owner
    /// is not the station passed in, deleting the station left behind if it became empty.
    /// </summary>
    private static void MoveControlStationDeviceInNewControlStaton(ControlStationDevice device, Area area, UnitItemInstanceDto itemDto, ControlStation controlStation)
    {
        if (itemDto.HasGroupingInfo())
        {
            var groupOwner = Singleton<LineItemGroupOwnerHandler>.Instance.GetGroupOwner(itemDto.Tags.First().GroupId, area.Id, ObjectType.ControlStation) as ControlStation;

            if (groupOwner != null && groupOwner.Id != controlStation.Id)
            {
                try
                {
                    groupOwner.MoveControlStationDevice(device);
                    DeleteEmptyControlStation(controlStation);
                }
                catch (Exception ex)
                {
                    // A failed re-gang is only logged; the device stays in its current station and
                    // the update carries on.
                    Log.LogInformation("Could not regang the device {DeviceGraphicalPath}. Error: {ErrorMessage}", device.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator, ex.Message);
                }
            }
        }
    }

    /// <summary>
    /// Reads the personalization id from the item's configuration selections. It returns null when
    /// the item, configuration or selections are null, when the key is absent, or when the value is
    /// not a valid Guid.
    /// </summary>
    public static Guid? GetPersonalizationID(UnitItemInstanceDto itemDto)
    {
        if (itemDto?.Configuration?.Selections != null && itemDto.Configuration.Selections.ContainsKey(Constants.Constants.PersonalizationIDKey))
        {
            if (Guid.TryParse(itemDto.Configuration.Selections[Constants.Constants.PersonalizationIDKey], out Guid personalizationId))
            {
                return personalizationId;
            }
        }
        return null;
    }
}
