/*
 * Keeps the editable values of one programmed step and copies every accepted change into the
 * stored assignment through PresetAssignment, then raises change notifications so bound views
 * refresh. Most setters follow the same order: compare with the cached field, persist the
 * parameter, update the field, notify. Colour and blind setters also push the step to the live
 * output and recompute fade and delay values. Heating and cooling setpoints are kept as a valid
 * pair by moving the opposite setpoint by the fixture's delta, and the delta and target flags run
 * checks against the fixture. Fade and delay visibility are read-only answers built from the
 * control type, command type, level, level options, stored parameters and visibility preferences.
 */
using System;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System.Linq;
using System.Windows.Threading;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    ///     Representing Preset Assignments
    /// </summary>
    public partial class PresetAssignmentModelView : DomainObjectModelViewBase,
        IParentModelViewType<PresetModelView,
            Preset>, IParentModelViewType<SceneModelView,
            Scene>
    {
        #region Database Properties

        /// <summary>
        /// Cool SetPoint Value Property
        /// </summary>
        public int CoolSetPoint
        {
            get { return coolSetPoint; }
            // If the new cool value breaks the pair with the current heat value while the current
            // pair is still valid, the heat setpoint is pulled down by the fixture's heat-cool
            // delta before the cool value is stored. For example, outside Fahrenheit, with a delta
            // of 3 and a new cool value of 20, heat becomes 17, but only if the pair 17/20 passes
            // validation.
            set
            {
                if (coolSetPoint != value)
                {
                    FixtureModelView presetAssignmentFixtureModelView = CorrespondingFixtureModelView;

                    // The second check means an already invalid pair is never adjusted; only a
                    // move from a valid pair to an invalid one triggers the push.
                    if (!presetAssignmentFixtureModelView.AreValidHeatCoolSetPoints(HeatSetPoint, value, DoesSetPointHaveMultiplyFactor)
                        && presetAssignmentFixtureModelView.AreValidHeatCoolSetPoints(HeatSetPoint, CoolSetPoint, DoesSetPointHaveMultiplyFactor))
                    {
                        int newHeatSetPoint =value - presetAssignmentFixtureModelView.SetPointHeatCoolDelta;

                        // In Fahrenheit the delta is treated as a relative value, so the setpoint
                        // goes to absolute Celsius, the delta to relative Celsius, they are
                        // subtracted there and the result is converted back, instead of
                        // subtracting the raw Fahrenheit delta.
                        if (presetAssignmentFixtureModelView.TemperatureUnits == TemperatureUnitType.Fahrenheit) {
                            int valueCelsius = (int)TemperatureConverter.GetAbsoluteCelsius((object)value);
                                byte deltaValueCelsius = (byte)TemperatureConverter.GetRelativeCelsius(presetAssignmentFixtureModelView.SetPointHeatCoolDelta);
                                newHeatSetPoint = (int)TemperatureConverter
                                    .GetAbsoluteFahrenheit((object)(valueCelsius - deltaValueCelsius));
                        }

                        // The derived heat value is checked again with the new cool value; if that
                        // pair still fails, no heat change is written and only the cool value is
                        // saved below.
                        if (presetAssignmentFixtureModelView.AreValidHeatCoolSetPoints(
                                newHeatSetPoint, value, DoesSetPointHaveMultiplyFactor))
                        {
                            // Heat is written with SetAssignmentCommandParameter, while the edited
                            // cool value below goes through UpdateParameter.
                            PresetAssignment.SetAssignmentCommandParameter(
                                AssignableObjectModelView.HeatSetPointParameterType, newHeatSetPoint);

                            // The field is written directly, not through HeatSetPoint, so the heat
                            // setter does not rerun its own pair check and push the cool value
                            // again.
                            heatSetPoint = newHeatSetPoint;
                            OnPropertyChanged(nameof(HeatSetPoint));
                        }
                    }

                    // The cool value is always persisted, whether or not the heat setpoint could
                    // be moved.
                    PresetAssignment.UpdateParameter(this.AssignableObjectModelView.CoolSetPointParameterType, value);

                    coolSetPoint = value;

                    OnPropertyChanged(nameof(CoolSetPoint));
                }
            }
        }

        /// <summary>
        /// Heat SetPoint Value Property
        /// </summary>
        public int HeatSetPoint
        {
            get { return heatSetPoint; }
            // Mirror of the cool setter: when the new heat value breaks a currently valid pair,
            // the cool setpoint is raised by the fixture's delta. Outside Fahrenheit, heat 18 with
            // delta 3 gives cool 21, kept only if the pair 18/21 validates.
            set
            {
                if (heatSetPoint != value)
                {
	
                    FixtureModelView presetAssignmentFixtureModelView = CorrespondingFixtureModelView;
                    
                    if (!presetAssignmentFixtureModelView.AreValidHeatCoolSetPoints(value, CoolSetPoint, DoesSetPointHaveMultiplyFactor)
                        && presetAssignmentFixtureModelView.AreValidHeatCoolSetPoints(HeatSetPoint, CoolSetPoint, DoesSetPointHaveMultiplyFactor))
                    {
                        int newCoolSetPoint = value + presetAssignmentFixtureModelView.SetPointHeatCoolDelta;
                        
                        // Same Celsius round trip as in the cool setter, adding the relative delta
                        // instead of subtracting it.
                        if (presetAssignmentFixtureModelView.TemperatureUnits == TemperatureUnitType.Fahrenheit)
                        {
                            int valueCelsius = (int)TemperatureConverter.GetAbsoluteCelsius((object)value);
                            byte deltaValueCelsius = (byte)TemperatureConverter.GetRelativeCelsius(presetAssignmentFixtureModelView.SetPointHeatCoolDelta);
                            newCoolSetPoint = (int)TemperatureConverter.GetAbsoluteFahrenheit((object)(valueCelsius + deltaValueCelsius));
                        }
                        
                        // If the derived cool value still fails with the new heat value, the cool
                        // setpoint is left alone and only heat is saved below.
                        if (presetAssignmentFixtureModelView.AreValidHeatCoolSetPoints(value, newCoolSetPoint, DoesSetPointHaveMultiplyFactor))
                        {
                            PresetAssignment.SetAssignmentCommandParameter(AssignableObjectModelView.CoolSetPointParameterType, newCoolSetPoint);

                            // Assigned to the field so the CoolSetPoint setter's own adjustment is
                            // not triggered.
                            coolSetPoint = newCoolSetPoint;
                            OnPropertyChanged(nameof(CoolSetPoint));
                        }
                    }

                    PresetAssignment.UpdateParameter(AssignableObjectModelView.HeatSetPointParameterType, value);

                    heatSetPoint = value;

                    OnPropertyChanged(nameof(HeatSetPoint));
                }
            }
        }

        /// <summary>
        /// Set Point Positive Delta Value 
        /// </summary>
        public int PositiveDeltaValue
        {
            get { return positiveDeltaValue; }
            // Persists the positive offset and notifies with no validation of its own.
            // ResetDeltaValues, ValidateAndResetDeltaValues and the AdjustDeltaValues setter call
            // this setter to zero it, so those resets are persisted too.
            set
            {
                if (positiveDeltaValue != value)
                {
                    PresetAssignment.UpdateParameter(this.AssignableObjectModelView.PositiveDeltaParameterType, value);

                    positiveDeltaValue = value;
                    
                    OnPropertyChanged(nameof(PositiveDeltaValue));
                }
            }

        }

        /// <summary>
        /// Sets/Gets SetPoint  Value
        /// </summary>
        public int TargetSetPoint
        {
            get { return targetSetPoint; }
            set
            {
                // Compared through the property, which reads the same field, so an equal value
                // causes no write and no notification.
                if (TargetSetPoint != value)
                {
                    PresetAssignment.UpdateParameter(AssignableObjectModelView.TargetSetPointParameterType, value);
                
                    targetSetPoint = value;
                
                    OnPropertyChanged(nameof(TargetSetPoint));
                }
            }
        }

        /// <summary>
        /// Set Point Negative Delta Value 
        /// </summary>
        public int NegativeDeltaValue
        {
            get { return negativeDeltaValue; }
            set
            {
                if (negativeDeltaValue != value)
                {
                    // Like the positive offset, no validation runs here; the reset paths zero it
                    // through this setter so the change is persisted and notified.
                    PresetAssignment.UpdateParameter(this.AssignableObjectModelView.NegativeDeltaParameterType, value);
                    
                    negativeDeltaValue = value;
                    
                    OnPropertyChanged(nameof(NegativeDeltaValue));
                }
            }
        }

        /// <summary>
        /// Green Offset 
        /// </summary>
        public int GreenOffset
        {
            get { return greenOffset; }
            set
            {
                if (greenOffset != value)
                {
                    // Stored under the assignable object's own parameter type for this value, as
                    // with the HVAC and blind values, while the colour values further down use
                    // fixed AssignmentCommandParameterType members.
                    PresetAssignment.UpdateParameter(this.AssignableObjectModelView.GreenOffsetParameterType, value);
                    
                    greenOffset = value;
                
                    OnPropertyChanged("GreenOffset");
                }
            }
        }

        /// <summary>
        /// HVAC Schedule State 
        /// </summary>
        public HvacScheduleState HvacScheduleStateValue
        {
            get { return hvacScheduleStateValue; }
            set
            {
                if (hvacScheduleStateValue != value)
                {
                    // The enum is stored as its integer value, the same way as operating mode, fan
                    // speed, affected properties and system mode below.
                    PresetAssignment.UpdateParameter(AssignableObjectModelView.HvacScheduleStateParameterType, (int)value);
                    
                    hvacScheduleStateValue = value;
                    
                    OnPropertyChanged("HvacScheduleStateValue");
                }
            }
        }

        /// <summary>
        /// Adjust SetPoints
        /// </summary>
        public bool AdjustSetPoints
        {
            get { return adjustSetPoints; }
            // Stored as 1 or 0 because the parameter collection holds integers.
            set
            {
                if (adjustSetPoints != value)
                {
                    PresetAssignment.UpdateParameter(this.AssignableObjectModelView.AdjustSetPointsParameterType, value ? 1 : 0);

                    adjustSetPoints = value;
                    
                    OnPropertyChanged(nameof(AdjustSetPoints));
                }
            }
        }

        /// <summary>
        /// Adjust Delta Values 
        /// </summary>
        public bool AdjustDeltaValues
        {
            get { return adjustDeltaValues; }
            set
            {
                // The flag is persisted and cached first, then the offsets are handled. Turning it
                // on passes them through ResetDeltaValues; turning it off zeroes both through
                // their setters, which skip the write when an offset is already 0.
                if (adjustDeltaValues != value)
                {
                    PresetAssignment.UpdateParameter(this.AssignableObjectModelView.AdjustDeltaParameterType, value ? 1 : 0);

                    adjustDeltaValues = value;

                    if (adjustDeltaValues)
                    {
                        ResetDeltaValues();
                    }
                    else
                    {
                        PositiveDeltaValue = 0;
                        NegativeDeltaValue = 0;
                    }
                   
                    OnPropertyChanged(nameof(AdjustDeltaValues));
                }
            }
        }

        /// <summary>
        /// Checks the current target against the fixture with zero offsets, passing the
        /// AdjustTarget flag. Each offset is zeroed when that check returns true or throws
        /// PreValidationException, and a false result leaves it as it is. Nothing happens when
        /// there is no corresponding fixture model view.
        /// </summary>
        private void ResetDeltaValues()
        {
            FixtureModelView presetAssignmentFixtureModelView = CorrespondingFixtureModelView;

            if (presetAssignmentFixtureModelView != null)
            {
                try
                {
                    if (presetAssignmentFixtureModelView.ValidateSetPoint(AdjustTarget, targetSetPoint, 0, 0))
                    {
                        PositiveDeltaValue = 0;
                    }
                }
                catch (PreValidationException)
                {
                    PositiveDeltaValue = 0;
                }

                try
                {
                    if (presetAssignmentFixtureModelView.ValidateSetPoint(AdjustTarget, targetSetPoint, 0, 0))
                    {
                        NegativeDeltaValue = 0;
                    }
                }
                catch (PreValidationException)
                {
                    NegativeDeltaValue = 0;
                }
            }
        }

        /// <summary>
        /// Adjust Target 
        /// </summary>
        public bool AdjustTarget
        {
            get { return adjustTarget; }
            // Turning the flag on first validates the existing target and offsets, which may zero
            // both offsets, and only then persists the flag; turning it off persists it without
            // touching the offsets.
            set
            {
                if (adjustTarget != value)
                {
                    if (value)
                    {
                        // Runs before the flag is persisted and cached, so it passes true
                        // explicitly instead of reading AdjustTarget.
                        ValidateAndResetDeltaValues();
                    }

                    PresetAssignment.UpdateParameter(AssignableObjectModelView.AdjustTargetParameterType, value ? 1 : 0);

                    adjustTarget = value;

                    OnPropertyChanged(nameof(AdjustTarget));
                }
            }
        }

        /// <summary>
        /// Validates the current target with its negative and positive offsets as if target
        /// adjustment were on. A PreValidationException resets both offsets to 0 through their
        /// setters, a normal return leaves them unchanged, and a missing fixture model view skips
        /// the check.
        /// </summary>
        private void ValidateAndResetDeltaValues()
        {
            FixtureModelView presetAssignmentFixtureModelView = CorrespondingFixtureModelView;

            if (presetAssignmentFixtureModelView != null)
            {
                try
                {
                    presetAssignmentFixtureModelView.ValidateSetPoint(true, TargetSetPoint, NegativeDeltaValue, PositiveDeltaValue);
                }
                catch (PreValidationException)
                {
                    PositiveDeltaValue = 0;
                    NegativeDeltaValue = 0;
                }
            }
        }

        /// <summary>
        /// Operating Mode 
        /// </summary>
        public HvacOperatingMode HvacOperatingModeValue
        {
            get { return hvacOperatingModeValue; }
            set
            {
                if (hvacOperatingModeValue != value)
                {
                    PresetAssignment.UpdateParameter(AssignableObjectModelView.HvacOperatingModeParameterType, (int)value);
                    
                    hvacOperatingModeValue = value;
                    
                    OnPropertyChanged(nameof(HvacOperatingModeValue));
                }
            }
        }

        /// <summary>
        /// HVAC Fan Speed Value 
        /// </summary>
        public HvacFanSpeed HvacFanSpeedValue
        {
            get { return hvacFanSpeedValue; }
            set
            {
                if (hvacFanSpeedValue != value)
                {
                    PresetAssignment.UpdateParameter(AssignableObjectModelView.HvacFanSpeedParameterType, (int)value);
                    
                    hvacFanSpeedValue = value;
                    
                    OnPropertyChanged(nameof(HvacFanSpeedValue));
                }
            }
        }

        /// <summary>
        /// Blinds Tilt value 
        /// </summary>
        public int BlindsTilt
        {
            get { return blindsTilt; }
            // The equality test uses the requested value, before any limiting, so a request that
            // gets limited to the current tilt still persists and notifies.
            set
            {
                if (blindsTilt != value)
                {
                    // Values rejected by either the soft sheer check or the vacancy check are
                    // replaced by MaxSoftSheerTiltLevel before anything is stored.
                    if (IsTiltValueNotSupportedForSoftSheer(value))
                    {
                        value = MaxSoftSheerTiltLevel;
                    }
                    else if (IsTiltValueNotSupportedForVacancy(value))
                    {
                        value = MaxSoftSheerTiltLevel;
                    }

                    // The possibly limited value, not the requested one, is what gets persisted
                    // and cached.
                    PresetAssignment.UpdateParameter(AssignableObjectModelView.BlindsTiltCommandParameterType, value);
                    
                    blindsTilt = value;
                    
                    // The tilt notification goes through the asynchronous helper at render
                    // priority, while VenetianBlindAction is raised directly.
                    RaisePropertyChangedEventAsync("BlindsTilt", DispatcherPriority.Render);
                    
                    OnPropertyChanged("VenetianBlindAction");

                    // After the stored value and field are updated, the live output is driven to
                    // the new level, and the soft sheer programming levels are then checked
                    // against the limited value.
                    AssignableObjectModelView.UpdatePresetAssignmentLevelInRealTime(AssignmentCommandType, this);
                    
                    ValidateAndUpdateProgrammingLevelsForSoftSheerShade(value, AssignableObjectModelView.BlindsTiltCommandParameterType);
                }
            }
        }

        /// <summary>
        /// ViewPrivacy Value 
        /// </summary>
        public ParameterValueDisplayObject ViewPrivacy
        {
            get { return viewPrivacy; }
            // Compared with Equals rather than !=, so equality follows
            // ParameterValueDisplayObject's own Equals.
            set
            {
                if (!viewPrivacy.Equals(value))
                {
                    viewPrivacy = value;
                
                    OnPropertyChanged("ViewPrivacy");
                }
            }
        }

        /// <summary>
        /// Properties Affected Value 
        /// </summary>
        public VenetianBlindAffectedProperties VenetianBlindAffectedValue
        {
            get { return venetianBlindAffectedValue; }
            // Besides persisting the choice, this writes the enum's integer value into Level, so
            // it also changes the level that AssignmentCommandData and the fade and delay checks
            // read.
            set
            {
                if (venetianBlindAffectedValue != value)
                {
                    PresetAssignment.UpdateParameter(AssignableObjectModelView.VenetianBlindAffectedPropertiesParameterType, (int)value);
                    
                    venetianBlindAffectedValue = value;

                    Level = (int)venetianBlindAffectedValue;

                    OnPropertyChanged(nameof(VenetianBlindAffectedValue));
                }
            }
        }
        /// <summary>
        /// HVAC System Mode
        /// </summary>
        public HVACSystemMode HVACSystemMode
        {
            get { return hvacSystemMode; }
            set
            {
                if (hvacSystemMode != value)
                {
                    PresetAssignment.UpdateParameter(AssignableObjectModelView.HVACSystemModeParameterType, (int)value);
                
                    hvacSystemMode = value;
                
                    OnPropertyChanged(nameof(HVACSystemMode));
                }
            }
        }

        /// <summary>
        /// Gets or sets the CIE1931 X program value
        /// </summary>
        public int CIE1931X
        {
            get { return cie1931X; }
            // Writes only when CanGoToLoadStateParameterBeUpdated allows this parameter and the
            // value differs. Any value except int.MinValue also switches the step to colour
            // tuning, while int.MinValue is stored without switching. Dependent colour parameters,
            // fade and delay, and for matching lamps the live output are then updated.
            set
            {
                if (this.CanGoToLoadStateParameterBeUpdated(AssignmentCommandParameterType.CIE1931X) && (cie1931X != value))
                {
                    if (value != int.MinValue)
                    {
                        // int.MinValue leaves the current command type in place.
                        AssignmentCommandType = AssignmentCommandType.AssignmentCommandTypeColorTuning;   
                    }
                    PresetAssignment.UpdateParameter(AssignmentCommandParameterType.CIE1931X, value);
                    cie1931X = value;
                    OnPropertyChanged(nameof(CIE1931X));
                    // Runs after the field is updated, so dependent colour parameters are derived
                    // from the new coordinate.
                    UpdateDepenedentParametersForOblaniaProgramming(AssignmentCommandParameterType.CIE1931X);
                    // Refreshes fade and delay after the command type may have just changed to
                    // colour tuning.
                    this.UpdateFadeAndDelayValueIfNeeded();
                    // The live preview runs only for chroma zones whose control type passes the
                    // lamp-type check.
                    if (this.AssignableObjectModelView is ChromaZoneModelView chromaZoneModelView && chromaZoneModelView.ControlType.IsOblaniaOrColorSmartLamp())
                    {
                        chromaZoneModelView.UpdateProgrammingInRealTime(this);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the CIE1931 Y program value
        /// </summary>
        public int CIE1931Y
        {
            get { return cie1931Y; }
            // Same sequence as CIE1931X for the second colour coordinate, stored under its own
            // parameter type.
            set
            {
                if (this.CanGoToLoadStateParameterBeUpdated(AssignmentCommandParameterType.CIE1931Y) && (cie1931Y != value))
                {
                    if (value != int.MinValue)
                    {
                        AssignmentCommandType = AssignmentCommandType.AssignmentCommandTypeColorTuning;   
                    }
                    PresetAssignment.UpdateParameter(AssignmentCommandParameterType.CIE1931Y, value);
                    cie1931Y = value;
                    OnPropertyChanged("CIE1931Y");
                    UpdateDepenedentParametersForOblaniaProgramming(AssignmentCommandParameterType.CIE1931Y);
                    this.UpdateFadeAndDelayValueIfNeeded();
                    if (this.AssignableObjectModelView is ChromaZoneModelView chromaZoneModelView && chromaZoneModelView.ControlType.IsOblaniaOrColorSmartLamp())
                    {
                        chromaZoneModelView.UpdateProgrammingInRealTime(this);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the Vibrancy program value
        /// </summary>
        public int Vibrancy
        {
            get { return vibrancy; }
            // Unlike the coordinates, the property notification is raised after the dependent
            // parameters are updated, chroma programming notifications follow, and the live
            // preview is limited to control type ColorChangingLamp exactly.
            set
            {
                if (this.CanGoToLoadStateParameterBeUpdated(AssignmentCommandParameterType.Vibrancy) && (vibrancy != value))
                {
                    if (value != int.MinValue)
                    {
                        AssignmentCommandType = AssignmentCommandType.AssignmentCommandTypeColorTuning;   
                    }
                    PresetAssignment.UpdateParameter(AssignmentCommandParameterType.Vibrancy, value);
                    vibrancy = value;
                    this.UpdateDepenedentParametersForOblaniaProgramming(AssignmentCommandParameterType.Vibrancy);
                    OnPropertyChanged(nameof(Vibrancy));
                    this.UpdateFadeAndDelayValueIfNeeded();
                    this.RaisePropertyChangeForChromaZoneProgramming();
                    if (this.AssignableObjectModelView is ChromaZoneModelView chromaZoneModelView && chromaZoneModelView.ControlType == ControlType.ColorChangingLamp)
                    {
                        chromaZoneModelView.UpdateProgrammingInRealTime(this);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the ColorGamut program value
        /// </summary>
        public int ColorSwatchTemplateID
        {
            get { return colorSwatchTemplateId; }
            // The step listens for changes on the colour swatch template it points to. The handler
            // is detached from the previously stored template before it is attached to the new
            // one, so the step stops following the old template. int.MinValue on either side skips
            // the fetch.
            set
            {
                if (this.CanGoToLoadStateParameterBeUpdated(AssignmentCommandParameterType.ColorSwatchTemplateID) && (colorSwatchTemplateId != value))
                {
                    try
                    {
                        if (value != int.MinValue)
                        {
                            AssignmentCommandType = AssignmentCommandType.AssignmentCommandTypeColorTuning;   
                        }
                        
                        PresetAssignment.UpdateParameter(AssignmentCommandParameterType.ColorSwatchTemplateID, value);
                        
                        // Reads the field, which still holds the old ID at this point; it is
                        // overwritten only further down.
                        if (colorSwatchTemplateId != int.MinValue)
                        {
                            // The unsigned cast happens only after the int.MinValue check, so that
                            // value is never passed to Fetch.
                            ColorSwatchTemplate existingColorSwatchTemplate = ColorSwatchTemplate.Fetch((uint)colorSwatchTemplateId);
                            if (existingColorSwatchTemplate != null)
                            {
                                existingColorSwatchTemplate.PropertyChanged -= ColorSwatchTemplate_PropertyChanged;
                            }
                        }

                        if (value != int.MinValue)
                        {
                            
                            ColorSwatchTemplate newColorSwatchTemplate = ColorSwatchTemplate.Fetch((uint)value);
                            if (newColorSwatchTemplate != null)
                            {
                                newColorSwatchTemplate.PropertyChanged += ColorSwatchTemplate_PropertyChanged;
                            }
                        }
                        
                        colorSwatchTemplateId = value;
                        
                        this.UpdateDepenedentParametersForOblaniaProgramming(AssignmentCommandParameterType.ColorSwatchTemplateID);
                        
                        this.UpdateFadeAndDelayValueIfNeeded();
                        
                        this.RaisePropertyChangeForChromaZoneProgramming();
                        
                        if (this.AssignableObjectModelView is ChromaZoneModelView chromaZoneModelView && chromaZoneModelView.ControlType.IsOblaniaOrColorSmartLamp())
                        {
                            chromaZoneModelView.UpdateProgrammingInRealTime(this);
                        }
                    }
                    catch (PreValidationException e)
                    {
                        // A PreValidationException from any step above is logged at information
                        // level with the zone path and not rethrown. Steps after the throw are
                        // skipped, so if it came before the assignment the cached ID keeps its old
                        // value.
                        Log.LogInformation("ColorSwatchID {ColorSwatchId} can not be programmed on Chroma zone: {ChromaZone} | Error: {Error}", value, this.AssignableObjectModelView.FullPathWithoutRootArea, e.ToString());
                    }
                    
                    // Raised on every path past the guard, including after a logged failure, so
                    // the binding re-reads the field and shows whichever ID it holds.
                    OnPropertyChanged(nameof(ColorSwatchTemplateID));
                }
            }
        }
        /// <summary>
        /// Gets or sets the Natural Show Object ID program value
        /// </summary>
        public int NaturalShowObjectId
        {
            get { return naturalShowObjectId; }
            // Ignored while Level is 0. Any value except int.MinValue switches the command type to
            // NaturalShowAssignment. There is no CanGoToLoadStateParameterBeUpdated check and no
            // live preview for this property.
            set
            {
                if (naturalShowObjectId != value && this.Level != 0)
                {
                    if (value != int.MinValue)
                    {
                        AssignmentCommandType = AssignmentCommandType.NaturalShowAssignment;   
                    }
                    PresetAssignment.UpdateParameter(AssignmentCommandParameterType.NaturalShowObjectId, value);
                    naturalShowObjectId = value;
                    this.UpdateFadeAndDelayValueIfNeeded();
                    OnPropertyChanged(nameof(NaturalShowObjectId));
                    this.RaisePropertyChangeForChromaZoneProgramming();
                }
            }
        }

        /// <summary>
        /// Reports true only when the stored flag is set and the step's control type is
        /// ColorChangingLamp, so for other types it reads false while the field keeps its value.
        /// </summary>
        public bool IsAutoVibrancyOn
        {
            get
            {
                return isAutoVibrancyOn && (this.AssignmentControlType == ControlType.ColorChangingLamp);
            }
            set
            {
                // Always switches to colour tuning, even when the flag is turned off, and stores
                // the flag as 1 or 0. ChromaZoneDisplayString is notified as well so it is
                // re-read.
                if (this.CanGoToLoadStateParameterBeUpdated(AssignmentCommandParameterType.IsVibrancyOnKey) && (isAutoVibrancyOn != value))
                {
                    AssignmentCommandType = AssignmentCommandType.AssignmentCommandTypeColorTuning;   
                    PresetAssignment.UpdateParameter(AssignmentCommandParameterType.IsVibrancyOnKey, Convert.ToInt32(value));
                    isAutoVibrancyOn = value;
                    this.UpdateDepenedentParametersForOblaniaProgramming(AssignmentCommandParameterType.IsVibrancyOnKey);
                    this.UpdateFadeAndDelayValueIfNeeded();
                    OnPropertyChanged(nameof(IsAutoVibrancyOn));
                    OnPropertyChanged(nameof(ChromaZoneDisplayString));
                }
            }
        }

        /// <summary>
        /// Gets or sets the WarmDimCurve override program value
        /// </summary>
        public int WarmDimCurveId
        {
            get { return warmDimCurveId; }
            set
            {
                // Same flow as the colour coordinates: guard, colour-tuning switch for real
                // values, persist, cache, dependent update, notifications, fade and delay refresh,
                // then live preview for lamps passing the lamp-type check.
                if (this.CanGoToLoadStateParameterBeUpdated(AssignmentCommandParameterType.WarmDimCurveId) && (warmDimCurveId != value))
                {
                    if (value != int.MinValue)
                    {
                        AssignmentCommandType = AssignmentCommandType.AssignmentCommandTypeColorTuning;   
                    }
                    PresetAssignment.UpdateParameter(AssignmentCommandParameterType.WarmDimCurveId, value);
                    warmDimCurveId = value;
                    this.UpdateDepenedentParametersForOblaniaProgramming(AssignmentCommandParameterType.WarmDimCurveId);
                    OnPropertyChanged("WarmDimCurveId");
                    this.UpdateFadeAndDelayValueIfNeeded();
                    this.RaisePropertyChangeForChromaZoneProgramming();
                    if (this.AssignableObjectModelView is ChromaZoneModelView chromaZoneModelView && chromaZoneModelView.ControlType.IsOblaniaOrColorSmartLamp())
                    {
                        chromaZoneModelView.UpdateProgrammingInRealTime(this);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the CCT value program value
        /// </summary>
        public int CCTValue
        {
            get { return cctValue; }
            set
            {
                // Differs from the other colour setters by pushing the live preview to every
                // chroma zone, with no lamp-type check.
                if (this.CanGoToLoadStateParameterBeUpdated(AssignmentCommandParameterType.CCTValue) && (this.CCTValue != value))
                {
                    if (value != int.MinValue)
                    {
                        AssignmentCommandType = AssignmentCommandType.AssignmentCommandTypeColorTuning;   
                    }
                    PresetAssignment.UpdateParameter(AssignmentCommandParameterType.CCTValue, value);
                    cctValue = value;
                    this.UpdateDepenedentParametersForOblaniaProgramming(AssignmentCommandParameterType.CCTValue);
                    OnPropertyChanged("CCTValue");
                    this.UpdateFadeAndDelayValueIfNeeded();
                    this.RaisePropertyChangeForChromaZoneProgramming();
                    if (this.AssignableObjectModelView is ChromaZoneModelView chromaZoneModelView)
                    {
                        chromaZoneModelView.UpdateProgrammingInRealTime(this);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the KaleidoDisplayID program value
        /// </summary>
        public int KaleidoDisplayID
        {
            get { return kaleidoDisplayID; }
            set
            {
                // Like NaturalShowObjectId, it is ignored while Level is 0 and switches to its own
                // display assignment command type for real values. It is stored under the display
                // swatch parameter type.
                if (this.KaleidoDisplayID != value && this.Level != 0)
                {
                    if (value != int.MinValue)
                    {
                        AssignmentCommandType = AssignmentCommandType.KaleidoDisplaysAssignment;   
                    }
                    PresetAssignment.UpdateParameter(AssignmentCommandParameterType.KaleidoDisplaysSwatchId, value);
                    kaleidoDisplayID = value;
                    this.UpdateFadeAndDelayValueIfNeeded();
                    OnPropertyChanged("KaleidoDisplayID");
                    this.RaisePropertyChangeForChromaZoneProgramming();
                }
            }
        }

        #endregion Database Properties

        #region Computed Properties

        /// <summary>
        /// Gets or Sets Trim - Trim-Level Value
        /// </summary>
        public int Trim
        {
            get
            {
                return trim;
            }
            // The field always follows the new value, but the parameter is written only for
            // command types other than Off, Toggle, StopRaisingOrLowering, RaiseLowerToggle and
            // StartSceneSequence; for those five the value is only cached.
            set
            {
                if (trim != value)
                {
                    switch (AssignmentCommandType)
                    {
                        case AssignmentCommandType.Off:
                        case AssignmentCommandType.Toggle:
                        case AssignmentCommandType.StopRaisingOrLowering:
                        case AssignmentCommandType.RaiseLowerToggle:
                        case AssignmentCommandType.StartSceneSequence:
                            break;
                        default:
                            // Written under the assignable object's own trim parameter type.
                            this.PresetAssignment.UpdateParameter(AssignableObjectModelView.TrimCommandParameterType, value);
                            break;
                    }
                    this.trim = value;
                }
                // Sits outside the inequality check, so the notification fires on every set, even
                // when the value is unchanged.
                OnPropertyChanged(nameof(Trim));
            }
        }

        /// <summary>
        /// Assignment Command Data
        /// </summary>
        public string AssignmentCommandData
        {
            // Packs the command type's integer and Level as "type:level"; a type whose integer is
            // 3 with Level 200 gives "3:200".
            get { return Convert.ToString((int)this.AssignmentCommandType) + ":" + Convert.ToString(this.Level); }
            // Splits on ':' and sets the command type before Level. Input without a colon throws
            // IndexOutOfRangeException at the second element, a non-numeric part throws
            // FormatException, and parts after a second colon are ignored.
            set
            {
                string[] commandData = value.Split(':');
                this.AssignmentCommandType = (AssignmentCommandType)Convert.ToInt32(commandData[0]);
                this.Level = Convert.ToInt32(commandData[1]);
            }
        }

        /// <summary>
        /// Decides whether fade time is shown. It is false unless the assignment holds a FadeTime
        /// parameter and has an assignable object; after that it depends on the control type, and
        /// types not listed in the switch stay false.
        /// </summary>
        public bool FadeEnabled
        {
            get
            {
                    bool returnValue = false;
                if (PresetAssignment.GetAssignmentCommandParameter(AssignmentCommandParameterType.FadeTime) != null)
                {
                    // Without an assignable object there is no control type to switch on, so fade
                    // stays hidden.
                    if (AssignableObjectModelView != null)
                    {
                        switch (AssignableObjectModelView.ControlType)
                        {
                            case ControlType.RelayConfigurable:
                                {
                                    // For a configurable relay, an On step at level 65280 shows
                                    // fade only when both bits of mask 6 are set in LevelOptions:
                                    // 6 or 7 pass, while 2 or 4 fail. Every other relay step shows
                                    // it.
                                    if (AssignmentCommandType == AssignmentCommandType.On && Level == 65280)
                                    {
                                        if ((this.LevelOptions & 6) == 6)
                                        {
                                            returnValue = true;
                                        }
                                    }
                                    else
                                    {
                                        returnValue = true;
                                    }
                                }
                                break;
                            case ControlType.BelridorDimmer:
                            case ControlType.Keypad:
                            case ControlType.AnalogOutput10V:
                                returnValue = true;
                                break;
                            case ControlType.ShadeController:
                            case ControlType.ShadeLifter:
                            case ControlType.ShadeRemote:
                            case ControlType.FanSpeedLoad:
                                returnValue = false;
                                break;
                            case ControlType.Unknown:
                            case ControlType.RefreshRequired:
                            case ControlType.LightSensor:
                                {
                                    // These types follow the ShowFadeTimeForShades visibility
                                    // preference; a missing preference leaves fade hidden.
                                    PreferenceDomainObjectBase showFadeTimeForShades = Singleton<PreferenceManager>.Instance.GetPreference("VisibilityPreferences", "ShowFadeTimeForShades", PreferenceTypes.VisibilityPreferences);
                                    if (showFadeTimeForShades != null)
                                    {
                                        returnValue = Convert.ToBoolean(showFadeTimeForShades.PreferenceValue);
                                    }
                                    break;
                                }
                            case ControlType.ColorChangingLamp:
                            case ControlType.KeypadController:
                            case ControlType.BacNetBelridor:
                            case ControlType.EnOceanKeypad:
                            {
                                // Fade is hidden only for a colour-tuning step at level 65280
                                // whose colour is set to unaffected; every other step on these
                                // types shows it.
                                if (AssignmentCommandType == AssignmentCommandType.AssignmentCommandTypeColorTuning && Level == 65280)
                                {
                                    if (this.IsColorSetToUnaffected)
                                    {
                                        returnValue = false;
                                    }
                                    else
                                    {
                                        returnValue = true;
                                    }
                                }
                                else 
                                {
                                    returnValue = true;
                                }
                                break;
                            }
                        }
                    }

                }
                    return returnValue;
            }
        }

        /// <summary>
        ///  DelayEnabled
        /// </summary>
        public bool DelayEnabled
        {
            get
            {
                // Starts true if the step already holds a delay or the ShowDelayTime preference is
                // on; after that the control type can only turn it off, never on.
                bool returnValue =
                   (this.IsDelayPresentInCommandParameterCollection ||
                   Convert.ToBoolean(Singleton<PreferenceManager>.Instance.GetPreferenceValue(
                           "VisibilityPreferences",
                           "ShowDelayTime")));
                // Only a true start value is narrowed, and only when an assignable object exists;
                // otherwise the start value is returned unchanged.
                if (returnValue && this.AssignableObjectModelView != null)
                {
                    switch (this.AssignableObjectModelView.ControlType)
                    {
                        // These three types never show delay, whatever the parameters or
                        // preference.
                        case ControlType.ColorChangingLamp:
                        case ControlType.BacNetBelridor:
                        case ControlType.EnOceanKeypad:
                            returnValue = false;
                            break;
                        case ControlType.KeypadController:
                            // A keypad controller hides delay only for a colour-tuning step at
                            // level 65280 with colour unaffected, the same case that hides fade on
                            // lamp types.
                            if (AssignmentCommandType == AssignmentCommandType.AssignmentCommandTypeColorTuning &&
                                Level == 65280)
                            {
                                if (this.IsColorSetToUnaffected)
                                {
                                    returnValue = false;
                                }


                            }

                            break;
                    }
                }
                return returnValue;
            }
        }

        /// <summary>
        /// IsDelayEnabled
        /// </summary>
        public bool IsDelayEnabled
        {
            get
            {
                // True only when the control type supports delay and DelayEnabled also allows it.
                return AssignableObjectModelView.ControlType.DoesSupportDelay() && DelayEnabled;
            }
        }

        /// <summary>
        /// ZoneModelView
        /// </summary>
        public ZoneModelView ZoneModelView
        {
            get
            {
                // Returns null when the assignable object is not a zone, so callers must check
                // before use.
                if (AssignableObjectModelView is ZoneModelView)
                {
                    return (ZoneModelView)this.AssignableObjectModelView;
                }
                return null;
            }
        }

        /// <summary>
        /// Is Delay Present In CommandParameter Collection
        /// </summary>
        public bool IsDelayPresentInCommandParameterCollection
        {
            get
            {

                // Begins with whether the command type accepts delay or fade at all; if not, the
                // answer is false with no further checks.
                bool returnValue = this.CanApplyDelayOrFadeOnAssignmentCommandType();
                if (returnValue)
                {
                    if (this.AssignmentCommandType == AssignmentCommandType.On)
                    {
                        // For an On step at level 65280, or any On step with LevelOptions 0, both
                        // bits of mask 6 must be set. LevelOptions 0 can never pass, so such a
                        // step gets false here.
                        if (Level == 65280 || LevelOptions == 0)
                        {
                            if ((LevelOptions & 6) != 6)
                            {
                                returnValue = false;
                            }
                        }
                    }

                    // A missing DelayTime parameter always gives false. For a local dimmer load
                    // the result is replaced outright: phantom local dimmers give false, and any
                    // other gives true only when its preset is a hold preset, even if the On check
                    // above had set false.
                    if (PresetAssignment.GetAssignmentCommandParameter(AssignmentCommandParameterType.DELAY_TIME) == null)
                    {
                        returnValue = false;
                    }
                    else if (this.IsDimmerLocalLoad)
                    {
                        if (this.AssignableObjectModelView.ControlType == ControlType.PhantomDimmerLocal)
                        {
                            returnValue = false;
                        }
                        else
                        {
                            // Searches the programming ancestor's preset containers for the one
                            // whose Preset is this step's PresetModelView. When none matches, or
                            // there is no programming ancestor (a scene's step), the
                            // null-conditional yields null, which is not HoldPreset, so the result
                            // is false.
                            PresetContainerModelView presetContainerModelView = (this.GetAncestorObject(ObjectType.ProgrammingModel) as ProgrammingModelView)?.PresetContainerModelViewCollection.FirstOrDefault(i => i.Preset == this.PresetModelView);
                            returnValue = presetContainerModelView?.PresetType == PresetType.HoldPreset;
                        }
                    }


                }
                return returnValue;
            }
        }

        /// <summary>
        /// Gets the preset model view to which this assignment belongs.
        /// </summary>
        public PresetModelView PresetModelView
        {
            get
            {
                // A direct cast of the parent; it holds under a scene too, since SceneModelView
                // derives from PresetModelView.
                return (PresetModelView)this.ParentModelView;
            }
        }


        #endregion Computed Properties
    }
}
