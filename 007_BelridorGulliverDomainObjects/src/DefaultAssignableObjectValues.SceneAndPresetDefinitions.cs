/*
 * Builds, for each lighting scene and each shade preset, a two-level lookup that maps a control
 * type to its assignment command and then to the ordered list of default parameter values for that
 * command. LoadPresetControlCommandsInformation fills the shared defaultPresetValues table with a
 * close preset, an open preset and one entry per remaining preset. Each of those entries is built
 * by LoadPresetDefinition from a mapped scene number. LoadSceneDefinition does the same for
 * Dimmed, Switched, FanExhaust, FanSpeed, WhiteTune, the four chroma zones and NaturalLightOptimizer control
 * types. Both builders hand the finished table to AddUnaffectedControlTypes last, and the scene
 * and preset dictionary aliases name the same generic type, so values pass between them without
 * conversion.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using assignment_command_parameter_values_dictionary_type = System.Collections.Generic.Dictionary<Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandType, System.Collections.Generic.List<Belridor.Gulliver.InfoObjects.ReferenceInfo.ControlCommandParameterValue>>;
using default_scene_value_dictionary_table_parameters_values_in_command_dictionaries = System.Collections.Generic.Dictionary<Belridor.Gulliver.Infrastructure.DomainObjectFramework.ControlType, System.Collections.Generic.Dictionary<Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandType, System.Collections.Generic.List<Belridor.Gulliver.InfoObjects.ReferenceInfo.ControlCommandParameterValue>>>;
using default_preset_value_dictionary_table_parameters_values_in_command_dictionaries = System.Collections.Generic.Dictionary<Belridor.Gulliver.Infrastructure.DomainObjectFramework.ControlType, System.Collections.Generic.Dictionary<Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandType, System.Collections.Generic.List<Belridor.Gulliver.InfoObjects.ReferenceInfo.ControlCommandParameterValue>>>;
namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Encapsulates default values for assignable objects
    /// </summary>
    public partial class DefaultAssignableObjectValues : Singleton<DefaultAssignableObjectValues>
    {
        //--- methods -------------------------------------------------
        #region Preset Control Commands
        /// <summary>
        /// LoadPresetControlCommandsInformation
        /// </summary>
        private void LoadPresetControlCommandsInformation()
        {
            // Set before any preset definition is built, so it already holds true while the close,
            // open and numbered presets below are created.
            defaultUseOverrideParameters = true;
            // The close preset is built first, with only the close flag set; the variable's preset
            // alias and LoadPresetDefinition's scene alias are the same dictionary type, so this
            // assignment needs no conversion.
            default_preset_value_dictionary_table_parameters_values_in_command_dictionaries presetValuesForPreset = LoadPresetDefinition(closePresetNumber, closePreset: true, openPreset: false);
            // closePresetNumber and openPresetNumber are used directly as keys; Dictionary.Add
            // throws on a key already present, so the two numbers must differ and the table must
            // not already hold them.
            defaultPresetValues.Add(closePresetNumber, presetValuesForPreset);
            presetValuesForPreset = LoadPresetDefinition(openPresetNumber, closePreset: false, openPreset: true);
            defaultPresetValues.Add(openPresetNumber, presetValuesForPreset);
            // Runs one fewer time than totalNumberOfScenesPerArea, producing the numbered presets
            // that follow the close and open entries.
            for (uint index = 0; index < (totalNumberOfScenesPerArea - 1); index++)
            {
                uint scene_number_to_use;   // To keep with Olympus design we must define every scene.  In Lifeshape, we have a design where 
                // some scenes can use a repeated scene for the remaining presets.  So we need to map the
                // preset number to the scene number we want.
                if (RepeatLastDefinedSceneForRemainingScenes == true)
                {
                    // Worked example with NumberOfDefaultScenesDefined of 4: loop indexes 0 to 6
                    // map to scenes 0, 1, 2, 3, 3, 3, 3.
                    if (index >= dimmedParametersNormalPresetValues.NumberOfDefaultScenesDefined)  // If we are at a passed the last value we want to use the last defined scene number forever
                    {
                        // This branch relies on NumberOfDefaultScenesDefined being at least one.
                        scene_number_to_use = dimmedParametersNormalPresetValues.NumberOfDefaultScenesDefined - 1;
                    }
                    else
                    {
                        scene_number_to_use = index;
                    }
                }
                else
                {
                    // Otherwise the defined scenes cycle. With 4 defined scenes, indexes 0 to 6
                    // map to 0, 1, 2, 3, 0, 1, 2. A count of zero makes this modulo throw
                    // DivideByZeroException.
                    scene_number_to_use = (index % (dimmedParametersNormalPresetValues.NumberOfDefaultScenesDefined));
                }
                // Both flags are false, so the shade and blind helpers receive the mapped scene
                // number as an ordinary numbered preset rather than as close or open.
                presetValuesForPreset = LoadPresetDefinition(scene_number_to_use, closePreset: false, openPreset: false);
                // The key comes from the table's size just before the add, so keys rise by one per
                // iteration. With only the close and open entries present, Count is 2 and the
                // first numbered preset lands at key 1, the next at 2. These keys must not
                // coincide with closePresetNumber or openPresetNumber, or Add throws.
                defaultPresetValues.Add((uint)defaultPresetValues.Count - 1, presetValuesForPreset);   //Since preset values are stored at an index of ph-1, when adding the nth value at ph-1, we need to ensure that the index matches with ph-1.
            }
        }

        /// <summary>
        /// LoadSceneDefinition
        /// </summary>
        private default_scene_value_dictionary_table_parameters_values_in_command_dictionaries LoadSceneDefinition(uint sceneNumber, bool sceneIsOffScene)
        {
            // Outer table keyed by control type, with each value mapping an assignment command
            // type to its ordered parameter values. Each control type is added exactly once,
            // because a second Add for the same key throws.
            default_scene_value_dictionary_table_parameters_values_in_command_dictionaries defaultValuesDictionary = new default_scene_value_dictionary_table_parameters_values_in_command_dictionaries();
            // Unknown gets an Unknown command with an empty parameter list, so a lookup for an
            // unassigned control still finds an entry, just with nothing in it.
            var noParameterValuesList = new List<ControlCommandParameterValue>();
            var noParameterValueDictionary = new assignment_command_parameter_values_dictionary_type();
            noParameterValueDictionary.Add(AssignmentCommandType.Unknown, noParameterValuesList);
            defaultValuesDictionary.Add(ControlType.Unknown, noParameterValueDictionary);
            var dimmedDefaultValueList = new List<ControlCommandParameterValue>();
            // The three calls append Fade, Delay and Level in that order, so list
            // position follows call order; sceneNumber and sceneIsOffScene are forwarded
            // unchanged.
            AddDefaultDimmedGotoLevelData(sceneNumber, AssignmentCommandParameterType.Fade, dimmedDefaultValueList, sceneIsOffScene, ControlType.Dimmed);
            AddDefaultDimmedGotoLevelData(sceneNumber, AssignmentCommandParameterType.Delay, dimmedDefaultValueList, sceneIsOffScene, ControlType.Dimmed);
            AddDefaultDimmedGotoLevelData(sceneNumber, AssignmentCommandParameterType.Level, dimmedDefaultValueList, sceneIsOffScene, ControlType.Dimmed);
            var assignment_command_parameter_values_dictionary_type = new assignment_command_parameter_values_dictionary_type();
            assignment_command_parameter_values_dictionary_type.Add(
                AssignmentCommandType.GotoLevel, dimmedDefaultValueList);
            defaultValuesDictionary.Add(ControlType.Dimmed, assignment_command_parameter_values_dictionary_type);
            var switchedDefaultValueList = new List<ControlCommandParameterValue>();
            // Switched lights get a delay followed by a switched level whose value depends on
            // sceneIsOffScene; see AddDefaultSwitchedData.
            AddDefaultSwitchedData(switchedDefaultValueList, sceneIsOffScene);
            var switchedDefaultValuesDictionary = new assignment_command_parameter_values_dictionary_type();
            switchedDefaultValuesDictionary.Add(AssignmentCommandType.GotoSwitchedLevel, switchedDefaultValueList);
            defaultValuesDictionary.Add(ControlType.Switched, switchedDefaultValuesDictionary);
            var ceilingFanDefaultValueList = new List<ControlCommandParameterValue>();
            // Fan values are fixed literals that ignore both sceneNumber and sceneIsOffScene:
            // exhaust 0, fade 8 and delay 0, all stored under GotoExhaust for FanExhaust.
            var SetFanSpeedValue = ControlTypeCommandTypeParameterTypeReference.Instance.SetParameterValueAndReturnValueObject(0, ControlType.FanExhaust, AssignmentCommandType.GotoExhaust, AssignmentCommandParameterType.FanExhaust);
            ceilingFanDefaultValueList.Add(SetFanSpeedValue);
            SetFanSpeedValue = ControlTypeCommandTypeParameterTypeReference.Instance.SetParameterValueAndReturnValueObject(8, ControlType.FanExhaust, AssignmentCommandType.GotoExhaust, AssignmentCommandParameterType.Fade);
            ceilingFanDefaultValueList.Add(SetFanSpeedValue);
            SetFanSpeedValue = ControlTypeCommandTypeParameterTypeReference.Instance.SetParameterValueAndReturnValueObject(0, ControlType.FanExhaust, AssignmentCommandType.GotoExhaust, AssignmentCommandParameterType.Delay);
            ceilingFanDefaultValueList.Add(SetFanSpeedValue);
            var ceilingFanDefaultValuesDictionary = new assignment_command_parameter_values_dictionary_type();
            ceilingFanDefaultValuesDictionary.Add(AssignmentCommandType.GotoExhaust, ceilingFanDefaultValueList);
            defaultValuesDictionary.Add(ControlType.FanExhaust, ceilingFanDefaultValuesDictionary);
            var plugloadDefaultValueList = new List<ControlCommandParameterValue>();
            // The plug-load list takes its Delay and FanSpeed entries from
            // AddDefaultFanSpeedGotoSpeedData and is stored under GotoSpeed for
            // FanSpeed.
            AddDefaultFanSpeedGotoSpeedData(sceneNumber, AssignmentCommandParameterType.Delay, plugloadDefaultValueList, sceneIsOffScene);
            AddDefaultFanSpeedGotoSpeedData(sceneNumber, AssignmentCommandParameterType.FanSpeed, plugloadDefaultValueList, sceneIsOffScene);
            var plugloadDefaultValuesDictionary = new assignment_command_parameter_values_dictionary_type();
            plugloadDefaultValuesDictionary.Add(AssignmentCommandType.GotoSpeed, plugloadDefaultValueList);
            defaultValuesDictionary.Add(ControlType.FanSpeed, plugloadDefaultValuesDictionary);
            var touchscreenDefaultValueList = new List<ControlCommandParameterValue>();
            // WhiteTune reuses the dimmed-level helper with its own control type, giving the
            // same three parameters in the same order under GotoLevel.
            AddDefaultDimmedGotoLevelData(sceneNumber, AssignmentCommandParameterType.Fade, touchscreenDefaultValueList, sceneIsOffScene, ControlType.WhiteTune );
            AddDefaultDimmedGotoLevelData(sceneNumber, AssignmentCommandParameterType.Delay, touchscreenDefaultValueList, sceneIsOffScene, ControlType.WhiteTune );
            AddDefaultDimmedGotoLevelData(sceneNumber, AssignmentCommandParameterType.Level, touchscreenDefaultValueList, sceneIsOffScene, ControlType.WhiteTune );
            var touchscreenDefaultValueDictionary = new assignment_command_parameter_values_dictionary_type();
            touchscreenDefaultValueDictionary.Add(AssignmentCommandType.GotoLevel, touchscreenDefaultValueList);
            defaultValuesDictionary.Add(ControlType.WhiteTune, touchscreenDefaultValueDictionary);
            // Each GetDefaultChromaZoneData call returns a newly allocated list, so reassigning
            // this variable after each Add leaves the lists already stored in the dictionaries
            // untouched.
            List<ControlCommandParameterValue> lifeshapeZoneDefaultValuesForScene;
            //OpenADL spec based control types, assignments and parameter types
            lifeshapeZoneDefaultValuesForScene = GetDefaultChromaZoneData(sceneNumber, sceneIsOffScene, AssignmentCommandType.GoToLoadState, ControlType.Oblania);

            // Oblania gets three commands: GoToLoadState, GoToNaturalShow and ActivateKaleidoDisplay. The
            // DALICCTOnly, ColorSmartLamp and WhiteTuneSmartLamp zones below get only the first
            // two.
            var chromaZoneDefaultValuesDictionaryForSelectableRGBAssignmentCommandTypesOpenADL = new assignment_command_parameter_values_dictionary_type();
            chromaZoneDefaultValuesDictionaryForSelectableRGBAssignmentCommandTypesOpenADL.Add(AssignmentCommandType.GoToLoadState, lifeshapeZoneDefaultValuesForScene);

            lifeshapeZoneDefaultValuesForScene = GetDefaultChromaZoneData(sceneNumber, sceneIsOffScene, AssignmentCommandType.GoToNaturalShow, ControlType.Oblania);
            chromaZoneDefaultValuesDictionaryForSelectableRGBAssignmentCommandTypesOpenADL.Add(AssignmentCommandType.GoToNaturalShow, lifeshapeZoneDefaultValuesForScene);

            lifeshapeZoneDefaultValuesForScene = GetDefaultChromaZoneData(sceneNumber, sceneIsOffScene, AssignmentCommandType.ActivateKaleidoDisplay, ControlType.Oblania);
            chromaZoneDefaultValuesDictionaryForSelectableRGBAssignmentCommandTypesOpenADL.Add(AssignmentCommandType.ActivateKaleidoDisplay, lifeshapeZoneDefaultValuesForScene);
            defaultValuesDictionary.Add(ControlType.Oblania, chromaZoneDefaultValuesDictionaryForSelectableRGBAssignmentCommandTypesOpenADL);

            //Repeat for DALICCTOnly
            lifeshapeZoneDefaultValuesForScene = GetDefaultChromaZoneData(sceneNumber, sceneIsOffScene, AssignmentCommandType.GoToLoadState, ControlType.DALICCTOnly);

            // For DALICCTOnly, GetDefaultChromaZoneData also overwrites the WarmDimCurveId
            // parameter when the defaults contain one.
            var chromaZoneDefaultValuesDictionaryForTunableTunableWhiteAssignmentCommandTypesOpenADL = new assignment_command_parameter_values_dictionary_type();
            chromaZoneDefaultValuesDictionaryForTunableTunableWhiteAssignmentCommandTypesOpenADL.Add(AssignmentCommandType.GoToLoadState, lifeshapeZoneDefaultValuesForScene);

            lifeshapeZoneDefaultValuesForScene = GetDefaultChromaZoneData(sceneNumber, sceneIsOffScene, AssignmentCommandType.GoToNaturalShow, ControlType.DALICCTOnly);
            chromaZoneDefaultValuesDictionaryForTunableTunableWhiteAssignmentCommandTypesOpenADL.Add(AssignmentCommandType.GoToNaturalShow, lifeshapeZoneDefaultValuesForScene);

            defaultValuesDictionary.Add(ControlType.DALICCTOnly, chromaZoneDefaultValuesDictionaryForTunableTunableWhiteAssignmentCommandTypesOpenADL);

            //Repeat for ColorSmartLamp
            lifeshapeZoneDefaultValuesForScene = GetDefaultChromaZoneData(sceneNumber, sceneIsOffScene, AssignmentCommandType.GoToLoadState, ControlType.ColorSmartLamp);

            var chromaZoneDefaultValuesDictionaryForDimRgbwAssignmentCommandTypesOpenADL = new assignment_command_parameter_values_dictionary_type();
            chromaZoneDefaultValuesDictionaryForDimRgbwAssignmentCommandTypesOpenADL.Add(AssignmentCommandType.GoToLoadState, lifeshapeZoneDefaultValuesForScene);

            lifeshapeZoneDefaultValuesForScene = GetDefaultChromaZoneData(sceneNumber, sceneIsOffScene, AssignmentCommandType.GoToNaturalShow, ControlType.ColorSmartLamp);
            chromaZoneDefaultValuesDictionaryForDimRgbwAssignmentCommandTypesOpenADL.Add(AssignmentCommandType.GoToNaturalShow, lifeshapeZoneDefaultValuesForScene);

            defaultValuesDictionary.Add(ControlType.ColorSmartLamp, chromaZoneDefaultValuesDictionaryForDimRgbwAssignmentCommandTypesOpenADL);

            //Repeat for WhiteTuneSmartLamp
            lifeshapeZoneDefaultValuesForScene = GetDefaultChromaZoneData(sceneNumber, sceneIsOffScene, AssignmentCommandType.GoToLoadState, ControlType.WhiteTuneSmartLamp);

            var chromaZoneDefaultValuesDictionaryForHlsAssignmentCommandTypesOpenADL = new assignment_command_parameter_values_dictionary_type();
            chromaZoneDefaultValuesDictionaryForHlsAssignmentCommandTypesOpenADL.Add(AssignmentCommandType.GoToLoadState, lifeshapeZoneDefaultValuesForScene);

            lifeshapeZoneDefaultValuesForScene = GetDefaultChromaZoneData(sceneNumber, sceneIsOffScene, AssignmentCommandType.GoToNaturalShow, ControlType.WhiteTuneSmartLamp);
            chromaZoneDefaultValuesDictionaryForHlsAssignmentCommandTypesOpenADL.Add(AssignmentCommandType.GoToNaturalShow, lifeshapeZoneDefaultValuesForScene);

            defaultValuesDictionary.Add(ControlType.WhiteTuneSmartLamp, chromaZoneDefaultValuesDictionaryForHlsAssignmentCommandTypesOpenADL);

            // The NaturalLightOptimizer entry holds the natural light optimizer enabled-state value built
            // by AddDefaultSetNaturalLightOptimizerEnabledStateData, with sceneIsOffScene
            // forwarded.
            var lightSensorZoneDefaultValuesList = new List<ControlCommandParameterValue>();
            AddDefaultSetNaturalLightOptimizerEnabledStateData(AssignmentCommandParameterType.NaturalLightOptimizerEnabledState, lightSensorZoneDefaultValuesList, sceneIsOffScene);
            var lightSensorZoneDefaultValuesDictionary = new assignment_command_parameter_values_dictionary_type() {
                { AssignmentCommandType.SetNaturalLightOptimizerEnabledState, lightSensorZoneDefaultValuesList}
            };
            defaultValuesDictionary.Add(ControlType.NaturalLightOptimizer, lightSensorZoneDefaultValuesDictionary);
            // Called last, when every explicitly built control type is already present in the
            // table it receives.
            AddUnaffectedControlTypes(defaultValuesDictionary);

            return (defaultValuesDictionary);
        }

        /// <summary>
        /// LoadPresetDefinition
        /// </summary>
        private default_scene_value_dictionary_table_parameters_values_in_command_dictionaries LoadPresetDefinition(uint
            presetNumber, bool closePreset, bool openPreset)
        {
            // Uses the same two-level shape as a scene definition, again starting with Unknown
            // mapped to an empty Unknown list, but filled with shade-type controls instead of
            // lighting.
            default_scene_value_dictionary_table_parameters_values_in_command_dictionaries defaultValuesDictionary = new default_scene_value_dictionary_table_parameters_values_in_command_dictionaries();
            List<ControlCommandParameterValue> noParameterValuesList = new List<ControlCommandParameterValue>();
            assignment_command_parameter_values_dictionary_type noParameterValueDictionary =
                new assignment_command_parameter_values_dictionary_type();
            noParameterValueDictionary.Add(AssignmentCommandType.Unknown, noParameterValuesList);
            defaultValuesDictionary.Add(ControlType.Unknown, noParameterValueDictionary);


            List<ControlCommandParameterValue> shadeDefaultValueList = new List<ControlCommandParameterValue>();
            // SawDust, Qed and QSShade each get their own list of Fade,
            // Delay and ShadeLevel, in that order, under GoToShadeLevel. The close and open
            // flags are passed through unchanged to every call.
            AddDefaultShadeGotoLevelData(presetNumber, AssignmentCommandParameterType.Fade,
                shadeDefaultValueList,
                closePreset, openPreset, ControlType.SawDust);
            AddDefaultShadeGotoLevelData(presetNumber, AssignmentCommandParameterType.Delay, shadeDefaultValueList,
                closePreset, openPreset, ControlType.SawDust);
            AddDefaultShadeGotoLevelData(presetNumber, AssignmentCommandParameterType.ShadeLevel,
                shadeDefaultValueList,
                closePreset, openPreset, ControlType.SawDust);
            assignment_command_parameter_values_dictionary_type shadeDefaultValuesDictionary =
                new assignment_command_parameter_values_dictionary_type();
            shadeDefaultValuesDictionary.Add(AssignmentCommandType.GoToShadeLevel, shadeDefaultValueList);
            defaultValuesDictionary.Add(ControlType.SawDust, shadeDefaultValuesDictionary);

            // A new list is created rather than clearing the previous one, because the SawDust
            // dictionary still holds a reference to that earlier list.
            shadeDefaultValueList = new List<ControlCommandParameterValue>();
            AddDefaultShadeGotoLevelData(presetNumber, AssignmentCommandParameterType.Fade,
                shadeDefaultValueList,
                closePreset, openPreset, ControlType.Qed);
            AddDefaultShadeGotoLevelData(presetNumber, AssignmentCommandParameterType.Delay, shadeDefaultValueList,
                closePreset, openPreset, ControlType.Qed);
            AddDefaultShadeGotoLevelData(presetNumber, AssignmentCommandParameterType.ShadeLevel,
                shadeDefaultValueList,
                closePreset, openPreset, ControlType.Qed);
            shadeDefaultValuesDictionary =
                new assignment_command_parameter_values_dictionary_type();
            shadeDefaultValuesDictionary.Add(AssignmentCommandType.GoToShadeLevel, shadeDefaultValueList);
            defaultValuesDictionary.Add(ControlType.Qed, shadeDefaultValuesDictionary);

            shadeDefaultValueList = new List<ControlCommandParameterValue>();
            AddDefaultShadeGotoLevelData(presetNumber, AssignmentCommandParameterType.Fade,
                shadeDefaultValueList,
                closePreset, openPreset, ControlType.QSShade);
            AddDefaultShadeGotoLevelData(presetNumber, AssignmentCommandParameterType.Delay, shadeDefaultValueList,
                closePreset, openPreset, ControlType.QSShade);
            AddDefaultShadeGotoLevelData(presetNumber, AssignmentCommandParameterType.ShadeLevel,
                shadeDefaultValueList,
                closePreset, openPreset, ControlType.QSShade);
            shadeDefaultValuesDictionary =
                new assignment_command_parameter_values_dictionary_type();
            shadeDefaultValuesDictionary.Add(AssignmentCommandType.GoToShadeLevel, shadeDefaultValueList);
            defaultValuesDictionary.Add(ControlType.QSShade, shadeDefaultValuesDictionary);

            List<ControlCommandParameterValue> venetianBlindDefaultValuesList =
                new List<ControlCommandParameterValue>();
            // Venetian blinds use a separate helper and a different parameter set, Delay,
            // ShadeLevel and BlindsTilt, stored under GoToShadeLevelWithTilt with no
            // Fade entry.
            AddDefaultVenetianBlindGotoLevelData(presetNumber, AssignmentCommandParameterType.Delay,
                venetianBlindDefaultValuesList,
                closePreset, openPreset);
            AddDefaultVenetianBlindGotoLevelData(presetNumber, AssignmentCommandParameterType.ShadeLevel,
                venetianBlindDefaultValuesList,
                closePreset, openPreset);
            AddDefaultVenetianBlindGotoLevelData(presetNumber, AssignmentCommandParameterType.BlindsTilt,
                venetianBlindDefaultValuesList,
                closePreset, openPreset);
            assignment_command_parameter_values_dictionary_type
                venetianBlindDefaultValuesDictionary = new assignment_command_parameter_values_dictionary_type();
            venetianBlindDefaultValuesDictionary.Add(AssignmentCommandType.GoToShadeLevelWithTilt,
                venetianBlindDefaultValuesList);
            defaultValuesDictionary.Add(ControlType.VenetianBlind, venetianBlindDefaultValuesDictionary);

            // As with scenes, this runs only after the shade and blind entries are in place.
            AddUnaffectedControlTypes(defaultValuesDictionary);
            return (defaultValuesDictionary);
        }

        /// <summary>
        /// AddDefaultSwitchedData
        /// </summary>
        private static void AddDefaultSwitchedData(List<ControlCommandParameterValue> parameterValueList,
            bool sceneIsOffScene)
        {
            // Starts at 0, the value an off scene keeps; only a normal scene replaces it below.
            int defaultValue = 0;
            // The delay is always 0 and is added first, so the list order is Delay, then
            // SwitchedLevel.
            ControlCommandParameterValue switchedDefaultValue = ControlTypeCommandTypeParameterTypeReference.Instance.SetParameterValueAndReturnValueObject(
                0,
                ControlType.Switched,
                AssignmentCommandType.GotoSwitchedLevel,
                AssignmentCommandParameterType.Delay);
            parameterValueList.Add(switchedDefaultValue);
            if (sceneIsOffScene == false)
            {
                // A normal scene switches to DefaultLevelParameterValue instead of 0.
                defaultValue = DefaultLevelParameterValue;
            }

            // Same call shape as the delay entry, differing only in the parameter type and in
            // the value chosen above.
            switchedDefaultValue = ControlTypeCommandTypeParameterTypeReference.Instance.SetParameterValueAndReturnValueObject(
                defaultValue,
                ControlType.Switched,
                AssignmentCommandType.GotoSwitchedLevel,
                AssignmentCommandParameterType.SwitchedLevel);
            parameterValueList.Add(switchedDefaultValue);
        }

        /// <summary>
        /// GetDefaultChromaZoneData
        /// </summary>
        private List<ControlCommandParameterValue> GetDefaultChromaZoneData(uint sceneIndex, bool sceneIsOffScene, AssignmentCommandType assignmentCommandType, ControlType controlType)
        {
            List<ControlCommandParameterValue> returnList = new List<ControlCommandParameterValue>();

            // Starts from the per-zone defaults for this command and control type; for an off
            // scene these are kept as they are, apart from the DALICCTOnly step below.
            List<ControlCommandParameterValue> lifeshapeZoneDefaultValuesForScene = GetDefaultParameterValuesForChromaZone(assignmentCommandType, controlType);
            if (sceneIsOffScene == false)
            {
                // For a normal scene the intensity comes from
                // dimmedParametersNormalSceneValues.DefaultIntensityLevels at sceneIndex, so
                // sceneIndex 2 takes the table's third entry, and the index must fall inside the
                // table. First throws InvalidOperationException when no Level parameter
                // exists, so every command type passed here needs one.
                lifeshapeZoneDefaultValuesForScene.First(x => { return x.ParameterType == AssignmentCommandParameterType.Level; }).SetParameterValue(
                (int)dimmedParametersNormalSceneValues.DefaultIntensityLevels[(int)sceneIndex]);
            }
            if (controlType == ControlType.DALICCTOnly)
            {
                // FirstOrDefault with the null-conditional call quietly skips this step when the
                // defaults have no WarmDimCurveId parameter, unlike the intensity lookup above.
                lifeshapeZoneDefaultValuesForScene.FirstOrDefault(x => x.ParameterType == AssignmentCommandParameterType.WarmDimCurveId)?.SetParameterValue(int.MinValue);
            }

            // Copies the values into a new list, so the list handed back is never the same list
            // object that GetDefaultParameterValuesForChromaZone returned.
            returnList.AddRange(lifeshapeZoneDefaultValuesForScene);

            return returnList;
        }
        #endregion
    }
}
