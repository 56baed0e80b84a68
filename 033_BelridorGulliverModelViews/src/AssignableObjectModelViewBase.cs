/*
 * Maps an assignable object's control type, which is read live from its domain object, to a
 * default load type and to the command and command-parameter types that programming screens use.
 * It also builds default parameter lists from the ControlTypeCommandTypeParameterTypeReference
 * tables. A stored load type of None means "follow the control-type default", so the defaults keep
 * tracking the control type until a real value is stored. At most one preset assignment is linked
 * at a time. Its setter swaps PropertyChanged subscriptions, reports a +1, -1 or 0 change through
 * UpdateActiveObjectCount, and the link clears itself when the assignment reports IsDeleted.
 * AreaModelView climbs parent model views to find the owning area, and the real-time methods gate
 * level changes and forward them to virtual hooks that subclasses fill in.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Derived model views supply UpdateActiveObjectCount and both UpdateLevelInRealTime overloads.
    /// The base versions are empty, so without overrides, linking a preset or pushing a real-time
    /// level has no effect beyond property notifications.
    /// </summary>
    public abstract class AssignableObjectModelViewBase : DomainControlModelViewBase
    {
        /// <summary>
        /// assignedLoadType holds the value of the load type assigned to the object
        /// </summary>
        protected AssignLoadType assignedLoadType = AssignLoadType.None;

        /// <summary>
        /// assignedContactClosureType holds the value of the load type assigned to the object
        /// </summary>
        private AssignLoadType assignedContactClosureType = AssignLoadType.None;
        // <summary>
        // assignedFanLoadType holds the value of the Fan Load Type
        // </summary>
        private AssignLoadType assignedFanLoadType = AssignLoadType.None;

        private const int MaxQSShadeLevel = 10000;
        private const int MaxLightLevel = 100;
        private const int MaxFanLevel = 100;
        /// <summary>
        /// Compared against each entry's DisplayValue in
        /// GetDefaultListOfParametersWithOutUnaffectedLevelValue to pick the entry to drop from the
        /// default list.
        /// </summary>
        private const int UnaffectedLevel = 65280;

        #region Constructors and Destructor

        /// <summary>
        /// Initializes a new instance of the AssignableObjectModelViewBase class.
        /// </summary>
        protected AssignableObjectModelViewBase() { }
        #endregion Constructors and Destructor

        #region Properties

        /// <summary>
        ///     Gets the DomainObject as IAssignableObject.
        /// </summary>
        public IAssignableObject AssignableObject => (IAssignableObject)DomainObject;

        /// <summary>
        ///     Gets the connected control type of the assignable object.
        /// </summary>
        public ControlType ControlType => AssignableObject.ControlType;

        /// <summary>
        ///     Gets or sets the associated preset assignment model view.
        /// </summary>
        private PresetAssignmentModelView associatedPresetAssignmentModelView;

        /// <summary>
        /// previousControlType Stores the previous controltype of Assignable Object
        /// </summary>
        private ControlType previousControlType;

        /// <summary>
        /// Plain storage with no change notification. Inside this class it is only written and read
        /// by CopyInternalState; it is virtual so subclasses can intercept reads and writes.
        /// </summary>
        internal virtual ControlType PreviousControlType
        {
            // Returns the stored value as set, with no fallback to the current ControlType.
            get { return this.previousControlType; }
            set { this.previousControlType = value; }
        }

        /// <summary>
        ///     Gets the type of security command to be executed.
        /// </summary>
        public AssignmentCommandType SecurityLevelCommandType
        {
            get
            {
                // Each case has a twin in SecurityLevelCommandParameterType; for example, a Dimmer
                // gets SecurityOnOff here and SecurityOnOffParameter there. Add new control types
                // to both switches together. Unlisted types return Unknown rather than throwing.
                switch (this.ControlType)
                {
                    case ControlType.Dimmer:
                        return AssignmentCommandType.SecurityOnOff;
                    // KeypadButton and ButtonGroup share one command, and they share one parameter
                    // type in the twin getter as well.
                    case ControlType.KeypadButton:
                    case ControlType.ButtonGroup:
                        return AssignmentCommandType.SecurityOnOffButton;
                    case ControlType.Switch:
                        return AssignmentCommandType.SecurityOnOffSwitch;
                    case ControlType.ShadeOrBlind:
                        // Shades use the mute/unmute command in place of an on/off command.
                        return AssignmentCommandType.BlindUnmuteMute;
                    default:
                        return AssignmentCommandType.Unknown;
                }
            }
        }

        /// <summary>
        ///     Gets the type of security flash command to be executed.
        /// </summary>
        public AssignmentCommandType SecurityFlashCommandType
        {
            get
            {
                // Only dimmers and switches have a flash command. The same
                // Dimmer/DimmerFlashControl and Switch/SwitchFlashControl pairing is used when
                // flash entries are appended in GetDefaultListOfParameters(controlType,
                // isFlashCommandAdded) and in GetLevelCollectionForLockingCommand.
                switch (this.ControlType)
                {
                    case ControlType.Dimmer:
                        return AssignmentCommandType.DimmerFlashControl;
                    case ControlType.Switch:
                        return AssignmentCommandType.SwitchFlashControl;
                    default:
                        return AssignmentCommandType.Unknown;
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the load that is assigned on this object's assignment
        /// </summary>
        public virtual AssignLoadType AssignedLoadType
        {
            // The result can change without this property being set, because ControlType is read
            // from the domain object each time.
            get
            {
                // If the assigned Load type is not set, return the default assigned load
                // type values for the object
                if (this.assignedLoadType == AssignLoadType.None)
                {
                    // A stored None means no explicit choice, so the value follows the current
                    // control type. For example, a Dimmer reads Dimmer, the four daylight and
                    // colour-tuning types read LED, a fan speed control reads Fan, and any
                    // unlisted type reads None.
                    switch (this.ControlType)
                    {
                        case ControlType.Dimmer:
                            return AssignLoadType.Dimmer;
                        case ControlType.DimmingDaylight:
                        case ControlType.DimmingColorTuning:
                        case ControlType.DimmedDaylightCool:
                        case ControlType.DimmedDaylightWarm:
                            return AssignLoadType.LED;
                        case ControlType.Switch:
                        case ControlType.WallPhaseControlOrSwitch:
                            return AssignLoadType.RelayOnOff;
                        case ControlType.UnidimensionalRftElv:
                            return AssignLoadType.UnidimensionalElv;
                        case ControlType.UnidimensionalRftLed:
                            return AssignLoadType.UnidimensionalLed;
                        case ControlType.FanSpeedControlType:
                            return AssignLoadType.Fan;
                        case ControlType.InputOnlyGroupControl:
                            // InputOnlyGroupControl is the only type here defaulting to the
                            // pulse-output LED load.
                            return AssignLoadType.CrestronIntegrationPulseOutputLED;
                        default:
                            return AssignLoadType.None;
                    }
                }
                else
                {
                    // Once a non-None value is stored, it wins over the control-type default, even
                    // after the control type changes.
                    return assignedLoadType;
                }
            }
            set
            {
                // Compares with the stored field, not the getter. On a Dimmer with the field at
                // None, setting Dimmer stores it explicitly and raises a notification even though
                // the visible value stays Dimmer, and from then on the value no longer follows a
                // control-type change.
                if (this.assignedLoadType != value)
                {
                    // Assigning None puts the property back into default mode.
                    this.assignedLoadType = value;
                    this.OnPropertyChanged("AssignedLoadType");
                }
            }
        }

        /// <summary>
        /// This holds the reference of backlight intensity preset assignment model view associated with current object. This will 
        /// be used to update the real time values on the object.
        /// </summary>
        public virtual PresetAssignmentModelView AssociatedBacklightIntensityPresetAssignment { get; set; }

        /// <summary>
        /// This holds the reference of status led preset assignment model view associated with current object. This will 
        /// be used to update the real time values on the object.
        /// </summary>
        public virtual PresetAssignmentModelView AssociatedStatusIntensityPresetAssignment { get; set; }


        /// <summary>
        /// Gets or sets the type of the load that is assigned on this object's assignment
        /// </summary>
        public virtual AssignLoadType AssignedContactClosureType
        {
            get
            {
                // If the assigned Load type is not set, return the default assigned load type values for the object
                if (this.assignedContactClosureType == AssignLoadType.None)
                {
                    // Only the two contact-closure types have defaults. Every other type falls
                    // through to the stored field, which is still None here, so unlike
                    // AssignedLoadType there is no default branch.
                    switch (this.ControlType)
                    {
                        case ControlType.ContactClosure:
                            return AssignLoadType.GrafikEyeSceneRecall;
                        case ControlType.ContactClosureScene:
                            return AssignLoadType.VCRXSceneRecall;
                    }
                }
                // Reached both when a value is stored and when the control type has no default.
                return assignedContactClosureType;
            }
            set
            {
                // Same rule as AssignedLoadType: the check is against the field, so explicitly
                // setting the default value stores it and stops it from tracking the control type.
                if (this.assignedContactClosureType != value)
                {
                    this.assignedContactClosureType = value;
                    this.OnPropertyChanged("AssignedContactClosureType");
                }
            }
        }

        /// <summary>
        /// Gets or sets the fan load type of object's assignment
        /// </summary>
        public virtual AssignLoadType AssignedFanLoadType
        {
            get
            {
                // If the assigned fan load type is not set, return the default assigned load type values for the object
                if (this.assignedFanLoadType == AssignLoadType.None)
                {
                    // FanSpeedControl defaults to Fan here, just as in AssignedLoadType, so a fan
                    // speed control reports Fan through both properties until either is set.
                    // FanControlledStatusLedButton defaults to KeypadLed.
                    switch (this.ControlType)
                    {
                        case ControlType.FanSpeedControlType:
                            return AssignLoadType.Fan;
                        case ControlType.FanControlledStatusLedButton:
                            return AssignLoadType.KeypadLed;
                    }
                }
                // For any other control type with nothing stored, this returns None.
                return this.assignedFanLoadType;
            }
            set
            {
                // Storing a value, including the default, makes it explicit; assigning None
                // restores default mode.
                if (this.assignedFanLoadType != value)
                {
                    this.assignedFanLoadType = value;
                    this.OnPropertyChanged("AssignedFanLoadType");
                }
            }
        }

        /// <summary>
        ///     Gets the type of security command parameter to be executed.
        /// </summary>
        public AssignmentCommandParameterType SecurityLevelCommandParameterType
        {
            get
            {
                // Parameter-type twin of SecurityLevelCommandType: Dimmer, keypad buttons and
                // groups, Switch and ShadeOrBlind each map to the matching parameter type.
                // Anything else gives None rather than Unknown.
                switch (this.ControlType)
                {
                    case ControlType.Dimmer:
                        return AssignmentCommandParameterType.SecurityOnOffParameter;
                    case ControlType.KeypadButton:
                    case ControlType.ButtonGroup:
                        return AssignmentCommandParameterType.SecurityOnOffButton;
                    case ControlType.Switch:
                        return AssignmentCommandParameterType.SecurityOnOffSwitch;
                    case ControlType.ShadeOrBlind:
                        return AssignmentCommandParameterType.BlindUnmuteMute;
                    default:
                        return AssignmentCommandParameterType.None;
                }
            }
        }

        /// <summary>
        ///     Gets the type of security command parameter to be executed.
        /// </summary>
        public AssignmentCommandParameterType SecurityFlashCommandParameterType
        {
            get
            {
                // Pairs with SecurityFlashCommandType. Dimmer maps to SecurityFlashOnOff and
                // Switch to SecurityFlashOnOffButton; all others get None.
                switch (this.ControlType)
                {
                    case ControlType.Dimmer:
                        return AssignmentCommandParameterType.SecurityFlashOnOff;
                    case ControlType.Switch:
                        return AssignmentCommandParameterType.SecurityFlashOnOffButton;
                    default:
                        return AssignmentCommandParameterType.None;
                }
            }
        }

        /// <summary>
        ///     Gets the type of command parameter to be executed.
        /// </summary>
        public AssignmentCommandParameterType LevelCommandParameterType
        {
            get
            {
                // The result depends only on the control type and, for the keypad and HVAC family,
                // on the product type. The preset setter raises this name again so bindings
                // re-read it, and IsLevelCommandParameterReadOnly inspects whatever value this
                // returns. Unlisted types give None, while VariableSensor gives Unknown.
                switch (this.ControlType)
                {
                    case ControlType.ContactClosure:
                        return AssignmentCommandParameterType.ContactClosureOutputParameter;
                    case ControlType.ContactClosureScene:
                        return AssignmentCommandParameterType.ContactClosureScene;
                    case ControlType.Dimmer:
                    case ControlType.EcosystemSensor:
                    case ControlType.InputOnlyGroupControl:
                    case ControlType.StandardLed:
                    case ControlType.DimmingDaylight:
                    case ControlType.DimmingColorTuning:
                    case ControlType.DimmedDaylightCool:
                    case ControlType.DimmedDaylightWarm:
                        return AssignmentCommandParameterType.LevelParameter;
                    case ControlType.FanSpeedControlType:
                        return AssignmentCommandParameterType.FanSpeedOff;
                    case ControlType.FanControlledStatusLedButton:
                        return AssignmentCommandParameterType.OperationModeDisabled;
                    case ControlType.KeypadLed:
                    case ControlType.RelayOnOff:
                    case ControlType.LevelSelect:
                    case ControlType.Dsi:
                        // These four types share the plain level parameter; StatusLedButton
                        // further down maps to the same value.
                        return AssignmentCommandParameterType.SimpleLevelParameter;
                    case ControlType.KeypadButton:
                    case ControlType.ButtonGroup:
                    case ControlType.ShadeOrBlind:
                    case ControlType.ShadeGroup:
                        // Keypad buttons, button groups and single or grouped shades pick a value
                        // from a selection list rather than a level.
                        return AssignmentCommandParameterType.SimpleSelectionParameter;
                    case ControlType.Switch:
                    case ControlType.WallPhaseControlOrSwitch:
                        return AssignmentCommandParameterType.SimpleBinaryParameter;
                    case ControlType.UnidimensionalRftElv:
                    case ControlType.UnidimensionalRftLed:
                        return AssignmentCommandParameterType.UnidimensionalLevelParameter;
                    case ControlType.VariableSensor:
                        return AssignmentCommandParameterType.Unknown;
                    case ControlType.FanControlledStatusLedButtonOperationMode:
                    case ControlType.HvacStatusLed:
                    case ControlType.HvacSystemMode:
                    case ControlType.HvacTemperatureInput:
                    case ControlType.HvacFanSpeed:
                    case ControlType.HvacTargetSetPoint:
                    case ControlType.TouchScreen:
                    case ControlType.Keypad:
                    case ControlType.HybridKeypad:
                    case ControlType.WallKeypad:
                        // The product type is read from the global configuration on every call. A
                        // touch screen or keypad therefore gets LocalRemoteLockingFlashParameter
                        // when IsQuantumResiOrRadioRa3 holds and LockLevelParameter otherwise.
                        // GetLevelCollectionForLockingCommand skips its extra flash entries when
                        // handed the former.
                        return GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3()
                            ? AssignmentCommandParameterType.LocalRemoteLockingFlashParameter
                            : AssignmentCommandParameterType.LockLevelParameter;
                    case ControlType.SoftSheerShade:
                        return AssignmentCommandParameterType.HalfRaise;
                    case ControlType.StepBlindsGroup:
                    case ControlType.StepBlindsShade:
                        // Step blinds, single or grouped, use the step number as their level
                        // parameter, matching StepNumberParameterType.
                        return AssignmentCommandParameterType.StepNumber;
                    case ControlType.DimmerGroup:
                        return AssignmentCommandParameterType.IndividualControl;
                    case ControlType.HvacScheduleState:
                        return AssignmentCommandParameterType.HvacBooleanOff;
                    case ControlType.WallPhaseControl:
                        // WallPhaseControl gives SimpleOnOff here and also through
                        // WallStateParameterType.
                        return AssignmentCommandParameterType.SimpleOnOff;
                    case ControlType.WallPhaseControlWithFixedFading:
                        return AssignmentCommandParameterType.OnOFF;
                    case ControlType.StatusLedButton:
                        return AssignmentCommandParameterType.SimpleLevelParameter;
                    default:
                        return AssignmentCommandParameterType.None;
                }
            }
        }

        /// <summary>
        ///     Gets the type of fade command parameter to be executed.
        /// </summary>
        public AssignmentCommandParameterType FadeCommandParameterType => AssignmentCommandParameterType.FadeRateTime;

        /// <summary>
        ///     Gets the type of delay command parameter to be executed.
        /// </summary>
        public AssignmentCommandParameterType DelayCommandParameterType => AssignmentCommandParameterType.DelayRateTime;

        /// <summary>
        ///     Gets the type of assignment command for a preset.
        /// </summary>
        public AssignmentCommandType PresetAssignmentCommandType
        {
            get
            {
                // With no linked preset assignment, the command type comes from the
                // DefaultAssignableObjectValues singleton for the current control type. Once an
                // assignment is linked, its own AssignmentCommandType wins, even where the control
                // type would default to something else.
                return this.AssociatedPresetAssignmentModelView == null
           ? Singleton<DefaultAssignableObjectValues>.Instance.GetDefaultCommandType(this.ControlType)
           : this.AssociatedPresetAssignmentModelView.AssignmentCommandType;
            }
        }

        /// <summary>
        ///     Is Assignable Object TimeClock or Daylighting or LightSensor
        /// </summary>
        public AssignmentCommandParameterType TimeClockModeParameterType
        {
            get
            {
                // Only VariableSensor has a sensor-mode parameter. Every other type gets None, the
                // not-applicable result shared by the other single-purpose ...ParameterType
                // getters.
                if (this.ControlType == ControlType.VariableSensor)
                {
                    return AssignmentCommandParameterType.SensorMode;
                }
                return AssignmentCommandParameterType.None;
            }
        }

        /// <summary>
        /// Is Assignable Object wall phase control
        /// </summary>
        public AssignmentCommandParameterType WallStateParameterType
        {
            get
            {
                // Same value that LevelCommandParameterType gives for WallPhaseControl, exposed
                // separately. WallPhaseControlOrSwitch and WallPhaseControlWithFixedFading get
                // None here.
                if (this.ControlType == ControlType.WallPhaseControl)
                {
                    return AssignmentCommandParameterType.SimpleOnOff;
                }
                return AssignmentCommandParameterType.None;
            }
        }

        /// <summary>
        /// Is Assignable Object TouchScreen or radio ra3 keypad
        /// </summary>
        public AssignmentCommandParameterType LockStateParameterType
        {
            get
            {
                // defaultParameterType never changes. The result is LockLevelParameter when
                // IsControlTypeCanBeAssignable holds for the object's control type and None
                // otherwise; unlike LevelCommandParameterType, it does not vary with the product
                // type.
                AssignmentCommandParameterType defaultParameterType = AssignmentCommandParameterType.None;
                if (ControlType.IsControlTypeCanBeAssignable())
                {
                    return AssignmentCommandParameterType.LockLevelParameter;
                }
                return defaultParameterType;
            }
        }

        /// <summary>
        /// Is Assignable Object Dimmed Daylight Cool or Dimed Daylight Warm
        /// </summary>
        public AssignmentCommandParameterType TrimCommandParameterType
        {
            get
            {
                // TrimLevel applies only to the control types that IsDimmedDaylightControlType
                // accepts; all others get None.
                if (this.ControlType.IsDimmedDaylightControlType())
                {
                    return AssignmentCommandParameterType.TrimLevel;
                }
                return AssignmentCommandParameterType.None;
            }
        }

        /// <summary>
        /// Returns the Heat Set Point Parameter Type
        /// </summary>
        public AssignmentCommandParameterType HeatSetPointParameterType => ControlType == ControlType.HeatingVentilationAirConditioning ? AssignmentCommandParameterType.HeatSetPointLevel : AssignmentCommandParameterType.None;

        /// <summary>
        /// Returns the Cool Set Point Parameter Type
        /// </summary>
        public AssignmentCommandParameterType CoolSetPointParameterType => ControlType == ControlType.HeatingVentilationAirConditioning ? AssignmentCommandParameterType.CoolSetPointLevel : AssignmentCommandParameterType.None;

        /// <summary>
        /// Returns the Negative Delta Heat Cool Setpoint Parameter Type
        /// </summary>
        public AssignmentCommandParameterType NegativeDeltaParameterType => ControlType == ControlType.HeatingVentilationAirConditioning ? AssignmentCommandParameterType.NegativeDeltaValue : AssignmentCommandParameterType.None;

        /// <summary>
        /// Returns the Positive Delta Heat Cool Setpoint Parameter Type
        /// </summary>
        public AssignmentCommandParameterType PositiveDeltaParameterType => ControlType == ControlType.HeatingVentilationAirConditioning ? AssignmentCommandParameterType.PositiveDeltaValue : AssignmentCommandParameterType.None;

        /// <summary>
        /// Returns the Hvac Schedule State Parameter Type
        /// </summary>
        public AssignmentCommandParameterType HvacScheduleStateParameterType => ControlType == ControlType.HeatingVentilationAirConditioning ? AssignmentCommandParameterType.HvacScheduleState : AssignmentCommandParameterType.None;

        /// <summary>
        /// Returns the Adjust HeatCool Setpoints Parameter Type
        /// </summary>
        public AssignmentCommandParameterType AdjustSetPointsParameterType => ControlType == ControlType.HeatingVentilationAirConditioning ? AssignmentCommandParameterType.AdjustSetPoints : AssignmentCommandParameterType.None;

        /// <summary>
        /// Returns the Adjust Delta Setpoint Parameter Type
        /// </summary>
        public AssignmentCommandParameterType AdjustDeltaParameterType => ControlType == ControlType.HeatingVentilationAirConditioning ? AssignmentCommandParameterType.AdjustDeltaValues : AssignmentCommandParameterType.None;

        /// <summary>
        /// Returns the Adjust Target Setpoint Parameter Type
        /// </summary>
        public AssignmentCommandParameterType AdjustTargetParameterType => ControlType == ControlType.HeatingVentilationAirConditioning ? AssignmentCommandParameterType.AdjustTarget : AssignmentCommandParameterType.None;

        /// <summary>
        /// Returns the Target Setpoint Parameter Type
        /// </summary>
        public AssignmentCommandParameterType TargetSetPointParameterType => ControlType == ControlType.HeatingVentilationAirConditioning ? AssignmentCommandParameterType.TargetSetPoint : AssignmentCommandParameterType.None;

        /// <summary>
        /// Returns the Hvac Operating Mode Parameter Type
        /// </summary>
        public AssignmentCommandParameterType HvacOperatingModeParameterType => ControlType == ControlType.HeatingVentilationAirConditioning ? AssignmentCommandParameterType.HvacOperatingMode : AssignmentCommandParameterType.None;

        /// <summary>
        /// Returns the Hvac Fan Speed Parameter Type
        /// </summary>
        public AssignmentCommandParameterType HvacFanSpeedParameterType => ControlType == ControlType.HeatingVentilationAirConditioning ? AssignmentCommandParameterType.HvacFanSpeed : AssignmentCommandParameterType.None;

        /// <summary>
        /// Returns the Green Offset Parameter Type
        /// </summary>
        public AssignmentCommandParameterType GreenOffsetParameterType => ControlType == ControlType.HeatingVentilationAirConditioning ? AssignmentCommandParameterType.GreenOffset : AssignmentCommandParameterType.None;

        /// <summary>
        /// Returns the Hvac System Mode Parameter Type
        /// </summary>
        public AssignmentCommandParameterType HVACSystemModeParameterType => ControlType == ControlType.HeatingVentilationAirConditioning ? AssignmentCommandParameterType.HVACSystemMode : AssignmentCommandParameterType.None;

        /// <summary>
        /// Returns the Step Number Parameter Type
        /// </summary>
        public AssignmentCommandParameterType StepNumberParameterType
        {
            get
            {
                // Mirrors the StepNumber result that LevelCommandParameterType gives for the same
                // two step-blind types.
                if (this.ControlType == ControlType.StepBlindsShade || this.ControlType == ControlType.StepBlindsGroup)
                {
                    return AssignmentCommandParameterType.StepNumber;
                }
                return AssignmentCommandParameterType.None;
            }
        }

        /// <summary>
        /// Virtual, so subclasses can widen or narrow it.
        /// </summary>
        public virtual AssignmentCommandParameterType BlindsTiltCommandParameterType
        {
            get
            {
                // The base gives TiltLevel for a single ShadeOrBlind and for any group control
                // type that IsVenetianOrSoftSheerShadeGroupControlType accepts.
                if (this.ControlType == ControlType.ShadeOrBlind || this.ControlType.IsVenetianOrSoftSheerShadeGroupControlType())
                {
                    return AssignmentCommandParameterType.TiltLevel;
                }

                return AssignmentCommandParameterType.None;
            }
        }

        public AssignmentCommandParameterType VenetianBlindAffectedPropertiesParameterType
        {
            get
            {
                // The group test uses the ShadeGroupModelView's shade type, not the control type.
                // A shade group qualifies when its shade type is SoftShearShadingSystem or passes
                // IsSoftSheerShade, while any other object needs the control type ShadeOrBlind.
                ShadeGroupModelView shadeGroupModel = this as ShadeGroupModelView;
                if (this.ControlType == ControlType.ShadeOrBlind || (shadeGroupModel != null && (shadeGroupModel.ShadeType == ShadeType.SoftShearShadingSystem || shadeGroupModel.ShadeType.IsSoftSheerShade())))
                {
                    return AssignmentCommandParameterType.BlindAffectedProperties;
                }

                return AssignmentCommandParameterType.None;
            }
        }

        #region IAucAssignabilityAction Methods

        /// <summary>
        /// Resolves the owning area from ObjectType, not from the runtime class. The hard casts in
        /// the Area and DaylightingGroup branches assume the object type and the class agree, and
        /// they throw InvalidCastException otherwise.
        /// </summary>
        public AreaModelView AreaModelView
        {
            get
            {
                switch (ObjectType)
                {
                    case ObjectType.Area:
                        // An area is its own owning area.
                        return (AreaModelView)this;
                    case ObjectType.TimeClockGroup:
                    case ObjectType.SceneControlGroup:
                    case ObjectType.ButtonGroup:
                    case ObjectType.AnalogInputGroup:
                    case ObjectType.ComfortSensorGroup:
                    case ObjectType.DualInputGroup:
                    case ObjectType.SunnataZIPGroup:
                    case ObjectType.TimeClockDevice:
                    case ObjectType.InputBoxController:
                        // These groups and devices may sit directly in an area or inside another
                        // group. In the second case the parent must be a DeviceGroupModelViewBase,
                        // whose AreaModelView repeats this lookup one level up, so nesting of any
                        // depth resolves. A parent of another type makes the as-cast null and the
                        // member access throws NullReferenceException.
                        if (this.ParentModelView.ObjectType == ObjectType.Area)
                        {
                            return this.ParentModelView as AreaModelView;
                        }
                        return (this.ParentModelView as DeviceGroupModelViewBase).AreaModelView;
                    case ObjectType.DuetOrMultiServerOutput:
                    case ObjectType.LitepakMotionSensor:
                    case ObjectType.LitepakOutputDevice:
                    case ObjectType.DeviceEngraver:
                    case ObjectType.IRXBaseDevice:
                    case ObjectType.X10ProtocolOutput:
                    case ObjectType.CCIEventControl:
                    case ObjectType.LoadShedDevice:
                    case ObjectType.DinDaliOutput:
                    case ObjectType.InputZone:
                    case ObjectType.OutputZone:
                    case ObjectType.ShadeGroup:
                        // These types expect an area as their direct parent. The as-cast yields
                        // null, rather than throwing, when the parent is something else.
                        return this.ParentModelView as AreaModelView;
                    case ObjectType.InputGroup:
                    case ObjectType.OutputGroup:
                        // Input and output groups can sit further down, so the ancestor search
                        // looks for the nearest Area instead of checking only the parent.
                        return GetAncestorObject(ObjectType.Area) as AreaModelView;
                    case ObjectType.DaylightingGroup:
                        DaylightingGroupModelView daylightingGroupModelView = (DaylightingGroupModelView)this;
                        // A daylighting group reports the first of its associated areas. If
                        // AssociatedAreas is empty, this index throws ArgumentOutOfRangeException.
                        return daylightingGroupModelView.AssociatedAreas[0];
                    case ObjectType.WiredInputDevice:
                        if (this.ParentModelView.ObjectType == ObjectType.Area)
                        {
                            return this.ParentModelView as AreaModelView;
                        }
                        // A wired input device not directly under an area reports no area; unlike
                        // the group branch, it does not climb further.
                        return null;
                    case ObjectType.NaturalLightOptimizer:
                        NaturalLightOptimizerModelView model = this as NaturalLightOptimizerModelView;
                        // The optimizer reports its own AssociatedArea instead of walking the
                        // parent chain, so a null model (wrong class) would throw here.
                        return model.AssociatedArea;
                    default:
                        // Object types not listed have no owning area and return null.
                        return null;
                }
            }
        }

        #endregion IAucAssignabilityAction Methods        

        /// <summary>
        /// Gets a list of PresetAssignmentModelViews that are associated with this assignable object.
        /// </summary>
        public virtual List<PresetAssignmentModelView> AssociatedPresetAssignments
        {
            get
            {
                // Builds a new list on every read, mapping each domain preset assignment through
                // ModelViewCache so that callers get the cached view instances. Editing the
                // returned list does not change the associations.
                return AssignableObject.GetAllAssociatedPresetAssignments().Select(presetAssignment => ModelViewCache.GetModelView<PresetAssignmentModelView>(presetAssignment)).ToList();
            }
        }

        /// <summary>
        /// Gets whether the assignable object is programmed.
        /// </summary>
        public virtual bool IsProgrammed
        {
            get
            {
                // Looks across all associated assignments: it is true as soon as one has
                // IsValidProgrammed and false when there are none. Unlike HasProgramming, it
                // ignores the single linked AssociatedPresetAssignmentModelView.
                return AssignableObject.GetAllAssociatedPresetAssignments().Count(presetAssignment => presetAssignment.IsValidProgrammed) > 0;
            }
        }

        /// <summary>
        /// Gets or sets the associated preset assignment model view.
        /// </summary>
        public virtual PresetAssignmentModelView AssociatedPresetAssignmentModelView
        {
            get
            {
                // Returns the single linked assignment, or null when none is linked.
                return associatedPresetAssignmentModelView;
            }
            set
            {
                // Unsubscribing runs before the field changes because it reads the field. Swapping
                // the order would detach from the new value and leave the old assignment still
                // calling back.
                if (this.associatedPresetAssignmentModelView != value)
                {
                    this.RemovePropertyChangedEventForPresetAssignment();
                    int updateCount = 0;
                    AssignmentCommandGroup commandGroup = AssignmentCommandGroup.Unknown;

                    // Count change: +1 when a first assignment is linked, -1 when the link is
                    // cleared, and 0 with Unknown when one assignment replaces another.
                    // UpdateActiveObjectCount therefore sees only link and unlink transitions. On
                    // a clear the command group comes from the outgoing assignment; on a link it
                    // comes from the incoming one.
                    if (this.associatedPresetAssignmentModelView != null && value == null)
                    {
                        updateCount = -1;
                        commandGroup = this.associatedPresetAssignmentModelView.AssignmentCommandGroup;
                    }
                    else if (this.associatedPresetAssignmentModelView == null && value != null)
                    {
                        updateCount = 1;
                        commandGroup = value.AssignmentCommandGroup;
                    }
                    // Stored before the hook and the subscription so that both see the new value.
                    this.associatedPresetAssignmentModelView = value;
                    // Called even for a replacement, in which case it receives 0 and Unknown. An
                    // override that reads AssociatedPresetAssignmentModelView here already sees
                    // the new value.
                    UpdateActiveObjectCount(updateCount, commandGroup);
                    // Subscribing to the new assignment lets a later IsDeleted on it clear this
                    // link automatically.
                    this.AddPropertyChangedEventForPresetAssignment();
                    // HasProgramming and PresetAssignmentCommandType depend on the link, and
                    // LevelCommandParameterType is raised as well so its bindings refresh at the
                    // same moment.
                    this.OnPropertyChanged("LevelCommandParameterType");
                    this.OnPropertyChanged("AssociatedPresetAssignmentModelView");
                    this.OnPropertyChanged("HasProgramming");
                }
            }
        }

        /// <summary>
        /// Gets the Has Programming to show programmed icon on area tree node
        /// </summary>
        public virtual bool HasProgramming
        {
            get
            {
                // True exactly when an assignment is linked, which is why the setter raises
                // HasProgramming on every change.
                return AssociatedPresetAssignmentModelView !=null;
            }
        }

        /// <summary>
        /// Hook for subclasses. updateCount is -1, 0 or +1 as computed by the preset setter, and
        /// commandGroup is Unknown whenever the count is 0.
        /// </summary>
        protected virtual void UpdateActiveObjectCount(int updateCount, AssignmentCommandGroup commandGroup)
        {
        }

        /// <summary>
        /// Gets whether the commandParameter is readonly
        /// </summary>
        public virtual bool IsLevelCommandParameterReadOnly
        {
            get
            {
                // Reads the AssignmentCommandParameterInformationAttribute on the enum member
                // named by LevelCommandParameterType. For example, with LevelParameter it finds
                // the member "LevelParameter" and returns that attribute's IsReadOnly. The [0]
                // index requires the member to carry the attribute; without it,
                // IndexOutOfRangeException is thrown. The reflection runs again on every read.
                return ((AssignmentCommandParameterInformationAttribute[])Attribute.GetCustomAttributes(this.LevelCommandParameterType.GetType().GetMember(this.LevelCommandParameterType.ToString())[0],
                        typeof(AssignmentCommandParameterInformationAttribute)))[0].IsReadOnly;
            }
        }

        /// <summary>
        /// Gets the name of the associated assignable object
        /// </summary>
        public virtual string AssignableObjectName => AssignableObject.Name;

        /// <summary>
        /// Holds the value behind CurrentRealTimeStatus; CopyInternalState writes it directly
        /// without raising a notification.
        /// </summary>
        private RealTimeStatus currentRealTimeStatus;

        /// <summary>
        /// This gets/sets the realtime mode status.
        /// </summary>
        public virtual RealTimeStatus CurrentRealTimeStatus
        {
            get { return currentRealTimeStatus; }
            set
            {
                // Only an actual change raises the event, so setting the same status twice stays
                // silent.
                if (value != currentRealTimeStatus)
                {
                    currentRealTimeStatus = value;
                    RaisePropertyChangedEvent("CurrentRealTimeStatus");
                }
            }
        }

        /// <summary>
        /// Gets the shade type of the assignable object
        /// </summary>
        public ShadeType ShadeType
        {
            get
            {
                // Only a ShadeZoneModelView with at least one assigned fixture has a shade type.
                // Its fixture view is cast with as, so a fixture view that is not a
                // ShadeFixtureModelView would cause NullReferenceException.
                if (this is ShadeZoneModelView shadeZoneModelView && shadeZoneModelView.Zone.AssignedFixture.Count > 0)
                {
                    return (shadeZoneModelView.AssignedFixtureModelView as ShadeFixtureModelView).ShadeType;
                }
                
                // All other objects, and zones without fixtures, report Unused.
                return ShadeType.Unused;
            }
        }

        #endregion Properties

        #region EventHandlers

        /// <summary>
        ///     Gets called when the DomainObject_PropertyChanged event is raised.
        /// </summary>
        /// <param name="sender">Reference to the event sender.</param>
        /// <param name="e">Describes the PropertyChanged event.</param>
        protected override void DomainObject_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Base handling runs first. Then a domain Name change is relayed as
            // AssignableObjectName and a SequenceType change as ControlType, because both
            // properties wrap domain values and would not otherwise notify.
            base.DomainObject_PropertyChanged(sender, e);
            switch (e.PropertyName)
            {
                case "Name":
                    OnPropertyChanged("AssignableObjectName");
                    break;
                case "SequenceType":
                    OnPropertyChanged("ControlType");
                    break;
            }
        }

        /// <summary>
        /// Gets called when the AssociatedePresetAssignmentModelView_PropertyChanged event is raised.
        /// </summary>
        /// <param name="sender">Reference to the event sender.</param>
        /// <param name="e">Describes the PropertyChanged event.</param>
        private void AssociatedPresetAssignmentModelView_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Setting the property to null goes through the full setter: the handler is detached,
            // UpdateActiveObjectCount receives -1 with the deleted assignment's group, and
            // HasProgramming is raised.
            if (e.PropertyName == "IsDeleted")
            {
                AssociatedPresetAssignmentModelView = null;
            }
        }

        #endregion EventHandlers

        /// <summary>
        ///     Adds associatedPresetAssignment change event handler for the event PropertyChanged
        /// </summary>
        private void AddPropertyChangedEventForPresetAssignment()
        {
            // The null check lets the setter call this without guarding, including right after the
            // link has been cleared.
            if (this.associatedPresetAssignmentModelView != null)
            {
                this.associatedPresetAssignmentModelView.PropertyChanged +=
                    AssociatedPresetAssignmentModelView_PropertyChanged;
            }
        }

        /// <summary>
        ///     Removes associatedPresetAssignment change event handler for the event PropertyChanged
        /// </summary>
        private void RemovePropertyChangedEventForPresetAssignment()
        {
            if (this.associatedPresetAssignmentModelView != null)
            {
                // Must receive the same handler instance that was added; since it is a method
                // group on this instance, each detach matches the earlier attach.
                this.associatedPresetAssignmentModelView.PropertyChanged -=
                    AssociatedPresetAssignmentModelView_PropertyChanged;
            }
        }

        /// <summary>
        /// Copies the internal state specific to the assignable object model view
        /// </summary>
        /// <param name="modelView">the model view whose internal state needs to be copied</param>
        public override void CopyInternalState(ModelViewBase modelView)
        {
            // modelView is cast with as and then dereferenced, so it must be an
            // AssignableObjectModelViewBase.
            base.CopyInternalState(modelView);
            AssignableObjectModelViewBase assignableObjectModelView = modelView as AssignableObjectModelViewBase;
            // Written to the field directly, bypassing the setter. No PropertyChanged subscription
            // is made, UpdateActiveObjectCount is not called and no notifications fire.
            this.associatedPresetAssignmentModelView = assignableObjectModelView.AssociatedPresetAssignmentModelView;
            this.currentRealTimeStatus = assignableObjectModelView.CurrentRealTimeStatus;
            // The load types are read through the source's getters. A source still in default mode
            // therefore hands over its computed default, for example Dimmer for a dimmer, and this
            // object stores it as an explicit value that no longer follows its own control type.
            this.assignedLoadType = assignableObjectModelView.AssignedLoadType;
            this.assignedContactClosureType = assignableObjectModelView.AssignedContactClosureType;
            this.assignedFanLoadType = assignableObjectModelView.AssignedFanLoadType;
            this.previousControlType = assignableObjectModelView.PreviousControlType;
        }

        public override string ToString()
        {
            // Reads DomainObject directly, so it needs a domain object to be set.
            return string.Format("Object ID : {0} Object Name : {1} ObjectType: {2}", DomainObject.Id, DomainObject.Name, DomainObject.ObjectType);
        }

        /// <summary>
        /// Gets the programming modelview based on the type of programming model.
        /// </summary>
        /// <param name="programmingModel">The <see cref="ProgrammingModel"/>.</param>
        /// <returns>Returns the corresponding programming modelview.</returns>
        internal static ProgrammingModelView GetProgrammingModelView(ProgrammingModel programmingModel)
        {
            ProgrammingModelView programmingModelView;
            // The generic argument decides which model-view class the cache returns for the model.
            // The switch picks the conditional subclasses by object type, and every other
            // programming model falls back to the plain ProgrammingModelView.
            switch (programmingModel.ObjectType)
            {
                case ObjectType.SimpleConditionalProgrammingModel:
                    programmingModelView = ModelViewCache.GetModelView<SimpleConditionalProgrammingModelView>(programmingModel);
                    break;
                case ObjectType.AdvancedConditionalProgrammingModel:
                    programmingModelView = ModelViewCache.GetModelView<AdvancedConditionalProgrammingModelView>(programmingModel);
                    break;
                default:
                    programmingModelView = ModelViewCache.GetModelView<ProgrammingModelView>(programmingModel);
                    break;
            }

            return programmingModelView;
        }

        #region Public_Methods

        public static List<ParameterValueDisplayObject> GetDefaultListOfParameters(ControlType controlType, bool isFlashCommandAdded)
        {
            List<ParameterValueDisplayObject> listParameterValueDisplayObject = new List<ParameterValueDisplayObject>();
            // The flag matters only for Dimmed and Switched, and only when IsQuantumResiOrRadioRa3
            // holds. Flash entries are appended after the base entries, so a Dimmed load gets its
            // Unaffected, then GotoLevel, then GoToSecurityFlash parameters.
            if (controlType == ControlType.Dimmed || controlType == ControlType.Switched)
            {
                listParameterValueDisplayObject = GetDefaultListOfParameters(controlType);
                if (isFlashCommandAdded && GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                {
                    // Picks the flash command that matches SecurityFlashCommandType for the same
                    // control type.
                    AssignmentCommandType command = controlType == ControlType.Dimmed ? AssignmentCommandType.GoToSecurityFlash : AssignmentCommandType.GoToSecuritySwitchedFlash;
                    listParameterValueDisplayObject.AddRange(ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(controlType, command));
                }
            }
            else
            {
                // Every other type ignores isFlashCommandAdded and gets the single-argument
                // result.
                listParameterValueDisplayObject = GetDefaultListOfParameters(controlType);
            }

            return listParameterValueDisplayObject;
        }

        /// <summary>
        /// Gets the default list of parameters.
        /// </summary>
        /// <param name="controlType">Type of the control.</param>
        /// <returns></returns>
        public static List<ParameterValueDisplayObject> GetDefaultListOfParameters(ControlType controlType)
        {
            List<ParameterValueDisplayObject> listParameterValueDisplayObject = new List<ParameterValueDisplayObject>();
            // Entries are appended in command order, and that order reaches callers. For example,
            // a Dimmed load lists its Unaffected parameters before its GotoLevel ones, and a
            // Switched load lists Unaffected before GotoSwitchedLevel.
            switch (controlType)
            {
                case ControlType.VenetianBlind:
                    // Shades get only their GoToShadeLevelWithTilt parameters.
                    listParameterValueDisplayObject.AddRange(ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(controlType, AssignmentCommandType.GoToShadeLevelWithTilt));
                    break;
                case ControlType.Dimmed:
                    listParameterValueDisplayObject.AddRange(ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(controlType,
                        AssignmentCommandType.Unaffected));
                    listParameterValueDisplayObject.AddRange(ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(
                                                                        controlType,
                                                                        AssignmentCommandType.GotoLevel));
                    break;
                case ControlType.InputOnlyGroupControl:
                    // InputOnlyGroupControl gets Unaffected entries only, without the
                    // GotoLevel entries a Dimmed load adds.
                    listParameterValueDisplayObject.AddRange(ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(controlType, AssignmentCommandType.Unaffected));
                    break;
                case ControlType.Switched:
                case ControlType.ReceptacleSwitch:
                    listParameterValueDisplayObject.AddRange(ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(controlType,
                            AssignmentCommandType.Unaffected));
                    listParameterValueDisplayObject.AddRange(ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(
                                                                    controlType,
                                                                    AssignmentCommandType.GotoSwitchedLevel));
                    break;
                case ControlType.StatusLedButton:
                case ControlType.FanControlledStatusLedButtonOperationMode:
                case ControlType.HvacStatusLed:
                case ControlType.HvacSystemMode:
                case ControlType.HvacTemperatureInput:
                case ControlType.HvacFanSpeed:
                case ControlType.HvacTargetSetPoint:
                case ControlType.TouchScreen:
                case ControlType.Keypad:
                case ControlType.HybridKeypad:
                case ControlType.WallKeypad:
                    // When IsQuantumResiOrRadioRa3 holds, only the TouchScreenLocking parameters
                    // are used. Otherwise every command mapped for the type is included except
                    // locking and the two status LED commands.
                    if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                    {
                        listParameterValueDisplayObject.AddRange(
                            ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(
                                controlType,
                                AssignmentCommandType.TouchScreenLocking));
                    }
                    else
                    {
                        // Indexing the map throws KeyNotFoundException if the control type has no
                        // entry.
                        foreach (AssignmentCommandType assignmentCommandType in
                            ControlTypeCommandTypeParameterTypeReference.Instance.ControlCommandParameterReferenceMap[controlType].Keys)
                        {
                            // These three commands are left out so the list holds only the type's
                            // other commands.
                            if (assignmentCommandType == AssignmentCommandType.TouchScreenLocking ||
                                assignmentCommandType == AssignmentCommandType.StatusLedAdjustControl ||
                                assignmentCommandType == AssignmentCommandType.StatusLedFlashControl)
                            {
                                continue;
                            }
                            // Display values come from the ControlCommandDisplayParameterValues
                            // table, indexed by the same type and command as the reference map, so
                            // both tables must list the same pairs.
                            listParameterValueDisplayObject.AddRange(
                            ControlTypeCommandTypeParameterTypeReference.Instance.ControlCommandDisplayParameterValues[
                                controlType][
                                assignmentCommandType]);
                        }
                    }
                    break;
                // the following condition added for the newly added control type Led dimming temperature
                case ControlType.Oblania:
                case ControlType.DALICCTOnly:
                case ControlType.WhiteTuneSmartLamp:
                case ControlType.ColorSmartLamp:
                    // All four daylight and colour-tuning types share one combined command, so
                    // they all get the same list shape.
                    listParameterValueDisplayObject.AddRange(ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(
                                                                    controlType,
                                                                    AssignmentCommandType.GoToLoadState));
                    break;
                default:
                    // Takes every command registered for the type in the reference map, in the
                    // map's key order, and reads display values from the parallel table. Either
                    // lookup throws KeyNotFoundException if the type or the command is missing.
                    List<AssignmentCommandType> cmndType = ControlTypeCommandTypeParameterTypeReference.Instance.ControlCommandParameterReferenceMap[controlType].Keys.ToList();
                    foreach (AssignmentCommandType assignmentCommandType in cmndType)
                    {
                        listParameterValueDisplayObject.AddRange(
                            ControlTypeCommandTypeParameterTypeReference.Instance.ControlCommandDisplayParameterValues[
                                controlType][
                                assignmentCommandType]);
                    }
                    break;
            }

            return listParameterValueDisplayObject;
        }

        /// <summary>
        /// Gets the default list of scene control parameters with out unaffected leve value.
        /// </summary>
        /// <param name="controlType">Type of the control.</param>
        /// <returns></returns>
        public static List<ParameterValueDisplayObject> GetDefaultListOfParametersWithOutUnaffectedLevelValue(ControlType controlType)
        {
            List<ParameterValueDisplayObject> listParameterValueDisplayObject = new List<ParameterValueDisplayObject>();

            // Starts from the single-argument default list, so the control-type switch above
            // decides what is there to filter.
            listParameterValueDisplayObject.AddRange(GetDefaultListOfParameters(controlType));
            // Removes at most one entry: the first whose command is Unaffected or whose
            // DisplayValue equals UnaffectedLevel. For a Dimmed load, the first Unaffected entry goes
            // and any later ones remain. A list with no match comes back unchanged.
            ParameterValueDisplayObject parameterValueDisplayObject = listParameterValueDisplayObject.FirstOrDefault(p => p.DisplayObjectCommand == AssignmentCommandType.Unaffected || p.DisplayValue == UnaffectedLevel);
            if (parameterValueDisplayObject != null)
            {
                listParameterValueDisplayObject.Remove(parameterValueDisplayObject);
            }
            return listParameterValueDisplayObject;
        }

        /// <summary>
        /// Gets the default list of parameters.
        /// </summary>
        /// <param name="controlType">Type of the control.</param>
        /// <param name="assignmentCommandType">Type of the assignment command.</param>
        /// <returns></returns>
        public static List<ParameterValueDisplayObject> GetDefaultListOfParameters(ControlType controlType, AssignmentCommandType assignmentCommandType)
        {
            List<ParameterValueDisplayObject> listParameterValueDisplayObject = new List<ParameterValueDisplayObject>();
            // For Dimmed with GotoLevel, and for UnidimensionalRftLed with ZoneFlash, the
            // Unaffected entries come first and the requested command's entries follow. Every
            // other pair gets only the requested command's entries.
            if ((controlType == ControlType.Dimmed && assignmentCommandType == AssignmentCommandType.GotoLevel)
                 || (controlType == ControlType.UnidimensionalRftLed && assignmentCommandType == AssignmentCommandType.ZoneFlash))
            {
                listParameterValueDisplayObject.AddRange(ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(
                                                                   controlType,
                                                                   AssignmentCommandType.Unaffected));
            }
            listParameterValueDisplayObject.AddRange(ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(
                                                              controlType,
                                                              assignmentCommandType));
            return listParameterValueDisplayObject;
        }

        /// <summary>
        /// Returns the instance of <see cref="AssignObjectType"/> based on <see cref="AssignableObjectModelViewBase"/> instance.
        /// </summary>
        /// <param name="assignableObjectModelView"></param>
        /// <returns></returns>
        public static AssignObjectType GetAssignObjectTypeForAssignableObject(AssignableObjectModelViewBase assignableObjectModelView)
        {
            AssignObjectType returnObjectType = AssignObjectType.None;
            // Checks run in order and the first matching class wins; a null argument, or any other
            // class, gives None.
            if (assignableObjectModelView is AreaModelView)
            {
                returnObjectType = AssignObjectType.Area;
            }
            else if (assignableObjectModelView is ZoneModelView)
            {
                returnObjectType = AssignObjectType.Zone;
            }
            else if (assignableObjectModelView is ShadeGroupModelView)
            {
                returnObjectType = AssignObjectType.ShadeGroup;
            }
            return returnObjectType;
        }


        /// <summary>
        /// Fetches and returns the keypad level values for the locking command.
        /// </summary>
        /// <param name="controlType">Resolved control type</param>
        /// <param name="assignmentCommandType">Assignment Command Type</param>
        /// <param name="parameterType">Selected Assignment Command Parameter Type</param>
        /// <returns>List of keypad levels for the given control.</returns>
        public static ReadOnlyCollection<ParameterValueDisplayObject> GetLevelCollectionForLockingCommand(
            ControlType controlType,
            AssignmentCommandType assignmentCommandType,
            AssignmentCommandParameterType parameterType)
        {
            List<ParameterValueDisplayObject> list = new List<ParameterValueDisplayObject>();
            AssignmentCommandType typeToUse = default(AssignmentCommandType);

            switch (controlType)
            {
                case ControlType.Dimmed: ////Load dimmer with flash
                    // For a Dimmed load, GotoLevel is kept as is and any other command is mapped to
                    // TouchScreenLocking before the lookup filtered by parameterType. For example,
                    // TouchScreenLocking with LockLevelParameter, where IsQuantumResiOrRadioRa3
                    // holds, yields the locking values followed by the GoToSecurityFlash values.
                    typeToUse = assignmentCommandType == AssignmentCommandType.GotoLevel
                                ? AssignmentCommandType.GotoLevel
                                : AssignmentCommandType.TouchScreenLocking;
                    list.AddRange(ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(controlType, typeToUse, parameterType));
                    // Flash entries are skipped when the selected parameter is already
                    // LocalRemoteLockingFlashParameter, and on product types where
                    // IsQuantumResiOrRadioRa3 is false.
                    if (parameterType != AssignmentCommandParameterType.LocalRemoteLockingFlashParameter && GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                    {
                        list.AddRange(ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(controlType, AssignmentCommandType.GoToSecurityFlash));
                    }

                    break;

                case ControlType.Switched: //Load switch with flash
                    // Same shape as the Dimmed case, with GotoSwitchedLevel kept and GoToSecuritySwitchedFlash
                    // as the appended flash command.
                    typeToUse = assignmentCommandType == AssignmentCommandType.GotoSwitchedLevel
                                ? AssignmentCommandType.GotoSwitchedLevel
                                : AssignmentCommandType.TouchScreenLocking;
                    list.AddRange(ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(controlType, typeToUse, parameterType));
                    if (parameterType != AssignmentCommandParameterType.LocalRemoteLockingFlashParameter && GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                    {
                        list.AddRange(ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(controlType, AssignmentCommandType.GoToSecuritySwitchedFlash));
                    }

                    break;

                default://Local remote locking or Local remote locking flash for touch screen
                    // Other control types use the given command unchanged, and the lookup here
                    // does not pass parameterType.
                    list.AddRange(ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(controlType, assignmentCommandType));
                    break;
            }

            // AsReadOnly wraps the freshly built list, so callers cannot change it, and no other
            // reference to the list is kept.
            return list.AsReadOnly();
        }

        /// <summary>
        /// This method resets preset assignment level when real time mode is enabled
        /// </summary>
        /// <param name="assignmentCommandType">the assignment command type whose level needs to be updated</param>
        /// <param name="presetAssignmentModelView">the corresponding preset assignment model's level</param>
        public void UpdatePresetAssignmentLevelInRealTime(AssignmentCommandType assignmentCommandType, PresetAssignmentModelView presetAssignmentModelView)
        {
            // Pushes a preset's level only while the project is in real-time mode and the
            // assignment passes IsValidForRealTimeUpdate; otherwise nothing happens.
            if (ProjectModelView.GetInstance.IsRealTimeModeEnabled && presetAssignmentModelView.IsValidForRealTimeUpdate())
            {
                // Forwards to the virtual overload, which is empty here, so a subclass must
                // override it for the device to change.
                this.UpdateLevelInRealTime(assignmentCommandType, presetAssignmentModelView);
            }
        }

        /// <summary>
        /// This method sets the real-time level of the assignable object.
        /// </summary>
        /// <param name="assignmentCommandType">the assignment command type whose level needs to be updated</param>
        /// <param name="level">The level value.</param>
        public void SetAssignableObjectLevel(AssignmentCommandType assignmentCommandType, int level)
        {
            // Unlike UpdatePresetAssignmentLevelInRealTime, this does not check real-time mode. It
            // forwards straight to the protected int overload, which does nothing unless
            // overridden.
            this.UpdateLevelInRealTime(assignmentCommandType, level);
        }

        /// <summary>
        /// This method resets preset assignment level and sends command for realtime updation
        /// </summary>
        /// <param name="assignmentCommandType">the assignment command type whose level needs to be updated</param>
        /// <param name="presetAssignmentModelView">the corresponding preset assignment model's level</param>
        public virtual void UpdateLevelInRealTime(AssignmentCommandType assignmentCommandType, PresetAssignmentModelView presetAssignmentModelView)
        {
        }
        
        /// <summary>
        /// Resets the realtime level for zone and all its child assignables
        /// </summary>
        /// <param name="assignmentCommandType"></param>
        /// <param name="level"></param>
        protected virtual void UpdateLevelInRealTime(AssignmentCommandType assignmentCommandType, int level)
        {
        }

        #endregion
    }
}
