/*
 * Builds the list of alternative models offered for the selected control station device or sensor,
 * and picks which entry is shown as current. A switch on the first family type of the device's
 * model chooses a project or product lookup for candidate models. It usually sets SelectedModel by
 * fetching the filter entry that matches the device's model id. Most branches drop obsolete
 * candidates but keep the device's own model, and sensors are narrowed further by sensor type. The
 * result is then pushed into the device's properties model view, keeping its selection where
 * possible, and a property-change notification is raised.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
// A sensor entry's SensorTypes, compared here, is a SensorTypes value (the line before tests SensorTypes.kVisionSensor).
using SensorFilterType = Belridor.Gulliver.InfoObjects.ModelInfo.SensorTypes;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// ViewModel that controls all work related to the properties view.
    /// </summary>
    public partial class PropertiesViewModel : ViewModelBase
    {
        /// <summary>
        /// Sets up the UI with some specifics about the CSD type that the
        /// isn't already handled in the QR or GDE PropertiesModelView
        /// </summary>
        private void UpdateModelsWithoutObsoleteCheck()
        {
            // Starts as an empty list, so branches that find no candidates still hand an empty
            // collection to the end step rather than null.
            IList modelList = new List<ModelInfo>();
            // Branches that leave this null, or set it back to null, skip the final step that
            // replaces the properties view's model collection, so the view keeps whatever it held.
            DevicePropertiesHelper selectedPropertyModelView = null;
            ProjectModelView project = ProjectModelView.GetInstance;
            // the device is a CSD
            if (selectedDevice is ControlStationDeviceModelView)
            {
                // Every control station device starts with its own properties model view as the
                // target. Individual cases below detach it when their model collection must not be
                // replaced.
                selectedPropertyModelView = SelectedCSD.PropertiesModelView;
                // Set the selected model to be the correct type
                switch (SelectedCSD.ModelInfo.FamilyCategoryInfoList[0].FamilyType)
                {
                    // Keypad
                    case FamilyType.kContactClosureKeypad:
                    case FamilyType.kCallCenterKeypad:
                    case FamilyType.kTouchscreen:
                    case FamilyType.kSeeToucheRxKeypad:
                    case FamilyType.kVCRX_7BTN_KEYPAD_LED:
                    case FamilyType.kVCRX_5BTN_KEYPAD_SWITCH:
                    case FamilyType.kVCRX_5BTN_KEYPAD_LED:
                    case FamilyType.kVCRX_3BTN_KEYPAD_SWITCH:
                    case FamilyType.kVCRX_3BTN_KEYPAD_LED:
                    case FamilyType.kVCRX_1BTN_KEYPAD_LED:
                    case FamilyType.kVCRX_2BTN_KEYPAD_SWITCH:
                    case FamilyType.kVCRX_2BTN_KEYPAD_LED:
                    case FamilyType.kBACS_5BTN_WWKEYPAD_SWITCH:
                    case FamilyType.kBACS_5BTN_WWKEYPAD_LED:
                    case FamilyType.kBACS_4BTN_KEYPAD_SWITCH:
                    case FamilyType.kBACS_4BTN_KEYPAD_LED:
                    case FamilyType.kBACS_2BTN_KEYPAD_SWITCH:
                    case FamilyType.kSUNNATA_KEYPAD:
                    case FamilyType.kPalladiomKeypad:
                    case FamilyType.kSUNNATA_ECOSYSTEM:
                    case FamilyType.kVIRTUOSO_KEYPAD_SWITCH:
                    case FamilyType.kVIRTUOSO_KEYPAD_LED:
                        // All these keypad family types share one lookup: the project's keypad
                        // filter entries for the model's family, with the current model found by
                        // id among the keypad filter entries.
                        modelList = project.GetKeypadFilterInfosForFamily(SelectedCSD.ModelInfo).ToList();
                        SelectedModel = KeypadFilterInfo.Fetch(SelectedCSD.ModelInfo.Id);
                        break;
                    // keyswitch
                    case FamilyType.kKeySwitch:
                    case FamilyType.kGrafikEye:
                    case FamilyType.kV1NAtomCSD:
                        // BTJ-2343 Check if HyperIon is keyswitch
                        if (SelectedCSD.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.kHyperIon)
                        {
                            // For this device type the candidates come from the product catalogue
                            // by model id rather than from the project, even though the family
                            // type falls in the keyswitch group.
                            modelList = ProductInfo.Instance.GetKeySwitchFilterInfosForFamily(SelectedCSD.ModelInfo.Id).ToList();
                            SelectedModel = KeySwitchFilterInfo.Fetch(SelectedCSD.ModelInfo.Id);
                        }
                        else if ((SelectedCSD.ModelInfo.FamilyCategoryInfoList[0].FamilyCategoryType == FamilyCategoryType.kGrafikEyeControlInterfaceFamilyCategoryType ||
                            SelectedCSD.ModelInfo.FamilyCategoryInfoList[0].FamilyCategoryType == FamilyCategoryType.kGrafikEyeHUBFamilyCategoryTYpe))
                        {
                            // Control interface and hub categories offer no alternatives. The list
                            // stays empty and the selection is the raw ModelInfo rather than a
                            // filter entry.
                            SelectedModel = SelectedCSD.ModelInfo;
                        }
                        else
                        {
                            modelList = project.GetGrafikEyeFilterInfosForFamilyGroup(SelectedCSD.ModelInfo).ToList();
                            SelectedModel = GrafikEyeFilterInfo.Fetch(SelectedCSD.ModelInfo.Id);
                        }
                        break;
                    case FamilyType.kVierti:
                        modelList = project.GetViertiFilterInfosForFamilyGroup(SelectedCSD.ModelInfo.Id).ToList();
                        SelectedModel = ViertiFilterInfo.Fetch(SelectedCSD.ModelInfo.Id);
                        break;
                    // Keypad w/ Dimmer
                    case FamilyType.kTabletop_Keypad:
                        // Dimming tabletop keypads are not swapped: the list stays empty and the
                        // raw model is selected. The view assignment inside repeats the value set
                        // before the switch.
                        if (SelectedCSD.IsDimmer)
                        {
                            selectedPropertyModelView = SelectedCSD.PropertiesModelView;
                            SelectedModel = SelectedCSD.ModelInfo;
                        }
                        else
                        {
                            // Non-dimming tabletop keypads use the tabletop filter entries. Fetch
                            // is called again just below to detect a model that has no entry.
                            modelList = project.GetTableTopFilterInfosForFamilyGroup(SelectedCSD.ModelInfo.Id).ToList();
                            SelectedModel = TableTopFilterInfo.Fetch(SelectedCSD.ModelInfo.Id);

                            // This is fix for BTJ-654, When counterpart select of TableTop is not supplied
                            // clear model collection. This will clear color box for TableTop timeclock.
                            if (TableTopFilterInfo.Fetch(SelectedCSD.ModelInfo.Id) == null)
                            {
                                // Clearing the collection and then detaching the view means the
                                // end step skips this device, so the view keeps an empty
                                // collection rather than the freshly fetched list.
                                selectedPropertyModelView.ModelCollection.Clear();
                                selectedPropertyModelView = null;
                            }
                        }
                        break;
                    // Pico
                    case FamilyType.kNVODevice:
                        // An obsolete model on this faceplate system gets a list holding only its
                        // own filter entry, so no other model is offered.
                        if (SelectedCSD.ControlStationDeviceInfo.FaceplateSystemInfo.FaceplateSystem.Equals(FaceplateSystem.kCCL3) && SelectedCSD.ModelInfo.IsObsolete) // BTJ-2369
                        {
                            modelList = project.GetPicoFilterInfosForFamilyGroup(SelectedCSD.ModelInfo).Where(modelInfo => modelInfo.ModelInfo == SelectedCSD.ModelInfo).ToList(); // fixing ED3 BTJ-548 issue
                        }
                        else
                        {
                            // Otherwise obsolete candidates are dropped, except the device's
                            // current model. For example, candidates A (current, obsolete), B
                            // (obsolete) and C give [A, C].
                            modelList = project.GetPicoFilterInfosForFamilyGroup(SelectedCSD.ModelInfo).Where(modelInfo => !modelInfo.ModelInfo.IsObsolete ||
                                                                                                                         modelInfo.ModelInfo == SelectedCSD.ModelInfo).ToList();
                        }

                        // In demo projects the list is first stored in
                        // gangableModelListForDemoMode, and each entry is passed to
                        // FilterItemSourceCommand.CanExecute from last to first. modelList is then
                        // taken back from that field, so whatever the command leaves there becomes
                        // the candidate list.
                        if (project.IsDemoProject)
                        {
                            gangableModelListForDemoMode = modelList;
                            for (var i = modelList.Count - 1; i >= 0; i--)
                            {
                                FilterItemSourceCommand.CanExecute(modelList[i]);
                            }
                            modelList = gangableModelListForDemoMode;
                        }

                        SelectedModel = PicoFilterInfo.Fetch(SelectedCSD.ModelInfo.Id);
                        break;
                    // EcoSystem Controls
                    case FamilyType.kEcosystem_Controls:
                        var modelInfoCollection = project.GetEcoSystemControlsFilterInfosForFamilyGroup(SelectedCSD.ModelInfo.Id);
                        // Both filters give the same result when the current model is not
                        // obsolete, since it passes the non-obsolete test anyway. The split only
                        // matters for an obsolete device, which is kept alongside current
                        // candidates.
                        if (SelectedCSD.ModelInfo.IsObsolete)
                        {
                            modelList = modelInfoCollection.Where(ecoFilterInfo => !ecoFilterInfo.ModelInfo.IsObsolete || ecoFilterInfo.ModelInfo == SelectedCSD.ModelInfo).ToList();
                        }
                        else
                        {
                            modelList = modelInfoCollection.Where(ecoFilterInfo => !ecoFilterInfo.ModelInfo.IsObsolete).ToList();
                        }
                        SelectedModel = EcoSystemControlsFilterInfo.Fetch(SelectedCSD.ModelInfo.Id);
                        break;
                    // SE Sens
                    case FamilyType.kSE_CEILING_SENSOR:
                    case FamilyType.kDualTech:
                    case FamilyType.kMSensHardware2_MSensor:
                    case FamilyType.kEDaylightSensor:
                    case FamilyType.kSE_WALL_SENSOR:
                    case FamilyType.kOSSME_OWSensor:
                    case FamilyType.kDualTechHW2:
                        // Sensor-type control station devices use the same sensor lookup and
                        // obsolete rule as the separate sensor branch below, but without the
                        // narrowing by sensor type.
                        modelList = project.GetSensorFilterInfosForFamilyGroup(SelectedCSD.ModelInfo.Id).Where(modelInfo => !modelInfo.ModelInfo.IsObsolete ||
                                                                                                                 modelInfo.ModelInfo == SelectedCSD.ModelInfo).ToList();
                        SelectedModel = SensorFilterInfo.Fetch(SelectedCSD.ModelInfo.Id);
                        break;
                    case FamilyType.kGrafikT_HybridKeypad:
                        // Only this device type gets counterpart models from the family-group
                        // lookup used in the keyswitch group. Other hybrid keypads keep an empty
                        // list and their raw model.
                        if (SelectedCSD.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.kTuneableWhite1) //BTJ-2666,show counterpart devices for WW keypad
                        {
                            modelList = project.GetGrafikEyeFilterInfosForFamilyGroup(SelectedCSD.ModelInfo).ToList();
                            SelectedModel = GrafikEyeFilterInfo.Fetch(SelectedCSD.ModelInfo.Id);
                        }
                        else
                        {
                            SelectedModel = SelectedCSD.ModelInfo;
                        }
                        break;

                    //SeeTemp Keypad
                    case FamilyType.kSeeTemperatureKeypads:
                    case FamilyType.kPalladiomThermostat:
                        // Only actual temperature keypads and thermostats keep the properties
                        // view. Any other device under these families gets no selection and a
                        // detached view, so the end step leaves that view alone.
                        if (SelectedCSD.ControlStationDeviceInfo.ControlStationDeviceType.IsSeeTempKeypad() || SelectedCSD.IsPalladiomThermostat)
                        {
                            SelectedModel = SelectedCSD.ModelInfo;
                        }
                        else
                        {
                            selectedPropertyModelView = null;
                            SelectedModel = null;
                        }
                        break;

                    // Add the legacy controllers
                    case FamilyType.kModularDistributionSystem:
                    case FamilyType.kHyperonControlInterface:
                    case FamilyType.kEqual2:
                        // Legacy controllers are listed by device type together with family type,
                        // and the raw ModelInfo is selected instead of a filter entry.
                        modelList = project.GetPluginPowPakModelInfoCollection(SelectedCSD.ControlStationDeviceInfo.ControlStationDeviceType, SelectedCSD.ModelInfo.FamilyCategoryInfoList[0].FamilyType).ToList();
                        SelectedModel = SelectedCSD.ModelInfo;
                        break;
                    case FamilyType.kKeypadControl:
                    case FamilyType.kSeeToucheQsKeypad:
                    case FamilyType.kMAXIT_1ButtonKeypad_LED:
                    case FamilyType.kMAXIT1_ALTERNATE_FOOTPRINT:
                    case FamilyType.kOccupancyGroup:
                        // These families offer no alternatives: the raw model is selected and the
                        // list stays empty going into the end step.
                        SelectedModel = SelectedCSD.ModelInfo;
                        break;
                    case FamilyType.kSunnataInWallControlStation:
                        //Added to get the KeypadFilterInfo for SUKIT devices BTJ-1723
                        if (SelectedCSD?.ControlStationDeviceInfo != null && SelectedCSD.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.kSunnataDaliInWallControlStation)
                        {
                            modelList = project.GetKeypadFilterInfosForFamily(SelectedCSD.ModelInfo).ToList();
                            SelectedModel = KeypadFilterInfo.Fetch(SelectedCSD.ModelInfo.Id);
                        }
                        else
                        {
                            SelectedModel = SelectedCSD.ModelInfo;
                        }
                        break;
                    case FamilyType.kUniversalControls:
                        // Universal controls reuse the candidates already held by the properties
                        // view, so the end step refilters the view's own collection and assigns it
                        // back.
                        SelectedModel = SelectedCSD.ModelInfo;
                        modelList = selectedPropertyModelView.ModelCollection;
                        break;
                    case FamilyType.kPalladiomSwitchedKeypad:
                    case FamilyType.kPalladiomDimmedKeypad:
                    case FamilyType.kRadioRAFCtrlStation:
                    case FamilyType.kPalladiomTouchscreen:
                        // keypad with CeBus
                        if (SelectedCSD.IsGrafikTHybridKeypad)
                        {
                            modelList = project.GetKeypadFilterInfosForFamily(SelectedCSD.ModelInfo).ToList();
                            SelectedModel = KeypadFilterInfo.Fetch(SelectedCSD.ModelInfo.Id);
                        }
                        else if (SelectedCSD.IsDimmer || ((selectedDevice as ControlStationDeviceModelView).AssignableObject as DomainDeviceBase).IsFanSpeedController ||
                                (SelectedCSD.ControlStationDeviceInfo != null &&
                                (SelectedCSD.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.kCeLink ||
                                 SelectedCSD.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.kNetworkedAuxiliaryControl)))
                        {
                            // Reassigns the same view set before the switch, so these devices
                            // reach the end step with an empty candidate list and their raw model
                            // selected.
                            selectedPropertyModelView = SelectedCSD.PropertiesModelView;
                            SelectedModel = SelectedCSD.ModelInfo;
                        }
                        else if (selectedPropertyModelView.ModelCollection != null)
                        {
                            // Clearing before detaching leaves the view with no models. When the
                            // collection is already null, nothing here runs and the view still
                            // reaches the end step with an empty list.
                            selectedPropertyModelView.ModelCollection.Clear();
                            selectedPropertyModelView = null;
                            SelectedModel = null;
                        }
                        break;
                    case FamilyType.kInWallSensor:
                        modelList = project.GetInWallSensorFilterInfosForFamilyGroup(SelectedCSD.ModelInfo.Id).ToList();
                        SelectedModel = InWallSensorFilterInfo.Fetch(SelectedCSD.ModelInfo.Id);
                        break;
                    case FamilyType.kPalladiomWallSensor:
                        modelList = project.GetPalladiomFilterInfosForFamilyGroup(SelectedCSD.ModelInfo).ToList();
                        SelectedModel = PalladiomFilterInfo.Fetch(SelectedCSD.ModelInfo.Id);
                        // Only SelectedModel is published for this family. Detaching the view
                        // means the end step does not push the candidates computed above.
                        selectedPropertyModelView = null;
                        break;
                    case FamilyType.kLampControl:
                        SelectedModel = SelectedCSD.ModelInfo;
                        break;
                    case FamilyType.kGives5V:
                    case FamilyType.kSunnataGivesEthernet:
                    case FamilyType.kGiveswiFi:
                        // When device info is missing, nothing is assigned, so SelectedModel keeps
                        // its earlier value and the list stays empty.
                        if (SelectedCSD?.ControlStationDeviceInfo != null)
                        {
                            modelList = project.GetKeypadFilterInfosForFamily(SelectedCSD.ModelInfo).ToList();
                            SelectedModel = KeypadFilterInfo.Fetch(SelectedCSD.ModelInfo.Id);
                        }
                        break;
                    default:
                        // Unlisted families get no selection, and their view is left untouched by
                        // the end step.
                        selectedPropertyModelView = null;
                        SelectedModel = null;
                        break;
                }

                // fixing BTJ-530
                // when ED3/ED2.5 value is default(ED3.5) sets ED3 as preference which will be used in model view classes while constructing CSD
                if (SelectedCSD.CanBacklightBrightnessBeChanged)
                {
                    // The stored preference is cast to the backlight level enum for the
                    // comparison. It is written back as an Int32 only when it differs from this
                    // device's level, so the preference follows the last selected device whose
                    // backlight can be changed.
                    if ((LevelValuesForKeypadBacklightBrightness)PreferenceManagerModelView.GetInstance.GetPreferenceValue("General", "KeypadBacklightBrightness") != SelectedCSD.BacklightLevel)
                        PreferenceManagerModelView.GetInstance.SetPreferenceValue("General", "KeypadBacklightBrightness", (Int32)SelectedCSD.BacklightLevel);
                }
            }
            else if (selectedDevice is SensorBaseModelView)
            {
                // BTJ-1673, [DS26.4.0 Beta 1 / Stardust 3 CWM 1] EVAL : Vision sensor is using the same footprint as Occupancy Sensor with integrated timeclock
                selectedPropertyModelView = SelectedSensor.PropertiesModelView;
                // Sensors keep non-obsolete candidates plus their own model, even when that model
                // is obsolete.
                modelList = project.GetSensorFilterInfosForFamilyGroup(SelectedSensor.ModelInfo.Id).Where(modelInfo => !modelInfo.ModelInfo.IsObsolete ||
                                                                                                                        modelInfo.ModelInfo == SelectedSensor.ModelInfo).ToList();
                SelectedModel = SensorFilterInfo.Fetch(SelectedSensor.ModelInfo.Id);

                // Narrows the candidates to those matching the sensor's types. For example, with
                // candidates [A, C] and current A, a filtered result of [C] replaces the list, and
                // since A is no longer in it, C becomes the selection. An empty filtered result
                // leaves the unnarrowed list as it was.
                IEnumerable<SensorFilterInfo> filteredModelList = SensorFilterInfo.GetFilteredList(modelList, SelectedSensor.SensorTypes);
                if (filteredModelList != null)
                {
                    if (filteredModelList.Any())
                    {
                        modelList = filteredModelList.ToList();
                        if (!modelList.Contains(SelectedModel))
                        {
                            SelectedModel = filteredModelList.First();
                        }
                    }
                }
                else if (SelectedSensor.SensorTypes == SensorTypes.kVisionSensor)// Vision Sensor with Integrated timeclock: BTJ-1673
                {
                    // When the type filter returns null for a vision sensor, only candidates whose
                    // model carries a vision sensor entry are kept. If none do, the broader list
                    // stands and the selection is unchanged.
                    var integratedTimeClockModelList = modelList.Cast<SensorFilterInfo>().Where(sensorFilterInfo => sensorFilterInfo.ModelInfo.SensorInfoList.Any(sensorInfo => sensorInfo.SensorTypes == SensorFilterType.kVisionSensor));
                    if (integratedTimeClockModelList.Count() > 0)
                    {
                        modelList = integratedTimeClockModelList.ToList();
                        if (!modelList.Contains(SelectedModel))
                        {
                            // picking first available enclosure: BTJ-1091
                            SelectedModel = integratedTimeClockModelList.First();
                        }
                    }
                }
            }
            else
            {
                // Any other kind of selected device clears SelectedModel and skips the end step.
                selectedPropertyModelView = null;
                SelectedModel = null;
            }
            if (selectedPropertyModelView != null)
            {
                // The view's obsolete filter runs on every candidate list that reaches here,
                // including empty lists and, for universal controls, the view's own collection.
                modelList = selectedPropertyModelView.FilterObsoleteModelsExcludingSelectedDevice(modelList);
                // The view's current selection is appended when missing, so a model dropped by
                // either filter stays listed. For example, a filtered [C] with a view selection of
                // A becomes [C, A].
                if (selectedPropertyModelView.SelectedModel != null && !modelList.Contains(selectedPropertyModelView.SelectedModel))
                {
                    modelList.Add(selectedPropertyModelView.SelectedModel);
                }

                // The selection is captured before the collection is replaced and written back
                // only when the new list contains it, so it is restored whatever assigning
                // ModelCollection does to it.
                var previousSelectedModel = selectedPropertyModelView.SelectedModel;
                selectedPropertyModelView.ModelCollection = modelList;

                // fixing BTJ-708
                if (modelList.Contains(previousSelectedModel))
                {
                    selectedPropertyModelView.SelectedModel = previousSelectedModel;
                }

                // Raised only on this path. Branches that detach the view set SelectedModel
                // without this extra notification.
                RaisePropertyChangedEvent("SelectedModel");
            }
        }
    } //end class PropertiesViewModel
} //end namespace Belridor.Gulliver.QuantumResi.Design
