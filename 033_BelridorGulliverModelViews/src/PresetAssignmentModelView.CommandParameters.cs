/*
 * Holds one device assignment of a preset or scene for the screen: a chosen value is written into
 * whichever command parameter fits the command type and control type, and stored parameters are
 * read back with 0 standing in for absent ones. Before display, the current level, tilt or
 * occupancy state is added to the offered value collections when it is missing, so the selection
 * can still be shown. For a shade group, a stage's programmed lift and tilt percentages are
 * formatted by looking up the area's optimizer programming for the group's facade. Static helpers
 * convert time text and hour, minute, second parts to and from a count of quarter seconds.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System;
using System.Globalization;
using System.Linq;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Provides a wrapper to access underlying PresetAssignment DomainObject methods and properties to use in views.
    /// </summary>
    public partial class PresetAssignmentModelView : DomainObjectModelViewBase, IParentModelViewType<PresetModelView, Belridor.Gulliver.DomainObjects.Preset>, IParentModelViewType<SceneModelView, Belridor.Gulliver.DomainObjects.Scene>
    {
        #region Private Method
        /// <summary>
        /// Builds the lift (and optional tilt) text for the given stage by checking whether it is
        /// the fade-fighter, privacy or view stage programmed for the shade group's facade; the
        /// first match in that order wins, and an empty string is returned when none matches. Both
        /// casts assume the assigned object is a ShadeGroupModelView whose parent is an
        /// AreaModelView, and throw InvalidCastException otherwise.
        /// </summary>
        string WhereProgrammedDisplayStringForLevel(NaturalLightOptimizerStageModelView naturalLightOptimizerStageMV)
        {
			// Stays empty, and is returned as is, when the stage is none of the three programmed
			// stages.
			string whereProgrammedDisplayStringForLevel = string.Empty;
			ShadeGroupModelView shadeGroupMV = (ShadeGroupModelView)this.AssignableObjectModelView;
			// The optimizer model view belongs to the area that is the shade group's parent, so
			// all three stage lookups below read that area's programming.
			var naturalLightOptimizerModelView = ModelViewCache.GetModelView<Belridor.Gulliver.ModelViews.NaturalLightOptimizerModelView>(Singleton<Belridor.Gulliver.DomainObjects.NaturalLightOptimizerManager>.Instance.GetNaturalLightOptimizer(((AreaModelView)AssignableObjectModelView.ParentModelView).Area,false));
			// Each of the three lookups finds the programming entry for the group's facade; when
			// no entry matches, the null-conditional yields a null stage and that branch below is
			// skipped.
			Belridor.Gulliver.DomainObjects.NaturalLightOptimizerStage fadeFighterDisplayMV = naturalLightOptimizerModelView.NaturalLightOptimizerFadeFighterProgramming.FirstOrDefault(nlo => nlo.AssociatedFacade.Id == shadeGroupMV.FacadeAssignedTo?.Id)?.FadeFighterStage;
			Belridor.Gulliver.DomainObjects.NaturalLightOptimizerStage privacyDisplayMV = naturalLightOptimizerModelView.NaturalLightOptimizerFadeFighterProgramming.FirstOrDefault(nlo => nlo.AssociatedFacade.Id == shadeGroupMV.FacadeAssignedTo?.Id)?.PrivacyStage;
			Belridor.Gulliver.DomainObjects.NaturalLightOptimizerStage viewDisplayMV = naturalLightOptimizerModelView.NaturalLightOptimizerFadeFighterProgramming.FirstOrDefault(nlo => nlo.AssociatedFacade.Id == shadeGroupMV.FacadeAssignedTo?.Id)?.ViewStage;

			var localizationManager = VisualIdManager.GetManager().GetI18NManager();

			// Stages are compared by Id; if one stage Id were held in more than one role, the
			// fade-fighter text would be the one shown.
			if (fadeFighterDisplayMV != null && fadeFighterDisplayMV.Id == naturalLightOptimizerStageMV.Id)
			{

				whereProgrammedDisplayStringForLevel = $"{localizationManager.GetString(I18NStringKey.FadefighterSecondValue)} {shadeGroupMV.NaturalLightOptimizerShowMV.FadefighterLiftLevel}{localizationManager.GetString(I18NStringKey.PercentSymbol)}";
				// The tilt part is appended only when the tilt level is not 65280; for lift 40 and
				// tilt 65280 the text ends after "40" and the percent symbol, while tilt 30 adds
				// two spaces, the third-value label, "30" and the percent symbol.
				whereProgrammedDisplayStringForLevel = shadeGroupMV.NaturalLightOptimizerShowMV.FadefighterTiltLevel == 65280 ? whereProgrammedDisplayStringForLevel : $"{whereProgrammedDisplayStringForLevel}  {localizationManager.GetString(I18NStringKey.FadefighterThirdValue)} {shadeGroupMV.NaturalLightOptimizerShowMV.FadefighterTiltLevel}{localizationManager.GetString(I18NStringKey.PercentSymbol)}";
			}
			else if (privacyDisplayMV != null && privacyDisplayMV.Id == naturalLightOptimizerStageMV.Id)
			{
				whereProgrammedDisplayStringForLevel = $"{localizationManager.GetString(I18NStringKey.FadefighterSecondValue)} {shadeGroupMV.NaturalLightOptimizerShowMV.PrivacyLiftLevel}{localizationManager.GetString(I18NStringKey.PercentSymbol)} ";
				whereProgrammedDisplayStringForLevel = shadeGroupMV.NaturalLightOptimizerShowMV.PrivacyTiltLevel == 65280 ? whereProgrammedDisplayStringForLevel : $"{whereProgrammedDisplayStringForLevel}  {localizationManager.GetString(I18NStringKey.FadefighterThirdValue)} {shadeGroupMV.NaturalLightOptimizerShowMV.PrivacyTiltLevel}{localizationManager.GetString(I18NStringKey.PercentSymbol)}";
			}
			else if (viewDisplayMV != null && viewDisplayMV.Id == naturalLightOptimizerStageMV.Id)
			{
				whereProgrammedDisplayStringForLevel = $"{localizationManager.GetString(I18NStringKey.FadefighterSecondValue)} {shadeGroupMV.NaturalLightOptimizerShowMV.ViewLiftLevel}{localizationManager.GetString(I18NStringKey.PercentSymbol)} ";
				whereProgrammedDisplayStringForLevel = shadeGroupMV.NaturalLightOptimizerShowMV.ViewTiltLevel == 65280 ? whereProgrammedDisplayStringForLevel : $"{whereProgrammedDisplayStringForLevel}  {localizationManager.GetString(I18NStringKey.FadefighterThirdValue)} {shadeGroupMV.NaturalLightOptimizerShowMV.ViewTiltLevel}{localizationManager.GetString(I18NStringKey.PercentSymbol)}";
			}
			return whereProgrammedDisplayStringForLevel;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Recomputed on every read from the current Level, command type and control type, so it
        /// holds no value of its own.
        /// </summary>
        public string IntensityText
        {
            get
            {
                return IntensityHelperMethods.GetIntensityDisplayString(this.Level, AssignmentCommandType, AssignmentControlType);
            }
        }
        #endregion
        #region Private Methods

        /// <summary>
        /// Helper method to update the PresetAssignment domain object for given value and AssignableObjectModelView.
        /// </summary>
        /// <param name="value"></param>
        private void UpdatePresetAssignmentParameterValue(int value)
        {
            // Picks the command parameter that receives the value: some cases take the parameter
            // type from the assigned object's model view, others use a fixed parameter type, and a
            // few depend on the control type as well.
            switch (this.AssignmentCommandType)
            {
                case AssignmentCommandType.SecurityFlash_Flash:
                case AssignmentCommandType.SecurityFlashUsingCPLTiming_FlshWtCplTimg:
                    this.PresetAssignment.UpdateParameter(this.AssignableObjectModelView.SecurityFlashCommandParameterType, value);
                    break;
                case AssignmentCommandType.SecurityLevel_MltvSecLvl:
                case AssignmentCommandType.SecurityLevelUsingCPLTiming_MltvSecLvlWtCplTimg:
                case AssignmentCommandType.SecurityLevelWithRampingTime_MltvSecLvlWRpTime:
                case AssignmentCommandType.SetDayNightSecurityLevel_SetDnSecLvl:
                    this.PresetAssignment.UpdateParameter(this.AssignableObjectModelView.SecurityLevelCommandParameterType, value);
                    break;
                case AssignmentCommandType.TimeClockMode_TmClkMd:
                    this.PresetAssignment.UpdateParameter(this.AssignableObjectModelView.TimeClockModeParameterType, value);
                    break;
                case AssignmentCommandType.StepNumber_StpNum:
                    this.PresetAssignment.UpdateParameter(this.AssignableObjectModelView.StepNumberParameterType, value);
                    break;
                case AssignmentCommandType.TiltAngleLevel_TltAngleLvl:
                case AssignmentCommandType.TiltTime_TltTime:
                case AssignmentCommandType.TiltWithoutBlindMovement_Tilt:
                case AssignmentCommandType.TiltWithoutBlindMovementRelative_TiltRel:
                    this.PresetAssignment.UpdateParameter(this.AssignableObjectModelView.VenetianBlindAffectedPropertiesParameterType, value);
                    break;
                // Venetian and soft-sheer shade group control types keep this value in TiltLevel
                // rather than the object's level parameter; in either case VenetianBlindAction is
                // raised so bindings that depend on it are refreshed.
                case AssignmentCommandType.Level_Lvl:
                    {
                        bool isVenetianOrSoftSheerShadeGroupControlType = this.AssignmentControlType.IsVenetianOrSoftSheerShadeGroupControlType();
                        if (isVenetianOrSoftSheerShadeGroupControlType)
                            this.PresetAssignment.UpdateParameter(AssignmentCommandParameterType.TiltLevel, value);
                        else
                            this.PresetAssignment.UpdateParameter(this.AssignableObjectModelView.LevelCommandParameterType, value);

                        this.OnPropertyChanged("VenetianBlindAction");
                        break;
                    }
                case AssignmentCommandType.SetLockState_CLockSt:
                    this.PresetAssignment.UpdateParameter(this.AssignableObjectModelView.LockStateParameterType, value);
                    break;
                case AssignmentCommandType.SpecificLevel_Pct:
                case AssignmentCommandType.SpecificLevelOff_IncdntlArchLvl:
                case AssignmentCommandType.SpecificLevelOff_PtAtOff:
                case AssignmentCommandType.SpecificLevelOff_PtOn5Off:
                case AssignmentCommandType.SpecificLevelOff_RampOff:
                    // For these level commands a Navigator control stores the value as
                    // NoteIntensity; every other control type stores it as IntensityValue.
                    if (AssignmentControlType == ControlType.Navigator)
                        this.PresetAssignment.UpdateParameter(AssignmentCommandParameterType.NoteIntensity, value);
                    else
                        this.PresetAssignment.UpdateParameter(AssignmentCommandParameterType.IntensityValue, value);
                    break;
                case AssignmentCommandType.SetImagePosition_SetImgPosXY:
                    this.PresetAssignment.UpdateParameter(AssignmentCommandParameterType.ProcessorImageUpdatePositionXY, value);
                    break;
                case AssignmentCommandType.StartMediaTransport_StrtMdTp:
                    this.PresetAssignment.UpdateParameter(AssignmentCommandParameterType.MediaTransportCommand, value);
                    break;
                case AssignmentCommandType.SetivpY:
                case AssignmentCommandType.SetivpYX:
                    this.PresetAssignment.UpdateParameter(AssignmentCommandParameterType.SetIVPYCommandParameter, value);
                    break;
                case AssignmentCommandType.SetLevelDelay_LvlDly:
                    this.PresetAssignment.UpdateParameter(AssignmentCommandParameterType.LevelDelay, value);
                    break;
                case AssignmentCommandType.SetSceneValue:
                    this.PresetAssignment.UpdateParameter(AssignmentCommandParameterType.ShadeMaxSceneValue, value);
                    break;
                case AssignmentCommandType.ScaleIntensity_ScaleInt:
                case AssignmentCommandType.ScaleIntensityWithFadeTime_ScaleIntWFadeTm:
                    this.PresetAssignment.UpdateParameter(AssignmentCommandParameterType.IntensityValue, value);
                    break;
                case AssignmentCommandType.Scene_Scene:
                    // A HybridLLWithDim control keeps the scene value in TiltLevel; other control
                    // types use the object's level parameter.
                    if (AssignmentControlType == ControlType.HybridLLWithDim)
                        this.PresetAssignment.UpdateParameter(AssignmentCommandParameterType.TiltLevel, value);
                    else
                        this.PresetAssignment.UpdateParameter(this.AssignableObjectModelView.LevelCommandParameterType, value);
                    break;
                case AssignmentCommandType.SpecificLevelWithFadeTime_LvlWFadeTm:
                    this.PresetAssignment.UpdateParameter(AssignmentCommandParameterType.IntensityValue, value);
                    break;
                // These commands carry no value parameter, so the value is dropped and nothing is
                // written.
                case AssignmentCommandType.Dim_Dim:
                case AssignmentCommandType.Raise_Raise:
                case AssignmentCommandType.Lower_Lower:
                case AssignmentCommandType.StartRaising_StrtRsng:
                case AssignmentCommandType.StartLowering_StrtLwring:
                case AssignmentCommandType.Stop_Stop:
                case AssignmentCommandType.StopRaisingOrLowering_StpRsngLwring:
                case AssignmentCommandType.Toggle_Toggle:
                case AssignmentCommandType.Pulse_Pulse:
                case AssignmentCommandType.Level_Preset:
                    break;
                // Any command type not listed above stores the value in the assigned object's
                // level parameter.
                default :
                    this.PresetAssignment.UpdateParameter(this.AssignableObjectModelView.LevelCommandParameterType, value);
                    break;
            }
        }

        /// <summary>
        /// Helper method to intialize a parameter on the AssignmentCommand
        /// Returns the value of a command parameter for the AssignableObjectModelView.
        /// </summary>
        /// <param name="commandParameterType"></param>
        /// <returns></returns>
        private int InitializeAssignmentCommandParameterModelView(AssignmentCommandParameterType commandParameterType)
        {
            // Only reads: an absent parameter is not created, and 0 is returned for it, which
            // cannot be told apart from a stored 0.
            Belridor.Gulliver.DomainObjects.AssignmentCommandParameter assignmentCommandParameter = this.PresetAssignment.GetAssignmentCommandParameter(commandParameterType);
            if (assignmentCommandParameter != null)
                return assignmentCommandParameter.ParameterValue;
            return 0;
        }

        /// <summary>
        /// Helper method to intialize a parameter on the AssignmentCommand
        /// Returns the value of a command parameter (third party devices) for the AssignableObjectModelView.
        /// </summary>
        /// <returns></returns>
        private int InitializeDelayAssignmentCommandParameterForThirdPartyDevices()
        {
            // Reads the delay parameter whose type the assigned object's model view supplies.
            AssignmentCommandParameterType delayAssignmentCommandParameterType = this.AssignableObjectModelView.DelayCommandParameterType;
            Belridor.Gulliver.DomainObjects.AssignmentCommandParameter delayAssignmentCommandParameter = this.PresetAssignment.GetAssignmentCommandParameter(delayAssignmentCommandParameterType);

            // Only a generic assignable object gets a missing delay parameter created with value 0
            // and read back, so this getter writes to the assignment; for other object types a
            // missing delay returns 0 without being stored.
            if (delayAssignmentCommandParameter == null && AssignableObjectType == AssignObjectType.GenericAssignableObject)
            {
                PresetAssignment.SetAssignmentCommandParameter(delayAssignmentCommandParameterType, 0);
                delayAssignmentCommandParameter = this.PresetAssignment.GetAssignmentCommandParameter(delayAssignmentCommandParameterType);
            }

            if (delayAssignmentCommandParameter != null)
                return delayAssignmentCommandParameter.ParameterValue;
            return 0;
        }
        #endregion

        #region Belridor convert string to time

        /// <summary>
        /// Parses "h:m:s" text into quarter seconds, reading fields from the right so the last
        /// field is seconds and absent leading fields stay 0; for example "1:02:03" gives 14400 +
        /// 480 + 12 = 14892, and "90" gives 360 because no field is capped at 59.
        /// </summary>
        public static int BelridorConvertStringToTime(string timeString, bool considerQuarterSeconds, AssignmentCommandParameterType assignmentCommandParameterType)
        {
            string[] multiValues = timeString.Split(':');
            // More than three colon-separated fields are rejected; the check is made on the whole
            // text, so it also bounds the fields parsed before a period in the quarter-second
            // branch.
            if (multiValues.Length > 3)
                throw new FormatException();
            int[] values;
            int index, i;

            if (considerQuarterSeconds == false)
            {
                values = new int[3];
                for (index = (multiValues.Length - 1), i = 0; index >= 0; index--, i++)
                {
                    // Non-numeric text makes Convert.ToInt32 throw, and a negative field such as
                    // "-1" is turned into a FormatException just below.
                    values[i] = Convert.ToInt32(multiValues[index]);
                    if (values[i] < 0)
                        throw new FormatException();
                }
                // Without quarter-second handling, any fraction is not split off here and reaches
                // Convert.ToInt32 as part of the seconds field.
                return ((values[2] * 60 * 60 * 4) + (values[1] * 60 * 4) + (values[0] * 4));
            }
            else
            {
                values = new int[3];
                // Splits off a fractional part after a period; the whole part is then parsed field
                // by field as in the other branch.
                string[] withQuarterSeconds = timeString.Split('.');
                // Only for AfterHoursActiveHours is a missing whole part, as in ".5", read as
                // zero.
                if (string.IsNullOrEmpty(withQuarterSeconds[0]) && assignmentCommandParameterType == AssignmentCommandParameterType.AfterHoursActiveHours)
                    withQuarterSeconds[0] = "0";
                multiValues = withQuarterSeconds[0].Split(':');
                for (index = (multiValues.Length - 1), i = 0; index >= 0; index--, i++)
                {
                    values[i] = Convert.ToInt32(multiValues[index]);
                    if (values[i] < 0)
                        throw new FormatException();
                }
                // Quarter seconds are added only when exactly one period splits the text;
                // otherwise the fraction is ignored.
                if (withQuarterSeconds.Length == 2)
                {
                    int quarterSeconds = 0;
                    double parsedFraction;
                    // The digits after the period are read as a fraction and truncated to whole
                    // quarters: ".75" gives 3, ".8" gives 3 (3.2), ".2" gives 0; text that fails
                    // to parse leaves 0.
                    if (double.TryParse("0." + withQuarterSeconds[1], NumberStyles.Float, CultureInfo.InvariantCulture, out parsedFraction))
                        quarterSeconds = (int)(parsedFraction * 4);
                    if (quarterSeconds < 0)
                        throw new FormatException();
                    return ((values[2] * 60 * 60 * 4) + (values[1] * 60 * 4) + (values[0] * 4) + quarterSeconds);
                }
                else
                    return ((values[2] * 60 * 60 * 4) + (values[1] * 60 * 4) + (values[0] * 4));
            }
        }
        #endregion
        /// <summary>
        /// Inverse of the conversions above: for 14893 it yields hours 1, minutes 2 (493 / 240),
        /// seconds 3 (13 / 4) and a last output of 25 from the single leftover quarter.
        /// </summary>
        public static void GetTimeValues(int value, out int hours, out int minutes, out int seconds, out int quarterSeconds)
        {
            hours = value / 60 / 60 / 4;
            minutes = (value - (hours * 60 * 60 * 4)) / 60 / 4;
            seconds = (value - (hours * 60 * 60 * 4) - (minutes * 60 * 4)) / 4;
            // The leftover count of 0 to 3 is multiplied by 25, so this output is 0, 25, 50 or 75,
            // which the ConvertToQuarterSeconds overloads divide by 25 to get back the same
            // quarters.
            quarterSeconds = (value - (hours * 60 * 60 * 4) - (minutes * 60 * 4) - (seconds * 4)) * 25;
        }

        // calculate quarter seconds
        public static int ConvertToQuarterSeconds(int hours, int minutes, int seconds, int milliseconds)
        {
            int quarterSeconds = 0;

            quarterSeconds = milliseconds / 25;
            return ((hours * 60 * 60 * 4) + (minutes * 60 * 4) + (seconds * 4) + quarterSeconds);
        }

        /// <summary>
        /// Same count as the other overload, but also returns the milliseconds rounded down to a
        /// multiple of 25; for example 60 gives 2 quarters and outputMilliseconds 50.
        /// </summary>
        public static int ConvertToQuarterSeconds(
                                             int hours, int minutes, int seconds, int milliseconds, out int outputMilliseconds)
        {
            int quarterSeconds = 0;

            quarterSeconds = milliseconds / 25;
            outputMilliseconds = quarterSeconds * 25;

            return ((hours * 60 * 60 * 4) + (minutes * 60 * 4) + (seconds * 4) + quarterSeconds);
        }

        /// <summary>
        /// Commands with a read-only level parameter, preset levels and security flash commands
        /// offer no level choice, so the current level is not added for them.
        /// </summary>
        private void AddLevelInLevelCollection()
        {
            if (this.AssignableObjectModelView.IsLevelCommandParameterReadOnly ||
                this.AssignmentCommandType == Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandType.Level_Preset ||
                this.AssignmentCommandType == AssignmentCommandType.SecurityFlash_Flash ||
                this.AssignmentCommandType == AssignmentCommandType.SecurityFlashUsingCPLTiming_FlshWtCplTimg)
                return;
            this.AddLevelOrTiltInCollection(this.Level, levelParameterCollection);
        }

        private void AddCurrentSelectedOccupancyValueIfNotInLevelCollection()
        {
            // Only occupancy commands store an after-hours state in Level.
            if (AssignmentCommandGroup != AssignmentCommandGroup.OccupancyState)
                return;

            // When the current Level matches no offered value, an entry for it is appended so the
            // current selection can still be listed.
            if (!this.levelParameterCollection.Any(parameter => parameter.DisplayValue == this.Level))
            {
                string displayString;
                // The level is read as an after-hours state; its default text comes from
                // GetValueString, and the two states below are given fixed text instead.
                AfterHoursStateValue state = (AfterHoursStateValue)this.Level;
                displayString = state.GetValueString();
                switch (state)
                {
                    case AfterHoursStateValue.EnableOccupancyVacancy:
                        displayString = "Enable Occupancy/Vacancy";
                        break;
                    case AfterHoursStateValue.EnableAfterHours:
                        displayString = "Enable After-Hours";
                        break;
                    default:
                        break;
                }
                // The new entry carries the current command type along with its display text and
                // value.
                ParameterValueDisplayObject newVal = new ParameterValueDisplayObject(displayString, this.level, this.AssignmentCommandType);
                levelParameterCollection.Add(newVal);
            }
        }

        private void AddTiltLevelInTiltCollection()
        {
            // A tilt of 65280, the same value that suppresses the tilt text in
            // WhereProgrammedDisplayStringForLevel, is never added, and neither is any tilt when
            // the level parameter is read-only.
            if (this.AssignableObjectModelView.IsLevelCommandParameterReadOnly || this.BlindsTilt == 65280)
                return;
            AddLevelOrTiltInCollection(this.BlindsTilt, this.tiltLevelParameterCollection);
        }
    }
}
