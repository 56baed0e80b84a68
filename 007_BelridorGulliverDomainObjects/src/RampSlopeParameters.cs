/*
 * Holds six optional values, a ramp start, a low-angle cutoff and a ramp end for sunrise and the
 * same three for sunset.
 */
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    public struct RampSlopeParameters
    {
        public double? sunriseDarkRampStart { get; set; }

        public double? sunriseDarkLowAngleCutOff { get; set; }

        public double? sunriseDarkRampEnd { get; set; }

        public double? sunsetDarkRampStart { get; set; }

        public double? sunsetDarkLowAngleCutOff { get; set; }

        public double? sunsetDarkRampEnd { get; set; }
        
        /// <summary>
        /// Chaining to this() zero-initializes the struct first. Each argument is then stored
        /// exactly as given, including null, with no range or ordering check between the start,
        /// cutoff and end values.
        /// </summary>
        public RampSlopeParameters(double? sunriseRampStart, double? sunriseLowAngleCutOff, double? sunriseRampEnd, double? sunsetRampStart, double? sunsetLowAngleCutOff, double? sunsetRampEnd)
            : this()
        {
            sunriseDarkRampStart = sunriseRampStart;
            sunriseDarkLowAngleCutOff = sunriseLowAngleCutOff;
            sunriseDarkRampEnd = sunriseRampEnd;
            sunsetDarkRampStart = sunsetRampStart;
            sunsetDarkLowAngleCutOff = sunsetLowAngleCutOff;
            sunsetDarkRampEnd = sunsetRampEnd;
        }
    }
}
