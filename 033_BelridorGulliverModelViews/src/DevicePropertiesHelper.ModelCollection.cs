/*
 * Works out which product models the helper's device can be switched to, and which of them starts
 * out selected. It branches first on the runtime type of the device: control station, sensor or
 * enclosure device. It then picks a lookup from the product family, device type or enclosure type.
 * Each branch writes ModelCollection and usually SelectedModel. Many branches then fetch a filter
 * wrapper for the current model Id and append it when the lookup left it out, so that model can
 * still be picked. Every branch feeds one last pass at the end of the method, so a branch only
 * needs to build a raw list.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.ModelViews
{
    public partial class DevicePropertiesHelper:NotifiableDependencyObjectBase
    {

        #region Methods
        /// <summary>
        /// Writes ModelCollection and SelectedModel and returns nothing. Callers read both
        /// properties afterwards. Any device that matches no branch ends up with an empty list, and
        /// apart from the control station path noted below, a null selection.
        /// </summary>
        public virtual void UpdateModelCollection()
        {
            // Fetched once and reused by every branch below for the filter parameters and the
            // family group lookups.
            ProjectModelView projectModelView = ProjectModelView.GetInstance;

            // The is test is false for a null device, so a missing device falls through to the
            // final else and gets an empty list.
            if (device is ControlStationDeviceModelView)
            {
                // Guards every later FamilyCategoryInfoList[0] access. A model with no family
                // category gets an empty list and no selection, and no lookup runs.
                if (ControlStationDevice.ModelInfo.FamilyCategoryInfoList.Count > 0)
                {
                    // These device types are checked before the family switch, so they offer only
                    // their current model whatever family that model belongs to.
                    if (ControlStationDevice.ControlStationDeviceInfo.ControlStationDeviceType.IsSeeTempKeypad()
                        || ControlStationDevice.ControlStationDeviceInfo.ControlStationDeviceType.IsPalladiomThermostat()
                        || ControlStationDevice.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.PalladiomAirbornePresenceSensor
                        || ControlStationDevice.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.BridgeForAccessoryKeypadPalladiom)
                    {
                        ModelCollection = new List<ModelInfo>();
                        ModelCollection.Add(ControlStationDevice.ModelInfo);
                    }
                    else if (ControlStationDevice.ControlStationDeviceInfo.ControlStationDeviceType.IsThirdPartyDownStreamReceptacle())
                    {
                        // Third party downstream receptacles take their list from the project
                        // filter parameters and not from the family of the current model.
                        ModelCollection = ProductInfoHelper.GetTPViveReceptacleCollection(projectModelView.GetModelFilterParameters()).ToList();
                        // This selection is computed again by the same call after the whole
                        // if/else chain, so both assignments give the same value.
                        SelectedModel = GetSelectedFilterInfo(ControlStationDevice.ModelInfo);
                    }
                    else
                    {
                        // Only the first family category entry decides the branch; any further
                        // entries in FamilyCategoryInfoList are ignored here.
                        switch (ControlStationDevice.ModelInfo.FamilyCategoryInfoList[0].FamilyType)
                        {
                            case FamilyType.AccessoryKeypad:
                            case FamilyType.ColorTuningSeeTouch:
                            case FamilyType.LightFrequencyCorrectionSeeTouch:
                            case FamilyType.PalladiomTouchScreenDigitalKeypad:
                            case FamilyType.SeeTouchHabitech:
                            case FamilyType.SeeTouchKeypad:
                            case FamilyType.SeeTouchKeypad_TEN_Series:
                            case FamilyType.SeeTouchQuantumKeypad:
                            case FamilyType.SeeTouchQuantumKeypad_TEN_Series:
                            case FamilyType.SeeTouchQuantumTemperature:
                            case FamilyType.SeeTouchQuantumTemperature_TEN_Series:
                            case FamilyType.SeeTouchTabletop:
                            case FamilyType.SeeTouchTabletopMiniKeypad:
                            case FamilyType.SeeTouchTemperature:
                            case FamilyType.SeeTouchTemperature_TEN_Series:
                            case FamilyType.SeeTouchTouchscreenKeypad:
                            case FamilyType.SeeTouchTouchscreenKeypad_TEN_Series:
                            case FamilyType.SeeTouchTouchscreenTemperature:
                            case FamilyType.SeeTouchTouchscreenTemperature_TEN_Series:
                            case FamilyType.SeeTouchWallPanelCasetaInterface:
                            case FamilyType.SeeTouchWallPanelTouchscreenCasetaInterface:
                            case FamilyType.VariableColorTemperatureSeeTouch:
                                // All these keypad families share one path;
                                // UpdateModelCollectionForKeypads sets the list, and the selection
                                // is still recomputed after the switch.
                                UpdateModelCollectionForKeypads();
                                break;
                            case FamilyType.GrafikEye:
                                // The GrafikEye family is split by device type: controls, key
                                // switches, and every other device type, which gets an empty list.
                                if (ControlStationDevice.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.GrafikEyeControl)
                                {
                                    ModelCollection = projectModelView.GetGrafikEyeFilterInfosForFamilyGroup(ControlStationDevice.ModelInfo).ToList();

                                    // For these two family categories the device's own ModelInfo
                                    // is appended as is, with no Contains check, so it is added
                                    // even if the lookup already returned it.
                                    if ((ControlStationDevice.ModelInfo.FamilyCategoryInfoList[0].FamilyCategoryType == FamilyCategoryType.GrafikEye3System
                                        || ControlStationDevice.ModelInfo.FamilyCategoryInfoList[0].FamilyCategoryType == FamilyCategoryType.GrafikEye3Light))
                                    {
                                        ModelCollection.Add(ControlStationDevice.ModelInfo);
                                    }
                                    else
                                    {
                                        // Other GrafikEye categories wrap the current model in a
                                        // GrafikEyeFilterInfo and add it only when it is missing.
                                        // This keeps the current model in the list exactly once.
                                        var filterInfo = GrafikEyeFilterInfo.Fetch(ControlStationDevice.ModelInfo.Id);
                                        if (filterInfo != null && !ModelCollection.Contains(filterInfo))
                                        {
                                            ModelCollection.Add(filterInfo);
                                        }
                                    }
                                }
                                else if (ControlStationDevice.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.GrafikEyeKeySwitch)
                                {
                                    // Key switches use a lookup by model Id and then apply the
                                    // same fetch, check and append steps for the current model.
                                    ModelCollection = InfoObjects.ReferenceInfo.ProductInfo.Instance.GetKeySwitchFilterInfosForFamily(ControlStationDevice.ModelInfo.Id).ToList();

                                    var filterInfo = KeySwitchFilterInfo.Fetch(ControlStationDevice.ModelInfo.Id);
                                    if (filterInfo != null && !ModelCollection.Contains(filterInfo))
                                    {
                                        ModelCollection.Add(filterInfo);
                                    }
                                }
                                else
                                {
                                    // The null written here does not last, because the
                                    // SelectedModel assignment after the switch runs for this case
                                    // too.
                                    ModelCollection = new List<ModelInfo>();
                                    SelectedModel = null;
                                }
                                break;
                            case FamilyType.SeeTouchTabletop_Advanced:
                            case FamilyType.SeeTouchTabletopTouchscreen_Advanced:
                                // Advanced tabletop families reuse the GrafikEye family group
                                // lookup, with the current model added back through a
                                // GrafikEyeFilterInfo.
                                ModelCollection = projectModelView.GetGrafikEyeFilterInfosForFamilyGroup(ControlStationDevice.ModelInfo).ToList();
                                var filterInfoTT = GrafikEyeFilterInfo.Fetch(ControlStationDevice.ModelInfo.Id);
                                if (filterInfoTT != null && !ModelCollection.Contains(filterInfoTT))
                                {
                                    ModelCollection.Add(filterInfoTT);
                                }
                                break;
                            case FamilyType.SeeTouchQSSlider:
                                // The QS slider lookup also takes the project filter parameters,
                                // so the offered sliders depend on the project settings as well as
                                // the family.
                                ModelCollection = ProductInfoHelper.GetQSSliderFilterInfosForFamilyGroup(ControlStationDevice.ModelInfo.Id, projectModelView.GetModelFilterParameters()).ToList();
                                var filterInfoQS = QSSliderFilterInfo.Fetch(ControlStationDevice.ModelInfo.Id);
                                if (filterInfoQS != null && !ModelCollection.Contains(filterInfoQS))
                                {
                                    ModelCollection.Add(filterInfoQS);
                                }
                                break;
                            case FamilyType.Vierti:
                                // Vierti has no fetch and append step, so the current model
                                // appears only if this lookup returns it.
                                ModelCollection = ProductInfoHelper.GetViertiFilterInfosForFamilyGroup(ControlStationDevice.ModelInfo.Id).ToList();
                                break;
                            case FamilyType.TableTop:
                                // Tabletop models come from the project view by model Id. The
                                // current model is then added back as a TableTopFilterInfo if
                                // absent.
                                ModelCollection = projectModelView.GetTableTopFilterInfosForFamilyGroup(ControlStationDevice.ModelInfo.Id).ToList();
                                var filterInfoSimple = TableTopFilterInfo.Fetch(ControlStationDevice.ModelInfo.Id);
                                if (filterInfoSimple != null && !ModelCollection.Contains(filterInfoSimple))
                                {
                                    ModelCollection.Add(filterInfoSimple);
                                }
                               break;
                            case FamilyType.Pico:
                                // The list for Pico devices is built inside
                                // UpdateModelCollectionForPico, and the value it returns is kept
                                // in a local.
                                var picoDevType = UpdateModelCollectionForPico();
                                break;
                            case FamilyType.SeeTouchWallPanelCompactVert:
                                // Obsolete entries are removed before the fetch, so an obsolete
                                // current model still returns through the append step whenever
                                // Fetch finds a wrapper for it.
                                ModelCollection = projectModelView.GetInWallSensorFilterInfosForFamilyGroup(ControlStationDevice.ModelInfo.Id).Where(modelInfo => !modelInfo.ModelInfo.IsObsolete).ToList();
                                var filterInfoWP = InWallSensorFilterInfo.Fetch(ControlStationDevice.ModelInfo.Id);
                                if (filterInfoWP != null && !ModelCollection.Contains(filterInfoWP))
                                {
                                    ModelCollection.Add(filterInfoWP);
                                }
                                break;
                            case FamilyType.BridgeForAccessoryKeypad:
                            case FamilyType.HomeWorksQSandLSNES:
                            case FamilyType.RepeaterForAccessoryKeypad:
                            case FamilyType.GrafikEyeQSProcessor:
                                // These bridge, repeater and processor families only ever offer
                                // the model the device already has.
                                ModelCollection = new List<ModelInfo>();
                                ModelCollection.Add(ControlStationDevice.ModelInfo);
                                break;
                            case FamilyType.SwitchedDevice:
                                // Obsolete models are dropped here and the current model is not
                                // appended, so an obsolete current model is absent from this list.
                                ModelCollection = ProductInfoHelper.GetEcoSystemControlsFilterInfosForFamilyGroup(ControlStationDevice.ModelInfo.Id).Where(ecoFilterInfo => !ecoFilterInfo.ModelInfo.IsObsolete).ToList();
                            break;
                            case FamilyType.SeeTouchHybridSensorSeeTouchQSWallStation:
                            case FamilyType.SeeTouchHybridSensorWallStation:
                            case FamilyType.SeeTouchHybridSensorWallStation_Advanced:
                            case FamilyType.WallStation_Premium:
                            case FamilyType.BallastSensor:
                            case FamilyType.HybridSensor:
                            case FamilyType.WallPanel:
                                // An obsolete entry stays only when its ModelInfo is the device's
                                // current model. With an obsolete current model A and an obsolete
                                // model B, A stays and B is removed.
                                var modelInfoCollection = projectModelView.GetSensorFilterInfosForFamilyGroup(((ControlStationDeviceModelView)device).ModelInfo.Id).Where(modelInfo => !modelInfo.ModelInfo.IsObsolete || modelInfo.ModelInfo == ControlStationDevice.ModelInfo).ToList();
                                var wallStationFilterInfo = SensorFilterInfo.Fetch(((ControlStationDeviceModelView)device).ModelInfo.Id);
                                // The wrapper is appended only if the filtered list lacks it, so a
                                // current model kept by the Where clause is not listed twice.
                                if (wallStationFilterInfo != null && !modelInfoCollection.Contains(wallStationFilterInfo))
                                {
                                    modelInfoCollection.Add(wallStationFilterInfo);
                                }
                                ModelCollection = modelInfoCollection;
                                break;
                            case FamilyType.SeeTouchWallPanel:
                            case FamilyType.SeeTouchWallPanelTouchscreen:
                                // Only the plain wall panel device type gets the GrafikEye family
                                // group list; any other device type in these two families is
                                // offered just its current model.
                                if (ControlStationDevice.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.SeeTouchWallPanel)
                                {
                                    ModelCollection = projectModelView.GetGrafikEyeFilterInfosForFamilyGroup(ControlStationDevice.ModelInfo).ToList();
                                }
                                else
                                {
                                    ModelCollection = new List<ModelInfo>();
                                    ModelCollection.Add(ControlStationDevice.ModelInfo);
                                }
                                break;
                            case FamilyType.PowPakQSNumeric:
                            case FamilyType.WifiPlugInDevice:
                            case FamilyType.PlugInDevice:
                                // The plug-in and PowPak list depends on the device type, the
                                // first family type and the filter parameters together.
                                // ToList<ModelInfo> makes the element type match the collection.
                                ModelCollection = ProductInfoHelper.GetPlugInPowPakModelInfoCollection((device as ControlStationDeviceModelView).ControlStationDeviceInfo.ControlStationDeviceType, (device as ControlStationDeviceModelView).ModelInfo.FamilyCategoryInfoList[0].FamilyType, projectModelView.GetModelFilterParameters()).ToList<ModelInfo>();
                                break;
                            case FamilyType.WirelessRelayModule:
                                // Wireless relay modules are looked up by device type and filter
                                // parameters only; the family type plays no part here.
                                ModelCollection = ProductInfoHelper.GetRFRelayModuleModelInfoCollection((device as ControlStationDeviceModelView).ControlStationDeviceInfo.ControlStationDeviceType, projectModelView.GetModelFilterParameters()).ToList<PowPakDeviceInfo>();
                                break;
                            case FamilyType.DesignerPalladiom:
                                UpdateModelCollectionForPalladiom();
                                break;
                            case FamilyType.Receptacles:
                                // Only architectural receptacles get an accessory list; any other
                                // receptacle model gets an empty list.
                                if (ControlStationDevice.ModelInfo.IsArchitecturalReceptacle())
                                {
                                    ModelCollection = ProductInfoHelper.GetAccessoryInfoCollection((device as ControlStationDeviceModelView).ControlStationDeviceInfo.ControlStationDeviceType, projectModelView.GetModelFilterParameters()).ToList<AccessoryInfo>();
                                }
                                else
                                {
                                    ModelCollection = new List<ModelInfo>();
                                    SelectedModel = null;
                                }
                                break;
                            case FamilyType.MomentarySwitches:
                                // ControlStationDeviceInfo on the model is null-checked before
                                // IsMomentarySwitch is read; a missing info leads to the empty
                                // list branch.
                                if (ControlStationDevice.ModelInfo.ControlStationDeviceInfo != null && ControlStationDevice.ModelInfo.ControlStationDeviceInfo.IsMomentarySwitch)
                                {
                                        ModelCollection = new List<ModelInfo>();
                                        ModelCollection.Add(ControlStationDevice.ModelInfo);
                                    
                                }
                                else
                                {
                                    ModelCollection = new List<ModelInfo>();
                                    SelectedModel = null;
                                }
                                break;
                            case FamilyType.PalladiomSensorRange:
                                var modelInfos = ProductInfoHelper.GetControlStationDeviceModelsForFamily(((ControlStationDeviceModelView)device).ModelInfo.FamilyCategoryInfoList[0].FamilyType, projectModelView.GetModelFilterParameters());
                                // The Palladiom sensor range is the one list sorted here, in
                                // ascending order of BelridorModelNumberBase.
                                ModelCollection = modelInfos.OrderBy(model => model.BelridorModelNumberBase).ToList();
                                break;
                            case FamilyType.KeypadSmartBridge_Belrolix:
                                // Only the matching device type takes the keypad path; any other
                                // device in this family is offered only its current model.
                                if (ControlStationDevice.ControlStationDeviceInfo != null && ControlStationDevice.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.KeypadSmartBridge_Belrolix)
                                {
                                    UpdateModelCollectionForKeypads();
                                }
                                else
                                {
                                    ModelCollection = new List<ModelInfo>();
                                    ModelCollection.Add(ControlStationDevice.ModelInfo);
                                }
                                break;
                            // Every translucent occupancy wall station and tabletop family uses
                            // the same keypad path as the large group above.
                            case FamilyType.SeeTouchTranslucentRHS_Occupancy_WallStation:
                                UpdateModelCollectionForKeypads();
                                break;
                            case FamilyType.SeeTouchTranslucentRHS_Occupancy_WallStation_Touchscreen:
                            case FamilyType.SeeTouchTranslucentRHS_Occupancy_TabletopKeypad:
                            case FamilyType.SeeTouchTranslucentRHS_Occupancy_TabletopKeypad_Touchscreen:
                                UpdateModelCollectionForKeypads();
                                break;
                            default:
                                // Any family not listed above gets an empty list; the selection is
                                // still recomputed after the switch.
                                ModelCollection = new List<ModelInfo>();
                                SelectedModel = null;
                                break;
                        }
                    }

                    // Runs after every case of the switch, including those that set SelectedModel
                    // to null, so the control station selection always comes from
                    // GetSelectedFilterInfo.
                    SelectedModel = GetSelectedFilterInfo(ControlStationDevice.ModelInfo);
                }
                else
                {
                    ModelCollection = new List<ModelInfo>();
                    SelectedModel = null;
                }
            }
            else if (device is SensorBaseModelView)
            {
                // Sensors apply the same obsolete rule as the sensor wall stations: obsolete
                // entries go unless they are the device's current model.
                ModelCollection = projectModelView.GetSensorFilterInfosForFamilyGroup(((SensorBaseModelView)device).ModelInfo.Id).Where(modelInfo => !modelInfo.ModelInfo.IsObsolete || modelInfo.ModelInfo == ((SensorBaseModelView)device).ModelInfo).ToList();
                // filterInfo wraps the current model and is the starting candidate for the
                // selection; it can be null when Fetch finds no wrapper.
                var filterInfo = SensorFilterInfo.Fetch(((SensorBaseModelView)device).ModelInfo.Id);
                if (filterInfo != null && !ModelCollection.Contains(filterInfo))
                {
                    ModelCollection.Add(filterInfo);
                }
                SensorBaseModelView selectedSensorDeviceView = device as SensorBaseModelView;

                IEnumerable<SensorFilterInfo> filteredSensorModels = null;

                // Narrows the list by the device's SensorTypes. A null result means no narrowing
                // applies, which differs from an empty result.
                filteredSensorModels = SensorFilterInfo.GetFilteredList(ModelCollection, selectedSensorDeviceView.SensorTypes);

                if (filteredSensorModels != null)
                {
                    // An empty filtered result leaves ModelCollection unchanged. A non-empty one
                    // replaces it, and if the current model was filtered out, the first remaining
                    // entry becomes the selection.
                    if (filteredSensorModels.Count() > 0)
                    {
                        ModelCollection = filteredSensorModels.ToList();
                        if (!filteredSensorModels.Contains(filterInfo))
                        {
                            filterInfo = filteredSensorModels.First();
                        }
                    }
                }
                else if (selectedSensorDeviceView.SensorTypes == SensorTypes.Area)
                {
                    // Reached only when GetFilteredList returned null and the device is an area
                    // sensor. Cast throws InvalidCastException if any entry is not a
                    // SensorFilterInfo.
                    var areaSensorFilterInfos = ModelCollection.Cast<SensorFilterInfo>().Where(sensorFilterInfo =>
                                                    sensorFilterInfo.ModelInfo.SensorInfoList.Any(sensorInfo =>
                                                        sensorInfo.SensorTypes == SensorTypes.Area));
                    // The query is deferred, so Count, ToList, Contains and First each run it
                    // again over the list captured when it was created.
                    if(areaSensorFilterInfos.Count() > 0)
                    {
                        ModelCollection = areaSensorFilterInfos.ToList();
                        if (!areaSensorFilterInfos.Contains(filterInfo))
                        {
                            filterInfo = areaSensorFilterInfos.First();
                        }
                        
                    }
                }

                // This can be null when Fetch returned null and no narrowing replaced it with a
                // first entry.
                SelectedModel = filterInfo;
            }
            else if (device is EnclosureDeviceModelView)
            {
                // Enclosure devices branch on EnclosureDeviceType rather than on family type.
                switch (((EnclosureDeviceModelView)device).EnclosureDeviceType)
                {
                    case EnclosureDeviceType.HWQSGTwoMotorController:
                    case EnclosureDeviceType.QSMDoubleEco:
                    case EnclosureDeviceType.QSMSingleEco:
                        // The selection is the device's model taken as is. Nothing checks that the
                        // QSM lookup returned it.
                        ModelCollection = ProductInfoHelper.GetQSMModelInfoCollection(((EnclosureDeviceModelView)device).ModelInfo, projectModelView.GetModelFilterParameters()).ToList<ModelInfo>();
                        SelectedModel = ((EnclosureDeviceModelView)device).ModelInfo;
                        break;
                    case EnclosureDeviceType.ESNDualEvenEco:
                        // Same pattern for the ESN eco type: list from the lookup, selection set
                        // to the current model unchecked.
                        ModelCollection = ProductInfoHelper.GetESNEcoModelInfoCollection(((EnclosureDeviceModelView)device).ModelInfo, projectModelView.GetModelFilterParameters()).ToList<ModelInfo>();
                        SelectedModel = ((EnclosureDeviceModelView)device).ModelInfo;
                        break;
                    case EnclosureDeviceType.EnclosureDeviceTypeAthenaAssembly:
                    case EnclosureDeviceType.EnclosureDeviceTypeAthenaHWProcessor:
                    case EnclosureDeviceType.EnclosureDeviceTypeAthenaHostController:
                    case EnclosureDeviceType.HWQS3ButtonInterface:
                    case EnclosureDeviceType.HomeWorksxISeeTouchKeypadInterface:
                    case EnclosureDeviceType.ModularL:
                    case EnclosureDeviceType.QSM4SCN6NAProcessor:
                    case EnclosureDeviceType.QS:
                    case EnclosureDeviceType.QSMCCOSProcessor:
                    case EnclosureDeviceType.QSMDualMotorController:
                    case EnclosureDeviceType.QSMStandalone:
                    case EnclosureDeviceType.QSMSystemExtenderProcessor:
                    case EnclosureDeviceType.SPEEClAssembly:
                    case EnclosureDeviceType.VizioxModularL:
                    case EnclosureDeviceType.VizioxModularLSeries2:
                    case EnclosureDeviceType.VizioxModularLUPNStationAssembly:
                    case EnclosureDeviceType.VizioxModularLSeries2UPNStationAssembly:
                    case EnclosureDeviceType.DesignerModularLElectronicsAssembly:
                    case EnclosureDeviceType.DesignerMLSeries1:
                    case EnclosureDeviceType.DA4Processor:
                        var selectedModelInfo = ((EnclosureDeviceModelView)device).ModelInfo;
                        // Obsolete models are dropped, then the current model is appended if
                        // missing, so it is always present and selected. An obsolete current model
                        // X returns as the last entry.
                        var modelInfoCollection = ProductInfoHelper.GetModelInfoCollectionForEnclosureDeviceType(((EnclosureDeviceModelView)device).EnclosureDeviceType, ((EnclosureDeviceModelView)device).ModelInfo.FamilyCategoryInfoList[0].FamilyType, projectModelView.GetModelFilterParameters()).Where(model => !model.IsObsolete).ToList();
                        if(!modelInfoCollection.Contains(selectedModelInfo))
                        {
                            modelInfoCollection.Add(selectedModelInfo);
                        }
                        ModelCollection = modelInfoCollection;
                        SelectedModel = selectedModelInfo;
                        break;
                    case EnclosureDeviceType.ModularMerge:
                        // The models come from the family category of the parent
                        // EnclosureModelView, not of the device, and obsolete ones are dropped
                        // first.
                        var modelCollection = ProductInfoHelper.GetEnclosureModelsForFamilyCategoryType(((EnclosureDeviceModelView)device).EnclosureModelView.ModelInfo.FamilyCategoryInfoList[0].FamilyCategoryType, projectModelView.GetModelFilterParameters()).Where(model => !model.IsObsolete).ToList();
                        // Keeps enclosures whose first contained model holds a device of this
                        // device's class. An empty ContainedModelInfoList makes the [0] index
                        // throw.
                        ModelCollection = modelCollection.Where(modelInfo => modelInfo.ContainedModelInfoList[0].HeldModelInfo.EnclosureDeviceInfo.DeviceClassType == ((EnclosureDeviceModelView)device).DeviceClassType).ToList();
                        // The selection here is the parent enclosure's model, so this list is a
                        // choice of enclosure assemblies rather than of device models.
                        SelectedModel = ((EnclosureDeviceModelView)device).EnclosureModelView.ModelInfo;
                        break;

                    case EnclosureDeviceType.ATHENAH6SPowerSupply:
                    case EnclosureDeviceType.ATHENAMixedProtocolInterface:
                    case EnclosureDeviceType.ATHENAH6PowerSupply:
                    case EnclosureDeviceType.ATHENAESN:
                        // To fetch the Athena and Athena-ESN2 only base on if the user has chosen Athena-ESN2(or none).
                        ModelCollection = GetModelInfoByFamilyCategoryType(EnclosureDevice).Where(device => ((EnclosureDeviceModelView)this.device).ModelInfo.IsAthenaESN2() == device.IsAthenaESN2()).ToList();
                        SelectedModel = ((EnclosureDeviceModelView)device).ModelInfo;
                        break;
                    case EnclosureDeviceType.HVACHybridPowerSupply:
                        // Hybrid HVAC power supplies get models that suit the current model's
                        // location and product, and the current model is selected.
                        ModelCollection = projectModelView.GetCompatibleModelInfosBasedOnLocationAndProduct(((EnclosureDeviceModelView)device).ModelInfo).ToList();
                        SelectedModel = ((EnclosureDeviceModelView)device).ModelInfo;
                        break;
                    default:
                        // Enclosure types not listed above offer nothing and select nothing.
                        ModelCollection = new List<ModelInfo>();
                        SelectedModel = null;
                        break;
                }
            }
            else
            {
                // Reached for a null device and for any type that is not a control station, sensor
                // or enclosure device.
                ModelCollection = new List<ModelInfo>();
                SelectedModel = null;
            }

            // Applied to every branch's result, including empty lists, so every list a branch
            // builds passes through FilterObsoleteModelsExcludingSelectedDevice.
            ModelCollection = FilterObsoleteModelsExcludingSelectedDevice(ModelCollection);

        }
        #endregion
    }
}
