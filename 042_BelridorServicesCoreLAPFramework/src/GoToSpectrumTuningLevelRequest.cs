/*
 * Turns tuning arguments into a zone request that moves a zone's spectrum tuning. Only one colour
 * target is sent, chosen in priority order: Kelvin first, then a curve reference, then an x/y
 * chromaticity pair. If none of these applies, the colour status stays null. Level, vibrancy,
 * auto-vibrancy, fade and delay are copied across unchanged.
 */
using System;

namespace Belridor.Services.Core.LAPFramework
{
    public class GoToSpectrumTuningLevelRequest : ZoneLeapCommandRequestBase
    {
        public GoToSpectrumTuningLevelRequest(TuningLevelArgs spectrumTuningArgs) : base(spectrumTuningArgs.ZoneId, CommandTypes.GoToSpectrumTuningLevel)
        {
            ColorTuningStatus colortuning = null;
            // Kelvin wins even when a curve or chromaticity is also given. For example, Kelvin
            // 2700 with curve 4 sends only WhiteTuningLevel with Kelvin 2700.
            if (spectrumTuningArgs.Kelvin != null)
            {
                colortuning = new ColorTuningStatus { WhiteTuningLevel = new WhiteTuningLevel { Kelvin = Convert.ToDouble(spectrumTuningArgs.Kelvin) } };
            }
            else if ((spectrumTuningArgs.Curve != null))
            {
                // The curve value is turned into a reference, so curve 4 becomes /curve/4.
                colortuning = new ColorTuningStatus { CurveDimming = new CurveDimming { Curve = new Curve { Href = $"/curve/{spectrumTuningArgs.Curve}" } } };
            }
            else if (spectrumTuningArgs.ChromacityX != null && spectrumTuningArgs.ChromacityY != null)
            {
                colortuning = new ColorTuningStatus { XYTuningLevel = new XYTuningLevel { X = Convert.ToDouble(spectrumTuningArgs.ChromacityX), Y = Convert.ToDouble(spectrumTuningArgs.ChromacityY) } };
            }
            Body = new LeapCommandRequestBody
            {
                Command = new GotoSpectrumTuningLevelCommand
                {
                    SpectrumTuningLevelParameters = new SpectrumTuningLevelParameters
                    {
                        Level = spectrumTuningArgs.Level,
                        Vibrancy = spectrumTuningArgs.Vibrancy,
                        AutoVibrancy = spectrumTuningArgs.AutoVibrancy,
                        ColorTuningStatus = colortuning,
                        FadeTime = spectrumTuningArgs.FadeTime,
                        DelayTime = spectrumTuningArgs.DelayTime
                    }
                }
            };
        }
    }
}
