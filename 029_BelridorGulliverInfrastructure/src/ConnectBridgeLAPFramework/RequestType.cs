/*
 * Request codes held in byte-sized values 0x00 to 0x03; Execute is 0, so an unset RequestType
 * reads as Execute.
 */
namespace Belridor.Gulliver.Infrastructure.ConnectBridgeLAPFramework
{
public enum RequestType
{
    /// <summary>
    /// Execute information string
    /// </summary>
    Execute = 0x00,
    /// <summary>
    /// Ping information string
    /// </summary>
    Ping = 0x01,
    /// <summary>
    /// Read information string
    /// </summary>
    Read = 0x02,
    /// <summary>
    /// No request kind (a header that only carries metadata)
    /// </summary>
    Unknown = 0x03,
}
}
