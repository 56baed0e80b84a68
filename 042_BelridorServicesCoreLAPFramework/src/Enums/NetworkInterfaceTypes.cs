/*
 * The explicit Unknown = 0 makes it the default, followed by DHCP as 1 and StaticIP as 2.
 */
namespace Belridor.Services.Core.LAPFramework.Enums
{
    /// <summary>
    /// Represents the network interface types supported in the connection type and not getting from SYS interfaces.
    /// </summary>
    public enum NetworkInterfaceTypes
    {
        Unknown = 0,
        DHCP,
        StaticIP,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        Dynamic = 3,
        Fixed = 4,
        Static = 5
    }
}
