/*
 * Decides, for the device being edited, whether each apply-to-all button should be enabled, and
 * lists the low-end types a slider may use. UpdateApplyToAll first compares the device's current
 * value with the stored preference through DimmerPropertyMatchesPreference. Only when they agree
 * does it scan similar devices in the domain model view for any that differ. Results go into
 * ApplyToAllEnabledDictionary, or into ApplyToAllEnabledDictionaryForFanDimmer when the current
 * device is a fan controller, and those dictionaries hold the enabled state of the buttons.
 * Setting Device refreshes the model collection before it announces the change.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.DomainObjects;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System;
using System.Linq;
using Belridor.Services.Core.LAPFramework;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Helper class for wrapping device based in a DomainObjectModelViewBase
    /// to support many-to-one relationships
    /// </summary>
    public partial class DevicePropertiesHelper : NotifiableDependencyObjectBase
    {
        /// <summary>
        /// Changing Device repoints the model collection and raises the change notification.
        /// Assigning the same instance again does neither.
        /// </summary>
        public DomainObjectModelViewBase Device
        {
            get
            {
                return device;
            }
            set
            {
                if (!ReferenceEquals(this.device, value))
                {
                    device = value;

                    // Update the model collection to point to the device's model collection
                    UpdateModelCollection();

                    // Raised after UpdateModelCollection, so listeners that react to "Device"
                    // already see the new model collection.
                    RaisePropertyChangedEvent("Device");
                }
            }
        }

        /// <summary>
        /// Updates the enabled state for the 'Apply to All' buttons
        ///
        /// This is useful because the buttons should be disabled if
        /// all devices have the same siblings values.
        /// </summary>
        /// <param name="applyToAll"></param>
        public void UpdateApplyToAll(ApplyToAllEnum applyToAll)
        {
            // All is expanded into the four individual settings. Each one is handled by its own
            // recursive pass, with its own preference check and device scan.
            if (applyToAll == ApplyToAllEnum.All)
            {
                UpdateApplyToAll(ApplyToAllEnum.FadeOnRate);
                UpdateApplyToAll(ApplyToAllEnum.FadeOffRate);
                UpdateApplyToAll(ApplyToAllEnum.LockedPresetLevel);
                UpdateApplyToAll(ApplyToAllEnum.DelayedLongFadeToOff);
                return;
            }

            // Get the current locked preset constant from the device
            int currentLockedPreset;
            int currentFadeOn = FadeOnRate;
            int currentFadeOff = FadeOffRate;
            byte currentDelayedLongFadeToOffValue = DelayedLongFadeToOff;
            bool isPreferenceValueTheSameAsTheDevice = false;

            // This is the value compared for the protected preset level. It is LockedPresetValue
            // when a locked preset is used, otherwise -1 for a fan controller and 0 for any other
            // device. For example, a fan controller with UseLockedPreset false compares -1 against
            // the preference and against the other fan controllers.
            if (UseLockedPreset)
            {
                currentLockedPreset = LockedPresetValue;
            }
            else if (IsCurrentControlStationFanController)
            {
                currentLockedPreset = -1;
            }
            else
            {
                currentLockedPreset = 0;
            }

            switch (applyToAll)
            {
                case ApplyToAllEnum.FadeOnRate:
                    // The flag is true when the device value does not match the stored preference,
                    // which enables the button at once.
                    isPreferenceValueTheSameAsTheDevice = !DimmerPropertyMatchesPreference(nameof(FadeOnRate), currentFadeOn, "QResiDeviceAdvancedSettings");
                    ApplyToAllEnabledDictionary[ApplyToAllEnum.FadeOnRate] = isPreferenceValueTheSameAsTheDevice;
                    break;

                case ApplyToAllEnum.FadeOffRate:
                    isPreferenceValueTheSameAsTheDevice = !DimmerPropertyMatchesPreference(nameof(FadeOffRate), currentFadeOff, "QResiDeviceAdvancedSettings");
                    ApplyToAllEnabledDictionary[ApplyToAllEnum.FadeOffRate] = isPreferenceValueTheSameAsTheDevice;
                    break;

                case ApplyToAllEnum.LockedPresetLevel:
                    // Fan controllers keep their enabled state in
                    // ApplyToAllEnabledDictionaryForFanDimmer. They also read a different
                    // preference key, chosen by whether the device is a Sunnata fan control.
                    if (IsCurrentControlStationFanController)
                    {
                        isPreferenceValueTheSameAsTheDevice = IsCurrentControlStationDeviceSunnataFanControl ? !DimmerPropertyMatchesPreference("ProtectedPresetLevelForSunnataFanControl", currentLockedPreset, "SunnataFanControls")
                                                                                                             : !DimmerPropertyMatchesPreference("ProtectedPresetLevelForFanDimmer", currentLockedPreset, "QResiDeviceAdvancedSettings");
                        ApplyToAllEnabledDictionaryForFanDimmer[ApplyToAllEnum.LockedPresetLevel] = isPreferenceValueTheSameAsTheDevice;
                    }
                    else
                    {
                        isPreferenceValueTheSameAsTheDevice = !DimmerPropertyMatchesPreference("ProtectedPresetLevel", currentLockedPreset, "QResiDeviceAdvancedSettings");
                        ApplyToAllEnabledDictionary[ApplyToAllEnum.LockedPresetLevel] = isPreferenceValueTheSameAsTheDevice;
                    }
                    break;
                case ApplyToAllEnum.DelayedLongFadeToOff:
                    // The preference key depends on the model: dart dimmer, dart switch, or any
                    // other model. A device with no ModelInfo falls to the generic key. All three
                    // keys are read from "DeviceAdvancedSettings" rather than the QResi group.
                    if (ControlStationDevice.ModelInfo != null && ControlStationDevice.ModelInfo.IsDartDimmer())
                    {
                        isPreferenceValueTheSameAsTheDevice = !DimmerPropertyMatchesPreference("DelayedLongFadeToOffForDartDimmer", currentDelayedLongFadeToOffValue, "DeviceAdvancedSettings");
                        ApplyToAllEnabledDictionary[ApplyToAllEnum.DelayedLongFadeToOff] = isPreferenceValueTheSameAsTheDevice;
                    }
                    else if(ControlStationDevice.ModelInfo != null && ControlStationDevice.ModelInfo.IsDartSwitch())
                    {
                        isPreferenceValueTheSameAsTheDevice = !DimmerPropertyMatchesPreference("DelayedLongFadeToOffForDartSwitch", currentDelayedLongFadeToOffValue, "DeviceAdvancedSettings");
                        ApplyToAllEnabledDictionary[ApplyToAllEnum.DelayedLongFadeToOff] = isPreferenceValueTheSameAsTheDevice;
                    }
                    else
                    {
                        isPreferenceValueTheSameAsTheDevice = !DimmerPropertyMatchesPreference(nameof(DelayedLongFadeToOff), currentDelayedLongFadeToOffValue, "DeviceAdvancedSettings");
                        ApplyToAllEnabledDictionary[ApplyToAllEnum.DelayedLongFadeToOff] = isPreferenceValueTheSameAsTheDevice;
                    }
                    break;
            }

            // If the preference and the device do not match, no need to check
            // other devices
            if (isPreferenceValueTheSameAsTheDevice)
            {
                return;
            }

            // Candidate devices must be ControlStationDeviceModelView instances. Because && binds
            // tighter than ||, a fan controller takes only fan speed controllers. Any other device
            // takes QResi dimmers and 0-10 PowerPaks, or every control station device when the
            // current device's own type is SO4PJ.
            var allDevices = GetApplyToAllDevices();

            // This pass can only switch a button on. When every device matches, the false written
            // by the first switch stays.
            switch (applyToAll)
            {
                case ApplyToAllEnum.FadeOnRate:
                    if (allDevices.Any(device => !device.AllZoneControlUIsMatchProperty(ApplyToAllEnum.FadeOnRate, currentFadeOn)))
                    {
                        ApplyToAllEnabledDictionary[applyToAll] = true;
                    }
                    break;

                case ApplyToAllEnum.FadeOffRate:
                    if (allDevices.Any(device => !device.AllZoneControlUIsMatchProperty(ApplyToAllEnum.FadeOffRate, currentFadeOff)))
                    {
                        ApplyToAllEnabledDictionary[applyToAll] = true;
                    }
                    break;

                case ApplyToAllEnum.LockedPresetLevel:
                    if (IsCurrentControlStationFanController)
                    {
                        // Uses the same currentLockedPreset as the preference check, so a fan
                        // controller without a locked preset compares the other fan controllers
                        // against -1.
                        if (allDevices.Any(device => !device.AllZoneControlUIsMatchProperty(ApplyToAllEnum.LockedPresetLevel, currentLockedPreset)))
                        {
                            ApplyToAllEnabledDictionaryForFanDimmer[applyToAll] = true;
                        }
                    }
                    else
                    {
                        if (allDevices.Any(device => !device.AllZoneControlUIsMatchProperty(ApplyToAllEnum.LockedPresetLevel, currentLockedPreset)))
                        {
                            ApplyToAllEnabledDictionary[applyToAll] = true;
                        }
                    }
                    break;

                case ApplyToAllEnum.DelayedLongFadeToOff:
                    if (allDevices.Any(device => !device.AllZoneControlUIsMatchProperty(ApplyToAllEnum.DelayedLongFadeToOff, currentDelayedLongFadeToOffValue)))
                    {
                        ApplyToAllEnabledDictionary[applyToAll] = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// Written from 047's PropertiesViewModel (the dimmers' "Apply to all" command): the command may run while the
        /// button of the setting is enabled, as UpdateApplyToAll stores it (a fan controller's locked preset in its
        /// own dictionary). The parameter is the ApplyToAllEnum value or its name.
        /// </summary>
        public bool CanApplyToAllExecute(object parameter)
        {
            if (parameter == null || !Enum.TryParse(parameter.ToString(), out ApplyToAllEnum applyToAll))
            {
                return false;
            }

            var enabledDictionary = IsCurrentControlStationFanController && applyToAll == ApplyToAllEnum.LockedPresetLevel
                ? ApplyToAllEnabledDictionaryForFanDimmer : ApplyToAllEnabledDictionary;
            return enabledDictionary.TryGetValue(applyToAll, out bool isEnabled) && isEnabled;
        }

        /// <summary>
        /// Written from 047's PropertiesViewModel (the dimmers' "Apply to all" command): copies the device's value of
        /// the setting to the zone controls of the devices that UpdateApplyToAll compares it with, through
        /// ApplyToAllZoneControlUIs, then updates the button. All copies the four settings, as UpdateApplyToAll
        /// checks them. Inferred: the stored preference is left as it is (no caller says which key to write).
        /// </summary>
        public void ApplyToAllSettings(object parameter)
        {
            if (parameter == null || !Enum.TryParse(parameter.ToString(), out ApplyToAllEnum applyToAll))
            {
                return;
            }

            if (applyToAll == ApplyToAllEnum.All)
            {
                ApplyToAllSettings(ApplyToAllEnum.FadeOnRate);
                ApplyToAllSettings(ApplyToAllEnum.FadeOffRate);
                ApplyToAllSettings(ApplyToAllEnum.LockedPresetLevel);
                ApplyToAllSettings(ApplyToAllEnum.DelayedLongFadeToOff);
                return;
            }

            int value;
            switch (applyToAll)
            {
                case ApplyToAllEnum.FadeOnRate:
                    value = FadeOnRate;
                    break;
                case ApplyToAllEnum.FadeOffRate:
                    value = FadeOffRate;
                    break;
                case ApplyToAllEnum.DelayedLongFadeToOff:
                    value = DelayedLongFadeToOff;
                    break;
                case ApplyToAllEnum.LockedPresetLevel:
                    // The value UpdateApplyToAll compares: the locked preset, else -1 for a fan controller and 0 otherwise.
                    value = UseLockedPreset ? LockedPresetValue : IsCurrentControlStationFanController ? -1 : 0;
                    break;
                default:
                    return;
            }

            var allDevices = GetApplyToAllDevices();
            allDevices.ForEach(device => device.ApplyToAllZoneControlUIs(applyToAll, value));
            UpdateApplyToAll(applyToAll);
        }

        /// <summary>
        /// The devices an apply-to-all setting compares with and is copied to: fan speed controllers for a fan controller;
        /// else QResi dimmers and 0-10 PowerPaks, or every control station device when the current device is an SO4PJ.
        /// </summary>
        private List<DeviceModelViewBase> GetApplyToAllDevices()
        {
            return ControlStationDevice.DomainModelView.AllDeviceModelViewCollection
                .Where(device => (device is ControlStationDeviceModelView)
                    && (!IsCurrentControlStationFanController && (device.IsQResiDimmerOrZeroToTenPowerPak
                    || ControlStationDevice.ControlStationDeviceInfo.ControlStationDeviceType == Belridor.Gulliver.InfoObjects.ModelInfo.ControlStationDeviceType.SO4PJ)
                    || IsCurrentControlStationFanController && device.IsFanSpeedController))
                .ToList();
        }

        public ReadOnlyCollection<LowEndType> SliderLowEndTypes
        {
            get
            {
                // The list is built once on first read and then cached. Each read wraps that same
                // list in a new ReadOnlyCollection, so callers cannot change it.
                if (sliderLowEndTypes == null)
                {
                    sliderLowEndTypes = new List<LowEndType>();
                    // get all LowEndType values
                    Array enumVals = Enum.GetValues(typeof(LowEndType));
                    // Enum.GetValues returns the members in order of their underlying values, so
                    // the list keeps that order, minus AUTO.
                    foreach (LowEndType enumVal in enumVals)
                    {
                        // AUTO is not a valid value for the Tap wheel type
                        if (enumVal != LowEndType.AUTO)
                        {
                            sliderLowEndTypes.Add(enumVal);
                        }
                    }
                }
                return new ReadOnlyCollection<LowEndType>(sliderLowEndTypes);
            }
        }
    }
}
