/*
 * Reverts devices in a project to older equivalent models by looking up each device's model ID in
 * a mapping read from an XML file. Each matching device is swapped for one built from the mapped
 * model. The mapping is loaded lazily on first use: the embedded copy is written to the app data
 * folder if no file is there yet, then deserialized and cut down to the entries whose version
 * lists name the current project's original GUI major.minor version. Enclosures are migrated
 * before control stations. Each migrated device replaces the old one on its floor, and the old
 * device template is deleted once nothing uses it.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.DomainObjects.AsBuilt;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.QuantumConverter;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;

namespace Belridor.Gulliver.DomainObjects
{
    internal class ReverseMigrationManager : Singleton<ReverseMigrationManager>
    {
        /// <summary>
        /// Cached, version-filtered mapping. Null means it is not loaded yet, and OnCleanUp resets
        /// it to null so the next access reloads it and re-reads the project version.
        /// </summary>
        private List<ModelInfoMapping> modelInfoIdMapping;
        private const string configFileName = "ModelInfoIdMapping.xml";
        private ReverseMigrationManager() { }

        private List<ModelInfoMapping> ModelInfoIdMapping
        {
            get
            {
                if (modelInfoIdMapping == null)
                {
                    LoadModelInfoIdMapping();
                }

                return modelInfoIdMapping;
            }
        }

        /// <summary>
        /// Enclosures are processed first, then control stations, and both walk every leaf area of
        /// every floor of the target provider.
        /// </summary>
        public void ReverseMigrateDevices(IQuantumDomainObjectProvider targetProvider, ILDPlusDomainObjectProvider sourceProvider)
        {
            ReverseMigrateEnclosures(targetProvider, sourceProvider);
            ReverseMigrateControlStations(targetProvider, sourceProvider);
        }

        /// <summary>
        /// Matches against the source side of each entry, which is the model a device is reverted
        /// to, not the model it currently has.
        /// </summary>
        public bool IsModelInfoExistsInMapping(uint modelInfoId)
        {
            return ModelInfoIdMapping.Any(modelInfoMapping => modelInfoMapping.SoureModelInfoId == modelInfoId);
        }

        protected override void OnCleanUp()
        {
            modelInfoIdMapping = null; base.OnCleanUp();
        }

        /// <summary>
        /// The null check repeats the property's, so a direct call never reloads a mapping that is
        /// already cached.
        /// </summary>
        private void LoadModelInfoIdMapping()
        {
            if (modelInfoIdMapping == null)
            {
                CopyConfigFile();
                var filePath = Path.Combine(GulliverCoreConfiguration.Instance.AppDataDirectory, configFileName);
                Deserialize(filePath, typeof(ModelInfoIdMapping));
            }

        }

        private void CopyConfigFile()
        {
            var appDataFolderFilePath = new FileInfo(Path.Combine(GulliverCoreConfiguration.Instance.AppDataDirectory, configFileName));

            // An existing file is never overwritten, so a mapping already in the app data folder
            // is kept instead of the embedded one.
            if (!appDataFolderFilePath.Exists)
            {
                using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Belridor.Gulliver.DomainObjects.AsBuilt.Migration.ModelInfoIdMapping.xml"))
                {
                    using (var fileStream = new FileStream(appDataFolderFilePath.FullName, FileMode.Create))
                    {
                        for (var i = 0; i < stream.Length; i++)
                        {
                            fileStream.WriteByte((byte)stream.ReadByte());
                        }
                    }
                }
            }
        }

        private void Deserialize(string path, Type type)
        {
            var reader = new XmlSerializer(type);
            using (var file = new FileStream(path, FileMode.Open))
            {
                var myReader = new XmlTextReader(file);
                // With a null resolver, the reader does not fetch any external resource that the
                // file references.
                myReader.XmlResolver = null;
                var document = reader.Deserialize(myReader);
                if (type == typeof(ModelInfoIdMapping))
                {
                    // Builds the key from the project's original GUI version, so major 3 and minor
                    // 2 give "3.2". An entry is kept if that key appears in either its supported
                    // or its not-supported version list.
                    var qVersion = string.Format("{0}.{1}", DatabaseVersionManager.CurrentProjectOriginalVersion.GUIVersion.MajorVersion, DatabaseVersionManager.CurrentProjectOriginalVersion.GUIVersion.MinorVersion);
                    modelInfoIdMapping = (document as ModelInfoIdMapping).ModelInfo.ToList().Where(a => a.SupportedVersions.Contains(qVersion) || a.NotSupportedQuantumVersions.Contains(qVersion)).ToList();
                }
            }
        }

        private void ReverseMigrateEnclosures(IQuantumDomainObjectProvider targetProvider, ILDPlusDomainObjectProvider sourceProvider)
        {
            // Shade enclosures are skipped, and every other enclosure is migrated by its own
            // model.
            targetProvider.GetFloors().ForEach(sheet => targetProvider.GetLeafAreas(sheet.Id).ForEach(area => area.GetAllEnclosures().ForEach(enclosure =>
            {
                if (!enclosure.IsShadeEnclosure)
                { ReverseMigrate(targetProvider, sourceProvider, enclosure, enclosure.ModelInfo); }
            })));
        }

        private void ReverseMigrateControlStations(IQuantumDomainObjectProvider targetProvider, ILDPlusDomainObjectProvider sourceProvider)
        {
            targetProvider.GetFloors().ForEach(sheet =>
                targetProvider.GetLeafAreas(sheet.Id).ForEach(area => area.GetAllControlStations().ForEach(controlStation =>
                {
                    // Only stations where at least one device has a mapped model are changed, and
                    // all other stations are left as they are.
                    if (controlStation.GetControlStationDevices().Any(device => GetNewModelInfoForReverseMigration(device.ModelInfo) != null))
                    {
                        var isPicoPedestalSelected = controlStation.UsePicoPedestal;
                        var parentArea = (Area)controlStation.BelridorParent;
                        var csIDs = new List<ControlStation>();
                        // ReverseMigrateSingleControlStation migrates a station by its first
                        // device's model only, so every device after the first is moved into its
                        // own new station in the same area before migration. With devices A, B, C,
                        // B goes to a new station T1 and C to T2, leaving A alone in the original.
                        var deviceIDs = controlStation.ObservableControlStationDevices.Skip(1).ToList();
                        for (var i = 0; i < deviceIDs.Count; i++)
                        {
                            var temp = parentArea.AddNewControlStation();
                            temp.MoveControlStationDevice(deviceIDs[i]);
                            csIDs.Add(temp);
                        }

                        // Migration replaces the original with a new object, so the variable is
                        // reassigned and the later moves target the replacement.
                        controlStation = ReverseMigrateSingleControlStation(targetProvider, sourceProvider, controlStation);

                        // Temporary stations are taken in creation order. Each one is migrated
                        // alone, its single device is moved back into the migrated original, and
                        // the emptied station is deleted, so with A, B, C the devices end up in
                        // the order A, B, C.
                        while (csIDs.Any())
                        {
                            var item = csIDs.First();
                            csIDs.Remove(item);
                            item = ReverseMigrateSingleControlStation(targetProvider, sourceProvider, item);
                            controlStation.MoveControlStationDevice(item.GetControlStationDevices().First());
                            item.Delete();
                        }
                        // The pedestal choice read before migration is put back if the rebuilt
                        // station differs.
                        if (controlStation.UsePicoPedestal != isPicoPedestalSelected)
                        {
                            controlStation.UsePicoPedestal = isPicoPedestalSelected;
                        }
                    }
                })));
        }

        private ControlStation ReverseMigrateSingleControlStation(IQuantumDomainObjectProvider targetProvider, ILDPlusDomainObjectProvider sourceProvider, ControlStation controlStation)
        {
            return ((ControlStation)ReverseMigrate(targetProvider, sourceProvider, controlStation, controlStation.GetControlStationDevices().First().ModelInfo));
        }

        private ProjectDomainObjectBase ReverseMigrate(IQuantumDomainObjectProvider targetProvider, ILDPlusDomainObjectProvider sourceProvider, ProjectDomainObjectBase device, ModelInfo deviceModelInfo)
        {
            // A device with no mapping entry is returned unchanged.
            var newModelInfoId = GetNewModelInfoForReverseMigration(deviceModelInfo);
            if (newModelInfoId != null)
            {
                return ReverseMigration(sourceProvider, targetProvider, device, deviceModelInfo, ModelInfoController.GetController().GetModelInfo(newModelInfoId.Value));
            }
            return device;
        }

        private uint? GetNewModelInfoForReverseMigration(ModelInfo currentModelInfo)
        {
            uint? output = null;
            // Looks the device up by the target side of the mapping, and if several entries match,
            // the first one wins.
            var deviceMap = ReverseMigrationManager.Instance.ModelInfoIdMapping.FirstOrDefault(map => map.TargetModelInfoId == currentModelInfo.Id);
            if (deviceMap != null)
            { output = deviceMap.SoureModelInfoId; }
            return output;
        }

        private ProjectDomainObjectBase ReverseMigration(ILDPlusDomainObjectProvider sourceProvider, IQuantumDomainObjectProvider targetProvider, ProjectDomainObjectBase targetDevice, ModelInfo currentModelInfo, ModelInfo newModelInfo)
        {
            // The old template is found by model ID before the new one is added, so that it can be
            // removed afterwards if nothing uses it.
            var oldDeviceTemplate = targetProvider.GetAllDeviceTemplates().FirstOrDefault(template => template.ModelInfo.Id == currentModelInfo.Id);
            // If no template exists and the device is an enclosure with DALI or eco ballast
            // devices, nothing is replaced. Only the interface of the switch leg assigned to its
            // first such device's first switch leg controller is updated to the new model, and the same
            // enclosure is returned.
            if (oldDeviceTemplate == null && targetDevice is Enclosure)
            {
                var enclosure = (Enclosure)targetDevice;
                if (enclosure.ObservableEnclosureDevices.Any(enclosureDevice => enclosureDevice.ModelInfo.EnclosureDeviceInfo.IsDALIOrEcoBallastDeviceType))
                {
                    var switchlegToUpdate = enclosure.ObservableEnclosureDevices.First(enclosureDevice => enclosureDevice.ModelInfo.EnclosureDeviceInfo.IsDALIOrEcoBallastDeviceType).ChildSwitchLegControllers.First().AssignedSwitchLeg;
                    DomainObjectUtilities.UpdateInterface(newModelInfo, switchlegToUpdate, null);
                    return targetDevice;
                }
            }
            var newDeviceTemplate = targetProvider.AddDeviceTemplate(newModelInfo);
            var targetDeviceGDO = targetDevice.DefaultAssignedGraphicalObject;

            ProjectDomainObjectBase newDevice = null;

            // A device drawn on a floor is replaced through that floor using the old graphic's
            // shape data, so the new device takes over its drawing. A device with no graphic is
            // replaced by running the replace command directly.
            if (targetDeviceGDO != null)
            {
                var targetFloor = targetDeviceGDO.DefaultParentFloor;
                var shapeData = GetDeviceShapeData(targetDeviceGDO);
                newDevice = (targetFloor.ReplaceCanvasChildItem(shapeData, targetDeviceGDO, newDeviceTemplate)[0] as IGraphicalDomainObject).GetAssociatedDomainObject();
            }
            else
            {
                var command = new ReplaceCanvasChildItemCommand(targetDevice.DefaultParentFloor, null, targetDevice, newDeviceTemplate);
                command.Execute();
                newDevice = command.NewDomainObject;
            }

            // The source ID is read from the source provider's as-built cache, and its cache entry
            // is removed, before the template is deleted.
            if (oldDeviceTemplate != null && oldDeviceTemplate.GetAssociatedTemplateUsers().Count == 0)
            {
                AsBuiltCache cache = AsBuiltCacheManager.Instance.GetCache(sourceProvider.Guid);
                uint id = cache.GetSourceID(oldDeviceTemplate);
                cache.Remove(ObjectType.DeviceTemplate, id);
                oldDeviceTemplate.Delete();
            }
            return newDevice;
        }

        private IShapeData GetDeviceShapeData(GraphicalDomainObjectBase targetDeviceGDO)
        {
            return ((IGraphicalDomainObject)targetDeviceGDO).GetDrawingData() as IShapeData;
        }
    }
}
