/*
 * Exposes the limits for daylighting turn-on, turn-off and default light targets. The base values
 * are kept in foot-candle units and scaled on every read: en-US keeps them as they are, and every
 * other culture multiplies them by 10 for lux. For example, TurnOnMaximumValue reads 90 in en-US
 * and 900 elsewhere.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Static class containing daylighting related constants.
    /// </summary>
    public static class DaylightingConstants
    {
        /// <summary>
        /// Base values in foot-candles. Each public property multiplies one of them by
        /// MultiplicationFactor.
        /// </summary>
        private const ushort turnOffMinimumValue = 20;
        private const ushort turnOffMaximumValue = 100;
        private const ushort turnOnMinimumValue = 10;
        private const ushort turnOnMaximumValue = 90;
        private const ushort defaultLightTargetMinimumValue = 10;
        private const ushort defaultLightTargetMaximumValue = 100;
        /// <summary>
        /// The smallest allowed gap between the turn-on and turn-off targets, scaled like the other
        /// limits.
        /// </summary>
        private const ushort minDeltaForTurnOnAndOff = 10;
        private const ushort fcMultiplier = 1;
        private const ushort fcToLuxUnitMultiplier = 10;

        /// <summary>
        /// Public so callers can convert their own values with the same factor used for these
        /// limits.
        /// </summary>
        public static ushort FcToLuxUnitMultiplier
        {
            get { return fcToLuxUnitMultiplier; }
        }

        /// <summary>
        /// Returns the minmum turn on target value.
        /// </summary>
        public static ushort TurnOnMinimumValue
        {
            get { return (ushort)(turnOnMinimumValue * MultiplicationFactor); }
        }

        /// <summary>
        /// Returns the max turn on target value.
        /// </summary>
        public static ushort TurnOnMaximumValue
        {
            get { return (ushort)(turnOnMaximumValue * MultiplicationFactor); }
        }

        /// <summary>
        /// Returns the min turn off target value
        /// </summary>
        public static ushort TurnOffMinimumValue
        {
            get { return (ushort)(turnOffMinimumValue * MultiplicationFactor); }
        }

        /// <summary>
        /// Returns the max turn off target value
        /// </summary>
        public static ushort TurnOffMaximumValue
        {
            get { return (ushort)(turnOffMaximumValue * MultiplicationFactor); }
        }

        /// <summary>
        /// Return the min default target value.
        /// </summary>
        public static ushort DefaultLightTargetMinimumValue
        {
            get { return (ushort)(defaultLightTargetMinimumValue * MultiplicationFactor); }
        }

        /// <summary>
        /// Return the max default target value
        /// </summary>
        public static ushort DefaultLightTargetMaximumValue
        {
            get { return (ushort)(defaultLightTargetMaximumValue * MultiplicationFactor); }
        }

        /// <summary>
        /// Return the min delta between the turn on and turn off target values
        /// </summary>
        public static ushort MinDeltaForTurnOnAndOff
        {
            get { return (ushort)(minDeltaForTurnOnAndOff * MultiplicationFactor); }
        }

        /// <summary>
        /// Returns the factor by which the inital values have to multiplied.
        /// </summary>
        private static ushort MultiplicationFactor
        {
            // Only the exact name "en-US" keeps foot-candles; any other culture gets factor 10.
            // The culture is checked on each read, so a change of culture affects the next value
            // read. The largest result, 100 × 10 = 1000, fits in a ushort.
            get { return I18NManager.CurrentCulture.Name == "en-US" ? fcMultiplier : fcToLuxUnitMultiplier; }
        }
    }
}
