/*
 * Fills per-command parameter templates with default values; the templates live in
 * defaultAssignableObjectParameterValues, looked up first by control type and then by assignment
 * command type. Most methods walk one template list and write a value into each entry in place
 * through SetParameterValue, so the effect persists in the shared table and a later call for the
 * same template overwrites an earlier one. Each method accepts only the parameter types its
 * command expects and throws a BelridorException on any other, leaving entries visited before the
 * bad one already updated. Two paths build new objects instead: the NLO helper returns a freshly
 * built command and parameter list, and the soft-sheer helpers copy the Venetian blind tilt
 * template into new lists cached per scene number in defaultPresetValuesForSoftSheer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class DefaultAssignableObjectValues : Singleton<DefaultAssignableObjectValues>
    {
        #region NLO specific defaults

        /// <summary>
        /// Chooses a shade command and its parameters for a shade group from lift and tilt levels,
        /// comparing each against DefaultUnaffectedParameterValueForBlindShades. Returns
        /// Unaffected with an empty list when the control type is not one of the four
        /// handled or when the relevant level equals that value, so a caller can tell "no shade
        /// move" from a real command by the key alone. Nothing in the shared template table is
        /// touched; every entry is a new object.
        /// </summary>
        private KeyValuePair<AssignmentCommandType, List<ControlCommandParameterValue>>
            GetDefaultInformationforNLOUsingShow(ControlType shadegroupControlType, Int32 liftLevel, Int32 tiltLevel)
        {
            // These starting values survive when no case below replaces them, giving the empty
            // "nothing to do" result.
            var assignmentCommandType = AssignmentCommandType.Unaffected;
            var defaultControlCommmandParameterValueList = new List<ControlCommandParameterValue>();

            switch (shadegroupControlType)
            {
                // Only liftLevel matters for ShadeGroupState; tilt is ignored. For example liftLevel 40
                // gives GoToShadeLevel with ShadeLevel 40, Fade 0 and Delay 0.
                case ControlType.ShadeGroupState:
                    if (liftLevel != DefaultUnaffectedParameterValueForBlindShades)
                    {
                        assignmentCommandType = AssignmentCommandType.GoToShadeLevel;
                        // Entries are added in the order level, fade, delay, each built from a
                        // parameter type and value only.
                        defaultControlCommmandParameterValueList.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.ShadeLevel, liftLevel));
                        defaultControlCommmandParameterValueList.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Fade, 0));
                        defaultControlCommmandParameterValueList.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Delay, 0));
                    }
                    break;
                // TiltOnlyShadeGroupState takes its tilt level and sends it as the ShadeLevel of a
                // plain GoToShadeLevel; liftLevel is ignored here.
                case ControlType.TiltOnlyShadeGroupState:
                    if (tiltLevel != DefaultUnaffectedParameterValueForBlindShades)
                    {
                        assignmentCommandType = AssignmentCommandType.GoToShadeLevel;
                        defaultControlCommmandParameterValueList.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.ShadeLevel, tiltLevel));
                        defaultControlCommmandParameterValueList.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Fade, 0));
                        defaultControlCommmandParameterValueList.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Delay, 0));
                    }
                    break;
                // SoftSheerShadeGroupState and VenetianShadeGroupState share one branch and get the tilt-aware command.
                case ControlType.SoftSheerShadeGroupState:
                case ControlType.VenetianShadeGroupState:
                    // Either level alone is enough to produce a command; the one left unaffected
                    // is still written, carrying DefaultUnaffectedParameterValueForBlindShades as
                    // its value. For example liftLevel 60 with an unaffected tilt gives ShadeLevel
                    // 60 and BlindsTilt equal to that unaffected value.
                    if (liftLevel != DefaultUnaffectedParameterValueForBlindShades ||
                        tiltLevel != DefaultUnaffectedParameterValueForBlindShades)
                    {
                        // This branch adds no Fade, unlike the two above; the list is level,
                        // tilt, delay.
                        assignmentCommandType = AssignmentCommandType.GoToShadeLevelWithTilt;
                        defaultControlCommmandParameterValueList.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.ShadeLevel, liftLevel));
                        defaultControlCommmandParameterValueList.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.BlindsTilt, tiltLevel));
                        defaultControlCommmandParameterValueList.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Delay, 0));
                    }
                    break;
            }
            // The list is handed back directly, so the caller owns it and may change it freely.
            return new KeyValuePair<AssignmentCommandType, List<ControlCommandParameterValue>>(assignmentCommandType,
                                                                                               defaultControlCommmandParameterValueList);
        }
        #endregion

        /// <summary>
        /// Common method to get the default values for assignable object parameter values.
        /// </summary>
        /// <param name="controlType">The ControlType of assignable object.</param>
        /// <param name="assignmentCommandType">The AssignmentCommandType for the assignable object.</param>
        private void SetControlCommandParameterDefaultValue(ControlType controlType, AssignmentCommandType assignmentCommandType)
        {
            // The template for this control type and command must already exist in the table; each
            // of its entries is overwritten in place.
            foreach (var controlCommandParameterValue
                in defaultAssignableObjectParameterValues[controlType][assignmentCommandType])
            {
                // Every case below either assigns this or throws, so SetParameterValue never
                // receives it unassigned.
                Int32? parameterValue;
                switch (controlCommandParameterValue.ParameterType)
                {
                    // These five types all get Int32.MinValue instead of a concrete value.
                    case AssignmentCommandParameterType.ColorSwatchTemplateID:
                    case AssignmentCommandParameterType.CIE1931X:
                    case AssignmentCommandParameterType.CIE1931Y:
                    case AssignmentCommandParameterType.NaturalShowObjectId:
                    case AssignmentCommandParameterType.KaleidoDisplayID:
                        parameterValue = Int32.MinValue;
                        break;
                    // Level depends on the command: green-mode level commands get
                    // DefaultUnaffectedParameterValueForBlindShades, all others
                    // DefaultLevelParameterValue.
                    case AssignmentCommandParameterType.Level:
                        // When controlType is Dimmed, SetDefaultGreenModeValues writes the same
                        // green-mode template with caller-given values, so whichever of the two
                        // runs last decides the stored level, fade and trim.
                        if (assignmentCommandType == AssignmentCommandType.GoToGreenTrim)
                        {
                            parameterValue = DefaultUnaffectedParameterValueForBlindShades;
                        }
                        else
                        {
                            parameterValue = DefaultLevelParameterValue;
                        }
                        break;
                    // Fade also splits on the green-mode command:
                    // DefaultFadeParameterValueForGreenMode there, and the literal 8 for any other
                    // command.
                    case AssignmentCommandParameterType.Fade:
                        {
                            if (assignmentCommandType == AssignmentCommandType.GoToGreenTrim)
                            {
                                parameterValue = DefaultFadeParameterValueForGreenMode;
                            }
                            else
                            {
                                parameterValue = 8;
                            }
                        }
                        break;
                    // Green trim and delay both default to 0 regardless of control type or
                    // command.
                    case AssignmentCommandParameterType.TrimLevelPercentage:
                            parameterValue = 0;
                            break;
                    case AssignmentCommandParameterType.Delay:
                        parameterValue = 0;
                        break;
                    // These defaults come from DomainObjectUtilities; intensity and target CCT
                    // depend on the control type, while the warm-dim curve id is the same for
                    // every control type.
                    case AssignmentCommandParameterType.Vibrancy:
                        parameterValue = DomainObjectUtilities.GetDefaultVibrancy(controlType);
                        break;
                    // The LED channel profile id always starts at 1.
                    case AssignmentCommandParameterType.AutoVibrancy:
                        parameterValue = 1;
                        break;
                    case AssignmentCommandParameterType.WarmDimCurveId:
                        parameterValue = DomainObjectUtilities.GetDefaultWarmDimCurveId();
                        break;
                    case AssignmentCommandParameterType.CCT:
                        {
                            parameterValue = DomainObjectUtilities.GetDefaultCCTValue(controlType);
                        }
                        break;
                    // Any parameter type not listed aborts the whole pass; entries earlier in the
                    // list keep the values already written.
                    default:
                        {
                            throw new BelridorException(I18NStringKey.UnassignedParameterValues);
                        }
                }
                // Writes into the template object itself, so the default persists for every later
                // reader of this template.
                controlCommandParameterValue.SetParameterValue(parameterValue);
            }
        }

        /// <summary>
        /// Sets the default parameter values for NLO.
        /// </summary>
        /// <param name="controlType">The ControlType of this assignable object.</param>
        private void SetDefaultParameterValuesForNLO(ControlType controlType, AssignmentCommandType assignmentCommandType)
        {
            // The NLO template accepts exactly one parameter type, NaturalLightOptimizerEnabledState, which is
            // always set to 1.
            foreach (var controlCommandParameterValue
                in defaultAssignableObjectParameterValues[controlType][assignmentCommandType])
            {
                Int32? parameterValue;
                if (controlCommandParameterValue.ParameterType == AssignmentCommandParameterType.NaturalLightOptimizerEnabledState)
                {
                    parameterValue = 1;
                }
                else
                {
                    // Any other parameter type throws; earlier NaturalLightOptimizerEnabledState entries stay
                    // set.
                    throw new BelridorException(I18NStringKey.UnassignedParameterValues);
                }

                controlCommandParameterValue.SetParameterValue(parameterValue);
            }
        }

        /// <summary>
        /// Gets the default parameter values for GoToShadeLevelWithTilt for Venetian Blind.
        /// </summary>
        private void SetDefaultParameterValuesForVenetianBlindGoToShadeLevelWithTilt(Int32 blindsTiltValue, Int32 levelValue, Int32 delayValue)
        {
            // Writes caller-supplied lift, tilt and delay into the shared Venetian blind
            // GoToShadeLevelWithTilt template. ConstructParameterValuesForSoftSheer copies that
            // same template, so a delay set here flows into soft-sheer presets built after this
            // call, while presets already cached keep their earlier copies.
            foreach (var controlCommandParameterValue
                in defaultAssignableObjectParameterValues[ControlType.VenetianBlind][AssignmentCommandType.GoToShadeLevelWithTilt])
            {
                // Only ShadeLevel, BlindsTilt and Delay are accepted; the three arguments
                // map one to one onto them.
                switch (controlCommandParameterValue.ParameterType)
                {
                    case AssignmentCommandParameterType.ShadeLevel:
                        {
                            controlCommandParameterValue.SetParameterValue(levelValue);
                        }
                        break;
                    case AssignmentCommandParameterType.BlindsTilt:
                        {
                            controlCommandParameterValue.SetParameterValue(blindsTiltValue);
                        }
                        break;
                    case AssignmentCommandParameterType.Delay:
                        {
                            controlCommandParameterValue.SetParameterValue(delayValue);
                        }
                        break;
                    default:
                        {
                            // The message arguments name the offending parameter type and the
                            // command.
                            throw new BelridorException(I18NStringKey.ParameterTypeMissingForAssignableObjectPropertyValues, controlCommandParameterValue.ParameterType.ToString(), "GoToShadeLevelWithTilt");
                        }
                }
            }
        }

        #region Soft sheer.

        /// <summary>
        /// Gets the default parameter values for soft sheer.
        /// </summary>
        private List<ControlCommandParameterValue> GetDefaultParameterValuesForSoftSheer(UInt32 sceneNumber)
        {
            // Scenes 3 through 29 collapse onto key 3 so they share one cached preset; 30 and
            // every scene above 30 keep their own keys. For example scene 12 becomes 3, and so
            // does scene 29.
            if (sceneNumber >= 3 && sceneNumber < 30)
            {
                sceneNumber = 3;
            }

            // Presets are built once per key and then reused, so later changes to the Venetian
            // blind template do not reach a preset already cached.
            if (!defaultPresetValuesForSoftSheer.ContainsKey(sceneNumber))
            {
                // Level and tilt pairs: scene 0 gets DefaultGoToLevelParameterValue with tilt 0,
                // scenes 1 and 2 get level 0 with tilt 1500 and 3500, and scene 30 gets 0 and 0.
                switch (sceneNumber)
                {
                    case 0:
                        defaultPresetValuesForSoftSheer.Add(sceneNumber, ConstructParameterValuesForSoftSheer(DefaultGoToLevelParameterValue, 0));
                        break;
                    case 1:
                        defaultPresetValuesForSoftSheer.Add(sceneNumber, ConstructParameterValuesForSoftSheer(0, 1500));
                        break;
                    case 2:
                        defaultPresetValuesForSoftSheer.Add(sceneNumber, ConstructParameterValuesForSoftSheer(0, 3500));
                        break;
                    case 30:
                        defaultPresetValuesForSoftSheer.Add(sceneNumber, ConstructParameterValuesForSoftSheer(0, 0));
                        break;
                    // Reached by key 3 (scenes 3 to 29) and by every scene above 30, each of which
                    // gets level 0 and tilt 5000 under its own key; for example scenes 31 and 45
                    // each build a separate but equal list.
                    default:
                        defaultPresetValuesForSoftSheer.Add(sceneNumber, ConstructParameterValuesForSoftSheer(0, 5000));
                        break;
                }
            }

            // Returns the cached list instance itself, so all callers asking for the same key
            // share one list and the objects in it.
            return defaultPresetValuesForSoftSheer[sceneNumber];
        }

        /// <summary>
        /// Constructs the parameter values for soft sheer.
        /// </summary>
        /// <param name="levelValue">The level value.</param>
        /// <param name="blindsTiltValue">The blinds tilt value.</param>
        /// <returns>
        /// Returns the calculated parameter values.
        /// </returns>
        private List<ControlCommandParameterValue> ConstructParameterValuesForSoftSheer(Int32 levelValue, int blindsTiltValue)
        {
            // ToList takes a snapshot of the template so the loop reads a fixed sequence; the
            // output keeps the template's order.
            var parameterValues = defaultAssignableObjectParameterValues[ControlType.VenetianBlind][AssignmentCommandType.GoToShadeLevelWithTilt].ToList();

            var newParameterValues = new List<ControlCommandParameterValue>();

            foreach (var item in parameterValues)
            {
                // Each entry becomes a new ControlCommandParameterValue carrying the template's
                // control type, command type and parameter type, so the shared template objects
                // are never modified here.
                switch (item.ParameterType)
                {
                    case AssignmentCommandParameterType.ShadeLevel:
                        {
                            newParameterValues.Add(new ControlCommandParameterValue(item.ControlType, item.CommandType, item.ParameterType, levelValue));
                            break;
                        }
                    case AssignmentCommandParameterType.BlindsTilt:
                        {
                            newParameterValues.Add(new ControlCommandParameterValue(item.ControlType, item.CommandType, item.ParameterType, blindsTiltValue));
                            break;
                        }
                    default:
                        {
                            // Any other parameter, such as delay, carries over whatever value the
                            // template holds at this moment.
                            newParameterValues.Add(new ControlCommandParameterValue(item.ControlType, item.CommandType, item.ParameterType, item.ParameterValue));
                            break;
                        }
                }
            }

            // For example levelValue 0 and blindsTiltValue 3500 give a list where ShadeLevel is 0,
            // BlindsTilt is 3500 and every other entry matches the template.
            return newParameterValues;
        }
        #endregion

        /// <summary>
        /// Gets the default parameter values for GoToShadeLevelWithTilt.
        /// </summary>
        /// <param name="controlType">The ControlType of this assignable object.</param>
        /// <param name="blindsTiltValue">The blinds tilt value.</param>
        /// <param name="levelValue">The level value.</param>
        /// <param name="delayValue">The delay value.</param>
        private void SetDefaultParameterValuesForShadeGroupGoToShadeLevelWithTilt(ControlType controlType, Int32 blindsTiltValue, Int32 levelValue, Int32 delayValue)
        {
            // Same fill as the Venetian blind version but keyed by the caller's control type, so
            // it serves any shade group whose template is registered under GoToShadeLevelWithTilt;
            // ShadeLevel, BlindsTilt and Delay are the only accepted types.
            foreach (var controlCommandParameterValue
                in defaultAssignableObjectParameterValues[controlType][AssignmentCommandType.GoToShadeLevelWithTilt])
            {
                switch (controlCommandParameterValue.ParameterType)
                {
                    case AssignmentCommandParameterType.ShadeLevel:
                        {
                            controlCommandParameterValue.SetParameterValue(levelValue);
                        }
                        break;
                    case AssignmentCommandParameterType.BlindsTilt:
                        {
                            controlCommandParameterValue.SetParameterValue(blindsTiltValue);
                        }
                        break;
                    case AssignmentCommandParameterType.Delay:
                        {
                            controlCommandParameterValue.SetParameterValue(delayValue);
                        }
                        break;
                    default:
                        {
                            // The exception reports the offending parameter type and the command
                            // name, as in the Venetian blind version.
                            throw new BelridorException(I18NStringKey.ParameterTypeMissingForAssignableObjectPropertyValues, controlCommandParameterValue.ParameterType.ToString(), "GoToShadeLevelWithTilt");
                        }
                }
            }
        }

        /// <summary>
        /// Gets the default parameter values for GoToSecurityShadeLevelWithTilt for Venetian Blind.
        /// </summary>
        private void SetDefaultParameterValuesForVenetianBlindGoToSecurityShadeLevelWithTilt(Int32 blindsTiltValue,
                                                                                                  Int32 levelValue,
                                                                                                  Int32 delayValue,
                                                                                                  SecurityAssignmentType securityAssignmentTypeValue,
                                                                                                  SecurityRestore securityRestoreValue,
                                                                                                  SecurityLockState securityLockStateValue)
        {
            // Security variant of the Venetian blind tilt command: levelValue goes into
            // SecurityBlindLevel, so a plain ShadeLevel entry in this template falls to the
            // default branch and throws.
            foreach (var controlCommandParameterValue
                in defaultAssignableObjectParameterValues[ControlType.VenetianBlind][AssignmentCommandType.GoToSecurityShadeLevelWithTilt])
            {
                switch (controlCommandParameterValue.ParameterType)
                {
                    case AssignmentCommandParameterType.BlindsTilt:
                        {
                            controlCommandParameterValue.SetParameterValue(blindsTiltValue);
                        }
                        break;
                    case AssignmentCommandParameterType.Delay:
                        {
                            controlCommandParameterValue.SetParameterValue(delayValue);
                        }
                        break;
                    case AssignmentCommandParameterType.SecurityBlindLevel:
                        {
                            controlCommandParameterValue.SetParameterValue(levelValue);
                        }
                        break;
                    case AssignmentCommandParameterType.SecurityOptions:
                        {
                            // The three security settings are reduced to one integer by
                            // AssignmentCommandParameter.CalculateSecurityOptionsValue and stored
                            // as a single parameter.
                            controlCommandParameterValue.SetParameterValue((int)AssignmentCommandParameter.CalculateSecurityOptionsValue(securityAssignmentTypeValue, securityRestoreValue, securityLockStateValue));
                        }
                        break;
                    default:
                        {
                            // Unlike the other setters, this error key carries no parameter type
                            // or command name.
                            throw new BelridorException(I18NStringKey.InvalidParameterValuesForSecurityAssignment);
                        }
                }
            }
        }

        /// <summary>
        /// Gets the default parameter values for open venetian blind.
        /// </summary>
        /// <param name="venetianBlindAffectedProperties">The venetian blind affected properties.</param>
        private void SetDefaultParameterValuesForVenetianBlindOpenVenetianBlind(VenetianBlindAffectedProperties venetianBlindAffectedProperties)
        {
            // The open template holds only VenetianBlindAffectedProperties, which stores the
            // VenetianBlindAffectedProperties value as its integer form; any other entry throws
            // with "OpenVenetianBlind" as context.
            foreach (var controlCommandParameterValue
                in defaultAssignableObjectParameterValues[ControlType.VenetianBlind][AssignmentCommandType.OpenVenetianBlind])
            {
                if (controlCommandParameterValue.ParameterType == AssignmentCommandParameterType.VenetianBlindAffectedProperties)
                {
                    controlCommandParameterValue.SetParameterValue((int)venetianBlindAffectedProperties);
                }
                else
                {
                    throw new BelridorException(I18NStringKey.ParameterTypeMissingForAssignableObjectPropertyValues, controlCommandParameterValue.ParameterType.ToString(),
                        "OpenVenetianBlind");
                }
            }
        }

        /// <summary>
        /// Gets the default parameter values for close venetian blind.
        /// </summary>
        /// <param name="venetianBlindAffectedProperties">The venetian blind affected properties.</param>
        private void SetDefaultParameterValuesForVenetianBlindCloseVenetianBlind(VenetianBlindAffectedProperties venetianBlindAffectedProperties)
        {
            // Mirrors the open method over the CloseVenetianBlind template, with
            // "CloseVenetianBlind" in the error.
            foreach (var controlCommandParameterValue
                in defaultAssignableObjectParameterValues[ControlType.VenetianBlind][AssignmentCommandType.CloseVenetianBlind])
            {
                if (controlCommandParameterValue.ParameterType == AssignmentCommandParameterType.VenetianBlindAffectedProperties)
                {
                    controlCommandParameterValue.SetParameterValue((int)venetianBlindAffectedProperties);
                }
                else
                {
                    throw new BelridorException(I18NStringKey.ParameterTypeMissingForAssignableObjectPropertyValues, controlCommandParameterValue.ParameterType.ToString(),
                        "CloseVenetianBlind");
                }
            }
        }

        #region Default HVAC parameter values.

        /// <summary>
        /// Sets the default parameter values for HVAC data.
        /// </summary>
        /// <param name="coolSetPointLevel">The cool set point level.</param>
        /// <param name="heatSetPointLevel">The heat set point level.</param>
        /// <param name="hvacScheduleState">State of the HVAC schedule.</param>
        /// <param name="adjustSetpoints">if set to <c>true</c> [adjust setpoints].</param>
        /// <param name="hvacOperatingMode">The HVAC operating mode.</param>
        /// <param name="hvacFanSpeed">The HVAC fan speed.</param>
        private void SetDefaultParameterValuesForHVACData(Int32 coolSetPointLevel, int heatSetPointLevel, HvacScheduleState hvacScheduleState, Boolean adjustSetpoints, HvacOperatingMode hvacOperatingMode, HvacFanSpeed hvacFanSpeed)
        {
            // Both climate-zone templates are filled in one pass, so a parameter type found in
            // either list gets the same value; the caller's arguments apply to both commands.
            var temperatureParameters = defaultAssignableObjectParameterValues[ControlType.HeatingVentilationAirConditioning]
                                                                   [AssignmentCommandType.UpdateHVACData];
            var greenForcedEnergySavingsParameters = defaultAssignableObjectParameterValues[ControlType.HeatingVentilationAirConditioning]
                                                                   [AssignmentCommandType.AdjustHvacZoneDeltas];
            // Concat joins the two lists in order, UpdateHVACData first, and ToList materialises
            // them before any value is written.
            foreach (var controlCommandParameterValue in temperatureParameters.Concat(greenForcedEnergySavingsParameters).ToList())
            {
                switch (controlCommandParameterValue.ParameterType)
                {
                    case AssignmentCommandParameterType.CoolSetPointLevel:
                        {
                            controlCommandParameterValue.SetParameterValue(coolSetPointLevel);
                        }
                        break;
                    case AssignmentCommandParameterType.HeatSetPointLevel:
                        {
                            controlCommandParameterValue.SetParameterValue(heatSetPointLevel);
                        }
                        break;
                    case AssignmentCommandParameterType.HvacScheduleState:
                        {
                            controlCommandParameterValue.SetParameterValue((int)hvacScheduleState);
                        }
                        break;
                    case AssignmentCommandParameterType.AdjustSetPoints:
                        {
                            // The boolean is stored as 1 for true and 0 for false.
                            controlCommandParameterValue.SetParameterValue(adjustSetpoints ? 1 : 0);
                        }
                        break;
                    case AssignmentCommandParameterType.HvacOperatingMode:
                        {
                            controlCommandParameterValue.SetParameterValue((int)hvacOperatingMode);
                        }
                        break;
                    case AssignmentCommandParameterType.HvacFanSpeed:
                        {
                            controlCommandParameterValue.SetParameterValue((int)hvacFanSpeed);
                        }
                        break;
                    // The remaining types ignore the arguments: AdjustDeltaValues is always 1,
                    // TargetSetPoint takes TargetSetPointDefaultValue, and
                    // PositiveDeltaValue, AdjustTarget and NegativeDeltaValue are always 0.
                    case AssignmentCommandParameterType.AdjustDeltaValues:
                        {
                            controlCommandParameterValue.SetParameterValue(1);
                        }
                        break;
                    case AssignmentCommandParameterType.PositiveDeltaValue:
                        {
                             controlCommandParameterValue.SetParameterValue(0);
                        }
                        break;
                    case AssignmentCommandParameterType.TargetSetPoint:
                        {
                            controlCommandParameterValue.SetParameterValue(TargetSetPointDefaultValue);
                        }
                          break;
                    case AssignmentCommandParameterType.AdjustTarget:
                        {
                            controlCommandParameterValue.SetParameterValue(0);
                        }
                        break;
                    case AssignmentCommandParameterType.NegativeDeltaValue:
                        {
                            controlCommandParameterValue.SetParameterValue(0);
                        }
                        break;
                    default:
                        {
                            // The error names "UpdateHVACData" as its context rather than either
                            // command name.
                            throw new BelridorException(I18NStringKey.ParameterTypeMissingForAssignableObjectPropertyValues, controlCommandParameterValue.ParameterType.ToString(), "UpdateHVACData");
                        }
                }
            }
        }

        /// <summary>
        /// Gets the default parameter values for HVAC go to system mode.
        /// </summary>
        /// <param name="hvacSystemMode">The HVAC system mode.</param>
        /// <param name="coolSetPointLevel">The cool set point level.</param>
        /// <param name="heatSetPointLevel">The heat set point level.</param>
        /// <param name="greenOffset">The green offset.</param>
        private void SetDefaultParameterValuesForHVACGoToSystemMode(HVACSystemMode hvacSystemMode, Int32 coolSetPointLevel, int heatSetPointLevel, int greenOffset)
        {
            // Fills the HVACGoToSystemMode template with the system mode as its integer value,
            // both setpoints and the green offset.
            foreach (var controlCommandParameterValue
                in defaultAssignableObjectParameterValues[ControlType.HeatingVentilationAirConditioning][AssignmentCommandType.HVACGoToSystemMode])
            {
                // Only these four types are accepted; any other throws with "HVACGoToSystemMode"
                // as context.
                switch (controlCommandParameterValue.ParameterType)
                {
                    case AssignmentCommandParameterType.HVACSystemMode:
                        {
                            controlCommandParameterValue.SetParameterValue((int)hvacSystemMode);
                        }
                        break;
                    case AssignmentCommandParameterType.CoolSetPointLevel:
                        {
                            controlCommandParameterValue.SetParameterValue(coolSetPointLevel);
                        }
                        break;
                    case AssignmentCommandParameterType.HeatSetPointLevel:
                        {
                            controlCommandParameterValue.SetParameterValue(heatSetPointLevel);
                        }
                        break;
                    case AssignmentCommandParameterType.GreenOffset:
                        {
                            controlCommandParameterValue.SetParameterValue(greenOffset);
                        }
                        break;
                    default:
                        {
                            throw new BelridorException(I18NStringKey.ParameterTypeMissingForAssignableObjectPropertyValues, controlCommandParameterValue.ParameterType.ToString(), "HVACGoToSystemMode");
                        }
                }
            }
        }
        #endregion

        /// <summary>
        /// Gets the default green mode values.
        /// </summary>
        /// <param name="trimValue">The trim value.</param>
        /// <param name="levelValue">The level value.</param>
        /// <param name="fadeValue">The fade value.</param>
        private void SetDefaultGreenModeValues(Int32 trimValue, Int32 levelValue, Int32 fadeValue)
        {
            // Writes caller-supplied level, fade and trim into the Dimmed GoToGreenTrim
            // template. SetControlCommandParameterDefaultValue can write the same template with
            // fixed defaults, so whichever runs later decides the stored values.
            foreach (var controlCommandParameterValue
                in defaultAssignableObjectParameterValues[ControlType.Dimmed][AssignmentCommandType.GoToGreenTrim])
            {
                // Level, Fade and TrimLevelPercentage are the only accepted types; note the plain
                // Level type here, not ShadeLevel.
                switch (controlCommandParameterValue.ParameterType)
                {
                    case AssignmentCommandParameterType.Level:
                        {
                            controlCommandParameterValue.SetParameterValue(levelValue);
                        }
                        break;
                    case AssignmentCommandParameterType.Fade:
                        {
                            controlCommandParameterValue.SetParameterValue(fadeValue);
                        }
                        break;
                    case AssignmentCommandParameterType.TrimLevelPercentage:
                        {
                            controlCommandParameterValue.SetParameterValue(trimValue);

                        }
                        break;
                    default:
                        {
                            // The error context given is "GoToGreenTrim".
                            throw new BelridorException(I18NStringKey.ParameterTypeMissingForAssignableObjectPropertyValues, controlCommandParameterValue.ParameterType.ToString(), "GoToGreenTrim");
                        }
                }
            }
        }

        #region Gets the default parameter values for DMX Integration

        /// <summary>
        /// Gets the default parameter values for DMX Integration.
        /// </summary>
        /// <param name="delayValue">The delay value.</param>
        /// <param name="fadeValue">The fade value.</param>
        /// <param name="levelValue">The level value.</param>
        private void SetDefaultParameterValuesForDMX1ChannelIntegration(int delayValue, int fadeValue, int levelValue)
        {
            // Writes delay, fade and output level into the single-channel DMX output template.
            foreach (var controlCommandParameterValue
                in defaultAssignableObjectParameterValues[ControlType.DMX1ChannelIntegration][AssignmentCommandType.GoToDMXColorLevel])
            {
                switch (controlCommandParameterValue.ParameterType)
                {
                    case AssignmentCommandParameterType.Delay:
                        {
                            controlCommandParameterValue.SetParameterValue(delayValue);
                        }
                        break;
                    case AssignmentCommandParameterType.Fade:
                        {
                            controlCommandParameterValue.SetParameterValue(fadeValue);
                        }
                        break;
                    // If the template holds more than one ColorLevel entry, each receives the
                    // same levelValue.
                    case AssignmentCommandParameterType.ColorLevel:
                        {
                            controlCommandParameterValue.SetParameterValue(levelValue);
                        }
                        break;
                    default:
                        {
                            // Any other parameter type throws UnassignedDMXParameterValues without
                            // naming the type.
                            throw new BelridorException(I18NStringKey.UnassignedDMXParameterValues);
                        }
                }
            }
        }

        /// <summary>
        /// Same three-parameter fill as the single-channel method, applied to the DMX3ChannelLighting
        /// output template; every ColorLevel entry there receives the one levelValue, so all
        /// such entries start at the same level.
        /// </summary>
        private void SetDefaultParameterValuesForDMX3ChannelLighting(int delayValue, int fadeValue, int levelValue)
        {
            foreach (var controlCommandParameterValue
                in defaultAssignableObjectParameterValues[ControlType.DMX3ChannelLighting][AssignmentCommandType.GoToDMXColorLevel])
            {
                switch (controlCommandParameterValue.ParameterType)
                {
                    case AssignmentCommandParameterType.Delay:
                        {
                            controlCommandParameterValue.SetParameterValue(delayValue);
                        }
                        break;
                    case AssignmentCommandParameterType.Fade:
                        {
                            controlCommandParameterValue.SetParameterValue(fadeValue);
                        }
                        break;
                    case AssignmentCommandParameterType.ColorLevel:
                        {
                            controlCommandParameterValue.SetParameterValue(levelValue);
                        }
                        break;
                    default:
                        {
                            // Any unexpected parameter type throws the same DMX-specific error as
                            // the single-channel version.
                            throw new BelridorException(I18NStringKey.UnassignedDMXParameterValues);
                        }
                }
            }
        }
        #endregion
    }
    }
