namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Defines the possible results of an IPL compatibility test.
    /// </summary>
    public enum IPLCompatibilityTestResult
    {
        /// <summary>
        /// Unknown
        /// </summary>
        Unknown = 0x00,

        /// <summary>
        /// Compatible with IPL
        /// </summary>
        CompatibleWithIPL = 0x01,

        /// <summary>
        /// IPL endpoints were not found
        /// </summary>
        IPLEndpointsNotFound = 0x02,

        /// <summary>
        /// IPL multicast is not supported
        /// </summary>
        IPLMulticastNotSupported = 0x03,

        /// <summary>
        /// IPL is not supported
        /// </summary>
        IPLNotSupported = 0x04,

        /// <summary>
        /// IPL on TCP is not supported
        /// </summary>
        IPLOnTcpNotSupported = 0x05,

        /// <summary>
        /// The test failed
        /// </summary>
        Failed = 0x06,

        /// <summary>
        /// The LEAP connection failed
        /// </summary>
        LeapConnectionFailed = 0x07,

        /// <summary>
        /// The processor is not activated
        /// </summary>
        ProcessorNotActivated = 0x08,

        /// <summary>
        /// The LEAP version is incompatible
        /// </summary>
        LeapVersionInCompatible = 0x09,

        /// <summary>
        /// The IPL version is higher
        /// </summary>
        IPLHigherVersion = 0x0A,
        // members named by 047, written here; numbers not in the first commit
        ProcessorConnectedToFinalIPLExceeded = 11,
        ProcessorConnectedToMultipleIPLTypes = 12,
        RFIntensityDimmerConnectedToNonRF = 13,
        RadioDeviceConnectedToNonRF = 14
    }
}
