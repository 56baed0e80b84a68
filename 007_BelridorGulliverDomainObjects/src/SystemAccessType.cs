/*
 * Flag set of remote system access options as uint; Telnet | ConnectBridge gives 3, and None 0
 * sets no option.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    #region enum SystemAccessType
    /// <summary>
    /// Enum used for defining the available system access options 4Remote System Access.
    /// </summary>
    [System.Flags]
    public enum SystemAccessType : uint
    {
        None = 0x00,
        Telnet = 0x01,
        ConnectBridge = 0x02,
    }
    #endregion
}
