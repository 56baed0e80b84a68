/*
 * Holds the text pieces and type codes for writing schedule times as strings: a fixed or
 * astronomic type byte, the event prefix and name, a before or after sign, and digit formats.
 */
namespace Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities
{
    public static class TimeTransferFormats
    {
        public const byte FixedTimeType = 0;
        public const byte AstronomicTimeType = 1;

        public const string Prefix = "@";
        public const string Sunset = "sunset";
        public const string Sunrise = "sunrise";

        public const string AfterEventSign = "+";
        public const string BeforeEventSign = "-";

        /// <summary>
        /// As a .NET custom format, 30.ToString("0000") gives "0030", and 7.ToString("00") gives
        /// "07".
        /// </summary>
        public const string OffsetFormat = "0000";
        public const char HourMinuteSeperator = ':';
        public const string HourMinuteFormat = "00";
    }
}
