/*
 * NTP source selection with fixed values 0 to 3; None is 0.
 */
namespace Belridor.Services.Core.LAPFramework.Enums;

public enum NtpServerConfigurationType
{
    None = 0,
    BelridorCloudNTP = 1,
    DHCP = 2,
    Static = 3,
    // named by 033 (ModelViews), written here; numbers not in the first commit
    Automatic = 6
}
