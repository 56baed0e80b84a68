namespace Belridor.Gulliver.Infrastructure.EnvironmentChecker
{
    /// <summary>
    /// Marks possible statuses of an Environment Check
    /// </summary>
    public enum EnvironmentCheckStatus
    {
        /// <summary>
        /// Initial value,assumes that everything is fine.
        /// Indicates success when reported
        /// </summary>
        Success,

        /// <summary>
        /// Indicates that a required configuration file is read-only.
        /// </summary>
        ConfigurationFileReadOnly,

        /// <summary>
        /// Indicates that the tool check failed.
        /// </summary>
        Failure
    }
}
