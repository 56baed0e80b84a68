/*
 * Handles changes to the product model chosen for the selected control-station device or sensor,
 * and to the zone count. The SelectedModel setter first keeps the current options and backlight
 * values. It then checks the candidate model against a chain of warnings and business rules, and
 * assigns it through the device's PropertiesModelView. Afterwards it restores the kept values and
 * raises the notifications each model family needs. Any rejection re-raises SelectedModel or
 * NumberOfZones asynchronously so the view reads back the unchanged value. Virtual hooks let
 * derived view models turn the warning and link-assignment paths on or off.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Threading;
using Belridor.Gulliver.AthenaMigration;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Quote.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using ColorFinish = Belridor.Gulliver.InfoObjects.ModelInfo.ColorFinish;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class PropertiesViewModel : ViewModelBase
    {
        public ModelInfoObjectBase SelectedModel
        {
            // Reads from the selected control-station device first, so when both a device and a
            // sensor are selected the device's model wins; with neither selected the getter yields
            // null.
            get
            {
                if (this.SelectedCSD != null)
                {
                    return SelectedCSD.PropertiesModelView.SelectedModel;
                }

                if (this.SelectedSensor != null)
                {
                    return this.SelectedSensor.PropertiesModelView.SelectedModel;
                }

                return null;
            }
            set
            {
                // A null value is ignored without any notification, so the view keeps whatever it
                // last showed.
                if (value == null)
                {
                    return;
                }
                // These values are captured before any model assignment, so the Restore calls
                // after both branches can reapply them to whichever model ends up selected.
                RetainAvailableOption();
                RetainBacklightBrightness();
                RetainBacklightColor();
                // The device path runs only when the candidate differs from the current model by
                // the != operator; choosing the same model again skips all warnings and
                // notifications.
                if (this.SelectedCSD != null && SelectedCSD.PropertiesModelView.SelectedModel != value)
                {
                    // Only PICO variants flagged as audio, night-light or fan are checked, against
                    // the colour of the current ControlStation; other PICO models pass without a
                    // colour prompt.
                    if (value is PicoFilterInfo)
                    {
                        ModelInfo picoModelInfo = ModelInfoController.GetController().GetModelInfo(value.Id);
                        if (picoModelInfo.IsAudioPICO || picoModelInfo.IsNightLightPico || picoModelInfo.IsFanPico)
                        {
                            if (!picoModelInfo.DoesSupportColor(ControlStation.ColorInfo.Id) && !WarnUserOnPropertyChange(I18NStringKey.GlobalMessage_PicoColorNotSupported, I18NStringKey.GlobalMessage_IDS_13984))
                            {
                                // Raising SelectedModel at Render priority, after the current
                                // binding update, makes the view re-read the getter, which still
                                // returns the old model, so the selector snaps back.
                                RaisePropertyChangedEventAsync("SelectedModel", DispatcherPriority.Render);
                                return;
                            }
                        }
                    }

                    // Computed once for the candidate id; every programming-loss prompt below
                    // branches on this single value.
                    ProgrammingLostType programmingLost = SelectedCSD.IsProgrammingLost(value.Id);

                    // LSCH-1612 Starts (8ish Keypad)
                    bool showWarning = false;

                    var modelInfo = value as ModelInfo;

                    // Sensor, ceiling and in-wall sensor models never set showWarning, and neither
                    // does a ModelInfo whose device type is one of the five keypad types listed.
                    // For example, a ModelInfo of type Keypad leaves showWarning false, while a
                    // value that is not a ModelInfo reaches IsShowWarningForDevice.
                    if (!(value is SensorFilterInfo || value is CeilingDeviceInfo || value is InWallSensorFilterInfo))
                    {
                        if (modelInfo == null || (modelInfo.ControlStationDeviceInfo.ControlStationDeviceType != ControlStationDeviceType.Keypad && modelInfo.ControlStationDeviceInfo.ControlStationDeviceType != ControlStationDeviceType.ScissorKeypad
                            && modelInfo.ControlStationDeviceInfo.ControlStationDeviceType != ControlStationDeviceType.Maxim && modelInfo.ControlStationDeviceInfo.ControlStationDeviceType != ControlStationDeviceType.GrafikT
                            && modelInfo.ControlStationDeviceInfo.ControlStationDeviceType != ControlStationDeviceType.OutdoorKeypad))
                        {
                            // The base overload always returns true, so here the decision rests
                            // only on the type filter above unless a derived class overrides it.
                            showWarning = IsShowWarningForDevice();
                        }
                    }
                    // The base implementation returns false, so the link-assignment branch below
                    // runs only in derived classes that override it.
                    bool selectedKeypadIsApplicableForLinkAssignment = IsSelectedKeypadApplicableForLinkAssignment(showWarning, value, SelectedCSD);

                    // This branch casts value to KeypadFilterInfo and reads LinkNodeInfoList[0],
                    // so an override returning true must only do so for keypad filter infos that
                    // have at least one link node.
                    if (selectedKeypadIsApplicableForLinkAssignment)
                    {
                        // Case 1 Changing the default link
                        if ((value as KeypadFilterInfo).ModelInfo.LinkNodeInfoList[0].DefaultLinkInfo.LinkType != SelectedCSD.LinkNodeResponsibleForLinkAssignment.LinkAssignedTo.LinkType)
                        {
                            // When the new model's default link type differs from the link
                            // currently assigned, each programming-loss kind gets its own message.
                            // Any other ProgrammingLostType value continues without a prompt.
                            if (programmingLost == ProgrammingLostType.ModelTypeChange && !WarnUserOnPropertyChange(I18NStringKey.GlobalMessage_LSCH_13477))
                            {
                                RaisePropertyChangedEventAsync("SelectedModel", DispatcherPriority.Render);
                                return;
                            }
                            else if (programmingLost == ProgrammingLostType.None && !WarnUserOnPropertyChange(I18NStringKey.GlobalMessage_LSCH_13835))
                            {
                                RaisePropertyChangedEventAsync("SelectedModel", DispatcherPriority.Render);
                                return;
                            }
                            else if (programmingLost == ProgrammingLostType.BoxModeChange && !WarnUserOnPropertyChange(I18NStringKey.GlobalMessage_LSCH_13913))
                            {
                                RaisePropertyChangedEventAsync("SelectedModel", DispatcherPriority.Render);
                                return;
                            }
                        }
                        else
                        {
                            // With the same link type, only ModelTypeChange and BoxModeChange
                            // prompt, both using the message the helper picks for that loss kind.
                            if (programmingLost == ProgrammingLostType.ModelTypeChange && !WarnUserOnPropertyChange(DevicePropertiesHelper.GetStringKeyIfProgrammingRetained(false, programmingLost)) // TestCase_KeypadLinkTypes
                                                        || programmingLost == ProgrammingLostType.BoxModeChange && !WarnUserOnPropertyChange(DevicePropertiesHelper.GetStringKeyIfProgrammingRetained(false, programmingLost)))
                            {
                                RaisePropertyChangedEventAsync("SelectedModel", DispatcherPriority.Render);
                                return;
                            }
                        }
                    }
                    else if (showWarning && !(value is GrafikEyeFilterInfo) && !(value is KeySwitchFilterInfo)) // TestCase_DifferentKeypadTypes
                    {
                        // Reached when showWarning is true and the candidate is neither a
                        // GrafikEye nor a KeySwitch filter info. A null key from the helper means
                        // no programming message applies.
                        I18NStringKey stringKey = DevicePropertiesHelper.GetStringKeyIfProgrammingRetained(false, programmingLost);

                        var KeyPadModelInfo = value as KeypadFilterInfo;

                        // This case takes precedence over the programming-loss prompt. Its Yes/No
                        // message embeds the description of the international faceplate style read
                        // from preferences, and answering No reverts the selection.
                        if (ChangingDomesticToInternationalCustomQSKeypad(value as ModelInfo))
                        {
                            string messageToBeDisplayed = languageManager.GetString(I18NStringKey.GlobalMessage_LSCH_26770, GetFaceplateStyleForInternationalSeeTouch().Description);

                            const CustomDialogIcons questionMarkIcon = CustomDialogIcons.Question;
                            if (this.MessageDialogService.ShowYesNo(
                                messageToBeDisplayed,
                                questionMarkIcon,
                                languageManager.GetString(I18NStringKey.GlobalMessage_IDS_13984), true) == CustomDialogResults.No)
                            {
                                RaisePropertyChangedEventAsync("SelectedModel", DispatcherPriority.Render);
                                return;
                            }
                        }
                        else if (stringKey != null && !AskUserOnPropertyChange(stringKey, I18NStringKey.GlobalMessage_IDS_13984)
                                || (stringKey == null && KeyPadModelInfo != null && KeyPadModelInfo.HasIRButton && SelectedCSD.ColorFinish == ColorFinish.Glass
                                && !WarnUserOnPropertyChange((I18NStringKey)WarningMessageOnChangingGlassFaceplate, I18NStringKey.GlobalMessage_IDS_13984)))
                        {
                            // Reached when the user declines the programming message. Without such
                            // a message, it is also reached when the new keypad has an IR button,
                            // the current finish is Glass and the user declines the
                            // glass-faceplate warning.
                            RaisePropertyChangedEventAsync("SelectedModel", DispatcherPriority.Render);
                            return;
                        }
                        else if (stringKey == null)
                        {
                            // When changing from one keypad type to another and if both have same button count and same button type, keep all the buttons
                            this.MessageDialogService.ShowInformation(languageManager.GetString(I18NStringKey.GlobalMessage_LSCH_34341), null, false);
                        }
                    }

                    // Case 2 Changing the number of zones
                    if (value is GrafikEyeFilterInfo)
                    {
                        // Only a reduction prompts. For example, going from 6 zones to a 4-zone
                        // model asks about unassigning or deleting 2 zones; going up passes
                        // silently.
                        int numZones = NumberOfZones;
                        GrafikEyeFilterInfo filterInfo = (GrafikEyeFilterInfo)value;
                        int newZones = filterInfo.NumberOfZones;
                        if (numZones != newZones && numZones > newZones)
                        {
                            if (!AskForUnAssignDeleteZones(SelectedCSD, numZones, (numZones - newZones)))
                            {
                                RaisePropertyChangedEventAsync("SelectedModel", DispatcherPriority.Render);
                                return;
                            }
                        }
                    }

                    if (value is InWallSensorFilterInfo)
                    {
                        // In-wall sensors are applied through the change handler rather than
                        // PropertiesModelView, then their notifications are raised. The return
                        // skips the validation, the try block, the Restore calls and the common
                        // refresh below.
                        DevicePropertiesChangeHandler.UpdateInWallSensorFilterInfo(SensorProperty.SensorType, value, this.SelectedCSD);
                        RaisePropertyChangesForInWallSensors();
                        return;
                    }
                    else if (!ProductType.IsQuantumOrMyRoomProduct())
                    {
                        // This check applies only when ProductType.IsQuantumOrMyRoomProduct() is
                        // false. Declining the partition-sensor unassignment warning cancels the
                        // change.
                        if (!WarnAboutUnAssignmentOfPartitionSensor())
                        {
                            RaisePropertyChangedEventAsync("SelectedModel", DispatcherPriority.Render);
                            return;
                        }
                    }

                    // The business-rule gate runs only for values that are ModelInfo instances;
                    // other filter infos go straight to assignment.
                    if (value is ModelInfo && !DevicePropertiesChangeHandler.IsNewModelInfoChangeAllowed(this.SelectedCSD, value as ModelInfo))
                    {
                        RaisePropertyChangedEventAsync("SelectedModel", DispatcherPriority.Render);
                        return;
                    }

                    try
                    {
                        // The actual model change happens here, and it can throw
                        // PreValidationException from the business-rule framework.
                        SelectedCSD.PropertiesModelView.SelectedModel = value;

                        // Publishing this event lets other listeners rebuild their device
                        // collections when the device is linked to a communications master.
                        if (ProductType.IsQuantumOrStandAloneOrMyRoomProduct() && SelectedCSD.LinkToCommunicationsMasterDevice != null)
                        {
                            UICommunicationEventArgs args = new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.DeviceCollectionsOnLinkChanged);
                            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
                        }
                    }
                    catch (Belridor.Gulliver.Infrastructure.BusinessRuleFramework.PreValidationException exc)
                    {
                        // Only these three error codes are shown to the user and reverted; any
                        // other PreValidationException is rethrown to the caller with the model
                        // unchanged.
                        if (exc.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.CurrentUserLoggedInAsSales
                            || exc.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.UnitNeedsFan
                            || exc.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.Max8DialModeQSIDevicesSupported)
                        {
                            this.MessageDialogService.ShowInformation(exc.Message, null, false);
                            this.RaisePropertyChangedEventAsync("SelectedModel", DispatcherPriority.Render);
                            return;
                        }

                        throw;
                    }

                    // UpdateModels runs only when the device carries a sensor and is the sole
                    // device of its parent. The cast assumes ParentModelView is a
                    // ControlStationModelView.
                    if (SelectedCSD.SensorModelView != null && ((ControlStationModelView)SelectedCSD.ParentModelView).DeviceModelViewCollection.Count == 1)
                    {
                        UpdateModels();
                    }
                    // The flag tells the block below that a model was actually assigned, and it is
                    // reset there before any notification is raised.
                    raisePropertyChange = true;
                }
                else if (this.SelectedSensor != null && this.SelectedSensor.PropertiesModelView.SelectedModel != value)
                {
                    // The sensor path skips every warning and validation step of the device path.
                    this.SelectedSensor.PropertiesModelView.SelectedModel = value;
                    UpdateModels();
                    raisePropertyChange = true;
                }
                // Runs after either branch, and also when neither branch changed anything, putting
                // back the values captured at the start.
                RestoreRetainedAvailableOption();
                RestoreRetainedBacklightBrightness();
                RestoreRetainedBacklightColor();
                if (raisePropertyChange)
                {
                    raisePropertyChange = false;
                    if (SelectedSensor != null)
                    {
                        // The remove-then-add pair re-attaches the listener to the sensor after
                        // every successful change.
                        RemovePropertyChangeListener(SelectedSensor, SelectedModel_PropertyChanged);
                        AddPropertyChangeListener(SelectedSensor, SelectedModel_PropertyChanged);
                    }

                    // PCD-32164 and PCD-32870 Workaround for listening to IsGlassFinish changed evnet of DeviceModelViewBase
                    if (SelectedCSD != null)
                    {
                        // The device listener is attached only when the device has a sensor or its
                        // model is a Palladiom keypad.
                        if (this.SelectedCSD.SensorModelView != null || SelectedCSD.ModelInfo.IsPalladiomKeypad())
                        {
                            RemovePropertyChangeListener(SelectedCSD, SelectedModel_PropertyChanged);
                            AddPropertyChangeListener(SelectedCSD, SelectedModel_PropertyChanged);

                            if (SelectedCSD.ModelInfo.IsPalladiomInternationalKeypad())
                            {
                                // Unsubscribing before subscribing keeps a single subscription
                                // across repeated model changes, so the backbox refresh is not
                                // raised twice per removal.
                                this.SelectedCSD.ControlStationModelView.DeviceModelViewCollection.CollectionChanged -= DeviceModelViewCollection_CollectionChanged;
                                this.SelectedCSD.ControlStationModelView.DeviceModelViewCollection.CollectionChanged += DeviceModelViewCollection_CollectionChanged;
                            }
                        }
                    }

                    // Each model family raises its own set of dependent properties. Only one
                    // branch runs, chosen by the runtime type of value.
                    if (value is KeypadFilterInfo)
                    {
                        RaisePropertyChangesForKeypad(false);
                    }
                    else if (value is KeySwitchFilterInfo)
                    {
                        RaisePropertyChangesForKeySwitch(false);
                    }
                    else if (value is GrafikEyeFilterInfo)
                    {
                        // NumberOfZones is raised asynchronously at Render priority, while the
                        // other two are raised immediately.
                        this.RaisePropertyChangedEventAsync("NumberOfZones", DispatcherPriority.Render);
                        this.RaisePropertyChangedEvent("IsHWIGrafikEye");
                        this.RaisePropertyChangedEvent("IsShowNoOfShadeGroups");
                    }
                    else if (value is TableTopFilterInfo)
                    {
                        this.RaisePropertyChangedEvent("NumberOfButtons");
                    }
                    else if (value is PicoFilterInfo)
                    {
                        // After the PICO properties, a PicoModelNumberChanged event is published
                        // to other listeners.
                        RaisePropertyChangesForPico(true);
                        UICommunicationEventArgs args = new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.PicoModelNumberChanged);
                        EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
                    }
                    else if (value is InWallSensorFilterInfo)
                    {
                        RaisePropertyChangesForInWallSensors();
                    }
                    else if (value is PalladiomFilterInfo)
                    {
                        RaisePropertyChangesForPalladiom();
                        // PCD-35463 added below function not triggered the PalladiomFilterInfo
                        RaisePropertyChangesForPalladiomRaiseLower();
                    }

                    //AthenaMigration: Need to update the UI, when ModelInfo / ControlStationDeviceType code update
                    RaisePropertyChangedEventAsync("SelectedModel", DispatcherPriority.Render);
                    // From here on, the refresh runs for every successful change whatever the
                    // model family, restoring ring intensities and re-raising backlight, status
                    // and intensity properties.
                    RaisePropertyChangedEvent("CanChangeButtonKitStyle");
                    RestorePalladiomBackLightLevel();
                    RestoreActiveInactiveRingIntensity();
                    RestoreActiveInactiveRingIntensityForCCXDevices();
                    RestoreActiveInactiveRingIntensityForDarterDimmerAndSwitchAndSunnataFanControl();
                    RaisePropertyChangesForBacklightLevelUpdateForKeypad();
                    RaisePropertyChangesForBacklightLevelUpdateAndSoundForGrafikT();
                    RaisePropertyChangesForBacklightLevelUpdateForPalladiom();
                    RaisePropertyChangesForStatusIntensityUpdateForPalladiom();
                    // Called last, after the backlight and ring-intensity values above have been
                    // restored and raised.
                    UpdateIntensityLevelForGrafikTHybridKeypad();
                }
            }
        }


        /// <summary>
        /// Reacts only to removals, and only when exactly one device remains in the control
        /// station; additions and other actions are ignored.
        /// </summary>
        private void DeviceModelViewCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                if (SelectedCSD != null && SelectedCSD.ControlStationModelView.DeviceModelViewCollection.Count == 1)
                {
                    RaiseBackboxProperties();
                }
            }
        }

        /// <summary>
        /// Re-raises the backbox-related properties so the panel re-reads them once the station is
        /// down to a single device.
        /// </summary>
        private void RaiseBackboxProperties()
        {
            this.RaisePropertyChangedEvent("BackboxType");
            this.RaisePropertyChangedEvent("UseBackbox");
            this.RaisePropertyChangedEvent("IsDeviceDoesntSupportDefaultBackBox");
            this.RaisePropertyChangedEvent("IsAirTemperatureSensorIncluded");

        }

        /// <summary>
        /// Returns true only when the new model is non-null and the current model's first family
        /// category is CustomizableQSKeypad with a Designer faceplate. The new model's first family
        /// category must also be CustomizableQSKeypadInternational. Both family category lists are
        /// assumed to have at least one entry.
        /// </summary>
        private bool ChangingDomesticToInternationalCustomQSKeypad( ModelInfo newModelInfo)
        {
            bool warningMessageEnabled = false;

            //When changing from Domestic Custom QS Keypad to International Custom QS Keypad , show a warning message
            if (newModelInfo!=null && SelectedCSD.ModelInfo.FamilyCategoryInfoList[0].FamilyGroupType == FamilyGroupType.CustomizableQSKeypad && SelectedCSD.ModelInfo.ControlStationDeviceInfo.FaceplateStyle == FaceplateStyle.Designer
                && newModelInfo.FamilyCategoryInfoList[0].FamilyGroupType == FamilyGroupType.CustomizableQSKeypadInternational)
            {
                warningMessageEnabled = true;
            }
            return warningMessageEnabled;
        }

        /// <summary>
        /// Both initialization preferences must hold values of the expected types. If either is
        /// missing or of another type, the `is` checks fail and FaceplateStyle.Unknown is returned.
        /// </summary>
        private FaceplateStyle GetFaceplateStyleForInternationalSeeTouch()
        {
            object faceplateSystemValue = CoreInfrastructure.Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.IntSeeTouchFaceplate, PreferenceTypes.Initialization);
            object openingTypeValue = CoreInfrastructure.Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.IntSeeTouchOpening, PreferenceTypes.Initialization);
            FaceplateStyle faceplateStyle = FaceplateStyle.Unknown;
            if (faceplateSystemValue is FaceplateSystem && openingTypeValue is OpeningType)
            {
                faceplateStyle = FaceplateStyle.GetFaceplateStyle((FaceplateSystem)faceplateSystemValue, (OpeningType)openingTypeValue);
            }

            return faceplateStyle;
        }

        /// <summary>
        /// Raises SelectedModel synchronously as well, so the in-wall early return in the setter
        /// still refreshes the model selector.
        /// </summary>
        private void RaisePropertyChangesForInWallSensors()
        {
            RaisePropertyChangedEvent("SelectedPoleType");
            RaisePropertyChangedEvent("SelectedInWallSensorType");
            RaisePropertyChangedEvent("SelectedTechType");
            RaisePropertyChangedEvent("SelectedModel");
        }

        /// <summary>
        /// Routes through the virtual overload so derived classes decide per device; the base
        /// overload always answers true.
        /// </summary>
        private bool IsShowWarningForDevice()
        {
            return IsShowWarningForDevice(SelectedCSD);
        }

        /// <summary>
        /// When isChecked is true, the result is true unless the candidate loses programming. When
        /// isChecked is false, the user is always asked, using the BoxModeChange message.
        /// </summary>
        private bool HasToUpdateSynchronously(bool isChecked, ModelInfoObjectBase newSelectedModel)
        {
            bool retVal = false;
            if (isChecked)
            {
                // user wants to highlight i.e. shows the contrast for the device 
                // so, show message if changing blacklit to non-backlit
                retVal = true;
                // None (no loss) returns true without a
                // prompt; any other loss kind asks the user.
                ProgrammingLostType progLost_type = SelectedCSD.IsProgrammingLost(newSelectedModel.Id);
                if (progLost_type != ProgrammingLostType.None)
                {
                    retVal = AskUserOnPropertyChange(DevicePropertiesHelper.GetStringKeyIfProgrammingRetained(false, progLost_type), I18NStringKey.GlobalMessage_IDS_13984);
                }
            }
            else
            {
                // user wants to disable highlight i.e. hides the contrast for the device 
                retVal = AskUserOnPropertyChange(DevicePropertiesHelper.GetStringKeyIfProgrammingRetained(false, ProgrammingLostType.BoxModeChange), I18NStringKey.GlobalMessage_IDS_13984);
            }
            return retVal;

        }

        /// <summary>
        /// Base behaviour enables the warning for every device; overrides can suppress it per
        /// device.
        /// </summary>
        protected virtual bool IsShowWarningForDevice(ControlStationDeviceModelView selectedCSD)
        {
            return true;
        }

        /// <summary>
        /// Base behaviour disables the link-assignment path of the SelectedModel setter entirely.
        /// </summary>
        protected virtual bool IsSelectedKeypadApplicableForLinkAssignment(bool showWarning, ModelInfoObjectBase model, ControlStationDeviceModelView selectedCSD)
        {
            return false;
        }

        /// <summary>
        /// Always hidden in the base class; derived view models may override it.
        /// </summary>
        public virtual bool BacklightLevelChangeOptionsVisible
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Both accessors dereference SelectedCSD without a null check, so they assume a
        /// control-station device is selected.
        /// </summary>
        public int NumberOfZones
        {
            get
            {
                return SelectedCSD.PropertiesModelView.NumberOfZones;
            }
            set
            {
                // An unchanged value does nothing; otherwise the assignment popup is closed before
                // any prompt is shown.
                if (SelectedCSD.PropertiesModelView.NumberOfZones != value)
                {
                    ClosePopupView("AssignmentView");

                    int numZones = NumberOfZones;
                    // Same rule as for GrafikEye models: going from 8 to 5 zones asks about 3
                    // zones, and increases go through without a prompt.
                    if (numZones != value && numZones > value)
                    {
                        if (!AskForUnAssignDeleteZones(SelectedCSD, numZones, (numZones - value)))
                        {
                            RaisePropertyChangedEventAsync("NumberOfZones", DispatcherPriority.Render);
                            return;
                        }
                    }

                    try
                    {
                        SelectedCSD.PropertiesModelView.NumberOfZones = value;
                    }
                    catch (Belridor.Gulliver.Infrastructure.BusinessRuleFramework.PreValidationException exc)
                    {
                        // Only the sales-user error is shown and reverted; every other validation
                        // error is rethrown with the zone count unchanged.
                        if (exc.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.CurrentUserLoggedInAsSales)
                        {
                            this.MessageDialogService.ShowInformation(exc.Message, null, false);
                            //AthenaMigration: Need to update the UI, to remove error message from property grid
                            this.RaisePropertyChangedEventAsync("NumberOfZones", DispatcherPriority.Render);
                            return;
                        }
                        else
                        {
                            throw;
                        }
                    }

                    // Raised synchronously only after a successful assignment, and SelectedModel
                    // is re-raised too so the view re-reads the model selection.
                    this.RaisePropertyChangedEvent("NumberOfZones");
                    this.RaisePropertyChangedEvent("SelectedModel");
                }
            }
        }

        public bool IsAutoCreateLoadEnabled
        {
            // The value is read from the Design/AutoCreateLoads initialization preference.
            // Convert.ToBoolean returns false for null, parses "True" or "False" strings, and
            // throws FormatException for any other string.
            get { return Convert.ToBoolean(CoreInfrastructure.Singleton<PreferenceManager>.Instance.GetPreferenceValue("Design", "AutoCreateLoads", PreferenceTypes.Initialization)); }
        }
    }
}
