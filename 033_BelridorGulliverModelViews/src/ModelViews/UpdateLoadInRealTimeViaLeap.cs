/*
 * Turns preset assignments and live level edits into commands for the controlling processor, and
 * tracks whether each load answered. Each public entry point handles one kind of load: a shade
 * group, an ordinary zone, a chroma zone or a shade zone. It chooses a command from the assignment
 * command type and, for zones, the control type, and reads the values it needs from the preset's
 * command parameters. The senders then find the controlling processor, mark the load NotResponding
 * and send the request through a new ShadeRequestHandler or ZoneRequestHandler. ProcessResponse
 * marks the load Responding only when the reply is valid. The class keeps no state between calls
 * apart from its constants, and zone identify start results arrive through an event that is
 * handled on the WPF dispatcher.
 */
using System;
using System.Linq;
using System.Net.NetworkInformation;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Engraving;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.UIFramework;
using Belridor.Services.Core.LAPFramework;
using Belridor.Services.Core.MQTTFramework;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;

namespace Belridor.Gulliver.ModelViews.ModelViews
{
    /// <summary>
    /// Provides the functionality to update the load in real time through Leap.
    /// </summary>
    [BelridorLogging]
    public static class UpdateLoadInRealTimeViaLeap
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        /// <summary>
        /// A 45-second time span written as hours:minutes:seconds.fraction. ZoneIdentifyCommand
        /// passes it unchanged as the timeout argument of StartIdentifyCommand.
        /// </summary>
        private const string IdentifyTimeOut = "00:00:45.00";
        /// <summary>
        /// Enabled and Disabled are the two strings assigned to TuningLevelArgs.AutoVibrancy.
        /// Enabled is used when the preset's VibrancyState parameter is above zero, and Disabled
        /// otherwise.
        /// </summary>
        private const string Enabled = "Enabled";
        private const string Disabled = "Disabled";

        /// <summary>
        /// Updates level in real time via Leap for shade group preset.
        /// </summary>
        /// <param name="shadeGroupModelView">The shade group model view.</param>
        /// <param name="assignmentCommandType">Type of the assignment command.</param>
        /// <param name="presetAssignmentModelView">The preset assignment model view.</param>
        public static void UpdateLevelInRealTimeForShadeGroupPreset(ShadeGroupModelView shadeGroupModelView,
            AssignmentCommandType assignmentCommandType, PresetAssignmentModelView presetAssignmentModelView)
        {
            // Stays 0 for every command type that does not read a level from the preset
            // parameters.
            var levelParameterValue = 0;
            // Every branch that sends a command first sets the group to NotResponding, so only a
            // valid reply handled in ProcessResponse can turn it Responding. GoToLevel sends
            // nothing and leaves the status as it was. Any command type not listed resets the
            // status to None.
            switch (assignmentCommandType)
            {
                case AssignmentCommandType.ShadeGroupLevel:
                    // Takes the single parameter whose type equals the group's level parameter
                    // type. Its value is used as a scene number, not a percentage. No match gives
                    // the value type's default of 0, and more than one match makes SingleOrDefault
                    // throw.
                    levelParameterValue = presetAssignmentModelView.PresetAssignment
                        .ObservableAssignmentCommandParameters
                        .Where(p => p.ParameterType == shadeGroupModelView.LevelCommandParameterType).Select(p => p.ParameterValue).SingleOrDefault();
                    shadeGroupModelView.CurrentRealTimeStatus = RealTimeStatus.NotResponding;
                    // Passes the scene number on as the level.
                    // UpdateLevelInRealTimeForShadeGroupLevel then resolves it to a scene before
                    // sending.
                    UpdateLevelInRealTimeForShadeGroupLevel(shadeGroupModelView, assignmentCommandType, levelParameterValue);
                    break;
                case AssignmentCommandType.Raise:
                    shadeGroupModelView.CurrentRealTimeStatus = RealTimeStatus.NotResponding;
                    Raise(shadeGroupModelView);
                    break;
                case AssignmentCommandType.Lower:
                    shadeGroupModelView.CurrentRealTimeStatus = RealTimeStatus.NotResponding;
                    Lower(shadeGroupModelView);
                    break;
                case AssignmentCommandType.Stop:
                    shadeGroupModelView.CurrentRealTimeStatus = RealTimeStatus.NotResponding;
                    Stop(shadeGroupModelView);
                    break;
                case AssignmentCommandType.RaiseLift:
                case AssignmentCommandType.LowerLift:
                    shadeGroupModelView.CurrentRealTimeStatus = RealTimeStatus.NotResponding;
                    // For lift and tilt moves, the Level3CmdParamOneByte parameter selects which
                    // part moves. RaiseLowerLiftTilt treats 1 as lift and 2 as tilt, and any other
                    // value sends nothing.
                    levelParameterValue = presetAssignmentModelView.PresetAssignment
                        .ObservableAssignmentCommandParameters
                        .Where(p => p.ParameterType == AssignmentCommandParameterType.Level3CmdParamOneByte).Select(p => p.ParameterValue).SingleOrDefault();
                    RaiseLowerLiftTilt(shadeGroupModelView, assignmentCommandType, levelParameterValue);
                    break;
                // GoToLevel has no shade group command here, so nothing is sent and the status is
                // not touched.
                case AssignmentCommandType.GotoLevel:
                    break;
                default:
                    shadeGroupModelView.CurrentRealTimeStatus = RealTimeStatus.None;
                    break;
            }
        }

        /// <summary>
        /// Updates level in real time via Leap for shade group level.
        /// </summary>
        /// <param name="shadeGroupModelView">The shade group modelview.</param>
        /// <param name="assignmentCommandType">Type of the assignment command.</param>
        /// <param name="level">The level.</param>
        public static void UpdateLevelInRealTimeForShadeGroupLevel(ShadeGroupModelView shadeGroupModelView, AssignmentCommandType assignmentCommandType, int level)
        {
            // Entry point for direct level changes, also reached from the preset path. The
            // ShadeGroupLevel and lift or tilt branches do not set NotResponding themselves. When
            // called directly, the group keeps its previous status unless a valid reply marks it
            // Responding.
            switch (assignmentCommandType)
            {
                case AssignmentCommandType.ShadeGroupLevel:
                    // The scene controller's scenes are looked up by Number, so the level must
                    // equal an existing scene number.
                    SceneControllerModelView sceneController = shadeGroupModelView.SceneController;
                    // Worked example: a level of 3 selects the scene whose Number is 3, and that
                    // scene's Id, not the number, is sent. Single throws if no scene has that
                    // number or if several share it.
                    var currentSceneModelView = sceneController.SceneModelViewCollection.Single(prop => prop.Number == level);
                    var currentScene = currentSceneModelView.Scene;
                    Log.LogInformation("Sending GoToSceneCommandforShadeGroup Command for shade group id {ShadeGroupId} with sceneId {SceneId}", shadeGroupModelView.Id, currentScene.Id);
                    // The processor comes from the first associated shade zone whose whole chain
                    // up to a controlling processor is present. The command carries both the group
                    // Id and the scene Id.
                    var responseGoToScene = new ShadeRequestHandler().GoToSceneCommandforShadeGroup(GetControllingProcessorForShadeGroup(shadeGroupModelView), shadeGroupModelView.Id, currentScene.Id);
                    // A null or invalid reply leaves the status unchanged. On the preset path it
                    // therefore stays NotResponding.
                    ProcessResponse(responseGoToScene, shadeGroupModelView);
                    break;
                case AssignmentCommandType.Raise:
                    shadeGroupModelView.CurrentRealTimeStatus = RealTimeStatus.NotResponding;
                    Raise(shadeGroupModelView);
                    break;
                case AssignmentCommandType.Lower:
                    shadeGroupModelView.CurrentRealTimeStatus = RealTimeStatus.NotResponding;
                    Lower(shadeGroupModelView);
                    break;
                case AssignmentCommandType.Stop:
                    shadeGroupModelView.CurrentRealTimeStatus = RealTimeStatus.NotResponding;
                    Stop(shadeGroupModelView);
                    break;
                // Here the level is the lift/tilt selector (1 or 2), not a percentage. It is
                // forwarded unchanged to RaiseLowerLiftTilt.
                case AssignmentCommandType.RaiseLift:
                case AssignmentCommandType.LowerLift:
                    RaiseLowerLiftTilt(shadeGroupModelView, assignmentCommandType, level);
                    break;
                // GoToLevel is accepted but sends nothing, matching the preset path.
                case AssignmentCommandType.GotoLevel:
                    break;
                default:
                    shadeGroupModelView.CurrentRealTimeStatus = RealTimeStatus.None;
                    break;
            }
        }

