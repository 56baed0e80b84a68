/*
 * Builds the editing state for one preset or scene assignment. InitializeMyself copies each stored
 * command parameter into backing fields, subscribes to changes on the assignment, its assignable
 * object, that object's area and any colour swatch template, and then chooses how the level field
 * is filled based on the command type. Later parameter changes arrive through the assignment's
 * events and go back through SetParameterValue, while a cleared parameter list resets each
 * recorded parameter type. The option-list properties build their lists from the assignable object
 * on every read, except the view privacy list, which is built once per instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.ModelViews
{
    public partial class PresetAssignmentModelView : DomainObjectModelViewBase, IParentModelViewType<PresetModelView, Preset>, IParentModelViewType<SceneModelView, Scene>
	{
		/// <summary>
		/// Rebuilds the list on every read. It copies the assignable object's display values into
		/// tiltLevelParameterCollection, lets AddTiltLevelInTiltCollection extend that copy, and
		/// for soft sheer shades swaps in the shared filtered list. The result is also stored in
		/// the field, so the field always holds the last list handed out.
		/// </summary>
		public List<ParameterValueDisplayObject> TiltParameterCollection
		{
			get
			{
				// A new list is made so that the tilt level added next goes into this copy and not
				// into the list the assignable object returned.
				tiltLevelParameterCollection = new List<ParameterValueDisplayObject>(PresetAssignment.AssignableObject.GetListOfDisplayParameterValues());
				AddTiltLevelInTiltCollection();
				if (AssignableObjectModelView.ShadeType.IsSoftSheerShade())
                {
					// The shared Tilt entry is dropped first, so the soft sheer result is built
					// from this read's list, including the tilt level added above.
					PresetAssignmentModelView.softSheerParameters.Remove(AssignmentCommandParameterType.Tilt);
					tiltLevelParameterCollection = GetParametersForSoftSheer(tiltLevelParameterCollection, AssignmentCommandParameterType.Tilt);
				}
				return tiltLevelParameterCollection;
			}
		}

		/// <summary>
		/// Filters and relabels a parameter list for soft sheer shades and caches the result per
		/// parameter type in the static softSheerParameters dictionary, which all instances share.
		/// Only the first call for a given type does the work. Later calls return that same list
		/// object whatever paramList they receive, so callers must not modify the returned list.
		/// </summary>
		public static List<ParameterValueDisplayObject> GetParametersForSoftSheer(List<ParameterValueDisplayObject> paramList, AssignmentCommandParameterType parameterType)
		{
			if (!PresetAssignmentModelView.softSheerParameters.ContainsKey(parameterType))
			{
				List<ParameterValueDisplayObject> list = new List<ParameterValueDisplayObject>();
				foreach (ParameterValueDisplayObject parameterValueDisplayObject in paramList)
				{
					// For Tilt, an entry is kept only if it is at or below MaxSoftSheerTiltLevel
					// or equal to 65280; for any other parameter type every entry passes. For
					// example, if the maximum were 50, entries 0, 25 and 50 would stay and 75
					// would be dropped.
					if (parameterType != AssignmentCommandParameterType.Tilt || (parameterValueDisplayObject.DisplayValue <= MaxSoftSheerTiltLevel || parameterValueDisplayObject.DisplayValue == 65280))
					{
						// The zero entry is replaced by a copy that carries the soft sheer text
						// but keeps its value, command and parameter type. Every other kept entry
						// is the same object as in paramList.
						if (parameterValueDisplayObject.DisplayValue == 0)
						{
							list.Add(new ParameterValueDisplayObject(PresetAssignmentModelView.GetParameterTextForSoftSheer(parameterType), parameterValueDisplayObject.DisplayValue, parameterValueDisplayObject.DisplayObjectCommand, parameterValueDisplayObject.ParameterType));
						}
						else
						{
							list.Add(parameterValueDisplayObject);
						}
					}
				}
				// Stored under the parameter type, so the filtering runs once per type for as long
				// as the static dictionary lives.
				PresetAssignmentModelView.softSheerParameters.Add(parameterType, list);
			}
			// Always returns the cached list, whether it was built just now or on an earlier call.
			return PresetAssignmentModelView.softSheerParameters[parameterType];
		}

		/// <summary>
		/// Looks up, through VisualIdManager, the localized label used for the zero-value entry in
		/// soft sheer lists.
		/// </summary>
		private static string GetParameterTextForSoftSheer(AssignmentCommandParameterType parameterType)
		{
			string result = VisualIdManager.GetManager().GetString(I18NStringKey.Gulliver_SecurityShadeTiltProperties_ClosetShadeTilt, new object[0]);
			if (parameterType == AssignmentCommandParameterType.Tilt)
			{
				result = VisualIdManager.GetManager().GetString(I18NStringKey.Gulliver_SecurityShadeTiltProperties_ClosetShadeTilt, new object[0]);
			}
			return result;
		}

        /// <summary>
        /// Built on first read and reused for this instance. It holds three fixed entries from
        /// ViewPrivacyValue, each with its enum string as text, its numeric value and the Ignore
        /// command type.
        /// </summary>
        public List<ParameterValueDisplayObject> ViewPrivacyParameterCollection
        {
            get
            {
                if (viewPrivacyLevelValues == null)
                {
                    viewPrivacyLevelValues = new List<ParameterValueDisplayObject>();
                    viewPrivacyLevelValues.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(ViewPrivacyValue.Lowest), (int)ViewPrivacyValue.Lowest, AssignmentCommandType.Ignore));
                    viewPrivacyLevelValues.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(ViewPrivacyValue.Practical), (int)ViewPrivacyValue.Practical, AssignmentCommandType.Ignore));
                    viewPrivacyLevelValues.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(ViewPrivacyValue.Highest), (int)ViewPrivacyValue.Highest, AssignmentCommandType.Ignore));
                }

                return viewPrivacyLevelValues;
            }
        }

        /// <summary>
        /// Returns null unless the assignable object is a shade group whose shade type is FormFit.
        /// </summary>
        public List<ParameterValueDisplayObject> VenetianAffectedParameterCollection
        {
            get
            {
                List<ParameterValueDisplayObject> venetianAffectedParameterCollection = null;
                if (this.PresetAssignment.AssignableObject.ControlType == ControlType.ShadeGroup && (this.AssignableObjectModelView as ShadeGroupModelView).ShadeType == ShadeType.FormFit)
                {
                    // On a shade button programming model the list comes from the shared reference
                    // table; otherwise it comes from the shade group's own values for the current
                    // command type.
                    if (this.PresetAssignment.IsAssignedToShadeButtonProgrammingModel())
                    {
                        venetianAffectedParameterCollection = ControlTypeCommandTypeParameterTypeReference.Instance.GetParameterValuesForVenetianShades();
                    }
                    else
                    {
                        venetianAffectedParameterCollection = new List<ParameterValueDisplayObject>((this.PresetAssignment.AssignableObject as ShadeGroup).GetListOfDisplayParameterValues(this.AssignmentCommandType));
                    }
                }

                return venetianAffectedParameterCollection;
            }
        }

		/// <summary>
		/// Records the parameter types seen during initialization, so that the list-cleared handler
		/// knows which dependent properties to reset.
		/// </summary>
		private List<AssignmentCommandParameterType> AssignmentCommandParameterTypesList { get; set; }

		/// <summary>
		/// Empty when Level is 0. Otherwise it delegates to ChromaZoneDisplayStringCalculator,
		/// passing every colour field and whether the control type supports vibrancy programming.
		/// </summary>
		public string ChromaZoneDisplayString
		{
			get
			{
				var displayString = string.Empty;
				{
					if (Level != 0)
					{
						displayString = ChromaZoneDisplayStringCalculator.GetDisplayString(Level, CCTValue, CIE1931X, CIE1931Y, WarmDimCurveId,
							Vibrancy, ColorSwatchTemplateID, IsAutoVibrancyOn, NaturalShowObjectId, KaleidoDisplayID, AssignableObjectModelView.ControlType.SupportsVibrancyProgramming());
					}
				}
				return displayString;
			}
		}

		/// <summary>
		/// True only when every colour field holds int.MinValue, the value this code treats as not
		/// set (see the swatch check at the end of InitializeMyself). A single set field, such as a
		/// CCT value, makes it false.
		/// </summary>
		public bool IsColorSetToUnaffected
		{
			get
			{
				return CIE1931X == int.MinValue &&
					CIE1931Y == int.MinValue &&
					Vibrancy == int.MinValue &&
					ColorSwatchTemplateID == int.MinValue &&
					WarmDimCurveId == int.MinValue &&
					NaturalShowObjectId == int.MinValue &&
					CCTValue == int.MinValue &&
					KaleidoDisplayID == int.MinValue;
			}
		}

		#region initializing

		protected override void InitializeMyself(DomainObjectBase domainObject)
		{
			// Raised before the base call and lowered at the very end, so it covers everything
			// done here, including base initialization.
			this.isInitializing = true;
			base.InitializeMyself(domainObject);

			// Without an assignment or an assignable object, nothing is subscribed or loaded and
			// level keeps its default; only the swatch check below runs.
			if (this.PresetAssignment != null && this.AssignableObjectModelView != null)
			{
				this.AssignableObjectModelView.PropertyChanged += this.AssignableObject_PropertyChanged;
                // Single throws unless exactly one entry has display value 0, so the view privacy
                // list must keep exactly one zero entry.
                this.viewPrivacy = ViewPrivacyParameterCollection.Single(x => x.DisplayValue == 0);
				this.AssignmentCommandParameterTypesList = new List<AssignmentCommandParameterType>();
				// ToList takes a snapshot, so SetParameterValue runs over a fixed copy and not
				// over the observable collection itself.
				foreach (AssignmentCommandParameter assignmentCommandParameter in this.PresetAssignment.ObservableAssignmentCommandParameters.ToList())
				{
					// For SetChromaState the values are not copied here, because the switch below
					// hands that command type to InitializeChromaZoneProperties. The parameter
					// type is still recorded.
					if(AssignmentCommandType != AssignmentCommandType.SetChromaState)
					{
						this.SetParameterValue(assignmentCommandParameter);
					}
					AssignmentCommandParameterTypesList.Add(assignmentCommandParameter.ParameterType);
				}

				// Subscribed only after the initial copy, so these handlers see only later
				// changes.
				this.PresetAssignment.AssignmentCommandParameterListCleared += this.PresetAssignment_AssignmentCommandParameterListCleared;
				this.PresetAssignment.AssignmentCommandParameterChanged += this.PresetAssignment_AssignmentCommandParameterChanged;

                if (AssignableObjectModelView.AreaModelView != null)
                {
                    AssignableObjectModelView.AreaModelView.PropertyChanged += this.AssignableObjectAreaModelView_PropertyChanged;
                }
                
				// Fade and delay are read for every command type; the third-party case below
				// replaces delay.
				this.fade = this.InitializeAssignmentCommandParameterModelView(this.AssignableObjectModelView.FadeCommandParameterType);
				this.delay = this.InitializeAssignmentCommandParameterModelView(this.AssignableObjectModelView.DelayCommandParameterType);

				// Chooses which parameter, if any, feeds level. Toggle, preset-command and several
				// state commands get fixed codes, either negative numbers or values just below
				// int.MaxValue, instead of a stored parameter. The other cases read the matching
				// parameter type from the assignable object's model view, and some fill other
				// fields, such as set points or tilt, and leave level unchanged.
				switch (this.AssignmentCommandType)
				{
					case AssignmentCommandType.RTOGGLE:
						this.level = -3;
                        break;
					case AssignmentCommandType.STOGGLE:
						this.level = -4;
                        break;
					case AssignmentCommandType.LTOGGLE:
						this.level = -1;
                        break;
					case AssignmentCommandType.SetPartitionState:
					case AssignmentCommandType.SetMoveableWallState:
					case AssignmentCommandType.SetContactClosureZoneState:
					case AssignmentCommandType.SetVenetianBlindState:
						this.level = this.InitializeAssignmentCommandParameterModelView(this.AssignableObjectModelView.SecurityLevelCommandParameterType);
                        break;
					case AssignmentCommandType.PresetEcologyCommand:
					case AssignmentCommandType.PresetCBusCommand:
					case AssignmentCommandType.PresetIDCommand:
						this.level = -2;
                        break;
					case AssignmentCommandType.SetMasterState:
						this.level = int.MaxValue - 4;
                        break;
					case AssignmentCommandType.SetPowerState:
						this.level = int.MaxValue - 3;
                        break;
					case AssignmentCommandType.SetDateTimeState:
						this.level = int.MaxValue - 2;
                        break;
					case AssignmentCommandType.SetIrrigationModeState:
						this.level = int.MaxValue - 1;
                        break;
					case AssignmentCommandType.ToggleControl:
						this.level = int.MaxValue - 5;
                        break;
					case AssignmentCommandType.AdjustFanSpeed:
					case AssignmentCommandType.AdjustForcedAirSpeed:
						// For the listed product types the flash parameter is used whole. For
						// other products it is narrowed to ushort, which drops any bits above 16,
						// and then reduced by Utilities.GetUpperByte.
						int flashCommapndParamter = this.InitializeAssignmentCommandParameterModelView(this.AssignableObjectModelView.SecurityFlashCommandParameterType);
						if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomOrHWQSOrRadioRa3())
						{
							this.level = flashCommapndParamter;
                        }
						else
						{
							this.level = (int)Infrastructure.DomainObjectFramework.Compiler.Utilities.GetUpperByte((ushort)flashCommapndParamter);
                        }
                        break;
					case AssignmentCommandType.ActivateTimeclock:
						this.level = this.InitializeAssignmentCommandParameterModelView(this.AssignableObjectModelView.TimeClockModeParameterType);
                        break;
					case AssignmentCommandType.UpdateHVACData:
						this.heatSetPoint = this.InitializeAssignmentCommandParameterModelView(this.AssignableObjectModelView.HeatSetPointParameterType);
						this.coolSetPoint = this.InitializeAssignmentCommandParameterModelView(this.AssignableObjectModelView.CoolSetPointParameterType);
						int scheduleStateCommandParameter = this.InitializeAssignmentCommandParameterModelView(this.AssignableObjectModelView.HvacScheduleStateParameterType);
						// A stored 0 maps to NoChange; any other value is cast straight to
						// HvacScheduleState.
						this.hvacScheduleStateValue = scheduleStateCommandParameter == 0 ? HvacScheduleState.NoChange : (HvacScheduleState)scheduleStateCommandParameter;
						// Only a stored 1 turns adjustment on; 0 or any other value means off.
						this.adjustSetPoints = this.InitializeAssignmentCommandParameterModelView(this.AssignableObjectModelView.AdjustSetPointsParameterType) == 1 ? true : false;
						this.hvacOperatingModeValue = (HvacOperatingMode)this.InitializeAssignmentCommandParameterModelView(this.AssignableObjectModelView.HvacOperatingModeParameterType);
						this.hvacFanSpeedValue = (HvacFanSpeed)this.InitializeAssignmentCommandParameterModelView(this.AssignableObjectModelView.HvacFanSpeedParameterType);
						HVACZoneModelView hvacZoneModelView = this.AssignableObjectModelView as HVACZoneModelView;
						// When the zone offers no set point values, the flag is forced to 0 on the
						// assignment as well as locally, so the stored data matches the view.
						if(hvacZoneModelView != null && hvacZoneModelView.AvailableSetPointValueForHVACZones == AvailableSetPointValueForHVACZones.None)
						{
							this.PresetAssignment.UpdateParameter(AssignableObjectModelView.AdjustSetPointsParameterType, 0);
							this.adjustSetPoints = false;
						}
						break;
					case AssignmentCommandType.AdjustHvacZoneDeltas:
						this.negativeDeltaValue = this.InitializeAssignmentCommandParameterModelView(this.AssignableObjectModelView.NegativeDeltaParameterType);
						this.positiveDeltaValue = this.InitializeAssignmentCommandParameterModelView(this.AssignableObjectModelView.PositiveDeltaParameterType);
						int scheduleStateCommandParameter2 = this.InitializeAssignmentCommandParameterModelView(this.AssignableObjectModelView.HvacScheduleStateParameterType);
						this.hvacScheduleStateValue = scheduleStateCommandParameter2 == 0 ? HvacScheduleState.NoChange : (HvacScheduleState)scheduleStateCommandParameter2;
						this.AdjustDeltaValues = this.InitializeAssignmentCommandParameterModelView(this.AssignableObjectModelView.AdjustDeltaParameterType) == 1 ? true : false;
						this.hvacOperatingModeValue = (HvacOperatingMode)this.InitializeAssignmentCommandParameterModelView(this.AssignableObjectModelView.HvacOperatingModeParameterType);
						this.hvacFanSpeedValue = (HvacFanSpeed)this.InitializeAssignmentCommandParameterModelView(this.AssignableObjectModelView.HvacFanSpeedParameterType);
						this.adjustTarget = this.InitializeAssignmentCommandParameterModelView(this.AssignableObjectModelView.AdjustTargetParameterType) == 1 ? true : false;
						this.targetSetPoint = this.InitializeAssignmentCommandParameterModelView(this.AssignableObjectModelView.TargetSetPointParameterType);
						HVACZoneModelView hvacZoneModelView2 = this.AssignableObjectModelView as HVACZoneModelView;
						if (hvacZoneModelView2 != null && hvacZoneModelView2.AvailableSetPointValueForHVACZones == AvailableSetPointValueForHVACZones.None)
						{
							// Unlike the UpdateHVACData case, these go through the properties, and
							// nothing is written to the assignment directly here.
							this.AdjustTarget = false;
							this.AdjustDeltaValues = false;
						}
						break;
					case AssignmentCommandType.HVACGoToSystemMode:
						this.hvacSystemMode = (HVACSystemMode)this.InitializeAssignmentCommandParameterModelView(this.AssignableObjectModelView.HVACSystemModeParameterType);
						this.heatSetPoint = this.InitializeAssignmentCommandParameterModelView(this.AssignableObjectModelView.HeatSetPointParameterType);
						this.coolSetPoint = this.InitializeAssignmentCommandParameterModelView(this.AssignableObjectModelView.CoolSetPointParameterType);
						this.greenOffset = this.InitializeAssignmentCommandParameterModelView(this.AssignableObjectModelView.GreenOffsetParameterType);
						break;
					case AssignmentCommandType.IncrementFanSpeed:
						// Fan speed increments fill trim and leave level at its default.
						trim = this.InitializeAssignmentCommandParameterModelView(this.AssignableObjectModelView.TrimCommandParameterType);
						break;
					case AssignmentCommandType.SetTilt:
						blindsTilt = this.InitializeAssignmentCommandParameterModelView(this.AssignableObjectModelView.BlindsTiltCommandParameterType);
						break;
					case AssignmentCommandType.VenetianBlindAdjust:
					case AssignmentCommandType.VenetianBlindRecall:
						this.level = this.InitializeAssignmentCommandParameterModelView(this.AssignableObjectModelView.VenetianBlindAffectedPropertiesParameterType);
						// A stored 0 maps to None; other values are cast to
						// VenetianBlindAffectedProperties as stored.
						this.venetianBlindAffectedValue = this.level == 0 ? VenetianBlindAffectedProperties.None : (VenetianBlindAffectedProperties)this.level;
						break;
					case AssignmentCommandType.SetLockState:
						this.level = this.InitializeAssignmentCommandParameterModelView(this.AssignableObjectModelView.LockStateParameterType);
						break;
					case AssignmentCommandType.St2Scene:
						this.level = this.InitializeAssignmentCommandParameterModelView(AssignmentCommandParameterType.Scene);
						break;
					case AssignmentCommandType.SetWallState:
						this.level = this.InitializeAssignmentCommandParameterModelView(this.AssignableObjectModelView.WallStateParameterType);
						break;
					case AssignmentCommandType.SetLevelWithOptions:
						this.levelOptions = this.InitializeAssignmentCommandParameterModelView(this.LevelOptionType);
						break;
					case AssignmentCommandType.VirtualLED:
						this.level = this.InitializeAssignmentCommandParameterModelView(AssignmentCommandParameterType.VirtualLed);
						break;
					case AssignmentCommandType.SetVirtualLedButtonState:
						this.level = this.InitializeAssignmentCommandParameterModelView(AssignmentCommandParameterType.VirtualLedButton);
						break;
					case AssignmentCommandType.VirtualButton:
					case AssignmentCommandType.ButtonSimulate:
					case AssignmentCommandType.ButtonDoubleSimulate:
					case AssignmentCommandType.ButtonLongSimulate:
						this.level = this.InitializeAssignmentCommandParameterModelView(AssignmentCommandParameterType.Level);
						break;
					case AssignmentCommandType.SetThirdPartyDeviceState:
						// Third-party devices use their own delay parameter, which overwrites the
						// delay read above.
						this.delay = this.InitializeDelayAssignmentCommandParameterForThirdPartyDevices();
						this.level = this.InitializeAssignmentCommandParameterModelView(this.AssignableObjectModelView.LevelCommandParameterType);
						break;
					case AssignmentCommandType.ManageShadeZonesGroups:
					case AssignmentCommandType.ManageSoftSheerShadeZones:
						this.level = this.InitializeAssignmentCommandParameterModelView(AssignmentCommandParameterType.ManageShadeVisibilityMode);
						break;
					case AssignmentCommandType.SetChromaState:
					case AssignmentCommandType.SetMultiChromaState:
					case AssignmentCommandType.TuneWhite:
						InitializeChromaZoneProperties();
						break;
					case AssignmentCommandType.SYSSHADECONTROL:
						// Single shades store a motor function selection; other control types use
						// their normal level parameter.
						if (AssignmentControlType == ControlType.Shade)
						{
							this.level = this.InitializeAssignmentCommandParameterModelView(AssignmentCommandParameterType.MotorFunctionSelection);
						}
						else
						{
							this.level = this.InitializeAssignmentCommandParameterModelView(AssignableObjectModelView.LevelCommandParameterType);
						}
						break;
					case AssignmentCommandType.SetPicoCCIState:
						this.level = this.InitializeAssignmentCommandParameterModelView(AssignmentCommandParameterType.PicoCCIButtonFunction);
						break;
					default:
						this.level = this.InitializeAssignmentCommandParameterModelView(AssignableObjectModelView.LevelCommandParameterType);
						break;
				}

				// Combines the command type's number with Level, so command 5 with level 75 gives
				// "5:75". Cases that leave level untouched contribute its default value.
				this.AssignmentCommandData = (int)AssignmentCommandType + ":" + Level;
			}

			// Runs even when the loading above was skipped. The ID is converted to uint for the
			// fetch, and the template's changes are followed only when it is found.
			if (ColorSwatchTemplateID != int.MinValue)
			{
				ColorSwatchTemplate colorSwatchTemplate = ColorSwatchTemplate.Fetch((uint)colorSwatchTemplateId);
				if (colorSwatchTemplate != null) colorSwatchTemplate.PropertyChanged += ColorSwatchTemplate_PropertyChanged;
			}
			this.isInitializing = false;
		}

		/// <summary>
		/// Resets the dependent properties of each parameter type recorded at initialization, then
		/// empties the record. Nothing adds to the record afterwards, so a second clear does
		/// nothing.
		/// </summary>
		private void PresetAssignment_AssignmentCommandParameterListCleared(object sender, EventArgs e)
		{
			foreach (AssignmentCommandParameterType parameterType in this.AssignmentCommandParameterTypesList)
			{
				this.InitializeAssignmentCommandParameterDependentProperties(parameterType);
			}

			AssignmentCommandParameterTypesList.Clear();
		}

		/// <summary>
		/// Each changed parameter goes through the same SetParameterValue used during
		/// initialization.
		/// </summary>
		private void PresetAssignment_AssignmentCommandParameterChanged(object sender, AssignmentCommandParameterChangedEventArgs e)
		{
			this.SetParameterValue(e.ChangedAssignmentCommandParameter);
		}

		#endregion

		/// <summary>
		/// Writes straight to the assignment. The view model's fields follow only through the
		/// AssignmentCommandParameterChanged subscription, if the assignment raises that event.
		/// </summary>
		public void UpdateParameter(AssignmentCommandParameterType parameterTypeToSet, int parameterValueToSet)
		{
			PresetAssignment.UpdateParameter(parameterTypeToSet, parameterValueToSet);
		}

		/// <summary>
		/// Does nothing outside the listed product types. Otherwise it checks the current level
		/// against the soft sheer limits, then sets tilt to MaxSoftSheerTiltLevel when
		/// HasUnsupportedTiltForSoftSheer is true.
		/// </summary>
		public void SetMaximumTiltAndProgrammingLevelsForSoftSheerShade()
        {
			if (!GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
			{
				return;
			}
			ValidateAndUpdateProgrammingLevelsForSoftSheerShade(this.Level, AssignmentCommandParameterType.Level);
			if (HasUnsupportedTiltForSoftSheer)
			{
				this.BlindsTilt = MaxSoftSheerTiltLevel;
			}
		}
	}
}
