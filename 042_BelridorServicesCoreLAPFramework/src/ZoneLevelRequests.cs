/*
 * Declared nowhere in the first commit; written from their callers (033's ZoneRequestHandler and
 * ShadeRequestHandler): requests on a zone's command processor that set a dimmed, switched,
 * fan-speed or receptacle level, or start raising, lowering or stop. Each carries the command and
 * parameters declared in CCOCommands.cs, as GoToCCOLevelRequest does.
 */
using System;

namespace Belridor.Services.Core.LAPFramework
{
    public class GoToDimmedLevelRequest : ZoneLeapCommandRequestBase
    {
        public GoToDimmedLevelRequest(uint zoneId, float level, String fadeTime, String delayTime)
            : base(zoneId, LeapCommandTypes.GoToDimmedLevel)
        {
            Body = new LeapCommandRequestBody()
            {
                Command = new GoToDimmedLevelCommand()
                {
                    DimmedLevelParameters = new DimmedLevelParameters()
                    {
                        Level = level,
                        FadeTime = fadeTime,
                        DelayTime = delayTime
                    }
                }
            };
        }
    }

    public class GoToSwitchedLevelRequest : ZoneLeapCommandRequestBase
    {
        public GoToSwitchedLevelRequest(uint zoneId, String level, String delayTime)
            : base(zoneId, LeapCommandTypes.GoToSwitchedLevel)
        {
            Body = new LeapCommandRequestBody()
            {
                Command = new GoToSwitchedLevelCommand()
                {
                    SwitchedLevelParameters = new SwitchedLevelParameters()
                    {
                        SwitchedLevel = level,
                        DelayTime = delayTime
                    }
                }
            };
        }
    }

    public class GoToFanSpeedRequest : ZoneLeapCommandRequestBase
    {
        public GoToFanSpeedRequest(uint zoneId, String fanSpeed)
            : base(zoneId, LeapCommandTypes.GoToFanSpeed)
        {
            Body = new LeapCommandRequestBody()
            {
                Command = new GoToFanSpeedCommand()
                {
                    FanSpeedParameters = new FanSpeedParameters()
                    {
                        FanSpeed = fanSpeed
                    }
                }
            };
        }
    }

    public class GoToReceptacleLevelRequest : ZoneLeapCommandRequestBase
    {
        public GoToReceptacleLevelRequest(uint zoneId, String level, String delayTime)
            : base(zoneId, LeapCommandTypes.GoToReceptacleLevel)
        {
            Body = new LeapCommandRequestBody()
            {
                Command = new GoToReceptacleLevelCommand()
                {
                    ReceptacleLevelParameters = new ReceptacleLevelParameters()
                    {
                        ReceptacleLevel = level,
                        DelayTime = delayTime
                    }
                }
            };
        }
    }

    /// <summary>The body holds only the Raise command type.</summary>
    public class RaiseRequest : ZoneLeapCommandRequestBase
    {
        public RaiseRequest(uint zoneId)
            : base(zoneId, LeapCommandTypes.Raise)
        {
        }
    }

    /// <summary>The body holds only the Lower command type.</summary>
    public class LowerRequest : ZoneLeapCommandRequestBase
    {
        public LowerRequest(uint zoneId)
            : base(zoneId, LeapCommandTypes.Lower)
        {
        }
    }

    /// <summary>The body holds only the Stop command type.</summary>
    public class StopRequest : ZoneLeapCommandRequestBase
    {
        public StopRequest(uint zoneId)
            : base(zoneId, LeapCommandTypes.Stop)
        {
        }
    }
}