        /// <summary>
        /// Updates level in real time via Leap for chroma zone preset
        /// </summary>
        /// <param name="chromaZoneModelView"></param>
        /// <param name="presetAssignmentModelView"></param>
        public static void UpdateLevelInRealTimeForChromaZonePreset(ChromaZoneModelView chromaZoneModelView, PresetAssignmentModelView presetAssignmentModelView)
        {
            // Starts from empty arguments. Any command type other than the two handled below still
            // reaches UpdateLevelInRealTimeForChromaZone with these unfilled arguments.
            var tuningLevelArgs = new TuningLevelArgs();
            // GoToLoadState builds the full colour, level, fade and delay set. GoToGreenTrim
            // builds only level, fade and a zero delay.
            if (presetAssignmentModelView.AssignmentCommandType == AssignmentCommandType.GoToLoadState)
            {
                tuningLevelArgs = GetTuningLevelParametersforGoToLoadState(chromaZoneModelView, presetAssignmentModelView);
            }
            else if (presetAssignmentModelView.AssignmentCommandType == AssignmentCommandType.GoToGreenTrim)
            {
                tuningLevelArgs = GetTuningLevelParametersforGoToGreenTrim(chromaZoneModelView, presetAssignmentModelView);
            }
            // The control type then decides whether the spectrum or the white tuning command is
            // sent.
            UpdateLevelInRealTimeForChromaZone(chromaZoneModelView, tuningLevelArgs);
        }

        /// <summary>
        /// Updates level in real time via Leap for zone preset.
        /// </summary>
        /// <param name="zoneModelView"></param>
        /// <param name="assignmentCommandType"></param>
        /// <param name="presetAssignmentModelView"></param>
        public static void UpdateLevelInRealTimeForZonePreset(ZoneModelView zoneModelView, AssignmentCommandType assignmentCommandType, PresetAssignmentModelView presetAssignmentModelView)
        {
            // The zone is marked NotResponding before the activation check. A deactivated zone
            // therefore ends up NotResponding with no command sent.
            zoneModelView.CurrentRealTimeStatus = RealTimeStatus.NotResponding;
            // Only activated zones receive identify or level commands.
            if (zoneModelView.IsActivated)
            {
                // Identify is toggled when the command is Lift or Tilt, or when identify is
                // already Started. If identify is running, it is stopped before the level command,
                // so editing a level ends an active identify. A Lift or Tilt command on a zone
                // that is not identifying starts identify.
                if ((assignmentCommandType == AssignmentCommandType.Lift) || (assignmentCommandType == AssignmentCommandType.Tilt) ||
                    (zoneModelView.Identify == DeviceComponentIdentifyEnum.Started))
                {
                    // Lift and Tilt match none of the control-type branches below. For those
                    // commands the identify toggle is the only request, and control types in the
                    // default branch are reset to None.
                    ZoneIdentifyCommand(zoneModelView);
                }
                // Each control type acts only on its own command types plus GoToLevel. Any other
                // command sends nothing and leaves the zone NotResponding, while control types not
                // listed are reset to None.
                switch (zoneModelView.ControlType)
                {
                    case ControlType.RELAY:
                    case ControlType.RelayRGBE:
                        if ((assignmentCommandType == AssignmentCommandType.SwitchedLevel) || (assignmentCommandType == AssignmentCommandType.BluetoothSwitchLevel) ||
                            (assignmentCommandType == AssignmentCommandType.GotoLevel))
                        {
                            // Finds the level parameter whose DisplayValue equals the preset's
                            // Level and sends its DisplayString as the switched level. First
                            // throws when no entry matches.
                            var switchedLevel = presetAssignmentModelView.LevelParameterCollection.First(level => level.DisplayValue == presetAssignmentModelView.Level).DisplayString;
                            // Relays get only a delay, converted to the command's string form. No
                            // fade is sent.
                            ZoneGoToSwitchedLevelCommand(zoneModelView, switchedLevel, DomainObjectUtilities.ConvertFadeOrDelayValue(presetAssignmentModelView.Delay));
                        }
                        break;
                    case ControlType.Dimmer:
                        if ((assignmentCommandType == AssignmentCommandType.Level) || (assignmentCommandType == AssignmentCommandType.GotoLevel))
                        {
                            // Dimmers take the numeric preset level directly, with both fade and
                            // delay converted to strings.
                            var dimmedLevel = presetAssignmentModelView.Level;
                            ZoneGoToDimmedLevelCommand(zoneModelView, dimmedLevel, DomainObjectUtilities.ConvertFadeOrDelayValue(presetAssignmentModelView.Fade),
                                DomainObjectUtilities.ConvertFadeOrDelayValue(presetAssignmentModelView.Delay));
                        }
                        break;
                    case ControlType.Fan1SpeedSwitch:
                        if ((assignmentCommandType == AssignmentCommandType.GotoSpeed) || (assignmentCommandType == AssignmentCommandType.GotoLevel))
                        {
                            var fanSpeedString = presetAssignmentModelView.LevelParameterCollection.First(level => level.DisplayValue == presetAssignmentModelView.Level).DisplayString;
                            // Removes every hyphen and trims only the outer whitespace. Spaces
                            // that stood on either side of an inner hyphen both remain in the sent
                            // string.
                            fanSpeedString = fanSpeedString.Replace("-", string.Empty).Trim();
                            // Fan speed commands carry no fade or delay.
                            ZoneGoToFanSpeedCommand(zoneModelView, fanSpeedString);
                        }
                        break;

                    case ControlType.CCO:
                        if ((assignmentCommandType == AssignmentCommandType.CCOLevel) || (assignmentCommandType == AssignmentCommandType.GotoLevel))
                        {
                            // The CCO level is sent as the description string of the matching
                            // CCOLevel member. GetCCOLevelForCommand does that mapping.
                            var ccoLevel = GetCCOLevelForCommand(presetAssignmentModelView, presetAssignmentModelView.Level);
                            ZoneGoToCCOLevelCommand(zoneModelView, ccoLevel, DomainObjectUtilities.ConvertFadeOrDelayValue(presetAssignmentModelView.Delay));
                        }
                        break;
                    case ControlType.Receptacle:
                        if ((assignmentCommandType == AssignmentCommandType.SwitchedLevel) || (assignmentCommandType == AssignmentCommandType.GotoLevel))
                        {
                            // Receptacles use the display string of the matching level parameter,
                            // the same way relays do, together with a delay.
                            var receptacleLevel = presetAssignmentModelView.LevelParameterCollection.First(level => level.DisplayValue == presetAssignmentModelView.Level).DisplayString;
                            ZoneGoToReceptacleLevelCommand(zoneModelView, receptacleLevel, DomainObjectUtilities.ConvertFadeOrDelayValue(presetAssignmentModelView.Delay));
                        }
                        break;
                    case ControlType.GrafikT:
                        // These zones take only raise, lower and stop moves without a level. Any
                        // other command sends nothing.
                        switch (assignmentCommandType)
                        {
                            case AssignmentCommandType.RaiseLevel:
                                ZoneRaiseCommand(zoneModelView);
                                break;
                            case AssignmentCommandType.LowerLevel:
                                ZoneLowerCommand(zoneModelView);
                                break;
                            case AssignmentCommandType.Stop:
                                ZoneStopCommand(zoneModelView);
                                break;
                        }
                        break;
                    default:
                        // Control types without a real-time command clear the NotResponding mark
                        // set above.
                        zoneModelView.CurrentRealTimeStatus = RealTimeStatus.None;
                        break;

                }
            }
        }

