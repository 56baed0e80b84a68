/*
 * Shared ballast activation limits, error codes and export-file settings. Most timeouts are in
 * milliseconds.
 */
namespace Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.Common
{
    public static class BallastActivationConstants
    {
        public const int TimeoutForEnterOrExitAddressing = 120000; //2min(120 Sec)
        public const int TimeoutForBallastInitialization = 300000;//5min(300 Sec)            
        public const int TimeoutForBallastAddressingFinalization = 720000; //12min(720 Sec)
        public const int TimeoutForBallastUpdation = 120000;//2min(120 Sec)
        public const int TimeoutForQueryBallastProperty = 8000;//8 Sec
        public const int TimeToExtractDaliParametersFromOneLoop = 3; // In Minutes
        public const int ConnectionToProcessorFailedError = 3512;
        public const int ProcessorNotCommunicatingError = 15507;
        public const int InitializeAddressingCommandTimedOutError = 9738;
        public const int HardwareError = 7736;
        /// <summary>
        /// File-dialog filter string: the text before the pipe is the label shown, and the pattern
        /// after it selects .csv files.
        /// </summary>
        public const string BallastParameterExportFileFilter = "Dali Ballast Parameters (.csv)|*.csv";
        public const string BallastParameterFileExtension = ".csv";
        public const string DefaultBallastParameterFilename = "Belridor Dali Ballast Parameters";
        /// <summary>
        /// 5000 ms, the shortest millisecond timeout in this class.
        /// </summary>
        public const int TimeoutForFetchingFirmwareRevStatus = 5000;//5 sec
        /// <summary>
        /// Stored as a dotted version string. Compare it as a parsed version, because plain string
        /// ordering would place 0.9.0 after 0.10.2.
        /// </summary>
        public const string MinSupportedDaliFirmwareVersion = "0.10.2";
    }
}
