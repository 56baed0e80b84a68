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
            defaultControlToCommandGroupType.Add(ControlType.Unknown, AssignmentCommandGroup.Unknown);
            defaultControlToCommandGroupType.Add(ControlType.Dimmed, AssignmentCommandGroup.DimmedLevel);
            defaultControlToCommandGroupType.Add(ControlType.Switched, AssignmentCommandGroup.SwitchedLevel);
            defaultControlToCommandGroupType.Add(ControlType.OpenCloseStop, AssignmentCommandGroup.MotorLimit);
            defaultControlToCommandGroupType.Add(ControlType.FanSpeed, AssignmentCommandGroup.FanSpeed);
            defaultControlToCommandGroupType.Add(ControlType.ContactClosureMaintained, AssignmentCommandGroup.ContactClosureMaintainedLevel);
            // Several control types share one command group, e.g. this one and the two entries
            // further down that also map to QSShadeLevel; values may
            // repeat, only keys must be unique.
            defaultControlToCommandGroupType.Add(ControlType.Qed, AssignmentCommandGroup.QSShadeLevel);
            defaultControlToCommandGroupType.Add(ControlType.AreaState, AssignmentCommandGroup.AreaScene);
            defaultControlToCommandGroupType.Add(ControlType.ContactClosurePulsed, AssignmentCommandGroup.ContactClosurePulsedLevel);
            defaultControlToCommandGroupType.Add(ControlType.PartitionWall, AssignmentCommandGroup.WallState);
            defaultControlToCommandGroupType.Add(ControlType.TimeClockState, AssignmentCommandGroup.TimeClockState);
            defaultControlToCommandGroupType.Add(ControlType.ShadeGroupState, AssignmentCommandGroup.ShadeGroupPreset);
            // Shares ShadeGroupPreset with the entry above, so both control types end up with
            // GotoScene as their default command.
            defaultControlToCommandGroupType.Add(ControlType.TiltOnlyShadeGroupState, AssignmentCommandGroup.ShadeGroupPreset);
            defaultControlToCommandGroupType.Add(ControlType.QSShade, AssignmentCommandGroup.QSShadeLevel);
            defaultControlToCommandGroupType.Add(ControlType.SawDust, AssignmentCommandGroup.QSShadeLevel);
            defaultControlToCommandGroupType.Add(ControlType.OccupancyGroup, AssignmentCommandGroup.OccupancyState);
            defaultControlToCommandGroupType.Add(ControlType.Hyperion, AssignmentCommandGroup.HyperionState);
            defaultControlToCommandGroupType.Add(ControlType.Door, AssignmentCommandGroup.Door);
            defaultControlToCommandGroupType.Add(ControlType.AutomaticSequence, AssignmentCommandGroup.AutomaticSequence);
            defaultControlToCommandGroupType.Add(ControlType.ManualSequence, AssignmentCommandGroup.ManualSequence);
            defaultControlToCommandGroupType.Add(ControlType.TemperatureSensors, AssignmentCommandGroup.TemperatureSensors);
            // This and the following lock-capable devices, plus GrafikTSlider below, all map to
            // KeyPadLockState, whose default command depends on the product
            // type branch in LoadDefaultCommandGroupToCommandTypes.
            defaultControlToCommandGroupType.Add(ControlType.KeyPad, AssignmentCommandGroup.KeyPadLockState);
            defaultControlToCommandGroupType.Add(ControlType.Dimmer, AssignmentCommandGroup.KeyPadLockState);
            defaultControlToCommandGroupType.Add(ControlType.Switch, AssignmentCommandGroup.KeyPadLockState);
            defaultControlToCommandGroupType.Add(ControlType.VCRX, AssignmentCommandGroup.KeyPadLockState);
            defaultControlToCommandGroupType.Add(ControlType.DKP, AssignmentCommandGroup.KeyPadLockState);
            defaultControlToCommandGroupType.Add(ControlType.ContactClosureInterface, AssignmentCommandGroup.ContactClosureInterfaceLockState);
            defaultControlToCommandGroupType.Add(ControlType.QSSlider, AssignmentCommandGroup.KeyPadLockState);
            defaultControlToCommandGroupType.Add(ControlType.AlisseKeypad, AssignmentCommandGroup.KeyPadLockState);
            defaultControlToCommandGroupType.Add(ControlType.DaylightingGroup, AssignmentCommandGroup.DaylightingTSP);
            defaultControlToCommandGroupType.Add(ControlType.Variable, AssignmentCommandGroup.Variable);
            defaultControlToCommandGroupType.Add(ControlType.DaliEmergencyTestGroup, AssignmentCommandGroup.DaliEmergencyTestGroup);
            defaultControlToCommandGroupType.Add(ControlType.DMX3ChannelLighting, AssignmentCommandGroup.DMX3ChannelLighting);
            defaultControlToCommandGroupType.Add(ControlType.DMX1ChannelIntegration, AssignmentCommandGroup.DMX1ChannelIntegration);
            defaultControlToCommandGroupType.Add(ControlType.HeatingVentilationAirConditioning, AssignmentCommandGroup.HVACData);
            defaultControlToCommandGroupType.Add(ControlType.VenetianBlind, AssignmentCommandGroup.VenetianBlind);
            defaultControlToCommandGroupType.Add(ControlType.VenetianShadeGroupState, AssignmentCommandGroup.VenetianShadeGroupPreset);
            defaultControlToCommandGroupType.Add(ControlType.ThirdPartyDevice, AssignmentCommandGroup.ControlThirdParty);
            defaultControlToCommandGroupType.Add(ControlType.SoftSheerShadeGroupState, AssignmentCommandGroup.VenetianShadeGroupPreset);
            // HWIContactClosureInput takes the contact-closure interface lock group; under the
            // product-type branch, that group resolves to either GotoLevelWithOptions or
            // GoToLockState.
            defaultControlToCommandGroupType.Add(ControlType.HWIContactClosureInput, AssignmentCommandGroup.ContactClosureInterfaceLockState);
            defaultControlToCommandGroupType.Add(ControlType.ReceptacleSwitch, AssignmentCommandGroup.ReceptacleSwitch);
            defaultControlToCommandGroupType.Add(ControlType.GrafikTSlider, AssignmentCommandGroup.KeyPadLockState);
            defaultControlToCommandGroupType.Add(ControlType.WhiteTune, AssignmentCommandGroup.DimmedLevel);
            defaultControlToCommandGroupType.Add(ControlType.Oblania, AssignmentCommandGroup.LoadState);
            defaultControlToCommandGroupType.Add(ControlType.DALICCTOnly, AssignmentCommandGroup.CCTOnly);
            // DALICCTOnly, WhiteTuneSmartLamp and ColorSmartLamp all map to CCTOnly,
            // which in turn maps to GoToLoadState.
            defaultControlToCommandGroupType.Add(ControlType.WhiteTuneSmartLamp, AssignmentCommandGroup.CCTOnly);
            defaultControlToCommandGroupType.Add(ControlType.NaturalLightOptimizer, AssignmentCommandGroup.NaturalLightOptimizer);
            defaultControlToCommandGroupType.Add(ControlType.RentableSpace, AssignmentCommandGroup.UpdateRentableSpaceProperties);
            defaultControlToCommandGroupType.Add(ControlType.ColorSmartLamp, AssignmentCommandGroup.CCTOnly);
        }

        /// <summary>
        /// Second step of the chain: each command group maps to the command a new assignment starts
        /// with. The result depends on the configured product type when this runs, and it does not
        /// change if the product type is changed later.
        /// </summary>
        private void LoadDefaultCommandGroupToCommandTypes()
        {
            // Recreated on every call; several groups, such as AutomaticSequence and ManualSequence,
            // deliberately share one command type.
            defaultCommandGroupToCommandType = new Dictionary<AssignmentCommandGroup, AssignmentCommandType>();
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.Unknown, AssignmentCommandType.Unknown);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.DimmedLevel, AssignmentCommandType.GotoLevel);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.SwitchedLevel, AssignmentCommandType.GotoSwitchedLevel);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.MotorLimit, AssignmentCommandType.OpenMotor);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.FanSpeed, AssignmentCommandType.GotoSpeed);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.ContactClosureMaintainedLevel, AssignmentCommandType.GoToMaintainedClosureLevel);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.QedGroup, AssignmentCommandType.GotoQedPosition);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.AreaScene, AssignmentCommandType.GotoScene);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.ContactClosurePulsedLevel, AssignmentCommandType.Pulse);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.WallState, AssignmentCommandType.GoToWallState);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.TimeClockState, AssignmentCommandType.SetTimeClockState);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.ShadeGroupPreset, AssignmentCommandType.GotoScene);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.QSShadeLevel, AssignmentCommandType.GoToShadeLevel);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.OccupancyState, AssignmentCommandType.SetAfterHoursState);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.OccupiedLevel, AssignmentCommandType.SetOccupiedLevel);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.UnoccupiedLevel, AssignmentCommandType.SetUnOccupiedLevel);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.HyperionState, AssignmentCommandType.SetHyperionState);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.Door, AssignmentCommandType.Open);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.TimeClockMode, AssignmentCommandType.SetTimeClockMode);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.AutomaticSequence, AssignmentCommandType.GoToSequenceStep);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.ManualSequence, AssignmentCommandType.GoToSequenceStep);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.TemperatureSensors, AssignmentCommandType.TemperatureSensors);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.HyperionMode, AssignmentCommandType.SetHyperionMode);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.ReceptacleSwitch, AssignmentCommandType.GotoSwitchedLevel);

            // The three lock-state groups are added only inside this if/else, so each key is
            // added exactly once whichever branch runs.
            if (ProductTypeExtensionMethods.IsQuantumResiOrRadioRa3(GulliverConfiguration.Instance.ProductType))
            {
                // For the product types accepted by IsQuantumResiOrRadioRa3, the three lock-state
                // groups all start with GotoLevelWithOptions, the one command 036 offers them
                // there.
                defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.QSGrafikEyeLockState, AssignmentCommandType.GotoLevelWithOptions);
                defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.KeyPadLockState, AssignmentCommandType.GotoLevelWithOptions);
                defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.ContactClosureInterfaceLockState, AssignmentCommandType.GotoLevelWithOptions);
            }
            else
            {
                // Every other product type gets GoToLockState for the same three
                // groups.
                defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.QSGrafikEyeLockState, AssignmentCommandType.GoToLockState);
                defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.KeyPadLockState, AssignmentCommandType.GoToLockState);
                defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.ContactClosureInterfaceLockState, AssignmentCommandType.GoToLockState);
            }
            // Entries after the branch are the same for every product type.
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.DaylightingTSP, AssignmentCommandType.SetDaylightingTSP);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.Variable, AssignmentCommandType.GoToVariableState);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.DaliEmergencyTestGroup, AssignmentCommandType.StartDaliEmergencyTest);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.DMX3ChannelLighting, AssignmentCommandType.GoToDMXColorLevel);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.DMX1ChannelIntegration, AssignmentCommandType.GoToDMXColorLevel);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.HVACData, AssignmentCommandType.UpdateHVACData);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.VenetianBlind, AssignmentCommandType.GoToShadeLevelWithTilt);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.VenetianShadeGroupPreset, AssignmentCommandType.GotoScene);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.ControlThirdParty, AssignmentCommandType.GoToIntegrationCommand);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.AreaLockState, AssignmentCommandType.GoToDeviceLockState);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.BacklightIntensity, AssignmentCommandType.SetBacklightIntensity);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.StatusIntensity, AssignmentCommandType.SetStatusIntensity);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.LoadState, AssignmentCommandType.GoToLoadState);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.CCTOnly, AssignmentCommandType.GoToLoadState);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.GreenTrimGroup, AssignmentCommandType.GoToGreenTrim);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.NaturalLightOptimizer, AssignmentCommandType.SetNaturalLightOptimizerEnabledState);
            defaultCommandGroupToCommandType.Add(AssignmentCommandGroup.UpdateRentableSpaceProperties, AssignmentCommandType.UpdateRentableSpaceProperties);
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