        /// <summary>
        /// Updates level in real time via Leap for zone level.
        /// </summary>
        /// <param name="zoneModelView">The zone modelview.</param>
        /// <param name="assignmentCommandType">Type of the assignment command.</param>
        /// <param name="level">The level.</param>
        public static void UpdateLevelInRealTimeForZoneLevel(ZoneModelView zoneModelView, AssignmentCommandType assignmentCommandType, int level)
        {
            // The direct level path reads fade, delay and the level lookup table from the zone's
            // associated preset assignment. Unlike the preset path, it does not check IsActivated,
            // does not toggle identify and does not set NotResponding up front. Each sender sets
            // NotResponding only once it has found a processor.
            PresetAssignmentModelView presetAssignmentModelView = zoneModelView.AssociatedPresetAssignmentModelView;
            switch (zoneModelView.ControlType)
            {
                case ControlType.RELAY:
                case ControlType.RelayRGBE:
                    if ((assignmentCommandType == AssignmentCommandType.SwitchedLevel) || (assignmentCommandType == AssignmentCommandType.BluetoothSwitchLevel) ||
                        (assignmentCommandType == AssignmentCommandType.GotoLevel))
                    {
                        // The level argument is the DisplayValue key in the preset's level table.
                        // First throws if the table has no such key.
                        var switchedLevel = presetAssignmentModelView.LevelParameterCollection.First(levelParam => levelParam.DisplayValue == level).DisplayString;
                        ZoneGoToSwitchedLevelCommand(zoneModelView, switchedLevel, DomainObjectUtilities.ConvertFadeOrDelayValue(presetAssignmentModelView.Delay));
                    }
                    break;
                case ControlType.Dimmer:
                    if ((assignmentCommandType == AssignmentCommandType.Level) || (assignmentCommandType == AssignmentCommandType.GotoLevel))
                    {
                        // The integer level is widened to the float the dimmed level command
                        // takes. Fade and delay still come from the associated preset.
                        ZoneGoToDimmedLevelCommand(zoneModelView, level, DomainObjectUtilities.ConvertFadeOrDelayValue(presetAssignmentModelView.Fade),
                            DomainObjectUtilities.ConvertFadeOrDelayValue(presetAssignmentModelView.Delay));
                    }
                    break;
                case ControlType.Fan1SpeedSwitch:
                    if ((assignmentCommandType == AssignmentCommandType.GotoSpeed) || (assignmentCommandType == AssignmentCommandType.GotoLevel))
                    {
                        // Same hyphen removal and outer trim as the preset path, so both paths
                        // send the same fan speed string for the same level.
                        var fanSpeedString = presetAssignmentModelView.LevelParameterCollection.First(levelParam => levelParam.DisplayValue == level).DisplayString;
                        fanSpeedString = fanSpeedString.Replace("-", string.Empty).Trim();
                        ZoneGoToFanSpeedCommand(zoneModelView, fanSpeedString);
                    }
                    break;

                case ControlType.CCO:
                    if ((assignmentCommandType == AssignmentCommandType.CCOLevel) || (assignmentCommandType == AssignmentCommandType.GotoLevel))
                    {
                        // The level is mapped through the preset's table to a CCOLevel description
                        // string.
                        var ccoLevel = GetCCOLevelForCommand(presetAssignmentModelView, level);
                        ZoneGoToCCOLevelCommand(zoneModelView, ccoLevel, DomainObjectUtilities.ConvertFadeOrDelayValue(presetAssignmentModelView.Delay));
                    }
                    break;
                case ControlType.Receptacle:
                    if ((assignmentCommandType == AssignmentCommandType.SwitchedLevel) || (assignmentCommandType == AssignmentCommandType.GotoLevel))
                    {
                        // Receptacle levels are resolved through the same display-value table as
                        // relays.
                        var receptacleLevel = presetAssignmentModelView.LevelParameterCollection.First(levelParam => levelParam.DisplayValue == level).DisplayString;
                        ZoneGoToReceptacleLevelCommand(zoneModelView, receptacleLevel, DomainObjectUtilities.ConvertFadeOrDelayValue(presetAssignmentModelView.Delay));
                    }
                    break;

                case ControlType.GrafikT:
                    // Only raise, lower and stop are sent. Other commands leave the status as it
                    // was.
                    switch (assignmentCommandType)
                    {
                        case AssignmentCommandType.RaiseLevel:
                            ZoneRaiseCommand(zoneModelView);
                            break;
                        case AssignmentCommandType.LowerLevel:
                            ZoneLowerCommand(zoneModelView);
                            break;
                        case AssignmentCommandType.Stop:
                            ZoneStopCommand(zoneModelView);
                            break;
                    }
                    break;
                default:
                    // Unsupported control types reset the status to None.
                    zoneModelView.CurrentRealTimeStatus = RealTimeStatus.None;
                    break;
            }
        }


        /// <summary>
        /// Updates level in real time via Leap for shade zone.
        /// </summary>
        /// <param name="shadeZoneModelView">The shade zone modelview.</param>
        /// <param name="assignmentCommandType">Type of the assignment command.</param>
        /// <param name="presetAssignmentModelView">The preset assignment modelview.</param>
        public static void UpdateLevelInRealTimeForShadeZone(ShadeZoneModelView shadeZoneModelView, AssignmentCommandType assignmentCommandType, PresetAssignmentModelView presetAssignmentModelView)
        {
            // Lift and tilt are whole numbers after the division by 100 below. The command methods
            // then widen them to double.
            var liftParameterValue = 0;
            var tiltParameterValue = 0;
            string delay;
            // Only LevelWithTilt and BlindsAll are handled. Any other command type sends nothing
            // and leaves the status unchanged.
            switch (assignmentCommandType)
            {
                case AssignmentCommandType.LevelWithTilt:
                    // The delay comes from the parameter matching the zone's delay parameter type
                    // and is converted to the command's delay string. SingleOrDefault throws if
                    // several parameters share that type.
                    delay = DomainObjectUtilities.ConvertFadeOrDelayValue(presetAssignmentModelView.PresetAssignment
                        .ObservableAssignmentCommandParameters
                        .SingleOrDefault(p => p.ParameterType == shadeZoneModelView.DelayCommandParameterType)
                        .ParameterValue);
                    // Integer division by 100 drops the remainder. For example, a stored 7550
                    // becomes a lift of 75, and 7599 also becomes 75.
                    liftParameterValue = presetAssignmentModelView.PresetAssignment
                        .ObservableAssignmentCommandParameters
                        .SingleOrDefault(p => p.ParameterType == shadeZoneModelView.LevelCommandParameterType)
                        .ParameterValue / 100;
                    // GoToLevel chooses a lift or tilt command from the control type and sends
                    // this single value to whichever is chosen.
                    GoToLevel(shadeZoneModelView, liftParameterValue, delay);
                    break;
                case AssignmentCommandType.BlindsAll:
                    delay = DomainObjectUtilities.ConvertFadeOrDelayValue(presetAssignmentModelView.PresetAssignment
                        .ObservableAssignmentCommandParameters
                        .SingleOrDefault(p => p.ParameterType == shadeZoneModelView.DelayCommandParameterType)
                        .ParameterValue);

                    liftParameterValue = presetAssignmentModelView.PresetAssignment
                        .ObservableAssignmentCommandParameters
                        .SingleOrDefault(p => p.ParameterType == shadeZoneModelView.LevelCommandParameterType)
                        .ParameterValue/100;
                    // Tilt is read from the blinds tilt parameter and divided by 100 the same way.
                    // A stored 4000 becomes 40.
                    tiltParameterValue = presetAssignmentModelView.PresetAssignment
                        .ObservableAssignmentCommandParameters
                        .SingleOrDefault(p => p.ParameterType == shadeZoneModelView.BlindsTiltCommandParameterType)
                        .ParameterValue / 100;
                    // Blinds receive lift and tilt together in one command with a shared delay.
                    GoToShadeZoneLevelWithTiltCommand(shadeZoneModelView, liftParameterValue, tiltParameterValue, delay);
                    break;
            }
        }

