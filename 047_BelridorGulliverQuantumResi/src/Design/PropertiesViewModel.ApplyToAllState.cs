/*
 * Filters the keypad models offered as button markings and decides whether the various "apply to
 * all" buttons are enabled. It also logs bulk changes to analytics. Each enablement check compares
 * a current setting, held on this view model or on SelectedCSD, with a project preference read
 * from the PreferenceManagerModelView singleton, and with the same setting on every matching
 * device in the project. The device lists come from static helpers that each walk the leaf areas
 * of ApplicationViewModel.Instance's selected root area, then their control stations, then their
 * devices, and filter by device family. Nothing is cached, so every call re-reads the preferences
 * and rebuilds the device lists.
 */
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Microsoft.Practices.Composite.Events;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class PropertiesViewModel : ViewModelBase
    {
        #region Properties

        /// <summary>
        /// Rebuilt on every read and returns a new list each time. It reads
        /// SelectedCSD.PropertiesModelView directly, so SelectedCSD must be set whenever the
        /// binding asks for this value.
        /// </summary>
        public IList<PicoFilterInfo> ButtonMarkings
        {
            get
            {
                //Filter button markings based on number of buttons property            
                if (NumberOfButtons == 4)
                {
                    // The four-button case filters only by SelectedPicoType. HasRaiseLower and
                    // IsNightlightPico are ignored here, unlike the branch below.
                    IList<PicoFilterInfo> allModels = new List<PicoFilterInfo>();
                    // Cast throws InvalidCastException if any item in the collection is not a
                    // PicoFilterInfo, so the collection must hold only that type.
                    foreach (PicoFilterInfo model in SelectedCSD.PropertiesModelView.ModelCollection.Cast<PicoFilterInfo>())
                    {
                        if (model.NumberOfButtons == NumberOfButtons)
                        {
                            // The else-if chain adds a model at most once, even when it carries
                            // several keypad flags. If SelectedPicoType is none of the three
                            // values, nothing is added and an empty list is returned. Example:
                            // with RaiseLowerGroup selected, a 4-button model with
                            // HasRaiseLower true and IsDualSceneKeypad false is added by the
                            // second branch.
                            if (SelectedPicoType == Pico4ButtonType.DualGroup && model.IsDualSceneKeypad)
                            {
                                allModels.Add(model);
                            }
                            else if (SelectedPicoType == Pico4ButtonType.RaiseLowerGroup && model.HasRaiseLower) //2 Scene R/L
                            {
                                allModels.Add(model);
                            }
                            else if (SelectedPicoType == Pico4ButtonType.ScenePreset && model.IsScenePresetKeypad)//4 Scene Preset
                            {
                                allModels.Add(model);
                            }
                        }                        
                    }
                    return allModels;
                }

                // For every other button count, all three properties must match exactly. Example:
                // NumberOfButtons 2, HasRaiseLower true and IsNightlightPico false keep only the
                // 2-button raise/lower models that are not night lights.
                return SelectedCSD.PropertiesModelView.ModelCollection.Cast<PicoFilterInfo>().Where(model =>
                    model.NumberOfButtons == NumberOfButtons && model.HasRaiseLower == HasRaiseLower && model.IsNightLight == IsNightlightPico).ToList();
            }
        }

        #region Palladiom keypad backlight properties

        /// <summary>
        /// Check the existing active back light timeout, setpoint display timeout and default display on palladiom themostat
        /// </summary>
        /// <param name="applyToAll">the thermostat setting to compare with the project preference and the thermostats in the project</param>
        private bool UpdateApplyToAllForPalladiomThermostat(ApplyToAllEnumForPalladiomThermostat applyToAll)
        {
            // The result stays false for any applyToAll value not handled by either switch.
            bool enableApplyToAllButton = false;
            // The device list is gathered up front even when the preference check alone decides
            // the result.
            List<ControlStationDeviceModelView> selectedThermostatControlStationDevices = GetAllPalladiomThermostatDevices();
            switch (applyToAll)
            {
                case ApplyToAllEnumForPalladiomThermostat.ActiveBacklightTimeout:
                    // Convert.ToByte throws OverflowException if the stored preference lies
                    // outside 0–255, so the preference must hold a byte-sized timeout.
                    byte backLightTimeout = Convert.ToByte(PreferenceManagerModelView.GetInstance.GetPreferenceValue(PreferenceInfoType.PalladiomThermostat_Active_BacklightTimeout, PreferenceTypes.Project));
                    // Example: preference 10 and ActiveBackLightTimeout 15 give true, and the
                    // device scan below is skipped.
                    enableApplyToAllButton = ActiveBackLightTimeout != backLightTimeout;
                    break;
                case ApplyToAllEnumForPalladiomThermostat.SetPointDisplay:
                    byte setPointDisplayTimeout = Convert.ToByte(PreferenceManagerModelView.GetInstance.GetPreferenceValue(PreferenceInfoType.PalladiomThermostat_SetPoint_DisplayTimeout, PreferenceTypes.Project));
                    enableApplyToAllButton = SetPointDisplayTimeout != setPointDisplayTimeout;
                    break;
                case ApplyToAllEnumForPalladiomThermostat.DefaultDisplay:
                    DisplayComponentDisplayType displayInfo = (DisplayComponentDisplayType)PreferenceManagerModelView.GetInstance.GetPreferenceValue(PreferenceInfoType.PalladiomThermostat_DefaultDisplay, PreferenceTypes.Project);
                    enableApplyToAllButton = DisplayInfo != displayInfo;
                    break;
            }

            // The second stage runs only when the view model value already equals the preference.
            // It then enables the button if any thermostat still differs from that value. Example:
            // preference 10, view model 10 and one thermostat at 20 give true. With no thermostats
            // in the project, Any returns false and the button stays disabled.
            if (!enableApplyToAllButton)
            {
                switch (applyToAll)
                {
                    case ApplyToAllEnumForPalladiomThermostat.ActiveBacklightTimeout:
                        if (selectedThermostatControlStationDevices.Any(controlStationDevice => controlStationDevice.DisplayBacklightComponentModelView.ActiveBacklightTimeout != ActiveBackLightTimeout))
                        {
                            enableApplyToAllButton = true;
                        }
                        break;
                    case ApplyToAllEnumForPalladiomThermostat.SetPointDisplay:
                        if (selectedThermostatControlStationDevices.Any(controlStationDevice => controlStationDevice.DisplayComponentModelView.SetPointDisplayTimeout != SetPointDisplayTimeout))
                        {
                            enableApplyToAllButton = true;
                        }
                        break;
                    case ApplyToAllEnumForPalladiomThermostat.DefaultDisplay:
                        if (selectedThermostatControlStationDevices.Any(controlStationDevice => controlStationDevice.DisplayComponentModelView.DisplayInfo != DisplayInfo))
                        {
                            enableApplyToAllButton = true;
                        }
                        break;
                }
            }
            return enableApplyToAllButton;
        }

        /// <summary>
        /// Log analytics for bulk appearance changes
        /// </summary>
        private void LogBulkChangeAnalytics(string deviceType)
        {
            // A null deviceType is logged as "Unknown". The apply-to scope is always reported as
            // "Project".
            var eventProperties = new Dictionary<string, string>
            {
                { "Device Type", deviceType ?? "Unknown" },
                { "Apply to Type", "Project" }
            };

            // Every bulk change goes under the same event name; the device type property tells the
            // calls apart.
            DaldeVoUtilities.LogAppCenterEvent("Bulk Appearance Change", eventProperties);
        }

        #endregion

        #endregion

        #region Private Methods

        /// <summary>
        /// gets all RA3 keypads in project except hybrid devices
        /// </summary>
        private static List<DeviceModelViewBase> GetAllKeypadsForBacklightLevelUpdate()
        {
            // The null check on ControlStationDeviceInfo must come before the IsGrafikT call. The
            // && operator short-circuits, so devices without that info are dropped before the
            // property is read. Palladiom, Alisse, RFDart, Vierti and GrafikT keypads are left
            // out, so each can be handled by its own apply-to-all path.
            var allKeypads = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView
                .GetAllLeafAreas().SelectMany(p => p.ControlStationModelViewCollection).SelectMany(controlStation =>
                    controlStation.DeviceModelViewCollection).Where(device => !(device.IsDeleted) && device.ControlStationDeviceInfo != null &&
                    device.CanBacklightBrightnessBeChanged && !device.ModelInfo.IsPalladiomKeypad() && !device.IsAlisseKeypad && !device.IsRFDartKeypad &&
                    !device.IsViertiKeypad && !device.ControlStationDeviceInfo.ControlStationDeviceType.IsGrafikT()).ToList();
            // Items stay typed as DeviceModelViewBase because this list is only compared on
            // BacklightLevel.
            return allKeypads;
        }

        /// <summary>
        /// gets all GrafikT devices in the project except hybrid
        /// </summary>
        private static List<ControlStationDeviceModelView> GetAllGrafikTDevicesForBacklightLevelUpdate()
        {
            // Keeps only non-hybrid GrafikT devices that can change backlight brightness. Cast
            // throws if a matching device is not a ControlStationDeviceModelView.
            var allKeypads = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView
                .GetAllLeafAreas().SelectMany(p => p.ControlStationModelViewCollection).SelectMany(controlStation =>
                    controlStation.DeviceModelViewCollection).Where(device => !(device.IsDeleted) && device.ControlStationDeviceInfo != null &&
                    device.CanBacklightBrightnessBeChanged && !device.IsGrafikTHybridKeypad &&  device.ControlStationDeviceInfo.ControlStationDeviceType.IsGrafikT()).Cast<ControlStationDeviceModelView>().ToList();
            return allKeypads;
        }

        /// <summary>
        /// Gets the all grafik t hybrid keypads.
        /// </summary>
        /// <returns>List of Grafik t hybrid keypads</returns>
        private static List<ControlStationDeviceModelView> GetAllGrafikTHybridKeypads()
        {
            // Hybrid GrafikT keypads are taken whether or not their backlight brightness can be
            // changed.
            var allGrafikTKeypads = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView
                .GetAllLeafAreas().SelectMany(p => p.ControlStationModelViewCollection).SelectMany(controlStation =>
                    controlStation.DeviceModelViewCollection).Where(device => !(device.IsDeleted) && device.ControlStationDeviceInfo != null
                    && device.IsGrafikTHybridKeypad).Cast<ControlStationDeviceModelView>().ToList();
            return allGrafikTKeypads;
        }

        /// <summary>
        /// gets all Palladiom devices in the project
        /// </summary>
        private static List<ControlStationDeviceModelView> GetAllPalladiomDevicesForBacklightLevelUpdate()
        {
            // Matches on IsPalladiomKeypad alone, without the ControlStationDeviceInfo or
            // CanBacklightBrightnessBeChanged checks used by the other helpers.
            var allKeypads = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView
                .GetAllLeafAreas().SelectMany(p => p.ControlStationModelViewCollection).SelectMany(controlStation =>
                    controlStation.DeviceModelViewCollection).Where(device => !(device.IsDeleted) && device.IsPalladiomKeypad).Cast<ControlStationDeviceModelView>().ToList();
            return allKeypads;
        }

        /// <summary>
        /// gets all Palladiom thermostat devices in the project
        /// </summary>
        private static List<ControlStationDeviceModelView> GetAllPalladiomThermostatDevices()
        {
            // Takes every device that is not deleted and whose IsPalladiomThermostat is true.
            var allThermostatDevices = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView
                .GetAllLeafAreas().SelectMany(p => p.ControlStationModelViewCollection).SelectMany(controlStation =>
                      controlStation.DeviceModelViewCollection).Where(device => !(device.IsDeleted) && device.IsPalladiomThermostat).Cast<ControlStationDeviceModelView>().ToList();
            return allThermostatDevices;
        }

        /// <summary>
        /// Enables the button only when some keypad differs from the project preference. The view
        /// model's own value is not part of the comparison here.
        /// </summary>
        private bool GetApplyToAllKeypadButtonState()
        {

            List<DeviceModelViewBase> selectedKeypads = GetAllKeypadsForBacklightLevelUpdate();
            bool enableApplyToAllButton = false;
            // Medium is only a starting value, since both branches below overwrite it.
            LevelValuesForKeypadBacklightBrightness preferenceBacklightLevel = LevelValuesForKeypadBacklightBrightness.Medium;
            // Quantum Resi and RadioRA3 products read a typed project preference. Other products
            // read the preference by section and key strings.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
            {
                preferenceBacklightLevel = (LevelValuesForKeypadBacklightBrightness)PreferenceManagerModelView.GetInstance.GetPreferenceValue(PreferenceInfoType.RadioRA3ProjectBacklightBrightness, PreferenceTypes.Project);
            }
            else
            {
                preferenceBacklightLevel = (LevelValuesForKeypadBacklightBrightness)PreferenceManagerModelView.GetInstance.GetPreferenceValue("General", "KeypadBacklightBrightness");
            }

            // With no qualifying keypads, Any returns false and the button stays disabled.
            if (selectedKeypads.Any(controlStationDevice => controlStationDevice.BacklightLevel != preferenceBacklightLevel))
            {
                enableApplyToAllButton = true;
            }

            return enableApplyToAllButton;
        }

        /// <summary>
        /// gets whether the grafik t device backlight level button should be enable or disabled, based on preferences
        /// </summary>
        private bool GetApplyToAllGrafikTDeviceState()
        {
            // Same pattern as the keypad check, using the GrafikT backlight preference and the
            // non-hybrid GrafikT device list.
            List<ControlStationDeviceModelView> selectedKeypads = GetAllGrafikTDevicesForBacklightLevelUpdate();
            bool enableApplyToAllButton = false;
            LevelValuesForGrafikTBacklightBrightness preferenceBacklightLevel = (LevelValuesForGrafikTBacklightBrightness)PreferenceManagerModelView.GetInstance.GetPreferenceValue(PreferenceInfoType.GrafikTProjectBacklightBrightness, PreferenceTypes.Project);
            if (selectedKeypads.Any(controlStationDevice => controlStationDevice.GrafikTBacklightLevel != preferenceBacklightLevel))
            {
                enableApplyToAllButton = true;
            }
            return enableApplyToAllButton;
        }

        /// <summary>
        /// Gets the status of the apply to all keypads button
        /// </summary>
        /// <param name="param">parameter</param>
        private bool CanApplyIntensityValuesToAllPalladiomDevice(object param)
        {
            // The parameter is not read. With no SelectedCSD the result is false.
            bool enableApplyToAllButton = false;
            List<ControlStationDeviceModelView> selectedKeypads = GetAllPalladiomDevicesForBacklightLevelUpdate();

            if (SelectedCSD != null)
            {
                // With automatic adjustment on, the comparison covers the auto flag, ambient level
                // and contrast. With it off, it covers the auto flag, backlight level and
                // status-on intensity.
                if (SelectedCSD.AutoSetIntensityValues)
                {
                    // Null means the project has no such preference, and then only the device
                    // comparison decides the result.
                    bool? autoSetProjectLevel = (PreferenceManagerModelView.GetInstance.DoesPreferenceExist(PreferenceInfoType.PalladiomProjectBacklightAutomaticAdjustment)) ? (bool?)PreferenceManagerModelView.GetInstance.GetPreferenceValue(PreferenceInfoType.PalladiomProjectBacklightAutomaticAdjustment, PreferenceTypes.Project) : null;

                    // Here SelectedCSD.AutoSetIntensityValues is true, so a match means the
                    // preference is also true. Example: a preference of false enables the button
                    // at once without scanning devices.
                    if (autoSetProjectLevel == null || SelectedCSD.AutoSetIntensityValues == autoSetProjectLevel)
                    {
                        // Reads ALDSensorModelView on every Palladiom device, so each one must
                        // have that sensor view model set.
                        enableApplyToAllButton = selectedKeypads.Any(controlStationDevice => controlStationDevice.AutoSetIntensityValues != SelectedCSD.AutoSetIntensityValues
                                        || controlStationDevice.AmbientLightLevel != SelectedCSD.AmbientLightLevel || controlStationDevice.ALDSensorModelView.IntensityContrast
                                        != SelectedCSD.ALDSensorModelView.IntensityContrast );
                    }
                    else
                    {
                        enableApplyToAllButton = true;
                    }
                }
                else
                {
                    // A custom backlight level, as judged by
                    // IntensityHelperMethods.IsCustomIntensity on this view model's
                    // PalladiomBacklightLevel, skips the preference and leaves level null.
                    int? level = !IntensityHelperMethods.IsCustomIntensity(PalladiomBacklightLevel) && PreferenceManagerModelView.GetInstance.DoesPreferenceExist(PreferenceInfoType.Palladiom_BacklightIntensity)
                        ? (int?)PreferenceManagerModelView.GetInstance.GetPreferenceValue(PreferenceInfoType.Palladiom_BacklightIntensity, PreferenceTypes.Project)
                        : null;

                    // Compared as a nullable int. Example: preference 75 and selected level 50
                    // enable the button straight away, while 75 and 75 fall through to the device
                    // scan.
                    if (level == null || SelectedCSD.PalladiomBackLightLevel == level)
                    {
                        enableApplyToAllButton = selectedKeypads.Any(controlStationDevice => 
                                        controlStationDevice.AutoSetIntensityValues != SelectedCSD.AutoSetIntensityValues
                                        || controlStationDevice.PalladiomBackLightLevel != SelectedCSD.PalladiomBackLightLevel
                                        || controlStationDevice.StatusOnIntensity != SelectedCSD.StatusOnIntensity
                                        );
                    }
                    else
                    {
                        enableApplyToAllButton = true;
                    }
                }
            }
            return enableApplyToAllButton;
        }
        /// <summary>
        /// Checks if the button is enabled/disabled.
        /// </summary>
        /// <param name="param">The event param.</param>
        /// <returns>Returns true or false</returns>
        private bool CanApplyIntensityValuesToAllGrafikTHybridKeypads(object param)
        {
            // Unlike the Palladiom check, the automatic branch here never consults a project
            // preference.
            bool enableApplyToAllButton = false;

            if (SelectedCSD != null)
            {
                if (SelectedCSD.AutoSetIntensityValues)
                {
                    enableApplyToAllButton = GetAllGrafikTHybridKeypads().Any(controlStationDevice => controlStationDevice.AutoSetIntensityValues != SelectedCSD.AutoSetIntensityValues
                        || controlStationDevice.AmbientLightLevel != SelectedCSD.AmbientLightLevel);
                }
                else
                {
                    // The preference comparison runs only when the preference exists. Otherwise
                    // enableApplyToAllButton stays false and the device scan decides.
                    if (PreferenceManagerModelView.GetInstance.DoesPreferenceExist(PreferenceInfoType.GrafikTHybridKeypadButtonIntensity))
                    {
                        // compares the selected selected device with project preference values
                        var grafikTProjectPreferenceValue = (GrafikTHybridBacklightIntensity)PreferenceManagerModelView.GetInstance.GetPreferenceValue(PreferenceInfoType.GrafikTHybridKeypadButtonIntensity, PreferenceTypes.Project);
                        enableApplyToAllButton = SelectedCSD.GrafikTHybridKeypadBacklightLevel != grafikTProjectPreferenceValue;
                    }

                    // compares the selected device with all other devices in the project
                    if (!enableApplyToAllButton)
                    {
                        // Reached when the selected keypad matches the preference or no preference
                        // exists. It enables the button if any hybrid keypad differs in auto flag
                        // or backlight level.
                        enableApplyToAllButton = GetAllGrafikTHybridKeypads().Any(controlStationDevice => controlStationDevice.AutoSetIntensityValues != SelectedCSD.AutoSetIntensityValues ||
                            controlStationDevice.GrafikTHybridKeypadBacklightLevel != SelectedCSD.GrafikTHybridKeypadBacklightLevel);
                    }
                }
            }
            return enableApplyToAllButton;
        }

        /// <summary>
        /// gets whether the grafik t device sound level button should be enable or disabled, based
        /// If true, enable Apply To All button
        /// </summary>
        private bool GetApplyToAllGrafikTDeviceStateForSound()
        {
            // Reuses the backlight device list, so GrafikT devices that cannot change backlight
            // brightness, and all hybrids, are not checked for sound.
            List<ControlStationDeviceModelView> selectedKeypads = GetAllGrafikTDevicesForBacklightLevelUpdate();
            bool enableApplyToAllButton = false;
            LevelValuesForSpeakerSettings preferenceSpeakerSettings = (LevelValuesForSpeakerSettings)PreferenceManagerModelView.GetInstance.GetPreferenceValue(PreferenceInfoType.GrafikTProjectSpeakerSettings, PreferenceTypes.Project);

            // With no devices in the list the result is false.
            if (selectedKeypads.Any(controlStationDevice => controlStationDevice.SpeakerModelView.SpeakerSetting != preferenceSpeakerSettings))
            {
                enableApplyToAllButton = true;
            }
            return enableApplyToAllButton;
        }

        /// <summary>
        /// Gets the status of the apply to all Grafik T Hybrid Keypads button
        /// </summary>
        /// <param name="commandParameters">param.</param>
        private bool CanApplySoundToGrafikTHybridKeypads(object commandParameters)
        {
            // The parameter is not read.
            bool enableApplyToAllButton = false;
            LevelValuesForSpeakerSettings preferenceSpeakerSettings = (LevelValuesForSpeakerSettings)PreferenceManagerModelView.GetInstance.GetPreferenceValue(PreferenceInfoType.GrafikTHybridKeypadSound, PreferenceTypes.Project);

            // When GrafikTSound already equals the preference, the button is enabled only if some
            // hybrid keypad differs from it. When they differ, it is enabled immediately. Example:
            // preference Off and GrafikTSound On give true without a device scan.
            if (preferenceSpeakerSettings == GrafikTSound)
            {
                enableApplyToAllButton = GetAllGrafikTHybridKeypads().Any(controlStationDevice => controlStationDevice.SpeakerModelView.SpeakerSetting !=
                preferenceSpeakerSettings);
            }
            else
            {
                enableApplyToAllButton = true;
            }

            return enableApplyToAllButton;
        }
        #endregion
    }
}
