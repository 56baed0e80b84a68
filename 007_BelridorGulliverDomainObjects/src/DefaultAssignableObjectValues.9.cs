/*
 * Builds the in-memory default tables for a design: control type to default command group, command
 * group to default command, scene count limits, and the default dimmed levels for area scenes,
 * shade presets and venetian blind presets. The load methods fill shared fields that later steps
 * read. LoadSceneControlCommandsInformation reads offSceneNumber, totalNumberOfScenesPerArea,
 * RepeatLastDefinedSceneForRemainingScenes and dimmedParametersNormalSceneValues, so
 * LoadDefaultSceneNumbers must have run before it. A control's default command is found in two
 * steps: its control type gives a command group, and that group gives the command.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// The purpose of this class is to remove the knowledge of the
    /// default scene numbers and the dimmed parameter values from
    /// the database load layer and restrict this
    /// information to the Scene class
    /// </summary>
   public partial class DefaultAssignableObjectValues : Singleton<DefaultAssignableObjectValues>
    {
        /// <summary>
        /// Rebuilds the first lookup of the two-step chain from scratch each time it runs. Every
        /// command group used as a value here is also a key in the map built by
        /// LoadDefaultCommandGroupToCommandTypes, so any control type listed here resolves to a
        /// default command.
        /// </summary>
        private void LoadDefaultControlToCommandGroupTypes()
        {
            // A fresh dictionary replaces any earlier one, so calling this method again does not
            // hit duplicate-key errors; within one call, Dictionary.Add throws ArgumentException
            // if a control type is added twice.
            defaultControlToCommandGroupType = new Dictionary<ControlType, AssignmentCommandGroup>();
            defaultControlToCommandGroupType.Add(ControlType.None, AssignmentCommandGroup.NoneControlCommand);
            defaultControlToCommandGroupType.Add(ControlType.QSPushtonePair, AssignmentCommandGroup.ScenePushTonePairControlCommand);
            defaultControlToCommandGroupType.Add(ControlType.Keypad3, AssignmentCommandGroup.SceneTriggerControlCommand);
            defaultControlToCommandGroupType.Add(ControlType.Keypad5, AssignmentCommandGroup.SceneFiveButtonPushTonePairControlCommand);
            defaultControlToCommandGroupType.Add(ControlType.EMdPSet, AssignmentCommandGroup.EMDP);
            defaultControlToCommandGroupType.Add(ControlType.SatelliteInput, AssignmentCommandGroup.SeetouchKeypad);
            // Several control types share one command group, e.g. this one and the two entries
            // further down that also map to SceneSelectPresetWithTemperatureControl; values may
            // repeat, only keys must be unique.
            defaultControlToCommandGroupType.Add(ControlType.Phantom1ButtAccPerfGrafikTForTunChandParticipator, AssignmentCommandGroup.SceneSelectPresetWithTemperatureControl);
            defaultControlToCommandGroupType.Add(ControlType.Phantom4ButtonKeypad, AssignmentCommandGroup.PhantomButton);
            defaultControlToCommandGroupType.Add(ControlType.HomeKitDevice, AssignmentCommandGroup.HomeKitScene);
            defaultControlToCommandGroupType.Add(ControlType.WorkingRoomLightKeypad, AssignmentCommandGroup.GreenModeButton);
            defaultControlToCommandGroupType.Add(ControlType.SingleIntegerLevelControl, AssignmentCommandGroup.LevelSceneElementCommand);
            defaultControlToCommandGroupType.Add(ControlType.WhisperDimControl, AssignmentCommandGroup.WhisperDimControl);
            // Shares WhisperDimControl with the entry above, so both control types end up with
            // SceneElementCommand as their default command.
            defaultControlToCommandGroupType.Add(ControlType.VIVEAcousticPerformanceControl, AssignmentCommandGroup.WhisperDimControl);
            defaultControlToCommandGroupType.Add(ControlType.OblaniaPassthroughContactInput, AssignmentCommandGroup.SceneSelectPresetWithTemperatureControl);
            defaultControlToCommandGroupType.Add(ControlType.OblaniaTunableWhite, AssignmentCommandGroup.SceneSelectPresetWithTemperatureControl);
            defaultControlToCommandGroupType.Add(ControlType.Scene, AssignmentCommandGroup.SceneParticipatorySceneCommand);
            defaultControlToCommandGroupType.Add(ControlType.Keypad6, AssignmentCommandGroup.SceneSixButtonPushTonePairControlCommand);
            defaultControlToCommandGroupType.Add(ControlType.TubularMotorWithTilt, AssignmentCommandGroup.TubularMotorWithTilt);
            defaultControlToCommandGroupType.Add(ControlType.DimmedLEDKeypad5BRLHybrid, AssignmentCommandGroup.S3LHybridButton);
            defaultControlToCommandGroupType.Add(ControlType.DimmedLEDKeypad6BRLHybrid, AssignmentCommandGroup.S3LHexButton);
            defaultControlToCommandGroupType.Add(ControlType.MaestroAdvancedSeetouch, AssignmentCommandGroup.MaestroAdvancedSeetouch);
            // This and the following numbered preset controls, plus PresetSelect below, all map to
            // ScenePresetSelectionControlCommand, whose default command depends on the product
            // type branch in LoadDefaultCommandGroupToCommandTypes.
            defaultControlToCommandGroupType.Add(ControlType.SceneSelectPresetButton, AssignmentCommandGroup.ScenePresetSelectionControlCommand);
            defaultControlToCommandGroupType.Add(ControlType.QSPico03BtnDc, AssignmentCommandGroup.ScenePresetSelectionControlCommand);
            defaultControlToCommandGroupType.Add(ControlType.QSPico01BtnCustom, AssignmentCommandGroup.ScenePresetSelectionControlCommand);
            defaultControlToCommandGroupType.Add(ControlType.QSPico02BtnCustom, AssignmentCommandGroup.ScenePresetSelectionControlCommand);
            defaultControlToCommandGroupType.Add(ControlType.QSPico03BtnCustom, AssignmentCommandGroup.ScenePresetSelectionControlCommand);
            defaultControlToCommandGroupType.Add(ControlType.PresetSelectWithoutFade, AssignmentCommandGroup.SceneSelectPresetWithoutFadeSceneCommand);
            defaultControlToCommandGroupType.Add(ControlType.QSPico04BtnCustom, AssignmentCommandGroup.ScenePresetSelectionControlCommand);
            defaultControlToCommandGroupType.Add(ControlType.QSPico04BtnDc, AssignmentCommandGroup.ScenePresetSelectionControlCommand);
            defaultControlToCommandGroupType.Add(ControlType.RfPresetSelect, AssignmentCommandGroup.RfCommandPresetSelect);
            defaultControlToCommandGroupType.Add(ControlType.ScenePulseKeypad, AssignmentCommandGroup.ScenePulseControlCommand);
            defaultControlToCommandGroupType.Add(ControlType.SpinalTapPico, AssignmentCommandGroup.SpinalTapPico);
            defaultControlToCommandGroupType.Add(ControlType.SpinalTap, AssignmentCommandGroup.SpinalTap);
            defaultControlToCommandGroupType.Add(ControlType.SpinalTapWallStation, AssignmentCommandGroup.SpinalTapWallStation);
            defaultControlToCommandGroupType.Add(ControlType.MultiRoomGroupControl, AssignmentCommandGroup.MultiRoomGroupControl);
            defaultControlToCommandGroupType.Add(ControlType.GemSet, AssignmentCommandGroup.GemSetControl);
            defaultControlToCommandGroupType.Add(ControlType.PhantomWallSceneControl, AssignmentCommandGroup.PhantomSceneControl);
            defaultControlToCommandGroupType.Add(ControlType.ShadeGroupSceneSelect, AssignmentCommandGroup.ShadeGroupSceneSelect);
            defaultControlToCommandGroupType.Add(ControlType.PhantomRoomSceneControl, AssignmentCommandGroup.PhantomSceneControl);
            // Room controls take the without-fade group; under the product-type branch below, that
            // group resolves to either the without-fade command or the plain preset-select
            // command.
            defaultControlToCommandGroupType.Add(ControlType.Room, AssignmentCommandGroup.SceneSelectPresetWithoutFadeSceneCommand);
            defaultControlToCommandGroupType.Add(ControlType.Keypad1, AssignmentCommandGroup.SceneTriggerButton);
            defaultControlToCommandGroupType.Add(ControlType.PresetSelect, AssignmentCommandGroup.ScenePresetSelectionControlCommand);
            defaultControlToCommandGroupType.Add(ControlType.TZL5LowVoltageRelayTimeClockHub, AssignmentCommandGroup.ScenePushTonePairControlCommand);
            defaultControlToCommandGroupType.Add(ControlType.VirtualKeypad, AssignmentCommandGroup.VirtualKeypad);
            defaultControlToCommandGroupType.Add(ControlType.HiddenKeypad, AssignmentCommandGroup.HiddenKeypad);
            // HiddenKeypad, HiddenKeypadMonitor and HiddenKeypadBlink all map to HiddenKeypad,
            // which in turn maps to IntegrationKeypadCommand.
            defaultControlToCommandGroupType.Add(ControlType.HiddenKeypadMonitor, AssignmentCommandGroup.HiddenKeypad);
            defaultControlToCommandGroupType.Add(ControlType.LoadControlButton, AssignmentCommandGroup.LoadControlButton);
            defaultControlToCommandGroupType.Add(ControlType.NwkReceptacle, AssignmentCommandGroup.NwkReceptacle);
            defaultControlToCommandGroupType.Add(ControlType.HiddenKeypadBlink, AssignmentCommandGroup.HiddenKeypad);
        }

        /// <summary>
        /// Second step of the chain: each command group maps to the command a new assignment starts
        /// with. The result depends on the configured product type when this runs, and it does not
        /// change if the product type is changed later.
        /// </summary>
        private void LoadDefaultCommandGroupToCommandTypes()
        {
            // Recreated on every call; several groups, such as S3LHybridButton and S3LHexButton,
            // deliberately share one command type.
            defaultCommandGroupToCommandType = new Dictionary<AssignmentCommandGroup, AssignmentCommandType>();
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.NoneControlCommand, AssignmentCommandType.NoneCommand);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.ScenePushTonePairControlCommand, AssignmentCommandType.ScenePushTonePairCommand);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.SceneTriggerControlCommand, AssignmentCommandType.SceneTriggerCommand);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.SceneFiveButtonPushTonePairControlCommand, AssignmentCommandType.SceneFiveButtonPushTonePairControlCommand);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.EMDP, AssignmentCommandType.EMDPCommand);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.SeetouchKeypad, AssignmentCommandType.SeetouchKeypadControlCommand);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.GenericSwitchButton, AssignmentCommandType.GenericSwitchControl);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.PhantomButton, AssignmentCommandType.SceneElementCommand);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.HomeKitScene, AssignmentCommandType.HomeKitScene);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.GreenModeButton, AssignmentCommandType.GreenModeButtonCommand);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.LevelSceneElementCommand, AssignmentCommandType.LevelSceneElementCommand);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.WhisperDimControl, AssignmentCommandType.SceneElementCommand);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.SceneSelectPresetWithTemperatureControl, AssignmentCommandType.SceneSelectPresetWithTemperatureControlCommand);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.SceneParticipatorySceneCommand, AssignmentCommandType.ParticipatorySceneCommand);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.ShadeSingleControlCommand, AssignmentCommandType.MoveShadeCommand);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.ShadeGroupPresetSelect, AssignmentCommandType.ShadeGroupPresetSelectCommand);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.SceneSixButtonPushTonePairControlCommand, AssignmentCommandType.SceneSixButtonPushTonePairControlCommand);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.TubularMotorWithTilt, AssignmentCommandType.TubularMotorWithTiltCommand);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.ExtendedFade, AssignmentCommandType.ExtendedFade);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.S3LHybridButton, AssignmentCommandType.S3LHybridCommand);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.S3LHexButton, AssignmentCommandType.S3LHybridCommand);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.MaestroAdvancedSeetouch, AssignmentCommandType.MaestroAdvancedSeetouchCommand);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.ExtendedShadeStatusControl, AssignmentCommandType.ExtendedShadeStatusCommand);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.SceneTriggerButton, AssignmentCommandType.SceneTriggerCommand);

            // The three preset-style groups are added only inside this if/else, so each key is
            // added exactly once whichever branch runs.
            if (ProductTypeExtensionMethods.IsQuantumResiOrRadioRa3(GulliverConfiguration.Instance.ProductType))
            {
                // For the product types accepted by IsQuantumResiOrRadioRa3, venetian blind,
                // preset selection and without-fade groups all start with the without-fade preset
                // command.
                defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.VenetianBlindControl, AssignmentCommandType.SceneSelectPresetWithoutFadeSceneCommand);
                defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.ScenePresetSelectionControlCommand, AssignmentCommandType.SceneSelectPresetWithoutFadeSceneCommand);
                defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.SceneSelectPresetWithoutFadeSceneCommand, AssignmentCommandType.SceneSelectPresetWithoutFadeSceneCommand);
            }
            else
            {
                // Every other product type gets the plain preset-select command for the same three
                // groups.
                defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.VenetianBlindControl, AssignmentCommandType.SceneSelectPresetCommand);
                defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.ScenePresetSelectionControlCommand, AssignmentCommandType.SceneSelectPresetCommand);
                defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.SceneSelectPresetWithoutFadeSceneCommand, AssignmentCommandType.SceneSelectPresetCommand);
            }
            // Entries after the branch are the same for every product type.
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.RfCommandPresetSelect, AssignmentCommandType.RfTriggerCommand);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.ScenePulseControlCommand, AssignmentCommandType.ScenePulseControlCommand);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.SpinalTapPico, AssignmentCommandType.MultiScenePushControlCommand);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.SpinalTap, AssignmentCommandType.MultiSceneControlCommand);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.SpinalTapWallStation, AssignmentCommandType.MultiSceneControlCommand);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.MultiRoomGroupControl, AssignmentCommandType.MultiRoomGroupControlCommand);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.GemSetControl, AssignmentCommandType.GemSetControlCommand);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.PhantomSceneControl, AssignmentCommandType.SceneElementCommand);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.ShadeGroupSceneSelect, AssignmentCommandType.ShadeGroupSceneSelectCommand);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.MedialJoinController, AssignmentCommandType.MedialJoinPresetSelectCommand);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.MedialJoinModuleControl, AssignmentCommandType.MedialJoinModulePresetSelectCommand);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.MediaTile, AssignmentCommandType.MediaTileCommand);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.VirtualKeypad, AssignmentCommandType.IntegrationKeypadCommand);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.HiddenKeypad, AssignmentCommandType.IntegrationKeypadCommand);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.MotorizedDrape, AssignmentCommandType.MoveDrapeCommand);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.LoadControlButton, AssignmentCommandType.LoadControlButtonCommand);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.NwkReceptacle, AssignmentCommandType.NwkReceptacleCommand);
        }

        /// <summary>
        /// Sets area scene limits and builds two DimmedParameters objects: one for the normal
        /// scenes and one for the off scene.
        /// </summary>
        private void LoadDefaultSceneNumbers()
        {
            // totalNumberOfScenesPerArea is the number of normal scenes
            // LoadSceneControlCommandsInformation creates, not counting the off scene; with 4 here
            // and the off scene added, an area starts with five definitions.
            totalNumberOfScenesPerArea = 4;
            maxNumberOfScenesPerArea = 16;
            maxNumberOfScenesPerAreaForQResi = 16;
            minNumberOfScenesPerArea = 4;
            // Shade groups allow 3 to 29 scenes; 3 matches the three normal shade presets built in
            // LoadDefaultPresetNumbersForShadeGroups.
            maxNumberOfScenesPerShadeGroup = 29;
            minNumberOfScenesPerShadeGroup = 3;
            // The off scene is stored under key 0. LoadSceneControlCommandsInformation adds it
            // first so that the normal scenes, keyed by the running count, start at 1.
            offSceneNumber = 0;
            defaultQSGrafikEyeDeviceScenesCount = 16;
            // False selects wrap-around reuse of the default arrays in
            // LoadSceneControlCommandsInformation rather than repeating the last entry.
            RepeatLastDefinedSceneForRemainingScenes = false;

            // Sized for four default entries, one per normal scene, matching the four-element
            // arrays below.
            dimmedParametersNormalSceneValues = new DimmedParameters(4);
            // Default levels for scenes 1 to 4 in order, each lower than the one before.
            var dimmedNormalSceneIntensityLevels = new uint[] { 100, 75, 50, 25 };

            // Every normal scene uses the same fade value, 8, and the off scene below uses it too.
            var dimmedNormalSceneFadeLevels = new uint[] { 8, 8, 8, 8 };

            var dimmedNormalSceneDelayLevels = new uint[] { 0, 0, 0, 0 };

            dimmedParametersNormalSceneValues.SetDefaultIntensityLevels(dimmedNormalSceneIntensityLevels);
            dimmedParametersNormalSceneValues.SetDefaultFadeLevels(dimmedNormalSceneFadeLevels);
            dimmedParametersNormalSceneValues.SetDefaultDelayLevels(dimmedNormalSceneDelayLevels);

            // One entry only: the off scene has a single fixed set of values, level 0, fade 8 and
            // delay 0.
            dimmedParametersOffSceneValues = new DimmedParameters(1);
            var dimmedOffSceneIntensityLevel = new uint[] { 0 };

            var dimmedOffSceneFadeLevel = new uint[] { 8 };

            var dimmedOffSceneDelayLevel = new uint[] { 0 };

            dimmedParametersOffSceneValues.SetDefaultIntensityLevels(dimmedOffSceneIntensityLevel);
            dimmedParametersOffSceneValues.SetDefaultFadeLevels(dimmedOffSceneFadeLevel);
            dimmedParametersOffSceneValues.SetDefaultDelayLevels(dimmedOffSceneDelayLevel);

        }

        /// <summary>
        /// Create an object containing dimmer parameter values for presets
        /// </summary>
        private void LoadDefaultPresetNumbersForShadeGroups()
        {

            // Open takes preset number 0 and close takes 30, one above
            // maxNumberOfScenesPerShadeGroup of 29.
            openPresetNumber = 0;
            closePresetNumber = 30;
            // Same value as in LoadDefaultSceneNumbers and the venetian method, so the order in
            // which these loaders run does not change it.
            RepeatLastDefinedSceneForRemainingScenes = false;
            // Three normal shade presets, matching minNumberOfScenesPerShadeGroup.
            dimmedParametersNormalPresetValues = new DimmedParameters(3);//US46834 - Q1 - Shades : Default shadegroup scene count should be 3
            // Shade levels use a 0 to 10000 scale here: open is 10000, close is 0, and the three
            // normal presets step down by 2500.
            var dimmedNormalPresetIntensityLevels = new uint[] { 7500, 5000, 2500 };//US46834 - Q1 - Shades : Default shadegroup scene count should be 3
            var dimmedNormalPresetFadeLevels = new uint[] { 0, 0, 0 };
            var dimmedNormalPresetDelayLevels = new uint[] { 0, 0, 0 };
            dimmedParametersNormalPresetValues.SetDefaultIntensityLevels(dimmedNormalPresetIntensityLevels);
            dimmedParametersNormalPresetValues.SetDefaultFadeLevels(dimmedNormalPresetFadeLevels);
            dimmedParametersNormalPresetValues.SetDefaultDelayLevels(dimmedNormalPresetDelayLevels);
            // Close is fully down at level 0 with no fade or delay.
            dimmedParametersClosePresetValues = new DimmedParameters(1);
            var dimmedClosePresetIntensityLevel = new uint[] { 0 };
            var dimmedClosePresetFadeLevel = new uint[] { 0 };
            var dimmedClosePresetDelayLevel = new uint[] { 0 };
            dimmedParametersClosePresetValues.SetDefaultIntensityLevels(dimmedClosePresetIntensityLevel);
            dimmedParametersClosePresetValues.SetDefaultFadeLevels(dimmedClosePresetFadeLevel);
            dimmedParametersClosePresetValues.SetDefaultDelayLevels(dimmedClosePresetDelayLevel);

            // Open is the top of the scale, 10000, with no fade or delay.
            dimmedParametersOpenPresetValues = new DimmedParameters(1);
            var dimmedOpenPresetIntensityLevel = new uint[] { 10000 };
            var dimmedOpenPresetFadeLevel = new uint[] { 0 };
            var dimmedOpenPresetDelayLevel = new uint[] { 0 };
            dimmedParametersOpenPresetValues.SetDefaultIntensityLevels(dimmedOpenPresetIntensityLevel);
            dimmedParametersOpenPresetValues.SetDefaultFadeLevels(dimmedOpenPresetFadeLevel);
            dimmedParametersOpenPresetValues.SetDefaultDelayLevels(dimmedOpenPresetDelayLevel);

            // A separate three-preset set whose levels run upward, 2500, 7500, 10000, the reverse
            // of the normal shade order.
            dimmedParametersNormalSawDustPresetValues = new DimmedParameters(3);//US46834 - Q1 - Shades : Default shadegroup scene count should be 3
            var dimmedNormalSaw_DustPresetIntensityLevels = new uint[] { 2500, 7500, 10000 };//US46834 - Q1 - Shades : Default shadegroup scene count should be 3
            dimmedParametersNormalSawDustPresetValues.SetDefaultIntensityLevels(dimmedNormalSaw_DustPresetIntensityLevels);
            // Only intensity levels are set for the two sawdust objects; the open one sits
            // mid-scale at 5000.
            dimmedParametersOpenSawDustPresetValues = new DimmedParameters(1);
            var dimmedOpenSawDustPresetIntensityLevel = new uint[] { 5000 };
            dimmedParametersOpenSawDustPresetValues.SetDefaultIntensityLevels(dimmedOpenSawDustPresetIntensityLevel);
        }

        /// <summary>
        /// Create an object containing dimmer parameter values for presets
        /// </summary>
        private void LoadDefaultPresetNumbersForVenetianBlinds()
        {

            // Writes the same open and close preset numbers as the shade group method, so either
            // loader leaves the same values in these fields.
            openPresetNumber = 0;
            closePresetNumber = 30;
            RepeatLastDefinedSceneForRemainingScenes = false;
            // Venetian presets use tilt levels where shade presets use fade levels.
            dimmedParametersNormalVenetianPresetValues = new DimmedParameters(3);
            // All three normal venetian presets keep the lift level at 0 and differ only by tilt.
            var dimmedNormalPresetIntensityLevels = new uint[] { 0, 0, 0 };
            // Tilt steps down 7500, 5000, 2500 on the same 0 to 10000 scale as the shade
            // intensities.
            var dimmedNormalPresetTiltLevels = new uint[] { 7500, 5000, 2500 };
            var dimmedNormalPresetDelayLevels = new uint[] { 0, 0, 0 };
            dimmedParametersNormalVenetianPresetValues.SetDefaultIntensityLevels(dimmedNormalPresetIntensityLevels);
            dimmedParametersNormalVenetianPresetValues.SetDefaultTiltLevels(dimmedNormalPresetTiltLevels);
            dimmedParametersNormalVenetianPresetValues.SetDefaultDelayLevels(dimmedNormalPresetDelayLevels);
            // Close has both lift and tilt at 0.
            dimmedParametersCloseVenetianPresetValues = new DimmedParameters(1);
            var dimmedClosePresetIntensityLevel = new uint[] { 0 };
            var dimmedClosePresetTiltLevel = new uint[] { 0 };
            var dimmedClosePresetDelayLevel = new uint[] { 0 };
            dimmedParametersCloseVenetianPresetValues.SetDefaultIntensityLevels(dimmedClosePresetIntensityLevel);
            dimmedParametersCloseVenetianPresetValues.SetDefaultTiltLevels(dimmedClosePresetTiltLevel);
            dimmedParametersCloseVenetianPresetValues.SetDefaultDelayLevels(dimmedClosePresetDelayLevel);

            // Open lifts fully to 10000 and uses a separate tilt value from the normal presets.
            dimmedParametersOpenVenetianPresetValues = new DimmedParameters(1);
            var dimmedOpenPresetIntensityLevel = new uint[] { 10000 };
            var dimmedOpenPresetTiltLevel = new uint[] { 0xFF00 };
            var dimmedOpenPresetDelayLevel = new uint[] { 0 };
            dimmedParametersOpenVenetianPresetValues.SetDefaultIntensityLevels(dimmedOpenPresetIntensityLevel);
            dimmedParametersOpenVenetianPresetValues.SetDefaultTiltLevels(dimmedOpenPresetTiltLevel);
            dimmedParametersOpenVenetianPresetValues.SetDefaultDelayLevels(dimmedOpenPresetDelayLevel);

        }
       

        /// <summary>
        /// Load the information about default commands each system control type
        /// </summary>
        private void LoadSceneControlCommandsInformation()
        {
            // Set before any scene definition is built in this method, so it is already true while
            // LoadSceneDefinition runs.
            defaultUseOverrideParameters = true;
            
            // Add off scene definition
            Dictionary<ControlType, Dictionary<AssignmentCommandType, List<ControlCommandParameterValue>>> offSceneValues = LoadSceneDefinition(offSceneNumber,true);
            // Must be added first: the normal scenes below take their keys from
            // defaultSceneValues.Count, so with an empty dictionary and offSceneNumber 0 they get
            // keys 1, 2, 3, 4. If offSceneNumber were 1, the first normal scene would also try key
            // 1 and Add would throw.
            defaultSceneValues.Add(offSceneNumber, offSceneValues);

            // Add normal scene definitions
            for (UInt32 i = 0; i < totalNumberOfScenesPerArea; i++)
            {
                // Index into the default level arrays, not the scene number; it picks which column
                // of dimmedParametersNormalSceneValues a scene copies.
                UInt32 currentVariableValuesIndex;

                // The two modes differ only when totalNumberOfScenesPerArea exceeds the number of
                // defaults. With 6 scenes and 4 defaults, wrap-around gives indexes 0,1,2,3,0,1
                // and repeat-last gives 0,1,2,3,3,3.
                if (RepeatLastDefinedSceneForRemainingScenes)
                {
                    // Scenes past the defined defaults reuse the last defined entry.
                    if (i >= dimmedParametersNormalSceneValues.NumberOfDefaultScenesDefined)
                    {
                        // If no defaults were defined, 0 - 1 on this unsigned value wraps to
                        // UInt32.MaxValue in an unchecked context.
                        currentVariableValuesIndex = dimmedParametersNormalSceneValues.NumberOfDefaultScenesDefined - 1;
                    }
                    else
                    {
                        currentVariableValuesIndex = i;
                    }
                }
                else
                {
                    // Cycles through the defaults; with zero defaults defined, the modulo throws
                    // DivideByZeroException.
                    currentVariableValuesIndex = i % dimmedParametersNormalSceneValues.NumberOfDefaultScenesDefined;
                }

                // Normal scenes pass false so LoadSceneDefinition builds a regular scene from the
                // chosen default index; the off scene above passed true.
                Dictionary<ControlType, Dictionary<AssignmentCommandType, List<ControlCommandParameterValue>>> sceneControlValues =
                    LoadSceneDefinition(currentVariableValuesIndex,false);

                // Key is the current entry count, so scene numbers are consecutive after whatever
                // is already stored; any entries present before the off scene would shift every
                // key.
                defaultSceneValues.Add(Convert.ToUInt32(defaultSceneValues.Count), sceneControlValues);
            }
        }
        
    }
}
