/*
 * Works out what a preset assignment sends to its assigned load.
 * GetDefaultParameterValueCollection gets default parameter values from
 * DefaultAssignableObjectValues. The lookup depends on the parent's object type, the load's
 * control type and the current AssignmentCommandType. It then adjusts the values for DALI scenes,
 * occupancy groups and power shades. SetDefaultCommandType reads the current parameters into a
 * level before it picks a new command type, so that level can be written into the new command's
 * parameter. SetDefaultLevelForShade and UpdateShadeLevel swap the scene name and preset index
 * when a scene moves between a QS shade and other shade types. The remaining methods add the load
 * to template button groups, answer questions about the parent chain, and copy template parameter
 * values onto this assignment.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Represents either a preset or a custom (spectrotonic) preset..  One or more
    /// assignment command parameter objects represent the characteristics of the
    /// preset..  Each preset is assigned to either a preset master or to a control
    /// station device..  Each preset is assigned to zero or more zones. 
    /// </summary>
    public partial class PresetAssignment : ProjectDomainObjectBase, IAssignmentCommandParameterOwner
    {
        #region Methods

        /// <summary>
        /// Gets the default parameter values for the given parent object type..
        /// </summary>
        private  ReadOnlyCollection<ControlCommandParameterValue>
                  GetDefaultParameterValueCollection(ObjectType objectType)
        {
            // Stays null when the parent type is not Scene, OccupancyGroup, SwitchLeg or
            // PresetMaster, and the method then returns null.
            ReadOnlyCollection<ControlCommandParameterValue>
                controlCommandParameterValueCollection = null;
            switch (objectType)
            {
                case ObjectType.Scene:
                    // The cast relies on the parent being a Scene whenever its object type says
                    // so. Daylighting scenes take the control-type defaults only, so they skip
                    // both the parent-aware lookup and the DALI adjustment below.
                    if (((Scene)BelridorParent).IsDaylightingScene)
                    {
                        controlCommandParameterValueCollection =
                            DefaultAssignableObjectValues.Instance.GetParameterValueList(
                                AssignableObject.ControlType,
                                AssignmentCommandType);
                        break;
                    }

                    // Non-daylighting scenes pass the parent into the lookup, so the defaults can
                    // depend on the scene itself.
                    controlCommandParameterValueCollection =
                        DefaultAssignableObjectValues.Instance.GetParameterValueList((ProjectDomainObjectBase)BelridorParent,
                            AssignableObject.ControlType,
                            AssignmentCommandType);

                    // Every LevelWithFade default is replaced by a new value object holding
                    // Zone.GetColorTempLevelValue of the default level. All other value objects
                    // are added unchanged. A new list is built because the lookup returns a
                    // read-only collection. The cast to Zone relies on DALI assignable objects
                    // here being zones.
                    if (AssignableObject.ControlType == ControlType.Device_Dali &&
                        controlCommandParameterValueCollection != null)
                    {
                        // This is introduced due to the defect# 313985
                        // Dali devices in areascene should not go to OFF state
                        // when the level is set to below min level.

                        var controlCommandParameterValueCollectionToModify =
                            new List<ControlCommandParameterValue>();
                        foreach
                            (ControlCommandParameterValue controlCommandParameterValue
                            in controlCommandParameterValueCollection)
                        {
                            // Starts as the very same object, so only LevelWithFade entries are
                            // ever replaced by a new instance.
                            ControlCommandParameterValue clone = controlCommandParameterValue;
                            if (controlCommandParameterValue.ParameterType ==
                                AssignmentCommandParameterType.LevelWithFade)
                            {
                                // The stored level is narrowed to ushort before conversion. The
                                // new value keeps the original control type, command type and
                                // parameter type.
                                clone = new ControlCommandParameterValue(
                                    controlCommandParameterValue.ControlType,
                                    controlCommandParameterValue.CommandType,
                                    AssignmentCommandParameterType.LevelWithFade,
                                    ((Zone)AssignableObject).GetColorTempLevelValue((ushort)controlCommandParameterValue.ParameterValue));
                            }
                            // adding the clone
                            controlCommandParameterValueCollectionToModify.Add(clone);
                        }
                        controlCommandParameterValueCollection =
                            controlCommandParameterValueCollectionToModify.AsReadOnly();
                    }

                    break;
                case ObjectType.OccupancyGroup:

                    // For an occupancy group, some loads get defaults from the lookup that takes
                    // the assignable object: fractional zones, DALI loads and multicolor zones,
                    // phantom HVAC zones with a single set point, and device intensity commands.
                    // Everything else gets control-type defaults. Both paths pass
                    // UsePreferenceValues.
                    ProjectDomainObjectBase assignableObject = (ProjectDomainObjectBase)AssignableObject;
                    if (assignableObject.ObjectType == ObjectType.LinearFractionalZone ||
                        assignableObject.ObjectType == ObjectType.SceptreLinearFraZone ||
                        (assignableObject.ObjectType == ObjectType.PhantomHVACZone &&
                        ((PhantomHVACZone)assignableObject).DoesSupportSingleSetPoint) ||
                        assignableObject.ObjectType == ObjectType.DaliMulticolorZone ||
                        AssignableObject.ControlType == ControlType.Device_Dali ||
                        AssignmentCommandType.IsDeviceIntensityCommand())
                    {
                        controlCommandParameterValueCollection =
                            DefaultAssignableObjectValues.Instance.GetParameterValueList((ProjectDomainObjectBase)AssignableObject,
                            AssignableObject.ControlType,
                            AssignmentCommandType, UsePreferenceValues);
                        // as yields null when the parent is not an OccupancyGroup. The
                        // null-conditional call then gives null, which is not equal to true, so
                        // the swap below is skipped.
                        var occupancyGroup = BelridorParent as OccupancyGroup;
                        // When the group enables it, the first default equal to the Off_SceneOff
                        // index is set in place to OccupancyGroup_NotAvailable. The Any check
                        // guarantees that FirstOrDefault finds an element. The change is made on
                        // the element the lookup returned.
                        if (occupancyGroup?.EnableOccupancyVacancyPresetNotAvailableForOccGroup() == true &&
                            controlCommandParameterValueCollection.Any(x => x.ParameterValue.Value == (int)PresetAssignmentPresetIndexValue.Off_SceneOff))
                        {
                            controlCommandParameterValueCollection.FirstOrDefault(x =>
                           x.ParameterValue.Value == (int)PresetAssignmentPresetIndexValue.Off_SceneOff)
                           .SetParameterValue((int)PresetAssignmentPresetIndexValue.OccupancyGroup_NotAvailable);
                        }
                    }
                    else
                    {
                        // Control-type defaults that still honor UsePreferenceValues.
                        controlCommandParameterValueCollection =
                            DefaultAssignableObjectValues.Instance.GetParameterValueList(
                            AssignableObject.ControlType,
                            AssignmentCommandType, UsePreferenceValues);
                    }
                    break;

                case ObjectType.SwitchLeg:
                case ObjectType.PresetMaster:

                    // Switch legs and preset masters share one rule. Fractional zones, every
                    // phantom HVAC zone and DALI loads get the lookup that takes the assignable
                    // object; all others get control-type defaults. Unlike the occupancy-group
                    // path, UsePreferenceValues is not passed, and single-set-point support is not
                    // checked.
                    ProjectDomainObjectBase projectObject = (ProjectDomainObjectBase)AssignableObject;

                    controlCommandParameterValueCollection =
                    (projectObject.ObjectType == ObjectType.LinearFractionalZone ||
                    projectObject.ObjectType == ObjectType.SceptreLinearFraZone ||
                    projectObject.ObjectType == ObjectType.PhantomHVACZone ||
                    AssignableObject.ControlType == ControlType.Device_Dali) ?
                        DefaultAssignableObjectValues.Instance.GetParameterValueList((ProjectDomainObjectBase)AssignableObject,
                        AssignableObject.ControlType,
                        AssignmentCommandType) :
                        DefaultAssignableObjectValues.Instance.GetParameterValueList(
                        AssignableObject.ControlType,
                        AssignmentCommandType);

                    break;
            }

            // Only want to change shading power preset to full (TR300/400), 0% or auto close
            // (all other shding sw).  It should not be changed when you change the speed.
            if (controlCommandParameterValueCollection != null)
            {
                // Only if the control type is Shade do we want to assign the dim
                // curve like this.  This allows the Power type shade control type
                // to maintain 1 full preset and TR300's to maintain 3 specific 
                // presets.
                if (AssignableObject.ControlType == ControlType.Shade_TriathlonPower ||
                    AssignableObject.ControlType == ControlType.Shade_TriathlonPower_WhisperPower ||
                    AssignableObject.ControlType == ControlType.Shade_MockupPower)
                {
                    // Only for the three power shade control types, the values go through
                    // SetDimCurveFromArea, which receives the assignable object along with them.
                    // Every other control type returns the lookup result as it was.
                    controlCommandParameterValueCollection =
                        DefaultAssignableObjectValues.Instance.SetDimCurveFromArea(AssignableObject, controlCommandParameterValueCollection);
                }
            }

            return controlCommandParameterValueCollection;
        }

        /// <summary>
        /// Before the command type changes, this reads whichever parameter the old command carried
        /// and turns it into interpretedLevel. It also records in newParameterTypeToAssign the
        /// parameter type that should take that level under the new command. It then picks the new
        /// AssignmentCommandType from the parent and the control type. At the end it writes the
        /// level into that parameter. The value -1 means there is no level to carry over.
        /// </summary>
        private void SetDefaultCommandType()
        {
            int interpretedLevel = -1;
            AssignmentCommandParameterType
                newParameterTypeToAssign = AssignmentCommandParameterType.Unknown;

            switch (AssignableObject.ControlType)
            {
                // Plain zones look for an on/off fade parameter left by the old command. Its value
                // becomes the level, except under a scene, where -1 keeps the scene's own default
                // level. The level is written to LevelWithFade.
                case ControlType.Zone:
                    AssignmentCommandParameterType[] onOffAssignmentCommandParameterTypeArray =
                    {
                        AssignmentCommandParameterType.FadeTimeWithoutDelay,
                        AssignmentCommandParameterType.SecondsUntilSceneOff,
                        AssignmentCommandParameterType.FadeTimeWithDelay
                    };

                    AssignmentCommandParameter assignmentCommandParameter =
                        GetAssignmentCommandParameter
                            (onOffAssignmentCommandParameterTypeArray);
                    if (assignmentCommandParameter != null)
                    {
                        if (BelridorParent is Scene)
                        {
                            interpretedLevel = -1;
                            // Smart Programming Changes Start
                        }
                        else
                        {
                            interpretedLevel = assignmentCommandParameter.ParameterValue;
                            // Smart Programming Changes End
                        }
                    }
                    else if (BelridorParent.ObjectType == ObjectType.PresetMaster)
                    {
                        // SL On-Off relays have naturally fade times in the 65280s
                        // Because this 'level' is larger than what the UI can 
                        // understand it gets translated to a non-intuitive level of
                        // 204.  This is an artifact of the UI translation of OnTimes.
                        // This tries to undo that artifact by checking to see if it
                        // matches precisely 65280 and assinging the on level instead
                        // as 100% if so.
                        SwitchLeg switchLeg = AssignableObject as SwitchLeg;
                        // Only under a preset master, for a switch leg whose load type is not
                        // IsDaliOrTSeries: a LevelWithFade of exactly 65280 becomes 100. Any other
                        // value leaves interpretedLevel at -1.
                        if (switchLeg != null &&
                                !(switchLeg.LoadType.IsDaliOrTSeries()))
                        {
                            assignmentCommandParameter =
                                GetAssignmentCommandParameter
                                    (AssignmentCommandParameterType
                                        .LevelWithFade);
                            if (assignmentCommandParameter != null
                                && assignmentCommandParameter.ParameterValue == 65280
                                )
                            {
                                interpretedLevel = 100;
                            }
                        }
                    }
                    newParameterTypeToAssign = AssignmentCommandParameterType.LevelWithFade;
                    break;
                // Ecosystem zones go from a level to an on/off fade. A level of 0 stays 0 and any
                // positive value becomes 100; for example, 45 becomes 100. A negative value leaves
                // -1. The result is written to FadeTimeWithoutDelay.
                case ControlType.Zone_EcosystemSystem:
                case ControlType.Zone_Ecosystem:
                    AssignmentCommandParameterType[]
                        levelWithFadeAssignmentCommandParameterTypeArray =
                            {
                                AssignmentCommandParameterType.LevelWithFade,
                                AssignmentCommandParameterType
                                    .SecondsUntilSceneOff,
                                AssignmentCommandParameterType.FadeTimeWithDelay
                            };

                    assignmentCommandParameter =
                        GetAssignmentCommandParameter(
                            levelWithFadeAssignmentCommandParameterTypeArray);
                    if (assignmentCommandParameter != null)
                    {
                        if (assignmentCommandParameter.ParameterValue == 0)
                        {
                            interpretedLevel = 0;
                        }
                        else if (
                            assignmentCommandParameter.ParameterValue > 0)
                        {
                            interpretedLevel = 100;
                        }
                    }
                    newParameterTypeToAssign = AssignmentCommandParameterType.FadeTimeWithoutDelay;
                    break;
                // Same mapping as for ecosystem zones: 0 stays 0, any positive level becomes 100,
                // and the result is written to FadeTimeWithDelay.
                case ControlType.Flow_Rate:
                    AssignmentCommandParameterType[] flowRateParameterTypeArray =
                    {
                        AssignmentCommandParameterType.LevelWithFade,
                        AssignmentCommandParameterType
                            .SecondsUntilSceneOff,
                        AssignmentCommandParameterType.FadeTimeWithoutDelay
                    };

                    assignmentCommandParameter =
                        GetAssignmentCommandParameter(flowRateParameterTypeArray);
                    if (assignmentCommandParameter != null)
                    {
                        if (assignmentCommandParameter.ParameterValue == 0)
                        {
                            interpretedLevel = 0;
                        }
                        else if (
                            assignmentCommandParameter.ParameterValue > 0)
                        {
                            interpretedLevel = 100;
                        }
                    }
                    newParameterTypeToAssign = AssignmentCommandParameterType.FadeTimeWithDelay;
                    break;
                // Temperature keeps a positive value as it is, so 72 stays 72, and 0 stays 0. The
                // result is written to SecondsUntilSceneOff.
                case ControlType.Temperature:
                    AssignmentCommandParameterType[] temperatureParameterTypeArray =
                    {
                        AssignmentCommandParameterType.LevelWithFade,
                        AssignmentCommandParameterType.FadeTimeWithDelay,
                        AssignmentCommandParameterType.FadeTimeWithoutDelay
                    };

                    assignmentCommandParameter =
                        GetAssignmentCommandParameter(temperatureParameterTypeArray);
                    if (assignmentCommandParameter != null)
                    {
                        if (assignmentCommandParameter.ParameterValue == 0)
                        {
                            interpretedLevel = 0;
                        }
                        else if (
                            assignmentCommandParameter.ParameterValue > 0)
                        {
                            interpretedLevel =
                                assignmentCommandParameter.ParameterValue;
                        }
                    }
                    newParameterTypeToAssign = AssignmentCommandParameterType.SecondsUntilSceneOff;
                    break;
                case ControlType.RaiseLower:
                    // Raise/lower loads get no command. The assignmentCommandType field is set to
                    // Unknown and the method returns before any default command, command group or
                    // level is applied.
                    assignmentCommandType = AssignmentCommandType.Unknown;
                    return;
                default:
                    break;
            }

            // A scene parent takes precedence over every control-type branch below. The command
            // type comes from the area-scene defaults, and the shade check may replace
            // interpretedLevel and switch the target parameter type to PresetIndex.
            if (BelridorParent is Scene)
            {
                AssignmentCommandType =
                     DefaultAssignableObjectValues.Instance.
                     GetDefaultCommandTypeForAreaScenes(
                     AssignableObject.ControlType);
                SetDefaultLevelForShade(ref interpretedLevel, ref newParameterTypeToAssign);

                // Applies to smart-lamp control types that already hold parameters and whose
                // area-scene default is ColorTemperature. For them, SetAssignmentCommandParameters
                // is called with Unknown.
                if (AssignableObject.ControlType.IsBelridorSmartLamp() && ObservableAssignmentCommandParameters.Count > 0 &&
                    this.AssignmentCommandType == AssignmentCommandType.ColorTemperature)
                {
                    SetAssignmentCommandParameters(AssignmentCommandType.Unknown);
                }
            }
            else if (AssignableObject.ControlType.IsShadeGroupControlType())
            {
                // Shade group control types let UpdateAssignmentCommandTypeForShadeGroup choose
                // the command.
                UpdateAssignmentCommandTypeForShadeGroup();
            }
            //TR-404080567: Change Color Temperature and Arch to use Custom ControlCommand as default
            else if (AssignableObject.ControlType == ControlType.ColorTemperature ||
                AssignableObject.ControlType == ControlType.Arch)
            {
                AssignmentCommandType = AssignmentCommandType.CustomControlCommand;
            }
            else if (AssignableObject is HVACZone && ((HVACZone)AssignableObject).DoesSupportSingleSetPoint)
            {
                // HVAC zones that support a single set point default to HeatCoolOccupied instead
                // of the control-type default.
                AssignmentCommandType = AssignmentCommandType.HeatCoolOccupied;
            }
            else
            {
                AssignmentCommandType =
                        DefaultAssignableObjectValues.Instance.GetDefaultCommandType(AssignableObject.ControlType);
            }

            // A custom control command also needs a command group taken from the control type.
            // This follows every branch above, the scene branch included.
            if (AssignmentCommandType == AssignmentCommandType.CustomControlCommand)
            {
                assignmentCommandGroup =
                     DefaultAssignableObjectValues.Instance.GetDefaultControlToCommandGroupType(AssignableObject.ControlType);
            }

            // The level is written only when a level was derived, smart-programming defaults are
            // off, and the new command has a parameter of the target type. Otherwise the
            // parameters stay as the command type change left them. For example, an ecosystem zone
            // with LevelWithFade 45 writes 100 to FadeTimeWithoutDelay.
            if (interpretedLevel != -1 && !UsingSmartProgrammingDefault &&
                    GetAssignmentCommandParameter
                    (newParameterTypeToAssign) != null)
            {
                SetAssignmentCommandParameter
                    (newParameterTypeToAssign,
                        interpretedLevel);
            }
        }

        /// <summary>
        /// Called only under a scene, which is why the Scene casts hold. The scene with SortOrder 0
        /// carries one of two localized preset-index strings, one used with a QS shade and one with
        /// other shade types. When the assigned shade type no longer matches the scene's name, the
        /// name is switched. Any stored preset index is then mapped to the value for the other
        /// shade type.
        /// </summary>
        private void SetDefaultLevelForShade(ref int interpretedLevel,
                    ref AssignmentCommandParameterType
                        newParameterTypeToAssign)
        {
            string OnPresetIndex = DomainObjectBase.stringManager.GetString(I18NStringKey.PresetIndexOn_7343),
                   OnPresetIndexWithSpace = DomainObjectBase.stringManager.GetString(I18NStringKey.PresetIndexOn);

            // We might be in a scene and changed between a shade group and a single shade, we
            // need to change the preset index that way
            if ((AssignableObject.ControlType == ControlType.Shade_Qs) &&
                        ((Scene)BelridorParent).Name == OnPresetIndexWithSpace &&
                        ((Scene)BelridorParent).SortOrder == 0)
            {
                ((Scene)BelridorParent).Name = OnPresetIndex;

                // Need to change the level going forward to set the proper level
                UpdateShadeLevel(ref interpretedLevel, 10000, 5000);

                // The target becomes PresetIndex even when UpdateShadeLevel changed nothing. In
                // that case the level derived earlier, if any, is written to PresetIndex. Example:
                // a Shade_Qs load whose PresetIndex is 10000 carries 5000.
                newParameterTypeToAssign = AssignmentCommandParameterType.PresetIndex;
            }
            else if (AssignableObject.ControlType.IsShadeControlType() &&
                        AssignableObject.ControlType != ControlType.Shade_Qs &&
                        ((Scene)BelridorParent).Name == OnPresetIndex &&
                        ((Scene)BelridorParent).SortOrder == 0)        // Only 0 can ever be shared between multiple shades...
            {
                ((Scene)BelridorParent).Name = OnPresetIndexWithSpace;

                // Need to change the level going forward to set the proper level
                UpdateShadeLevel(ref interpretedLevel, 5000, 10000);

                // Reverse of the QS case: a stored PresetIndex of 5000 becomes 10000, and the
                // target is again PresetIndex.
                newParameterTypeToAssign = AssignmentCommandParameterType.PresetIndex;
            }
        }

        /// <summary>
        /// Maps a stored PresetIndex of exactly levelTolookFor to levelToSet through the ref
        /// argument. If there is no PresetIndex parameter, or it holds any other value,
        /// interpretedLevel stays as the caller had it. This method only reads the parameter; the
        /// write happens at the end of SetDefaultCommandType.
        /// </summary>
        private void UpdateShadeLevel(ref int interpretedLevel, int levelTolookFor, int levelToSet)
        {
            AssignmentCommandParameterType[] levelWithFadeAssignmentCommandParameterTypeArray =
            {
                AssignmentCommandParameterType.PresetIndex
            };
            AssignmentCommandParameter assignmentCommandParameter = GetAssignmentCommandParameter(levelWithFadeAssignmentCommandParameterTypeArray);
            
            if (assignmentCommandParameter != null)
            {
                // Update the parameter so when we bind the data it will be correct
                if (assignmentCommandParameter.ParameterValue == levelTolookFor)
                {
                    interpretedLevel = levelToSet;
                }
            }
        }

        /// <summary>
        /// Walks up to the owning keypad button and then to its control station device. Every
        /// template-programmed button group that contains this button (matched by Id), has template
        /// info and allows this load's control type gets the load added to its template. A load
        /// already in the template by Equals is not added again. Several groups can each receive
        /// the load. With no button ancestor, or a button whose parent is not a control station
        /// device, nothing happens.
        /// </summary>
        private void CreateTemplateAssignment()
        {
            KeypadButton button = (KeypadButton)GetAncestorObject(ObjectType.Button);

            if (button != null)
            {
                ControlStationDevice controlStationDevice = button.BelridorParent as ControlStationDevice;

                if (controlStationDevice != null)
                {
                    foreach (ButtonGroup buttonGroup in controlStationDevice.ChildButtonGroups)
                    {
                        if (buttonGroup.ButtonGroupProgrammingType == ButtonGroupProgrammingType.Template)
                        {
                            // The button is in a template button group
                            if (buttonGroup.GetAssignedButtons().Any(keypadButton => keypadButton.Id == button.Id))
                            {
                                //Check to make sure the button group is part of the template
                                if (buttonGroup.TemplateButtonGroupInfo != null)
                                {
                                    if(buttonGroup.TemplateButtonGroupInfo.AllowableControlTypes.Any(controlType => controlType == AssignableObject.ControlType))
                                    {
                                        // Add the preset assignment to the template
                                        if(!buttonGroup.ButtonGroupTemplate.AssignableObjects.Any(assignableObject => assignableObject.Equals(AssignableObject)))
                                        {
                                            buttonGroup.ButtonGroupTemplate.AddNewTemplateAssignment(AssignableObject);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }


        internal bool IsPresetAssignmentForSecurityMode()
        {
              // True when this assignment's grandparent is a security mode sequence or one of its
              // steps.
              return BelridorParent.BelridorParent is SecurityModeSequenceStep || BelridorParent.BelridorParent is SecurityModeSequence;
        }

        /// <summary>
        /// For local dimmer loads other than raise/lower, sets a command type and returns true. In
        /// every other case it returns false and changes nothing.
        /// </summary>
        private bool CheckIfDimmerLocalLoadAndSetDefaultValue()
        {
            if (IsDimmerLocalLoad && AssignableObject.ControlType != ControlType.RaiseLower)
            {

                if (AssignableObject.ControlType == ControlType.Zone)
                {
                    Zone zone = AssignableObject as Zone;
                    // Reads the zone's first zone control UI, so such a zone must have at least
                    // one.
                    if (zone.ObservableAssignedZoneControlUIs[0].SaveAlways)
                    {
                        AdvancedToggleProgrammingModel advancedToggleProgrammingModel = (AdvancedToggleProgrammingModel)this.GetAncestorObject(ObjectType.AdvancedToggleProgrammingModel);
                        // Gets a custom control command and its command group only when this
                        // assignment's parent is the on-level preset of the ancestor advanced
                        // toggle model. Every other dimmer-local case falls through to the control
                        // type's default command.
                        if (advancedToggleProgrammingModel.OnLevelPreset == this.BelridorParent)
                        {
                            AssignmentCommandType = AssignmentCommandType.CustomControlCommand;
                            assignmentCommandGroup = DefaultAssignableObjectValues.Instance.GetDefaultControlToCommandGroupType(AssignableObject.ControlType);
                            return true;
                        }
                    }
                }
                AssignmentCommandType = DefaultAssignableObjectValues.Instance.GetDefaultCommandType(AssignableObject.ControlType);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Determines whether the assigned zone is a non lighting zone within a
        /// vacation mode time clock..
        /// </summary>
        private bool IsNonLightingZoneInVacationModeTimeClock()
        {
            // Only an ancestor time clock of type VacationMode can make this true. There, a zone
            // whose control type is not Zone, Zone_EcosystemSystem or ColorTemperature counts as
            // non-lighting. The assignable object is read as a Zone, so under such a clock it must
            // be one.
            TimeClock timeClock = (TimeClock)this.GetAncestorObject(ObjectType.TimeClock);
            if (timeClock != null && timeClock.TimeClockType == TimeClockType.VacationMode)
            {
                Zone assignableObject = this.assignableObject as Zone;
                if (assignableObject.ControlType != ControlType.Zone &&
                    assignableObject.ControlType != ControlType.Zone_EcosystemSystem &&
                    assignableObject.ControlType != ControlType.ColorTemperature)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        internal void ClearAssignmentCommandParameters()
        {
            // Removes every child parameter and leaves the command type and command group as they
            // are.
            ChildAssignmentCommandParameterList.Clear();
        }

        /// <summary>
        /// Applies every template entry whose control type equals the load's control type. The
        /// template command type is converted through int into the other command enum, which relies
        /// on matching numeric values. Other control types copy only the parameters and keep the
        /// current command type.
        /// </summary>
        internal void UpdatePresetAssignmentsForTemplateValues(ReadOnlyCollection<TemplatePresetAssignmentInfo> templatePresetAssignmentInfos)
        {
            foreach (TemplatePresetAssignmentInfo templatePresetAssignmentInfo in templatePresetAssignmentInfos)
            {
                if((ControlType)templatePresetAssignmentInfo.ControlType == this.AssignableObject.ControlType)
                {
                    switch ((ControlType)templatePresetAssignmentInfo.ControlType)
                    { 
                        case ControlType.Area:
                            // Areas with a scene controller and a template custom control command:
                            // if the template SceneNumber names a scene the controller lacks, only
                            // the command type is set and no parameters are copied. If there is no
                            // SceneNumber parameter, or the scene exists, both the command type
                            // and the parameters are copied.
                            if(((AssignmentCommandType)(int)templatePresetAssignmentInfo.AssignmentCommandType) == AssignmentCommandType.CustomControlCommand && ((Area)AssignableObject).SceneController != null)
                            {
                                TemplatePresetAssignmentCommandParameterInfo templateAssignmentParameter = templatePresetAssignmentInfo.GetTemplateAssignmentCommandParameter((AssignmentCommandParameterType)(int)AssignmentCommandParameterType.SceneNumber);

                                if (templateAssignmentParameter != null && ((Area)AssignableObject).SceneController.GetChildSceneByNumber((int)templateAssignmentParameter.Value) == null)
                                {
                                    this.AssignmentCommandType = AssignmentCommandType.CustomControlCommand;
                                }
                                else
                                {
                                    this.AssignmentCommandType = (AssignmentCommandType)(int)templatePresetAssignmentInfo.AssignmentCommandType;
                                    UpdateParametersForTemplateValue(templatePresetAssignmentInfo);
                                }
                            }
                            break;
                        case ControlType.LightingBalanceShade:
                            // Same rule as for areas, but the load is read as a ShadeGroup and
                            // there is no scene controller precondition.
                            if (((AssignmentCommandType)(int)templatePresetAssignmentInfo.AssignmentCommandType) == AssignmentCommandType.CustomControlCommand)
                            {
                                TemplatePresetAssignmentCommandParameterInfo templateAssignmentParameter = templatePresetAssignmentInfo.GetTemplateAssignmentCommandParameter((AssignmentCommandParameterType)(int)AssignmentCommandParameterType.SceneNumber);

                                if (templateAssignmentParameter != null && ((ShadeGroup)AssignableObject).SceneController.GetChildSceneByNumber((int)templateAssignmentParameter.Value) == null)
                                {
                                    this.AssignmentCommandType = AssignmentCommandType.CustomControlCommand;
                                }
                                else
                                {
                                    this.AssignmentCommandType = (AssignmentCommandType)(int)templatePresetAssignmentInfo.AssignmentCommandType;
                                    UpdateParametersForTemplateValue(templatePresetAssignmentInfo);
                                }
                            }
                            break;
                        default:
                            UpdateParametersForTemplateValue(templatePresetAssignmentInfo);
                            break;
                    }
                }
            }
        }


        // This allows the update of a template with just parameters..
        internal void UpdateParametersForTemplateValue(ReadOnlyCollection<TemplatePresetAssignmentInfo> templatePresetAssignmentInfos)
        {
            // Copies parameters from every matching entry in list order, through UpdateParameter,
            // and never changes the command type. When two entries set the same parameter type,
            // the later entry's UpdateParameter call runs last.
            foreach (TemplatePresetAssignmentInfo templatePresetAssignmentInfo in templatePresetAssignmentInfos)
            {
                if (templatePresetAssignmentInfo.ControlType == this.AssignableObject.ControlType)
                {
                    foreach (TemplatePresetAssignmentCommandParameterInfo templatePresetAssignmentCommandParameter in templatePresetAssignmentInfo.TemplatePresetAssignmentCommandParamaterInfos)
                    {
                        UpdateParameter(templatePresetAssignmentCommandParameter.AssignmentCommandParameterType, (int)templatePresetAssignmentCommandParameter.Value);
                    }
                }
            }
        }

        internal void UpdateParametersForTemplateValue(TemplatePresetAssignmentInfo templatePresetAssignmentInfo)
        {
            // Checks the control type again, so callers may pass any entry; an entry that does not
            // match is ignored.
            if (templatePresetAssignmentInfo.ControlType == this.AssignableObject.ControlType)
            {
                foreach (TemplatePresetAssignmentCommandParameterInfo templatePresetAssignmentCommandParameter in templatePresetAssignmentInfo.TemplatePresetAssignmentCommandParamaterInfos)
                {
                    UpdateParameter(templatePresetAssignmentCommandParameter.AssignmentCommandParameterType, (int)templatePresetAssignmentCommandParameter.Value);
                }
            }

        }

    }
}
