/*
 * Unknown is 0, so an unset configuration selects neither dual-CCT nor universal control.
 */
namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    /// <summary>
    /// Channel configuration determines what control type the DMX fixture will use.
    /// </summary>
    public enum ChannelConfig
    {
        Unknown = 0,
        DualCCTConfig = 1,
        UniversalChannelConfig = 2
    }
}
