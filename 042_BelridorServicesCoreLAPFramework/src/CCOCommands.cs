/*
 * Command and parameter shapes for non-shade loads: CCO, dimmed, fan speed, receptacle and
 * switched levels. Each command's constructor presets its command type, so builders only attach
 * the matching parameters object.
 */
using Newtonsoft.Json;
using System;

namespace Belridor.Services.Core.LAPFramework
{
    public class CCOLevelParameters
    {
        /// <summary>
        /// Held as a string and passed through as given.
        /// </summary>
        public String CCOLevel { get; set; }
        public String DelayTime { get; set; }
    }

    public class DimmedLevelParameters
    {
        /// <summary>
        /// Float level. Fade and delay are optional strings, left unset by the shown builders.
        /// </summary>
        public float Level { get; set; }
        public String FadeTime { get; set; }
        public String DelayTime { get; set; }
    }

    public class FanSpeedParameters
    {
        /// <summary>
        /// Held as a string, with no fixed set of values here.
        /// </summary>
        public String FanSpeed { get; set; }
    }

    /// <summary>
    /// Requests such as GoToCCOLevelRequest rely on this constructor for the command type.
    /// </summary>
    public class GoToCCOLevelCommand : LeapCommand
    {
        public GoToCCOLevelCommand()
        {
            CommandType = LeapCommandTypes.GoToCCOLevel;
        }

        public CCOLevelParameters CCOLevelParameters { get; set; }
    }

    /// <summary>
    /// Separate from GoToDimmedLevelLeapCommand, which has no constructor, so that type needs its
    /// command type set by the caller.
    /// </summary>
    public class GoToDimmedLevelCommand : LeapCommand
    {
        public GoToDimmedLevelCommand()
        {
            CommandType = LeapCommandTypes.GoToDimmedLevel;
        }

        public DimmedLevelParameters DimmedLevelParameters { get; set; }
    }

    public class GoToFanSpeedCommand : LeapCommand
    {
        public GoToFanSpeedCommand()
        {
            CommandType = LeapCommandTypes.GoToFanSpeed;
        }

        public FanSpeedParameters FanSpeedParameters { get; set; }
    }

    public class GoToReceptacleLevelCommand : LeapCommand
    {
        public GoToReceptacleLevelCommand()
        {
            CommandType = LeapCommandTypes.GoToReceptacleLevel;
        }

        public ReceptacleLevelParameters ReceptacleLevelParameters { get; set; }
    }

    public class GoToSwitchedLevelCommand : LeapCommand
    {
        public GoToSwitchedLevelCommand()
        {
            CommandType = LeapCommandTypes.GoToSwitchedLevel;
        }

        public SwitchedLevelParameters SwitchedLevelParameters { get; set; }
    }

    public class ReceptacleLevelParameters
    {
        /// <summary>
        /// String-valued receptacle level, passed through unchanged.
        /// </summary>
        public String ReceptacleLevel { get; set; }
        public String DelayTime { get; set; }
    }

    public class SwitchedLevelParameters
    {
        /// <summary>
        /// String-valued switched level, passed through unchanged.
        /// </summary>
        public String SwitchedLevel { get; set; }
        public String DelayTime { get; set; }
    }
}
