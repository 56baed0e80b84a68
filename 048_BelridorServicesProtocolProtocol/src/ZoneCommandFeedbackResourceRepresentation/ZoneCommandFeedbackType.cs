namespace Belridor.Services.Protocol.ProtocolDataContract.ZoneCommandFeedbackResourceRepresentation
{

    /// <summary>
    /// The type of the zone command.
    /// </summary>
    public enum ZoneCommandFeedbackType
    {
        /// <summary>
        /// The unknown command type.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// The enter shade limit mode.
        /// </summary>
        EnterShadeLimitMode = 1,

        /// <summary>
        /// The exit shade limit mode.
        /// </summary>
        ExitShadeLimitMode = 2,        

        /// <summary>
        /// Request to set open shade limit.
        /// </summary>
        SetOpenShadeLimit = 3,

        /// <summary>
        /// Request to set closed shade limit.
        /// </summary>
        SetCloseShadeLimit = 4,
    }
}
