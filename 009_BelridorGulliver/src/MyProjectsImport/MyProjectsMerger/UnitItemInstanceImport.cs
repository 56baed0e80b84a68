/*
 * Imports ordered MyProjects line items into a local project, placing each one in its area as a
 * shade, light, keypad, control station, enclosure, enclosure device or sensor. The public Import
 * sorts the items into two passes, group owners first and then everything else, and runs both
 * through the same per-item dispatch. Each item picks a model in up to three steps, the last of
 * which may fetch the item's configuration from the server. Enclosure devices are not placed
 * during the passes but queued and placed at the end. The static group-owner map is rebuilt on
 * every call, so calls must not overlap.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.SystemSyncUtils;
using static Belridor.Gulliver.DomainObjects.SystemSyncUtils.ModelInfoSelector;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.MyProjectsImport.MyProjectsFetcher.DTO;
using Belridor.Gulliver.MyProjectsImport.MyProjectsImportManagement;
using Belridor.Gulliver.MyProjectsImport.MyProjectsImportManagement.Enum;
using static Belridor.Gulliver.MyProjectsImport.MyProjectsImportManagement.SolutionOption;
using Belridor.Gulliver.MyProjectsImportExport.MyProjectsMerger;
using Belridor.Gulliver.MyProjectsImport.MyProjectsMerger.Enum;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.MyProjectsImport.MyProjectsMerger
{
    [BelridorLogging]
    internal class UnitItemInstanceImport : MyProjectsBaseImport
    {
        /// <summary>
        /// Holds the arguments for one deferred DoEnclosureDeviceImport call. Entries are collected
        /// during both passes and replayed in order once every enclosure exists.
        /// </summary>
        internal struct EnclosureDeviceImportInfo
        {
            public ModelInfoSelection modelInfoSelection;
            public Area area;
            public UnitItemInstanceDto itemDto;

            public EnclosureDeviceImportInfo(ModelInfoSelection modelInfoSelection, Area area, UnitItemInstanceDto itemDto)
            {
                this.modelInfoSelection = modelInfoSelection;
                this.area = area;
                this.itemDto = itemDto;
            }
        }

        /// <summary>
        /// Maps a group id to the owner DTO found in the current import. The map is static, so it
        /// outlives a call and is rebuilt at the start of each public Import.
        /// </summary>
        static Dictionary<Guid, UnitItemInstanceDto> GroupOwnerInfos = new Dictionary<Guid, UnitItemInstanceDto>();
        /// <summary>
        /// When two owners share a group id, the first one seen is kept and later ones are ignored.
        /// </summary>
        static void AddGroupOwnerInfo(Guid groupId, UnitItemInstanceDto unitItem)
        {
            if (!GroupOwnerInfos.ContainsKey(groupId))
            {
                GroupOwnerInfos.Add(groupId, unitItem);
            }
        }

        /// <summary>
        /// Returns null for an unknown group id, including an empty map before any import has run.
        /// </summary>
        public static UnitItemInstanceDto GetGroupOwnerInfo(Guid groupId)
        {
            if (!GroupOwnerInfos.ContainsKey(groupId))
            {
                return null;
            }

            return GroupOwnerInfos[groupId];
        }

        /// <summary>
        /// Splits the items into owners and non-owners, records owners by group id, imports owners
        /// and then non-owners through the same lists, and finally places the queued enclosure
        /// devices. baseModelNumberMap and the enclosure queue are shared by both passes.
        /// </summary>
        internal static void Import(List<MyProjectUnitItemInstance> unitItemInstanceList, Project project, IDictionary<string, Area> areaUidToAreaMap, MyProjectsEventUpdateHandler eventHandler)
        {
            Log.LogInformation("Got " + unitItemInstanceList.Count + " unit item instances to import");

            IDictionary<string, List<Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo>> baseModelNumberMap = new Dictionary<string, List<Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo>>();

            IList<EnclosureDeviceImportInfo> enclosureDevicesToImport = new List<EnclosureDeviceImportInfo>();

            // Setup Line Item group Owner list
            Singleton<LineItemGroupOwnerHandler>.Cleanup();
            // Replaced rather than added to, so owners from an earlier import cannot answer
            // lookups in this one.
            GroupOwnerInfos = new Dictionary<Guid, UnitItemInstanceDto>();
            List<MyProjectUnitItemInstance> lineItemOwnerList = new List<MyProjectUnitItemInstance>();
            List<MyProjectUnitItemInstance> nonGroupOwnerList = new List<MyProjectUnitItemInstance>();

            foreach (MyProjectUnitItemInstance lineItem in unitItemInstanceList)
            {
                if (lineItem.unitItemInstanceDto.IsGroupOwner())
                {
                    lineItemOwnerList.Add(lineItem);
                    UnitItemInstanceDto unitItem = lineItem.unitItemInstanceDto;
                    // An owner whose group id is empty is still imported in the owner pass, but it
                    // is not registered.
                    if (unitItem.GetGroupId() != Guid.Empty)
                    {
                        AddGroupOwnerInfo(unitItem.GetGroupId(), unitItem);
                    }
                }
                else
                {
                    nonGroupOwnerList.Add(lineItem);
                }
            }


            // Secondary sort to put group members ahead of the others
            nonGroupOwnerList = System.Linq.Enumerable.ToList(System.Linq.Enumerable.OrderBy(nonGroupOwnerList, lineItem => !lineItem.unitItemInstanceDto.IsGroupMember()));

            // By adding line owners first, we make sure all enclosures (panels) are added before backbox and devices
            Import(lineItemOwnerList, project, areaUidToAreaMap, eventHandler, baseModelNumberMap, enclosureDevicesToImport);

            // The non-owner list was sorted on !IsGroupMember, which puts false first, so group
            // members come before ungrouped items; OrderBy is stable, so input order holds within
            // each block.
            Import(nonGroupOwnerList, project, areaUidToAreaMap, eventHandler, baseModelNumberMap, enclosureDevicesToImport);

            // Runs last so that every enclosure placed by either pass already exists when its
            // devices are added.
            foreach (var info in enclosureDevicesToImport)
            {
                MyProjectsEnclosureDeviceImport.DoEnclosureDeviceImport(project, info.area, info.modelInfoSelection, info.itemDto, eventHandler);
            }
        }

        /// <summary>
        /// Handles each item on its own: it resolves the parent area, sends shades to the shade
        /// path and everything else to the device path. A failure reports that item and moves on,
        /// so one bad item never stops the rest.
        /// </summary>
        private static void Import(List<MyProjectUnitItemInstance> unitItemInstanceList, Project project, IDictionary<string, Area> areaUidToAreaMap, MyProjectsEventUpdateHandler eventHandler, IDictionary<string, List<Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo>> baseModelNumberMap, IList<EnclosureDeviceImportInfo> enclosureDevicesToImport)
        {
            foreach (MyProjectUnitItemInstance unitItemInstance in unitItemInstanceList)
            {
                UnitItemInstanceDto itemDto = unitItemInstance.unitItemInstanceDto;

                // An item whose ParentUid has no area in the map is logged, reported as a device
                // import failure and skipped.
                Area area = FindAreaInMap(areaUidToAreaMap, itemDto.ParentUid);
                if (area == null)
                {
                    Log.LogInformation("Unable to find parent area for MyProjects device " + itemDto.Name + ", dropping it. UID: " + itemDto.UID);
                    eventHandler(ImportMessageType.DeviceImportFailure, MyProjectsImportEventMarshaller.GetImportSingleProductFailedDueToErrorMsg(itemDto));
                    continue;
                }

                // Handle shades
                if (itemDto.Product.ProductFamily == UnitItemInstanceDto.ShadeProductFamilyType)
                {
                    // Shades are recognised by product family alone and never go through model
                    // selection.
                    HandleShadeImport(itemDto, area, project, eventHandler);
                    continue;
                }
                
                // Handle devices
                HandleDeviceImport(unitItemInstance, area, project, baseModelNumberMap, enclosureDevicesToImport, eventHandler);
            }
        }

        /// <summary>
        /// Imports a shade only when its product name parses to a UnitItemInstanceProductName
        /// value. Any other name is reported as an unsupported shade.
        /// </summary>
        private static void HandleShadeImport(UnitItemInstanceDto itemDto, Area area, Project project, MyProjectsEventUpdateHandler eventHandler)
        {
            UnitItemInstanceProductName productName;

            // Enum.TryParse is case-sensitive here and also accepts a numeric string, which parses
            // as a value.
            if (System.Enum.TryParse(itemDto.Product.Name, out productName))
            {
                MyProjectsShadeImport.DoShadeImport(productName, itemDto, area, project, eventHandler);
                return;
            }

            string failureMsg = MyProjectsImportEventMarshaller.GetImportSingleShadeFailedUnsupportedMsg(itemDto);
            eventHandler(ImportMessageType.DeviceImportFailure, failureMsg);
            Log.LogInformation(failureMsg);
        }

        /// <summary>
        /// Chooses a model for the item, then dispatches on the selection type to the matching
        /// importer. An unknown type, or no model at all, is reported as an unsupported product.
        /// </summary>
        private static void HandleDeviceImport(MyProjectUnitItemInstance unitItemInstance, Area area, Project project, IDictionary<string, List<Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo>> baseModelNumberMap, IList<EnclosureDeviceImportInfo> enclosureDevicesToImport, MyProjectsEventUpdateHandler eventHandler)
        {
            UnitItemInstanceDto itemDto = unitItemInstance.unitItemInstanceDto;
            ModelInfoSelection modelInfoSelection;
            IList<ModelInfoSelection> controlStationOfModelInfoSelections;

            // When this returns false, modelInfoSelection holds no model and the else branch
            // reports the item.
            if (SelectModelInfoFromUnitItemInstance(unitItemInstance, area, project, baseModelNumberMap, out modelInfoSelection, out controlStationOfModelInfoSelections))
            {
                string failureMsg;
                switch (modelInfoSelection.modelInfoSelectionType)
                {
                    case ModelInfoSelectionType.ControlStation:
                        // Only this case uses the list of control-station selections. Its colour
                        // comes from the first entry in that list.
                        MyProjectsControlStationImport.DoControlStationImport(project, area, controlStationOfModelInfoSelections, modelInfoSelection.colorAbbreviation, itemDto, eventHandler);
                        break;
                    case ModelInfoSelectionType.ControlStationDevice:
                        MyProjectsControlStationDeviceImport.DoControlStationDeviceImport(project, area, modelInfoSelection.modelInfo, modelInfoSelection.colorAbbreviation, itemDto, eventHandler);
                        break;
                    case ModelInfoSelectionType.SmartLamp:
                        // A hardwired light is placed from the lamp info's fixture type, not from
                        // modelInfo.
                        MyProjectsLightImport.DoLightImport(project, area, modelInfoSelection.smartLampInfo.FixtureProductType, itemDto, eventHandler);
                        break;
                    case ModelInfoSelectionType.Enclosure:
                        // This depends on group owners placed earlier, which is why owners are
                        // imported in their own pass first.
                        if (ShouldEnclosureBeImportedAsEnclosureDevice(project, itemDto, area, modelInfoSelection.modelInfo))
                        {
                            enclosureDevicesToImport.Add(new EnclosureDeviceImportInfo(modelInfoSelection, area, itemDto));
                        }
                        else
                        {
                            MyProjectsEnclosureImport.DoEnclosureImport(project, area, modelInfoSelection.modelInfo, itemDto, eventHandler);
                        }
                        break;
                    case ModelInfoSelectionType.EnclosureDevice:
                        // Always queued, so it lands after every enclosure from both passes.
                        enclosureDevicesToImport.Add(new EnclosureDeviceImportInfo(modelInfoSelection, area, itemDto));
                        break;
                    case ModelInfoSelectionType.Sensor:
                        // The sensor importer gets neither the area nor the project, only the DTO
                        // and the handler.
                        MyProjectsSensorImport.DoSensorImport(itemDto, eventHandler);
                        break;
                    default:
                        failureMsg = MyProjectsImportEventMarshaller.GetImportSingleProductFailedUnsupportedErrorMsg(itemDto);
                        Log.LogInformation(failureMsg + " - Unknown modelInfoSelectionType " + modelInfoSelection.modelInfoSelectionType);
                        eventHandler(ImportMessageType.DeviceImportFailure, failureMsg);
                        break;
                }
            }
            else
            {
                string failureMsg = MyProjectsImportEventMarshaller.GetImportSingleProductFailedUnsupportedErrorMsg(itemDto);
                Log.LogInformation(failureMsg + " - no modelInfo set, this product was filtered out");
                eventHandler(ImportMessageType.DeviceImportFailure, failureMsg);
            }
        }

        /// <summary>
        /// Returns true only for a group member whose group owner in this area is a compatible
        /// enclosure, or whose UID is already mapped, under its model number, by an existing
        /// enclosure device. Items that are not group members always return false.
        /// </summary>
        public static bool ShouldEnclosureBeImportedAsEnclosureDevice(Project project, UnitItemInstanceDto unitItem, Area area, Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo)
        {
            // Treat this enclosure as an enclosure device if:
            // * It's a group member
            // * and EITHER the HomeWorks group owner is an enclosure that supports the modelInfo of this enclosure OR a compatible panel exists
            bool retVal = false;

            if (unitItem.IsGroupMember())
            {
                Guid groupId = unitItem.GetGroupId();
                // The owner is looked up by group id, area id and the Enclosure object type.
                // Anything that is not an Enclosure fails the first test.
                object groupOwner = Singleton<LineItemGroupOwnerHandler>.Instance.GetGroupOwner(groupId, area.Id, ObjectType.Enclosure);

                Enclosure groupOwnerEnclosure = groupOwner as Enclosure;
                if (groupOwnerEnclosure != null && groupOwnerEnclosure.IsCompatibleWithModelInfo(modelInfo))
                {
                    // Group owner is backbox, so import it as an enclosure device
                    retVal = true;
                }
                else if (System.Linq.Enumerable.Any(project.GetRootArea().GetAllEnclosureDevices(), ec =>
                {
                    // Example: an enclosure device maps model number "X" to id G. An item with
                    // ModelNumber "X" and UID G matches; an unmapped model number gives no id, so
                    // that device does not match.
                    Guid? id = ec.GetMyProjectItemsToDomainObjectMap().GetMyProjectObjectId(unitItem.ModelNumber);
                    Guid itemUid = ParseGuid(unitItem.UID);

                    if (!id.HasValue)
                        return false;

                    return id.GetValueOrDefault() == itemUid;
                }))
                {
                    // Check if a MyProject panel with the same model number as the enclosure exists - if so, the enclosure will be imported as a panel so this enclosure must be imported as an enclosure device
                    retVal = true;
                }
                else
                {
                    // Only the log line is written here; the method still returns false and the
                    // caller imports the item as a plain enclosure.
                    Log.LogInformation("No compatible panel exists for grouped device {DeviceName} in area {AreaGraphicalPath}", unitItem.Name, area.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Tries three lookups in turn and stops at the first that finds something. First it looks
        /// up model number, family and faceplate system; then the configuration's selections; then
        /// the control-station selections built from those same selections. modelInfoSelections
        /// stays empty unless the third step is reached.
        /// </summary>
        private static bool SelectModelInfoFromUnitItemInstance(MyProjectUnitItemInstance unitItemInstance, Area area, Project project, IDictionary<string, List<Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo>> baseModelNumberMap, out ModelInfoSelection modelInfoSelection, out IList<ModelInfoSelection> modelInfoSelections)
        {
            UnitItemInstanceDto itemDto = unitItemInstance.unitItemInstanceDto;
            bool modelInfoFound = false;

            string productName = unitItemInstance.unitItemInstanceDto.ModelNumber;
            string productFamily = unitItemInstance.unitItemInstanceDto.Product.ProductFamily;
            // The faceplate system comes from the first tag only, and is null when there are no
            // tags.
            string faceplateSystem = unitItemInstance.unitItemInstanceDto.Tags?.FirstOrDefault()?.FaceplateSystem;

            modelInfoSelection = ModelInfoSelector.GetModelInfoSelection(productName, productFamily, faceplateSystem, project, baseModelNumberMap);
            modelInfoSelections = new List<ModelInfoSelection>();

            if (modelInfoSelection.modelInfo == null)
            {
                // This may send a request to the server the first time; the result is stored on
                // the DTO for later calls.
                var config = unitItemInstance.GetConfiguration();

                modelInfoSelection = ModelInfoSelector.GetModelInfoSelection(config.Selections, project);

                if (modelInfoSelection.modelInfo == null)
                {
                    modelInfoSelections = ModelInfoSelector.GetControlStationOfModelInfoSelections(config.Selections, project);
                    if (modelInfoSelections.Count > 0)
                    {
                        // The third step keeps the selection returned by the second step but
                        // changes its type, so the device path sends it to the control-station
                        // importer.
                        modelInfoSelection.modelInfoSelectionType = ModelInfoSelectionType.ControlStation;
                        modelInfoSelection.colorAbbreviation = modelInfoSelections[0].colorAbbreviation;
                        modelInfoFound = true;
                    }
                }
                else
                {
                    modelInfoFound = true;
                }
            }
            else
            {
                modelInfoFound = true;
            }

            return modelInfoFound;
        }
    }
}