        /// <summary>
        /// This method returns CCO level for given presetLevel
        /// </summary>
        /// <param name="presetAssignmentModelView"></param>
        /// <param name="presetLevel"></param>
        /// <returns></returns>
        private static string GetCCOLevelForCommand(PresetAssignmentModelView presetAssignmentModelView, int presetLevel)
        {
            // Parses the DisplayString of the table entry whose DisplayValue equals presetLevel as
            // a CCOLevel member name. First throws if no entry matches.
            CCOLevel setValue;
            // The TryParse result is not checked. If the string names no member, setValue keeps
            // the enum's default value.
            Enum.TryParse(presetAssignmentModelView.LevelParameterCollection.First(
                    level => level.DisplayValue == presetLevel).DisplayString,
                out setValue);
            // Returns the member's description string, not its name. This is the form
            // GoToCCOLevelCommand receives.
            return setValue.ToDescriptionString();
        }

        #region Shadegroup Methods

        /// <summary>
        /// Sends one of four moves from the command type and a selector: 1 means lift and 2 means
        /// tilt. Any other selector leaves response null, so ProcessResponse changes nothing.
        /// </summary>
        private static void RaiseLowerLiftTilt(ShadeGroupModelView shadeGroupModelView, AssignmentCommandType assignmentCommandType, int level)
        {
            // The processor is looked up once and shared by whichever request is sent.
            var processor = GetControllingProcessorForShadeGroup(shadeGroupModelView);
            ShadeRequestResponse response = null;
            switch (assignmentCommandType)
            {
                case AssignmentCommandType.RaiseLift:
                    // Selector 1 raises the lift. The tilt branch below handles selector 2.
                    if (level == 1)
                    {
                        response = new ShadeRequestHandler().RaiseLiftCommand(processor, shadeGroupModelView.Id);
                    }
                    else if (level == 2)
                    {
                        response = new ShadeRequestHandler().RaiseTiltCommand(processor, shadeGroupModelView.Id);
                    }
                    break;
                case AssignmentCommandType.LowerLift:
                    // The same 1/2 selector as the raise branch, mapped to the lower lift and
                    // lower tilt requests.
                    if (level == 1)
                    {
                        response = new ShadeRequestHandler().LowerLiftCommand(processor, shadeGroupModelView.Id);
                    }
                    else if (level == 2)
                    {
                        response = new ShadeRequestHandler().LowerTiltCommand(processor, shadeGroupModelView.Id);
                    }
                    break;
            }
            // A valid reply marks the group Responding. A null or invalid reply leaves the status
            // set by the caller.
            ProcessResponse(response, shadeGroupModelView);
        }

        /// <summary>
        /// Raise, Lower and Stop each take the same three steps: find the group's processor, send
        /// one request with the group Id, and pass the reply to ProcessResponse.
        /// </summary>
        private static void Raise(ShadeGroupModelView shadeGroupModelView)
        {
            var processor = GetControllingProcessorForShadeGroup(shadeGroupModelView);
            var response = new ShadeRequestHandler().RaiseCommand(processor, shadeGroupModelView.Id);
            ProcessResponse(response, shadeGroupModelView);
        }

        private static void Lower(ShadeGroupModelView shadeGroupModelView)
        {
            var processor = GetControllingProcessorForShadeGroup(shadeGroupModelView);
            var response = new ShadeRequestHandler().LowerCommand(processor, shadeGroupModelView.Id);
            ProcessResponse(response, shadeGroupModelView);
        }

        private static void Stop(ShadeGroupModelView shadeGroupModelView)
        {
            var processor = GetControllingProcessorForShadeGroup(shadeGroupModelView);
            var response = new ShadeRequestHandler().StopCommand(processor, shadeGroupModelView.Id);
            ProcessResponse(response, shadeGroupModelView);
        }
        #endregion

        #region ChromaZone Methods

