namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// All BelridorTimeTypes are byte values
    /// </summary>
    public static class BelridorTimeType
    {
        /// <summary>
        /// a fixed time (referred to as time of day)
        /// </summary>
        public const byte FixedTime = 0x00;

        /// <summary>
        /// before sunrise
        /// </summary>
        public const byte BeforeSunrise = 0x01;

        /// <summary>
        /// at sunrise
        /// </summary>
        public const byte AtSunrise = 0x02;

        /// <summary>
        /// after sunrise
        /// </summary>
        public const byte AfterSunrise = 0x03;

        /// <summary>
        /// before sunset
        /// </summary>
        public const byte BeforeSunset = 0x04;

        /// <summary>
        /// at sunset
        /// </summary>
        public const byte AtSunset = 0x05;

        /// <summary>
        /// after sunset
        /// </summary>
        public const byte AfterSunset = 0x06;
    }
}
