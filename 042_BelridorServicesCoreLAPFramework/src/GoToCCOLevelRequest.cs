/*
 * Builds a zone create request that sets a CCO level, with a delay, through the zone's command
 * processor.
 */
using System;

namespace Belridor.Services.Core.LAPFramework
{
    public class GoToCCOLevelRequest : ZoneLeapCommandRequestBase
    {
        public GoToCCOLevelRequest(uint zoneId, String level, String delayTime)
            : base(zoneId, LeapCommandTypes.GoToCCOLevel)
        {
            // The command type comes from GoToCCOLevelCommand's constructor, and the level and
            // delay strings are copied as given.
            Body = new LeapCommandRequestBody()
            {
                Command = new GoToCCOLevelCommand()
                {
                    CCOLevelParameters = new CCOLevelParameters()
                    {
                        CCOLevel = level,
                        DelayTime = delayTime
                    }
                }
            };
        }
    }
}