        /// <summary>
        /// This method gets the values for GoToLoadState
        /// </summary>
        /// <param name="chromaZoneModelView"></param>
        /// <param name="presetAssignmentModelView"></param>
        /// <returns></returns>
        private static TuningLevelArgs GetTuningLevelParametersforGoToLoadState(ChromaZoneModelView chromaZoneModelView, PresetAssignmentModelView presetAssignmentModelView)
        {
            // Builds arguments for GoToLoadState. A colour swatch chosen in the preset takes
            // priority over the preset's own chromaticity, vibrancy and Kelvin values.
            var tuningLevelArgs = new TuningLevelArgs();
            ColorSwatchTemplate colorSwatchTemplate = null;
            // ZoneId is set first, so even the early return below names the zone.
            tuningLevelArgs.ZoneId = chromaZoneModelView.Id;
            // The level comes from the first parameter matching the zone's level parameter type
            // and is converted by GetParameterValue.
            tuningLevelArgs.Level = DomainObjectUtilities.GetParameterValue(presetAssignmentModelView.PresetAssignment
                .ObservableAssignmentCommandParameters
                .FirstOrDefault(p => p.ParameterType == chromaZoneModelView.LevelCommandParameterType).ParameterValue);

            // A level that is present and equal to zero returns at once with only ZoneId and Level
            // set. Colour, fade and delay stay unset in that case.
            if (tuningLevelArgs.Level.HasValue && tuningLevelArgs.Level.Equals(0d))
            {
                return tuningLevelArgs;
            }

            // First throws when the preset has no ColorSetSelect parameter. The converted value
            // may be null, which means no swatch is selected.
            int? colorSetSelected = DomainObjectUtilities.GetParameterValue(presetAssignmentModelView.PresetAssignment
                .ObservableAssignmentCommandParameters
                .First(acp => acp.ParameterType == AssignmentCommandParameterType.ColorSetSelect).ParameterValue);
            // The nullable int is widened to double? and later cast to uint for the swatch lookup.
            // For example, 12 becomes 12.0 and then 12u.
            double? colorPresetId = colorSetSelected;

            // Without a selected colour set, colorSwatchTemplate stays null and the preset's own
            // colour parameters are used below.
            if (colorPresetId != null)
            {
                colorSwatchTemplate = ColorSwatchTemplate.Fetch((uint)(double)colorPresetId);
            }


            // The delay is kept nullable so that an absent value produces a null DelayTime instead
            // of a converted zero.
            int? delayTime = DomainObjectUtilities.GetParameterValue(presetAssignmentModelView.PresetAssignment
                .ObservableAssignmentCommandParameters
                .First(acp => acp.ParameterType == AssignmentCommandParameterType.Delay).ParameterValue);

            // Only a present delay is converted to the delay string. Otherwise DelayTime is null.
            tuningLevelArgs.DelayTime = delayTime != null ? DomainObjectUtilities.ConvertFadeOrDelayValue(Convert.ToInt32(delayTime)) : null;

            // Fade has no null branch and is always converted from the Fade parameter. First
            // throws if that parameter is missing.
            tuningLevelArgs.FadeTime = DomainObjectUtilities.ConvertFadeOrDelayValue(presetAssignmentModelView.PresetAssignment
                .ObservableAssignmentCommandParameters
                .First(acp => acp.ParameterType == AssignmentCommandParameterType.Fade).ParameterValue);

            tuningLevelArgs.Kelvin = presetAssignmentModelView.PresetAssignment
                .ObservableAssignmentCommandParameters
                .First(acp => acp.ParameterType == AssignmentCommandParameterType.TempKelvin).ParameterValue;


            // Both coordinates must end up non-null for chromaticity to be sent. See the check
            // after the branches.
            int? cieX = null;
            int? cieY = null;
            // With a swatch, chromaticity, vibrancy and Kelvin come from the template. The CIE
            // coordinates are converted to database-friendly parameter values, so both sources
            // pass through the same final ConvertFromAssignmentCommandParameterValueToCIE step.
            if (colorSwatchTemplate != null)
            {
                cieX = DomainObjectUtilities.GetParameterValue(
                Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.Utilities.GetCIE1931DatabaseFriendlyValue(colorSwatchTemplate.CIE1931X));
                cieY = DomainObjectUtilities.GetParameterValue(
                    Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.Utilities.GetCIE1931DatabaseFriendlyValue(colorSwatchTemplate.CIE1931Y));
                tuningLevelArgs.Vibrancy = DomainObjectUtilities.GetParameterValue(colorSwatchTemplate.Vibrancy);
                tuningLevelArgs.Kelvin = DomainObjectUtilities.GetParameterValue(colorSwatchTemplate.CCTColor);
            }
            else
            {
                // For white-tune smart lamps this block is skipped. cieX and cieY stay null, so no
                // chromaticity is sent and only Kelvin, level, fade and delay describe the state.
                if (!chromaZoneModelView.ControlType.IsWhiteTuneSmartLamp())
                {
                    // The preset's ColorDeltaX and ColorDeltaY parameters supply the coordinates
                    // in parameter-value form. They are converted to CIE values only after both
                    // are known.
                    cieX = DomainObjectUtilities.GetParameterValue(presetAssignmentModelView.PresetAssignment
                 .ObservableAssignmentCommandParameters
                 .First(acp => acp.ParameterType == AssignmentCommandParameterType.ColorDeltaX).ParameterValue);

                    cieY = DomainObjectUtilities.GetParameterValue(presetAssignmentModelView.PresetAssignment
                                        .ObservableAssignmentCommandParameters
                                        .First(acp => acp.ParameterType == AssignmentCommandParameterType.ColorDeltaY).ParameterValue);

                    // The colour fade curve is sent only for control types that take chromaticity,
                    // not for white-tune smart lamps.
                    tuningLevelArgs.Curve = DomainObjectUtilities.GetParameterValue(presetAssignmentModelView.PresetAssignment
                                        .ObservableAssignmentCommandParameters
                                        .First(acp => acp.ParameterType == AssignmentCommandParameterType.ColorFadeTimeCurve).ParameterValue);
                    // Vibrancy and its auto state are filled only when the control type supports
                    // vibrancy programming. Otherwise both stay unset.
                    if (chromaZoneModelView.ControlType.SupportsVibrancyProgramming())
                    {
                        tuningLevelArgs.Vibrancy = DomainObjectUtilities.GetParameterValue(presetAssignmentModelView.PresetAssignment
                                        .ObservableAssignmentCommandParameters
                                        .First(acp => acp.ParameterType == AssignmentCommandParameterType.Vibrancy).ParameterValue);

                        // Any VibrancyState value above zero gives Enabled. Zero or a negative
                        // value gives Disabled.
                        tuningLevelArgs.AutoVibrancy = (presetAssignmentModelView.PresetAssignment
                                        .ObservableAssignmentCommandParameters
                                        .First(acp => acp.ParameterType == AssignmentCommandParameterType.VibrancyState).ParameterValue) > 0 ? Enabled : Disabled;
                    }
                }
                // Without a swatch, Kelvin always comes from the preset's TempKelvin parameter,
                // converted by GetParameterValue, for every control type.
                tuningLevelArgs.Kelvin = DomainObjectUtilities.GetParameterValue(presetAssignmentModelView.PresetAssignment
                            .ObservableAssignmentCommandParameters
                            .First(acp => acp.ParameterType == AssignmentCommandParameterType.TempKelvin).ParameterValue);

            }
            // Chromaticity is set only when both coordinates exist. With only one of them, neither
            // ChromacityX nor ChromacityY is filled.
            if (cieX != null && cieY != null)
            {
                tuningLevelArgs.ChromacityX = Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.Utilities.ConvertFromAssignmentCommandParameterValueToCIE(Convert.ToInt32(cieX));
                tuningLevelArgs.ChromacityY = Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.Utilities.ConvertFromAssignmentCommandParameterValueToCIE(Convert.ToInt32(cieY));
            }
            return tuningLevelArgs;
        }

        /// <summary>
        /// This method gets the values for GoToGreenTrim
        /// </summary>
        /// <param name="chromaZoneModelView"></param>
        /// <param name="presetAssignmentModelView"></param>
        /// <returns></returns>
        private static TuningLevelArgs GetTuningLevelParametersforGoToGreenTrim(ChromaZoneModelView chromaZoneModelView, PresetAssignmentModelView presetAssignmentModelView)
        {
            // Green trim needs only level, fade and delay. Colour, Kelvin and vibrancy stay unset.
            var tuningLevelArgs = new TuningLevelArgs();
            // FirstOrDefault picks the first parameter of the zone's level type even if several
            // exist.
            int? levelparameter = DomainObjectUtilities.GetParameterValue(presetAssignmentModelView.PresetAssignment
                .ObservableAssignmentCommandParameters
                .FirstOrDefault(p => p.ParameterType == chromaZoneModelView.LevelCommandParameterType).ParameterValue);

            tuningLevelArgs.ZoneId = chromaZoneModelView.Id;
            tuningLevelArgs.Level = levelparameter;

            tuningLevelArgs.FadeTime = DomainObjectUtilities.ConvertFadeOrDelayValue(presetAssignmentModelView.PresetAssignment
                .ObservableAssignmentCommandParameters
                .First(acp => acp.ParameterType == AssignmentCommandParameterType.Fade).ParameterValue);

            // The delay is always the string "0" for green trim, whatever delay the preset holds.
            tuningLevelArgs.DelayTime = "0";

            return tuningLevelArgs;
        }

        /// <summary>
        /// This method updates Level of chroma zone in realtime
        /// </summary>
        /// <param name="chromaZoneModelView"></param>
        /// <param name="tuningLevelArgs"></param>
        private static void UpdateLevelInRealTimeForChromaZone(ChromaZoneModelView chromaZoneModelView, TuningLevelArgs tuningLevelArgs)
        {
            // Control types that pass this check get the spectrum command. All others get the
            // white tuning command, which finds its processor through the emitter instead.
            if (chromaZoneModelView.ControlType.IsOblaniaOrColorSmartLamp())
            {
                ChromaZoneGoToSpectrumTuningLevelCommand(chromaZoneModelView, tuningLevelArgs);
            }
            else
            {
                ChromaZoneGoToWhiteTuningLevelCommand(chromaZoneModelView, tuningLevelArgs);
            }
        }

