/*
 * Imports one enclosure-mounted device item into a target area and reports each outcome through
 * the supplied event handler and the log. DoEnclosureDeviceImport is the entry point. It looks for
 * a device anywhere in the project whose import map holds the item's parsed id. If it finds one,
 * it moves that device into the item's group owner enclosure and into the target area, then
 * refreshes its metadata. If it finds none, it places a new device in the first free compatible
 * slot. Every placement decision goes through GetPositionInGivenEnclosure, which accepts a slot
 * only if it is declared for the model and is currently empty.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.MyProjectsImport.MyProjectsFetcher.DTO;
using Belridor.Gulliver.MyProjectsImport.MyProjectsImportManagement.Enum;
using static Belridor.Gulliver.MyProjectsImport.MyProjectsImportManagement.SolutionOption;
using Belridor.Gulliver.MyProjectsImportExport;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using static Belridor.Gulliver.CoreInfrastructure.Singleton<Belridor.Gulliver.MyProjectsImportExport.MyProjectsMerger.LineItemGroupOwnerHandler>;

namespace Belridor.Gulliver.MyProjectsImport.MyProjectsMerger
{
    #region MyProjectsEnclosureDeviceImport Class
    [BelridorLogging]
    internal class MyProjectsEnclosureDeviceImport : MyProjectsBaseImport
    {
        /// <summary>
        /// Returns true only when a device exists after creation or update and has been renamed as
        /// needed. A null modelInfo or area returns false without sending any event. Any exception
        /// inside the try is logged and reported as a failure, and the method then returns false.
        /// </summary>
        internal static bool DoEnclosureDeviceImport(Project project, Area area, DomainObjects.SystemSyncUtils.ModelInfoSelector.ModelInfoSelection modelInfoSelection, UnitItemInstanceDto itemDto, MyProjectsEventUpdateHandler eventHandler)
        {
            if (modelInfoSelection.modelInfo is not null && area is not null)
            {
                var importEventMsg = MyProjectsImportEventMarshaller.GetImportSingleProductStartMsg(itemDto, area);
                eventHandler(ImportMessageType.Ok, importEventMsg);
                Log.LogInformation(importEventMsg);

                var guid = ParseGuid(itemDto.UID);

                // Searches every enclosure device under the project's root area, not just the
                // target area, so an earlier import can be found even after the device was moved
                // elsewhere. The match compares the id stored under the item's model number with
                // the parsed UID, and the first match wins.
                var enclosureDevice = project.GetRootArea().GetAllEnclosureDevices()
                    .FirstOrDefault(ed => ed.GetMyProjectItemsToDomainObjectMap().GetMyProjectObjectId(itemDto.ModelNumber) == guid);

                bool isNewlyCreated = false;

                try
                {
                    if (enclosureDevice is null)
                    {
                        // Runs only on the creation path, before AddNewEnclosureDevice records the
                        // same guid on the new device.
                        InvalidateStaleMyProjectsGuid(project, guid, Infrastructure.DomainObjectFramework.ObjectType.EnclosureDevice);

                        enclosureDevice = AddEnclosureDeviceToCompatibleEnclosure(modelInfoSelection.modelInfo, area, guid, itemDto);
                        // Enclosure import is attempted only when the selection type is
                        // Compatible. It does not assign enclosureDevice, so the failure event
                        // below is still sent and false is returned.
                        if (enclosureDevice is null && modelInfoSelection.modelInfoSelectionType == DomainObjects.SystemSyncUtils.ModelInfoSelectionType.Compatible)
                        {
                            MyProjectsEnclosureImport.DoEnclosureImport(project, area, modelInfoSelection.modelInfo, itemDto, eventHandler);
                        }
                        // Set even when creation returned null; the rename below runs only for a
                        // non-null device, so this has no effect in that case.
                        isNewlyCreated = true;
                    }
                    else
                    {
                        enclosureDevice = HandleExistingEnclosureDevice(enclosureDevice, area, modelInfoSelection.modelInfo, itemDto, guid, eventHandler);
                    }

                    if (enclosureDevice is not null)
                    {
                        // New devices are always given the item's name. Existing ones are renamed
                        // only when the name formatted with their parent enclosure's name differs
                        // from the item's name.
                        var myProjectName = LineItemNameFormatter.ModifyName(enclosureDevice.Name, enclosureDevice.BelridorParent.Name);

                        if (isNewlyCreated || myProjectName != itemDto.Name)
                        {
                            SetItemName(enclosureDevice, itemDto.Name);
                        }
                        importEventMsg = MyProjectsImportEventMarshaller.GetImportSingleEnclosureDeviceSuccessMsg(itemDto, enclosureDevice, area);

                        Log.LogInformation(importEventMsg);
                        eventHandler(ImportMessageType.DeviceImportSuccess, importEventMsg);

                        return true;
                    }
                    else
                    {
                        // Reached when no free compatible slot was found for a new device, or when
                        // handling an existing one yielded null.
                        eventHandler(ImportMessageType.DeviceImportFailure,
                            MyProjectsImportEventMarshaller.GetEnclosureDeviceUnableToFindCompatibleEnclosureErrorMsg(itemDto, area));
                    }
                }
                catch (System.Exception e)
                {
                    // The detailed message built next only goes to the log; the handler receives
                    // the marshaller's generic failure message.
                    Log.LogError(e);
                    var eventMsg = "Unable to add new MyProjects enclosure device " + itemDto.Name + " to area " + area.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator + " due to exception " + e.Message;
                    Log.LogInformation(eventMsg);
                    eventHandler(ImportMessageType.DeviceImportFailure, MyProjectsImportEventMarshaller.GetImportSingleProductFailedDueToErrorMsg(itemDto));
                }
            }
            return false;
        }

        /// <summary>
        /// Updates a device found by its imported id in three steps. First it applies the group
        /// owner move, then the cross-area move, then a model check and the metadata update. The
        /// model itself is never changed here; a different requested model only produces a warning.
        /// </summary>
        private static EnclosureDevice HandleExistingEnclosureDevice(EnclosureDevice enclosureDevice, Area area, ModelInfo modelInfo, UnitItemInstanceDto itemDto, Guid guid, MyProjectsEventUpdateHandler eventHandler)
        {
            // Captured before any move. This existing model number, not the requested one, is what
            // gets written into the metadata at the end.
            var modelNumber = enclosureDevice.ModelInfo.GetFullBelridorModelNumber();

            Log.LogInformation("Found existing enclosure device {EnclosureDevicePath} to update with dto {DtoName} in project using model # {ModelNumber}",
                enclosureDevice.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator + ":(" + enclosureDevice.Position.ToString() + ")", itemDto.Name, modelNumber);

            // The order matters: the area move checks the device's parent after the group move, so
            // if the group move already placed the device under the target area, the area move
            // does nothing.
            MoveEnclosureDeviceInEnclosure(enclosureDevice, area, modelInfo, itemDto, eventHandler);
            MoveEnclosureDeviceInGivenArea(enclosureDevice, area, modelInfo, itemDto, eventHandler);

            // Compares the ModelInfo references. Because the device keeps its model, any
            // difference is only reported as a warning.
            if (modelInfo != enclosureDevice.ModelInfo)
            {
                var oldModelNumber = enclosureDevice.ModelInfo.GetFullBelridorModelNumber();
                var newModelNumber = modelInfo.GetFullBelridorModelNumber();
                Log.LogInformation("Unable to update modelnumber from {OldModelNumber} to {NewModelNumber}", oldModelNumber, newModelNumber);
                eventHandler(ImportMessageType.Warning, MyProjectsImportEventMarshaller.GetProductModelNumChangeFailureMsg(itemDto, oldModelNumber, newModelNumber));
            }
            enclosureDevice?.GetMyProjectItemsToDomainObjectMap().UpdateMetaData(ParseGuid(itemDto.UID), modelNumber);
            return enclosureDevice;
        }

        /// <summary>
        /// Acts only for items with grouping info whose group owner in this area is an Enclosure
        /// other than the device's current parent. The device goes to the owner's first free
        /// compatible slot; if there is none, it stays where it is and a warning is sent.
        /// </summary>
        private static void MoveEnclosureDeviceInEnclosure(EnclosureDevice enclosureDevice, Area area, ModelInfo modelInfo, UnitItemInstanceDto itemDto, MyProjectsEventUpdateHandler eventHandler)
        {
            var parent = enclosureDevice.BelridorParent as Enclosure;
            if (itemDto.HasGroupingInfo())
            {
                if (Instance.GetGroupOwner(itemDto.GetGroupId(), area.Id, Infrastructure.DomainObjectFramework.ObjectType.Enclosure) is Enclosure enclosure && enclosure.Id != parent.Id)
                {
                    var result = GetPositionInGivenEnclosure(modelInfo, enclosure);

                    if (result is not null)
                    {
                        // Position is assigned first because this overload of MoveEnclosureDevice
                        // takes no position argument.
                        enclosureDevice.Position = result.Item2;
                        enclosure.MoveEnclosureDevice(enclosureDevice);
                    }
                    else
                    {
                        // The log and the warning name the device's current enclosure.
                        Log.LogInformation("Unable to move enclosure device {EnclosureDevice} to enclosure {Enclosure}", enclosureDevice.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator, parent.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator);
                        eventHandler(ImportMessageType.Warning, MyProjectsImportEventMarshaller.GetEnclosureDeviceFailedToMoveInEnclosureErrorMsg(enclosureDevice, parent));
                    }
                }
            }
        }

        /// <summary>
        /// Acts only when the device's enclosure is not directly under the target area. It looks
        /// for a slot with the same search used for new devices. If no enclosure in the area has
        /// room, it builds a new enclosure around the device instead of leaving it in the old area.
        /// </summary>
        private static void MoveEnclosureDeviceInGivenArea(EnclosureDevice enclosureDevice, Area area, ModelInfo modelInfo, UnitItemInstanceDto itemDto, MyProjectsEventUpdateHandler eventHandler)
        {
            if (enclosureDevice.BelridorParent is Enclosure parent && parent.BelridorParent != area)
            {
                Log.LogInformation("Attempting to move existing enclosure device {Name} from area {FromArea} to {ToArea}", itemDto.Name, enclosureDevice.BelridorParent.Name, area.Name);
                var fromArea = parent.BelridorParent as Area;

                var result = GetCompatibleEnclosureAndPositionForEnclosureDevice(modelInfo, area, itemDto);

                if (result is not null)
                {
                    var enclosure = result.Item1;
                    // The slot number is cast to int for this MoveEnclosureDevice overload.
                    var position = (int)result.Item2;
                    try
                    {
                        enclosure.MoveEnclosureDevice(position, enclosureDevice);
                        eventHandler(ImportMessageType.Ok, MyProjectsImportEventMarshaller.GetProductMoveSuccessMsg(itemDto, fromArea, area));
                    }
                    catch (System.Exception e)
                    {
                        // If the move throws, the device stays in its old enclosure and the import
                        // goes on; the failure is reported only as a warning.
                        Log.LogInformation("Unable to move enclosure device from enclosure {FromEnclosure} to enclosure {ToEnclosure} due to exception {Exception}",
                            parent.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator, enclosure.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator, e.Message);
                        Log.LogWarning(e);
                        eventHandler(ImportMessageType.Warning, MyProjectsImportEventMarshaller.GetImportSingleProductFailedDueToErrorMsg(itemDto));
                    }
                }
                else
                {
                    // No suitable enclosure found to move device, add a new enclosure with the device
                    parent = area.AddNewEnclosure(enclosureDevice);

                    // Passes isNewEnclosure: true so the newly created enclosure is processed by
                    // the enclosure import logic for this item.
                    MyProjectsEnclosureImport.HandleEnclosureUpdate(area, parent, isNewEnclosure: true, itemDto);
                    Log.LogInformation("Enclosure device {EnclosureDeviceModel} is Added to new enclosure {EnclosureModel}", enclosureDevice.BelridorModelNumber, parent.BelridorModelNumber);
                }
            }
        }

        /// <summary>
        /// Creates the device in the given slot and records the guid under the item's model number,
        /// so the next import's lookup in DoEnclosureDeviceImport finds it. Returns null on any
        /// failure.
        /// </summary>
        private static EnclosureDevice AddNewEnclosureDevice(Enclosure parentEnclosure, uint position, ModelInfo modelInfo, Guid guid, UnitItemInstanceDto itemDto)
        {
            EnclosureDevice enclosureDevice = null;
            try
            {
                enclosureDevice = parentEnclosure.AddNewEnclosureDevice(modelInfo, position);
                enclosureDevice.GetMyProjectItemsToDomainObjectMap().AddMyProjectObjectId(guid, itemDto.ModelNumber);
                return enclosureDevice;
            }
            catch (Exception e)
            {
                Log.LogError(e, "Unable to create new enclosure device due to exception {ExceptionMessage}", e.Message);
                // If recording the id throws, the device that was already created is deleted so no
                // unmapped device is left behind. If creation itself threw, the variable is still
                // null and nothing is deleted.
                enclosureDevice?.Delete();
            }
            return null;
        }

        /// <summary>
        /// Group members try their group owner enclosure first; all other items scan every
        /// enclosure in the area.
        /// </summary>
        private static Tuple<Enclosure, uint> GetCompatibleEnclosureAndPositionForEnclosureDevice(ModelInfo modelInfo, Area area, UnitItemInstanceDto itemDto)
        {
            Tuple<Enclosure, uint> enclosureAndPosition;
            if (itemDto.IsGroupMember())
            {
                enclosureAndPosition = GetCompatibleEnclosureAndPositionOnGroupedPanel(modelInfo, area, itemDto);
            }
            else
            {
                enclosureAndPosition = GetCompatibleEnclosureFromAllEnclosures(modelInfo, area);
            }

            return enclosureAndPosition;
        }

        /// <summary>
        /// Falls back to scanning every enclosure in the area when there is no group owner, the
        /// owner is not an Enclosure, or the owner has no free slot for this model. For example, if
        /// the owner's only slot for the model is occupied, the first other enclosure with room is
        /// used.
        /// </summary>
        private static Tuple<Enclosure, uint> GetCompatibleEnclosureAndPositionOnGroupedPanel(ModelInfo modelInfo, Area area, UnitItemInstanceDto itemDto)
        {
            Tuple<Enclosure, uint> compatibleEnclosureAndPosition = null;
            if (Instance.GetGroupOwner(itemDto.GetGroupId(), area.Id, Infrastructure.DomainObjectFramework.ObjectType.Enclosure) is Enclosure groupOwner)
            {
                compatibleEnclosureAndPosition = GetPositionInGivenEnclosure(modelInfo, groupOwner);
            }

            if (compatibleEnclosureAndPosition is null)
            {
                Log.LogInformation("Unable to locate compatible group owner enclosure in area {Area} for enclosure device {EnclosureDevice}",
                    area.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator, modelInfo.GetFullBelridorModelNumber());
                compatibleEnclosureAndPosition = GetCompatibleEnclosureFromAllEnclosures(modelInfo, area);
            }

            return compatibleEnclosureAndPosition;
        }

        /// <summary>
        /// Takes enclosures in the order GetAllEnclosures returns them, and the first one with a
        /// free compatible slot wins. An area with no enclosures, or none with room, logs a message
        /// and returns null.
        /// </summary>
        private static Tuple<Enclosure, uint> GetCompatibleEnclosureFromAllEnclosures(ModelInfo modelInfo, Area area)
        {
            foreach (var enclosure in area.GetAllEnclosures())
            {
                var result = GetPositionInGivenEnclosure(modelInfo, enclosure);
                if (result is not null)
                {
                    return result;
                }
            }

            Log.LogInformation("Unable to locate compatible enclosure in area {Area} for enclosure device {EnclosureDevice}",
                area.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator, modelInfo.GetFullBelridorModelNumber());

            return null;
        }

        /// <summary>
        /// A slot qualifies when the enclosure model's position infos list it with a ModelInfos
        /// collection containing modelInfo, and no device currently sits there. Slots are tried in
        /// declared order. For example, if positions 1 and 2 both accept the model and position 1
        /// is occupied, the result is (enclosure, 2). Returns null if the enclosure model has no
        /// EnclosureInfo or no position infos.
        /// </summary>
        private static Tuple<Enclosure, uint> GetPositionInGivenEnclosure(ModelInfo modelInfo, Enclosure enclosure)
        {
            Tuple<Enclosure, uint> matchedPosition = null;
            if (enclosure.ModelInfo.EnclosureInfo is not null && enclosure.ModelInfo.EnclosureInfo.EnclosureDevicePositionInfos is not null)
            {
                var validPosition = enclosure.ModelInfo.EnclosureInfo.EnclosureDevicePositionInfos.Where(positionInfo => positionInfo.ModelInfos.Contains(modelInfo));

                foreach (var positionInfo in validPosition)
                {
                    var position = (uint)positionInfo.EnclosureDevicePositionNumber;
                    if (enclosure.GetEnclosureDeviceAtPosition(position) is null)
                    {
                        Log.LogInformation("Found compatible enclosure {Enclosure} with available position {Position} for enclosure device {EnclosureDevice}",
                            enclosure.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator, position, modelInfo.GetFullBelridorModelNumber());
                        matchedPosition = new Tuple<Enclosure, uint>(enclosure, position);
                        break;
                    }
                }
            }
            return matchedPosition;
        }

        /// <summary>
        /// Combines the slot search with device creation. It returns null when there is no slot,
        /// when the creation helper fails, or when the search throws.
        /// </summary>
        private static EnclosureDevice AddEnclosureDeviceToCompatibleEnclosure(ModelInfo modelInfo, Area area, Guid guid, UnitItemInstanceDto itemDto)
        {
            // Declared outside the try so the catch can log the chosen enclosure's path. The path
            // is logged as "n/a" when the exception happened before an enclosure was chosen.
            Enclosure enclosure = null;
            try
            {
                var  result = GetCompatibleEnclosureAndPositionForEnclosureDevice(modelInfo, area, itemDto);

                if (result is not null)
                {
                    enclosure = result.Item1;
                    var position = result.Item2;

                    Log.LogInformation("Found compatible enclosure {Enclosure} with available position {Position} for enclosure device {EnclosureDevice}, now adding it",
                        enclosure.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator, position, modelInfo.GetFullBelridorModelNumber());

                    return AddNewEnclosureDevice(enclosure, position, modelInfo, guid, itemDto);
                }
            }
            catch (Exception e)
            {
                var enclosurePath = "n/a";
                if (enclosure is not null)
                {
                    enclosurePath = enclosure.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator;
                }
                Log.LogInformation("Unable to add enclosure device {EnclosureDevice} to enclosure {EnclosurePath} due to exception {Exception}", modelInfo.GetFullBelridorModelNumber(), enclosurePath, e.Message);
                Log.LogError(e);
            }
            return null;
        }
    }
    #endregion
}
