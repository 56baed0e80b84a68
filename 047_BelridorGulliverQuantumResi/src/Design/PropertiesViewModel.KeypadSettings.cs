/*
 * Exposes the keypad and sensor settings of the selected device to the properties panel and turns
 * edits into changes on that device's properties model view. Most setters first compare the new
 * value with what the device holds. They may ask the user to confirm or warn about a partition
 * sensor, then save per-button backlight and option state, apply the change, restore that state
 * and raise property-changed notifications so the bound controls re-read. SelectedCSD and
 * SelectedSensor are casts of SelectedDevice that most members read, and savedBacklightLevels is
 * filled by RetainBacklightBrightness and read by RestoreRetainedBacklightBrightness. Every Retain
 * call must therefore come before the model change it protects, and its matching Restore call
 * after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class PropertiesViewModel : ViewModelBase
    {
        /// <summary>
        /// Gets or sets the custom family of the custom keypad
        /// </summary>
        public FamilyGroupType CustomKeypadFamilyGroupType
        {
            // Reads the first entry of the current model's family category list, so it needs
            // SelectedCSD to be set and that list to be non-empty.
            get
            {
                return SelectedCSD.ModelInfo.FamilyCategoryInfoList[0].FamilyGroupType;
            }

            set
            {
                // Only if the device family has changed
                if (value != SelectedCSD.ModelInfo.FamilyCategoryInfoList[0].FamilyGroupType)
                {
                    ModelInfoObjectBase initialCustomModelInfo = this.SelectedModel;

                    // The candidates are the entries in the device's model collection whose
                    // FamilyGroup equals the requested family; a family offered with and without
                    // top raise/lower gives two candidates.
                    var modelInfolist = SelectedCSD.PropertiesModelView.ModelCollection.Cast<KeypadFilterInfo>()
                        .Where(kpi => kpi.FamilyGroup == value).ToList();

                    // Leaving a SeeTouch model with a Designer faceplate swaps the candidates for
                    // the international custom keypad infos that match the faceplate style. It
                    // also sets a flag so the device colour is reapplied once the model has
                    // changed. This branch always filters on CustomKeypad, whatever value was
                    // requested.
                    bool isRestoreInternationalSeeTouchColor = false;
                    if (SelectedCSD.ModelInfo.FamilyCategoryInfoList[0].FamilyGroupType == FamilyGroupType.seeTouch && SelectedCSD.ModelInfo.ControlStationDeviceInfo.FaceplateStyle == FaceplateStyle.Designer)
                    {
                        isRestoreInternationalSeeTouchColor = true;
                        var style = GetFaceplateStyleForInternationalSeeTouch();
                        modelInfolist = SelectedCSD.PropertiesModelView.GetKeypadFilterInfosForInternationalCustomKeypadFamily(style).Where(kpi => kpi.FamilyGroup == FamilyGroupType.CustomKeypad && kpi.ModelInfo.ControlStationDeviceInfo.FaceplateStyle == style).ToList();
                    }

                    // With several candidates, the one whose HasTopRaiseLower matches the current
                    // selection wins, so a keypad with top raise/lower keeps it. With exactly one,
                    // its ModelInfo is taken. The code expects at least one candidate.
                    if (modelInfolist.Count > 1)
                    {
                        var kpModel = modelInfolist.FirstOrDefault(kpi => kpi.HasTopRaiseLower == (SelectedModel as KeypadFilterInfo).HasTopRaiseLower);
                        SelectedModel = kpModel;
                    }
                    else
                    {
                        SelectedModel = modelInfolist[0].ModelInfo;
                    }

                    //US296636, US298327 - restore custom keypad device color and SeeTouch International device color after finish the device model change.
                    if (SelectedCSD.ModelInfo.FamilyCategoryInfoList[0].FamilyGroupType == FamilyGroupType.CustomKeypad)
                    {
                        // Only when the new family is CustomKeypad. After a switch away from the
                        // Designer SeeTouch case, the model collection is rebuilt and the
                        // preferred colour reapplied. A custom keypad always gets its backbox
                        // option from preferences.
                        if (isRestoreInternationalSeeTouchColor)
                        {
                            SelectedCSD.PropertiesModelView.UpdateModelCollection();
                            ControlStation.SetColorFromPreference();
                        }

                        SelectedCSD.AddBackBoxOptionFromPreference();
                    }
                    
                    // Notifications come after the model and its options are final, so the backbox
                    // controls, the family selector and the engraving view all read the new model.
                    RaiseBackboxProperties();
                    RaisePropertyChangedEventAsync("CustomKeypadFamilyGroupType");
                    SelectedCSD.RefreshDeviceForEngravingView();
                    // Publish UICommunication Event
                    var uiCommunicationEventArgs =
                        new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.CustomKeypadFamilyGroupTypeChanged);
                    // Other views subscribed to the UI communication event learn that the family
                    // changed only through this message.
                    EventMessenger.PublishUICommunicationEvent(uiCommunicationEventArgs);
                }
            }
        }

        #region Private Properties

        /// <summary>
        /// Null whenever the selected device is not a control station device; many members below
        /// dereference it without checking.
        /// </summary>
        private ControlStationDeviceModelView SelectedCSD
        {
            get { return this.SelectedDevice as ControlStationDeviceModelView; }
        }

        /// <summary>
        /// Null whenever the selected device is not a sensor model view.
        /// </summary>
        private SensorBaseModelView SelectedSensor
        {
            get { return this.SelectedDevice as SensorBaseModelView; }
        }

        #endregion Private Properties

        #region ButtonKit

        /// <summary>
        /// Gets the button kit styles supported by the device.
        /// </summary>
        /// <value>The button kit styles.</value>
        public List<OpeningType> ButtonKitStyles
        {
            get
            {
                // Delegates to ControlStation, so the list follows the station rather than the
                // single selected device.
                return ControlStation.ButtonKitStyles;
            }
        }

        /// <summary>
        /// Gets or sets Button Kit styles
        /// </summary>
        /// <value>The button kit style.</value>
        public OpeningType ButtonKitStyle
        {
            get
            {
                return ControlStation.ButtonKitStyle;
            }

            set
            {
                // Compares against the device's properties model view rather than the
                // ControlStation getter above, so the setter reacts only to a real change on the
                // device.
                if (this.SelectedCSD.PropertiesModelView.ButtonKitStyle != value)
                {
                    // A new style can swap the underlying model, so the available option is saved
                    // first and put back after the swap.
                    RetainAvailableOption();

                    this.SelectedCSD.PropertiesModelView.ButtonKitStyle = value;

                    RestoreRetainedAvailableOption();

                    RaisePropertyChangedEvent("ButtonKitStyle");
                    // SelectedModel is raised too because a style change can replace the model
                    // behind the view.
                    RaisePropertyChangedEvent("SelectedModel");

                    // Update Backbox controls accordingly.
                    var familyInfo = this.SelectedModel as FilterInfoBase;
                    
                    // Backbox controls are refreshed only when the new model's family supports a
                    // backbox type; otherwise they are left alone.
                    if (familyInfo != null && IsFamilySupportBackboxType(familyInfo))
                    {
                        RaiseBackboxProperties();
                    }

                    RaisePropertyChangedEvent("HasAvailableOption");
                }
            }
        }

        #endregion Button Kit

        #region SeeTemp

        /// <summary>
        /// Selected Tab Index for HWQS ThermostatView
        /// </summary>
        public int SelectedTabIndexForHWQSThermostat
        {
            get
            {
                return selectedTabIndexForHWQSThermostat;
            }

            set
            {
                // Raises a notification only on a real change, so reselecting the same tab does
                // nothing.
                if (value != selectedTabIndexForHWQSThermostat)
                {
                    selectedTabIndexForHWQSThermostat = value;
                    RaisePropertyChangedEvent("SelectedTabIndexForHWQSThermostat");
                }
            }
        }

        /// <summary>
        /// Get if a backbox divider is required
        /// To determine whether the group is LV or MV, set the voltage type based on the first device in the device group.
        /// </summary>
        public bool BackBoxDividerRequired
        {
            get
            {
                // The first device in the station's group sets the reference voltage flag. Any
                // device whose low-voltage flag differs means a divider is needed; for example,
                // low, low, then not low returns true at the third device. A single device, or one
                // where all devices match, returns false. Every device is cast to
                // ControlStationDeviceModelView, and the collection must be non-empty.
                bool findDividerRequired = (((ControlStationDeviceModelView)
                    ((DeviceGroupModelViewBase)this.SelectedCSD.ControlStationModelView).DeviceModelViewCollection[
                        0]).ModelInfo.VoltageTypes.IsLowVoltage());
                foreach (
                    var device in
                        ((DeviceGroupModelViewBase)this.SelectedCSD.ControlStationModelView).DeviceModelViewCollection)
                {
                    bool incomingLoadDeviceLV =
                        (((ControlStationDeviceModelView)device).ModelInfo.VoltageTypes.IsLowVoltage());
                    if (incomingLoadDeviceLV != findDividerRequired)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the button kit style can be changed.
        /// </summary>
        public bool CanChangeButtonKitStyle
        {
            get
            {
                bool canChangeButtonKitStyle = true;
                // Only a Designer faceplate system can block the change. It does so when any
                // device on the station lacks an opening-style counterpart.
                if (ControlStation.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.Designer)
                {
                    if (ControlStation.DeviceModelViewCollection.Any(device => !device.ModelInfo.ControlStationDeviceInfo.HasOpeningStyleCounterPart))
                    {
                        canChangeButtonKitStyle = false;
                    }
                }

                return canChangeButtonKitStyle;
            }
        }

        /// <summary>
        /// Gets modes for temperature control need to be made available to owner device.
        /// </summary>
        public IList<SeeTempModeLedIntensityType> SeeTempModeLedIntensityTypes
        {
            get
            {
                // Built on first read from every enum value except Undefined and kept in the
                // field, so later reads return the same list instance.
                if (seeTempModeLedIntensityTypes == null)
                {
                    seeTempModeLedIntensityTypes = new List<SeeTempModeLedIntensityType>();
                    foreach (var item in Enum.GetValues(typeof(SeeTempModeLedIntensityType)))
                    {
                        if ((SeeTempModeLedIntensityType)item != SeeTempModeLedIntensityType.Undefined)
                        {
                            seeTempModeLedIntensityTypes.Add((SeeTempModeLedIntensityType)item);
                        }
                    }
                }

                return seeTempModeLedIntensityTypes;
            }
        }               

        /// <summary>
        /// Gets a value indicating whether [Is HWI Grafik Eye]
        /// </summary>
        /// <returns>True if [Is HWI Grafik Eye] otherwise false</returns>
        public bool IsHWIGrafikEye
        {
            get
            {
                bool isHWIGrafikEye = false;
                if (SelectedCSD != null)
                {
                    // True only for the HWQS_XWMRT1 device type; false when no control station
                    // device is selected.
                    isHWIGrafikEye = SelectedCSD.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.HWQS_XWMRT1;
                }

                return isHWIGrafikEye;
            }
        }

        /// <summary>
        /// Gets temperature display intensity types supported by device.
        /// </summary>
        public IList<TemperatureLedIntensityType> TemperatureLedIntensityTypes
        {
            get
            {
                // Same lazy pattern: all values except Undefined, built once and then reused.
                if (temperatureLedIntensityTypes == null)
                {
                    temperatureLedIntensityTypes = new List<TemperatureLedIntensityType>();
                    foreach (var item in Enum.GetValues(typeof(TemperatureLedIntensityType)))
                    {
                        if ((TemperatureLedIntensityType)item != TemperatureLedIntensityType.Undefined)
                        {
                            temperatureLedIntensityTypes.Add((TemperatureLedIntensityType)item);
                        }
                    }
                }

                return temperatureLedIntensityTypes;
            }
        }

        #endregion SeeTemp

        #region Collections
        
        /// <summary>
        /// Gets the collection of custom family group types
        /// </summary>
        /// <returns>Returns collection list of family group types</returns>
        public IList<FamilyGroupType> CustomFamilyGroupTypes
        {
            get
            {
                // On first read, holds the distinct family groups found in the selected device's
                // model collection; afterwards the field is returned as it stands.
                if (customFamilyGroupTypes == null)
                {
                    customFamilyGroupTypes = new List<FamilyGroupType>();
                    customFamilyGroupTypes = SelectedCSD.PropertiesModelView.ModelCollection.Cast<KeypadFilterInfo>().Select(
                        keypadFilter => keypadFilter.FamilyGroup).Distinct().ToList();
                }

                return customFamilyGroupTypes;
            }
        }

        public List<ParameterValueDisplayObject> FanLoadAssignableValuesCollection
        {
            get
            {
                // Builds a new list on every read from the levels of the first zone control's
                // assigned zone, so at least one zone control must exist.
                var levelValues = this.SelectedCSD.ZoneControlUIModelViewCollection[0].AssignedZone.LevelParameterValueCollection.ToList();
                // The Not Assigned entry goes at index 0 with value -1, so the first choice in the
                // list means no assignment.
                levelValues.Insert(0, new ParameterValueDisplayObject(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.NotAssigned_004), -1, AssignmentCommandType.MyRoom)); //35754
                return levelValues;
            }
        }

        #endregion Collections

        #region Shade Visor Lockout Properties

        public bool IsShowNoOfShadeGroups
        {
            get
            {
                // Shows the control by default when no control station device is selected;
                // otherwise shows it only when the device has at least one shade group.
                bool isShowNoOfShadeGroups = true;
                if (SelectedCSD != null)
                {
                    isShowNoOfShadeGroups = this.SelectedCSD.PropertiesModelView.ShadeGroups.Count() > 0;
                }

                return isShowNoOfShadeGroups;
            }
        }
        #endregion Shade Visor Lockout Properties

        #region Properties that passes control to ViewModelCollection Properties
        #region Pico Properties
        
        public Pico4ButtonType SelectedPicoType
        {
            get { return this.SelectedCSD.PropertiesModelView.SelectedPicoType; }

            set
            {
                // Captured before anything changes, because the getter reads the stored type,
                // which the assignment below replaces.
                bool isOldTypeSupportsRaiseLower = this.SelectedPicoType.IsRaiseLowerGroup();

                // A warning is possible only when the device warrants one and either the old or
                // the new type is a raise/lower group. IsPicoProgrammingLost is told whether the
                // move comes from a type without raise/lower. If the user declines, the
                // notification makes the binding snap back to the stored type and nothing is
                // changed.
                if (this.IsShowWarningForDevice())
                {
                    bool isNewTypeSupportsRaiseLower = value.IsRaiseLowerGroup();
                    if (isOldTypeSupportsRaiseLower || isNewTypeSupportsRaiseLower)
                    {
                        if (IsPicoProgrammingLost(!isOldTypeSupportsRaiseLower))
                        if (!AskUserOnPropertyChange(DevicePropertiesHelper.GetStringKeyIfProgrammingRetained(false, ProgrammingLostType.All),
                            I18NStringKey.ChangingConfigurationOnDeviceWillResultInLoosingProgramming_HasBeenRevertedToDefaultValue_Msg_85))
                            {
                                this.RaisePropertyChangedEventAsync("SelectedPicoType");
                                return;
                            }
                    }
                }
                // Only DeviceProgrammingBeyondLimit shows an error; other error codes show
                // nothing. Either way the notifications below make the view re-read the type that
                // was actually kept.
                try
                {
                    this.SelectedCSD.PropertiesModelView.SelectedPicoType = value;
                }
                catch (PreValidationException e)
                {
                    if(e.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.DeviceProgrammingBeyondLimit)
                    this.MessageDialogService.ShowError(e.Message);
                }

                RaisePropertyChangedEventAsync("SelectedPicoType");
                RaisePropertyChangedEventAsync("SelectedModel");
                RaisePropertyChangedEvent("ButtonMarkings");                
                }
        }
        #endregion

        #region Keypad Properties
        public int NumberOfButtons
        {
            get
            {
                return this.SelectedCSD.PropertiesModelView.NumberOfButtons;
            }

            set
            {
                if (this.SelectedCSD.PropertiesModelView.NumberOfButtons != value)
                {
                    // The confirmation path covers keypad, tabletop and Palladiom models always,
                    // and Pico models only when IsShowWarningForDevice is true.
                    if (((this.SelectedModel is KeypadFilterInfo) || (this.SelectedModel is TableTopFilterInfo) || (this.SelectedModel is PalladiomFilterInfo) || ((this.SelectedModel is PicoFilterInfo) && (this.IsShowWarningForDevice()))))
                    {
                        // Going from 4 to 2 buttons first asks about lost programming; declining
                        // reverts. Otherwise the partition sensor warning runs, and a false result
                        // also reverts. Going from 2 to 4 asks nothing about programming, and
                        // after the sensor check an information message about the backbox is
                        // shown.
                        if(((NumberOfButtons > value)
                            && !AskUserOnPropertyChange(DevicePropertiesHelper.GetStringKeyIfProgrammingRetained(false, ProgrammingLostType.All),
                                I18NStringKey.ChangingConfigurationOnDeviceWillResultInLoosingProgramming_HasBeenRevertedToDefaultValue_Msg_85))
                            || !WarnAboutUnAssignmentOfPartitionSensor())
                        {
                            this.RaisePropertyChangedEventAsync("NumberOfButtons");
                            return;
                        }
                        else if (NumberOfButtons < value)
                        {
                            this.MessageDialogService.ShowInformation(ViewModelBase.languageManager.GetString(I18NStringKey.BackboxInformationMessageForRosettaView));
                        }
                    }

                    //US296636, US298327 - acrhive custom keypad device color and backbox option and restore them after finish the number of button change.
                    RetainAvailableOption();
                    // Changing the count rebuilds the button collection, so the option, colour and
                    // per-button brightness are saved by position here and reapplied after the
                    // assignment.
                    RetainBacklightColor();
                    RetainBacklightBrightness();
                    // Only DeviceButtonAssignmentBeyondLimit shows an error and reverts the
                    // displayed count. The restore and refresh steps below still run in every
                    // case.
                    try
                    {
                        this.SelectedCSD.PropertiesModelView.NumberOfButtons = value;
                    }
                    catch(PreValidationException e)
                    {
                        if(e.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.DeviceButtonAssignmentBeyondLimit)
                        {
                            this.MessageDialogService.ShowError(e.Message);
                            this.RaisePropertyChangedEventAsync("NumberOfButtons");
                        }
                    }
                    RestoreRetainedAvailableOption();
                    RestoreRetainedBacklightColor();
                    RestoreRetainedBacklightBrightness();

                    // Each model kind has its own set of dependent properties that must be
                    // re-raised after the count changes.
                    if (this.SelectedModel is PicoFilterInfo)
                    {
                        RaisePropertyChangesForPico();
                    }
                    else if (this.SelectedModel is PalladiomFilterInfo)
                    {
                        RaisePropertyChangesForPalladiom();
                        RaisePropertyChangesForPalladiomRaiseLower();
                    }
                    else
                    {
                        RaisePropertyChangesForKeypad(true);
                    }
                }
            }
        }

        /// <summary>
        /// Needs RetainBacklightBrightness to have run first. It walks the current buttons by
        /// position and sets a saved level only where the button allows a change and the saved
        /// entry is non-null.
        /// </summary>
        private void RestoreRetainedBacklightBrightness()
        {
            if (this.SelectedCSD != null)
            {
                int buttonIndex = 0;
                foreach (KeypadButtonModelView keypadButtonModelView in this.SelectedCSD.KeypadButtonModelViewCollection)
                {
                    if (keypadButtonModelView.CanBacklightBrightnessBeChanged == true)
                    {
                        if (savedBacklightLevels[buttonIndex] != null)
                        {
                            keypadButtonModelView.BacklightLevel = (LevelValuesForKeypadBacklightBrightness)savedBacklightLevels[buttonIndex];
                        }
                    }
           
                    buttonIndex++;

                    // Stops once every saved position is used. With 4 saved entries and 6 buttons
                    // now, buttons 0 to 3 are restored and buttons 4 and 5 keep their defaults.
                    if(buttonIndex >= savedBacklightLevels.Count)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Maps the device's stored integer intensities back to enum values by scanning each enum
        /// for an equal integer. CustomLevel is kept when nothing matches. Only keypads flagged
        /// IsAlisseKeypad are affected.
        /// </summary>
        private void RestoreActiveInactiveRingIntensity()
        {
            if (SelectedCSD != null && (SelectedCSD.IsAlisseKeypad))
            {
                var statusIntensity = RingActiveIntensityLevel.CustomLevel;

                var backLightIntensity = RingInactiveIntensityLevel.CustomLevel;

                foreach (var ringActiveIntensityLevel in Enum.GetValues(typeof(RingActiveIntensityLevel)))
                {
                    if ((int)ringActiveIntensityLevel == SelectedCSD.StatusOnIntensity)
                    {
                        statusIntensity = (RingActiveIntensityLevel)ringActiveIntensityLevel;
                        break;
                    }
                }

                foreach (var ringInactiveIntensityLevel in Enum.GetValues(typeof(RingInactiveIntensityLevel)))
                {
                    if ((int)ringInactiveIntensityLevel == SelectedCSD.KeypadBackLightLevel)
                    {
                        backLightIntensity = (RingInactiveIntensityLevel)ringInactiveIntensityLevel;
                        break;
                    }
                }

                this.ActiveRingIntensity = statusIntensity;
                this.InactiveRingIntensity = backLightIntensity;
            }
        }

        /// <summary>
        /// For these keypads a single active ring level is derived from both the status-on
        /// intensity and the backlight level.
        /// </summary>
        private void RestoreActiveInactiveRingIntensityForCCXDevices()
        {
            if(SelectedCSD != null)
            {
                if(SelectedCSD.IsRFDartKeypad || SelectedCSD.ModelInfo.IsViertiKeypad())
                {
                    CCXDeviceActiveRingIntensity = DomainUtilityFunctions.GetRingActiveIntensityLevel(SelectedCSD.StatusOnIntensity, SelectedCSD.KeypadBackLightLevel);
                }                         
            }
        }

        /// <summary>
        /// For these dimmers, switches and fan controls, the ring level comes from the zone on and
        /// off intensities on the properties model view, not from the keypad backlight fields.
        /// </summary>
        private void RestoreActiveInactiveRingIntensityForDarterDimmerAndSwitchAndSunnataFanControl()
        {
            if (SelectedCSD != null && SelectedCSD.ModelInfo != null)
            {
                if (SelectedCSD.ModelInfo.IsDartDimmer() || SelectedCSD.ModelInfo.IsDartSwitch() || SelectedCSD.ModelInfo.IsSunnataFanControl())
                {
                    CCXDeviceActiveRingIntensity = DomainUtilityFunctions.GetRingActiveIntensityLevel(SelectedCSD.PropertiesModelView.ZoneOnIntensity, SelectedCSD.PropertiesModelView.ZoneOffIntensity);
                }
            }
        }

        /// <summary>
        /// Reloads the backlight, status and ambient levels from the device. The international
        /// variant writes a different ambient property than the other variant.
        /// </summary>
        private void RestorePalladiomBackLightLevel()
        {
            if (SelectedCSD != null && this.SelectedCSD.ModelInfo.IsPalladiomKeypad())
            {
                PalladiomBacklightLevel = GetPalladiomKeypadBackLightLevel(SelectedCSD.PalladiomBackLightLevel);
                PalladiomStatusIntensity = GetPalladiomKeypadStatusIntensityLevel(SelectedCSD.StatusOnIntensity);
                IsSetDefaultStatusIntensity = SelectedCSD.IsPalladiomLightLevelsSame;

                if (SelectedCSD.IsPalladiomInternational)
                {
                    PalladiomIntlAmbientLightLevel = GetPalladiomIntlAmbientLightLevel(SelectedCSD.AmbientLightLevel);
                }
                else
                {
                    PalladiomAmbientLightLevel = GetPalladiomAmbientLightLevel(SelectedCSD.AmbientLightLevel);
                }
            }
        }

        /// <summary>
        /// Starts a fresh dictionary on every call, keyed by button position. Buttons that cannot
        /// change brightness get null, so positions stay aligned with the button collection when
        /// restoring.
        /// </summary>
        private void RetainBacklightBrightness()
        {
            savedBacklightLevels = new Dictionary<int, LevelValuesForKeypadBacklightBrightness?>();
            int buttonIndex = 0;
            if (this.SelectedCSD != null)
            {
                foreach (KeypadButtonModelView keypadButtonModelView in this.SelectedCSD.KeypadButtonModelViewCollection)
                {
                    if (keypadButtonModelView.CanBacklightBrightnessBeChanged == true)
                    {
                        savedBacklightLevels.Add(buttonIndex, keypadButtonModelView.BacklightLevel);
                    }
                    else
                    {
                        savedBacklightLevels.Add(buttonIndex, null);
                    }
                    buttonIndex++;
                }
            }
        }

        /// <summary>
        /// Changing the faceplate type asks nothing of the user; it writes through and refreshes
        /// every keypad-dependent property.
        /// </summary>
        public ModelAppearanceType.ArchitraveFaceplateType ArchitraveFaceplateType
        {
            get
            {
                return this.SelectedCSD.PropertiesModelView.ArchitraveFaceplateType;
            }

            set
            {
                if(this.SelectedCSD.PropertiesModelView.ArchitraveFaceplateType != value)
                {
                    this.SelectedCSD.PropertiesModelView.ArchitraveFaceplateType = value;
                    this.RaisePropertyChangesForKeypad(true);
                }
            }
        }

        public bool IsDual
        {
            get
            {
                return this.SelectedCSD.PropertiesModelView.IsDual;
            }

            set
            {
                if (this.SelectedCSD.PropertiesModelView.IsDual != value)
                {
                    // The reference model is the first dual entry in the model collection; First
                    // expects at least one such entry.
                    ModelInfoObjectBase selectedModel =
                        SelectedCSD.PropertiesModelView.ModelCollection.Cast<KeypadFilterInfo>().First(
                            p => p.IsDual);

                    // The partition sensor warning runs only when HasToUpdateSynchronously returns
                    // true. When both pass, the change is made between the save and restore steps;
                    // otherwise the notification reverts the check box to the stored value.
                    if (HasToUpdateSynchronously(value, selectedModel) && WarnAboutUnAssignmentOfPartitionSensor())
                    {
                        RetainAvailableOption();
                        RetainBacklightBrightness();
                        RetainBacklightColor();
                        this.SelectedCSD.PropertiesModelView.IsDual = value;
                        RestoreRetainedAvailableOption();
                        RestoreRetainedBacklightBrightness();
                        RestoreRetainedBacklightColor();
                        RaisePropertyChangesForKeypad(true);
                    }
                    else
                    {
                        this.RaisePropertyChangedEventAsync("IsDual");
                    }
                }
            }
        }


        #endregion Keypad Properties

        #region Sensor Properties

        /// <summary>
        /// Gets a value indicating whether this instance is an indoor high bay sensor.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is an indoor high bay sensor; otherwise, <c>false</c>.
        /// </value>
        public bool IsIndoorHighBaySensor
        {
            get
            {
                // HighBay mounting counts as indoor unless the appearance is the outdoor high-bay
                // kit; pendant low-bay mounting always counts as indoor.
                return (this.SelectedMountType == SensorMountingType.HighBay && !this.ModelAppearance.Equals(ModelAppearanceType.SurfaceMountOccSensorKits.HighBayOutdoor)) || this.SelectedMountType == SensorMountingType.PendantMountLowBay;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is an outdoor high bay sensor.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is an outdoor high bay sensor; otherwise, <c>false</c>.
        /// </value>
        public bool IsOutdoorHighBaySensor
        {
            get
            {
                // Together with the indoor check, this splits HighBay mounting by appearance, so
                // for a HighBay mount exactly one of the two is true.
                return this.SelectedMountType == SensorMountingType.HighBay && this.ModelAppearance.Equals(ModelAppearanceType.SurfaceMountOccSensorKits.HighBayOutdoor);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is a low bay sensor.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is a low bay sensor; otherwise, <c>false</c>.
        /// </value>
        public bool IsLowBaySensor
        {
            get
            {
                return SelectedMountType == SensorMountingType.LowBay;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the device requires static mounting image.
        /// </summary>
        public bool RequiresStaticMountingText
        {
            get
            {
                // True for indoor high bay, outdoor high bay or low bay. For example, LowBay gives
                // true and any mount outside these three cases gives false.
                return this.IsIndoorHighBaySensor || this.IsOutdoorHighBaySensor || this.IsLowBaySensor;
            }
        }
        #endregion Sensor Properties
        #endregion Properties that passes control to ViewModelCollection Properties
    }
}