        /// <summary>
        /// Performs GoTospectrumTunigLevel command
        /// </summary>
        /// <param name="chromaZoneModelView"></param>
        /// <param name="tuningLevelArgs"></param>
        private static void ChromaZoneGoToSpectrumTuningLevelCommand(ChromaZoneModelView chromaZoneModelView, TuningLevelArgs tuningLevelArgs)
        {
            // The spectrum path takes the processor directly from the zone's
            // ControllingProcessorModelView property.
            var controllingProcessor = chromaZoneModelView.ControllingProcessorModelView;
            if (controllingProcessor != null)
            {
                // The zone is marked NotResponding only once a processor exists. With no processor
                // the status is left as it was and only a log line is written.
                chromaZoneModelView.CurrentRealTimeStatus = RealTimeStatus.NotResponding;
                Log.LogInformation("Sending ChromaZoneGoToSpectrumTuningLevelCommand Command for ChromaZone id {ChromaZoneId}", chromaZoneModelView.Id);
                var response = new ZoneRequestHandler().GoToSpectrumTuningLevelCommand(controllingProcessor, tuningLevelArgs);
                // A valid reply marks the zone Responding. Any other reply leaves it
                // NotResponding.
                ProcessResponse(response, chromaZoneModelView);
            }
            else
            {
                Log.LogInformation("Command ChromaZoneGoToSpectrumTuningLevelCommand is not sent, as controlling processor is null");
            }
        }

        /// <summary>
        /// Performs GotoWhiteLevelCommand
        /// </summary>
        /// <param name="chromaZoneModelView"></param>
        /// <param name="tuningLevelArgs"></param>
        private static void ChromaZoneGoToWhiteTuningLevelCommand(ChromaZoneModelView chromaZoneModelView, TuningLevelArgs tuningLevelArgs)
        {
            // The white tuning path reaches its processor through the first associated emitter's
            // controller, not through the zone's own processor property.
            var controllingProcessor = GetControllingProcessorforWhiteTuneChromaZone(chromaZoneModelView);
            if (controllingProcessor != null)
            {
                // As in the spectrum path, NotResponding is set only after a processor is found,
                // and only a valid reply marks the zone Responding.
                chromaZoneModelView.CurrentRealTimeStatus = RealTimeStatus.NotResponding;
                Log.LogInformation("Sending ChromaZoneGoToWhiteTuningLevelCommand Command for ChromaZone id {ChromaZoneId}", chromaZoneModelView.Id);
                var response = new ZoneRequestHandler().GoToWhiteTuningLevelCommand(controllingProcessor, tuningLevelArgs);
                ProcessResponse(response, chromaZoneModelView);
            }
            else
            {
                Log.LogInformation("Command ChromaZoneGoToWhiteTuningLevelCommand is not sent, as controlling processor is null");
            }
        }
        #endregion

        #region Common Methods

        /// <summary>
        /// this method returns controlling processor for shade group
        /// </summary>
        /// <param name="shadeGroupModelView"></param>
        private static ProcessorModelView GetControllingProcessorForShadeGroup(ShadeGroupModelView shadeGroupModelView)
        {
            // Stays null when no associated zone has a complete chain to a processor.
            ProcessorModelView processor = null;
            // Walks zone, assigned fixture, switch leg, assigned controller, device and
            // controlling processor. It uses the first zone where every link is non-null, so zones
            // without a full assignment are skipped instead of throwing.
            var shadeZone = shadeGroupModelView.AssociatedZoneModelViewCollection.FirstOrDefault(shadeZoneModelView => shadeZoneModelView != null
            && shadeZoneModelView.AssignedFixtureModelView != null && shadeZoneModelView.AssignedFixtureModelView.AssignedSwitchLegModelView != null
            && shadeZoneModelView.AssignedFixtureModelView.AssignedSwitchLegModelView.SwitchLegControllerAssignedTo != null &&
            shadeZoneModelView.AssignedFixtureModelView.AssignedSwitchLegModelView.SwitchLegControllerAssignedTo.DeviceModelView != null &&
            shadeZoneModelView.AssignedFixtureModelView.AssignedSwitchLegModelView.SwitchLegControllerAssignedTo.DeviceModelView.ControllingProcessor != null);
            if (shadeZone != null)
            {
                processor = shadeZone.AssignedFixtureModelView.AssignedSwitchLegModelView.SwitchLegControllerAssignedTo.DeviceModelView.ControllingProcessor;
            }
            return processor;
        }

        /// <summary>
        /// this method returns controlling processor
        /// </summary>
        /// <param name="shadeZoneModelView"></param>
        private static ProcessorModelView GetControllingProcessor(ShadeZoneModelView shadeZoneModelView)
        {
            // Returns null when any link from fixture to controlling processor is missing.
            ProcessorModelView processor = null;

            // Checks the same chain as the shade group lookup, but for a single shade zone:
            // fixture, switch leg, controller, device, processor.
            if (shadeZoneModelView.AssignedFixtureModelView != null && shadeZoneModelView.AssignedFixtureModelView.AssignedSwitchLegModelView != null
            && shadeZoneModelView.AssignedFixtureModelView.AssignedSwitchLegModelView.SwitchLegControllerAssignedTo != null &&
            shadeZoneModelView.AssignedFixtureModelView.AssignedSwitchLegModelView.SwitchLegControllerAssignedTo.DeviceModelView != null &&
            shadeZoneModelView.AssignedFixtureModelView.AssignedSwitchLegModelView.SwitchLegControllerAssignedTo.DeviceModelView.ControllingProcessor != null)
            {
                processor = shadeZoneModelView.AssignedFixtureModelView.AssignedSwitchLegModelView.SwitchLegControllerAssignedTo.DeviceModelView.ControllingProcessor;
            }
            return processor;
        }

        /// <summary>
        /// this method returns controlling processor for ChromaZone
        /// </summary>
        /// <param name="chromaZoneModelView"></param>
        private static ProcessorModelView GetControllingProcessorforWhiteTuneChromaZone(ChromaZoneModelView chromaZoneModelView)
        {
            ProcessorModelView processor = null;
            // Only the first associated zonable is examined. If it is not an EmitterModelView, the
            // cast gives null and the method returns null.
            EmitterModelView emitterModelView = chromaZoneModelView.AssociatedZonableModelViewCollection.FirstOrDefault() as EmitterModelView;
            // The null-conditional chain gives null when the emitter has no controller. The
            // as-cast gives null when the communications master device does not implement
            // IControllable.
            var emitterController = emitterModelView?.EmitterControllerModelView?.CommunicationsMasterDevice as IControllable;

            if (emitterController != null)
                processor = emitterController.ControllingProcessor;
            return processor;
        }
        #endregion

        #region Zone Method


        /// <summary>
        /// The zone senders below share one pattern: take the first of the zone's controlling
        /// processors, mark the zone NotResponding, log, send one request with the zone Id, and let
        /// ProcessResponse mark it Responding on a valid reply.
        /// </summary>
        private static void ZoneGoToSwitchedLevelCommand(ZoneModelView zoneModelView, string switchedLevel, string delayTime)
        {
            // With no controlling processor, FirstOrDefault gives null and nothing is sent. The
            // status is then whatever the caller left.
            var controllingProcessor = zoneModelView.GetControllingProcessors().FirstOrDefault();
            if (controllingProcessor != null)
            {
                zoneModelView.CurrentRealTimeStatus = RealTimeStatus.NotResponding;
                Log.LogInformation("Sending GoToSwitchedLevel Command for Zone id {ZoneId} with SwitchedLevelValue {SwitchedLevel}", zoneModelView.Id, switchedLevel);

                var response = new ZoneRequestHandler().GoToSwitchedLevelCommand(controllingProcessor, zoneModelView.Id, switchedLevel, delayTime);
                ProcessResponse(response, zoneModelView);
            }
            else
            {
                Log.LogInformation("Command GoToSwitchedLevel is not sent as controlling processor is null");
            }
        }

