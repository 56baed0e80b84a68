/*
 * BACnet settings state; Unknown is the zero default.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public enum BacNetSettingsStatus
    {
        Unknown,
        Disabled,
        Enabled,
    }
}
