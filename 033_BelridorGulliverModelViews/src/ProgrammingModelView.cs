/*
 * Wraps a ProgrammingModel domain object for the UI and keeps an ordered list of
 * PresetContainerModelView slots, one for each scene that the button, sensor or event can run.
 * InitializeMyself builds that list once, from the programming model type, the ancestor device and
 * button, and the AllowHold and AllowDoubleTap flags. DomainObject_PropertyChanged then adds,
 * removes or rebinds the hold and double-tap slots as those flags change. Reset,
 * ClearPresetAssignments and the Copy methods all walk the same list, partly by index, so its
 * order matters to every caller. The engraving helpers write through the parent keypad button or
 * contact closure input, and TraverseWhereProgrammedTree turns the slots into report node text.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.FeatureFlagServiceProvider;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Model view for one ProgrammingModel. Every property reads or writes the wrapped domain
    /// object, while the preset container list is state owned by this instance. Many members find
    /// their context by walking ancestors (keypad button, control station device, occupancy group),
    /// so their results depend on where the object sits in the tree.
    /// </summary>
    public class ProgrammingModelView : DomainObjectModelViewBase, IParentModelViewType<DomainModelView, Domain>,
        IParentModelViewType<SensorConnectionModelViewBase, SensorConnection>,
        IParentModelViewType<KeypadButtonModelView, KeypadButton>,
        IParentModelViewType<KeypadButtonModelView, DynamicKeypadButton>,
        IParentModelViewType<KeypadButtonModelView, PhantomKeypadButton>,
        IParentModelViewType<KeypadButtonModelView, VoiceCommandButton>,
        IParentModelViewType<TimeClockEventModelView, TimeClockEvent>,
        IParentModelViewType<ContactClosureInputSensorConnectionModelView, ContactClosureInputSensorConnection>,
        IParentModelViewType<InfraredSensorConnectionModelView, InfraredSensorConnection>,
        IParentModelViewType<DaylightingSensorConnectionModelView, DaylightingSensorConnection>,
        IParentModelViewType<PicoSensorConnectionModelView, PicoSensorConnection>,
        IParentModelViewType<RFDaylightingSensorConnectionModelView, RFDaylightingSensorConnection>,
        IParentModelViewType<RFOccupancyVacancySensorConnectionModelView, RFOccupancyVacancySensorConnection>,
        IParentModelViewType<RFTemperatureSensorConnectionModelView, RFTemperatureSensorConnection>,
        IParentModelViewType<ConditionalStateModelView, ConditionalState>,
        IParentModelViewType<OccupancyGroupModelView, OccupancyGroup>,
        IParentModelViewType<IntegrationCommandArgumentModelView, IntegrationCommandArgument>,
        IParentModelViewType<SensorEventHandlerModelView, Gulliver.DomainObjects.SensorModeManager>,
        IParentModelViewType<GPDGroupModelView, GPDGroup>,
        IParentModelViewType<LoadshedModelView, LoadShedding>,
        IParentModelViewType<NaturalLightOptimizerStageModelView, NaturalLightOptimizerStage>,
        IParentModelViewType<ModelViews.RentableSpaceProgrammingCriteriaModelView, RentableSpaceProgrammingCriteria>,
        IParentModelViewType<CloudCoverageBucketModelView, CloudCoverageBucket>,
        IParentModelViewType<DoorModelView, Door>
    {
        // Ordered scene slots, created in InitializeMyself and null before it runs.
        // CopyPresetsFromProgrammingModelView pairs slots by index, so insertion order is part of
        // the contract: main slot first, then double tap, then hold.
        private ObservableCollection<PresetContainerModelView> presetContainerModelViewCollection;
        // Localized string source for the placeholder header of an unfilled double-tap slot.
        private IBelridorI18NReaderInstance modelInfoStringManager = BelridorI18NReader.GetReader().GetInstance();
        // Null char value written to IconCharacter to clear an icon. Every reset and copy path
        // that blanks engraving uses it.
        private static char? EmptyIconCharacter = null;

        // Nineteen ascending choices from 0.5 up to 60, exposed for selection. The HoldTime setter
        // takes an int and stores a byte, not these floats.
        public static readonly float[] HOLD_TIMES = { 0.5f, 1.0f, 1.5f, 2.0f, 3.0f, 4.0f, 5.0f, 6.0f, 7.0f, 8.0f, 9.0f, 10.0f, 12.0f, 15.0f, 20.0f, 25.0f, 30.0f, 45.0f, 60.0f};
        // Four ascending entries, offered as an alternative list through GetHWIHoldTimes, which
        // hands out this same array instance.
        private static float[] HWIHoldTimes = { 0.35f, 0.5f, 0.75f, 1.53f };
        // Created lazily, once, by InitializeLightControlTypeCollection and reused by every
        // dictionary it returns later. The Toggle entry, by contrast, is rebuilt on each call.
        private static ObservableCollection<KeyValuePair<ProgrammingModelType, LightingControlType>> advancedToggleProgrammingType = null;

        #region Properties

        // Typed view of DomainObject. It is null if the wrapped object is not a ProgrammingModel,
        // so every member below assumes that it is one.
        public ProgrammingModel ProgrammingModel { get { return DomainObject as ProgrammingModel; } }

        // Reading requires ProgrammingModel.HoldTime to have a value, because .Value on an empty
        // nullable throws. Writing narrows the int to byte and does nothing if the value is
        // unchanged. Otherwise the write goes to one or both of the special targets below; only
        // when neither applies is the value stored here and change notification raised.
        public int HoldTime
        {
            get { return ProgrammingModel.HoldTime.Value; }
            set
            {
                byte? holdTime = (byte)value;
                if (ProgrammingModel.HoldTime != holdTime)
                {
                    // Stays true only when neither the variable-programming path nor the
                    // multi-button path handled the write. If both conditions hold, both paths
                    // run.
                    bool valueSetAtCorrectPlace = true;
                    if (ProgrammingModel.IsVariableProgramming)
                    {
                        // For variable programming the hold time lives on the enclosing
                        // ShortProgrammingModel. This object's own HoldTime is left unchanged, and
                        // no notification is raised for it.
                        SetHoldTimeForAllProgrammingModelsForVariableProgramming(holdTime);
                        valueSetAtCorrectPlace = false;
                    }
                    if (IsHWIKeypadWithMultipleButtonsSupportingHoldTime)
                    {
                        SetHoldTime((byte)value);
                        valueSetAtCorrectPlace = false; // Hold time set for each button in SetHoldTime method hence no need to call this setter again.
                    }
                    if(valueSetAtCorrectPlace)
                    {
                        ProgrammingModel.HoldTime = holdTime;
                        OnPropertyChanged(nameof(HoldTime));
                    }
                }
            }
        }

        // Writes the value to the nearest ShortProgrammingModel ancestor. A null value or a
        // missing ancestor leaves everything unchanged.
        private void SetHoldTimeForAllProgrammingModelsForVariableProgramming(byte? holdTime)
        {
            if (holdTime.HasValue)
            {
                ProgrammingModelView shortProgrammingMV = GetAncestorObject(ObjectType.ShortProgrammingModel) as ProgrammingModelView;
                if (shortProgrammingMV != null)
                    shortProgrammingMV.ProgrammingModel.HoldTime = holdTime.Value;
            }
        }

        // Delegates to the owning control station device so that every button on it gets the same
        // hold time. It needs a ControlStationDevice ancestor, which the HoldTime setter only
        // reaches after IsHWIKeypadWithMultipleButtonsSupportingHoldTime has found one.
        private void SetHoldTime(byte? holdTime)
        {
            ControlStationDeviceModelView controlStationDeviceModelView = GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDeviceModelView;
            controlStationDeviceModelView.SetHoldTimeForAllButtons(holdTime);
        }

        public bool IsGlobal { get { return ProgrammingModel.IsGlobal; } }

        // Null is a valid state, distinct from false. The setter writes only when the value
        // changes, and any exception from the domain setter does not reach the caller. When the
        // domain object reports a change to AllowHold, DomainObject_PropertyChanged adds or
        // removes the hold slot.
        public bool? AllowHold
        {
            get { return ProgrammingModel.AllowHold; }
            set
            {
                try
                {
                    if (ProgrammingModel.AllowHold != value)
                    {
                        ProgrammingModel.AllowHold = value;
                    }
                }
                catch { }
            }
        }

        // Same pattern as AllowHold: null is kept, unchanged values are not written, and
        // exceptions from the domain setter are discarded. A reported change rebinds the
        // double-tap slot through DomainObject_PropertyChanged.
        public bool? AllowDoubleTap
        {
            get { return ProgrammingModel.AllowDoubleTap; }
            set
            {
                try
                {
                    if (ProgrammingModel.AllowDoubleTap != value)
                    {
                        ProgrammingModel.AllowDoubleTap = value;
                    }
                }
                catch { }
            }
        }

        // Pass-through with no change check. The available choices come from LedLogics.
        public LedLogicType LedLogic
        {
            get { return ProgrammingModel.LedLogic; }
            set { ProgrammingModel.LedLogic = value;}
        }

        public bool UseReverseLedLogic
        {
            get { return ProgrammingModel.UseReverseLedLogic; }
            set { ProgrammingModel.UseReverseLedLogic = value; }
        }

        // Derived on every read from the concrete domain type through ProgrammingModelFactory.
        // Most switches in this class branch on it, and types they do not list fall through with
        // no effect.
        public ProgrammingModelType ProgrammingModelType
        {
            get { return ProgrammingModelFactory.GetProgrammingModelType(this.ProgrammingModel); }
        }

        // Null when the programming model has no ancestor area; otherwise the cached AreaModelView
        // for that area.
        public AreaModelView AreaModelView
        {
            get
            {
                Area area = ProgrammingModel.GetAncestorArea();
                return area == null ? null : ModelViewCache.GetModelView<AreaModelView>(area);
            }
        }

        public LightingControlType LightingControlType
        {
            get { return ProgrammingModel.LightingControlType; }
            set { ProgrammingModel.LightingControlType = value; }
        }

        // Null is kept as a value distinct from false. CanStopQedShadesFromMoving treats null as
        // the option being unavailable and returns false. Exceptions from the domain setter are
        // discarded.
        public bool? StopQedShadesIfMoving
        {
            get { return ProgrammingModel.StopQedShadesIfMoving; }
            set
            {
                try
                {
                    ProgrammingModel.StopQedShadesIfMoving = value;
                }
                catch { }
            }
        }

        // Only the two raise/lower domain types carry a direction, and the ObjectType tag picks
        // the cast. Any other type reads as RaiseLowerDirection.Invalid and ignores writes.
        public RaiseLowerDirection Direction
        {
            get
            {
                BindableBase modelDataObject = ProgrammingModel;

                if (modelDataObject.ObjectType == ObjectType.SingleSceneRaiseLowerProgrammingModel)
                {
                    return ((SingleSceneRaiseLowerProgrammingModel)ProgrammingModel).Direction;
                }
                else if (modelDataObject.ObjectType == ObjectType.MasterRaiseLowerProgrammingModel)
                {
                    return ((MasterRaiseLowerProgrammingModel)ProgrammingModel).Direction;
                }
                else
                {
                    return RaiseLowerDirection.Invalid;
                }
            }
            set
            {
                BindableBase modelDataObject = ProgrammingModel;

                if (modelDataObject.ObjectType == ObjectType.SingleSceneRaiseLowerProgrammingModel)
                {
                    ((SingleSceneRaiseLowerProgrammingModel)ProgrammingModel).Direction = value;
                }
                else if (modelDataObject.ObjectType == ObjectType.MasterRaiseLowerProgrammingModel)
                {
                    ((MasterRaiseLowerProgrammingModel)ProgrammingModel).Direction = value;
                }
            }
        }

        // Objects currently assigned in any scene of this model, as reported by the domain model.
        internal ReadOnlyCollection<IAssignableObject> AssignedAssignableObjectList
        {
            get
            {
                return ProgrammingModel.GetAssignableObjectsAssigned();
            }
        }

        // Looks up the cached model view for the domain reference, or returns null when none is
        // set.
        public PresetModelView ReferencePresetForLed
        {
            get
            {
                PresetModelView preset = null;
                if (ProgrammingModel.ReferencePresetForLed != null)
                {
                    preset = ModelViewCache.GetModelView<PresetModelView>(ProgrammingModel.ReferencePresetForLed);
                }
                return preset;
            }
            // Null is ignored, so this property cannot clear the reference. A different preset
            // takes the link by assigning this programming model to itself through
            // Preset.AssignProgrammingModel; the domain property is not written here.
            set
            {
                if (value != null && this.ReferencePresetForLed != value)
                {
                    value.Preset.AssignProgrammingModel(this.ProgrammingModel);
                }
            }
        }

        // True only when three things hold: the stop option is present (non-null), the control
        // type is not RaiseLower, and at least one scene assigns an object whose control type
        // IsShadeControlType. The walk returns on the first match, so a button with one shade
        // among many zones qualifies.
        public bool CanStopQedShadesFromMoving
        {
            get
            {
                if (StopQedShadesIfMoving != null && LightingControlType != LightingControlType.RaiseLower)
                {
                    foreach (PresetContainerModelView presetContainer in PresetContainerModelViewCollection)
                    {
                        PresetModelView preset = presetContainer.Preset;
                        if (preset != null)
                        {
                            foreach (PresetAssignmentModelView presetAssignment in preset.PresetAssignmentModelViewCollection)
                            {
                                if (presetAssignment.AssignableObjectModelView != null
                                    && presetAssignment.AssignableObjectModelView.ControlType.IsShadeControlType())
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }

                return false;
            }
        }

        // Same walk as CanStopQedShadesFromMoving, but it tests IsShadeGroupControlType and has no
        // option or control-type gate. The value is computed on every read, so
        // UpdateIfPresetAssignmentExistWithShades must be called to refresh bindings.
        public bool DoesPresetAssignmentExistWithShades
        {
            get
            {
                foreach (PresetContainerModelView presetContainer in PresetContainerModelViewCollection)
                {
                    PresetModelView preset = presetContainer.Preset;

                    if (preset != null)
                    {
                        foreach (PresetAssignmentModelView presetAssignment in preset.PresetAssignmentModelViewCollection)
                        {
                            if (presetAssignment.AssignableObjectModelView != null
                                    && presetAssignment.AssignableObjectModelView.ControlType.IsShadeGroupControlType())
                            {
                                return true;
                            }
                        }
                    }
                }

                return false;
            }
        }

        public ObservableCollection<PresetContainerModelView> PresetContainerModelViewCollection
        {
            get { return presetContainerModelViewCollection; }
        }

        // Checks the model view's ObjectType tag, not ProgrammingModelType.
        public bool IsSimpleConditional
        {
            get { return this.ObjectType == ObjectType.ShortProgrammingModel; }
        }
        #endregion

        #region XAML Data Template Helpers

        // Four jog types. Each of them also appears in IsSingleSceneRaiseLower.
        public static bool IsJogRaiseLower(ProgrammingModelType progModelType)
        {
            return progModelType == ProgrammingModelType.BlindsJogRaiseLower ||
                    progModelType == ProgrammingModelType.HvacFanJogRaiseLower ||
                    progModelType == ProgrammingModelType.TemperatureJogRaiseLower ||
                    progModelType == ProgrammingModelType.SunnataHVACSetpointJogRaiseLower;
        }

        // Covers MasterRaiseLower, the handheld raise/lower type and the four jog types. The
        // SingleSceneRaiseLower value itself is not in this set; IsRaiseLower adds it.
        public static bool IsSingleSceneRaiseLower(ProgrammingModelType progModelType)
        {
            return progModelType == ProgrammingModelType.MasterRaiseLower ||
                    progModelType == ProgrammingModelType.SunnataRaiseLowerHandheld ||
                    progModelType == ProgrammingModelType.BlindsJogRaiseLower ||
                    progModelType == ProgrammingModelType.HvacFanJogRaiseLower ||
                    progModelType == ProgrammingModelType.TemperatureJogRaiseLower ||
                    progModelType == ProgrammingModelType.SunnataHVACSetpointJogRaiseLower;
        }

        // Union of SingleSceneRaiseLower, RaiseLower and every type that IsSingleSceneRaiseLower
        // accepts. For example, HvacFanJogRaiseLower passes all three helpers.
        public static bool IsRaiseLower(ProgrammingModelType progModelType)
        {
            return progModelType == ProgrammingModelType.SingleSceneRaiseLower ||
                    progModelType == ProgrammingModelType.RaiseLower ||
                    IsSingleSceneRaiseLower(progModelType);
        }

        #endregion

        public bool IsProgrammedToButton
        {
            get { return IsProgrammedToAButton(); }
        }

        // Only SingleAction and AdvancedToggle models carry a held button action; every other type
        // reads Invalid. The setter compares first and writes through SetHeldButtonActionType,
        // which also ignores the other types.
        public HeldButtonActionType HeldButtonAction
        {
            get
            {
                switch (this.ProgrammingModelType)
                {
                    case ProgrammingModelType.SingleActionProgrammingModel:
                        return (this.ProgrammingModel as SingleActionProgrammingModel).HeldButtonAction;
                    case ProgrammingModelType.AdvancedToggleProgrammingModel:
                        return (this.ProgrammingModel as AdvancedToggleProgrammingModel).HeldButtonAction;
                }
                return HeldButtonActionType.Invalid;
            }
            set
            {
                if (HeldButtonAction != value)
                {
                    SetHeldButtonActionType(value);
                }
            }
        }
        // True when the domain model allows a held action and one other than Invalid is chosen.
        // ResetCycleDim uses this to decide whether to undo it.
        public bool IsHeldButtonActionSelected => this.ProgrammingModel.IsHeldButtonActionAllowed && this.HeldButtonAction != HeldButtonActionType.Invalid;

        // Treats a null AllowDoubleTap as off.
        public bool IsAllowDoubleTapEnabled => this.AllowDoubleTap.GetValueOrDefault();

        // Builds a fresh dictionary on each read. Only its AdvancedToggle list is the same
        // instance across reads.
        public static Dictionary<ProgrammingModelType, ObservableCollection<KeyValuePair<ProgrammingModelType, LightingControlType>>> ProgrammingTypeToLightControlTypes => InitializeLightControlTypeCollection();
        // Recomputed on each read from the device and programming type; see
        // GetLedLogicTypeCollection.
        public ObservableCollection<LedLogic> LedLogics => GetLedLogicTypeCollection();

        public bool IsStopShadeIfMovingSupported => ProgrammingModel.IsStopShadeIfMovingSupported;
        public bool IsParentVoiceCommandKeypad => ProgrammingModel.IsParentVoiceCommandKeypad;

        // Empty when held actions are not allowed. Two kinds of button get four choices, including
        // Invalid so the user can clear the action: a button with IsSunnataLoadControllerButton,
        // and a button type passing IsGreatHOrnedOwlToggleButtonType while the feature flag is on.
        // Every other button gets only CycleDim.
        public List<HeldButtonActionType> HeldButtonActionTypes
        {
            get
            {
                if (!ProgrammingModel.IsHeldButtonActionAllowed)
                {
                    return [];
                }
                KeypadButtonModelView keypadButtonModelView = GetAncestorObject(ObjectType.Button) as KeypadButtonModelView;

                if (keypadButtonModelView != null &&
                    (keypadButtonModelView.IsSunnataLoadControllerButton ||
                     (keypadButtonModelView.PhysicalButtonType.IsGreatHOrnedOwlToggleButtonType() &&
                      FeatureFlagTypeExtentionMethods.IsFeatureFlagEnabled(FeatureFlagType.OCELOT_INGTEGRATION_QA_BUILD))))
                {
                    return [
                        HeldButtonActionType.Invalid, 
                        HeldButtonActionType.CycleDim,
                        HeldButtonActionType.StartNightModeIfOffASC3VoiceCommandOnLargeKeypad,
                        HeldButtonActionType.StartNightModeIfOffASC3VoiceCommandOnSmallKeypad
                    ];
                }
                return [
                    HeldButtonActionType.CycleDim,
                ];
            }
        }

        // True when the nearest control station device is in the Dimmer family or its device type
        // is GrafikTSlider. False when there is no device ancestor.
        bool IsDeviceADimmerOrGrafikTSlider
        {
            get
            {
                ControlStationDeviceModelView controlStationDeviceMV = this.GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDeviceModelView;
                return controlStationDeviceMV != null && (controlStationDeviceMV.DeviceFamilyType == DeviceFamily.Dimmer || controlStationDeviceMV.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.GrafikTSlider);
            }
        }

        // Slider check guarded against nulls. It is false when there is no device ancestor or the
        // device has no ControlStationDeviceInfo.
        public bool IsDeviceGrafikTSlider
        {
            get
            {
                bool isGrafikTSlider = false;
                ControlStationDeviceModelView controlStationDeviceMV = this.GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDeviceModelView;

                if (controlStationDeviceMV != null && controlStationDeviceMV.ModelInfo.ControlStationDeviceInfo != null)
                {
                    isGrafikTSlider = controlStationDeviceMV.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.GrafikTSlider;
                }

                return isGrafikTSlider;
            }
        }

        // False when there is no keypad button ancestor.
        public bool IsSunnataLoadControllerButtonProgrammingModel
            => (this.GetAncestorObject(ObjectType.Button) as KeypadButtonModelView)?.IsSunnataLoadControllerButton ?? false;


        // False when there is no control station device ancestor. Reset uses it to choose between
        // the button name and empty text.
        bool IsDeviceHomeownerKeypad
        {
            get
            {
                ControlStationDeviceModelView controlStationDeviceMV = this.GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDeviceModelView;
                return controlStationDeviceMV != null ? controlStationDeviceMV.IsHomeownerKeypad : false;
            }
        }
        // Requires a device with IsHWIDevice and more than one non-IR button. IR buttons are
        // excluded through IsIRButton.Value, which must not be null for any button. Example: two
        // regular buttons and one IR button count 2, so this is true and HoldTime writes go to
        // every button.
        public bool IsHWIKeypadWithMultipleButtonsSupportingHoldTime
        {
            get
            {
                bool IsHWIKeypad = false;
                ControlStationDeviceModelView controlStationDeviceView = GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDeviceModelView;
                if (controlStationDeviceView != null)
                {
                    IsHWIKeypad = controlStationDeviceView.IsHWIDevice && controlStationDeviceView.KeypadButtonModelViewCollection.Where(b => !b.IsIRButton.Value).Count() > 1;
                }
                return IsHWIKeypad;
            }
        }

        // Matches on the nearest device's DeviceClassType. It gates the special engraving paths in
        // Reset and CopyEngraving.
        public bool IsRadioRA2GrafikTHybridKeypad
        {
            get
            {
                ControlStationDeviceModelView controlStationDeviceView = GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDeviceModelView;
                return controlStationDeviceView != null && controlStationDeviceView.DeviceClassType == DeviceClass.RadioRa2GrafikT;
            }
            
        }

        // Returns the static array itself, so every caller shares the same four entries.
        public static float[] GetHWIHoldTimes()
        {
            return HWIHoldTimes;
        }

        #region BaseModelView Implementation

        // Base handling runs first. Then the hold or double-tap slots are brought in line with the
        // new flag value; other property names need no slot change.
        protected override void DomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.DomainObject_PropertyChanged(sender, e);
            switch (e.PropertyName)
            {
                case nameof(AllowHold):
                    AddOrRemoveHoldPresetContainer();
                    break;
                case nameof(AllowDoubleTap):
                    AddOrRemoveDoubleTapPresetContainer();
                    break;
            }
        }

        #endregion

        // Only SingleAction and Toggle accept a global preset. For any other type this call has no
        // effect, including AdvancedToggle, which RemoveGlobalPreset does handle.
        public void AddGlobalPreset(PresetModelView presetModelView)
        {
            switch (ProgrammingModelType)
            {
                case ProgrammingModelType.SingleActionProgrammingModel:
                    ((this.ProgrammingModel as SingleActionProgrammingModel) as SingleActionProgrammingModel).AddGlobalPreset(presetModelView.Preset);
                    break;
                case ProgrammingModelType.ToggleProgrammingModel:
                    ((this.ProgrammingModel as ToggleProgrammingModel) as ToggleProgrammingModel).AddGlobalPreset(presetModelView.Preset);
                    break;
            }
        }

        // AdvancedToggle holds separate global on and off presets, so both are removed. Types not
        // listed are left alone.
        public void RemoveGlobalPreset()
        {   
            switch (ProgrammingModelType)
            {
                case ProgrammingModelType.SingleActionProgrammingModel:
                    ((this.ProgrammingModel as SingleActionProgrammingModel) as SingleActionProgrammingModel).RemoveGlobalPreset();
                    break;
                case ProgrammingModelType.ToggleProgrammingModel:
                    ((this.ProgrammingModel as ToggleProgrammingModel) as ToggleProgrammingModel).RemoveGlobalPreset();
                    break;
                case ProgrammingModelType.AdvancedToggleProgrammingModel:
                    ((this.ProgrammingModel as AdvancedToggleProgrammingModel) as AdvancedToggleProgrammingModel).RemoveGlobalOnPreset();
                    ((this.ProgrammingModel as AdvancedToggleProgrammingModel) as AdvancedToggleProgrammingModel).RemoveGlobalOffPreset();
                    break;
            }
        }

        // Detaches a shared scene from one slot by clearing its Preset. The shared preset's own
        // assignments are not touched here.
        public static void RemoveSharedPreset(PresetContainerModelView presetContainerMV)
        {
            presetContainerMV.Preset = null;
        }

        // First slot in list order whose Preset is set. Returns null when the list is empty or
        // every slot is unfilled.
        public PresetContainerModelView FirstPresetContainer
        {
            get
            {
                if (PresetContainerModelViewCollection.Count > 0)
                {
                    foreach (PresetContainerModelView presetContainer in PresetContainerModelViewCollection)
                    {
                        if (presetContainer.Preset != null)
                        {
                            return presetContainer;
                        }
                    }
                }

                return null;
            }
        }

        // Preset of FirstPresetContainer, or null when there is none.
        public PresetModelView FirstPreset
        {
            get
            {
                var pc = FirstPresetContainer;
                if (pc != null)
                {
                    return pc.Preset;
                }
                return null;
            }
        }

        // Returns a button to the unprogrammed state, in this order: global presets are removed,
        // then engraving is cleared (when asked), then every slot's assignments, and last the LED,
        // shade-stop and double-tap options. Only the first engraving position is touched.
        public void Reset(bool isResetEngraving)
        {
            RemoveGlobalPreset();

            // Null when the parent is not a keypad button. Contact closure inputs take the branch
            // further down.
            KeypadButtonModelView kbmv = ParentModelView as KeypadButtonModelView;
            if (isResetEngraving)
            {
                if (kbmv != null  && kbmv.FirstEngravingPositionModelView != null)
                {
                    // On the hybrid keypad, the button's engraving option is set to None while
                    // text, second text and icon are cleared, then restored. The button keeps its
                    // option but its fields end up empty.
                    if(IsRadioRA2GrafikTHybridKeypad)
                    {
                        ButtonEngravingOption tempButtonEngravingOption = kbmv.ButtonEngravingOption; 
                        kbmv.ButtonEngravingOption = ButtonEngravingOption.None;
                        kbmv.FirstEngravingPositionModelView.Text = string.Empty;
                        kbmv.FirstEngravingPositionModelView.Text2 = string.Empty;
                        kbmv.FirstEngravingPositionModelView.IconCharacter = EmptyIconCharacter;
                        kbmv.ButtonEngravingOption = tempButtonEngravingOption;
                    }
                    else
                    {
                        // A button that supports alias text gets its alias back as the engraving.
                        // Other buttons get the button name on a homeowner keypad and empty text
                        // elsewhere, with the icon cleared in both cases.
                        if (kbmv.IsAliasTextSupported)
                        {
                            kbmv.FirstEngravingPositionModelView.Text = kbmv.AliasText;
                        }
                        else
                        {
                            kbmv.FirstEngravingPositionModelView.Text = IsDeviceHomeownerKeypad ? kbmv.Name :  string.Empty;
                            kbmv.FirstEngravingPositionModelView.IconCharacter = EmptyIconCharacter;
                        }
                    }
                }
                else if (ParentModelView is ContactClosureInputSensorConnectionModelView
                     && (ParentModelView as ContactClosureInputSensorConnectionModelView).FirstEngravingPositionModelView != null)
                {
                    (ParentModelView as ContactClosureInputSensorConnectionModelView).FirstEngravingPositionModelView.Text = string.Empty;
                }
            }

            // Index loop over the slots. A shared scene is first detached from its slot, then
            // Preset is read again, so DeleteAllPresetAssignments acts on whatever the slot holds
            // after the detach.
            for (int index = 0 ; index < PresetContainerModelViewCollection.Count ; index++)
            {
                PresetContainerModelView presetContainer = PresetContainerModelViewCollection[index];
                if (presetContainer.Preset != null)
                {
                    if (presetContainer.Preset.IsShared)
                    {
                        RemoveSharedPreset(presetContainer);
                    }
                    presetContainer.Preset.DeleteAllPresetAssignments();
                }
            }
            // These setters go through the model view properties, so StopQedShadesIfMoving
            // discards any exception from the domain model.
            UseReverseLedLogic = false;
            StopQedShadesIfMoving = false;

            // A null AllowDoubleTap is left null; only an existing flag is turned off.
            if (AllowDoubleTap != null)
            {
                AllowDoubleTap = false;
            }
        }

        // The parameterless reset always clears engraving as well. Subclasses may override it.
        public virtual void Reset()
        {
            Reset(true);
        }

        // Pairs slots by list index. Source slots beyond the target's count are skipped, and a
        // pair is copied only when both slots hold a preset. Example: with Press, Release and
        // DoubleTap slots in the source and two slots in the target, only indexes 0 and 1 are
        // copied. Options are copied after the scenes because CopyProgrammingModelProperties tests
        // the target's shade assignments.
        public void CopyPresetsFromProgrammingModelView(ProgrammingModelView programmingModelViewToCopy)
        {
            for (int index = 0; index < programmingModelViewToCopy.PresetContainerModelViewCollection.Count; index++)
            {
                if (index < this.PresetContainerModelViewCollection.Count)
                {
                    PresetModelView thisPreset = this.PresetContainerModelViewCollection[index].Preset;
                    PresetModelView otherPreset = programmingModelViewToCopy.PresetContainerModelViewCollection[index].Preset;

                    if (thisPreset != null && otherPreset != null)
                    {
                        // A global source scene is linked rather than copied, through
                        // AddGlobalPreset, which only SingleAction and Toggle targets accept.
                        if (otherPreset.IsGlobal)
                        {
                            this.AddGlobalPreset(otherPreset);
                        }
                        else
                        {
                            // When the target scene sits in an occupancy group,
                            // ExcludeUnaffectedCommandTypes is set from the group's EnableOnly
                            // mode before the assignments are copied.
                            OccupancyGroupModelView occupancyGroupModelView = thisPreset.ParentModelView.ParentModelView as OccupancyGroupModelView;
                            if (occupancyGroupModelView != null)
                            {
                                thisPreset.ExcludeUnaffectedCommandTypes = occupancyGroupModelView.OccupancyProgrammingType == OccupancyProgrammingType.EnableOnly;
                            }
                            thisPreset.CopyPresetAssignmentsFromPresetModelView(otherPreset);
                        }
                    }
                }
            }
            CopyProgrammingModelProperties(programmingModelViewToCopy);
        }

        // LED options and double tap are copied as they are. The shade-stop option is copied only
        // if the target now qualifies through CanStopQedShadesFromMoving, which looks at the
        // scenes just copied. Engraving comes last and may throw PreValidationException.
        private void CopyProgrammingModelProperties(ProgrammingModelView programmingModelViewToCopy)
        {
            this.LedLogic = programmingModelViewToCopy.LedLogic;
            this.UseReverseLedLogic = programmingModelViewToCopy.UseReverseLedLogic;

            if (this.CanStopQedShadesFromMoving)
            {
                this.StopQedShadesIfMoving = programmingModelViewToCopy.StopQedShadesIfMoving;
            }
            
            this.AllowDoubleTap = programmingModelViewToCopy.AllowDoubleTap;
            CopyEngraving(programmingModelViewToCopy);
        }

        // Copies the first engraving position from another keypad button, or from another contact
        // closure input; a keypad button paired with a contact closure input copies nothing. Any
        // exception raised inside is replaced by a PreValidationException carrying the
        // source-must-match-target message.
        public void CopyEngraving(ProgrammingModelView programmingModelViewToCopy)
        {
            try
            {
                if (ParentModelView is KeypadButtonModelView &&
                    programmingModelViewToCopy.ParentModelView is KeypadButtonModelView)
                {
                    KeypadButtonModelView kp = (KeypadButtonModelView)ParentModelView;
                    KeypadButtonModelView kpToCopy = (KeypadButtonModelView)programmingModelViewToCopy.ParentModelView;

                    if (kp.FirstEngravingPositionModelView != null &&
                        kpToCopy.FirstEngravingPositionModelView != null)
                    {
                        // The hybrid keypad uses CopyEngravingForGrafikTHybrid, which fits text
                        // and icon to the target's engraving option.
                        if(IsRadioRA2GrafikTHybridKeypad)
                        {
                            CopyEngravingForGrafikTHybrid(kp.FirstEngravingPositionModelView, kpToCopy.FirstEngravingPositionModelView);
                        }
                        else
                        {
                            DeviceModelViewBase parentDevice = kp.ParentModelView as DeviceModelViewBase;
                            // Devices of class SunnataScene skip both the alignment change and the
                            // icon copy and go straight to the text copy.
                            if (parentDevice != null &&
                                parentDevice.DeviceClassType != DeviceClass.SunnataScene)
                            {
                                // prepare for global text alignment
                                var parentControlStation = parentDevice.ParentModelView as ControlStationModelView;
                                // Every device in the same control station that is not yet
                                // engraved takes the source device's font alignment; devices
                                // already engraved keep theirs. The control station is read as the
                                // parent of the button's device.
                                var parentDeviceToCopyFrom = kpToCopy.GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDeviceModelView;
                                foreach (ControlStationDeviceModelView mv in parentControlStation.DeviceModelViewCollection)
                                {
                                    if (mv != null && parentDeviceToCopyFrom != null
                                        && !mv.IsEngraved && mv.EngravingStyleModelView.FontAlignment !=
                                        parentDeviceToCopyFrom.EngravingStyleModelView.FontAlignment)
                                    {
                                        mv.EngravingStyleModelView.FontAlignment =
                                            parentDeviceToCopyFrom.EngravingStyleModelView.FontAlignment;
                                    }
                                }
                                // Icons are copied only where the target position supports them.
                                if (kp.FirstEngravingPositionModelView.IsIconEngravingSupported)
                                {
                                    kp.FirstEngravingPositionModelView.IconCharacter =  kpToCopy.FirstEngravingPositionModelView.IconCharacter;
                                }
                            }
                            // Source text overwrites the target unless the target supports alias
                            // text and the source text is empty, so an empty source never wipes a
                            // button that can show its alias. Example: a target with alias support
                            // and an empty source text keeps its current text.
                            if (!kp.IsAliasTextSupported || !string.IsNullOrEmpty(kpToCopy.FirstEngravingPositionModelView.Text))
                            {
                                kp.FirstEngravingPositionModelView.Text =
                                kpToCopy.FirstEngravingPositionModelView.Text;
                            }
                        }
                    }
                }

                // Contact closure inputs copy only the first position's text, with no icon or
                // alignment handling.
                if (ParentModelView is ContactClosureInputSensorConnectionModelView &&
                    programmingModelViewToCopy.ParentModelView is ContactClosureInputSensorConnectionModelView &&
                    (ParentModelView as ContactClosureInputSensorConnectionModelView).FirstEngravingPositionModelView != null &&
                    (programmingModelViewToCopy.ParentModelView as ContactClosureInputSensorConnectionModelView).FirstEngravingPositionModelView != null)
                {
                    (ParentModelView as ContactClosureInputSensorConnectionModelView).FirstEngravingPositionModelView.Text =
                        (programmingModelViewToCopy.ParentModelView as ContactClosureInputSensorConnectionModelView).FirstEngravingPositionModelView.Text;
                }
            }
            catch
            {
                throw new PreValidationException(I18NStringKey.PreValidationMessage_SourceEngravingMatchTargetButtonType, BusinessRulesErrorCodeEnum.PreValidationFailed);
            }
        }

        // Clears the target first, keeping the engraving option it had before the clear, because
        // ClearEngraving sets it to None. SetButtonEngravingOption then recomputes the option from
        // the new content. If any step throws, only the saved option is put back, and a
        // PreValidationException is raised. Fields already cleared or written stay as they are.
        public static void CopyEngravingForGrafikTHybrid(EngravingPositionModelView targetEngravingPositionModelView, EngravingPositionModelView sourceEngravingPositionModelView)
        {
            ButtonEngravingOption prevBEOption = ButtonEngravingOption.None;

            prevBEOption = targetEngravingPositionModelView.ButtonEngravingOption;
            ClearEngraving(targetEngravingPositionModelView);

            try
            {
                // source button has both icon and text engraved
                if (sourceEngravingPositionModelView.HasIconEngraving && sourceEngravingPositionModelView.HasTextEngraving)
                {
                    // target button with text + icon capability
                    if (prevBEOption == ButtonEngravingOption.TextAndIcon)
                    {
                        // A TextAndIcon target takes both text lines while its icon stays empty.
                        targetEngravingPositionModelView.Text = sourceEngravingPositionModelView.Text;
                        targetEngravingPositionModelView.Text2 = sourceEngravingPositionModelView.Text2;
                        targetEngravingPositionModelView.IconCharacter = EmptyIconCharacter;
                    }
                    // target button with icon-only capability
                    else if (prevBEOption == ButtonEngravingOption.IconOnly)
                    {
                        // An IconOnly target takes the icon and empty text. When the source has
                        // both text and icon, a target with any other prior option stays fully
                        // cleared.
                        targetEngravingPositionModelView.IconCharacter = sourceEngravingPositionModelView.IconCharacter;
                        targetEngravingPositionModelView.Text = string.Empty;
                        targetEngravingPositionModelView.Text2 = string.Empty;
                    }
                }
                // source button has only text engraved or only icon engraved or no engraving
                else
                {
                    // A source with only text, only an icon or nothing is copied field by field,
                    // whatever the target's previous option was.
                    targetEngravingPositionModelView.Text = sourceEngravingPositionModelView.Text;
                    targetEngravingPositionModelView.Text2 = sourceEngravingPositionModelView.Text2;
                    targetEngravingPositionModelView.IconCharacter = sourceEngravingPositionModelView.IconCharacter;
                }
                // Derives the option from the fields just written, so the saved option is used
                // again only on failure.
                targetEngravingPositionModelView.SetButtonEngravingOption();
            }
            catch
            {
                targetEngravingPositionModelView.ButtonEngravingOption = prevBEOption;
                throw new PreValidationException(I18NStringKey.PreValidationMessage_SourceEngravingMatchTargetButtonType, BusinessRulesErrorCodeEnum.PreValidationFailed);
            }
        }

        // Sets the option to None before blanking text, second text and icon. Callers that need
        // the previous option must read it first.
        public static void ClearEngraving(EngravingPositionModelView targetEngravingPositionModelView)
        {
            targetEngravingPositionModelView.ButtonEngravingOption = ButtonEngravingOption.None;
            targetEngravingPositionModelView.Text = string.Empty;
            targetEngravingPositionModelView.Text2 = string.Empty;
            targetEngravingPositionModelView.IconCharacter = EmptyIconCharacter;
        }

        // Decides AllowHold from the button's context; in each list the first matching rule wins.
        // For SingleAction, hold is turned off when IsRFPico is true, on a single-preset button,
        // under a fan master profile or fixture, with a hold-to-dim action, or under an
        // IsRadioRa3Product configuration. Otherwise hold is turned on, but only under a keypad
        // button. If no rule matches, AllowHold is left as it was.
        public void SetAllowHoldForProgrammingModelType()
        {
            ControlStationDeviceModelView controlStationDeviceMV = GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDeviceModelView;
            KeypadButtonModelView keypadButton = GetAncestorObject(ObjectType.Button) as KeypadButtonModelView;
            switch (ProgrammingModelType)
            {
                case ProgrammingModelType.SingleActionProgrammingModel:
                    if (controlStationDeviceMV != null && controlStationDeviceMV.IsRFPico)
                    {
                        this.AllowHold = false;
                    }
                    else if (keypadButton != null && keypadButton.IsSinglePresetKeypadButton)
                    {
                        this.AllowHold = false;
                    }
                    else if (GetAncestorObject(ObjectType.FanMasterLevelControlProfile) != null
                            || GetAncestorObject(ObjectType.Fixture) != null)
                    {
                        this.AllowHold = false;
                    }
                    else if (HeldButtonAction.IsHoldToDimAction())
                    {
                        this.AllowHold = false;
                    }                    
                    else if (GulliverConfiguration.Instance.ProductType.IsRadioRa3Product())
                    {
                        this.AllowHold = false;
                    }
                    else if (GetAncestorObject(ObjectType.Button) != null)
                    {
                        this.AllowHold = true;
                    }
                    break;
                // AdvancedToggle uses the same order but tests IR buttons instead of single-preset
                // buttons, and it does not test for a fixture ancestor. Other programming types
                // are not changed.
                case ProgrammingModelType.AdvancedToggleProgrammingModel:
                    if (controlStationDeviceMV != null && controlStationDeviceMV.IsRFPico)
                    {
                        this.AllowHold = false;
                    }
                    else if (GetAncestorObject(ObjectType.FanMasterLevelControlProfile) != null)
                    {
                        this.AllowHold = false;
                    }
                    else if (keypadButton != null && keypadButton.IsIRButton.GetValueOrDefault())
                    {
                        this.AllowHold = false;
                    }
                    else if (HeldButtonAction.IsHoldToDimAction())
                    {
                        this.AllowHold = false;
                    }
                    else if (GulliverConfiguration.Instance.ProductType.IsRadioRa3Product())
                    {
                        this.AllowHold = false;
                    }
                    else if (GetAncestorObject(ObjectType.Button) != null)
                    {
                        this.AllowHold = true;
                    }
                    break;
            }
        }

        // Only the four pressable types take the value; raise/lower and conditional types ignore
        // it. The default argument turns double tap on.
        public void SetAllowDoubleTapForProgrammingModelType(bool allowDoubleTap = true)
        {
            switch (ProgrammingModelType)
            {
                case ProgrammingModelType.SingleActionProgrammingModel:
                case ProgrammingModelType.ToggleProgrammingModel:
                case ProgrammingModelType.AdvancedToggleProgrammingModel:
                case ProgrammingModelType.DualActionProgrammingModel:
                    AllowDoubleTap = allowDoubleTap;
                    break;
            }
        }

        // Delegates to the domain model. ClearAllPresetAssignments and the AdvancedConditional
        // branch of ClearPresetAssignments skip their work when this is false.
        public bool IsProgrammed()
        {
            return (ProgrammingModel.IsProgrammed());
        }

        // Tells the editor how a change to one slot relates to shared scenes. If the slot's own
        // preset is shared, the result is PresetIsShared. Otherwise the press (or raise/lower)
        // slot may hold a shared scene while this slot cannot. In that case a complimentary slot
        // gives PresetModifiedForComplimentary, and a superset slot gives
        // PresetModifiedForSuperset when the object is already in the press scene. Everything else
        // gives PresetIsNotShared.
        public PresetModificationInfoType GetPresetModificationInfoType(PresetContainerModelView presetContainerModelView, AssignableObjectModelViewBase assignableObject, AssignObjectType assignableObjectType, bool isAddingNewPresetAssignment)
        {
            var presetModificationInfoType = PresetModificationInfoType.PresetIsNotShared;

            if (presetContainerModelView != null)
            {
                if (presetContainerModelView.Preset != null && presetContainerModelView.Preset.IsShared)
                {
                    presetModificationInfoType = PresetModificationInfoType.PresetIsShared;
                }
                else if (!presetContainerModelView.DoesPresetSupportsSharedScene)
                {
                    // When a press slot is found, it must hold a preset, because IsShared is read
                    // on it directly.
                    var pressPresetContainerMV = GetPressPresetContainerModelView();
                    if (pressPresetContainerMV != null && pressPresetContainerMV.Preset.IsShared)
                    {
                        if (presetContainerModelView.IsComplimentaryPreset)
                        {
                            presetModificationInfoType = PresetModificationInfoType.PresetModifiedForComplimentary;
                        }
                        else if (presetContainerModelView.IsSupersetPreset)
                        {
                            // Source unit groups always count as superset edits. For other
                            // objects, a new assignment never counts. An edit of an existing one
                            // counts only if the press scene already assigns that object, or, for
                            // an area, if any assignment exists under it. Example: adding a
                            // SingleZone to a superset slot leaves PresetIsNotShared, while
                            // editing that zone when the shared press scene already assigns it
                            // gives PresetModifiedForSuperset.
                            bool isSupersetPreset = false;

                            if (assignableObjectType == AssignObjectType.SourceUnitGroup)
                            {
                                isSupersetPreset = true;
                            }
                            else if(!isAddingNewPresetAssignment)
                            {
                                if (assignableObjectType == AssignObjectType.SingleZone ||
                                    assignableObjectType == AssignObjectType.ControlMode ||
                                    assignableObjectType == AssignObjectType.LoadisolationgroupundertheLoadDay_NightProfile ||
                                    assignableObjectType == AssignObjectType.LoadControllerSmartZone ||
                                    assignableObjectType == AssignObjectType.SourceUnitGroup)
                                {
                                    isSupersetPreset = (pressPresetContainerMV.Preset.GetPresetAssignment(assignableObject) != null);
                                }
                                else if (assignableObjectType == AssignObjectType.Area)
                                {
                                    isSupersetPreset = pressPresetContainerMV.IsPresetAssignmentExistUnderAreaModelView(assignableObject as AreaModelView);
                                }
                                else
                                {
                                    isSupersetPreset = (pressPresetContainerMV.Preset.GetPresetAssignment(assignableObject) != null);
                                }
                            }

                            if (isSupersetPreset)
                            {
                                presetModificationInfoType = PresetModificationInfoType.PresetModifiedForSuperset;
                            }
                        }
                    }
                }
            }

            return presetModificationInfoType;
        }

        // DoesPresetAssignmentExistWithShades has no backing field. Callers raise this after
        // changing assignments so that anything bound to it refreshes.
        public void UpdateIfPresetAssignmentExistWithShades()
        {
            RaisePropertyChangedEvent(nameof(DoesPresetAssignmentExistWithShades));
        }

        // Writes the held action on SingleAction or AdvancedToggle models only; other types ignore
        // it. It does not change AllowHold; SetAllowHoldForProgrammingModelType and ResetCycleDim
        // handle that.
        public void SetHeldButtonActionType(HeldButtonActionType heldButtonAction)
        {
            switch (ProgrammingModelType)
            {
                case ProgrammingModelType.SingleActionProgrammingModel:
                    (ProgrammingModel as SingleActionProgrammingModel).HeldButtonAction = heldButtonAction;
                    break;
                case ProgrammingModelType.AdvancedToggleProgrammingModel:
                    (ProgrammingModel as AdvancedToggleProgrammingModel).HeldButtonAction = heldButtonAction;
                    break;
            }
        }

        // First slot of type HoldPreset, or null. The slot exists only when it was added at
        // initialization or when AllowHold turned true.
        public PresetContainerModelView  HoldPresetContainerModelView
        {
            get
            {
                if(PresetContainerModelViewCollection.Count > 0)
                {
                    return PresetContainerModelViewCollection.FirstOrDefault(preset => preset.PresetType == PresetType.HoldPreset);
                }

                return null;
            }
        }

        // Empties scenes without removing the slots. For a SimpleConditional, each conditional
        // state's own programming model view is cleared and has double tap and cycle dim reset.
        // For an AdvancedConditional that is programmed, child scenes lose their assignments and
        // triggers lose their actions, with no option reset. Every other type clears its own slots
        // and resets both options.
        public void ClearPresetAssignments()
        {
            switch (ProgrammingModelType)
            {
                case ProgrammingModelType.SimpleConditionalProgrammingModel:
                    // The cast relies on the SimpleConditional type being backed by a
                    // SimpleConditionalProgrammingModelView instance; the AdvancedConditional
                    // branch relies on the same for its own class.
                    SimpleConditionalProgrammingModelView simpleConditionalProgrammingModelView = this as SimpleConditionalProgrammingModelView;
                    foreach (ConditionalStateModelView conditionalState in simpleConditionalProgrammingModelView.ConditionalStateModelViewCollection)
                    {
                        if (conditionalState.ProgrammingModelView != null)
                        {
                            conditionalState.ProgrammingModelView.ClearAllPresetAssignments();
                            ResetAllowDoubleTap(conditionalState.ProgrammingModelView);
                            ResetCycleDim(conditionalState.ProgrammingModelView);
                        }
                    }
                    break;
                case ProgrammingModelType.AdvancedConditionalProgramModel:
                    AdvancedConditionalProgrammingModelView advancedConditionalProgrammingModelView = this as AdvancedConditionalProgrammingModelView;
                    if(advancedConditionalProgrammingModelView.IsProgrammed())
                    { 
                        foreach (PresetModelView preset in advancedConditionalProgrammingModelView.ChildSceneCollection)
                        {
                            preset.DeleteAllPresetAssignments();
                        }

                        foreach (TriggerModelView trigger in advancedConditionalProgrammingModelView.TriggerModelViewCollection)
                        {
                            trigger.ClearAllActionModelViews();
                        }
                    }
                    break;
                default:
                    ClearAllPresetAssignments();
                    ResetAllowDoubleTap(this);
                    ResetCycleDim(this);
                    break;
            }
        }

        // False whenever no project is open, before the programming model is consulted.
        public bool IsProgrammedToAButton()
        {
            return (!ProjectModelView.IsProjectNull                             // This line is used when Project is not opened
                 && this.ProgrammingModel != null
                 && this.ProgrammingModel.IsProgrammedToAButton());
        }

        // Meant to run before the occupancy programming type changes. When the group is currently
        // Full, the first PressPreset slot is checked: a shared scene there is detached, while a
        // local one is kept and the search stops. Requires an OccupancyGroup ancestor.
        public virtual void RemovePresetBeforeOccupancyProgrammingTypeChanged()
        {
            if ((this.GetAncestorObject(ObjectType.OccupancyGroup) as OccupancyGroupModelView).OccupancyProgrammingType == OccupancyProgrammingType.Full)
            {
                foreach (PresetContainerModelView presetContainerModelView in this.PresetContainerModelViewCollection)
                {
                    if (presetContainerModelView.PresetType == PresetType.PressPreset)
                    {
                        if (presetContainerModelView.Preset.IsShared)
                        {
                            presetContainerModelView.Preset = null;
                            return;
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }
        }

        // Runs after the type changes and mirrors InitializeDualActionProgrammingModel. EnableOnly
        // removes the PressPreset slot after unhooking its handlers; any other type inserts a
        // press slot at index 0 if none exists, which requires a DualActionProgrammingModel.
        // Returning right after Remove ends the loop before the changed collection is enumerated
        // again.
        public virtual void SetPresetContainersAfterOccupancyProgrammingTypeChanged()
        {
            if ((this.GetAncestorObject(ObjectType.OccupancyGroup) as OccupancyGroupModelView).OccupancyProgrammingType == OccupancyProgrammingType.EnableOnly)
            {
                foreach (PresetContainerModelView presetContainerModelView in this.PresetContainerModelViewCollection)
                {
                    if(presetContainerModelView.PresetType == PresetType.PressPreset)
                    {
                        presetContainerModelView.RemoveHandlers();
                        this.PresetContainerModelViewCollection.Remove(presetContainerModelView);
                        return;
                    }
                }
            }
            else
            {
                if (!this.presetContainerModelViewCollection.Any(presetContainer => presetContainer.PresetType == PresetType.PressPreset))
                {
                    PresetContainerModelView pressPresetContainerModelView = new PresetContainerModelView((this.ProgrammingModel as DualActionProgrammingModel).PressPresetContainer, this, PresetType.PressPreset);
                    this.presetContainerModelViewCollection.Insert(0,pressPresetContainerModelView);
                    return;
                }
            }
        }

        // Checks only the object's control type against the domain model's rules.
        public bool IsAssignableObjectSupported(AssignableObjectModelViewBase assignableObjectModelView)
        {
            return this.ProgrammingModel.IsControlTypeCompatibleWithProgrammingModel(assignableObjectModelView.ControlType);
        }

        #region Private Supporting Methods

        // Base setup runs first so that ProgrammingModel is available. The slot list is then
        // created and filled, so it is never null once initialization has run.
        protected override void InitializeMyself(DomainObjectBase domainObject)
        {
            base.InitializeMyself(domainObject);

            presetContainerModelViewCollection = new ObservableCollection<PresetContainerModelView>();

            InitializePresetContainerModelViewcollection();
        }

        // Clears and rebuilds the slots for the current type. Types without a case here, such as
        // RaiseLower, SingleSceneRaiseLower and the conditionals, end up with no slots.
        private void InitializePresetContainerModelViewcollection()
        {
            PresetContainerModelViewCollection.Clear();
            switch (ProgrammingModelType)
            {
                case ProgrammingModelType.SingleActionProgrammingModel:
                    InitializeSingleActionProgrammingModel();
                    break;
                case ProgrammingModelType.ToggleProgrammingModel:
                    InitializeToggleProgrammingModel();
                    break;
                case ProgrammingModelType.AdvancedToggleProgrammingModel:
                    InitializeAdvanceToggleProgrammingModel();
                    break;
                // Jog and handheld types have a single scene slot. These three label it
                // LowerPreset, and the next three label it RaisePreset.
                case ProgrammingModelType.SunnataRaiseLowerHandheld:
                case ProgrammingModelType.BlindsJogRaiseLower:
                case ProgrammingModelType.TemperatureJogRaiseLower:
                    InitializeSingleSceneRaiseProgrammingModel(PresetType.LowerPreset);
                    break;
                case ProgrammingModelType.MasterRaiseLower:
                case ProgrammingModelType.HvacFanJogRaiseLower:
                case ProgrammingModelType.SunnataHVACSetpointJogRaiseLower:
                    InitializeSingleSceneRaiseProgrammingModel(PresetType.RaisePreset);
                    break;
                case ProgrammingModelType.DualActionProgrammingModel:
                    InitializeDualActionProgrammingModel();
                    break;
                case ProgrammingModelType.SimpleDualActionProgrammingModel:
                    InitializeSimpleDualActionProgrammingModel();
                    break;
            }
        }

        // Always adds the main Preset slot, and IsRadioRa3Product configurations stop there.
        // Outside a fan master profile, single-preset buttons and IsRFPico devices also stop.
        // Otherwise a double-tap slot follows, and then a hold slot if hold is allowed and no held
        // action is set. Example: AllowDoubleTap false, AllowHold true and HeldButtonAction
        // Invalid give Preset, placeholder, Hold.
        private void InitializeSingleActionProgrammingModel()
        {
            var singleActionProgrammingModel = this.ProgrammingModel as SingleActionProgrammingModel;

            presetContainerModelViewCollection.Add(new PresetContainerModelView(singleActionProgrammingModel.PresetContainer, this, PresetType.Preset));

            if (GulliverConfiguration.Instance.ProductType.IsRadioRa3Product())
            {
                return;
            }

            if (this.GetAncestorObject(ObjectType.FanMasterLevelControlProfile) == null)
            {
                KeypadButtonModelView keypadButton = GetAncestorObject(ObjectType.Button) as KeypadButtonModelView;
                if (keypadButton != null && keypadButton.IsSinglePresetKeypadButton)
                {
                    return;
                }

                ControlStationDeviceModelView controlStationDeviceMV = GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDeviceModelView;
                if (controlStationDeviceMV != null && controlStationDeviceMV.IsRFPico)
                {
                    return;
                }

                // The double-tap slot is bound to the model when AllowDoubleTap is true, or is a
                // placeholder titled from AddAnotherHeader when false. AllowDoubleTap.Value throws
                // if the flag is null, so this path requires it to be set.
                if (AllowDoubleTap.Value == true)
                {
                    presetContainerModelViewCollection.Add(new PresetContainerModelView(singleActionProgrammingModel.DoubleTapPresetContainer, this, PresetType.DoubleTapPreset));
                }
                else
                {
                    presetContainerModelViewCollection.Add(new PresetContainerModelView(this, PresetType.DoubleTapPreset, modelInfoStringManager.GetString(I18NStringKey.AddAnotherHeader, null)));
                }

                // No hold slot is built while a held action is selected, even with AllowHold true.
                if (AllowHold.GetValueOrDefault() == true && HeldButtonAction == HeldButtonActionType.Invalid)
                {
                    presetContainerModelViewCollection.Add(new PresetContainerModelView(singleActionProgrammingModel.HoldPresetContainer, this, PresetType.HoldPreset));
                }
            }
        }

        // Adds the ON slot, then the OFF slot. After the same product and fan profile checks as
        // SingleAction, IR buttons and IsRFPico devices stop there. When IsDeviceGrafikT, the
        // double-tap placeholder is skipped, but a bound double-tap slot is still added when
        // AllowDoubleTap is true. The hold slot follows the SingleAction rule.
        private void InitializeAdvanceToggleProgrammingModel()
        {
            var advancedToggleProgrammingModel = this.ProgrammingModel as AdvancedToggleProgrammingModel;
            presetContainerModelViewCollection.Add(new PresetContainerModelView(advancedToggleProgrammingModel.OnLevelPresetContainer, this, PresetType.ONPreset));
            presetContainerModelViewCollection.Add(new PresetContainerModelView(advancedToggleProgrammingModel.OffLevelPresetContainer, this, PresetType.OFFPreset));

            if (GulliverConfiguration.Instance.ProductType.IsRadioRa3Product())
            {
                return;
            }

            if (this.GetAncestorObject(ObjectType.FanMasterLevelControlProfile) == null)
            {
                if (this.GetAncestorObject(ObjectType.Button) != null && (this.GetAncestorObject(ObjectType.Button) as KeypadButtonModelView).IsIRButton.GetValueOrDefault())
                {
                    return;
                }

                ControlStationDeviceModelView controlStationDeviceMV = GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDeviceModelView;
                if (controlStationDeviceMV != null && controlStationDeviceMV.IsRFPico)
                {
                    return;
                }

                if (AllowDoubleTap.Value == true)
                {
                    presetContainerModelViewCollection.Add(new PresetContainerModelView(advancedToggleProgrammingModel.DoubleTapPresetContainer, this, PresetType.DoubleTapPreset));
                }
                else if (!this.ProgrammingModel.IsDeviceGrafikT)
                {
                    presetContainerModelViewCollection.Add(new PresetContainerModelView(this, PresetType.DoubleTapPreset, modelInfoStringManager.GetString(I18NStringKey.AddAnotherHeader, null)));
                }
                if (AllowHold.GetValueOrDefault() == true && HeldButtonAction == HeldButtonActionType.Invalid)
                {
                    presetContainerModelViewCollection.Add(new PresetContainerModelView(advancedToggleProgrammingModel.HoldPresetContainer, this, PresetType.HoldPreset));
                }
            }
        }

        // One Preset slot plus a double-tap slot or placeholder. IR buttons, fan master profiles
        // and IsRadioRa3Product configurations get no double tap, and Toggle never gets a hold
        // slot here.
        private void InitializeToggleProgrammingModel()
        {
            var toggleProgrammingModel = this.ProgrammingModel as ToggleProgrammingModel;
            presetContainerModelViewCollection.Add(new PresetContainerModelView(toggleProgrammingModel.PresetContainer, this, PresetType.Preset));

            if (GulliverConfiguration.Instance.ProductType.IsRadioRa3Product())
            {
                return;
            }
            if (this.GetAncestorObject(ObjectType.FanMasterLevelControlProfile) == null)
            {
                if (this.GetAncestorObject(ObjectType.Button) != null && (this.GetAncestorObject(ObjectType.Button) as KeypadButtonModelView).IsIRButton.GetValueOrDefault())
                {
                    return;
                }

                if (AllowDoubleTap.Value == true)
                {
                    presetContainerModelViewCollection.Add(new PresetContainerModelView(toggleProgrammingModel.DoubleTapPresetContainer, this, PresetType.DoubleTapPreset));
                }
                else
                {
                    presetContainerModelViewCollection.Add(new PresetContainerModelView(this, PresetType.DoubleTapPreset, modelInfoStringManager.GetString(I18NStringKey.AddAnotherHeader, null)));
                }
            }
        }

        // The press slot exists only outside an occupancy group or in a Full one, while the
        // release slot always exists. Double tap is offered only outside an occupancy group, a fan
        // master, tint accumulator or quick shade profile, and not on a voice command keypad.
        // Example: a dual action in an EnableOnly group gets only the Release slot.
        private void InitializeDualActionProgrammingModel()
        {
            var dualActionProgrammingModel = this.ProgrammingModel as DualActionProgrammingModel;

            OccupancyGroupModelView occupancyGroupMV = this.GetAncestorObject(ObjectType.OccupancyGroup) as OccupancyGroupModelView;
            if (occupancyGroupMV == null || occupancyGroupMV.OccupancyProgrammingType == OccupancyProgrammingType.Full)
            {
                presetContainerModelViewCollection.Add(new PresetContainerModelView(dualActionProgrammingModel.PressPresetContainer, this, PresetType.PressPreset));
            }

            presetContainerModelViewCollection.Add(new PresetContainerModelView(dualActionProgrammingModel.ReleasePresetContainer, this, PresetType.ReleasePreset));


            if (GulliverConfiguration.Instance.ProductType.IsRadioRa3Product())
            {
                return;
            }

            if (this.GetAncestorObject(ObjectType.OccupancyGroup) == null
                && this.GetAncestorObject(ObjectType.FanMasterLevelControlProfile) == null
                && this.GetAncestorObject(ObjectType.TintAccumulatorProfile) == null
                && this.GetAncestorObject(ObjectType.QuickShadeProfile) == null
                && !IsParentVoiceCommandKeypad)
            {
                if (AllowDoubleTap.Value == true)
                {
                    presetContainerModelViewCollection.Add(new PresetContainerModelView(dualActionProgrammingModel.DoubleTapPresetContainer, this, PresetType.DoubleTapPreset));
                }
                else
                {
                    presetContainerModelViewCollection.Add(new PresetContainerModelView(this, PresetType.DoubleTapPreset, modelInfoStringManager.GetString(I18NStringKey.AddAnotherHeader, null)));
                }
            }
        }

        // Press slot plus double tap outside fan master profiles. Unlike the other types, there is
        // no product-type check here.
        private void InitializeSimpleDualActionProgrammingModel()
        {
            var simpleDualActionProgrammingModel = this.ProgrammingModel as SimpleDualActionProgrammingModel;
            presetContainerModelViewCollection.Add(new PresetContainerModelView(simpleDualActionProgrammingModel.PressPresetContainer, this, PresetType.PressPreset));


            if (this.GetAncestorObject(ObjectType.FanMasterLevelControlProfile) == null)
            {
                if (AllowDoubleTap.Value == true)
                {
                    presetContainerModelViewCollection.Add(new PresetContainerModelView(simpleDualActionProgrammingModel.DoubleTapPresetContainer, this, PresetType.DoubleTapPreset));
                }
                else
                {
                    presetContainerModelViewCollection.Add(new PresetContainerModelView(this, PresetType.DoubleTapPreset, modelInfoStringManager.GetString(I18NStringKey.AddAnotherHeader, null)));
                }
            }
        }

        // The caller chooses the slot type; the container always comes from the model's single
        // PresetContainer.
        private void InitializeSingleSceneRaiseProgrammingModel(PresetType presetType)
        {
            var singleSceneRaiseLowerProgrammingModel = this.ProgrammingModel as SingleSceneRaiseLowerProgrammingModel;
            presetContainerModelViewCollection.Add(new PresetContainerModelView(singleSceneRaiseLowerProgrammingModel.PresetContainer, this, presetType));
        }

        // Runs when AllowHold changes. True appends a hold slot at the end for SingleAction or
        // AdvancedToggle; false removes the first HoldPreset slot after unhooking its handlers.
        // The break after Remove is needed because continuing to enumerate an ObservableCollection
        // after changing it throws. Reading AllowHold.Value requires the flag not to be null.
        private void AddOrRemoveHoldPresetContainer()
        {
            if (AllowHold.Value == true)
            {
                switch (this.ProgrammingModelType)
                {
                    case ProgrammingModelType.SingleActionProgrammingModel:
                        presetContainerModelViewCollection.Add(new PresetContainerModelView((ProgrammingModel as SingleActionProgrammingModel).HoldPresetContainer, this, PresetType.HoldPreset));
                        break;
                    case ProgrammingModelType.AdvancedToggleProgrammingModel:
                        presetContainerModelViewCollection.Add(new PresetContainerModelView((ProgrammingModel as AdvancedToggleProgrammingModel).HoldPresetContainer, this, PresetType.HoldPreset));
                        break;
                }
            }
            else
            {
                foreach (PresetContainerModelView presetContainerModelView in PresetContainerModelViewCollection)
                {
                    if (presetContainerModelView.PresetType == PresetType.HoldPreset)
                    {
                        presetContainerModelView.RemoveHandlers();
                        this.PresetContainerModelViewCollection.Remove(presetContainerModelView);
                        break;
                    }
                }
            }
        }

        // Runs when AllowDoubleTap changes. When the flag turns true, the existing double-tap slot
        // is rebound to the model's double-tap container for the current type. When it turns
        // false, nothing changes here, and no slot is added if none exists.
        private void AddOrRemoveDoubleTapPresetContainer()
        {
            if (AllowDoubleTap.Value == true)
            {
                foreach (var presetContainer in PresetContainerModelViewCollection)
                {
                    if (presetContainer.PresetType == PresetType.DoubleTapPreset)
                    {
                        switch (this.ProgrammingModelType)
                        {
                            case ProgrammingModelType.SingleActionProgrammingModel:
                                presetContainer.SetPresetContainer((ProgrammingModel as SingleActionProgrammingModel).DoubleTapPresetContainer);
                                break;
                            case ProgrammingModelType.ToggleProgrammingModel:
                                presetContainer.SetPresetContainer((ProgrammingModel as ToggleProgrammingModel).DoubleTapPresetContainer);
                                break;
                            case ProgrammingModelType.AdvancedToggleProgrammingModel:
                                presetContainer.SetPresetContainer((ProgrammingModel as AdvancedToggleProgrammingModel).DoubleTapPresetContainer);
                                break;
                            case ProgrammingModelType.DualActionProgrammingModel:
                                presetContainer.SetPresetContainer((ProgrammingModel as DualActionProgrammingModel).DoubleTapPresetContainer);
                                break;
                            case ProgrammingModelType.SimpleDualActionProgrammingModel:
                                presetContainer.SetPresetContainer((ProgrammingModel as SimpleDualActionProgrammingModel).DoubleTapPresetContainer);
                                break;
                        }
                        break;
                    }
                }
            }
        }

        // First slot whose type IsRaiseLowerOrPressOnPreset, or null.
        // GetPresetModificationInfoType compares other slots against it.
        private PresetContainerModelView GetPressPresetContainerModelView()
        {
            foreach (PresetContainerModelView presetContainerModelView in PresetContainerModelViewCollection)
            {
                if (presetContainerModelView.PresetType.IsRaiseLowerOrPressOnPreset())
                {
                    return presetContainerModelView;
                }
            }
            return null;
        }

        // Maps AdvancedToggle and Toggle each to a one-entry list pairing the type with OnOff. The
        // AdvancedToggle list is cached in a static field on first use; the Toggle list and the
        // dictionary are new on each call.
        private static Dictionary<ProgrammingModelType, ObservableCollection<KeyValuePair<ProgrammingModelType, LightingControlType>>> InitializeLightControlTypeCollection()
        {
            if (advancedToggleProgrammingType == null)
            {
                advancedToggleProgrammingType = new ObservableCollection<KeyValuePair<ProgrammingModelType, LightingControlType>>() 
                { new KeyValuePair<ProgrammingModelType, LightingControlType>(ProgrammingModelType.AdvancedToggleProgrammingModel, LightingControlType.OnOff) }; 
            }

            var toggleProgrammingType = new ObservableCollection<KeyValuePair<ProgrammingModelType, LightingControlType>>() 
                { new KeyValuePair<ProgrammingModelType, LightingControlType>(ProgrammingModelType.ToggleProgrammingModel, LightingControlType.OnOff) };
            

            return new Dictionary<ProgrammingModelType, ObservableCollection<KeyValuePair<ProgrammingModelType, LightingControlType>>>() 
            { 
                { ProgrammingModelType.AdvancedToggleProgrammingModel,advancedToggleProgrammingType}, 
                { ProgrammingModelType.ToggleProgrammingModel,toggleProgrammingType}
            };
        }

        // Builds a fresh list on each call. A GrafikT slider device or an
        // IsSunnataLoadControllerButtonProgrammingModel case offers only LoadIntensity; otherwise
        // the programming type decides. Types not listed, such as SimpleConditional, get an empty
        // list.
        ObservableCollection<LedLogic> GetLedLogicTypeCollection()
        {
            ObservableCollection<LedLogic> ledLogicCollection = new ObservableCollection<LedLogic>();

            if (IsDeviceGrafikTSlider || IsSunnataLoadControllerButtonProgrammingModel)
            {
                ledLogicCollection.Add(new LedLogic(LedLogicType.LoadIntensity));
            }
            else
            {
                switch (ProgrammingModelType)
                {
                    case ProgrammingModelType.SingleActionProgrammingModel:
                        // SingleAction under RaiseLower control gets the time clock choices; any
                        // other control type gets the tracking and fade choices below.
                        if (LightingControlType == LightingControlType.RaiseLower)
                        {
                            ledLogicCollection.Add(new LedLogic(LedLogicType.TimeClock_NightLight));
                            ledLogicCollection.Add(new LedLogic(LedLogicType.TimeClock));
                            ledLogicCollection.Add(new LedLogic(LedLogicType.TimeClock_FadeIntensity));
                            ledLogicCollection.Add(new LedLogic(LedLogicType.ThreePosFadeIntensity));
                            ledLogicCollection.Add(new LedLogic(LedLogicType.AillustratedCloa));
                        }
                        else
                        {
                            ledLogicCollection.Add(new LedLogic(LedLogicType.LightingTrack));
                            ledLogicCollection.Add(new LedLogic(LedLogicType.FadeIntensity));
                            ledLogicCollection.Add(new LedLogic(LedLogicType.NightLight));
                            ledLogicCollection.Add(new LedLogic(LedLogicType.ThreePosFadeIntensity));
                            ledLogicCollection.Add(new LedLogic(LedLogicType.AillustratedCloa));
                            ledLogicCollection.Add(new LedLogic(LedLogicType.LoadOnOff));
                        }
                        break;
                    // Toggle types lack ThreePosFadeIntensity but add LoadIntensity on a dimmer or
                    // slider device.
                    case ProgrammingModelType.ToggleProgrammingModel:
                    case ProgrammingModelType.AdvancedToggleProgrammingModel:
                        ledLogicCollection.Add(new LedLogic(LedLogicType.LightingTrack));
                        ledLogicCollection.Add(new LedLogic(LedLogicType.FadeIntensity));
                        ledLogicCollection.Add(new LedLogic(LedLogicType.NightLight));
                        ledLogicCollection.Add(new LedLogic(LedLogicType.AillustratedCloa));
                        ledLogicCollection.Add(new LedLogic(LedLogicType.LoadOnOff));

                        if (IsDeviceADimmerOrGrafikTSlider)
                            ledLogicCollection.Add(new LedLogic(LedLogicType.LoadIntensity));

                        break;
                    case ProgrammingModelType.DualActionProgrammingModel:
                    case ProgrammingModelType.SimpleDualActionProgrammingModel:
                    case ProgrammingModelType.AdvancedConditionalProgramModel:
                        ledLogicCollection.Add(new LedLogic(LedLogicType.LightingTrack));
                        ledLogicCollection.Add(new LedLogic(LedLogicType.FadeIntensity));
                        ledLogicCollection.Add(new LedLogic(LedLogicType.NightLight));
                        ledLogicCollection.Add(new LedLogic(LedLogicType.ThreePosFadeIntensity));
                        ledLogicCollection.Add(new LedLogic(LedLogicType.AillustratedCloa));
                        ledLogicCollection.Add(new LedLogic(LedLogicType.LoadOnOff));
                        break;
                    // All raise/lower families share the single ThreePosFadeIntensity choice.
                    case ProgrammingModelType.SingleSceneRaiseLower:
                    case ProgrammingModelType.RaiseLower:
                    case ProgrammingModelType.MasterRaiseLower:
                    case ProgrammingModelType.SunnataRaiseLowerHandheld:
                    case ProgrammingModelType.HvacFanJogRaiseLower:
                    case ProgrammingModelType.BlindsJogRaiseLower:
                    case ProgrammingModelType.SunnataHVACSetpointJogRaiseLower:
                    case ProgrammingModelType.TemperatureJogRaiseLower:
                        ledLogicCollection.Add(new LedLogic(LedLogicType.ThreePosFadeIntensity));
                        break;
                }
            }

            return ledLogicCollection;
        }

        // Does nothing unless the model is programmed. Each slot first runs
        // CreateLocalPresetIfShared; then the preset it holds after that, if any, loses all
        // assignments.
        private void ClearAllPresetAssignments()
        {
            if (this.IsProgrammed())
            {
                foreach (var presetContainer in this.PresetContainerModelViewCollection)
                {
                    presetContainer.CreateLocalPresetIfShared();
                    presetContainer.Preset?.DeleteAllPresetAssignments();
                }
            }
        }

        // Turns double tap off after clearing, except on a device in the Dimmer family. With no
        // device ancestor, it is turned off too.
        private static void ResetAllowDoubleTap(ProgrammingModelView programmingModelView)
        {
            if(programmingModelView.IsAllowDoubleTapEnabled)
            {
                var deviceMV = programmingModelView.GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDeviceModelView;
                if (deviceMV == null || deviceMV.ControlStationDeviceInfo.DeviceFamilyType != DeviceFamily.Dimmer)
                {
                    programmingModelView.AllowDoubleTap = false;
                }
            }
            
        }
        // Sets a chosen held action back to Invalid and makes AllowHold true. If the domain object
        // reports that change, the hold slot is appended through DomainObject_PropertyChanged.
        private static void ResetCycleDim(ProgrammingModelView programmingModelView)
        {
            if (programmingModelView.IsHeldButtonActionSelected)
            {
                programmingModelView.HeldButtonAction = HeldButtonActionType.Invalid;
                programmingModelView.AllowHold = true;
            }
        }

        // Adds this model's part of the where-programmed report to treeNode. A
        // ShortProgrammingModel forwards to its children. Other models either extend the node's
        // own text (fixture and fan device paths) or add one child node per reported scene.
        public override void TraverseWhereProgrammedTree(WhereProgrammedDisplayObject treeNode, WhereProgrammedDisplayObjectType displayObjectType)
        {
            if (this.ObjectType == ObjectType.ShortProgrammingModel)
            {
                // Outside a sensor event handler, the variable name is appended in parentheses, so
                // node text T becomes "T (V)" for a variable named V.
                bool isConditionalInFeature = GetAncestorObject(ObjectType.SensorModeManager) != null;

                if (!isConditionalInFeature)
                {
                    var defaultConditional = (this.ProgrammingModel as SimpleConditionalProgrammingModel);
                    treeNode.DisplayText += $" ({defaultConditional.Variable.Name})";
                }

                if (isConditionalInFeature)
                {
                    var manager = GetAncestorObject(ObjectType.SensorModeManager) as SensorEventHandlerModelView;
                    // Inside a sensor event handler, conditional states are reported in order of
                    // the low end of their variable state range. Elsewhere, children are reported
                    // in Index order.
                    ChildItemsForWhereProgrammed.OfType<ConditionalStateModelView>()
                                                .OrderBy(cs => cs.VariableState.GetLowEnd(manager))
                                                .ToList()
                                                .ForEach(childItem => (childItem).TraverseWhereProgrammedTree(treeNode, displayObjectType));

                }
                else
                {
                    ChildItemsForWhereProgrammed.OrderBy(i => i.Index)
                                                .ToList()
                                                .ForEach(childItem => (childItem).TraverseWhereProgrammedTree(treeNode, displayObjectType));
                }
            }
            else
            {
                // Keeps only the slots whose preset appears among this model's report children, in
                // slot order.
                var presetContainerModelViews = PresetContainerModelViewCollection.Where(presetContainer => ChildItemsForWhereProgrammed.Contains(presetContainer.Preset)).ToList();
                // Fixtures and fan device profiles get no child nodes. A single reported slot that
                // is not reported as a shared scene is folded into the node's own text. With a
                // chroma color, the first report item goes to the front of the node's items, the
                // text ends in "," and EndDisplayText closes the parenthesis. Example: scene text
                // S without color gives " (S)".
                if (GetAncestorObject(ObjectType.Fixture) != null || GetAncestorObject(ObjectType.PhantomFixture) != null || GetAncestorObject(ObjectType.FanDeviceLevelControlProfile) != null)
                {
                    if (presetContainerModelViews.Count == 1 && presetContainerModelViews[0].Preset.WhereProgrammedReportForSharedScene() == false)
                    {
                        bool isChromaZoneProgrammedForColorOnFirstPreset = IsChromaZoneProgrammedForColor(presetContainerModelViews[0]);
                        if (isChromaZoneProgrammedForColorOnFirstPreset)
                        {
                            // inserting the chromaZone colors at first
                            treeNode.ModelViewItems.Insert(0, presetContainerModelViews[0].Preset.ChildItemsForWhereProgrammed[0]);
                        }
                        SetEndDisplayTextIfRequired(treeNode, presetContainerModelViews[0]);
                        treeNode.DisplayText += $" ({presetContainerModelViews[0].Preset.WhereProgrammedDisplayString()}{GetClosingStringOfNode(isChromaZoneProgrammedForColorOnFirstPreset)}";
                    }
                }
                else
                {
                    // Single-scene raise/lower models report only the type's display string;
                    // nothing is added per scene.
                    if (this.ObjectType == ObjectType.SingleSceneRaiseLowerProgrammingModel)
                    {
                        treeNode.DisplayText += $" ({BelridorEnum.GetValueString(ProgrammingModelType, null)})";
                        return;
                    }
                    // RaiseLower control reports one fixed localized label and stops.
                    if (this.LightingControlType == LightingControlType.RaiseLower)
                    {
                        treeNode.DisplayText += $" ({BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TempRaiseLowerString, null)})";
                        return;
                    }

                    bool isConditional = GetAncestorObject(ObjectType.SensorModeManager) != null;
                    // Adds one child node per reported slot. Conditional models show "(S)". Other
                    // models show the slot's DefaultName followed by " (S)", or append only
                    // DefaultName when the scene is reported as a shared scene. With a chroma
                    // color, "," replaces ")" and the end text finishes the parenthesis.
                    foreach (PresetContainerModelView presetContainer in presetContainerModelViews)
                    {
                        var child = treeNode.AddChildNode();
                        bool isChromaZoneProgrammedForColor = IsChromaZoneProgrammedForColor(presetContainer);
                        if (isChromaZoneProgrammedForColor)
                        {
                            child.ModelViewItems.Add(presetContainer.Preset.ChildItemsForWhereProgrammed[0]);
                        }

                        if (isConditional)
                        {
                            child.DisplayText += $"({presetContainer.Preset.WhereProgrammedDisplayString()}{GetClosingStringOfNode(isChromaZoneProgrammedForColor)}";

                        }
                        else
                        {
                            if (presetContainer.Preset.WhereProgrammedReportForSharedScene())
                            {
                                child.DisplayText += $"{presetContainer.DefaultName}";
                            }
                            else
                            {
                                child.DisplayText = $"{presetContainer.DefaultName} ({presetContainer.Preset.WhereProgrammedDisplayString()}{GetClosingStringOfNode(isChromaZoneProgrammedForColor)}";
                            }
                        }

                        SetEndDisplayTextIfRequired(child, presetContainer);
                    }
                    // Outside fan level control profiles, the node text and children are
                    // reformatted with " {0}" for conditionals and "- {0}" otherwise.
                    if (this.GetAncestorObject(ObjectType.FanLevelControlProfile) == null)
                    {
                        treeNode.UpdateDisplayStringAndAdjustChildNodes(isConditional ? " {0}" : "- {0}");
                    }
                }
            }
        }

        private static bool IsEndDisplayTextRequired(PresetContainerModelView presetContainerModelView)
        {
            return IsChromaZoneProgrammedForColor(presetContainerModelView);
        }

        // Looks only at the first PresetAssignmentModelView among the report children. False when
        // there is none.
        private static bool IsChromaZoneProgrammedForColor(PresetContainerModelView presetContainerModelView)
        {
            var child = presetContainerModelView.Preset.ChildItemsForWhereProgrammed.OfType<PresetAssignmentModelView>().FirstOrDefault();
            return child != null && child.IsChromaZoneProgrammedForColor;
        }

        // A comma leaves the parenthesis open so that EndDisplayText can append the color and
        // close it.
        internal static string GetClosingStringOfNode(bool isChromaZoneProgrammedForColor)
        {
            return isChromaZoneProgrammedForColor ? "," : ")";
        }

        // For a chroma color scene, sets EndDisplayText to the color string plus ")". A shared
        // scene adds " - " and its name with another ")" when its parent is an
        // IRootAreaParentModelView, or " - " and its path without the root area otherwise.
        // Example: color C on a shared scene N under such a parent gives "C) - N)".
        private static void SetEndDisplayTextIfRequired(WhereProgrammedDisplayObject node, PresetContainerModelView presetContainer)
        {
            if (IsEndDisplayTextRequired(presetContainer))
            {
                var firstPresetAssignment = presetContainer.Preset.ChildItemsForWhereProgrammed.ElementAt(0) as PresetAssignmentModelView;
                node.EndDisplayText = $"{firstPresetAssignment.ChromaZoneDisplayString})";

                if (presetContainer.Preset.IsShared)
                {
                    if (presetContainer.Preset.ParentModelView is IRootAreaParentModelView)
                    {
                        node.EndDisplayText += $" - {presetContainer.Preset.Name})";
                    }
                    else
                    {
                        node.EndDisplayText += $" - {presetContainer.Preset.FullPathWithoutRootArea}";
                    }
                }
            }
        }
        #endregion
    }
}