        /// <summary>
        /// The level is a float so that the integer levels from both zone entry points can be
        /// passed without a cast.
        /// </summary>
        private static void ZoneGoToDimmedLevelCommand(ZoneModelView zoneModelView, float dimmedLevel, string fadeTime, string delayTime)
        {
            var controllingProcessor = zoneModelView.GetControllingProcessors().FirstOrDefault();
            if (controllingProcessor != null)
            {
                zoneModelView.CurrentRealTimeStatus = RealTimeStatus.NotResponding;
                Log.LogInformation("Sending GoToDimmedLevel Command for Zone id {ZoneId} with SwitchedLevelValue {DimmedLevel}", zoneModelView.Id, dimmedLevel);

                var response = new ZoneRequestHandler().GoToDimmedLevelCommand(controllingProcessor, zoneModelView.Id, dimmedLevel, fadeTime, delayTime);
                ProcessResponse(response, zoneModelView);
            }
            else
            {
                Log.LogInformation("Command GoToDimmedLevel is not sent as controlling processor is null");
            }
        }

        /// <summary>
        /// Sends the already cleaned fan speed string. No fade or delay is part of this request.
        /// </summary>
        private static void ZoneGoToFanSpeedCommand(ZoneModelView zoneModelView, string fanSpeed)
        {
            var controllingProcessor = zoneModelView.GetControllingProcessors().FirstOrDefault();
            if (controllingProcessor != null)
            {
                zoneModelView.CurrentRealTimeStatus = RealTimeStatus.NotResponding;
                Log.LogInformation("Sending GoToFanSpeed Command for Zone id {ZoneId} with FanSpeedValue {FanSpeed}", zoneModelView.Id, fanSpeed);

                var response = new ZoneRequestHandler().GoToFanSpeedCommand(controllingProcessor, zoneModelView.Id, fanSpeed);
                ProcessResponse(response, zoneModelView);
            }
            else
            {
                Log.LogInformation("Command GoToFanSpeed is not sent as controlling processor is null");
            }
        }

        /// <summary>
        /// The CCO level arrives as a CCOLevel description string and is sent together with the
        /// delay.
        /// </summary>
        private static void ZoneGoToCCOLevelCommand(ZoneModelView zoneModelView, string ccoLevel, string delayTime)
        {
            var controllingProcessor = zoneModelView.GetControllingProcessors().FirstOrDefault();
            if (controllingProcessor != null)
            {
                zoneModelView.CurrentRealTimeStatus = RealTimeStatus.NotResponding;
                Log.LogInformation("Sending GoToCCOLevelCommand for Zone id {ZoneId} with CCoLevelValue {CCOLevel}", zoneModelView.Id, ccoLevel);

                var response = new ZoneRequestHandler().GoToCCOLevelCommand(controllingProcessor, zoneModelView.Id, ccoLevel, delayTime);
                ProcessResponse(response, zoneModelView);
            }
            else
            {
                Log.LogInformation("Command GoToCCOLevel is not sent as controlling processor is null");
            }
        }

        /// <summary>
        /// The receptacle level is the display string of the matching preset level entry.
        /// </summary>
        private static void ZoneGoToReceptacleLevelCommand(ZoneModelView zoneModelView, string receptacleLevel, string delayTime)
        {
            var controllingProcessor = zoneModelView.GetControllingProcessors().FirstOrDefault();
            if (controllingProcessor != null)
            {
                zoneModelView.CurrentRealTimeStatus = RealTimeStatus.NotResponding;
                Log.LogInformation("Sending GoToReceptacleLevel Command for Zone id {ZoneId} with SwitchedLevelValue {ReceptacleLevel}", zoneModelView.Id, receptacleLevel);

                var response = new ZoneRequestHandler().GoToReceptacleLevelCommand(controllingProcessor, zoneModelView.Id, receptacleLevel, delayTime);
                ProcessResponse(response, zoneModelView);
            }
            else
            {
                Log.LogInformation("Command GoToReceptacleLevel is not sent as controlling processor is null");
            }
        }
        /// <summary>
        /// Raise, lower and stop carry only the zone Id and no level or timing.
        /// </summary>
        private static void ZoneRaiseCommand(ZoneModelView zoneModelView)
        {
            var controllingProcessor = zoneModelView.GetControllingProcessors().FirstOrDefault();
            if (controllingProcessor != null)
            {
                zoneModelView.CurrentRealTimeStatus = RealTimeStatus.NotResponding;
                Log.LogInformation("Sending Raise Command for Zone id {ZoneId}", zoneModelView.Id);

                var response = new ZoneRequestHandler().RaiseCommand(controllingProcessor, zoneModelView.Id);
                ProcessResponse(response, zoneModelView);
            }
            else
            {
                Log.LogInformation("Command Raise is not sent as controlling processor is null");
            }
        }
        private static void ZoneLowerCommand(ZoneModelView zoneModelView)
        {
            var controllingProcessor = zoneModelView.GetControllingProcessors().FirstOrDefault();
            if (controllingProcessor != null)
            {
                zoneModelView.CurrentRealTimeStatus = RealTimeStatus.NotResponding;
                Log.LogInformation("Sending Lower Command for Zone id {ZoneId}", zoneModelView.Id);

                var response = new ZoneRequestHandler().LowerCommand(controllingProcessor, zoneModelView.Id);
                ProcessResponse(response, zoneModelView);
            }
            else
            {
                Log.LogInformation("Command Lower is not sent as controlling processor is null");
            }
        }
        private static void ZoneStopCommand(ZoneModelView zoneModelView)
        {
            var controllingProcessor = zoneModelView.GetControllingProcessors().FirstOrDefault();
            if (controllingProcessor != null)
            {
                zoneModelView.CurrentRealTimeStatus = RealTimeStatus.NotResponding;
                Log.LogInformation("Sending Stop Command for Zone id {ZoneId}", zoneModelView.Id);

                var response = new ZoneRequestHandler().StopCommand(controllingProcessor, zoneModelView.Id);
                ProcessResponse(response, zoneModelView);
            }
            else
            {
                Log.LogInformation("Command Stop is not sent as controlling processor is null");
            }
        }

        /// <summary>
        /// Toggles identify from the zone's current Identify state. NotStarted sends a start
        /// request, and any other state sends a stop request.
        /// </summary>
        private static void ZoneIdentifyCommand(ZoneModelView zoneModelView)
        {
            var controllingProcessor = zoneModelView.GetControllingProcessors().FirstOrDefault();
            if (controllingProcessor != null)
            {
                // A start only sends the request here. Identify becomes Started or NotStarted only
                // when StartIdentify_ResponseReceived runs.
                if (zoneModelView.Identify == DeviceComponentIdentifyEnum.NotStarted)
                {
                    Log.LogInformation("Sending Start Command for Zone id {ZoneId}", zoneModelView.Id);

                    var zoneRequestHandler = new ZoneRequestHandler();
                    // The handler is attached before the request is sent so that a result raised
                    // during StartIdentifyCommand reaches the zone.
                    SubscribeForStartIdentifyResponse(zoneRequestHandler, zoneModelView);
                    // The start request carries the zone Id and the 45-second timeout string.
                    zoneRequestHandler.StartIdentifyCommand(controllingProcessor, zoneModelView.Id, IdentifyTimeOut);
                    UnsubscribeForStartIdentifyResponse(zoneRequestHandler, zoneModelView);
                }
                else
                {
                    // The stop path is synchronous. Identify returns to NotStarted only if the
                    // reply is non-null and valid, and otherwise stays as it was.
                    Log.LogInformation("Sending Stop Command for Zone id {ZoneId}", zoneModelView.Id);
                    var response = new ZoneRequestHandler().StopIdentifyCommand(controllingProcessor, zoneModelView.Id);
                    if (response != null && response.IsValid())
                    {
                        zoneModelView.Identify = DeviceComponentIdentifyEnum.NotStarted;
                    }
                }
            }
            else
            {
                Log.LogInformation("Command Indentify is not sent as controlling processor is null");
            }
        }

