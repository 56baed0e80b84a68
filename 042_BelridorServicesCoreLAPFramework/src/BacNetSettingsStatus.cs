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
        // members named by 047, written here; numbers not in the first commit
        Pending = 3
    }
}
