/*
 * Works out and reads the command programming a preset applies to one assignable target. Shade
 * targets get their command type and venetian-state parameter adjusted from the target's control
 * type and the enclosing programming model. Compile helpers read delta, fan-speed, setpoint and
 * schedule parameters, falling back to Byte.MaxValue or UInt16.MaxValue when a value is absent or
 * does not apply. Other methods map a command type to its level parameter, apply default off
 * values, and clone an assignment into a Preset while recording the original-to-copy mapping in
 * the shared clipboard cache.
 */
using System;
using System.Linq;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
	#region PresetAssignment
	/// <summary>
	///	<code>PresetAssignment</code> is the programming for the Preset. Instances of this class are created for each control within a Room. 
	/// </summary>
	public partial class PresetAssignment : ProjectDomainObjectBase, IAssignmentCommandParameterOwner
	{
		#region Private Methods

		/// <summary>
		/// Updates the type of the assignment command for shade group.
		/// </summary>
        internal void UpdateAssignmentCommandTypeForShadeGroup() {
            // Only shade-group control types are touched; for any other control type the command
            // type and parameters stay exactly as they were.
            if (AssignableObject.ControlType.IsShadeGroupControlType()) {
                // Returns null when the assignment does not sit under a single-scene raise/lower
                // model, which sends control to the shade-button or remapping branches below.
                SingleSceneRaiseLowerProgrammingModel singleSceneRaiseLowerPresetModel = (SingleSceneRaiseLowerProgrammingModel)(GetAncestorObject(ObjectType.SingleSceneRaiseLowerProgrammingModel));
                if (singleSceneRaiseLowerPresetModel != null && AssignableObject.ControlType.IsVenetianOrSoftSheerShadeGroupControlType()) {
                    // Under a raise/lower model the command always follows the model's direction,
                    // replacing whatever command was stored before.
                    if (singleSceneRaiseLowerPresetModel.Direction == RaiseLowerDirection.Raise) {
                        this.AssignmentCommandType = AssignmentCommandType.SHADE_VENETIAN_USERSTATE_RAISE_INSTANT;
                    } else {
                        this.AssignmentCommandType = AssignmentCommandType.SHADE_VENETIAN_USERSTATE_LOWER_INSTANT;
                    }
                    // Venetian shade groups store 3 in the venetian-state parameter and other
                    // venetian or soft-sheer groups store 2, so the same command carries a
                    // different state count per group type.
                    if (AssignableObject.ControlType == ControlType.VENETIAN_SHADE_GROUP_ID) {
                        this.UpdateParameter(AssignmentCommandParameterType.VENETIAN_SHADE_STATES_PARAMETER, 3);
                    } else {
                        this.UpdateParameter(AssignmentCommandParameterType.VENETIAN_SHADE_STATES_PARAMETER, 2);
                    }
                } else if (IsAssignedToShadeButtonProgrammingModel() && AssignableObject.ControlType.IsVenetianOrSoftSheerShadeGroupControlType()) {
                    // Shade-button assignments always use the raise command, whatever direction
                    // was stored, with the same 3-or-2 state rule as the raise/lower branch.
                    this.AssignmentCommandType = AssignmentCommandType.SHADE_VENETIAN_USERSTATE_RAISE_INSTANT;
                    if (AssignableObject.ControlType == ControlType.VENETIAN_SHADE_GROUP_ID) {
                        this.UpdateParameter(AssignmentCommandParameterType.VENETIAN_SHADE_STATES_PARAMETER, 3);
                    } else {
                        this.UpdateParameter(AssignmentCommandParameterType.VENETIAN_SHADE_STATES_PARAMETER, 2);
                    }
                } else {
                    // Outside both models, the current command is remapped to the form that suits
                    // the current control type. For example, a stored venetian raise on a SHADE_ID
                    // target becomes SHADE_USERSTATE_INSTANT.
                    switch (this.AssignmentCommandType) {
                        case AssignmentCommandType.SHADE_VENETIAN_USERSTATE_RAISE_INSTANT:
                            if (AssignableObject.ControlType == ControlType.SHADE_ID) {
                                this.AssignmentCommandType = AssignmentCommandType.SHADE_USERSTATE_INSTANT;
                            } else if (AssignableObject.ControlType == ControlType.VENETIAN_SHADE_GROUP_ID) {
                                this.UpdateParameter(AssignmentCommandParameterType.VENETIAN_SHADE_STATES_PARAMETER, 1);
                            } else {
                                // For a group that is neither SHADE_ID nor venetian, a
                                // venetian-state value of 2 flips the command to lower and resets
                                // the value to 1. Any other value, or a missing parameter, leaves
                                // the raise command unchanged.
                                AssignmentCommandParameter parameter = this.ObservableAssignmentCommandParameters.FirstOrDefault(x => x.ParameterType == AssignmentCommandParameterType.VENETIAN_SHADE_STATES_PARAMETER);
                                if (parameter != null && parameter.ParameterValue == 2) {
                                    this.AssignmentCommandType = AssignmentCommandType.SHADE_VENETIAN_USERSTATE_LOWER_INSTANT;
                                    this.UpdateParameter(AssignmentCommandParameterType.VENETIAN_SHADE_STATES_PARAMETER, 1);
                                }
                            }
                            break;
                        case AssignmentCommandType.SHADE_VENETIAN_USERSTATE_LOWER_INSTANT:
                            if (AssignableObject.ControlType == ControlType.SHADE_ID) {
                                this.AssignmentCommandType = AssignmentCommandType.SHADE_LOWER_INSTANT;
                            } else if (AssignableObject.ControlType == ControlType.VENETIAN_SHADE_GROUP_ID) {
                                // On a venetian group a stored lower command becomes raise with
                                // state value 2. Other group types keep the lower command.
                                this.AssignmentCommandType = AssignmentCommandType.SHADE_VENETIAN_USERSTATE_RAISE_INSTANT;
                                this.UpdateParameter(AssignmentCommandParameterType.VENETIAN_SHADE_STATES_PARAMETER, 2);
                            }
                            break;
                        case AssignmentCommandType.SHADE_USERSTATE_INSTANT:
                            // A plain user-state command on a shade or venetian group is promoted
                            // to the venetian raise command with state value 1.
                            if (AssignableObject.ControlType == ControlType.SHADE_GROUP_ID || AssignableObject.ControlType == ControlType.VENETIAN_SHADE_GROUP_ID) {
                                this.AssignmentCommandType = AssignmentCommandType.SHADE_VENETIAN_USERSTATE_RAISE_INSTANT;
                                this.UpdateParameter(AssignmentCommandParameterType.VENETIAN_SHADE_STATES_PARAMETER, 1);
                            }
                            break;
                        // A shade lower command becomes venetian lower with state 1 on a shade
                        // group, and venetian raise with state 2 on a venetian group.
                        case AssignmentCommandType.SHADE_LOWER_INSTANT:
                            if (AssignableObject.ControlType == ControlType.SHADE_GROUP_ID) {
                                this.AssignmentCommandType = AssignmentCommandType.SHADE_VENETIAN_USERSTATE_LOWER_INSTANT;
                                this.UpdateParameter(AssignmentCommandParameterType.VENETIAN_SHADE_STATES_PARAMETER, 1);
                            } else if (AssignableObject.ControlType == ControlType.VENETIAN_SHADE_GROUP_ID) {
                                this.AssignmentCommandType = AssignmentCommandType.SHADE_VENETIAN_USERSTATE_RAISE_INSTANT;
                                this.UpdateParameter(AssignmentCommandParameterType.VENETIAN_SHADE_STATES_PARAMETER, 2);
                            }
                            break;
                        default:
                            // Any other command is replaced by the default command registered for
                            // the target's control type.
                            this.AssignmentCommandType = Singleton<DefaultAssignableObjectValues>.Instance.GetDefaultCommandType(this.AssignableObject.ControlType);
                            break;
                    }
                }
            }
        }

		/// <summary>
		/// Limits the parameters being included during the compile, in case the parent occupancy group is in bypass mode.
		/// </summary>
		/// <returns>Returns True or False.</returns>
		internal Boolean ShouldCompileForOccupancy()
		{
			// Defaults to true, so an assignment with no occupancy-group ancestor always compiles.
			Boolean shouldCompile = true;
			OccupancyGroup parentOccPGM = GetAncestorObject(ObjectType.OccupancyGroup) as OccupancyGroup;
			// Only an ancestor occupancy group that reports it should not compile excludes this
			// assignment.
			if (parentOccPGM != null && parentOccPGM.ShouldCompile() == false)
			{
				shouldCompile = false;
			}
			return shouldCompile;
		}

        /// <summary>
        /// Determins if should compile for shade toggle.
        /// </summary>
        /// <returns>Returns True or False.</returns>
        internal Boolean ShouldCompileForShadeToggle() {
            // SHADE_ID targets are excluded even under a shade-button model. Every other control
            // type compiles for toggle only when a shade-button model is an ancestor.
            return AssignableObject.ControlType != ControlType.SHADE_ID && IsAssignedToShadeButtonProgrammingModel();
        }

        /// <summary>
        /// Determins if preset assignment is assigned to shade button programming model.
        /// </summary>
        /// <returns>Returns True or False.</returns>
        public bool IsAssignedToShadeButtonProgrammingModel() {
            // A null ancestor, meaning no single-action model above this assignment, yields false.
            SingleActionProgrammingModel singleActionProgrammingModel = GetAncestorObject(ObjectType.SingleActionProgrammingModel) as SingleActionProgrammingModel;
            return singleActionProgrammingModel != null ? singleActionProgrammingModel.LightingControlType == LightingControlType.ShadeButton : false;
        }

		/// <summary>
		/// Returns false only when the requested value is the combined switched/dimmed value or
		/// UnAffected, and the target is a zone with valid lock/unlock programming in a
		/// security-mode preset. Every other case returns true.
		/// </summary>
		public Boolean CanSetUnaffectedForDimmedAndSwitchedInSecurityMode(Int32 propertyValue)
		{
			Boolean canSet = true;
			Zone zone = AssignableObject as Zone;

			// The combined value packs Switched into the high byte and Dimmed into the low byte,
			// so it differs from either mode value alone.
			if (((propertyValue == ((byte)LevelControlLoadMode.Switched << 8 | (byte)LevelControlLoadMode.Dimmed)) || (propertyValue == (Int32)BuiltInLevelType.UnAffected)))
			{
				if (zone != null && this.AssignableObjectType == AssignObjectType.Zone && zone.IsLockUnlockProgrammingValid && this.IsPresetAssignmentForSecurityMode())
				{
					canSet = false;
				}
			}
			return canSet;
		}

		/// <summary>
		/// Returns the stored positive delta only when the delta mode equals CurrentLevel. For
		/// example, mode CurrentLevel with delta 30 gives 30, while any other mode gives 255 and
		/// writes no log entry.
		/// </summary>
		internal Int32 GetPositiveDeltaValue()
		{
			// Byte.MaxValue (255) is the value handed to the compiler when no delta applies.
			Int32 value = Byte.MaxValue;

			ProjectDomainObjectBase projectDomainObject = this.AssignableObject as ProjectDomainObjectBase;
			AssignmentCommandParameter parameter = GetAssignmentCommandParameter(AssignmentCommandParameterType.DELTAMODE_PARAMETER);
			// A missing delta-mode parameter is logged and the 255 default is returned.
			if (parameter != null)
			{
				if (parameter.ParameterValue == (Byte)ScenePresetDimmingStore.CurrentLevel)
				{
					parameter = GetAssignmentCommandParameter(AssignmentCommandParameterType.DELTA_PARAMETER);
					if (parameter != null)
					{
						value = parameter.ParameterValue;
					}
					else
					{
						// Logs the missing parameter type along with the assignment and target
						// identity, which helps trace incomplete programming without interrupting
						// the compile.
						Log.LogInformation(@"Preset assignment parameter not found. PresetAssignment: {PresetAssignmentId} | AssignmentCommandType: {AssignmentCommandType} | AssignableObjectId: {AssignableObjectId} | AssignableObjectType: {AssignableObjectType} | AssignmentCommandParameterType : {AssignmentCommandParameterType}", Id, this.AssignmentCommandType, projectDomainObject.Id, projectDomainObject.ObjectType, AssignmentCommandParameterType.DELTA_PARAMETER);
					}
				}
			}
			else
			{
				Log.LogInformation(@"Preset assignment parameter not found. PresetAssignment: {PresetAssignmentId} | AssignmentCommandType: {AssignmentCommandType} | AssignableObjectId: {AssignableObjectId} | AssignableObjectType: {AssignableObjectType} | AssignmentCommandParameterType : {AssignmentCommandParameterType}", Id, this.AssignmentCommandType, projectDomainObject.Id, projectDomainObject.ObjectType, AssignmentCommandParameterType.DELTAMODE_PARAMETER);
			}
			return value;
		}

		/// <summary>
		/// Mirrors GetPositiveDeltaValue, but reads the negative-delta parameter and negates it.
		/// </summary>
		internal Int32 GetNegativeDeltaValue()
		{
			// When no negative delta applies, the result is the same positive 255 default the
			// positive method uses.
			Int32 value = Byte.MaxValue;

			ProjectDomainObjectBase projectDomainObject = this.AssignableObject as ProjectDomainObjectBase;
			AssignmentCommandParameter parameter = GetAssignmentCommandParameter(AssignmentCommandParameterType.DELTAMODE_PARAMETER);
			if (parameter != null)
			{
				if (parameter.ParameterValue == (Byte)ScenePresetDimmingStore.CurrentLevel)
				{
					parameter = GetAssignmentCommandParameter(AssignmentCommandParameterType.NEGATIVEDELTA_PARAMETER);
					if (parameter != null)
					{
						// The parameter stores a magnitude that is negated here. For example, a
						// stored 20 becomes -20.
						value = -parameter.ParameterValue;
					}
					else
					{
						Log.LogInformation(@"Preset assignment parameter not found. PresetAssignment: {PresetAssignmentId} | AssignmentCommandType: {AssignmentCommandType} | AssignableObjectId: {AssignableObjectId} | AssignableObjectType: {AssignableObjectType} | AssignmentCommandParameterType : {AssignmentCommandParameterType}", Id, this.AssignmentCommandType, projectDomainObject.Id, projectDomainObject.ObjectType, AssignmentCommandParameterType.NEGATIVEDELTA_PARAMETER);
					}
				}
			}
			else
			{
				Log.LogInformation(@"Preset assignment parameter not found. PresetAssignment: {PresetAssignmentId} | AssignmentCommandType: {AssignmentCommandType} | AssignableObjectId: {AssignableObjectId} | AssignableObjectType: {AssignableObjectType} | AssignmentCommandParameterType : {AssignmentCommandParameterType}", Id, this.AssignmentCommandType, projectDomainObject.Id, projectDomainObject.ObjectType, AssignmentCommandParameterType.DELTAMODE_PARAMETER);
			}

			return value;
		}

		/// <summary>
		/// Gets the fan speed value in case HVAC mode is FanMode.
		/// </summary>
		/// <returns>ushort</returns>
		internal UInt16 GetHvacFanSpeed()
		{
            // 255 is returned when no fan-speed parameter exists.
            UInt16 hvacFanSpeed = Byte.MaxValue;

			AssignmentCommandParameter hvacParameter = GetAssignmentCommandParameter(AssignmentCommandParameterType.HVACFANSPEED_PARAMETER);
			if (hvacParameter != null)
            {
                hvacFanSpeed = (UInt16)hvacParameter.ParameterValue;
			}

			return hvacFanSpeed;
		}

		/// <summary>
        /// Gets the target sertpoint.
        /// </summary>
        /// <returns>ushort</returns>
        internal UInt16 GetTargetSetPoint()
		{			
			// UInt16.MaxValue is returned when lockout is zero, meaning no target setpoint is
			// sent.
			UInt16 targetSetPoint = UInt16.MaxValue;			
			
			// The lockout and target-setpoint parameters are dereferenced directly, so both must
			// exist on the assignment before this is called.
			if (this.GetAssignmentCommandParameter(AssignmentCommandParameterType.LOCKOUT_PARAMETER).ParameterValue != 0)
			{
				// The stored setpoint is divided by 10 before conversion. For example, a stored
				// 225 is passed as 22.5.
				targetSetPoint = Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.Utilities.ConvertToQ87Format(this.GetAssignmentCommandParameter(AssignmentCommandParameterType.TARGETSETPOINT_PARAMETER).ParameterValue / 10d);
			}

			return targetSetPoint;
		}

        /// <summary>
        /// Gets the schedule state.
        /// </summary>
        /// <returns>byte</returns>
        internal Byte GetScheduleState() {
            // 255 is returned when no schedule parameter exists.
            Byte schedule = Byte.MaxValue;
			
			AssignmentCommandParameter scheduleParameter = GetAssignmentCommandParameter(AssignmentCommandParameterType.SCHEDULE_PARAMETER);
			if (scheduleParameter != null)
            {
				// The parameter value is narrowed to a byte for the compiler.
				schedule = ((Byte)scheduleParameter.ParameterValue);
			}

			return schedule;
		}

        /// <summary>
        /// It returns the new AssignmentCommandType honoring 0 - fixed level workflow when only User state is assigned.
        /// NOTE: This method shouldnt be used for any other workflow/Commands. 
        /// </summary>
        /// <param name="level">The AssignmentCommand level.</param>
        /// <returns>AssignmentCommandType</returns>
        public AssignmentCommandType GetCommandTypeAccordingToLevelValue(Int32 level) {
            // Returns the current command unchanged in every case except one, and never assigns to
            // the property itself.
            AssignmentCommandType commandTypeToSave = this.AssignmentCommandType;
            // Only a zero level on a SHADE_0LEVEL_INSTANT command maps to SHADE_USERSTATE_INSTANT.
            // For example, level 0 gives the user-state command, while level 5 keeps
            // SHADE_0LEVEL_INSTANT.
            if (level == 0 && this.AssignmentCommandType == AssignmentCommandType.SHADE_0LEVEL_INSTANT) {
                commandTypeToSave = AssignmentCommandType.SHADE_USERSTATE_INSTANT;
            }
            return commandTypeToSave;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Updates the heat cool setpoints.
        /// </summary>
        /// <param name="heatSetpoint">The heat setpoint.</param>
        /// <param name="coolSetpoint">The cool setpoint.</param>
        public void UpdateHeatCoolSetpoints(Int32 heatSetpoint, Int32 coolSetpoint) {
			// Routes the change through a command object that is executed at once, passing along
			// whether setpoints use a multiply factor so the command can scale them.
			ICommand updateHeatCoolSetpointsCommand = new UpdateHeatCoolSetpointsCommand(this, heatSetpoint, coolSetpoint, DoesSetPointHaveMultiplyFactor);
			updateHeatCoolSetpointsCommand.Execute();
		}

		/// <summary>
		/// Updates the parameters with default values in off preset.
		/// </summary>
		public void UpdateParametersWithDefaultValuesInOffPreset()
		{
			// Default off values are keyed by the assignment's command group. A group with no
			// entry leaves the assignment untouched.
			DefaultOffInformation defaultOffInfo = null;
			if (Singleton<DefaultAssignableObjectValues>.Instance.DefaultOffValues.TryGetValue(this.AssignmentCommandGroup, out defaultOffInfo))
			{
				// The command type is set before the parameters, so the parameters are written
				// against the off command rather than the previous one.
				AssignmentCommandType actualCommandType = Preset.GetAssignmentCommandTypeForDefaultOffPresetAssignment(assignableObject, defaultOffInfo);
				this.AssignmentCommandType = actualCommandType;

				foreach (ControlCommandParameterValue parameterValue in defaultOffInfo.ControlCommandParameterValues)
				{
					// Each default parameter value is resolved for this specific target by the
					// Preset helper before it is stored.
					this.SetAssignmentCommandParameter(parameterValue.ParameterType, Preset.GetParameterValueForAssignableObject(this.assignableObject, parameterValue), true);
				}
			}
		}

		/// <summary>
		/// Gets the type of the level parameter.
		/// </summary>
		/// <param name="assignmentCommandType">Type of the assignment command.</param>
		/// <returns>Level parameter type matching AssignmentCommandType</returns>
		public AssignmentCommandParameterType GetLevelParameterType(AssignmentCommandType assignmentCommandType)
		{
			// The switch selects on the assignmentCommandType argument. Any command not
			// listed falls through to NA.
			switch (assignmentCommandType)
			{
				case AssignmentCommandType.LIGHT_TELNERIA_I:
					return AssignmentCommandParameterType.REALTIMELEVEL_PARAMETER;

				case AssignmentCommandType.LIGHT_ON_I:
				case AssignmentCommandType.LIGHT_USERSTATE_FUNCTIONALLEVEL_I:
				case AssignmentCommandType.LIGHT_USERSTATE_FUNCTIONALLEVEL_RT:
				case AssignmentCommandType.LIGHT_USERSTATE_FUNCTIONALLEVEL_T:
				case AssignmentCommandType.SHADE_USERSTATE_RT:
				case AssignmentCommandType.SHADE_USERSTATE_INSTANT:
				case AssignmentCommandType.LIGHT_100_I:
				case AssignmentCommandType.SHADE_0LEVEL_INSTANT:
					return AssignmentCommandParameterType.LevelParameter;

				case AssignmentCommandType.LIGHT_RPF:
					return AssignmentCommandParameterType.START_LEVEL_PARAMETER;

				case AssignmentCommandType.SHADE_GRAPHICEQ_INSTANT:
					return AssignmentCommandParameterType.EQID_PARAMETER;

				// Several commands map to parameters that are not levels, such as flash rate,
				// blink rate, duration or direction. The returned type is whichever parameter acts
				// as the primary value for that command.
				case AssignmentCommandType.LIGHT_OFF_I:
					return AssignmentCommandParameterType.FLASH_RATE_PARAMETER;

				case AssignmentCommandType.LIGHT_BLINK_I:
					return AssignmentCommandParameterType.BLINK_RATE_PARAMETER;

				case AssignmentCommandType.CCO_ENABLE_I:
					return AssignmentCommandParameterType.DURATION_PARAMETER;

				case AssignmentCommandType.LIGHT_RAISELOWER_PRIORITY_I:
					return AssignmentCommandParameterType.DIRECTION_PARAMETER;

				case AssignmentCommandType.LIGHT_START_FADE:
					return AssignmentCommandParameterType.UP_LEVEL_PARAMETER;
				case AssignmentCommandType.LIGHT_START_FADE_V2:
					return AssignmentCommandParameterType.FADE_COMMANDS_DEVICE_COUNT;

				case AssignmentCommandType.LIGHT_START_LOWERING:
					return AssignmentCommandParameterType.FADE_TIME_PARAMETER;

				case AssignmentCommandType.MOTOR_HALT:
					return AssignmentCommandParameterType.ATTRIBUTE_PARAMETER;

				case AssignmentCommandType.HVAC_SET_HS_COOLINGSETPOINT:
					return AssignmentCommandParameterType.HVACCOOLSETPOINT_PARAMETER;

				case AssignmentCommandType.HVAC_SET_HS_HEATINGSETPOINT:
					return AssignmentCommandParameterType.HVACHEATSETPOINT_PARAMETER;

				case AssignmentCommandType.HVAC_USERSTATE_RAISE_I:
				case AssignmentCommandType.HVAC_USERSTATE_LOWER_I:
					return AssignmentCommandParameterType.HVACSETPOINT_PARAMETER;

				case AssignmentCommandType.SHADE_USERSTATE_STOP:
					return AssignmentCommandParameterType.SHADESTOPACTION_PARAMETER;

				case AssignmentCommandType.LED_BLINK_I:
				case AssignmentCommandType.LED_ON_I:
				case AssignmentCommandType.LED_OFF_I:
					return AssignmentCommandParameterType.LED_STATE_BITMASK_PARAM;

				// The raw RF two-way lighting command shares the LED state bitmask parameter with
				// the LED commands.
				case AssignmentCommandType.RAW_RF_2WAY_LIGHTING_I:
					return AssignmentCommandParameterType.LED_STATE_BITMASK_PARAM;

				case AssignmentCommandType.VCRX_SET_HS_USERINTERFACEMODE:
					return AssignmentCommandParameterType.VCRXUSERINTERFACEMODE_PARAM;

                case AssignmentCommandType.VCRX_SET_HS_ECOSTATUS:
					return AssignmentCommandParameterType.VCRXECOSTATUS_PARAM;
                case AssignmentCommandType.AUTOMATED_VENETIAN_TILT_USERSTATE_INSTANT:
                case AssignmentCommandType.AUTOMATED_VENETIAN_TILT_USERSTATE_RAW:
                    return AssignmentCommandParameterType.TILT_VALUE_PARAMETER;

                default:
					return AssignmentCommandParameterType.NA;
			}
		}

		/// <summary>
		/// Converts the processor processor level to assignment command parameter value.
		/// </summary>
		/// <param name="assignmentCommandType">Type of the assignment command.</param>
		/// <param name="assignableObject">The assignable object.</param>
		/// <param name="assignmentParameterBlock">The assignment parameter block.</param>
		/// <returns>Int32</returns>
		private Int32 ConvertProcessorLevelToAssignmentCommandParameterValue(AssignmentCommandType assignmentCommandType, IAssignableObject assignableObject, AssignmentParameterLocalBlock assignmentParameterBlock)
		{
			// Tunable-light zones get a color-temperature value only for the LIGHT_ON_I level
			// parameter. Every other parameter on that command goes through the generic
			// processor-level conversion at the end.
			if ((assignmentCommandType == AssignmentCommandType.LIGHT_ON_I) && (assignableObject.ControlType == ControlType.ZONE_TYPE_TUNABLE_LIGHT) && (assignmentParameterBlock.Type == AssignmentCommandParameterType.LevelParameter))
			{
				Zone zone = assignableObject as Zone;
				if (zone != null)
				{
					// A Zone target supplies its own color-temperature mapping. Any other target
					// reaching the next line is cast to SwitchLeg.
					return zone.GetColorTempLevelValue((UInt16)AssignmentCommandParameter.GetProcessorLevelAsInt(assignmentParameterBlock));
				}
				return ((SwitchLeg)assignableObject).GetColorTempLevelValue((UInt16)AssignmentCommandParameter.GetProcessorLevelAsInt(assignmentParameterBlock));
			}
			else if (assignmentCommandType == AssignmentCommandType.HVAC_USERSTATE_RAISE_I)
			{
				// HVAC raise takes the block's raw value without processor-level conversion.
				return assignmentParameterBlock.Value;
			}
			return AssignmentCommandParameter.GetProcessorLevelAsInt(assignmentParameterBlock);
		}
        #endregion

		#region Protected Methods

		/// <summary>
        /// Clones this instance same as given.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <returns>DomainObjectBase.</returns>
        protected override DomainObjectBase CloneInternal(DomainObjectBase parent) {

            // Stays null, and is returned as null, when the clone parent is not a Preset.
            PresetAssignment retVal = null;

            if (parent is Preset) {

                Preset parentPreset = (Preset)parent;

                IAssignableObject retObject = null;

                //If the PresetAssignment is a AssignmentCommandType.Unaffected then allow the preset be cloned
                //but do not clone the Zone for below reason
                //1, The Zone/Device of a Unaffected presetAssignment in the original press on preset will be considered as
                //    shared and will be cloned depending on the location of clone.
                //2, Also we will never show a shared assignableobject as UNAFFECTED
                //3. Also clone through copy - paste results in creation of a new preset we need to be cautious here

                if (!parentPreset.IsSiblingPressOnPresetShared() &&
                    ClipboardContext.Instance.Cache.ContainsKey(AssignableObject)) {
                    // When the sibling press-on preset is not shared and the target was already
                    // copied in this paste, the new assignment points at the copied target instead
                    // of the original.
                    retObject = (IAssignableObject)ClipboardContext.Instance.Cache[AssignableObject];
                }
                else {
                    retObject = AssignableObject;
                }

                // UNAFFECTED assignments are recreated through the dedicated unaffected path keyed
                // by command group. Every other command type is recreated with its command type.
                if (AssignmentCommandType != AssignmentCommandType.Unaffected) {
                    retVal = parentPreset.AddNewPresetAssignment(retObject, AssignmentCommandType);
                }
                else {
                    retVal = parentPreset.AddNewUnaffectedPresetAssignment(retObject, AssignmentCommandGroup);
                }
            }

            // Copies single-child properties, such as parameters, onto the new assignment after
            // the preset has created it.
            this.CopySingleChildPropertyInternal(retVal);

            // When this object was already copied, the mapping chain is followed to its last entry
            // and that entry is mapped to the new copy. For example, with A→B cached, cloning A
            // again adds B→C instead of adding A twice.
            if (ClipboardContext.Instance.Cache.ContainsKey(this)) {
                var obj = ClipboardContext.Instance.Cache[this];

                while (ClipboardContext.Instance.Cache.ContainsKey(obj)) {
                    obj = ClipboardContext.Instance.Cache[obj];
                }

                // Recording the mapping lets later clones of objects that refer to this assignment
                // resolve to the copy.
                ClipboardContext.Instance.Cache.Add(obj, retVal);
            }
            else {
                // First copy of this assignment: the original maps directly to the new one.
                ClipboardContext.Instance.Cache.Add(this, retVal);
            }

            return retVal;
        }

        /// <summary>
        /// Creates the association internal.
        /// </summary>
        internal override void CloneAssociations() {
        }

		/// <summary>
		/// Determines whether the specified clone domain object is clone of.
		/// </summary>
		/// <param name="cloneDomainObject">The clone domain object.</param>
		/// <returns>
		///   <c>true</c> if the specified clone domain object is clone of; otherwise, <c>false</c>.
		/// </returns>
		protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject) {
			// The argument is cast without a type check, so it must be a PresetAssignment.
			PresetAssignment dupPresetAssignment = cloneDomainObject as PresetAssignment;

			// Command group, command type and target must all match. The target may be the same
			// object or a clone of this assignment's target.
			if ((dupPresetAssignment.assignmentCommandGroup != this.AssignmentCommandGroup) ||
				(dupPresetAssignment.AssignmentCommandType != this.AssignmentCommandType) ||
				(dupPresetAssignment.AssignableObject != this.AssignableObject &&
				!((DomainObjectBase)dupPresetAssignment.AssignableObject).IsCloneOf(this.AssignableObject as DomainObjectBase))) {
				return false;
			}
			// Rejection here requires the level parameter to differ in both type and value. A
			// difference in only one still counts as a clone.
			if (dupPresetAssignment.LevelParameter != null && dupPresetAssignment.LevelParameter.ParameterType != this.LevelParameter.ParameterType && dupPresetAssignment.LevelParameter.ParameterValue != this.LevelParameter.ParameterValue) {
				return false;
			}
			else if (dupPresetAssignment.SmartProgrammingDefaultGUID != this.SmartProgrammingDefaultGUID && dupPresetAssignment.UsingSmartProgrammingDefault != this.UsingSmartProgrammingDefault) {
				return false;
			}

			// Anything not rejected above counts as a clone.
			return true;
		}

		/// <summary>
		/// Sets the TemplateID Based on current parents DatabaseObject.
		/// </summary>
		internal override void SetTemplateIDBasedOnParent()
		{
			// The parent and grandparent are both read directly, so this assignment must already
			// be attached two levels deep.
			DomainObjectBase parentObject = this.BelridorParent;
			DomainObjectBase parentofParent = this.BelridorParent.BelridorParent;

            // Under a Domain grandparent, a ShadeZone target takes its template ID from the shade
            // zone itself, and the base parent-based logic is skipped entirely.
            if (parentofParent is Domain && AssignableObject is ShadeZone) {
                parentObject = (DomainObjectBase)AssignableObject;
                SetTemplateIDBasedOnObject(parentObject);
                return;
			}
			else
			{
				base.SetTemplateIDBasedOnParent();
			}

            //if assign object to shadebutton, the preset assignment should be aligned with the shadebutton's ID rather than device itself 
            ProgrammingModel presetModel = parentofParent as ProgrammingModel;
			if (presetModel != null && presetModel.LightingControlType == LightingControlType.ShadeButton) {
                // Under a shade-button model, the instance number is aligned with the parent only
                // when a template is in use and the numbers differ.
                if (this.TemplateUsedID != null && this.TemplateInstanceNumber != parentObject.TemplateInstanceNumber) {
                    this.TemplateInstanceNumber = parentObject.TemplateInstanceNumber; ;
                }
            }
        }
        #endregion
    }
    #endregion
}
