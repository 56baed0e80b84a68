/*
 * Builds a table that maps every assignment command group to its default off command and the
 * starting parameter values that go with it. A single private loader walks all values of the group
 * enumeration. For each group, one switch picks a command type and fills a fresh parameter list,
 * and the pair is then stored with the list wrapped read-only in the defaultOffValues field, which
 * is shared with the rest of this partial singleton. A few branches read the configured product
 * type while loading, so the stored table reflects whichever product family was configured when
 * the loader ran. Groups that keep the Unknown command type are left out of the table, and any
 * group the switch does not name stops loading with an error.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.Infrastructure.I18N;
    using System;
    using System.Collections.Generic;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.ExceptionFramework;
    using Belridor.Gulliver.InfoObjects.ReferenceInfo;

    public partial class DefaultAssignableObjectValues : Singleton<DefaultAssignableObjectValues>
    {
        /// <summary>
        /// Loads default off values
        /// </summary>
        private void LoadDefaultOffValues()
        {
            // A new dictionary replaces any earlier one, so calling the loader again rebuilds the
            // whole table from the current configuration rather than merging into it.
            this.defaultOffValues = new Dictionary<AssignmentCommandGroup, DefaultOffInformation>();
            // Enum.GetValues yields every declared member, so a member added to
            // AssignmentCommandGroup without its own case here falls to the default branch and
            // makes the whole load throw.
            foreach (AssignmentCommandGroup commandGroup in Enum.GetValues(typeof(AssignmentCommandGroup)))
            {
               // Each pass starts at Unknown; a case that leaves it unchanged keeps its group out
               // of the table through the check after the switch.
               AssignmentCommandType commandType = AssignmentCommandType.Unknown;

                // List to hold default parameter and values
                List<ControlCommandParameterValue> defaultParameterAndValues = new List<ControlCommandParameterValue>();

                // Each case sets the command type and appends parameter values to a list created
                // for this pass only, so no two entries share a list. Cases that set a command but
                // add no parameters, such as OneWayRemote or TeachPreset, still produce an entry
                // whose list is empty.
                switch (commandGroup)
                {
                    case AssignmentCommandGroup.Dimming:
                        commandType = AssignmentCommandType.SetDimmerLEDLevel;
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Level, 0));
                        // Dimming differs from the Travel and TimeClock groups below only in this
                        // scene number, which here comes from OffSceneNumber and is cast to int.
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.SceneNumberSpecifier, (int)this.OffSceneNumber));
                        break;
                    case AssignmentCommandGroup.Preset:
                        commandType = AssignmentCommandType.PresetGoToLevel;
                        // The preset form carries UseDefaultFadeTime as 1 alongside an explicit
                        // FadeTimeMilliSeconds of 0. The same three-value set reappears in the
                        // ramp and slider groups' branch for products that are not Quantum Resi or
                        // RadioRa3.
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.UseDefaultFadeTime, 1));
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.FadeTimeMilliSeconds, 0));
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Level, 0));
                        break;
                    case AssignmentCommandGroup.GreenMode:
                        commandType = AssignmentCommandType.SetGreenModeLevel;
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.FadeTime, 0));
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Level, 0));
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.SetInstantaneousEnergyReporting, 0));
                        break;
                    case AssignmentCommandGroup.PhotoSensorDaylightTarget:
                        commandType = AssignmentCommandType.SetDaylightTargetEmergencyOverrideLevel;
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Level, 0));
                        // The daylight target and room target groups both start their own
                        // dedicated fade parameter at 4, unlike the generic FadeTime parameter,
                        // which most groups set to 0.
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.DaylightTargetFadeTime, 4));
                        break;
                    case AssignmentCommandGroup.SetLevel:
                        commandType = AssignmentCommandType.GotoLevel;
                        // SetLevel is the one group whose generic FadeTime starts above zero, at
                        // 8, while its level and delay stay 0.
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.FadeTime, 8));
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Level, 0));
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.DELAY_TIME, 0));
                        break;
                    case AssignmentCommandGroup.OccupancyOverrideScene:
                        commandType = AssignmentCommandType.DaylightOccupancyOverrideOn;
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Level, 0));
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.DELAY_TIME, 0));
                        break;
                    case AssignmentCommandGroup.PhantomButton:
                        commandType = AssignmentCommandType.PhantomButton;
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.FadeTime, 0));
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Level, 0));
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.PhantomButtonCommand, 0));
                        break;
                    case AssignmentCommandGroup.PresetSelect:
                        commandType = AssignmentCommandType.GoToPresetWithFade;
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.FadeTime, 0));
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Level, 0));
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.SelectPresetGroup, 0));
                        break;
                    case AssignmentCommandGroup.SceneControl:
                        commandType = AssignmentCommandType.SetSceneLevel;
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Level, 0));
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.SelectedScene, 0));
                        break;
                    case AssignmentCommandGroup.DaylightMode:
                        // Product family decides only the command here: Quantum or myRoom products
                        // get SetDaylightMode and others get FlasherSceneControl. Both receive the
                        // same fade, level and delay values added after the branch.
                        if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct())
                        {
                            commandType = AssignmentCommandType.SetDaylightMode;
                        }
                        else
                        {
                            commandType = AssignmentCommandType.FlasherSceneControl;
                        }
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.FadeTime, 0));
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Level, 0));
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.DELAY_TIME, 0));
                        break;
                    case AssignmentCommandGroup.LightMode:
                        // Same pattern as DaylightMode: the product check picks between
                        // SetLightMode and SetFlasherLightMode, and the level and delay parameters
                        // below are shared by both outcomes.
                        if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct())
                        {
                            commandType = AssignmentCommandType.SetLightMode;
                        }
                        else
                        {
                            commandType = AssignmentCommandType.SetFlasherLightMode;
                        }
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Level, 0));
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.DELAY_TIME, 0));
                        break;
                    case AssignmentCommandGroup.ShadeGroupControl:
                        commandType = AssignmentCommandType.ShadeControl;
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Level, 0));
                        break;
                    case AssignmentCommandGroup.OccupancyOverride:
                        // EnableOccupied starts at 1 rather than 0 here, while the level stays 0
                        // as in the other groups.
                        commandType = AssignmentCommandType.DaylightOccupancyOverrideOffProgrammingModel;
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.EnableOccupied, 1));
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Level, 0));
                        break;
                    // OneWayRemote, ShadeLevelOff, ShadeControlOff, MultipleChromaZoneLevel and
                    // DefaultChroma all map to ChangeToThisPreset with no parameters, so their
                    // entries differ only by key.
                    case AssignmentCommandGroup.OneWayRemote:
                        commandType = AssignmentCommandType.ChangeToThisPreset;
                        break;
                    case AssignmentCommandGroup.SceneControlSlider:
                    case AssignmentCommandGroup.RampDimming:
                    case AssignmentCommandGroup.ChangePreset:
                        // Three groups share this branch. Its product check is
                        // IsQuantumResiOrRadioRa3, a different test from the Quantum-or-myRoom
                        // check used by the daylight and light mode groups, so the two sets of
                        // groups can switch on different product families.
                        if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                        {
                            commandType = AssignmentCommandType.RampToLevel;
                            defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.FadeTime, 0));
                            defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Level, 0));
                            defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.DELAY_TIME, 0));
                            // A RampRate of 16 appears only in this branch; the fade, level and
                            // delay values beside it are all 0.
                            defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.RampRate, 16));
                        }
                        else
                        {
                            // Outside Quantum Resi and RadioRa3, the ramp and slider groups use
                            // GoToPresetLevel with the same use-default-fade, zero-millisecond
                            // fade and zero level values as the Preset group, although Preset
                            // itself sends PresetGoToLevel.
                            commandType = AssignmentCommandType.GoToPresetLevel;
                            defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.UseDefaultFadeTime, 1));
                            defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.FadeTimeMilliSeconds, 0));
                            defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Level, 0));
                        }
                        break;
                    case AssignmentCommandGroup.QuantumMultizoneLevel:
                        commandType = AssignmentCommandType.SetMultiZoneLevel;
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.FadeTime, 0));
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Level, 0));
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.NumberOfZones, 0));
                        break;
                    // Travel and TimeClock reuse the Dimming command SetDimmerLEDLevel but take
                    // their scene number from ShadeGroupOffSceneNumber instead of OffSceneNumber.
                    case AssignmentCommandGroup.Travel:
                    case AssignmentCommandGroup.TimeClock:
                        commandType = AssignmentCommandType.SetDimmerLEDLevel;
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Level, 0));
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.SceneNumberSpecifier, (int)this.ShadeGroupOffSceneNumber));
                        break;
                    // Pivot and TimeClockTarget share one command and one parameter set, with
                    // EnableTimeClockTarget starting at 0 next to zero fade and level.
                    case AssignmentCommandGroup.Pivot:
                    case AssignmentCommandGroup.TimeClockTarget:
                        commandType = AssignmentCommandType.SetLevelWithTimeClockTarget;
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.FadeTime, 0));
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Level, 0));
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.EnableTimeClockTarget, 0));
                        break;
                    case AssignmentCommandGroup.PhotoSensorPhotocontroller:
                        commandType = AssignmentCommandType.SetPhotocontrollerEmergencyOverrideLevel;
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Level, 0));
                        // EnableEmergencyOverride starts at 1 here. It is one of the few flags in
                        // this table that begins non-zero, alongside UseDefaultFadeTime,
                        // EnableOccupied, ApplyToAllZones and UseCurrentCct.
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.EnableEmergencyOverride, 1));
                        break;
                    case AssignmentCommandGroup.TwoWayRemote:
                        commandType = AssignmentCommandType.TwoWayRemote;
                        // TwoWayRemote is the only group whose DelayTime starts at 1 instead of 0,
                        // and it carries no level parameter.
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.DELAY_TIME, 1));
                        break;
                    case AssignmentCommandGroup.ShadeLevelOff:
                        commandType = AssignmentCommandType.ChangeToThisPreset;
                        break;
                    case AssignmentCommandGroup.ShadeControlOff:
                        commandType = AssignmentCommandType.ChangeToThisPreset;
                        break;
                    case AssignmentCommandGroup.RoomTarget:
                        commandType = AssignmentCommandType.SetRoomDaylightTargetEmergencyOverrideLevel;
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Level, 0));
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.RoomTargetFadeTime, 4));
                        break;
                    case AssignmentCommandGroup.MultipleZoneLevel:
                        commandType = AssignmentCommandType.SetMultipleZoneLevel;
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Level, 0));
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.ApplyToAllZones, 1));
                        break;
                    case AssignmentCommandGroup.TeachPreset:
                        commandType = AssignmentCommandType.PresetTeach;
                        break;
                    case AssignmentCommandGroup.WhiteTunablePreset:
                        commandType = AssignmentCommandType.MoveWhiteTunablePresetToCct;
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.UseCurrentCct, 1));
                        break;
                    case AssignmentCommandGroup.Savings:
                        commandType = AssignmentCommandType.SetSavingsLevel;
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Level, 0));
                        break;
                    case AssignmentCommandGroup.MultipleChromaZoneLevel:
                        commandType = AssignmentCommandType.ChangeToThisPreset;
                        break;
                    case AssignmentCommandGroup.DefaultChroma:
                        commandType = AssignmentCommandType.ChangeToThisPreset;
                        break;
                    case AssignmentCommandGroup.ProgramChroma:
                        // ProgramChroma gets LedAreaConfiguration and, like the groups that map to
                        // ChangeToThisPreset, carries no parameters.
                        commandType = AssignmentCommandType.LedAreaConfiguration;
                        break;
                    case AssignmentCommandGroup.QsMultizoneLevel:
                        commandType = AssignmentCommandType.SetQsMultiZoneLevel;
                        // The QS multizone form lists NumberOfZones and ControlType before Level,
                        // while the Quantum multizone group above lists FadeTime, Level and then
                        // NumberOfZones. Both start every value at 0.
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.NumberOfZones, 0));
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.ControlType, 0));
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Level, 0));
                        break;
                    case AssignmentCommandGroup.ShadeControl:
                        commandType = AssignmentCommandType.SetShadeLevelWithUnaffectedDimmerParams;
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.ShadeLevel, 0));
                        // The shade group takes its delay from
                        // DefaultUnaffectedParameterValueForBlindShades and its fade from
                        // DefaultFadeParameterValueForGreenMode instead of literal zeros. Changing
                        // the first constant also changes every HomeAudio default below.
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.DELAY_TIME, DefaultUnaffectedParameterValueForBlindShades));
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.FadeTime, DefaultFadeParameterValueForGreenMode));
                        break;
                    case AssignmentCommandGroup.WhiteTunableGroup:
                        commandType = AssignmentCommandType.RaiseLowerCctGroupFade;
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.CctRateChange, 0));
                        break;
                    case AssignmentCommandGroup.WhiteTunableRelative:
                        commandType = AssignmentCommandType.RaiseLowerCctGroupRelative;
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.CctRateChange, 0));
                        break;
                    case AssignmentCommandGroup.BrightnessChroma:
                        commandType = AssignmentCommandType.SetChromaZoneLevel;
                        // commandType must be set before this call because it is passed in. Both
                        // chroma groups send SetChromaZoneLevel and differ only in the ControlType
                        // handed to GetDefaultParameterValuesForChromaZone, whose returned values
                        // are appended as a range.
                        defaultParameterAndValues.AddRange(this.GetDefaultParameterValuesForChromaZone(commandType, ControlType.ChromaBrightness));
                        break;
                    case AssignmentCommandGroup.ColorTuningChroma:
                        commandType = AssignmentCommandType.SetChromaZoneLevel;
                        defaultParameterAndValues.AddRange(this.GetDefaultParameterValuesForChromaZone(commandType, ControlType.ChromaColorTuning));
                        break;
                    case AssignmentCommandGroup.Announcement:
                        commandType = AssignmentCommandType.AnnouncementCommand;
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.SpeakerGroup, 0));
                        break;
                    case AssignmentCommandGroup.HomeAudio:
                        commandType = AssignmentCommandType.HomeAudioCommand;
                        // All six audio parameters start at
                        // DefaultUnaffectedParameterValueForBlindShades, the same constant used
                        // for the shade delay above.
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Volume, DefaultUnaffectedParameterValueForBlindShades));
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Bass, DefaultUnaffectedParameterValueForBlindShades));
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Treble, DefaultUnaffectedParameterValueForBlindShades));
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Balance, DefaultUnaffectedParameterValueForBlindShades));
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Source, DefaultUnaffectedParameterValueForBlindShades));
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Mute, DefaultUnaffectedParameterValueForBlindShades));
                        break;
                    // Case label order does not matter in a C# switch, so the Unknown, Ethernet
                    // and Zigbee cases below still match before this default. Only a group named
                    // by no case reaches the throw, which aborts the loader and leaves the
                    // dictionary holding just the groups already processed.
                    default:
                        throw new BelridorException(I18NStringKey.Fatal10);
                    // These three groups break with the command still Unknown, so they never get
                    // an entry in defaultOffValues.
                    case AssignmentCommandGroup.Unknown:
                        break;
                    case AssignmentCommandGroup.Ethernet:
                        break;
                    case AssignmentCommandGroup.Zigbee:
                        break;
                }

                // If command type is available add to default off values
                if (commandType != AssignmentCommandType.Unknown)
                {
                    // Dictionary.Add throws on a key that is already present, so each group value
                    // must reach this line only once. AsReadOnly wraps the list, so holders of an
                    // entry cannot add or remove parameters through it.
                    this.defaultOffValues.Add(commandGroup, new DefaultOffInformation(commandType, defaultParameterAndValues.AsReadOnly()));
                }
            }
        }

    }
}
