/*
 * Keeps WPF bindings on the device property panel in step with the selected control station device
 * and its model. A group of notification helpers raises property-changed events, and command
 * can-execute re-queries, for the family of the selected model: keypad, Pico, key switch,
 * Palladiom or GRAFIK T. Two retain and restore pairs share state across a model switch: the
 * Retain methods record the backbox option and whether a backlight color option was added, and the
 * Restore methods later re-add those options to the selected device if the new model lacks them.
 * The apply-to-all handlers copy fade off rate, fade on rate or locked preset from the selected
 * device to every other GRAFIK T hybrid keypad and update the matching default preference only
 * when it already exists. The can-execute checks compare the selected device with the stored
 * defaults and with the other hybrid keypads.
 */
namespace Belridor.Gulliver.QuantumResi.Design
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.Utilities;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.Gulliver.InfoObjects.ReferenceInfo;
    using Belridor.Gulliver.ModelViews;
    using Belridor.Gulliver.UIFramework.WpfCore;

    public partial class PropertiesViewModel : ViewModelBase
    {
        /// <summary>
        /// Raise Property Changes for Keypad
        /// </summary>
        /// <param name="raiseSelectedModelChange">Raise Selected Model Change</param>
        private void RaisePropertyChangesForKeypad(bool raiseSelectedModelChange)
        {
            // NumberOfButtons is always refreshed, even when the selected model is not a
            // FilterInfoBase and every family-specific block below is skipped.
            this.RaisePropertyChangedEvent("NumberOfButtons");

            // The as-cast yields null when SelectedModel is null or of another type, so only the
            // common notifications after the block are raised.
            var modelInfo = this.SelectedModel as FilterInfoBase;
            if (modelInfo != null)
            {
                // BackboxType is re-read only for families that offer backbox options, as decided
                // by IsFamilySupportBackboxType.
                if (IsFamilySupportBackboxType(modelInfo))
                {
                    this.RaisePropertyChangedEvent("BackboxType");
                }

                if (modelInfo.Family == FamilyType.Keypad)
                {
                    this.RaisePropertyChangedEvent("UseBackbox");
                    this.RaisePropertyChangedEvent("IsDeviceDoesntSupportDefaultBackBox");
                }

                // These are the same four families that RetainAvailableOption and
                // RestoreRetainedAvailableOption handle, so UseBackbox is refreshed wherever a
                // backbox may have been restored.
                if (modelInfo.Family == FamilyType.Pico ||
                    modelInfo.Family == FamilyType.Antenna ||
                    modelInfo.Family == FamilyType.WirelessPico ||
                    modelInfo.Family == FamilyType.AetherPico)
                {
                    this.RaisePropertyChangedEvent("UseBackbox");
                }
                
                // For Antenna and Battery models, the backlight color and raise/lower visibility
                // are refreshed here. The enabled-state notifications go to the device's
                // PropertiesModelView, because those properties live on that object and not on
                // this view model.
                if (modelInfo.Family == FamilyType.Antenna ||
                    modelInfo.Family == FamilyType.Battery)
                {
                    this.RaisePropertyChangedEvent("SelectedBacklightColor");

                    this.RaisePropertyChangedEvent("HasBottomRaiseLower");
                    this.RaisePropertyChangedEvent("HasTopRaiseLower");
                    this.RaisePropertyChangedEvent("HasRaiseLower");
                    
                    this.SelectedCSD.PropertiesModelView.OnPropertyChanged("IsTopRaiseLowerEnabled");
                    this.SelectedCSD.PropertiesModelView.OnPropertyChanged("IsBottomRaiseLowerEnabled");
                }

                // Narrow-faceplate state is raised on both the device and its
                // ControlStationModelView, since each exposes its own IsNarrowFaceplateModel.
                if (modelInfo.Family == FamilyType.WirelessPico || modelInfo.Family == FamilyType.SuperInfinite)
                {
                    this.SelectedCSD.OnPropertyChanged("IsNarrowFaceplateModel");
                    this.SelectedCSD.ControlStationModelView.OnPropertyChanged("IsNarrowFaceplateModel");
                    this.RaisePropertyChangedEvent("ArchitraveFaceplateType");
                }
            }

            // The backlight level notifications run for every model, whatever its family or cast
            // result.
            RaisePropertyChangesForBacklightLevelUpdateForKeypad();
            // IsDual is announced and then read. A dual model refreshes the top and bottom
            // raise/lower flags; a single model refreshes HasRaiseLower and HasIRButton instead.
            this.RaisePropertyChangedEvent("IsDual");

            if (this.IsDual)
            {
                this.RaisePropertyChangedEvent("HasTopRaiseLower");
                this.RaisePropertyChangedEvent("HasBottomRaiseLower");
            }
            else
            {
                this.RaisePropertyChangedEvent("HasRaiseLower");
                this.RaisePropertyChangedEvent("HasIRButton");
            }

            // When requested, SelectedModel is announced last, after every dependent property has
            // been raised.
            if (raiseSelectedModelChange)
            {
                this.RaisePropertyChangedEvent("SelectedModel");
            }
        }

        /// <summary>
        /// Raise Property Changes for Palladiom
        /// </summary>
        private void RaisePropertyChangesForPalladiom()
        {
            // Unlike the keypad path, SelectedModel is always raised here, and it comes before
            // BackboxType.
            this.RaisePropertyChangedEvent("NumberOfButtons");
            this.RaisePropertyChangedEvent("SelectedModel");

            var modelInfo = this.SelectedModel as FilterInfoBase;
            if (modelInfo != null && IsFamilySupportBackboxType(modelInfo))
            {
                this.RaisePropertyChangedEvent("BackboxType");
            }
        }

        /// <summary>
        /// Raise Property changes for Palladiom's SecondColumnRaiseLower and FirstColumnRaiseLower
        /// </summary>
        private void RaisePropertyChangesForPalladiomRaiseLower()
        {
            this.RaisePropertyChangedEvent("HasSecondColumnRaiseLower");
            this.RaisePropertyChangedEvent("HasFirstColumnRaiseLower");
        }
        
        /// <summary>
        /// Check whether family of the model supports backbox options
        /// </summary>
        /// <param name="model">Device model info</param>
        /// <returns>True, family support backboox options</returns>
        private bool IsFamilySupportBackboxType(FilterInfoBase model)
        {
            bool result = false;
            // A Palladiom international keypad supports backbox options whatever its family value.
            // Otherwise only the four listed families return true; for example, Pico gives true
            // and Antenna gives false.
            if (model.ModelInfo.IsPalladiomInternationalKeypad())
            {
                result = true;
            }
            else
            {
                switch (model.Family)
                {
                    case FamilyType.Pico:
                    case FamilyType.InternationalPico:
                    case FamilyType.InformationKeypad:
                    case FamilyType.Keypad:
                        result = true;
                        break;
                    default:
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Raise Property Changes for KeySwitch
        /// </summary>
        /// <param name="raiseSelectedModelChange">Raise Selected Model Change</param>
        private void RaisePropertyChangesForKeySwitch(bool raiseSelectedModelChange)
        {
            // A key switch has positions, key removal and contact type instead of buttons, so none
            // of the keypad notifications apply.
            this.RaisePropertyChangedEvent("NumberOfPositions");
            this.RaisePropertyChangedEvent("KeyRemovalPosition");
            this.RaisePropertyChangedEvent("ContactType");
            this.RaisePropertyChangedEvent("HasAvailableOption");
            if (raiseSelectedModelChange)
            {
                this.RaisePropertyChangedEvent("SelectedModel");
            }
        }

        /// <summary>
        /// Raise Property Changes for Pico
        /// </summary>
        /// <param name="raiseSelectedModelChangeBefore">Raise Selected Model Change Before</param>
        private void RaisePropertyChangesForPico(bool raiseSelectedModelChangeBefore = false)
        {
            this.RaisePropertyChangedEvent("NumberOfButtons");
            this.RaisePropertyChangedEvent("HasRaiseLower");
            this.RaisePropertyChangedEvent("SelectedFamilyGroupType");
            this.RaisePropertyChangedEvent("IsNightlightPico");
            this.RaisePropertyChangedEvent("SelectedPicoType");

            // The flag only swaps the order of the SelectedModel and ButtonMarkings notifications.
            // With the default false, ButtonMarkings is raised first.
            if (raiseSelectedModelChangeBefore)
            {
                this.RaisePropertyChangedEvent("SelectedModel");
                this.RaisePropertyChangedEvent("ButtonMarkings");
            }
            else
            {
                this.RaisePropertyChangedEvent("ButtonMarkings");
                this.RaisePropertyChangedEvent("SelectedModel");
            }
        }

        /// <summary>
        /// RaisePropertyChangesForBacklightLevelUpdateForKeypad
        /// </summary>
        private void RaisePropertyChangesForBacklightLevelUpdateForKeypad()
        {
            // The option visibility and the apply-to-all enable flag are raised even with no
            // selected device; only BacklightLevel needs one.
            this.RaisePropertyChangedEvent("BacklightLevelChangeOptionsVisible");

            if (this.SelectedCSD != null)
            {
                this.RaisePropertyChangedEvent("BacklightLevel");
            }

            this.RaisePropertyChangedEvent("EnableApplyBacklightLevelToAllKeypads");
        }

        /// <summary>
        /// RaisePropertyChangesForBacklightLevelUpdateForPalladiom
        /// </summary>
        private void RaisePropertyChangesForBacklightLevelUpdateForPalladiom()
        {
            // The Palladiom intensity notifications are raised only for a selected Palladiom
            // keypad. The command re-query always runs, so the button also updates when the
            // selection is cleared.
            if (this.SelectedCSD != null && this.SelectedCSD.ModelInfo.IsPalladiomKeypad())
            {
                this.RaisePropertyChangedEvent("PalladiomBacklightLevel");
                this.RaisePropertyChangedEvent("CustomBackLightLevel");
                this.RaisePropertyChangedEvent("PalladiomCustomAmbientLightLevel");
                this.RaisePropertyChangedEvent("PalladiomAmbientLightLevel");
                this.RaisePropertyChangedEvent("PalladiomIntlAmbientLightLevel");
            }

            this.ApplyIntensityPropertiesToAllPalladiomKeypadCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Updates the Intensity Level for Grafik T Hybrid Keypad.
        /// </summary>
        private void UpdateIntensityLevelForGrafikTHybridKeypad()
        {
            // The GrafikTHybridAmbientLightLevel property is first set from the device's
            // AmbientLightLevel, cast to the enum of the same name, and then announced. This keeps
            // the panel value equal to the selected device before bindings read it.
            if (this.SelectedCSD != null && this.SelectedCSD.IsGrafikTHybridKeypad)
            {
                GrafikTHybridAmbientLightLevel = (GrafikTHybridAmbientLightLevel)SelectedCSD.AmbientLightLevel;
                this.RaisePropertyChangedEvent("GrafikTHybridAmbientLightLevel");
                this.RaisePropertyChangedEvent("GrafikTHybridBacklightLevel");
                this.ApplyIntensityPropertiesToAllGrafikTHybridKeypadCommand.RaiseCanExecuteChanged();
            }            
        }

        /// <summary>
        /// RaisePropertyChangesForStatusIntensityUpdateForPalladiom
        /// </summary>
        private void RaisePropertyChangesForStatusIntensityUpdateForPalladiom()
        {
            // This follows the same pattern as the Palladiom backlight refresh, with the command
            // re-query outside the device check.
            if (this.SelectedCSD != null && this.SelectedCSD.ModelInfo.IsPalladiomKeypad())
            {
                this.RaisePropertyChangedEvent("PalladiomStatusIntensity");
                this.RaisePropertyChangedEvent("CustomStatusIntensity");
                this.RaisePropertyChangedEvent("IsSetDefaultStatusIntensity");
            }

            this.ApplyIntensityPropertiesToAllPalladiomKeypadCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Raise property changes for Backlight level and Sound options.
        /// </summary>
        private void RaisePropertyChangesForBacklightLevelUpdateAndSoundForGrafikT()
        {
            // The two enable flags and the sound command re-query run even when no device is
            // selected.
            if (this.SelectedCSD != null)
            {
                this.RaisePropertyChangedEvent("GrafikTBacklightLevel");
                this.RaisePropertyChangedEvent("GrafikTSound");
            }

            this.RaisePropertyChangedEvent("EnableApplyBacklightLevelToGrafikTDevices");
            this.RaisePropertyChangedEvent("EnableApplySoundToGrafikTDevices");
            this.ApplySoundToAllGrafikTHybridKeypadsCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// RaisePropertyChangesForPalladiomThermostatComponents
        /// </summary>
        private void RaisePropertyChangesForPalladiomThermostatComponents()
        {
            // The thermostat timeouts and display info exist only for a Palladiom thermostat, so
            // other selections raise nothing here.
            if (this.SelectedCSD != null && this.SelectedCSD.IsPalladiomThermostat)
            {
                this.RaisePropertyChangedEvent("ActiveBackLightTimeout");
                this.RaisePropertyChangedEvent("SetPointDisplayTimeout");
                this.RaisePropertyChangedEvent("DisplayInfo");
            }
        }

        /// <summary>
        /// Retain Available Option
        /// </summary>
        private void RetainAvailableOption()
        {
            // The current backbox option is recorded for RestoreRetainedAvailableOption to use
            // after the model changes. It is null when no backbox is used. For other families the
            // field is cleared, so no earlier value carries over.
            this.oldAvailableOptionalModelInfo = null;
            if (this.SelectedModel is FilterInfoBase)
            {
                if (((FilterInfoBase)this.SelectedModel).Family == FamilyType.Pico ||
                    ((FilterInfoBase)this.SelectedModel).Family == FamilyType.Antenna ||
                    ((FilterInfoBase)this.SelectedModel).Family == FamilyType.WirelessPico ||
                    ((FilterInfoBase)this.SelectedModel).Family == FamilyType.AetherPico)
                {
                    this.oldAvailableOptionalModelInfo = this.UseBackbox ? this.BackboxType : null;
                }
            }
        }

        /// <summary>
        /// Retain Backlight color
        /// </summary>
        private void RetainBacklightColor()
        {
            // The flag is reset first, so a true value from an earlier switch cannot carry over.
            // It becomes true only for an Antenna model that currently has a backlight color
            // option added. The && order means SelectedCSD is dereferenced only after the family
            // check passes.
            this.isBacklightColorChanged = false;
            if (this.SelectedModel is FilterInfoBase && ((FilterInfoBase)this.SelectedModel).Family == FamilyType.Antenna && this.SelectedCSD.PropertiesModelView.AddedOptionForBacklightColor != null)
            {
                this.isBacklightColorChanged = true;
            }
        }

        /// <summary>
        /// Restore only available options that don't exist
        /// </summary>
        private void RestoreRetainedAvailableOption()
        {
            // This relies on RetainAvailableOption having stored the old backbox. The option is
            // re-added only when the new model has no backbox and one was recorded. The model info
            // is looked up again by its AvailableOptionalModelInfoId. The field is not cleared
            // afterwards.
            if (this.SelectedModel is FilterInfoBase)
            {
                if (((FilterInfoBase)this.SelectedModel).Family == FamilyType.Pico ||
                    ((FilterInfoBase)this.SelectedModel).Family == FamilyType.Antenna ||
                    ((FilterInfoBase)this.SelectedModel).Family == FamilyType.WirelessPico ||
                    ((FilterInfoBase)this.SelectedModel).Family == FamilyType.AetherPico)
                {
                    if (!this.UseBackbox && this.oldAvailableOptionalModelInfo != null)
                    {
                        this.SelectedCSD.AddNewBackBox(ModelInfoController.GetController().GetModelInfo(this.oldAvailableOptionalModelInfo.AvailableOptionalModelInfoId));
                    }
                }
            }
        }

        /// <summary>
        /// Restore retained Backlight color
        /// </summary>
        private void RestoreRetainedBacklightColor()
        {
            // The option that gets added is the backlight color option available for the new
            // model, not the one recorded earlier. It is added only when the new model has such an
            // option and none is already attached, so a repeated call adds nothing.
            if (this.isBacklightColorChanged)
            {
                var newBacklightColorOpt = this.SelectedCSD.PropertiesModelView.AvailableOptionModelInfoForBacklightColor;
                if (newBacklightColorOpt != null && SelectedCSD.PropertiesModelView.AddedOptionForBacklightColor == null)
                {
                    this.SelectedCSD.AddNewAvailableOption(ModelInfoController.GetController().GetModelInfo(newBacklightColorOpt.AvailableOptionalModelInfoId));
                }
            }
        }

        /// <summary>
        /// Apply to all dimmers.
        /// </summary>
        /// <param name="parameter">Parameter</param>
        private void ApplyToAllDimmers(object parameter)
        {
            // The device type is logged as a string, or null when DeviceType is null. The settings
            // copy is delegated to the properties model view, and the same parameter is then
            // passed to ReevaluateSetAdvancedProperty.
            this.LogBulkChangeAnalytics(this.SelectedCSD.DeviceType?.ToString());
            this.SelectedCSD.PropertiesModelView.ApplyToAllSettings(parameter);
            ReevaluateSetAdvancedProperty(parameter);
        }

        /// <summary>
        /// Apply to all GrafikT Hybrids with Fade Off Rate
        /// </summary>
        /// <param name="parameter">Parameter</param>
        private void ApplyToAllFadeOffGrafikTHybrids(object parameter)
        {
            // The selected device is excluded because it is the source of the value. ToList builds
            // the target list once, before any keypad is changed.
            List<ControlStationDeviceModelView> grafikTHybrids = GetAllGrafikTHybridKeypads().Where(x => x != this.SelectedCSD).ToList();
            this.LogBulkChangeAnalytics(this.SelectedCSD.DeviceType?.ToString());
            
            grafikTHybrids.ForEach(csd =>
            {
                csd.ApplyToAllZoneControlUIs(ApplyToAllEnum.FadeOffRate, this.SelectedCSD.PropertiesModelView.FadeOffRate);
            });

            // The default is updated only when the preference already exists; this code never
            // creates it.
            if (PreferenceManagerModelView.GetInstance.DoesPreferenceExist(PreferenceInfoType.Device_FadeOffRate))
            {
                PreferenceManagerModelView.GetInstance.SetPreferenceValue(PreferenceInfoType.Device_FadeOffRate, PreferenceTypes.Integer, this.SelectedCSD.PropertiesModelView.FadeOffRate);
            }

            // After the copy, every other keypad matches the selected rate, and an existing
            // preference does too. CanApplyToAllFadeOffGrafikTHybrids then returns false, which
            // disables the button.
            this.ApplyToAllFadeOffGrafikTHybridsCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Apply to all GrafikT Hybrids with Fade On Rate
        /// </summary>
        /// <param name="parameter">Parameter</param>
        private void ApplyToAllFadeOnGrafikTHybrids(object parameter)
        {
            // This mirrors the fade-off handler, using FadeOnRate and the DefaultFadeOnRate
            // preference.
            List<ControlStationDeviceModelView> grafikTHybrids = GetAllGrafikTHybridKeypads().Where(x => x != this.SelectedCSD).ToList();
            this.LogBulkChangeAnalytics(this.SelectedCSD.DeviceType?.ToString());
            
            grafikTHybrids.ForEach(csd =>
            {
                csd.ApplyToAllZoneControlUIs(ApplyToAllEnum.FadeOnRate, this.SelectedCSD.PropertiesModelView.FadeOnRate);
            });

            if (PreferenceManagerModelView.GetInstance.DoesPreferenceExist(PreferenceInfoType.Device_FadeOnRate))
            {
                PreferenceManagerModelView.GetInstance.SetPreferenceValue(PreferenceInfoType.Device_FadeOnRate, PreferenceTypes.Integer, this.SelectedCSD.PropertiesModelView.FadeOnRate);
            }

            this.ApplyToAllFadeOnGrafikTHybridsCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Apply to all GrafikT Hybrids with Locked Preset
        /// </summary>
        /// <param name="parameter">Parameter</param>
        private void ApplyToAllLockedPresetGrafikTHybrids(object parameter)
        {
            List<ControlStationDeviceModelView> grafikTHybrids = GetAllGrafikTHybridKeypads().Where(x => x != this.SelectedCSD).ToList();
            this.LogBulkChangeAnalytics(this.SelectedCSD.DeviceType?.ToString());

            // When locked presets are on, the selected value is copied to the other keypads. When
            // they are off, each keypad receives 0.
            if (this.SelectedCSD.PropertiesModelView.UseLockedPreset)
            {
                grafikTHybrids.ForEach(csd =>
                {
                    csd.ApplyToAllZoneControlUIs(ApplyToAllEnum.LockedPresetLevel, this.SelectedCSD.PropertiesModelView.LockedPresetValue);
                });

                // Both preferences are written when DefaultUseLockedPresets exists, without
                // checking DefaultLockedPresetValue. The flag is stored as the integer 1 or 0.
                if (PreferenceManagerModelView.GetInstance.DoesPreferenceExist(PreferenceInfoType.DefaultUseLockedPresets))
                {
                    PreferenceManagerModelView.GetInstance.SetPreferenceValue(PreferenceInfoType.DefaultUseLockedPresets, PreferenceTypes.Integer, 1);
                    PreferenceManagerModelView.GetInstance.SetPreferenceValue(PreferenceInfoType.DefaultLockedPresetValue, PreferenceTypes.Integer, this.SelectedCSD.PropertiesModelView.LockedPresetValue);
                }
            }
            else
            {
                grafikTHybrids.ForEach(csd =>
                {
                    csd.ApplyToAllZoneControlUIs(ApplyToAllEnum.LockedPresetLevel, 0);
                });

                // Turning locked presets off stores only the flag 0; DefaultLockedPresetValue
                // keeps its previous value.
                if (PreferenceManagerModelView.GetInstance.DoesPreferenceExist(PreferenceInfoType.DefaultUseLockedPresets))
                {
                    PreferenceManagerModelView.GetInstance.SetPreferenceValue(PreferenceInfoType.DefaultUseLockedPresets, PreferenceTypes.Integer, 0);
                }
            }

            this.ApplyToAllLockedPresetGrafikTHybridsCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Re-evaluate applying to all GrafikT Hybrids
        /// </summary>
        private void ReevaluateApplyToAllGrafikTHybrids()
        {
            // All three GRAFIK T hybrid apply-to-all buttons are re-queried together so their
            // enabled states update at the same time.
            this.ApplyToAllFadeOffGrafikTHybridsCommand.RaiseCanExecuteChanged();
            this.ApplyToAllFadeOnGrafikTHybridsCommand.RaiseCanExecuteChanged();
            this.ApplyToAllLockedPresetGrafikTHybridsCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Check whether can Apply to all GrafikT Hybrids Fade Off rate
        /// </summary>
        /// <param name="parameter">Parameter</param>
        /// <returns>True, enable the apply to all fade off button else false</returns>
        private bool CanApplyToAllFadeOffGrafikTHybrids(object parameter)
        {
            // The button is enabled when the stored default differs from the selected rate or any
            // hybrid keypad differs. For example, with selected 2, default 2 and another keypad at
            // 5, the first check gives false and Any gives true.
            bool result = false;

            if (PreferenceManagerModelView.GetInstance.DoesPreferenceExist(PreferenceInfoType.Device_FadeOffRate))
            {
                int fadeOffRate = (int)PreferenceManagerModelView.GetInstance.GetPreferenceValue(PreferenceInfoType.Device_FadeOffRate, PreferenceTypes.Integer);
                result = this.SelectedCSD.PropertiesModelView.FadeOffRate == fadeOffRate ? false : true;
            }

            if (!result)
            {
                // If the list includes the selected keypad, that keypad compares equal to itself
                // and never enables the button on its own.
                result = GetAllGrafikTHybridKeypads().Any(csd => csd.PropertiesModelView.FadeOffRate != this.SelectedCSD.PropertiesModelView.FadeOffRate);
            }

            return result;
        }

        /// <summary>
        /// Check whether can Apply to all GrafikT Hybrids Fade On rate
        /// </summary>
        /// <param name="parameter">Parameter</param>
        /// <returns>True, enable the apply to all fade on button else false</returns>
        private bool CanApplyToAllFadeOnGrafikTHybrids(object parameter)
        {
            // This uses the same two-stage test as fade off, with FadeOnRate and the
            // DefaultFadeOnRate preference.
            bool result = false;

            if (PreferenceManagerModelView.GetInstance.DoesPreferenceExist(PreferenceInfoType.Device_FadeOnRate))
            {
                int fadeOnRate = (int)PreferenceManagerModelView.GetInstance.GetPreferenceValue(PreferenceInfoType.Device_FadeOnRate, PreferenceTypes.Integer);
                result = this.SelectedCSD.PropertiesModelView.FadeOnRate == fadeOnRate ? false : true;
            }

            if (!result)
            {
                result = GetAllGrafikTHybridKeypads().Any(csd => csd.PropertiesModelView.FadeOnRate != this.SelectedCSD.PropertiesModelView.FadeOnRate);
            }

            return result;
        }

        /// <summary>
        /// Check whether can Apply to all GrafikT Hybrids Locked Preset
        /// </summary>
        /// <param name="parameter">Parameter</param>
        /// <returns>True, enable the apply to all locked preset button else false</returns>
        private bool CanApplyToAllLockedPresetGrafikTHybrids(object parameter)
        {
            bool result = false;

            if (PreferenceManagerModelView.GetInstance.DoesPreferenceExist(PreferenceInfoType.DefaultUseLockedPresets))
            {
                int useLockedPreset = (int)PreferenceManagerModelView.GetInstance.GetPreferenceValue(PreferenceInfoType.DefaultUseLockedPresets, PreferenceTypes.Integer);
                // When the selected device uses locked presets, a stored flag of 0 is a mismatch;
                // when it does not, a stored flag of 1 is. Any other stored number counts as a
                // match in both cases.
                result = this.SelectedCSD.PropertiesModelView.UseLockedPreset ? useLockedPreset == 0 : useLockedPreset == 1;

                // The stored preset value is compared only when the flag matched and locked
                // presets are on. For example, with value 3 and a stored value of 3, the result
                // stays false and the keypad scan decides.
                if (!result && this.SelectedCSD.PropertiesModelView.UseLockedPreset && PreferenceManagerModelView.GetInstance.DoesPreferenceExist(PreferenceInfoType.DefaultLockedPresetValue))
                {
                    int lockedPresetValue = (int)PreferenceManagerModelView.GetInstance.GetPreferenceValue(PreferenceInfoType.DefaultLockedPresetValue, PreferenceTypes.Integer);
                    result = this.SelectedCSD.PropertiesModelView.LockedPresetValue == lockedPresetValue ? false : true;
                }
            }

            if (!result)
            {
                // A keypad enables the button if either its locked-preset flag or its preset value
                // differs from the selected device. The value is compared even when locked presets
                // are off.
                result = GetAllGrafikTHybridKeypads().Any(csd => 
                csd.PropertiesModelView.UseLockedPreset != this.SelectedCSD.PropertiesModelView.UseLockedPreset || 
                csd.PropertiesModelView.LockedPresetValue != this.SelectedCSD.PropertiesModelView.LockedPresetValue);
            }

            return result;
        }
    }
}
