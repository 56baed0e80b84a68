namespace Belridor.Services.Protocol.ProtocolDataContract
{
    /// <summary>
    /// Specifies the hyperion problem type.
    /// </summary>
    public enum HyperionProblemType
    {
        /// <summary>
        /// Unknown
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Too much light
        /// </summary>
        TooMuchLight,

        /// <summary>
        /// Not enough light
        /// </summary>
        NotEnoughLight,

        /// <summary>
        /// Frequent shade movement
        /// </summary>
        FrequentShadeMovement
    }
}
