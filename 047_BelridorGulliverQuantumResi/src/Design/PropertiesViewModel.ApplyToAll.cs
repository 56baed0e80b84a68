/*
 * Copies the selected control-station device's intensity, backlight and sound settings to every
 * matching device under the current root area, and saves the chosen values as default preferences.
 * The finder methods walk the root area's leaf areas, then each area's control stations, then each
 * station's devices, keep one device kind and leave out SelectedCSD. Each handler logs one
 * analytics event and overwrites the target properties in a loop. It then writes a preference only
 * if that preference already exists, and for intensity values only if the value is not custom.
 * Finally it tells the UI to re-check the apply command or its enable property.
 */
using System;
using Autofac.Features.AttributeFilters;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Services;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.QuantumResi.Design;
using static Belridor.Gulliver.QuantumResi.Common.ApplicationViewModel;
using Belridor.Gulliver.RealisticControls;
using Belridor.Gulliver.UIFramework.WpfCore.Interfaces;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class PropertiesViewModel : ViewModelBase
    {
        #region All DelegateCommand Methods
        //finds all dartkeypads in the current project defined areas
        private IEnumerable<ControlStationDeviceModelView> GetAllDarterKeypads()
        {
            // Finds the other RF keypads. The query is deferred, so each enumeration walks the
            // area tree again and sees the project as it is at that moment. SelectedCSD is dropped
            // through Equals, so the source device is never overwritten with its own values.
            return ApplicationViewModel.Instance.SelectedRootAreaParentModelView
                       .RootAreaModelView.GetAllLeafAreas().SelectMany(a => a.ControlStationModelViewCollection)
                       .SelectMany(cs => cs.DeviceModelViewCollection).OfType<ControlStationDeviceModelView>().Where(
                           (csd) => !csd.Equals(SelectedCSD) && csd.IsRFDartKeypad);
        }

        private IEnumerable<ControlStationDeviceModelView> GetAllViertiKeypads()
        {
            // Same walk as the other finders, but this one filters on the underlying Device's
            // IsViertiKeypad flag rather than a ModelInfo check.
            return ApplicationViewModel.Instance.SelectedRootAreaParentModelView
                       .RootAreaModelView.GetAllLeafAreas().SelectMany(a => a.ControlStationModelViewCollection)
                       .SelectMany(cs => cs.DeviceModelViewCollection).OfType<ControlStationDeviceModelView>().Where(
                           (csd) => !csd.Equals(SelectedCSD) && csd.Device.IsViertiKeypad);
        }

        //Finds all darter switches in the current project defined areas
        private IEnumerable<ControlStationDeviceModelView> GetAllDarterSwitches()
        {
            // Devices with no ModelInfo are skipped before IsDartSwitch is called, so they are
            // never matched and never dereferenced.
            return ApplicationViewModel.Instance.SelectedRootAreaParentModelView
                       .RootAreaModelView.GetAllLeafAreas().SelectMany(a => a.ControlStationModelViewCollection)
                       .SelectMany(cs => cs.DeviceModelViewCollection).OfType<ControlStationDeviceModelView>().Where(
                           (csd) => !csd.Equals(SelectedCSD) && csd.ModelInfo != null &&
                                    csd.ModelInfo.IsDartSwitch());
        }


        //Finds all dart dimmers in the current project defined areas
        private IEnumerable<ControlStationDeviceModelView> GetAllDarterDimmers()
        {
            // Like the switch finder, but the ModelInfo must report IsDartDimmer. The null guard
            // keeps devices without model info out of the result.
            return ApplicationViewModel.Instance.SelectedRootAreaParentModelView
                       .RootAreaModelView.GetAllLeafAreas().SelectMany(a => a.ControlStationModelViewCollection)
                       .SelectMany(cs => cs.DeviceModelViewCollection).OfType<ControlStationDeviceModelView>().Where(
                           (csd) => !csd.Equals(SelectedCSD) && csd.ModelInfo != null &&
                                    csd.ModelInfo.IsDartDimmer());
        }

        private IEnumerable<ControlStationDeviceModelView> GetAllSunnataFanControls()
        {
            // Matches on IsSunnataFanControl from ModelInfo and excludes SelectedCSD. An empty
            // project area yields an empty sequence, and the apply loops then do nothing.
            return ApplicationViewModel.Instance.SelectedRootAreaParentModelView
                       .RootAreaModelView.GetAllLeafAreas().SelectMany(a => a.ControlStationModelViewCollection)
                       .SelectMany(cs => cs.DeviceModelViewCollection).OfType<ControlStationDeviceModelView>().Where(
                           (csd) => !csd.Equals(SelectedCSD) && csd.ModelInfo != null &&
                                    csd.ModelInfo.IsSunnataFanControl());
        }


        //Only to be used with alisse keypad
        private void ApplyRingIntensityPropertiesToAlisseKeypad(object parameter)
        {
            // Logged before any change is made. A null DeviceType passes null instead of throwing,
            // but SelectedCSD itself must not be null.
            LogBulkChangeAnalytics(SelectedCSD.DeviceType?.ToString()); // send analytics data

            // Both the status-on intensity and the backlight level are copied together, so every
            // target ends with the same pair as SelectedCSD.
            foreach (var csd in GetAllAlisseKeypads())
            {
                csd.StatusOnIntensity = SelectedCSD.StatusOnIntensity;
                csd.KeypadBackLightLevel = SelectedCSD.KeypadBackLightLevel;
            }
            // A custom intensity is applied to the devices but is never stored as a default. A
            // preference that does not exist yet is also left uncreated.
            if (!IntensityHelperMethods.IsCustomIntensity(ActiveRingIntensity) && PreferenceManagerModelView.GetInstance.DoesPreferenceExist(PreferenceInfoType.AlisseKeypadActiveRingIntensity))
            {
                PreferenceManagerModelView.GetInstance.SetPreferenceValue(PreferenceInfoType.AlisseKeypadActiveRingIntensity, PreferenceTypes.EnumValue, ActiveRingIntensity);
            }

            // The inactive ring level is checked and saved on its own. One of the two defaults can
            // be updated while the other stays as it was.
            if (!IntensityHelperMethods.IsCustomIntensity(InactiveRingIntensity) && PreferenceManagerModelView.GetInstance.DoesPreferenceExist(PreferenceInfoType.AlisseKeypadInactiveRingIntensity))
            {
                PreferenceManagerModelView.GetInstance.SetPreferenceValue(PreferenceInfoType.AlisseKeypadInactiveRingIntensity, PreferenceTypes.EnumValue, InactiveRingIntensity);
            }
            // Makes the bound button re-query CanExecute, so its enabled state follows the values
            // that were just copied.
            ApplyRingIntensityPropertiesToAlisseKeypadCommand.RaiseCanExecuteChanged();
        }

        private void ApplyIntensityPropertiesToViertiKeypad(object parameter)
        {
            LogBulkChangeAnalytics(SelectedCSD.DeviceType?.ToString());  // send analytics data

            foreach (var csd in GetAllViertiKeypads())
            {
                csd.StatusOnIntensity = SelectedCSD.StatusOnIntensity;
                csd.KeypadBackLightLevel = SelectedCSD.KeypadBackLightLevel;
            }
            // Unlike the other keypad handlers, this one stores CCXDeviceActiveRingIntensity
            // whenever the preference exists, with no custom-intensity test.
            if (PreferenceManagerModelView.GetInstance.DoesPreferenceExist(PreferenceInfoType.ViertiKeypadActiveIntensity))
            {
                PreferenceManagerModelView.GetInstance.SetPreferenceValue(PreferenceInfoType.ViertiKeypadActiveIntensity, PreferenceTypes.EnumValue, CCXDeviceActiveRingIntensity);
            }

            ApplyIntensityPropertiesToViertiKeypadCommand.RaiseCanExecuteChanged();
        }

        private void ApplyIntensityPropertiesToDarterKeypad(object parameter)
        {
            LogBulkChangeAnalytics(SelectedCSD.DeviceType?.ToString()); // send analytics data

            // Copies the same status and backlight pair as the other keypad handlers, but only to
            // devices that GetAllDarterKeypads returns.
            foreach (var csd in GetAllDarterKeypads())
            {
                csd.StatusOnIntensity = SelectedCSD.StatusOnIntensity;
                csd.KeypadBackLightLevel = SelectedCSD.KeypadBackLightLevel;
            }
            // The saved default comes from CCXDeviceActiveRingIntensity, not from the
            // StatusOnIntensity value copied above, and it is skipped when that value is custom.
            if (!IntensityHelperMethods.IsCustomIntensity(CCXDeviceActiveRingIntensity) && PreferenceManagerModelView.GetInstance.DoesPreferenceExist(PreferenceInfoType.DarterKeypadActiveIntensity))
            {
                PreferenceManagerModelView.GetInstance.SetPreferenceValue(PreferenceInfoType.DarterKeypadActiveIntensity, PreferenceTypes.EnumValue, CCXDeviceActiveRingIntensity);
            }
            ApplyIntensityPropertiesToDarterKeypadCommand.RaiseCanExecuteChanged();
        }


        private void ApplyIntensityPropertiesToDarterDimmer(object parameter)
        {
            LogBulkChangeAnalytics(SelectedCSD.DeviceType?.ToString()); // send analytics data

            // The explicit DevicePropertiesHelper type in the foreach casts each
            // PropertiesModelView. A properties object of another type would throw
            // InvalidCastException partway through the loop.
            foreach (DevicePropertiesHelper csd in GetAllDarterDimmers().Select(dimmer => dimmer.PropertiesModelView))
            {
                csd.ZoneOnIntensity = SelectedCSD.PropertiesModelView.ZoneOnIntensity;
                csd.ZoneOffIntensity = SelectedCSD.PropertiesModelView.ZoneOffIntensity;
            }
            // Dimmers copy zone on and off intensities, but the default saved here is the single
            // status intensity held in CCXDeviceActiveRingIntensity.
            if (!IntensityHelperMethods.IsCustomIntensity(CCXDeviceActiveRingIntensity) && PreferenceManagerModelView.GetInstance.DoesPreferenceExist(PreferenceInfoType.DarterDimmerActiveIntensity))
            {
                PreferenceManagerModelView.GetInstance.SetPreferenceValue(PreferenceInfoType.DarterDimmerActiveIntensity, PreferenceTypes.EnumValue, CCXDeviceActiveRingIntensity);
            }

            ApplyIntensityPropertiesToDarterDimmerCommand.RaiseCanExecuteChanged();
        }

        private void ApplyIntensityPropertiesToSunnataFanControl(object parameter)
        {
            LogBulkChangeAnalytics(SelectedCSD.DeviceType?.ToString()); // send analytics data

            // Each fan control is viewed through DeviceModelViewBase to reach PropertiesModelView.
            // Zone on and off intensities are copied from SelectedCSD's properties.
            foreach (var csd in GetAllSunnataFanControls().Select(control => control as DeviceModelViewBase))
            {
                csd.PropertiesModelView.ZoneOnIntensity = SelectedCSD.PropertiesModelView.ZoneOnIntensity;
                csd.PropertiesModelView.ZoneOffIntensity = SelectedCSD.PropertiesModelView.ZoneOffIntensity;
            }
            // Saves the fan-control default status intensity only when it is not custom and the
            // preference already exists.
            if (!IntensityHelperMethods.IsCustomIntensity(CCXDeviceActiveRingIntensity) && PreferenceManagerModelView.GetInstance.DoesPreferenceExist(PreferenceInfoType.SunnataFanControlActiveIntensity))
            {
                PreferenceManagerModelView.GetInstance.SetPreferenceValue(PreferenceInfoType.SunnataFanControlActiveIntensity, PreferenceTypes.EnumValue, CCXDeviceActiveRingIntensity);
            }

            ApplyIntensityPropertiesToSunnataFanControlCommand.RaiseCanExecuteChanged();
        }

        private void ApplyIntensityPropertiesToDarterSwitch(object parameter)
        {
            LogBulkChangeAnalytics(SelectedCSD.DeviceType?.ToString()); // send analytics data

            // Same copy as the fan-control handler, applied to the switches found by
            // GetAllDarterSwitches.
            foreach (var csd in GetAllDarterSwitches().Select(control => control as DeviceModelViewBase))
            {
                csd.PropertiesModelView.ZoneOnIntensity = SelectedCSD.PropertiesModelView.ZoneOnIntensity;
                csd.PropertiesModelView.ZoneOffIntensity = SelectedCSD.PropertiesModelView.ZoneOffIntensity;
            }
            // The switch default follows the same rule as the dimmer and fan defaults: skipped for
            // custom values or for a preference that does not exist.
            if (!IntensityHelperMethods.IsCustomIntensity(CCXDeviceActiveRingIntensity) && PreferenceManagerModelView.GetInstance.DoesPreferenceExist(PreferenceInfoType.DarterSwitchActiveIntensity))
            {
                PreferenceManagerModelView.GetInstance.SetPreferenceValue(PreferenceInfoType.DarterSwitchActiveIntensity, PreferenceTypes.EnumValue, CCXDeviceActiveRingIntensity);
            }
            ApplyIntensityPropertiesToDarterSwitchCommand.RaiseCanExecuteChanged();
        }

        private void ApplyIntensityPropertiesToAllPalladiomKeypad(object parameter)
        {
            // A confirmation is asked only when automatic intensity is on and the product type is
            // not PowPak. In every other case the copy goes ahead without a prompt.
            if (SelectedCSD.AutoSetIntensityValues && GulliverConfiguration.Instance.ProductType != ProductType.PowPak)
            {
                CustomDialogResults responce = MessageDialogService.ShowYesNo(languageManager.GetString(I18NStringKey.PalladiomIntensityConfirmationMsg), CustomDialogIcons.Warning);
                if (responce == CustomDialogResults.No)
                {
                    // Answering No returns before analytics and before any device or preference is
                    // touched.
                    return;
                }
            }

            // ToList takes one snapshot, so the loop below works on a fixed set of devices.
            // SelectedCSD is removed here by reference comparison.
            var devices = GetAllPalladiomDevicesForBacklightLevelUpdate().Where(x => x != SelectedCSD).ToList();
            LogBulkChangeAnalytics(SelectedCSD.DeviceType?.ToString()); // send analytics data

            foreach (var csd in devices)
            {
                // The mode of SelectedCSD decides what is copied. In auto mode the targets get the
                // ambient level and the sensor contrast; in manual mode they get the explicit
                // status and backlight levels.
                if (SelectedCSD.AutoSetIntensityValues)
                {
                    csd.AutoSetIntensityValues = SelectedCSD.AutoSetIntensityValues;
                    csd.AmbientLightLevel = SelectedCSD.AmbientLightLevel;
                    // Every target is assumed to have an ALDSensorModelView in auto mode. A null
                    // sensor would throw here after earlier devices were already changed.
                    csd.ALDSensorModelView.IntensityContrast = SelectedCSD.ALDSensorModelView.IntensityContrast;
                }
                else
                {
                    csd.AutoSetIntensityValues = SelectedCSD.AutoSetIntensityValues;
                    csd.IsSetDefaultStatusIntensity = false;
                    csd.StatusOnIntensity = SelectedCSD.StatusOnIntensity;
                    csd.PalladiomBackLightLevel = SelectedCSD.PalladiomBackLightLevel;
                    csd.IsSetDefaultStatusIntensity = csd.IsPalladiomLightLevelsSame;
                }

            }

            if (PreferenceManagerModelView.GetInstance.DoesPreferenceExist(PreferenceInfoType.DefaultPalladiomAutoSetIntensityValues))
            {
                // The auto/manual choice is stored as a default whatever the mode, as long as the
                // preference exists.
                PreferenceManagerModelView.GetInstance.SetPreferenceValue(PreferenceInfoType.DefaultPalladiomAutoSetIntensityValues, PreferenceTypes.EnumValue, SelectedCSD.AutoSetIntensityValues);
            }

            // The backlight default is relevant only in manual mode, because auto mode did not
            // copy any backlight level.
            if (!SelectedCSD.AutoSetIntensityValues)
            {
                // Converts the raw backlight level into the PalladiomBacklightIntensity enum so
                // that it can be tested for custom and stored as an enum preference.
                PalladiomBacklightIntensity backlightLevel = GetPalladiomKeypadBackLightLevel(SelectedCSD.PalladiomBackLightLevel);
                if (!IntensityHelperMethods.IsCustomIntensity(backlightLevel) && PreferenceManagerModelView.GetInstance.DoesPreferenceExist(PreferenceInfoType.Palladiom_BacklightIntensity))
                {
                    PreferenceManagerModelView.GetInstance.SetPreferenceValue(PreferenceInfoType.Palladiom_BacklightIntensity, PreferenceTypes.EnumValue, backlightLevel);
                }
            }
            // Refreshes the Palladiom apply command once all devices and preferences have been
            // updated.
            ApplyIntensityPropertiesToAllPalladiomKeypadCommand.RaiseCanExecuteChanged();
        }

        private void ApplyBacklightLevelToAllGrafikTDevices(object parameter)
        {
            // Unlike the finders above, this device list is not filtered against SelectedCSD, so
            // the loop below skips it itself.
            var devices = GetAllGrafikTDevicesForBacklightLevelUpdate();
            LogBulkChangeAnalytics(SelectedCSD.DeviceType?.ToString()); // send analytics data

            // The default is written before the devices are changed, but the same
            // GrafikTBacklightLevel value is used for both, so the order does not affect the
            // result.
            if (PreferenceManagerModelView.GetInstance.DoesPreferenceExist(PreferenceInfoType.SetAllGrafikTSelectorBacklightLevels))
            {
                PreferenceManagerModelView.GetInstance.SetPreferenceValue(PreferenceInfoType.SetAllGrafikTSelectorBacklightLevels, PreferenceTypes.EnumValue, GrafikTBacklightLevel);
            }

            foreach (var csd in devices)
            {
                // Stops the selected device from being reassigned its own level.
                if (SelectedCSD != csd)
                {
                    csd.GrafikTBacklightLevel = GrafikTBacklightLevel;
                }
            }
            // The property name is passed as a string, so it must match the bound property exactly
            // or the button will not refresh.
            RaisePropertyChangedEvent("EnableApplyBacklightLevelToGrafikTDevices");
        }

        private void ApplySoundToAllGrafikTDevices(object parameter)
        {
            var devices = GetAllGrafikTDevicesForBacklightLevelUpdate();
            LogBulkChangeAnalytics(SelectedCSD.DeviceType?.ToString()); // send analytics data

            foreach (var csd in devices)
            {
                // Devices without a SpeakerModelView are skipped, because they have no sound
                // setting to change.
                if (SelectedCSD != csd && csd.SpeakerModelView != null)
                {
                    csd.SpeakerModelView.SpeakerSetting = GrafikTSound;
                }
            }
            // Stores the GrafikTSound default after the devices are updated. If the preference
            // does not exist, only the devices change.
            if (PreferenceManagerModelView.GetInstance.DoesPreferenceExist(PreferenceInfoType.SetAllGrafikTAudioController))
            {
                PreferenceManagerModelView.GetInstance.SetPreferenceValue(PreferenceInfoType.SetAllGrafikTAudioController, PreferenceTypes.EnumValue, GrafikTSound);
            }
            // Signals the binding by the string name, like the backlight handler, rather than
            // through a command refresh.
            RaisePropertyChangedEvent("EnableApplySoundToGrafikTDevices");
        }

        private void ApplySoundToAllGrafikTHybridKeypads(object parameter)
        {
            // Uses the hybrid-keypad list, which is a different device set from the one the
            // GrafikT sound handler uses, although the same GrafikTSound value is applied.
            var devices = GetAllGrafikTHybridKeypads();
            LogBulkChangeAnalytics(SelectedCSD.DeviceType?.ToString()); // send analytics data

            foreach (var csd in devices)
            {
                // The selected keypad and any keypad without a speaker are both left unchanged.
                if (SelectedCSD != csd && csd.SpeakerModelView != null)
                {
                    csd.SpeakerModelView.SpeakerSetting = GrafikTSound;
                }

            }
            if (PreferenceManagerModelView.GetInstance.DoesPreferenceExist(PreferenceInfoType.GrafikTHybridKeypadSound))
            {
                // Saves the applied sound as the hybrid-keypad tactile-tone default, only if that
                // preference already exists.
                PreferenceManagerModelView.GetInstance.SetPreferenceValue(PreferenceInfoType.GrafikTHybridKeypadSound, PreferenceTypes.EnumValue, GrafikTSound);
            }
            // Unlike the other GrafikT handlers, this one refreshes a command instead of raising a
            // named property change.
            ApplySoundToAllGrafikTHybridKeypadsCommand.RaiseCanExecuteChanged();
        }

        #endregion //All DelegateCommand Methods
    }
}
