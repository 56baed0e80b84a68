/*
 * Builds a zone request that moves a zone's white tuning, copying level, fade and delay from the
 * arguments. A Kelvin value is wrapped into WhiteTuningLevel only when one is present; otherwise
 * that field stays null.
 */
using System;

namespace Belridor.Services.Core.LAPFramework
{
    public class GoToWhiteTuningLevelRequest : ZoneLeapCommandRequestBase
    {
        public GoToWhiteTuningLevelRequest(TuningLevelArgs whiteTuningArgs) : base(whiteTuningArgs.ZoneId, CommandTypes.GoToWhiteTuningLevel)
        {
            WhiteTuningLevel whitetuning = null;
            if (whiteTuningArgs.Kelvin != null)
            {
                whitetuning = new WhiteTuningLevel { Kelvin = Convert.ToDouble(whiteTuningArgs.Kelvin) };
            }
            Body = new LeapCommandRequestBody
            {
                Command = new GotoWhiteTuningLevelCommand
                {
                    WhiteTuningLevelParameters = new WhiteTuningLevelParameters
                    {
                        Level = whiteTuningArgs.Level,
                        WhiteTuningLevel = whitetuning,
                        FadeTime = whiteTuningArgs.FadeTime,
                        DelayTime = whiteTuningArgs.DelayTime
                    }
                }
            };
        }
    }
}
