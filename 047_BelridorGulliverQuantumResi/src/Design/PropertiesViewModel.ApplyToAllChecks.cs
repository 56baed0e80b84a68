/*
 * Implements the bulk "apply to all" actions of the device properties panel. Each Apply method
 * takes a value from the selected device (SelectedCSD) or from this view model and writes it to
 * every other device of the same kind that a GetAll helper finds. It then stores the value as a
 * user preference and raises a CanExecute or property change so the button state is recomputed.
 * The CanApply methods set that button state: they return true when the selected device differs
 * from the saved user default, or else when any matching device in the project holds different
 * values. The preference helpers turn saved defaults into integer intensities, and device lists
 * come from walking every leaf area under the selected project's root area.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.ModelViews;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.AthenaMigration;
using Belridor.Gulliver.QuantumResi.Common;
using System.Collections.Immutable;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class PropertiesViewModel : ViewModelBase
    {
        /// <summary>
        /// Flattens every control station of one area into its devices, keeps the non-deleted ones
        /// of the requested class and returns the underlying domain objects rather than model
        /// views; Cast throws InvalidCastException if a matching device is not a
        /// ControlStationDevice.
        /// </summary>
        private IEnumerable<ControlStationDevice> GetAllDevicesOfClassInArea(AreaModelView areaModelView, DeviceClass deviceClass) =>
            areaModelView.ControlStationModelViewCollection.SelectMany(controlStation => controlStation.DeviceModelViewCollection)
                .Where(device => !device.IsDeleted && device.DeviceClassType == deviceClass).Select(device => device.GetDevice()).Cast<ControlStationDevice>();

        /// <summary>
        /// Only leaf areas are visited, so each device is reached through its lowest-level area;
        /// the SelectMany is deferred, so the device filter runs each time the result is
        /// enumerated.
        /// </summary>
        private IEnumerable<ControlStationDevice> GetAllDevicesOfClassInProject(DeviceClass deviceClass) => ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.GetAllLeafAreas().
            SelectMany(area => GetAllDevicesOfClassInArea(area, deviceClass));

        /// <summary>
        /// The parameter must be an ApplyToAllEnumForPalladiomThermostat value, since the switch
        /// casts it directly; each case copies one setting to every thermostat from
        /// GetAllPalladiomThermostatDevices and then stores it as the user default.
        /// </summary>
        private void ApplyToAllPalladiomThermostat(object parameter)
        {
            List<ControlStationDeviceModelView> palladiomThermostatList = GetAllPalladiomThermostatDevices();
            // The analytics entry records the selected device's type; the null-conditional call
            // passes null instead of throwing when DeviceType is null.
            LogBulkChangeAnalytics(SelectedCSD.DeviceType?.ToString());
            switch ((ApplyToAllEnumForPalladiomThermostat)parameter)
            {
                case ApplyToAllEnumForPalladiomThermostat.ActiveBacklightTimeout:
                    // Targets get this view model's ActiveBackLightTimeout, not a value read from
                    // the selected device's component.
                    palladiomThermostatList.ForEach(csd => csd.DisplayBacklightComponentModelView.ActiveBacklightTimeout = ActiveBackLightTimeout);

                    // The preference is written only if it already exists, and the saved value is
                    // read from the selected device after the loop, so a selected thermostat that
                    // is in the list already holds the applied value.
                    if (PreferenceManagerModelView.GetInstance.DoesPreferenceExist(PreferenceInfoType.PalladiomThermostat_Active_BacklightTimeout))
                        PreferenceManagerModelView.GetInstance.SetPreferenceValue(PreferenceInfoType.PalladiomThermostat_Active_BacklightTimeout, PreferenceTypes.User, SelectedCSD.DisplayBacklightComponentModelView.ActiveBacklightTimeout);

                    break;

                case ApplyToAllEnumForPalladiomThermostat.SetPointDisplay:
                    // Copies this view model's SetPointDisplayTimeout to every thermostat's
                    // display component.
                    palladiomThermostatList.ForEach(csd => csd.DisplayComponentModelView.SetPointDisplayTimeout = SetPointDisplayTimeout);
                    if (PreferenceManagerModelView.GetInstance.DoesPreferenceExist(PreferenceInfoType.PalladiomThermostat_SetPoint_DisplayTimeout))
                        PreferenceManagerModelView.GetInstance.SetPreferenceValue(PreferenceInfoType.PalladiomThermostat_SetPoint_DisplayTimeout, PreferenceTypes.User, SelectedCSD.DisplayComponentModelView.SetPointDisplayTimeout);
                    break;
                case ApplyToAllEnumForPalladiomThermostat.DefaultDisplay:
                    // Copies this view model's DisplayInfo to every thermostat; the
                    // default-display preference below is saved from the selected device's display
                    // component.
                    palladiomThermostatList.ForEach(csd => csd.DisplayComponentModelView.DisplayInfo = DisplayInfo);
                    if (PreferenceManagerModelView.GetInstance.DoesPreferenceExist(PreferenceInfoType.PalladiomThermostat_Active_BacklightTimeout))
                        PreferenceManagerModelView.GetInstance.SetPreferenceValue(PreferenceInfoType.PalladiomThermostat_DefaultDisplay, PreferenceTypes.User, SelectedCSD.DisplayComponentModelView.DisplayInfo);
                    break;
                // An unhandled enum value changes no device but still reaches the CanExecute
                // refresh below.
                default:
                    break;
            }
            // Raising CanExecuteChanged makes WPF call CanApplyToAllPalladiomThermostat again, so
            // the button reflects the values just written.
            ReevaluateApplyToAllPalladiomThermostat();
        }
       
        /// <summary>
        /// Reevaluates the can execute method of the Apply To all Dimmers command
        /// </summary>
        /// <param name="parameter">EnumValue</param>
        private void ReevaluateSetAdvancedProperty(object parameter)
        {
            // Makes WPF query CanApplyToAllDimmers again, which delegates to the selected device's
            // PropertiesModelView.
            ApplyToAllDimmersCommand.RaiseCanExecuteChanged();
        }
        /// <summary>
        /// Reevaluates the can execute method of the Apply To all PaloadiomThermostat command
        /// </summary>
        private void ReevaluateApplyToAllPalladiomThermostat()
        {
            ApplyToAllPalladiomThermostatCommand.RaiseCanExecuteChanged();
        }
        /// <summary>
        /// CanExecute wether Apply to all on Dimmer is enabled or not
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        private bool CanApplyToAllDimmers(object parameter) => SelectedCSD.PropertiesModelView.CanApplyToAllExecute(parameter);
        
        /// <summary>
        /// CanExecute wether Apply to all on PalladiomThermostat is enabled or not
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        private bool CanApplyToAllPalladiomThermostat(object parameter) => UpdateApplyToAllForPalladiomThermostat((ApplyToAllEnumForPalladiomThermostat)parameter);

        /// <summary>
        /// Copies this view model's BacklightLevel to every keypad from
        /// GetAllKeypadsForBacklightLevelUpdate, then saves it as the user's default keypad
        /// backlight brightness.
        /// </summary>
        private void ApplyBacklightLevelToAllKeypad(object parameter)
        {
            List<DeviceModelViewBase> keypadList = GetAllKeypadsForBacklightLevelUpdate();
            LogBulkChangeAnalytics(SelectedCSD.DeviceType?.ToString());
            foreach (DeviceModelViewBase csd in keypadList)
            {
                ControlStationDeviceModelView deviceModelView = csd as ControlStationDeviceModelView;
                // The selected keypad is skipped because it already holds the level being applied.
                if (SelectedCSD != deviceModelView)
                {
                    deviceModelView.BacklightLevel = this.BacklightLevel;
                }
            }

            // The level is always stored as an int under this group and key pair; the typed
            // preference below is written only when it already exists.
            PreferenceManagerModelView.GetInstance.SetPreferenceValue("QResiDeviceAdvancedSettings", "KeypadBacklightBrightness", (int)BacklightLevel, PreferenceTypes.User);

            if (PreferenceManagerModelView.GetInstance.DoesPreferenceExist(PreferenceInfoType.DefaultKeypadBacklightBrightness))
                PreferenceManagerModelView.GetInstance.SetPreferenceValue(PreferenceInfoType.DefaultKeypadBacklightBrightness, PreferenceTypes.User, BacklightLevel);

            // Notifies the binding for EnableApplyBacklightLevelToAllKeypads so the enabled state
            // is read again after the change.
            RaisePropertyChangedEvent(nameof(EnableApplyBacklightLevelToAllKeypads));
        }
        private void ApplyIntensityPropertiesToAllGrafikTHybridKeypad(object parameter)

        {
            // The selected keypad is excluded and the list is materialised with ToList before any
            // target is changed.
            List<ControlStationDeviceModelView> KeypadList = GetAllGrafikTHybridKeypads().Where(x => x != SelectedCSD).ToList();
            LogBulkChangeAnalytics(SelectedCSD.DeviceType?.ToString());
            //Apply the selected properties to all GrafikT Hybrid keypad
            foreach (ControlStationDeviceModelView deviceModelView in KeypadList)
            {
                // The auto flag is copied first, then only the value for the active mode is
                // copied: the ambient light level when auto is on and the backlight level when it
                // is off. The other value on each target stays as it was.
                deviceModelView.AutoSetIntensityValues = this.SelectedCSD.AutoSetIntensityValues;
                if (SelectedCSD.AutoSetIntensityValues)

                {
                    deviceModelView.AmbientLightLevel = this.SelectedCSD.AmbientLightLevel;
                }
                else
                {
                    deviceModelView.GrafikTHybridKeypadBacklightLevel = this.SelectedCSD.GrafikTHybridKeypadBacklightLevel;
                }
            }

            //Persist the default setting for GrafikT Hybrid keypad
            if (SelectedCSD.AutoSetIntensityValues)
            {
                // Only the preference for the active mode is saved, and only if it already exists;
                // the value comes from this view model's property, not from the selected device.
                if (PreferenceManagerModelView.GetInstance.DoesPreferenceExist(PreferenceInfoType.GrafikTHybridKeypadAmbientLightLevel))
                {
                    PreferenceManagerModelView.GetInstance.SetPreferenceValue(PreferenceInfoType.GrafikTHybridKeypadAmbientLightLevel, PreferenceTypes.User, this.GrafikTHybridAmbientLightLevel);
                }
            }
            else
            {
                if (PreferenceManagerModelView.GetInstance.DoesPreferenceExist(PreferenceInfoType.GrafikTHybridKeypadButtonIntensity))
                {
                    PreferenceManagerModelView.GetInstance.SetPreferenceValue(PreferenceInfoType.GrafikTHybridKeypadButtonIntensity, PreferenceTypes.User, this.GrafikTBacklightLevel);
                }
            }

            // Makes WPF query the command's CanExecute again after the targets have been updated.
            ApplyIntensityPropertiesToAllGrafikTHybridKeypadCommand.RaiseCanExecuteChanged();

        }
        /// <summary>
        /// Determines if the IntensityValues property which is set in the selected Alisse Keypad  
        /// can be applied to all Alisse Keypads in the Project
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        private bool CanApplyRingIntensityValuesToAlisseKeypads(object param)
        {
            // Starts false, so with no device selected the command stays disabled.
            var areAnyValuesChanged = false;
            if (SelectedCSD != null)
            {
                // to apply the RingIntensity's properties like StatusOnIntensity and KeypadBackLightLevel that are set in the selected Alisse Keypad to all the Alisse Keypads in the Project.
                int? savedStatusOnIntensity =
                   !IntensityHelperMethods.IsCustomIntensity(ActiveRingIntensity)
                       ? GetRingIntensityPreference(PreferenceInfoType.AlisseKeypadActiveRingIntensity)
                       : default(int?);

                // When the ring intensity is a custom value, the saved default is skipped (null)
                // and that value is left out of the comparison with the saved default; the active
                // value above follows the same rule.
                int? savedkeypadBackLightLevel =
                   !IntensityHelperMethods.IsCustomIntensity(InactiveRingIntensity)
                       ? GetRingIntensityPreference(PreferenceInfoType.AlisseKeypadInactiveRingIntensity)
                       : default(int?);

                // The saved defaults are checked first, and the project-wide scan runs only when
                // they match. Example: saved active default 50 and selected StatusOnIntensity 75
                // gives true without scanning. If both match, true comes only from a keypad whose
                // backlight or status-on value differs; GetAllAlisseKeypads excludes the
                // selection, so a project with one such keypad returns false.
                if ((savedStatusOnIntensity.HasValue && SelectedCSD.StatusOnIntensity != savedStatusOnIntensity.GetValueOrDefault()) ||
                    (savedkeypadBackLightLevel.HasValue && SelectedCSD.KeypadBackLightLevel != savedkeypadBackLightLevel.GetValueOrDefault()))
                    areAnyValuesChanged = true;

                else
                    areAnyValuesChanged = GetAllAlisseKeypads().Any(csd => !Equals(csd.KeypadBackLightLevel, SelectedCSD.KeypadBackLightLevel) ||
                                                                           !Equals(csd.StatusOnIntensity, SelectedCSD.StatusOnIntensity));
            }

            // True enables the apply-to-all command; false disables it.
            return areAnyValuesChanged;

        }
        /// <summary>
        /// Determines if the IntensityValues property which is set in the selected Darter keypad  
        /// can be applied to all Darter Keypad in the Project
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        private bool CanApplyIntensityValuesToDarterKeypads(object param)
        {
            // Follows the same two-stage rule as the ring method above, but takes both saved
            // defaults from one preference type: the active value through its attribute and the
            // inactive value through parsing.
            var areAnyValuesChanged = false;
            if (SelectedCSD != null)
            {
                // to apply the RingIntensity's properties like StatusOnIntensity and KeypadBackLightLevel that are set in the selected Darter keypad to all the Darter keypads/dimmers in the Project.
                int? savedStatusOnIntensity =
                   !IntensityHelperMethods.IsCustomIntensity(CCXDeviceActiveRingIntensity)
                       ? GetRingActiveIntensityPreferenceForCCXDevices(PreferenceInfoType.DefaultRingIntensityApplyToAllDarter)
                       : default(int?);

                // Custom inactive intensity skips the saved default, so only the active value and
                // the project scan can enable the command.
                int? savedkeypadBackLightLevel =
                   !IntensityHelperMethods.IsCustomIntensity(CCXDeviceInactiveRingIntensity)
                       ? GetRingInActiveIntensityPreferenceForCCXDevices(PreferenceInfoType.DefaultRingIntensityApplyToAllDarter)
                       : default(int?);

                // Any mismatch with a saved default enables the command; otherwise it depends on
                // whether any keypad from GetAllDarterKeypads differs from the selection in
                // backlight or status-on intensity.
                if ((savedStatusOnIntensity.HasValue && SelectedCSD.StatusOnIntensity != savedStatusOnIntensity.GetValueOrDefault()) ||
                    (savedkeypadBackLightLevel.HasValue && SelectedCSD.KeypadBackLightLevel != savedkeypadBackLightLevel.GetValueOrDefault()))
                    areAnyValuesChanged = true;

                else
                    areAnyValuesChanged = GetAllDarterKeypads().Any(csd => !Equals(csd.KeypadBackLightLevel, SelectedCSD.KeypadBackLightLevel) ||
                                                                           !Equals(csd.StatusOnIntensity, SelectedCSD.StatusOnIntensity));
            }

            return areAnyValuesChanged;

        }
        /// <summary>
        /// Determines if the IntensityValues property which is set in the selected Vierti keypad
        /// can be applied to all Vierti Keypad in the Project
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        private bool CanApplyIntensityValuesToViertiKeypads(object param)
        {
            // Unlike the other intensity checks, this one never tests for a custom intensity, so
            // any stored default always takes part in the comparison.
            var areAnyValuesChanged = false;
            if (SelectedCSD != null)
            {
                // to apply the RingIntensity's properties like StatusOnIntensity and KeypadBackLightLevel that are set in the selected Vierti keypad to all the Vierti keypads/dimmers in the Project.
                int? savedStatusOnIntensity =
                       GetRingActiveIntensityPreferenceForCCXDevices(PreferenceInfoType.DefaultRingIntensityApplyToAllVierti);

                // Both values come from the same preference; a missing preference gives null for
                // each and leaves only the project scan.
                int? savedkeypadBackLightLevel =
                       GetRingInActiveIntensityPreferenceForCCXDevices(PreferenceInfoType.DefaultRingIntensityApplyToAllVierti);

                if ((savedStatusOnIntensity.HasValue && SelectedCSD.StatusOnIntensity != savedStatusOnIntensity.GetValueOrDefault()) ||
                    (savedkeypadBackLightLevel.HasValue && SelectedCSD.KeypadBackLightLevel != savedkeypadBackLightLevel.GetValueOrDefault()))
                    areAnyValuesChanged = true;

                else
                    areAnyValuesChanged = GetAllViertiKeypads().Any(csd => !Equals(csd.KeypadBackLightLevel, SelectedCSD.KeypadBackLightLevel) ||
                                                                           !Equals(csd.StatusOnIntensity, SelectedCSD.StatusOnIntensity));
            }

            return areAnyValuesChanged;

        }
        /// <summary>
        /// Determines if the IntensityValues property which is set in the selected Darter Dimmer 
        /// can be applied to all Darter dimmers in the Project
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        private bool CanApplyIntensityValuesToDarterDimmers(object param)
        {
            // The custom-intensity test uses the CCX ring intensity properties, but the comparison
            // uses ZoneOnIntensity and ZoneOffIntensity on the selected device's
            // PropertiesModelView.
            var areAnyValuesChanged = false;
            if (SelectedCSD != null)
            {
                // to apply the RingIntensity's properties like ZoneOnIntensity and ZoneOffIntensity that are set in the selected Darter Keypad to all the Darter keypads/dimmers in the Project.
                int? savedZoneOnIntensity =
                   !IntensityHelperMethods.IsCustomIntensity(CCXDeviceActiveRingIntensity)
                       ? GetRingActiveIntensityPreferenceForCCXDevices(PreferenceInfoType.DefaultZoneIntensityApplyToAllDarter)
                       : default(int?);

                int? savedZoneOffIntensity =
                   !IntensityHelperMethods.IsCustomIntensity(CCXDeviceInactiveRingIntensity)
                       ? GetRingInActiveIntensityPreferenceForCCXDevices(PreferenceInfoType.DefaultZoneIntensityApplyToAllDarter)
                       : default(int?);

                // Example: saved zone-off default 10 and selected ZoneOffIntensity 10, with the
                // zone-on default skipped as custom, gives no mismatch here, so the result depends
                // on the dimmer scan below.
                if ((savedZoneOnIntensity.HasValue && SelectedCSD.PropertiesModelView.ZoneOnIntensity != savedZoneOnIntensity.GetValueOrDefault()) ||
                    (savedZoneOffIntensity.HasValue && SelectedCSD.PropertiesModelView.ZoneOffIntensity != savedZoneOffIntensity.GetValueOrDefault()))
                    areAnyValuesChanged = true;

                else
                    areAnyValuesChanged = GetAllDarterDimmers().Any(csd => !Equals(csd.PropertiesModelView.ZoneOffIntensity, SelectedCSD.PropertiesModelView.ZoneOffIntensity) ||
                                                                           !Equals(csd.PropertiesModelView.ZoneOnIntensity, SelectedCSD.PropertiesModelView.ZoneOnIntensity));
            }

            return areAnyValuesChanged;

        }
        /// <summary>
        /// Determines if the IntensityValues property which is set in the selected Sunnata Fan Control
        /// can be applied to all Sunnata Fan Controls in the Project
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        private bool CanApplyIntensityValuesToSunnataFanControl(object param)
        {
            // Same zone-intensity rule as the dimmer check, using the fan-control preference and
            // GetAllSunnataFanControls.
            var areAnyValuesChanged = false;
            if (SelectedCSD != null)
            {
                // to apply the RingIntensity's properties like ZoneOnIntensity and ZoneOffIntensity that are set in the selected Sunnata Fan Control to all the Sunnata Fan Controls in the Project.
                int? savedZoneOnIntensity =
                   !IntensityHelperMethods.IsCustomIntensity(CCXDeviceActiveRingIntensity)
                       ? GetRingActiveIntensityPreferenceForCCXDevices(PreferenceInfoType.DefaultZoneIntensityApplyToAllSunnataFanControl)
                       : default(int?);

                int? savedZoneOffIntensity =
                   !IntensityHelperMethods.IsCustomIntensity(CCXDeviceInactiveRingIntensity)
                       ? GetRingInActiveIntensityPreferenceForCCXDevices(PreferenceInfoType.DefaultZoneIntensityApplyToAllSunnataFanControl)
                       : default(int?);

                // The fan controls are compared on the zone values held in each device's
                // PropertiesModelView.
                if ((savedZoneOnIntensity.HasValue && SelectedCSD.PropertiesModelView.ZoneOnIntensity != savedZoneOnIntensity.GetValueOrDefault()) ||
                    (savedZoneOffIntensity.HasValue && SelectedCSD.PropertiesModelView.ZoneOffIntensity != savedZoneOffIntensity.GetValueOrDefault()))
                    areAnyValuesChanged = true;

                else
                    areAnyValuesChanged = GetAllSunnataFanControls().Any(csd => !Equals(csd.PropertiesModelView.ZoneOffIntensity, SelectedCSD.PropertiesModelView.ZoneOffIntensity) ||
                                                                           !Equals(csd.PropertiesModelView.ZoneOnIntensity, SelectedCSD.PropertiesModelView.ZoneOnIntensity));
            }

            return areAnyValuesChanged;

        }
        /// <summary>
        /// Determines if the IntensityValues property which is set in the selected Darter Switches 
        /// can be applied to all Darter Switches in the Project
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        private bool CanApplyIntensityValuesToDarterSwitches(object param)
        {
            // Same zone-intensity rule again, reading the switch preference and scanning
            // GetAllDarterSwitches.
            var areAnyValuesChanged = false;
            if (SelectedCSD != null)
            {
                // to apply the RingIntensity's properties like ZoneOnIntensity and ZoneOffIntensity that are set in the selected Darter Switch to all the Darter Switches in the Project.
                int? savedZoneOnIntensity =
                   !IntensityHelperMethods.IsCustomIntensity(CCXDeviceActiveRingIntensity)
                       ? GetRingActiveIntensityPreferenceForCCXDevices(PreferenceInfoType.DefaultZoneIntensityApplyToAllDarterSwitches)
                       : default(int?);

                int? savedZoneOffIntensity =
                   !IntensityHelperMethods.IsCustomIntensity(CCXDeviceInactiveRingIntensity)
                       ? GetRingInActiveIntensityPreferenceForCCXDevices(PreferenceInfoType.DefaultZoneIntensityApplyToAllDarterSwitches)
                       : default(int?);

                // A difference from a saved default enables the command before any switch is
                // scanned.
                if ((savedZoneOnIntensity.HasValue && SelectedCSD.PropertiesModelView.ZoneOnIntensity != savedZoneOnIntensity.GetValueOrDefault()) ||
                    (savedZoneOffIntensity.HasValue && SelectedCSD.PropertiesModelView.ZoneOffIntensity != savedZoneOffIntensity.GetValueOrDefault()))
                    areAnyValuesChanged = true;

                else
                    areAnyValuesChanged = GetAllDarterSwitches().Any(csd => !Equals(csd.PropertiesModelView.ZoneOffIntensity, SelectedCSD.PropertiesModelView.ZoneOffIntensity) ||
                                                                           !Equals(csd.PropertiesModelView.ZoneOnIntensity, SelectedCSD.PropertiesModelView.ZoneOnIntensity));
            }

            return areAnyValuesChanged;

        }
        /// <summary>
        /// Gets the Ring Intensity Preference - used in case of Alisse keypad
        /// </summary>
        /// <param name="preferenceType"></param>
        /// <returns></returns>
        private int? GetRingIntensityPreference(PreferenceInfoType preferenceType)
        {
            // Returns null when no preference is stored, which the callers treat as having no
            // saved default to compare; otherwise the stored value is cast directly to int.
            if (PreferenceManagerModelView.GetInstance.DoesPreferenceExist(preferenceType))
                return (int)PreferenceManagerModelView.GetInstance.GetPreferenceValue(preferenceType, PreferenceTypes.User);
            return default(int?);
        }
        /// <summary>
        /// Gets the Active Ring Intensity Preference - used in case of Darter keypads and QuantumCloud dimmers
        /// </summary>
        /// <param name="preferenceType"></param>
        /// <returns></returns>
        private int? GetRingActiveIntensityPreferenceForCCXDevices(PreferenceInfoType preferenceType)
        {
            // The stored value is an enum whose CCXDeviceRingIntensityLevelAttribute carries the
            // numeric intensity, so the result is that attribute's IntensityValue and not the
            // enum's own number.
            if (PreferenceManagerModelView.GetInstance.DoesPreferenceExist(preferenceType))
            {
                var value =
               PreferenceManagerModelView.GetInstance.GetPreferenceValue(preferenceType, PreferenceTypes.User);
                // The cast to Enum requires the stored preference value to be an enum instance.
                var valuement = ((Enum)value).GetAttribute<CCXDeviceRingIntensityLevelAttribute>();
                return valuement.IntensityValue;
            }
            return default(int?);
        }

        /// <summary>
        /// Gets the In Active Ring Intensity Preference - used in case of Darter keypads and QuantumCloud dimmers
        /// </summary>
        /// <param name="preferenceType"></param>
        /// <returns></returns>
        private int? GetRingInActiveIntensityPreferenceForCCXDevices(PreferenceInfoType preferenceType)
        {
            // Reads the same kind of preference as the active variant, but maps it through
            // RingInactiveIntensityLevel, so the inactive attribute value is returned.
            if (PreferenceManagerModelView.GetInstance.DoesPreferenceExist(preferenceType))
            {
                var activeValue =
                 PreferenceManagerModelView.GetInstance.GetPreferenceValue(preferenceType, PreferenceTypes.User);

                // The stored value is matched by its string form; when the text names no member,
                // TryParse leaves value at the enum's zero value, and that member's attribute is
                // then read.
                Enum.TryParse(activeValue.ToString(), out RingInactiveIntensityLevel value);

                var valuement = value.GetAttribute<CCXDeviceRingIntensityLevelAttribute>();
                return valuement.IntensityValue;
            }
            return default(int?);
        }

        /// <summary>
        ///     Returns all Alisse Keypads available in the project.
        /// </summary>
        /// <returns></returns>
        private IEnumerable<ControlStationDeviceModelView> GetAllAlisseKeypads()
        {
            // Walks all leaf areas, flattens stations into devices, keeps only
            // ControlStationDeviceModelView instances flagged IsAlisseKeypad and drops the
            // selected device by Equals; the query is deferred, so each enumeration reflects the
            // current project.
            return ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.GetAllLeafAreas().SelectMany(a => a.ControlStationModelViewCollection)
                .SelectMany(cs => cs.DeviceModelViewCollection).OfType<ControlStationDeviceModelView>()
                .Where(csd => !csd.Equals(SelectedCSD) && csd.IsAlisseKeypad);
        }
    }
}