        /// <summary>
        /// Wraps the zone in a closure so that the handler's boolean result can be applied to this
        /// zone's Identify state.
        /// </summary>
        private static void SubscribeForStartIdentifyResponse(ZoneRequestHandler zoneRequestHandler, ZoneModelView zoneModelView)
        {
            EventHandler<bool> handler = (sender, e) => { StartIdentify_ResponseReceived(e, zoneModelView); };
            zoneRequestHandler.StartIdentifyResponseRecieved -= handler;
            zoneRequestHandler.StartIdentifyResponseRecieved += handler;
        }

        private static void UnsubscribeForStartIdentifyResponse(ZoneRequestHandler zoneRequestHandler, ZoneModelView zoneModelView)
        {
            EventHandler<bool> handler = (sender, e) => { StartIdentify_ResponseReceived(e, zoneModelView); };
            zoneRequestHandler.StartIdentifyResponseRecieved -= handler;
        }

        /// <summary>
        /// True sets Identify to Started and false sets it to NotStarted. The change is posted to
        /// the WPF application dispatcher at Send priority, so it runs on the dispatcher thread
        /// rather than on the thread that raised the event.
        /// </summary>
        private static void StartIdentify_ResponseReceived(bool response, ZoneModelView zoneModelView)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (response)
                {
                    zoneModelView.Identify = DeviceComponentIdentifyEnum.Started;
                }
                else
                {
                    zoneModelView.Identify = DeviceComponentIdentifyEnum.NotStarted;
                }
            }), System.Windows.Threading.DispatcherPriority.Send);

        }
        #endregion

        /// <summary>
        /// Only upgrades the status and never lowers it. A null or invalid reply leaves whatever
        /// the caller set, usually NotResponding, so a silent load stays marked as not responding.
        /// </summary>
        private static void ProcessResponse(LeapCommandResponse response, AssignableObjectModelViewBase modelView)
        {
            if (response != null && response.IsValid())
            {
                modelView.CurrentRealTimeStatus = RealTimeStatus.Responding;
            }
        }

        #region ShadezoneMethods
        /// <summary>
        /// Lift-only control types get a level command and tilt-only types get a tilt command. Any
        /// other control type sends nothing and the status is not changed.
        /// </summary>
        private static void GoToLevel(ShadeZoneModelView shadeZoneModelView, double lift, string delayTime)
        {
            ControlType controlType = shadeZoneModelView.ControlType;

            // For tilt-only zones, the value read as lift is sent as the tilt level.
            if (controlType.IsLiftOnlyControlType())
            {
                // GotoShadeZoneLevelCommand of ShadeRequestHandler
                GotoShadeZoneLevelCommand(shadeZoneModelView, lift, delayTime);
            }

            else if (controlType.IsTiltOnlyControlType())
            {
                // GotoShadeZoneTiltCommand of ShadeRequestHandler
                GoToShadeZoneTiltCommand(shadeZoneModelView, lift, delayTime);
            }
        }

        /// <summary>
        /// Goes to task shade zone level command.
        /// </summary>
        /// <param name="shadeZoneModelView">The shade zone modelview.</param>
        /// <param name="level">The level.</param>
        private static void GotoShadeZoneLevelCommand(ShadeZoneModelView shadeZoneModelView, double level, string delayTime)
        {
            // Uses the single-zone processor chain. Without a processor, nothing is sent and only
            // a log line is written.
            var controllingProcessor = GetControllingProcessor(shadeZoneModelView);
            if (controllingProcessor != null)
            {
                // NotResponding is set only after a processor is found, so a zone without one
                // keeps its previous status.
                shadeZoneModelView.CurrentRealTimeStatus = RealTimeStatus.NotResponding;
                Log.LogInformation("Sending GoToShadeZoneLevelCommand for shade id {ShadeZoneId} with LevelValue {Level} and delay {DelayTime}",
                    shadeZoneModelView.Id, level, delayTime);

                // The shade zone Id is sent as a string, together with the lift level as a double
                // and the delay string.
                var response = new ShadeRequestHandler().GoToShadeZoneLevelCommand(controllingProcessor, shadeZoneModelView.Id.ToString(), level, delayTime);
                ProcessResponse(response, shadeZoneModelView);
            }
            else
            {
                Log.LogInformation("Command GoToShadeZoneLevelCommand is not sent, as controlling processor is null");
            }
        }

        /// <summary>
        /// Goes to task shade zone tilt command.
        /// </summary>
        /// <param name="shadeZoneModelView">The shade zone modelview.</param>
        /// <param name="level">The level.</param>
        private static void GoToShadeZoneTiltCommand(ShadeZoneModelView shadeZoneModelView, double level, string delayTime)
        {
            // Same processor lookup and status handling as the level command, but the value is
            // sent as a tilt.
            var controllingProcessor = GetControllingProcessor(shadeZoneModelView);
            if (controllingProcessor != null)
            {
                shadeZoneModelView.CurrentRealTimeStatus = RealTimeStatus.NotResponding;
                Log.LogInformation("Sending GoToShadeZoneTiltCommand Command for shade id {ShadeZoneId} with LevelValue {Level} and Delay Time {DelayTime}",
                   shadeZoneModelView.Id, level, delayTime);

                var response = new ShadeRequestHandler().GoToShadeZoneTiltCommand(controllingProcessor, shadeZoneModelView.Id.ToString(), level, delayTime);
                ProcessResponse(response, shadeZoneModelView);
            }
            else
            {
                Log.LogInformation("Command GoToShadeZoneTiltCommand is not sent, as controlling processor is null");
            }
        }


        /// <summary>
        /// Goes to task shade zone level with tilt command.
        /// </summary>
        /// <param name="shadeZoneModelView">The shade zone modelview.</param>
        /// <param name="level">The level.</param>
        /// <param name="tilt">The tilt.</param>
        private static void GoToShadeZoneLevelWithTiltCommand(ShadeZoneModelView shadeZoneModelView, double level, double tilt, string delayTime)
        {
            // Sends lift and tilt in one request, so both move with the same delay.
            var controllingProcessor = GetControllingProcessor(shadeZoneModelView);
            if (controllingProcessor != null)
            {
                shadeZoneModelView.CurrentRealTimeStatus = RealTimeStatus.NotResponding;
                Log.LogInformation("Sending GoToShadeZoneLevelWithTiltCommand Command for shade id {ShadeZoneId} with LevelValue {Level} and tilt {Tilt} and Delay Time {DelayTime}",
                    shadeZoneModelView.Id, level, tilt, delayTime);

                // Both values are whole percentages after the earlier division by 100. For
                // example, stored values of 7500 and 4000 arrive as 75.0 and 40.0.
                var response = new ShadeRequestHandler().GoToShadeZoneLevelWithTiltCommand(controllingProcessor, shadeZoneModelView.Id.ToString(), level, tilt, delayTime);
                ProcessResponse(response, shadeZoneModelView);
            }
            else
            {
                Log.LogInformation("Command GoToShadeZoneLevelWithTiltCommand is not sent, as controlling processor is null");
            }
        }
        #endregion
    }
}
