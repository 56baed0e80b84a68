/*
 * Builds the human-readable summary of what a preset assignment programs, normalizes its command
 * type and level after the level options or level change, loads stored command parameters into its
 * properties, and decides which color-fixture settings may be edited. WhereProgrammedDisplayString
 * picks its text by AssignmentCommandGroup: from LevelParameterCollection entries, from HVAC set
 * points and state values, or from ChromaZoneDisplayStringCalculator.
 * UpdateCommandAccordingToLevelOptions and UpdateLevelAccordingToCommandType both read
 * AssignmentCommandType and AssignmentControlType, so running them after the command or level
 * changes keeps Level consistent with the command. SetParameterValue fills the same properties
 * that the display string and the edit check later read.
 */
using System;
using System.Linq;
using System.Text;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.ModelViews
{
	public partial class PresetAssignmentModelView : DomainObjectModelViewBase, 
				IParentModelViewType<PresetModelView, Preset>,
				IParentModelViewType<SceneModelView, Scene>
	{
		#region Public Methods

        /// <summary>
        /// This method builds the specific where programmed display strings based 
        /// on the AssignmentCommandGroup
        /// </summary>
        /// <returns>Where programmed display string for the given assignment</returns>
        public override string WhereProgrammedDisplayString()
        {
            // Every case below assigns this before breaking or jumping to default, so it is always
            // set when returned.
            string whereProgrammedDisplayString;
            switch (this.AssignmentCommandGroup)
            {
                case AssignmentCommandGroup.GreenTrimGroup:
                    {
                        // Gives "trim, label", where the label comes from the first
                        // LevelParameterCollection entry whose DisplayValue equals Level and whose
                        // DisplayObjectCommand equals the command type; First throws if no entry
                        // matches both.
                        whereProgrammedDisplayString = string.Format("{0}, {1}",
                            I18NUtilities.ConvertToTrimPercentString(this.Trim),
                            this.LevelParameterCollection.First(i => i.DisplayValue == this.Level &&
                            this.AssignmentCommandType == i.DisplayObjectCommand).DisplayString);
                        break;
                    }

                case AssignmentCommandGroup.MotorLimit:
                    {
                        // Matches on the command type only and ignores Level, so the first entry
                        // for that command supplies the label.
                        whereProgrammedDisplayString =
                            LevelParameterCollection.First(i => this.AssignmentCommandType == i.DisplayObjectCommand).DisplayString;
                    }
                    break;

                case AssignmentCommandGroup.HVACData:
                    {
                        // The cast assumes this group is only used when the assigned object is an
                        // HVAC zone; the zone decides between the single-target layout and the
                        // separate heat/cool layout.
                        HVACZoneModelView HVACZoneModelViewPtr = (HVACZoneModelView)(this.AssignableObjectModelView);
                        if (HVACZoneModelViewPtr.DoesSupportSingleSetPoint)
                        {
                            // Starts empty so that when only delta values are adjusted the target
                            // part adds nothing to the text.
                            string targetSetPoint = string.Empty;
                            // Set points appear only if the target or the deltas are adjusted;
                            // otherwise only schedule state, operating mode and fan speed are
                            // shown.
                            if (this.AdjustTarget || this.AdjustDeltaValues)
                            {
                                if (this.AdjustTarget)
                                {
                                    targetSetPoint = string.Format("{0} {1}",
                                                                   PresetAssignment.GetTargetSetPointInTemperatureUnit(TargetSetPoint),
                                                                   ProjectModelView.GetInstance.TemperatureUnits.Notation());
                                }

                                if (this.AdjustDeltaValues)
                                {
                                    // Adds the delta range after the target, e.g. target "T" and
                                    // deltas a and b give "T (a to b)"; with no target the text
                                    // starts " (a to b)", and TrimStart removes the leading space.
                                    targetSetPoint = string.Format("{0} ({1} {2} {3})",
                                                                   targetSetPoint,
                                                                   string.Format("{0} {1}",
                                                                                 PresetAssignment.GetDriftValueInTemperatureUnit(this.NegativeDeltaValue),
                                                                                 ProjectModelView.GetInstance.TemperatureUnits.Notation()),
                                                                   VisualIdManager.GetManager().GetString(I18NStringKey.Deltas_To),
                                                                   string.Format("{0} {1}",
                                                                                 PresetAssignment.GetDriftValueInTemperatureUnit(this.PositiveDeltaValue),
                                                                                 ProjectModelView.GetInstance.TemperatureUnits.Notation())).TrimStart();
                                }

                                // Uses the same " ," separators as the other HVAC branches, with
                                // the set-point text first.
                                whereProgrammedDisplayString = string.Format("{0} ,{1} ,{2} ,{3}", targetSetPoint, this.HvacScheduleStateValue.GetValueString(), this.HvacOperatingModeValue.GetValueString(), this.HvacFanSpeedValue.GetValueString());
                            }
                            else
                            {
                                // Neither target nor deltas are adjusted, so no temperature
                                // appears in the summary.
                                whereProgrammedDisplayString = string.Format("{0} ,{1} ,{2}", this.HvacScheduleStateValue.GetValueString(), this.HvacOperatingModeValue.GetValueString(), this.HvacFanSpeedValue.GetValueString());
                            }
                        }
                        else
                        {
                            // Nullable so that a mode the fixture does not offer leaves its set
                            // point out of the text.
                            double? heatSetPoint = null;
                            double? coolSetPoint = null;

                            // Checks the heat bit in the fixture's available operating modes mask;
                            // the heat set point is converted to the project temperature unit only
                            // when that bit is set.
                            if ((HVACZoneModelViewPtr.AssignedFixtureModelView.AvailableOperatingModes & InfoObjects.ModelInfo.ThirdPartyHvacDevices.OperatingModes.Heat) == InfoObjects.ModelInfo.ThirdPartyHvacDevices.OperatingModes.Heat)
                            {
                                heatSetPoint = PresetAssignment.GetTargetSetPointInTemperatureUnit(this.HeatSetPoint);
                            }

                            if ((HVACZoneModelViewPtr.AssignedFixtureModelView.AvailableOperatingModes & InfoObjects.ModelInfo.ThirdPartyHvacDevices.OperatingModes.Cool) == InfoObjects.ModelInfo.ThirdPartyHvacDevices.OperatingModes.Cool)
                            {
                                coolSetPoint = PresetAssignment.GetTargetSetPointInTemperatureUnit(this.CoolSetPoint);
                            }
                            
                            // Set points appear only when the assignment adjusts them; otherwise
                            // the summary matches the no-set-point layout.
                            if (this.AdjustSetPoints)
                            {
                                if (coolSetPoint.HasValue || heatSetPoint.HasValue)
                                {
                                    // A null set point formats as empty, so a heat-only fixture
                                    // with heat 20 gives "20/ ,schedule ,mode,fan".
                                    whereProgrammedDisplayString = string.Format("{0}/{1} ,{2} ,{3},{4}",
                                        heatSetPoint, coolSetPoint,
                                        this.HvacScheduleStateValue.GetValueString(), this.HvacOperatingModeValue.GetValueString(), this.HvacFanSpeedValue.GetValueString());
                                }
                                else
                                {
                                    // Reached when set points are adjusted but the fixture offers
                                    // neither heat nor cool.
                                    whereProgrammedDisplayString = string.Format("{0} ,{1},{2}",
                                        this.HvacScheduleStateValue.GetValueString(), this.HvacOperatingModeValue.GetValueString(), this.HvacFanSpeedValue.GetValueString());
                                }
                            }
                            else
                            {
                                whereProgrammedDisplayString = string.Format("{0} ,{1},{2}",
                                        this.HvacScheduleStateValue.GetValueString(), this.HvacOperatingModeValue.GetValueString(), this.HvacFanSpeedValue.GetValueString());
                            } 
                        }

                        break;
                    }
                case AssignmentCommandGroup.QSShadeLevel:
                    {
                        // Matches on Level alone, then prefixes the localized position label, e.g.
                        // "Position - label".
                        whereProgrammedDisplayString =
                            LevelParameterCollection.First(i => i.DisplayValue == this.Level).DisplayString;
                        whereProgrammedDisplayString =
                            string.Format("{0} - {1}", BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.General_Position), whereProgrammedDisplayString);
                        break;
                    }

                case AssignmentCommandGroup.VenetianBlind:
                    {
                        // Same pattern as the shade case, but prefixed with the localized
                        // tilt-angle label.
                        whereProgrammedDisplayString =
                                 LevelParameterCollection.First(i => i.DisplayValue == this.Level).DisplayString;
                        whereProgrammedDisplayString =
                                 string.Format("{0} - {1}", BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Tilt_Angle_VenetianBlind_Text), whereProgrammedDisplayString);
                        break;
                    }
                case AssignmentCommandGroup.LoadState:
                    {
                        // Set-color-and-level commands show only the level string; other
                        // color-level commands also use NaturalShowObjectId.
                        whereProgrammedDisplayString = AssignmentCommandType == AssignmentCommandType.SETCOLORANDLEVEL ?
                                                       ChromaZoneDisplayStringCalculator.GetLevelString(Level) :
                                                       ChromaZoneDisplayStringCalculator.GetLevelText(Level, NaturalShowObjectId);
                        break;
                    }
                case AssignmentCommandGroup.CCTOnly:
                    {
                        // Color-only commands always use the text form that takes the natural show
                        // id.
                        whereProgrammedDisplayString = ChromaZoneDisplayStringCalculator.GetLevelText(Level, NaturalShowObjectId);
                        break;
                    }
                // Both groups share one path: use the stage-aware text only when an NLO stage and
                // the shade group's NaturalLightOptimizerShowMV both exist.
                case AssignmentCommandGroup.ShadeGroupPreset:
                case AssignmentCommandGroup.VenetianShadeGroupPreset:
                    {
                        //Classic Eco Lift and classic Nlo Lift will use the default workflow
                        if (this.GetNLOStageModelView() == null || ((ShadeGroupModelView)this.AssignableObjectModelView).NaturalLightOptimizerShowMV == null)
                        {
                            goto default;
                        }

                        // Fetched again here; the stage object goes to the overload of
                        // WhereProgrammedDisplayStringForLevel that takes it.
                        NaturalLightOptimizerStageModelView stageMV = this.GetNLOStageModelView();
                        whereProgrammedDisplayString = WhereProgrammedDisplayStringForLevel(stageMV);

                        break;
                    }
                default:
                    {
                        // A whole-home-load command on a local dimmer load shows the fixed
                        // localized load-level label; every other case uses the parameterless
                        // level text.
                        whereProgrammedDisplayString = this.AssignmentCommandType == AssignmentCommandType.WHOLEHOMELOAD && this.IsDimmerLocalLoad ?
                            VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.Load_Level) : WhereProgrammedDisplayStringForLevel();
                        break;
                    }
            }
            return whereProgrammedDisplayString;
        }

        /// <summary>
        /// Updates the AssignmentCommandType based on the LevelOption, if any
        /// </summary>
        public void UpdateCommandAccordingToLevelOptions()
        {
            // Device does not support programming with unaffected level option -
            // So the conversion logic will be applied
            // ***********************Important note *******************************
            // This check will always be false on PC as Product Type will always
            // be set to Home Works QS or Grafik Eye QS on PC even though projects / systems
            // may have Security Input devices
            // **********************************************************************
            if (LevelOptions == (int)LevelOption.None)
            {
                // The conversion applies only to dim-keypad commands, and only when the product
                // type cannot program the unaffected level option on a security input.
                if (AssignmentCommandType == AssignmentCommandType.DIMKEYPAD &&
                    !GulliverConfiguration.Instance.ProductType.CanAllowProgrammingWithUnaffectedLevelOptionOnSecurityInput())
                {
                    // An Unaffected level cannot stay on a dim-keypad command here, so it becomes
                    // a whole-home-load command.
                    if (Level == (int)LevelOption.Unaffected)
                    {
                        AssignmentCommandType = AssignmentCommandType.WHOLEHOMELOAD;
                    }
                    else
                    {
                        // For this product type, the control types listed below keep the
                        // dim-keypad command rather than being converted.
                        bool isQsDevice = GulliverConfiguration.Instance.ProductType.IsQuantumResiProduct();

                        // Control type value correspond to the newly added contact closures in HW-QS devices
                        if (isQsDevice && (AssignmentControlType == ControlType.Button_Press_Sensor ||
                                AssignmentControlType == ControlType.Button_Hold_Sensor ||
                                AssignmentControlType == ControlType.Switch_Keypad_Talk ||
                                AssignmentControlType == ControlType.Ratchet_Keypad_Talk ||
                                AssignmentControlType == ControlType.Sanitize_Keypad ||
                                AssignmentControlType == ControlType.Motion ||
                                AssignmentControlType == ControlType.Ultrasonic ||
                                AssignmentControlType == ControlType.Dual_Technology ||
                                AssignmentControlType == ControlType.Waveform ||
                                AssignmentControlType == ControlType.Directly_Configured ||
                                AssignmentControlType == ControlType.Hybrid_Control_Station))
                        {
                            // The command is already DIMKEYPAD here, so this assignment leaves it
                            // unchanged.
                            AssignmentCommandType = AssignmentCommandType.DIMKEYPAD;
                        }
                        else
                        {
                            // Otherwise switched controls (Switch and Switched_Control_Station)
                            // get SWITCHEDLOAD and every other control type gets DIMMEDLOAD.
                            AssignmentCommandType = (AssignmentControlType == ControlType.Switch ||
                                                     AssignmentControlType == ControlType.Switched_Control_Station) ?
                                                    AssignmentCommandType.SWITCHEDLOAD :
                                                    AssignmentCommandType.DIMMEDLOAD;
                        }
                    }
            }
            }
        }

        /// <summary>
        /// Updates the level based on the command type
        /// </summary>
        /// <param name="newLevelValue">new level value</param>
        public void UpdateLevelAccordingToCommandType(int newLevelValue)
        {
            // check the levelvalue instead of level option lock since 
            // due to the way the levelOption is being updated the lock might or might not be
            // true when a cliked
            if (AssignmentCommandType == AssignmentCommandType.DIMKEYPAD && (newLevelValue == (int)LevelOption.Toggle ||
                                                                newLevelValue == (int)LevelOption.Unaffected))
            {
                // Both Toggle and Unaffected are stored as Unaffected when PresetAssignment allows
                // it; if it does not, the value falls through to the checks below.
                if (PresetAssignment.CanSetUnaffectedForDimmedAndSwitchedInSecurityMode(newLevelValue))
                {
                Level = (int)LevelOption.Unaffected;                
                    return;
                }
            }

            // Switched controls can only be off or on, so any level is reduced to 0 or 100 unless
            // the command is whole-home load.
            if (AssignmentControlType == ControlType.Switch ||
                AssignmentControlType == ControlType.Switched_Control_Station)
            {
                if (AssignmentCommandType != AssignmentCommandType.WHOLEHOMELOAD)
                {
                    // For example, -1 or 0 gives 0, and 1 or 45 gives 100.
                    Level = (newLevelValue <= 0) ? 0 : 100;
                    return;
                }
            }

            // Values from 0 to 100 are stored as given; values outside that range are dropped and
            // Level is left unchanged.
            if (newLevelValue >= 0 && newLevelValue <= 100)
            {
                Level = newLevelValue;
            }
            else if (AssignmentCommandType == AssignmentCommandType.VenetianBlinds_Level_Tilt && newLevelValue == (int)LevelOption.Unaffected)
            {
                // Venetian level-and-tilt commands are the only ones that accept the out-of-range
                // Unaffected option.
                Level = newLevelValue;
            }
        }

        #endregion Public Methods      

		#region Private Methods

		/// <summary>
		/// Copies one stored parameter into the matching property, chosen by its parameter type;
		/// parameter types not listed change nothing.
		/// </summary>
		private void SetParameterValue(AssignmentCommandParameter assignmentCommandParameter)
		{
			switch (assignmentCommandParameter.ParameterType)
			{
                // All of these parameter types store their value as the assignment's Level.
                case AssignmentCommandParameterType.Level:
                case AssignmentCommandParameterType.DIMDOWNBYPERCENT:
                case AssignmentCommandParameterType.DIMUPBYPERCENT:
                case AssignmentCommandParameterType.PRESETGOTOPRESET:
                case AssignmentCommandParameterType.PANICGOTO:
                case AssignmentCommandParameterType.ZONESETPOINTTEMPERATURE:
                case AssignmentCommandParameterType.CANCEL_MAX_LEVEL_IN_SECURITY_MODE:
                case AssignmentCommandParameterType.Scene:
                case AssignmentCommandParameterType.ZONELOCALBUTTONMAIN:
                case AssignmentCommandParameterType.ZONELOCALBUTTONACCENT:
                case AssignmentCommandParameterType.ZONELOCALBUTTONOFF:
                case AssignmentCommandParameterType.ZONELOCALBUTTON:
                case AssignmentCommandParameterType.BLINDS_LEVEL:
                case AssignmentCommandParameterType.WHOLEHOMELOAD:
                case AssignmentCommandParameterType.POSITIONING_PERCENT:
                    {
                        this.Level = assignmentCommandParameter.ParameterValue;
                        return;
                    }
                case AssignmentCommandParameterType.DIMKEYPAD:
                    {
                        this.Level = assignmentCommandParameter.ParameterValue;
                        return;
                    }
                case AssignmentCommandParameterType.SWITCHEDKEYPAD:
                    {
                        this.Level = assignmentCommandParameter.ParameterValue;
                        return;
                    }
                case AssignmentCommandParameterType.Delay:
                    {
                        this.Delay = assignmentCommandParameter.ParameterValue;
                        return;
                    }
                case AssignmentCommandParameterType.Fade:
                    {
                        this.Fade = assignmentCommandParameter.ParameterValue;
                        return;
                    }
                case AssignmentCommandParameterType.TRIM:
                    {
                        this.Trim = assignmentCommandParameter.ParameterValue;
                        return;
                    }
                case AssignmentCommandParameterType.Green:
                    {
                        this.GreenOffset = assignmentCommandParameter.ParameterValue;
                        return;
                    }
                case AssignmentCommandParameterType.SETPOINT_HEAT:
                    {
                        this.HeatSetPoint = assignmentCommandParameter.ParameterValue;
                        return;
                    }
                case AssignmentCommandParameterType.SETPOINT_COOL:
                    {
                        this.CoolSetPoint = assignmentCommandParameter.ParameterValue;
                        return;
                    }
                // Writes the backing field rather than the property, so the property setter does
                // not run; the change notification is raised by name instead.
                case AssignmentCommandParameterType.DELTA_LOWER_BOUNDARY:
                    {
                        this.negativeDeltaValue = assignmentCommandParameter.ParameterValue;
                        OnPropertyChanged("NegativeDeltaValue");
                        break;
                    }
                case AssignmentCommandParameterType.DELTA_UPPER_BOUNDARY:
                    {
                        this.positiveDeltaValue = assignmentCommandParameter.ParameterValue;
                        OnPropertyChanged("PositiveDeltaValue");
                        break;
                    }
                case AssignmentCommandParameterType.SYSTEMMODE:
                    {
                        this.HVACSystemMode = (HVACSystemMode)assignmentCommandParameter.ParameterValue;
                        return;
                    }
                case AssignmentCommandParameterType.SCHEDULEEVENT_HVACSCHEDULESTATE:
                    {
                        this.HvacScheduleStateValue = (HvacScheduleState)assignmentCommandParameter.ParameterValue;
                        return;
                    }
                case AssignmentCommandParameterType.AdjustSetPoints:
                    {
                        // Any nonzero value means true, and 0 means false.
                        this.AdjustSetPoints = (assignmentCommandParameter.ParameterValue != 0);
                        return;
                    }
                case AssignmentCommandParameterType.AdjustDeltaValues:
                    {
                        // Like the delta cases, writes the field directly and then raises the
                        // notification by hand.
                        this.adjustDeltaValues = (assignmentCommandParameter.ParameterValue != 0);
                        OnPropertyChanged("AdjustDeltaValues");
                        break;
                    }
                case AssignmentCommandParameterType.AdjustTarget:
                    {
                      this.adjustTarget = (assignmentCommandParameter.ParameterValue != 0);
                      OnPropertyChanged("AdjustTarget");
                      break;
                    }
                  case AssignmentCommandParameterType.TargetSetPoint:
                    {
                      // Stored as a raw value; WhereProgrammedDisplayString converts it to the
                      // temperature unit only when it is displayed.
                      this.TargetSetPoint = assignmentCommandParameter.ParameterValue;
                      break;
                    }
                case AssignmentCommandParameterType.BlindsTilt:
                    {
                        this.BlindsTilt = assignmentCommandParameter.ParameterValue;
                        break;
                    }
                case AssignmentCommandParameterType.VENETIANBLIND_LEVEL_TILT:
                    {
                        // One value is used twice: as Level and, cast, as the affected-properties
                        // flags of the venetian blind.
                        this.Level = assignmentCommandParameter.ParameterValue;
                        this.VenetianBlindAffectedValue = (VenetianBlindAffectedProperties)assignmentCommandParameter.ParameterValue;
                        break;
                    }
                case AssignmentCommandParameterType.HvacOperatingMode:
                    {
                        this.HvacOperatingModeValue = (HvacOperatingMode)assignmentCommandParameter.ParameterValue;
                        break;
                    }
                case AssignmentCommandParameterType.HvacFanSpeed:
                    {
                        this.HvacFanSpeedValue = (HvacFanSpeed)assignmentCommandParameter.ParameterValue;
                        break;
                    }
                case AssignmentCommandParameterType.LEVELOPTION:
                case AssignmentCommandParameterType.LevelOptions:
                    {
                        // Both parameter types feed the single LevelOptions value that
                        // UpdateCommandAccordingToLevelOptions compares with LevelOption.None.
                        this.LevelOptions = assignmentCommandParameter.ParameterValue;
                        break;
                    }
                case AssignmentCommandParameterType.CHROMA_ZONE_CIE_X:
                    {
                        // Each color parameter sets its field, raises its own notification, then
                        // raises the shared color-programming notifications.
                        this.cie1931X = assignmentCommandParameter.ParameterValue;
                        OnPropertyChanged("CIE1931X");
                        this.RaisePropertyChangeForChromaZoneProgramming();
                        break;
                    }
                case AssignmentCommandParameterType.CHROMA_ZONE_CIE_Y:
                    {
                        this.cie1931Y = assignmentCommandParameter.ParameterValue;
                        OnPropertyChanged("CIE1931Y");
                        this.RaisePropertyChangeForChromaZoneProgramming();
                        break;
                    }
                case AssignmentCommandParameterType.CHROMA_ZONE_VIBRANCY:
                    {
                        this.vibrancy = assignmentCommandParameter.ParameterValue;
                        OnPropertyChanged("Vibrancy");
                        RaisePropertyChangeForChromaZoneProgramming();
                        break;
                    }
                case AssignmentCommandParameterType.CHROMA_ZONE_COLOR_SWATCH_TEMPLATE:
                    {
                        this.colorSwatchTemplateId = assignmentCommandParameter.ParameterValue;
                        OnPropertyChanged("ColorSwatchTemplateID");
                        this.RaisePropertyChangeForChromaZoneProgramming();
                        break;
                    }
                case AssignmentCommandParameterType.CHROMA_ZONE_NATURAL_SHOW_ID:
                    {
                        this.naturalShowObjectId = assignmentCommandParameter.ParameterValue;
                        OnPropertyChanged("NaturalShowObjectId");
                        this.RaisePropertyChangeForChromaZoneProgramming();
                        break;
                    }
                case AssignmentCommandParameterType.KALEIDO_EFFECTS_DISPLAY_ID:
                    {
                        this.KaleidoDisplayID = assignmentCommandParameter.ParameterValue;
                        OnPropertyChanged("KaleidoDisplayID");
                        this.RaisePropertyChangeForChromaZoneProgramming();
                        break;
                    }
                case AssignmentCommandParameterType.CHROMA_ZONE_AUTO_VIBRANCY:
                    {
                        // Convert.ToBoolean on an int gives true for any nonzero value.
                        this.isAutoVibrancyOn = Convert.ToBoolean(assignmentCommandParameter.ParameterValue);
                        OnPropertyChanged("IsAutoVibrancyOn");
                        break;
                    }
                case AssignmentCommandParameterType.CHROMA_ZONE_WARM_DIM_CURVE:
                    {
                        // int.MinValue means no value here; any real warm-dim curve first clears
                        // the conflicting go-to-load-state parameters, then the value is stored.
                        if (assignmentCommandParameter.ParameterValue != int.MinValue)
                        {
                            ResetConflictingGoToLoadStateParameters();
                        }
                        this.warmDimCurveId = assignmentCommandParameter.ParameterValue;
                        OnPropertyChanged("WarmDimCurveId");
                        this.RaisePropertyChangeForChromaZoneProgramming();
                        break;
                    }
                case AssignmentCommandParameterType.CHROMA_ZONE_CCT:
                    {
                        // The same rule as the warm-dim case: a real CCT value first clears
                        // conflicting parameters, while int.MinValue is stored without clearing
                        // anything.
                        if (assignmentCommandParameter.ParameterValue != int.MinValue)
                        {
                            ResetConflictingGoToLoadStateParameters();
                        }
                        this.cctValue = assignmentCommandParameter.ParameterValue;
                        OnPropertyChanged("CCTValue");
                        this.RaisePropertyChangeForChromaZoneProgramming();
                        break;
                    }
                default:
                    {
                        // Unknown parameter types are ignored and leave every property unchanged.
                        break;
                    } 
            }
        }
     
        /// <summary>
        /// This method checks if a given setting is available for Oblania or not.
        /// If checked for other devices, returns true always.
        /// </summary>
        public bool IsEditableSettingAvailableForOblania(EditableSettingType editableSettingType)
        {
            // Defaults to true, so non-color controls and setting types not handled below are
            // always reported as editable.
            bool isEditableSettingAvailable = true;

            // Only Chroma_Zone controls are restricted; the result depends on which color values
            // hold something other than int.MinValue.
            if (AssignmentControlType == ControlType.Chroma_Zone)
            {
                switch (editableSettingType)
                {
                    case EditableSettingType.Level:
                        // Level is editable only when a swatch template or a CCT value is set; for
                        // example, with only CIE1931X set this gives false.
                        isEditableSettingAvailable = ColorSwatchTemplateID != int.MinValue ||
                                                      CCTValue != int.MinValue;
                        break;
                    case EditableSettingType.ColorSwatch:
                        // Swatch is editable when a warm-dim curve, a CIE X value or a CCT value
                        // is set; CIE1931Y is not checked.
                        isEditableSettingAvailable = WarmDimCurveId != int.MinValue ||
                                                      CIE1931X != int.MinValue ||
                                                      CCTValue != int.MinValue;
                        break;
                    // Setting types not listed keep the default true.
                    default:
                        break;

                }
            }

            return isEditableSettingAvailable;
        }
		#endregion Private Methods
	}
}
