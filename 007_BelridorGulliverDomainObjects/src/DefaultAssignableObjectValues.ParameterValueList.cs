/*
 * Works out the default parameter values a new command assignment should start with. The main
 * GetParameterValueList overload first checks the object's own type: variables, third-party
 * devices, feedback, zones, occupancy groups and control stations. For any other object it goes by
 * the type of the object's grandparent. It draws on three tables: a general one keyed by control
 * type and command type, a per-scene one and a per-preset one. Scene and preset numbers past a
 * table's range are folded back onto existing keys before the lookup. The preference overloads
 * then apply the default fade time, while the smart-programming method builds values from a
 * template instead of the tables; missing keys are reported as BelridorException with a localized
 * key.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.SmartProgrammingDefaults;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
	/// <summary>
	/// Provides default assignable object parameter values.
	/// </summary>
	public partial class DefaultAssignableObjectValues : Singleton<DefaultAssignableObjectValues>
	{
        /// <summary>
        /// Builds chroma-zone defaults by walking the parameter types the reference map lists for
        /// this control and command type and creating one value per type that has a case below.
        /// ActivationTime, ColorTempActivationTime, SpeedRate and any unlisted type leave the value
        /// null and are left out, so the result can be shorter than the map's list.
        /// </summary>
        private List<ControlCommandParameterValue> GetDefaultParameterValuesForChromaZone(AssignmentCommandType assignmentCommandType, ControlType controlType)
        {
            var list = new List<ControlCommandParameterValue>();
            // The reference map decides which parameter types appear and in what order; the switch
            // only picks each one's starting value.
            foreach (AssignmentCommandParameterType parameterType in ControlTypeCommandTypeParameterTypeReference.Instance.ControlCommandParameterReferenceMap[controlType][assignmentCommandType])
            {
                ControlCommandParameterValue commandParameterValue = null;

                switch (parameterType)
                {
                    case AssignmentCommandParameterType.Level:
                        commandParameterValue = new ControlCommandParameterValue(parameterType, 0);
                        break;
                    case AssignmentCommandParameterType.Fade:
                        commandParameterValue = new ControlCommandParameterValue(parameterType, 8);
                        break;
                    case AssignmentCommandParameterType.Delay:
                        commandParameterValue = new ControlCommandParameterValue(parameterType, 0);
                        break;
                    case AssignmentCommandParameterType.CIE1931X:
                        // CIE1931X, CIE1931Y, ColorSwatchTemplateID, NaturalShowObjectId and
                        // KaleidoDisplayID all start at int.MinValue rather
                        // than at a channel level.
                        commandParameterValue = new ControlCommandParameterValue(parameterType, int.MinValue);
                        break;
                    case AssignmentCommandParameterType.CIE1931Y:
                        commandParameterValue = new ControlCommandParameterValue(parameterType, int.MinValue);
                        break;
                    case AssignmentCommandParameterType.ColorSwatchTemplateID:
                        commandParameterValue = new ControlCommandParameterValue(parameterType, int.MinValue);
                        break;
                    case AssignmentCommandParameterType.NaturalShowObjectId:
                    case AssignmentCommandParameterType.KaleidoDisplayID:
                        commandParameterValue = new ControlCommandParameterValue(parameterType, int.MinValue);
                        break;
                    case AssignmentCommandParameterType.CCT:
                        // The CCT depends on the control type, so different control types
                        // can start at different values.
                        int defaultCCT = DomainObjectUtilities.GetDefaultCCTValue(controlType);
                        commandParameterValue = new ControlCommandParameterValue(parameterType, defaultCCT);
                        break;
                    case AssignmentCommandParameterType.WarmDimCurveId:
                        commandParameterValue = new ControlCommandParameterValue(parameterType, DomainObjectUtilities.GetDefaultWarmDimCurveId());
                        break;
                    case AssignmentCommandParameterType.Vibrancy:
                        commandParameterValue = new ControlCommandParameterValue(parameterType, DomainObjectUtilities.GetDefaultVibrancy(controlType));
                        break;
                    case AssignmentCommandParameterType.AutoVibrancy:
                        commandParameterValue = new ControlCommandParameterValue(parameterType, 1); // Initial button configuration has Auto Vibrancy "On".
                        break;
                    case AssignmentCommandParameterType.ActivationTime: 
                    case AssignmentCommandParameterType.ColorTempActivationTime: 
                        break;
                    case AssignmentCommandParameterType.SpeedRate: 
                        break;
                    default:
                        break;
                }
                // A null value means the switch gave this type no default, so it is skipped rather
                // than added as an empty entry.
                if (commandParameterValue != null)
                {
                    list.Add(commandParameterValue);
                }
            }
            return list;
        }

        /// <summary>
        /// Maps a list index onto a key of DefaultSceneValues. Indexes up to Count - 1 are returned
        /// unchanged, and larger ones wrap modulo Count - 1. A wrap that lands on OffSceneNumber is
        /// moved to the last index instead. With 17 entries, 20 gives 20 % 16 = 4, and 32 gives 0,
        /// which becomes 16 if it equals OffSceneNumber.
        /// </summary>
        public uint GetSceneNumberToCopy(uint listIndex)
        {
            if (listIndex <= DefaultSceneValues.Count - 1)
            {
                return listIndex;
            }
            else
            {
                uint sceneNumber = (uint)(listIndex % (DefaultSceneValues.Count - 1));
                if (sceneNumber == OffSceneNumber)
                {
                    sceneNumber = (uint)(DefaultSceneValues.Count - 1);
                }
                return sceneNumber;
            }
        }

        /// <summary>
        /// Uses the same folding for device scenes but against defaultQSGrafikEyeDeviceScenesCount
        /// itself. Numbers below the count are kept and larger ones wrap modulo the count. A wrap
        /// onto OffSceneNumber is replaced by the count. With a count of 16, 21 gives 5, and 32
        /// gives 0, which becomes 16 if it equals OffSceneNumber.
        /// </summary>
        public uint GetQSGrafikEyeDeviceSceneToCopy(uint areaSceneNumber)
        {
            if (areaSceneNumber < defaultQSGrafikEyeDeviceScenesCount)
            {
                return areaSceneNumber;
            }
            else
            {
                uint sceneNumber = (uint)(areaSceneNumber % defaultQSGrafikEyeDeviceScenesCount);
                if (sceneNumber == OffSceneNumber)
                {
                    sceneNumber = defaultQSGrafikEyeDeviceScenesCount;
                }
                return sceneNumber;
            }
        }

        /// <summary>
        /// Maps an index onto a key of defaultPresetValues. Indexes up to Count - 2, and the index
        /// 30, pass through unchanged. Others wrap modulo Count - 2, and a wrap onto
        /// openPresetNumber is replaced by Count - 2. With 10 entries, 12 gives 12 % 8 = 4, and 16
        /// gives 0, which becomes 8 if that is openPresetNumber.
        /// </summary>
        public uint GetPresetNumberToCopy(uint listIndex)
        {
            if (listIndex <= defaultPresetValues.Count - 2 || listIndex == 30)
            {
                return listIndex;
            }
            else
            {
                uint sceneNumber = (uint)(listIndex % (defaultPresetValues.Count - 2));
                if (sceneNumber == openPresetNumber)
                {
                    sceneNumber = (uint)(defaultPresetValues.Count - 2);
                }
                return sceneNumber;
            }
        }

        /// <summary>
        /// Tests the three levels of the scene table in order, so it returns false instead of
        /// throwing when the scene number, control type or command type is absent. The scene number
        /// is used as given, not folded through GetSceneNumberToCopy.
        /// </summary>
        public bool DoesDefaultSceneValueExist(uint sceneNumber, ControlType controlType, AssignmentCommandType assignmentCommandType)
        {
            return DefaultSceneValues.ContainsKey(sceneNumber) && DefaultSceneValues[sceneNumber].ContainsKey(controlType) && DefaultSceneValues[sceneNumber][controlType].ContainsKey(assignmentCommandType);
        }
        #region Get parameter value methods

        /// <summary>
        /// Gets the default parameter value.
        /// </summary>
        /// <param name="domainObject">A project domain object.</param>
        /// <param name="controlType">Type of the control.</param>
        /// <param name="commandType">Type of the command.</param>
        /// <returns>Default parameter values.</returns>
        public ReadOnlyCollection<ControlCommandParameterValue> GetParameterValueList(ProjectDomainObjectBase domainObject, ControlType controlType, AssignmentCommandType commandType)
        {
            ReadOnlyCollection<ControlCommandParameterValue> parameterValueList = null;

            // PressPlay has no defaults, so null is returned before the object is examined.
            // Callers, including the preference overload, must handle a null list.
            if (commandType == AssignmentCommandType.PressPlay)
            {
                return null;
            }

            switch (domainObject.ObjectType)
            {
                case ObjectType.Variable:
                    // A variable always gets a fresh two-item list holding its default state's id
                    // and a zero delay. These items are tagged Variable and
                    // GoToVariableState whatever control and command type were passed in.
                    uint variableId = ((Variable)domainObject).DefaultVariableState.Id;
                    parameterValueList = (new List<ControlCommandParameterValue>()
                {
                    new ControlCommandParameterValue(ControlType.Variable, AssignmentCommandType.GoToVariableState, AssignmentCommandParameterType.VariableState, (int)variableId),
                    new ControlCommandParameterValue(ControlType.Variable, AssignmentCommandType.GoToVariableState, AssignmentCommandParameterType.Delay, 0),
                }).AsReadOnly();
                    break;
                case ObjectType.CBUS3PartyDevice:
                    List<ControlCommandParameterValue> commandParameterValues = new List<ControlCommandParameterValue>();
                    // Takes the first integration command that can be sent (OUT or BOTH). The
                    // command set must hold at least one, or indexing the empty filtered list
                    // throws ArgumentOutOfRangeException.
                    IntegrationCommand ICMD = ((ThirdPartyDevice)domainObject).RefCommandSet.GetChildIntegrationCommands().Where(ICMD => (ICMD.CommandDirection == Direction.OUT || ICMD.CommandDirection == Direction.BOTH)).ToList()[0];
                    // As with variables, these values are built fresh and tagged ThirdPartyDevice and
                    // GoToIntegrationCommand regardless of the requested control and command type.
                    commandParameterValues.Add(new ControlCommandParameterValue(ControlType.ThirdPartyDevice, AssignmentCommandType.GoToIntegrationCommand, AssignmentCommandParameterType.IntegrationCommand, (int)ICMD.Id));
                    commandParameterValues.Add(new ControlCommandParameterValue(ControlType.ThirdPartyDevice, AssignmentCommandType.GoToIntegrationCommand, AssignmentCommandParameterType.Delay, 0));

                    parameterValueList = commandParameterValues.AsReadOnly();
                    break;
                case ObjectType.BelridorFeedback:
                    // Only LED feedback with color tuning is handled here; every other feedback
                    // request takes the general table.
                    if (controlType == ControlType.LEDFeedback && commandType == AssignmentCommandType.ColorTuning)
                    {
                        List<ControlCommandParameterValue> defaultParameterValues = defaultAssignableObjectParameterValues[controlType][commandType];
                        List<ControlCommandParameterValue> belridorFeedbackParameterValues = new List<ControlCommandParameterValue>();
                        ControlCommandParameterValue parameterValue = null;
                        foreach (ControlCommandParameterValue item in defaultParameterValues)
                        {
                            // Each default is copied before it is changed, so the activation time
                            // override touches only this returned list and not the items read from
                            // the table.
                            parameterValue = new ControlCommandParameterValue(item.ControlType, item.CommandType, item.ParameterType, item.ParameterValue);
                            if (parameterValue.ParameterType == AssignmentCommandParameterType.ActivationTime || parameterValue.ParameterType == AssignmentCommandParameterType.ColorTempActivationTime)
                            {
                                // Both activation times get the fixed value 0x320 for feedback,
                                // while all other parameters keep their table value.
                                parameterValue.ParameterValue = 0x320;
                            }
                            belridorFeedbackParameterValues.Add(parameterValue);
                        }
                        parameterValueList = belridorFeedbackParameterValues.AsReadOnly();
                    }
                    else //Default Case
                    {
                        parameterValueList = GetParameterValueList(controlType, commandType);
                    }
                    break;
                case ObjectType.ChromaZone:
                case ObjectType.Zone:
                    // For a white-tune GotoLevel, the stored Level default is passed as
                    // a level to the object's GetColorTempLevelValue, and the result replaces it.
                    // Any other request takes the general table.
                    if (controlType == ControlType.WhiteTune && commandType == AssignmentCommandType.GotoLevel)
                    {
                        List<ControlCommandParameterValue> defaultZoneParameterValues = defaultAssignableObjectParameterValues[controlType][commandType];
                        List<ControlCommandParameterValue> zoneParameterValues = new List<ControlCommandParameterValue>();
                        ControlCommandParameterValue zoneParameterValue = null;
                        foreach (ControlCommandParameterValue item in defaultZoneParameterValues)
                        {
                            // Items other than Level are added as the same objects read
                            // from the table; only the Level entry is a newly created
                            // value.
                            zoneParameterValue = item;
                            if (item.ParameterType == AssignmentCommandParameterType.Level)
                            {
                                ushort CCT;
                                if (domainObject.ObjectType == ObjectType.Zone)
                                {
                                    Zone selectedZone = (Zone)domainObject;
                                    CCT = selectedZone.GetColorTempLevelValue((ushort)item.ParameterValue.Value);
                                }
                                else
                                {
                                    // An object reporting ChromaZone must be a SwitchLeg,
                                    // otherwise this cast throws InvalidCastException.
                                    SwitchLeg selectedSwitchLeg = (SwitchLeg)domainObject;
                                    CCT = selectedSwitchLeg.GetColorTempLevelValue((ushort)item.ParameterValue.Value);
                                }
                                zoneParameterValue = new ControlCommandParameterValue(item.ControlType, item.CommandType, AssignmentCommandParameterType.Level, (int)CCT);
                            }
                            zoneParameterValues.Add(zoneParameterValue);
                        }
                        parameterValueList = zoneParameterValues.AsReadOnly();
                    }
                    else
                    {
                        parameterValueList = GetParameterValueList(controlType, commandType);
                    }
                    break;

                case ObjectType.OccupancyGroup:
                    parameterValueList = GetParameterValueList(controlType, commandType);
                    // The defaults are copied one by one, so the AfterHours change below alters
                    // only this returned list.
                    List<ControlCommandParameterValue> occPatameterValueList = new List<ControlCommandParameterValue>(parameterValueList.Count);
                    ControlCommandParameterValue newItem = null;
                    foreach (ControlCommandParameterValue item in parameterValueList)
                    {
                        newItem = new ControlCommandParameterValue(item.ControlType, item.CommandType, item.ParameterType, item.ParameterValue);
                        occPatameterValueList.Add(newItem);
                    }

                    parameterValueList = occPatameterValueList.AsReadOnly();

                    OccupancyGroup occupancyGroup = (OccupancyGroup)domainObject;

                    // When the group's areas are controlled after hours, or that mode is NOT_SET,
                    // the first SetAfterHoursState value equal to 1 becomes 3. Other values, and groups
                    // in other modes, keep the table default.
                    if (occupancyGroup.AssociatedAreasControlType == OccupancyGroup.AssociatedAreasControl.AfterHours || occupancyGroup.AssociatedAreasControlType == OccupancyGroup.AssociatedAreasControl.NOT_SET)
                    {

                        ControlCommandParameterValue commandParameterValue = parameterValueList.FirstOrDefault(i => (i.CommandType == AssignmentCommandType.SetAfterHoursState && i.ParameterValue == 1));
                        if (commandParameterValue != null)
                        {
                            commandParameterValue.ParameterValue = 3;
                        }
                    }
                    break;

                case ObjectType.ControlStation:
                    // The LED controller's component number is read first and written into the
                    // ComponentNumberRange parameter, if the defaults for this control and command type
                    // contain one.
                    LedControllerInfo ledControllerInfo = ((ControlStationDevice)domainObject).LedController.LedControllerInfo;
                    parameterValueList = GetParameterValueList(controlType, commandType).Select(item => new ControlCommandParameterValue(item.ControlType, item.CommandType, item.ParameterType, item.ParameterValue)).ToList().AsReadOnly();

                    ControlCommandParameterValue comPV = parameterValueList.FirstOrDefault(p => p.ParameterType == AssignmentCommandParameterType.ComponentNumberRange);
                    if (comPV != null)
                    {
                        comPV.SetParameterValue((int)ledControllerInfo.ComponentNumber);
                    }
                    break;
                default:
                    uint sceneNumber;

                    // Remaining objects are classified by their grandparent's type, so
                    // domainObject needs two levels of BelridorParent. The ProjectInformation and
                    // preset branches also cast it to Scene, which throws for other classes.
                    switch (domainObject.BelridorParent.BelridorParent.ObjectType)
                    {
                        case ObjectType.ProjectInformation:

                            sceneNumber = GetSceneNumberToCopy(((Scene)domainObject).Number); ;

                            try
                            {
                                // Device scenes take the general table for the control and command
                                // type. Other scenes read the scene table at the folded number, so
                                // a high scene number copies a lower scene's defaults. A missing
                                // key in either lookup becomes BelridorException with CVDU2IC40227.
                                if (((Scene)domainObject).IsDeviceScene)
                                {
                                    parameterValueList = defaultAssignableObjectParameterValues[controlType][commandType].AsReadOnly();
                                }
                                else
                                {
                                    parameterValueList = DefaultSceneValues[sceneNumber][controlType][commandType].AsReadOnly();
                                }

                            }
                            catch (KeyNotFoundException)
                            {
                                throw new BelridorException(I18NStringKey.CVDU2IC40227);
                            }

                            break;

                        case ObjectType.MultiPhaseControl:
                        case ObjectType.SpecialEffectBehavior:
                            switch (controlType)
                            {
                                case ControlType.QSShade:
                                case ControlType.Qed:
                                case ControlType.SawDust:
                                    // The shades (QSShade, Qed, SawDust) read the preset table at the number
                                    // folded by GetPresetNumberToCopy; a missing key becomes
                                    // CVDU2IC40227.
                                    sceneNumber = GetPresetNumberToCopy(((Scene)domainObject).Number);
                                    try
                                    {
                                        parameterValueList = defaultPresetValues[sceneNumber][controlType][commandType].AsReadOnly();
                                    }
                                    catch (KeyNotFoundException)
                                    {
                                        throw new BelridorException(I18NStringKey.CVDU2IC40227);
                                    }
                                    break;

                                case ControlType.VenetianBlind:
                                    sceneNumber = ((Scene)domainObject).Number;
                                    // The scene's parent must be a SceneController inside a
                                    // ShadeGroup, or the as casts give null and the call throws
                                    // NullReferenceException. Soft sheer shades get per-scene
                                    // values from GetDefaultParameterValuesForSoftSheer. Other
                                    // shades use the preset table only when the unfolded number
                                    // passes the same range-or-30 test as GetPresetNumberToCopy;
                                    // higher numbers take the general table.
                                    if (((((Scene)domainObject).BelridorParent as SceneController).BelridorParent as ShadeGroup).ShadeType.IsSoftSheerShade())
                                    {
                                        parameterValueList = GetDefaultParameterValuesForSoftSheer(sceneNumber).AsReadOnly();
                                    }
                                    else if (sceneNumber <= defaultPresetValues.Count - 2 || sceneNumber == 30)
                                    {
                                        try
                                        {
                                            parameterValueList = defaultPresetValues[sceneNumber][controlType][commandType].AsReadOnly();
                                        }
                                        catch (KeyNotFoundException)
                                        {
                                            throw new BelridorException(I18NStringKey.CVDU2IC40227);
                                        }
                                    }
                                    else
                                    {
                                        try
                                        {
                                            // The setter call with 5000,
                                            // DefaultUnaffectedParameterValueForBlindShades and 0
                                            // comes before the general table is read. Keep that
                                            // order so the list is taken after the call has run.
                                            SetDefaultParameterValuesForVenetianBlindGoToShadeLevelWithTilt(5000, DefaultUnaffectedParameterValueForBlindShades, 0);
                                            parameterValueList = defaultAssignableObjectParameterValues[controlType][commandType].AsReadOnly();
                                        }
                                        catch (KeyNotFoundException)
                                        {
                                            throw new BelridorException(I18NStringKey.CVDU2IC40227);
                                        }
                                    }
                                    break;

                                default:
                                    // Under multi-phase controls and special effects, only the shades
                                    // and the venetian blind have defaults. Anything else gets
                                    // CVDU2IC40229, the same key as an unsupported grandparent
                                    // type.
                                    throw new BelridorException(I18NStringKey.CVDU2IC40229);
                            }
                            break;

                        case ObjectType.ControlStation:
                        case ObjectType.Linkage:
                            try
                            {
                                // Under control stations and linkages, the general table is used
                                // directly. A missing key maps to CVDU2IC40228, the key the
                                // overloads without a domain object use, not the scene key
                                // CVDU2IC40227.
                                parameterValueList = DefaultAssignableObjectParameterValues[controlType][commandType].AsReadOnly();
                            }
                            catch (KeyNotFoundException)
                            {
                                throw new BelridorException(I18NStringKey.CVDU2IC40228);
                            }
                            break;

                        default:
                            throw new BelridorException(I18NStringKey.CVDU2IC40229);
                    }
                    break;
            }
            return parameterValueList;
        }

        /// <summary>
        /// Gets the default parameter value based on the usePreference flag.
        /// </summary>
        /// <param name="domainObject">A project domain object.</param>
        /// <param name="controlType">Type of the control.</param>
        /// <param name="commandType">Type of the command.</param>
        /// <param name="usePreference">if set to <c>true</c> use preferences.</param>
        /// <returns>Default parameter values.</returns>
        public ReadOnlyCollection<ControlCommandParameterValue> GetParameterValueList(ProjectDomainObjectBase domainObject, ControlType controlType, AssignmentCommandType commandType, bool usePreference)
        {
            ReadOnlyCollection<ControlCommandParameterValue> parameterValueList = GetParameterValueList(domainObject, controlType, commandType);

            // The fade preference is applied only when requested, and only to the three object
            // types whose base defaults include a zero delay. A null list from PressPlay
            // skips this step.
            if (parameterValueList != null && (domainObject.ObjectType == ObjectType.Variable || domainObject.ObjectType == ObjectType.OccupancyGroup || domainObject.ObjectType == ObjectType.CBUS3PartyDevice) && usePreference)
            {
                // SingleOrDefault throws InvalidOperationException if the list holds more than one
                // Delay entry. With no entry, or no stored preference, the list is returned
                // unchanged.
                ControlCommandParameterValue controlCommandParameterValue = parameterValueList.SingleOrDefault(p => p.ParameterType == AssignmentCommandParameterType.Delay);
                PreferenceDomainObjectBase selectedPreference = PreferenceManager.Instance.GetPreference(PreferenceInfoType.BelridorCoreInfoObject, PreferenceTypes.DefaultFadeTime);
                if (controlCommandParameterValue != null && selectedPreference != null)
                {
                    // The stored preference value is cast to int and replaces the delay
                    // item's value in the returned list.
                    controlCommandParameterValue.ParameterValue = (int)selectedPreference.PreferenceValue;
                }
            }
            return parameterValueList;
        }

        /// <summary>
        /// Gets the default parameter value with out passing the domain object.
        /// </summary>
        /// <param name="controlType">Type of the control.</param>
        /// <param name="commandType">Type of the command.</param>
        /// <returns>Default parameter values.</returns>
        public ReadOnlyCollection<ControlCommandParameterValue> GetParameterValueList(ControlType controlType, AssignmentCommandType commandType)
        {
            try
            {
                // The general table is indexed by control type, then by command type. Either key
                // missing becomes BelridorException with CVDU2IC40228, and the result is a
                // read-only view over the stored list.
                return DefaultAssignableObjectParameterValues[controlType][commandType].AsReadOnly();
            }
            catch (KeyNotFoundException)
            {
                throw new BelridorException(I18NStringKey.CVDU2IC40228);
            }
        }

        /// <summary>
        /// Gets the default parameter value with out passing the domain object and uses preferences.
        /// </summary>
        /// <param name="controlType">Type of the control.</param>
        /// <param name="commandType">Type of the command.</param>
        /// <param name="usePrefernces">if set to <c>true</c> [use prefernces].</param>
        /// <returns>Default parameter values.</returns>
        public ReadOnlyCollection<ControlCommandParameterValue> GetParameterValueList(ControlType controlType, AssignmentCommandType commandType, bool usePrefernces)
        {
            try
            {
                ReadOnlyCollection<ControlCommandParameterValue> assignableObjectParameterValues;
                // With preferences, the values come from GetParameterValuesBasedOnPreference;
                // without, from the plain table lookup. A KeyNotFoundException from either path is
                // reported as CVDU2IC40228.
                if (usePrefernces)
                {
                    assignableObjectParameterValues = GetParameterValuesBasedOnPreference(controlType, commandType);
                }
                else
                {
                    assignableObjectParameterValues = GetParameterValueList(controlType, commandType);
                }
                return assignableObjectParameterValues;
            }
            catch (KeyNotFoundException)
            {
                throw new BelridorException(I18NStringKey.CVDU2IC40228);
            }
        }

        #endregion

        #region Smart Programming

        /// <summary>
        /// Gets the default values for a preset assignment in smart programming.
        /// </summary>
        /// <param name="presetAssignment">A preset assignment.</param>
        /// <returns>Parameters values list</returns>
        public ReadOnlyCollection<ControlCommandParameterValue> GetSmartProgrammingDefaultParameters(PresetAssignment presetAssignment)
        {
            ControlType controlType = presetAssignment.AssignableObject.ControlType;
            AssignmentCommandType commandType = presetAssignment.AssignmentCommandType;
            List<ControlCommandParameterValue> parameterValues = new List<ControlCommandParameterValue>();
            // The template is found by the assignment's smart-programming GUID together with its
            // control and command type. With no template the result is an empty list, never null.
            TemplatedPresetAssignment templatedPresetAssignment = SmartProgrammingDefaultHelper.GetTemplatedPresetAssignment(presetAssignment.SmartProgrammingDefaultGUID, controlType, commandType);
            if (templatedPresetAssignment == null)
            {
                return new ReadOnlyCollection<ControlCommandParameterValue>(parameterValues);
            }

            foreach (KeyValuePair<AssignmentCommandParameterType, string> parameter in templatedPresetAssignment.AssignmentCommandParameters)
            {
                int parameterValue = SmartProgrammingDefaultHelper.GetGUIFriendlyValueFromTemplatedPresetAssignment(parameter.Key, parameter.Value);
                // A converted value of -1 rejects the whole template: the values gathered so far
                // are cleared and an empty list is returned. Callers therefore get either every
                // template parameter or none.
                if (parameterValue == -1)
                {
                    parameterValues.Clear();
                    return new ReadOnlyCollection<ControlCommandParameterValue>(parameterValues);
                }
                parameterValues.Add(new ControlCommandParameterValue(controlType, commandType, parameter.Key, parameterValue));
            }
            // AddMissingParameters runs before the vibrancy check, so an AutoVibrancy it adds
            // would also be examined.
            AddMissingParameters(parameterValues, controlType, commandType);
            //Handle Special cases
            ControlCommandParameterValue param = parameterValues.FirstOrDefault(f => f.ParameterType == AssignmentCommandParameterType.AutoVibrancy);
            // When AutoVibrancy is 1, the value the chroma-zone defaults use for Auto Vibrancy
            // on, the list is passed to SetVibrancyIfAutoVibrancyOn. Any other value, or no policy
            // entry, leaves the list as built.
            if (param != null)
            {
                if (param.ParameterValue == 1)
                {
                    SetVibrancyIfAutoVibrancyOn(parameterValues);
                }
            }

            // The assembled list is handed back wrapped as read-only, the same shape the
            // table-based overloads return.
            return new ReadOnlyCollection<ControlCommandParameterValue>(parameterValues);
        }

        #endregion
    }
}
